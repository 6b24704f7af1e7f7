/*
 * Holds one row of usp_GetClosedOutItems: a parent code and a part code.
 */
namespace ProductDataFinal.App_Data
{
    public class usp_GetClosedOutItems_Result
    {
        public string ParentCode { get; set; }
        public string ProductCode { get; set; }
    }
}
