/*
 * Plain data row of a product's id, code and description, with a sellable flag that may be null.
 */
namespace ProductDataFinal.App_Data
{
    using System;
    
    public class usp_GetSellableItems_Result
    {
        public int ProductId { get; set; }
        public string ProductCode { get; set; }
        public string DetailDescription { get; set; }
        public Nullable<bool> isSellable { get; set; }
    }
}
