/*
 * Holds one row of usp_GetProductPart, one row per part of a product. Query fills each property
 * from the column of the same name, so renaming a property such as primaryMaterial breaks the read
 * unless the column is renamed too.
 */
namespace ProductDataFinal.App_Data
{
    using System;
    
    public class usp_GetProductPart_Result
    {
        public string ProductCode { get; set; }
        public string ProductDescription { get; set; }
        public string primaryMaterial { get; set; }
        public Nullable<bool> IsRushService { get; set; }
        public Nullable<DateTime> EffectiveDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        public Nullable<bool> IsCloseout { get; set; }
        public Nullable<bool> IsCaution { get; set; }
        public string CautionComment { get; set; }
        public Nullable<bool> IsOnDemand { get; set; }
        public Nullable<bool> IsHazMat { get; set; }
    }
}
