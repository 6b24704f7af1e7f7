/*
 * Runs the service end to end: each test seeds rows straight into PostgreSQL with Sql, posts a
 * hand-built SOAP 1.1 envelope with Call, and checks the single element inside the answer's Body.
 * xUnit builds a new instance for each test, so the constructor recreates the caller's customer
 * row before every test and Auth always matches exactly one row. Product and Part give each test
 * its own ids, and the theory checks the error code each rule answers.
 */
using System.Text;
using System.Xml.Linq;
using Npgsql;
using Xunit;

// Calls the service that ./start.sh started, over HTTP, as a distributor's SOAP client does.
// Each test seeds its own rows under its own ids, replacing them on each run.
public class ProductDataTests
{
    const string Url = "http://127.0.0.1:8080/Default.svc";
    const string Database = "Host=127.0.0.1;Database=PromoStandardDB;Username=promostandards;Password=promostandards";
    static readonly XNamespace Service = "http://www.promostandards.org/WSDL/ProductDataService/1.0.0/";
    static readonly XNamespace Shared = Service.NamespaceName + "SharedObjects/";
    static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly HttpClient Http = new HttpClient();
    const string Caller = "tests@example.com";
    /// <summary>
    /// Request fields shared by most tests; they must match the customer row the constructor
    /// writes, or calls answer an error code instead of data.
    /// </summary>
    const string Auth = "<sh:wsVersion>1.0.0</sh:wsVersion><sh:id>" + Caller + "</sh:id><sh:password>secret</sh:password>";

    public ProductDataTests()
    {
        // Deleting first keeps one customer row for Caller, however many times the tests run.
        Sql("DELETE FROM tbl_Customer WHERE Email = @p0", Caller);
        Sql("INSERT INTO tbl_Customer (Email, Password) VALUES (@p0, @p1)", Caller, "secret");
    }

    [Fact]
    public async Task GetProduct_AnswersProductWithKeywordsCategoriesRelatedAndParts()
    {
        Product("T-GP", "ink,write");
        // Heights are sent as strings; both the part with n/a and the part with NULL are expected
        // to answer 0 below.
        Part("T-GP", "T-GP-1", height: "n/a");
        Part("T-GP", "T-GP-2", height: "5.25");
        Part("T-GP", "T-GP-3", height: null);
        // Colors hang off the part row's ID, looked up by part code, so each part must be inserted
        // before its color; T-GP-3 gets no color.
        Sql("INSERT INTO tbl_ProductPartColor (ProductID, Name, ColorCode) SELECT ID, @p1, @p2 FROM tbl_ProductPart WHERE ProductCode = @p0", "T-GP-1", "Black", "#000000");
        Sql("INSERT INTO tbl_ProductPartColor (ProductID, Name, ColorCode) SELECT ID, @p1, @p2 FROM tbl_ProductPart WHERE ProductCode = @p0", "T-GP-2", "Red", "#FF0000");
        // Pens gets an empty subcategory; the expected subCategory list below holds only Desk, so
        // an empty subcategory must answer no element at all.
        Sql("INSERT INTO tbl_ProductCategory VALUES (@p0, @p1, @p2), (@p0, @p3, @p4)", "T-GP", "Pens", "", "Office", "Desk");
        Sql("INSERT INTO tbl_RelatedProduct VALUES (@p0, @p1, @p2)", "T-GP", "T-REL", "T-REL-1");

        // Asks for part T-GP-2, yet all three parts are expected back below.
        var body = await Call("getProduct", "GetProductRequest", Auth + "<sh:productId>T-GP</sh:productId><sh:partId>T-GP-2</sh:partId>");

        var product = body.Element(Service + "Product");
        Assert.Equal("T-GP", product.Element(Service + "productId").Value);
        Assert.Equal(new[] { "ink", "write" }, Values(product, "keyword"));
        Assert.Equal(new[] { "Pens", "Office" }, Values(product, "category"));
        Assert.Equal(new[] { "Desk" }, Values(product, "subCategory"));
        Assert.Equal(new[] { "Common Grouping", "T-REL", "T-REL-1" }, Leaves(product.Element(Service + "RelatedProductArray")));
        var parts = product.Element(Service + "ProductPartArray").Elements(Service + "ProductPart").ToList();
        Assert.Equal(new[] { "T-GP-1", "T-GP-2", "T-GP-3" }, parts.Select(p => p.Element(Service + "partId").Value));
        // Every part, even T-GP-3 with no color row, must carry a ColorArray element, since Leaves
        // on a missing one would throw.
        Assert.Equal(new[] { "Black", "#000000", "Red", "#FF0000" }, parts.SelectMany(p => Leaves(p.Element(Service + "ColorArray"))));
        // A part with no dimension row answers an empty Dimension, not the previous part's.
        Assert.Equal(new[] { "0", "5.25", "0" }, parts.Select(p => p.Element(Service + "Dimension").Element(Service + "height").Value));
    }

