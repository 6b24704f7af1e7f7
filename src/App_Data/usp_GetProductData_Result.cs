/*
 * Holds one row of usp_GetProductData, filled by Query from the column that has each property's
 * name. The Nullable properties take SQL NULL as null, and a string column that is NULL also
 * becomes null, so every property here can come back null.
 */
namespace ProductDataFinal.App_Data
{
    using System;
    
    public class usp_GetProductData_Result
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public string ProductKeyworkArray { get; set; }
        public string ProductBrand { get; set; }
        public Nullable<bool> Export { get; set; }
        public Nullable<DateTime> LastChangeDate { get; set; }
        public Nullable<DateTime> CreationDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        public Nullable<DateTime> EffectiveDate { get; set; }
        public Nullable<bool> IsCaution { get; set; }
        public string CautionComment { get; set; }
        public Nullable<bool> IsCloseout { get; set; }
        public string LineName { get; set; }
    }
}
