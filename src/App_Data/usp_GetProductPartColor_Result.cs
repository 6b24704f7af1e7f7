/*
 * Plain data row tying a color's name, title and color code to a product by its numeric ID.
 */
namespace ProductDataFinal.App_Data
{
    public class usp_GetProductPartColor_Result
    {
        public int ID { get; set; }
        public int ProductID { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string ColorCode { get; set; }
    }
}