    [Fact]
    public async Task GetProductDateModified_AnswersPartsChangedSinceTheTimeStamp()
    {
        Product("T-DM");
        // OLD changes one day before the cut-off sent below and NEW twelve hours after it, so only
        // NEW should be listed.
        Part("T-DM", "T-DM-OLD", changed: new DateTime(2099, 1, 1));
        Part("T-DM", "T-DM-NEW", changed: new DateTime(2099, 1, 2, 12, 0, 0));

        var body = await Call("getProductDateModified", "GetProductDateModifiedRequest", Auth + "<sh:changeTimeStamp>2099-01-02T00:00:00</sh:changeTimeStamp>");

        var parts = Parts(body, "ProductDateModified");
        Assert.Contains("T-DM/T-DM-NEW", parts);
        Assert.DoesNotContain("T-DM/T-DM-OLD", parts);
    }

    [Fact]
    public async Task GetProductCloseOut_AnswersClosedOutParts()
    {
        Product("T-CO");
        Part("T-CO", "T-CO-OUT", closeout: true);
        Part("T-CO", "T-CO-ON");

        var body = await Call("getProductCloseOut", "GetProductCloseOutRequest", Auth);

        var parts = Parts(body, "ProductCloseOut");
        Assert.Contains("T-CO/T-CO-OUT", parts);
        Assert.DoesNotContain("T-CO/T-CO-ON", parts);
    }

    [Fact]
    public async Task GetProductSellable_AnswersTheProductsPartsWithTheFlag()
    {
        Product("T-SL");
        Part("T-SL", "T-SL-YES");
        Part("T-SL", "T-SL-NO", sellable: false);

        // No partId is sent, so only the isSellable flag separates the two parts, and T-SL-NO must
        // be absent.
        var body = await Call("getProductSellable", "GetProductSellableRequest", Auth + "<sh:productId>T-SL</sh:productId><sh:isSellable>true</sh:isSellable>");

        Assert.Equal(new[] { "T-SL/T-SL-YES" }, Parts(body, "ProductSellable"));
    }

    [Fact]
    public async Task EachCall_WritesALogRowWithTheCallersAddress()
    {
        // Only this caller's log rows are cleared, so the ID order below holds just the two calls
        // made here.
        Sql("DELETE FROM tbl_zLogs WHERE CustomerEmail = @p0", Caller);

        await Call("getProductSellable", "GetProductSellableRequest", Auth + "<sh:productId>T-LOG</sh:productId><sh:isSellable>true</sh:isSellable>");
        // With a forwarded-for list, the logged source is the first address in it; the first call,
        // without one, logs the loopback peer.
        await Call("getProductCloseOut", "GetProductCloseOutRequest", Auth, "203.0.113.7, 10.0.0.1");

        // Each row reads Web_Service|Logs|Parameters|IP_Source|fresh, the last being the text True
        // when Date_Created is within a minute of now; the empty partId leaves two spaces after
        // PartId:.
        Assert.Equal(new[]
        {
            "Product Data -- getProductSellable|Success|ProductId: T-LOG | PartId:  | Sellable: True|127.0.0.1|True",
            "Product Data -- getProductCloseOut|Success|None|203.0.113.7|True",
        }, Sql("SELECT Web_Service, Logs, Parameters, IP_Source, Date_Created > now() - interval '1 minute' FROM tbl_zLogs WHERE CustomerEmail = @p0 ORDER BY ID", Caller));
    }

    [Fact]
    public async Task DatabaseFailure_IsMailedAndAnswered999()
    {
        string mailLog = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/mail.log");
        // Only mail written after this point is checked; if mail.log does not exist yet, the whole
        // file is read later.
        int mailed = File.Exists(mailLog) ? File.ReadAllText(mailLog).Length : 0;
        Sql("DELETE FROM tbl_zLogs WHERE CustomerEmail = @p0", Caller);
        // Renaming the function makes the close-out call fail in the database; the finally block
        // renames it back even if the call throws.
        Sql("ALTER FUNCTION usp_GetClosedOutItems() RENAME TO usp_GetClosedOutItems_off");
        XElement body;
        try
        {
            body = await Call("getProductCloseOut", "GetProductCloseOutRequest", Auth);
        }
        finally
        {
            Sql("ALTER FUNCTION usp_GetClosedOutItems_off() RENAME TO usp_GetClosedOutItems");
        }

        Assert.Equal("999", body.Descendants(Shared + "code").Single().Value);
        string mail = File.ReadAllText(mailLog).Substring(mailed);
        Assert.Contains("Subject: Web Api Error Report", mail);
        Assert.Contains("Parameters: None", mail);
        // PostgreSQL folds the unquoted function name to lowercase, so the error message names it
        // that way.
        Assert.Contains("function usp_getclosedoutitems() does not exist", mail);
        // The failure is also logged, with Logs starting with the error code.
        Assert.StartsWith("999 | ", Sql("SELECT Logs FROM tbl_zLogs WHERE CustomerEmail = @p0", Caller).Single());
    }

