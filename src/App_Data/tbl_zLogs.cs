/*
 * Holds one call-log row; SaveChanges writes every field except ID, and a null Date_Created is
 * written as SQL NULL.
 */
namespace ProductDataFinal.App_Data
{
    using System;
    
    public class tbl_zLogs
    {
        public int ID { get; set; }
        public string Web_Service { get; set; }
        public string Logs { get; set; }
        public string Parameters { get; set; }
        public string CustomerEmail { get; set; }
        public string IP_Source { get; set; }
        public Nullable<DateTime> Date_Created { get; set; }
    }
}
