/*
 * Holds one row of usp_GetModifiedItems: a parent code and a part code.
 */
namespace ProductDataFinal.App_Data
{
    public class usp_GetModifiedItems_Result
    {
        public string ParentCode { get; set; }
        public string ProductCode { get; set; }
    }
}
