/*
 * Holds one row of usp_GetRelatedProduct: a related product id and a part id.
 */
namespace ProductDataFinal.App_Data
{
    public class usp_GetRelatedProduct_Result
    {
        public string ProductId { get; set; }
        public string PartId { get; set; }
    }
}
