/*
 * Holds one row of usp_GetProductCategoryById: a category name and a subcategory name.
 */
namespace ProductDataFinal.App_Data
{
    public class usp_GetProductCategoryById_Result
    {
        public string CategoryName { get; set; }
        public string SubCategoryName { get; set; }
    }
}
