/*
 * Plain data row of a product's weight, width, height and depth, all held as strings and keyed by
 * product code.
 */
namespace ProductDataFinal.App_Data
{
    public class usp_GetProductDimension_Result
    {
        public string Weight { get; set; }
        public string ProductCode { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string Depth { get; set; }
    }
}
