// Stands in for the EF6 model of the SQL Server database PromoStandardDB: it talks to PostgreSQL
// through Npgsql, and each usp_ method calls the PostgreSQL function of the same name.
namespace ProductDataFinal.App_Data
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using Npgsql;

    /// <summary>
    /// Each member goes through Query, which opens its own connection for each call, so no
    /// connection or transaction is held between calls; only tbl_zLogs keeps state, as rows waiting
    /// for SaveChanges.
    /// </summary>
    public class PromoStandardDBEntities
    {
        /// <summary>
        /// Read when the object is constructed, so a missing PromoStandardDBEntities entry in the
        /// config file makes construction throw before any query runs.
        /// </summary>
        private readonly string connectionString = ConfigurationManager.ConnectionStrings["PromoStandardDBEntities"].ConnectionString;

        /// <summary>
        /// Each read of this property runs a fresh SELECT over the whole table and returns a new,
        /// fully loaded list, so any filtering done on it runs in memory over every customer row.
        /// </summary>
        public IEnumerable<tbl_Customer> tbl_Customer
        {
            get { return Query<tbl_Customer>("SELECT * FROM tbl_Customer"); }
        }

        /// <summary>
        /// An in-memory list of log rows still to be written, never loaded from the database; add
        /// rows here, then call SaveChanges to insert them.
        /// </summary>
        public List<tbl_zLogs> tbl_zLogs { get; } = new List<tbl_zLogs>();

        public IEnumerable<usp_GetProductData_Result> usp_GetProductData(string productId, string partId)
        {
            return Query<usp_GetProductData_Result>("SELECT * FROM usp_GetProductData(@p0, @p1)", productId, partId);
        }

        public IEnumerable<usp_GetProductCategoryById_Result> usp_GetProductCategoryById(string productId)
        {
            return Query<usp_GetProductCategoryById_Result>("SELECT * FROM usp_GetProductCategoryById(@p0)", productId);
        }

        public IEnumerable<usp_GetProductPart_Result> usp_GetProductPart(string productId)
        {
            return Query<usp_GetProductPart_Result>("SELECT * FROM usp_GetProductPart(@p0)", productId);
        }

        public IEnumerable<usp_GetProductPartColor_Result> usp_GetProductPartColor(string partCode)
        {
            return Query<usp_GetProductPartColor_Result>("SELECT * FROM usp_GetProductPartColor(@p0)", partCode);
        }

        public IEnumerable<usp_GetProductDimension_Result> usp_GetProductDimension(string partCode)
        {
            return Query<usp_GetProductDimension_Result>("SELECT * FROM usp_GetProductDimension(@p0)", partCode);
        }

        public IEnumerable<usp_GetRelatedProduct_Result> usp_GetRelatedProduct(string productId)
        {
            return Query<usp_GetRelatedProduct_Result>("SELECT * FROM usp_GetRelatedProduct(@p0)", productId);
        }

        public IEnumerable<usp_GetModifiedItems_Result> usp_GetModifiedItems(string changeTimeStamp)
        {
            return Query<usp_GetModifiedItems_Result>("SELECT * FROM usp_GetModifiedItems(@p0)", changeTimeStamp);
        }

        public IEnumerable<usp_GetClosedOutItems_Result> usp_GetClosedOutItems()
        {
            return Query<usp_GetClosedOutItems_Result>("SELECT * FROM usp_GetClosedOutItems()");
        }

        /// <summary>
        /// Query sends a null isSellable as SQL NULL, and does the same for a null productId or
        /// partId.
        /// </summary>
        public IEnumerable<usp_GetSellableItems_Result> usp_GetSellableItems(string productId, string partId, Nullable<bool> isSellable)
        {
            return Query<usp_GetSellableItems_Result>("SELECT * FROM usp_GetSellableItems(@p0, @p1, @p2)", productId, partId, isSellable);
        }

        // Writes the rows added to tbl_zLogs.
        public void SaveChanges()
        {
            // Each row is inserted on its own connection, with no shared transaction; ID is not
            // written, and Query returns an empty list because an INSERT yields no rows.
            foreach (var log in tbl_zLogs)
            {
                Query<tbl_zLogs>("INSERT INTO tbl_zLogs (Web_Service, Logs, Parameters, CustomerEmail, IP_Source, Date_Created) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    log.Web_Service, log.Logs, log.Parameters, log.CustomerEmail, log.IP_Source, log.Date_Created);
            }
            // Cleared only after every insert succeeds; if one insert throws, the list keeps all
            // of its rows, including those already inserted, so a second SaveChanges writes those
            // rows again.
            tbl_zLogs.Clear();
        }

        // Runs the SQL with its values as parameters @p0, @p1, ... and fills a T from each row's columns by name.
        private List<T> Query<T>(string sql, params object[] values) where T : new()
        {
            var rows = new List<T>();
            using (var connection = new NpgsqlConnection(connectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Named p0, p1, ... to match the @p0, @p1 placeholders; null becomes
                    // DBNull.Value so that it is sent as SQL NULL.
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new T();
                        // Every public property of T must match a column of the result by name, or
                        // the read throws; values are set exactly as read, with no type
                        // conversion, so each property type must accept the column's CLR type, and
                        // SQL NULL becomes null.
                        foreach (var property in typeof(T).GetProperties())
                        {
                            var value = reader[property.Name];
                            property.SetValue(row, value == DBNull.Value ? null : value);
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }
}
