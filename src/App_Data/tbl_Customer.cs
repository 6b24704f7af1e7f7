/*
 * Holds one customer login row, read by property name from tbl_Customer.
 */
namespace ProductDataFinal.App_Data
{
    public class tbl_Customer
    {
        public int ID { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