    /// <summary>
    /// Each row breaks one rule and expects its code: a version other than 1.0.0, an id with no
    /// customer row, a wrong password, no id, no id again on another operation, and a product with
    /// no rows.
    /// </summary>
    [Theory]
    [InlineData("getProductSellable", "GetProductSellableRequest", "<sh:wsVersion>2.0.0</sh:wsVersion>", "115")]
    [InlineData("getProductDateModified", "GetProductDateModifiedRequest", "<sh:wsVersion>1.0.0</sh:wsVersion><sh:id>nobody@example.com</sh:id><sh:changeTimeStamp>2099-01-01T00:00:00</sh:changeTimeStamp>", "100")]
    [InlineData("getProductCloseOut", "GetProductCloseOutRequest", "<sh:wsVersion>1.0.0</sh:wsVersion><sh:id>" + Caller + "</sh:id><sh:password>wrong</sh:password>", "105")]
    [InlineData("getProductSellable", "GetProductSellableRequest", "<sh:wsVersion>1.0.0</sh:wsVersion><sh:isSellable>true</sh:isSellable>", "110")]
    [InlineData("getProductDateModified", "GetProductDateModifiedRequest", "<sh:wsVersion>1.0.0</sh:wsVersion><sh:changeTimeStamp>2099-01-01T00:00:00</sh:changeTimeStamp>", "120")]
    [InlineData("getProduct", "GetProductRequest", Auth + "<sh:productId>T-NONE</sh:productId>", "130")]
    public async Task Rules_AnswerTheirErrorCodes(string action, string request, string fields, string code)
    {
        var body = await Call(action, request, fields);

        Assert.Equal(code, body.Descendants(Shared + "code").Single().Value);
    }

    static async Task<XElement> Call(string action, string request, string fields, string forwardedFor = null)
    {
        // The request element takes the service namespace as its default, with sh bound to
        // SharedObjects for its fields, matching the unwrapped message contract.
        var message = new HttpRequestMessage(HttpMethod.Post, Url)
        {
            Content = new StringContent($"<s:Envelope xmlns:s='{Envelope}'><s:Body><{request} xmlns='{Service}' xmlns:sh='{Shared}'>{fields}</{request}></s:Body></s:Envelope>", Encoding.UTF8, "text/xml")
        };
        // The SOAPAction value is quoted, as SOAP 1.1 clients send it.
        message.Headers.Add("SOAPAction", $"\"{action}\"");
        if (forwardedFor != null)
        {
            message.Headers.Add("X-Forwarded-For", forwardedFor);
        }
        var response = await Http.SendAsync(message);
        // The HTTP status is not checked, so a fault answer is parsed too; Single throws unless
        // the Body has exactly one child.
        return XDocument.Parse(await response.Content.ReadAsStringAsync()).Root.Element(Envelope + "Body").Elements().Single();
    }

    static IEnumerable<string> Values(XElement element, string name)
    {
        return element.Descendants(Service + name).Select(e => e.Value);
    }

    static IEnumerable<string> Leaves(XElement element)
    {
        // Takes only elements that have no child elements, in document order; for a
        // RelatedProduct, that is relationType, productId and partId.
        return element.Descendants().Where(e => !e.HasElements).Select(e => e.Value);
    }

    // The items of a list answer as "productId/partId".
    static List<string> Parts(XElement body, string item)
    {
        return body.Descendants(Service + item).Select(p => p.Element(Service + "productId").Value + "/" + p.Element(Service + "partId").Value).ToList();
    }

    static void Product(string productId, string keywords = "")
    {
        Sql("DELETE FROM tbl_Product WHERE ProductId = @p0", productId);
        // CreationDate and EffectiveDate both take the same fixed date through @p3.
        Sql("INSERT INTO tbl_Product (ProductId, ProductName, ProductKeyworkArray, CreationDate, EffectiveDate) VALUES (@p0, @p1, @p2, @p3, @p3)", productId, "Test " + productId, keywords, new DateTime(2025, 1, 1));
    }

    static void Part(string productId, string partCode, bool closeout = false, bool sellable = true, DateTime? changed = null, string height = "1")
    {
        // Each call only inserts; the single height string fills Height, Width and Depth through
        // the repeated @p5.
        Sql("INSERT INTO tbl_ProductPart (ParentCode, ProductCode, IsCloseout, IsSellable, LastChangeDate, Height, Width, Depth) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p5, @p5)", productId, partCode, closeout, sellable, changed, height);
    }

    // Runs the SQL with its values as parameters @p0, @p1, ... (null: NULL) and answers each row as its values joined by '|'.
    static List<string> Sql(string sql, params object[] values)
    {
        using var connection = new NpgsqlConnection(Database);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
        }
        using var reader = command.ExecuteReader();
        var rows = new List<string>();
        while (reader.Read())
        {
            // Values are turned into text with ToString, so a boolean column reads as True or
            // False and a NULL reads as an empty string.
            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue)));
        }
        return rows;
    }
}
