/*
 * Answers four product-data service calls (full product detail, items changed since a timestamp,
 * closed-out items and sellable items) by running stored procedures through one shared Entity
 * Framework context and mapping the rows into response contract objects. Each call follows the
 * same path: check the service version and required fields, look up the caller by email, compare
 * the password, then fill either an ErrorMessage with a numeric code or the result data. Each call
 * that reaches its end writes one log row through InsertLogs, which takes the caller's address
 * from GetIPAddress. The date-modified and closed-out calls also email exception details through
 * SendErrors before answering with code 999.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Web;


using PromoStandards.InventoryService.Contract.v1;
using PromoStandards.InventoryService;

using System.Net;
using System.Net.Mail;
using ProductDataFinal.App_Data;
using System.Data.Entity.Core.Objects;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ProductDataFinal
{
    /// <summary>
    /// Allowing ASP.NET compatibility, rather than requiring it, means HttpContext.Current may be
    /// present or absent at run time, which is why GetIPAddress reads the caller's address from
    /// either source.
    /// </summary>
    [AspNetCompatibilityRequirementsAttribute(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class ProductData : ProductDataService
    {
        /// <summary>
        /// One context is created with the service instance; every stored-procedure call, customer
        /// lookup and log insert in this class goes through it, and InsertLogs saves on it.
        /// </summary>
        private PromoStandardDBEntities db = new PromoStandardDBEntities();
        /// <summary>
        /// Builds one full product record: it validates the request and authenticates the caller,
        /// then assembles keywords, categories, parts (each with its own colors and dimensions) and
        /// related products around the rows of usp_GetProductData. Any exception inside the try
        /// becomes code 999 with the exception text, and nothing is emailed.
        /// </summary>
        public getProductResponse1 getProduct(getProductRequest1 request)
        {

            getProductResponse1 getProductResponse1 = new getProductResponse1();
            PromoStandards.InventoryService.Contract.v1.GetProductResponse getProductResponse = new PromoStandards.InventoryService.Contract.v1.GetProductResponse();
            PromoStandards.InventoryService.Contract.v1.Product Product = new PromoStandards.InventoryService.Contract.v1.Product();
            // These arrays get no value here; each is assigned only on the success path, before it
            // is read.
            PromoStandards.InventoryService.Contract.v1.ProductKeyword[] ProductKeywordArr ;
            PromoStandards.InventoryService.Contract.v1.ProductCategory[] ProductCategoryArr ;
            PromoStandards.InventoryService.Contract.v1.ProductProductPart[] ProductPartArr ;
            PromoStandards.InventoryService.Contract.v1.RelatedProduct[] RelatedProductArr ;
            PromoStandards.InventoryService.Contract.v1.Color[] ColorArray ;
            PromoStandards.InventoryService.Contract.v1.Dimension Dimension ;
            PromoStandards.InventoryService.Contract.v1.ErrorMessage ErrorMessage = new PromoStandards.InventoryService.Contract.v1.ErrorMessage();

            // Set by any failed check or caught exception; once it is true, no product data is
            // built and only ErrorMessage is returned.
            bool errorCheck = false;

            List<tbl_Customer> tbl_Customers = null ;
            string logs = "Success";
            // Built before the try so the log row records the request even when the query or
            // validation fails; null request fields simply appear empty in this text.
            string param = "ProductId: " + request.GetProductRequest.productId + " | PartId: " + request.GetProductRequest.partId + " | LocalizationCountry: " + request.GetProductRequest.localizationCountry + " | LocationLizationLanguage: " + request.GetProductRequest.localizationLanguage;

            try
            {
                // Queried before any validation, so a database failure here is reported as 999
                // rather than as a version or credential error; the same list also supplies the
                // product fields later.
                List<usp_GetProductData_Result> productResult = db.usp_GetProductData(request.GetProductRequest.productId, request.GetProductRequest.partId).ToList();
                
                // The checks run in a fixed order and only the first failure is reported: version
                // (115), required fields (120), product existence (130), then customer lookup
                // (100) and password (105).
                if (request.GetProductRequest.wsVersion != "1.0.0")
                {
                    ErrorMessage.code = 115;
                    ErrorMessage.description = "wsVersion not found.";
                    errorCheck = true;
                }
                else if (request.GetProductRequest.productId == null || request.GetProductRequest.wsVersion == null || request.GetProductRequest.id == null)
                {
                    ErrorMessage.code = 120;
                    ErrorMessage.description = "The following field(s) are required: [wsVersion,id,productId]";
                    errorCheck = true;
                }
               
                else if (productResult.Count == 0 || productResult == null)
                {
                    ErrorMessage.code = 130;
                    ErrorMessage.description = "Product Id not found";
                    errorCheck = true;
                }

                else if (request.GetProductRequest.id != null)
                {
                    // Customers are matched on Email equal to the request id; when several match,
                    // only the first one's password is compared.
                    tbl_Customers = db.tbl_Customer.Where(c => c.Email == request.GetProductRequest.id).ToList();

                    if (tbl_Customers.Count == 0)
                    {
                        ErrorMessage.code = 100;
                        ErrorMessage.description = "ID " + request.GetProductRequest.id + " not found.";
                        errorCheck = true;
                    }
                    else if(tbl_Customers[0].Password != request.GetProductRequest.password)
                    {
                        ErrorMessage.code = 105;
                        ErrorMessage.description = "Authentication Credentials failed";
                        errorCheck = true;
                    }

                }
                else
                {
                    ErrorMessage.code = 110;
                    ErrorMessage.description = "Authentication Credentials required";
                    errorCheck = true;
                }

                // Everything below reads the first row of productResult, which the 130 check
                // guarantees exists.
                if (errorCheck == false)
                {
                    // Parts and related products are looked up with this productId from the first
                    // result row, while categories below use the productId from the request.
                    string productId = productResult.FirstOrDefault().ProductId;
                    
                    // Keywords come from one comma-separated column, and an empty entry is
                    // replaced by the product id. For example, 'pen,,blue' gives three keywords:
                    // pen, the product id, blue. An empty column gives a single keyword equal to
                    // the product id, and a null column throws and ends as 999.
                    var keywordArr = productResult.FirstOrDefault().ProductKeyworkArray.Split(',');
                    ProductKeywordArr = new PromoStandards.InventoryService.Contract.v1.ProductKeyword[keywordArr.Length];
                    int i = 0;
                    foreach(var val in keywordArr)
                    {
                        ProductKeywordArr[i] = new PromoStandards.InventoryService.Contract.v1.ProductKeyword
                        {
                            keyword = (val == "")? productResult.FirstOrDefault().ProductId : val
                        };
                        i++;
                    }
                    
                    // Adding of Categories Info in the array
                    var productCategoryResult = db.usp_GetProductCategoryById(request.GetProductRequest.productId).ToList();
                    // Sized to the rows returned, so no categories gives an empty array; unlike
                    // the part and related arrays, this one is passed to the product unchanged
                    // rather than turned into null.
                    ProductCategoryArr = new PromoStandards.InventoryService.Contract.v1.ProductCategory[productCategoryResult.Count];
                    int x = 0;
                    foreach (var productCategory in productCategoryResult)
                    {
                        // An empty subcategory name is sent as null rather than as an empty
                        // string.
                        ProductCategoryArr[x] = new PromoStandards.InventoryService.Contract.v1.ProductCategory
                        {
                            category = productCategory.CategoryName,
                            subCategory = (productCategory.SubCategoryName == "") ? null : productCategory.SubCategoryName
                        };
                        x++;
                    }


                    // One ProductProductPart is built per part row, each with its own color and
                    // dimension lookups keyed by that part's ProductCode.
                    var product_Parts = db.usp_GetProductPart(productId).ToList();
                    ProductPartArr = new PromoStandards.InventoryService.Contract.v1.ProductProductPart[product_Parts.Count];
                    int j = 0;

                    foreach (var pd in product_Parts)
                    {
                        // Only index 0 is filled below; the other 998 slots stay null and go out
                        // with the array.
                        var pDesc = new string[999];

                        // Get the parts Colors
                        var prod_part_colors = db.usp_GetProductPartColor(pd.ProductCode).ToList();
                        // ColorArray is replaced for every part, so each part carries only its own
                        // colors, and a part with no color rows gets an empty array.
                        ColorArray = new PromoStandards.InventoryService.Contract.v1.Color[prod_part_colors.Count];
                        int k = 0;
                        foreach(var color in prod_part_colors)
                        {
                            ColorArray[k] = new PromoStandards.InventoryService.Contract.v1.Color
                            {
                                colorName = color.Name,
                                hex = color.ColorCode
                            };
                            k++;
                        }
                        
                        // Sets the Product Description
                        if (pd.ProductDescription == null || pd.ProductDescription == "")
                        {
                            pDesc[0] = null;
                        }
                        else
                        {
                            pDesc[0] = pd.ProductDescription;
                        }

                        // Extract the Dimension of the Product
                        var prod_dimension = db.usp_GetProductDimension(pd.ProductCode).ToList();
                        // Starts as an empty Dimension so that a part with no dimension rows still
                        // gets an object; when several rows come back, each one overwrites the
                        // last, so the final row wins.
                        Dimension = new PromoStandards.InventoryService.Contract.v1.Dimension();

                        foreach (var dimens in prod_dimension)
                        {
                            
                            double isNumericHeight = 0, isNumericWidth = 0, isNumericDepth = 0;
                            decimal height = new decimal(), width = new decimal(), depth = new decimal();
                            
                            // Each measure is first tested as a double and only then converted,
                            // and text that does not parse stays 0: Height '2.5' gives 2.5, while
                            // 'N/A' gives 0. Text that parses as a double but not as a decimal,
                            // such as the exponent form '1e2', throws in Convert.ToDecimal and
                            // ends as 999.
                            if(double.TryParse(dimens.Height, out isNumericHeight))
                            {
                                height = Convert.ToDecimal(dimens.Height) ;
                            }
                            if (double.TryParse(dimens.Width, out isNumericWidth))
                            {
                                width = Convert.ToDecimal(dimens.Width);
                            }
                            if (double.TryParse(dimens.Depth, out isNumericDepth))
                            {
                                depth = Convert.ToDecimal(dimens.Depth);
                            }
                            
                            // Units are fixed at inches and pounds, and weight is set to null
                            // whatever the row holds.
                            Dimension = new PromoStandards.InventoryService.Contract.v1.Dimension
                            {
                                dimensionUom = dimensionUom.IN,
                                height = height,
                                width = width,
                                depth = depth,
                                weightUom = weightUom.LB,
                                weight = null
                            };
                            
                        }

                        // inserts everything on Product Part
                        ProductPartArr[j] = new PromoStandards.InventoryService.Contract.v1.ProductProductPart
                        {
                            partId = pd.ProductCode,
                            description = (pDesc == null) ? null : pDesc,
                            ColorArray = ColorArray,
                            primaryMaterial = pd.primaryMaterial,
                            Dimension = Dimension,
                            countryOfOrigin = countryOfOrigin.US,
                            countryOfOriginSpecified = true,
                            isRushService = pd.IsRushService,
                            effectiveDate = Convert.ToDateTime(pd.EffectiveDate),
                            endDate = Convert.ToDateTime(pd.EndDate),
                            isCloseout = pd.IsCloseout,
                            isCaution = pd.IsCaution,
                            cautionComment = (pd.CautionComment == "") ? null : pd.CautionComment,
                            isOnDemand = pd.IsOnDemand,
                            isHazmat = pd.IsHazMat

                        };
                        // Moves to the next slot once the part above is stored. That part always
                        // has its country of origin set to US, turns null effective and end dates
                        // into DateTime.MinValue through Convert.ToDateTime, and sends an empty
                        // caution comment as null.
                        j++;
                    }

                    // Related Products
                    var prod_rel_product = db.usp_GetRelatedProduct(productId).ToList();
                    // Every related row is labelled CommonGrouping whatever its data and carries
                    // its own productId and partId.
                    RelatedProductArr = new PromoStandards.InventoryService.Contract.v1.RelatedProduct[prod_rel_product.Count];
                    int n = 0;
                    foreach (var relProd in prod_rel_product)
                    {
                        RelatedProductArr[n] = new PromoStandards.InventoryService.Contract.v1.RelatedProduct
                        {
                            relationType = RelatedProductRelationType.CommonGrouping,
                            productId = relProd.ProductId,
                            partId = relProd.PartId
                        };
                        n++;
                    }

                    // One 100-slot array is shared by every pass of the loop below; only slot 0 is
                    // written, so it ends up holding the description of the last row.
                    string[] pDescription = new string[100];
                    // Product is rebuilt for each result row, so when usp_GetProductData returns
                    // several rows the response carries the last row's fields, while the keywords
                    // came from the first row. lastChangeDate falls back to EffectiveDate when it
                    // is null, empty part and related arrays go out as null, and Convert.ToBoolean
                    // turns null flags into false.
                    foreach (var prod in productResult)
                    {
                        //Set where to get Product Description
                        if (prod.Description == null || prod.Description == "")
                        {
                            // Falls back to the product name when the description is null or
                            // empty.
                            pDescription[0] = prod.ProductName;
                        }
                        else
                        {
                            pDescription[0] = prod.Description;
                        }

                        //inserts everything
                        Product = new PromoStandards.InventoryService.Contract.v1.Product
                        {
                            productId = prod.ProductId,
                            productName = prod.ProductName,
                            description = pDescription, //string[]
                            ProductKeywordArray = (ProductKeywordArr == null) ? null : (ProductKeywordArr.Length == 0)? null : ProductKeywordArr, //ProductKeyword[] 0-many
                            productBrand = (prod.ProductBrand), // string
                            export = Convert.ToBoolean(prod.Export), // bool
                            ProductPartArray = (ProductPartArr == null) ? null : (ProductPartArr.Length == 0)? null : ProductPartArr, //ProductProductPart[]  at least 1 to 0-many
                            ProductCategoryArray = ProductCategoryArr, //ProductCategory[] //categoryname and subcategory
                            RelatedProductArray = (RelatedProductArr == null) ? null : (RelatedProductArr.Length == 0) ? null : RelatedProductArr, //RelatedProduct[] 0-many

                            lastChangeDate = (prod.LastChangeDate == null) ? Convert.ToDateTime(prod.EffectiveDate) : Convert.ToDateTime(prod.LastChangeDate), // date
                            creationDate = Convert.ToDateTime(prod.CreationDate),
                            endDate = Convert.ToDateTime(prod.EndDate), // optional date
                            effectiveDate = Convert.ToDateTime(prod.EffectiveDate), // optional date
                            isCaution = Convert.ToBoolean(prod.IsCaution), // optional bool
                            cautionComment = (prod.CautionComment == "") ? null : prod.CautionComment, // optional string
                            isCloseout = Convert.ToBoolean(prod.IsCloseout), // 0-1 bool
                            lineName = (prod.LineName == "" )? null : prod.LineName // optional string
                        };
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception in the queries or the mapping ends here with code 999 and the raw
                // exception text as the description.
                ErrorMessage.code = 999;
                ErrorMessage.description = ex.Message;
                getProductResponse.ErrorMessage = ErrorMessage;
                errorCheck = true;
            }

            // The response carries either ErrorMessage or Product, never both. On failure the log
            // text becomes 'code | description', for example '130 | Product Id not found'.
            if (errorCheck == true)
            {
                getProductResponse.ErrorMessage = ErrorMessage;
                logs = ErrorMessage.code + " | " + ErrorMessage.description;
            }
            else
            {
                getProductResponse.Product = Product;
            }

            getProductResponse1.GetProductResponse = getProductResponse;
            // Logging runs outside the try, so a failure to save the log row reaches the caller as
            // an exception instead of becoming a 999 response.
            InsertLogs("Product Data -- getProduct", logs, param, request.GetProductRequest.id);

            return getProductResponse1;
        }

        /// <summary>
        /// Lists the product and part codes changed since the request's timestamp. Unlike
        /// getProduct, the required-field check runs first, and unexpected exceptions are emailed
        /// and answered with a fixed 999 message rather than the exception text.
        /// </summary>
        public getProductDateModifiedResponse1 getProductDateModified(getProductDateModifiedRequest1 request)
        {
            getProductDateModifiedResponse1 getProductDateModifiedResponse1 = new getProductDateModifiedResponse1();
            PromoStandards.InventoryService.Contract.v1.GetProductDateModifiedResponse getProductDateModifiedResponse = new PromoStandards.InventoryService.Contract.v1.GetProductDateModifiedResponse();
            // Starts empty and is replaced by a sized array only after every check passes.
            PromoStandards.InventoryService.Contract.v1.ProductDateModified[] productDateArray = new PromoStandards.InventoryService.Contract.v1.ProductDateModified[0];
            PromoStandards.InventoryService.Contract.v1.ErrorMessage ErrorMessage = new PromoStandards.InventoryService.Contract.v1.ErrorMessage();


           
            var tbl_Customers = new List<tbl_Customer>() ;
            bool errorCheck = false;
            string logs = "Success";
            // The timestamp's ToString text is what gets logged, and the same form is passed to
            // the stored procedure below.
            var param = "TimeStamp: " + request.GetProductDateModifiedRequest.changeTimeStamp.ToString();
            try
            {
                // Because this check comes before the version check, a null wsVersion reports 120
                // here rather than the 115 it gets in the other calls.
                if (request.GetProductDateModifiedRequest.wsVersion == null || request.GetProductDateModifiedRequest.id == null || request.GetProductDateModifiedRequest.changeTimeStamp == null)
                {
                    ErrorMessage.code = 120;
                    ErrorMessage.description = "The following field(s) are required: [wsVersion,id,localizationLanguage,productId]";
                    errorCheck = true;
                }
              
                else if (request.GetProductDateModifiedRequest.wsVersion != "1.0.0")
                {
                    ErrorMessage.code = 115;
                    ErrorMessage.description = "wsVersion not found.";
                    errorCheck = true;
                }
                else if (request.GetProductDateModifiedRequest.id != null)
                {
                    tbl_Customers = db.tbl_Customer.Where(c => c.Email == request.GetProductDateModifiedRequest.id).ToList();

                    if (tbl_Customers.Count == 0)
                    {
                        ErrorMessage.code = 100;
                        ErrorMessage.description = "ID " + request.GetProductDateModifiedRequest.id + " not found.";
                        errorCheck = true;
                    }
                    else if(tbl_Customers[0].Password != request.GetProductDateModifiedRequest.password)
                    {
                        ErrorMessage.code = 105;
                        ErrorMessage.description = "Authentication Credentials failed";
                        errorCheck = true;
                    }

                    
                }

               


                if (errorCheck == false)
                {
                    // The stored procedure receives the timestamp as text, not as a date value, so
                    // its format is whatever ToString produces.
                    var changeTimestamp = request.GetProductDateModifiedRequest.changeTimeStamp.ToString();

                    var itms = db.usp_GetModifiedItems(changeTimestamp).ToList();
                    productDateArray = new PromoStandards.InventoryService.Contract.v1.ProductDateModified[itms.Count];
                    int i = 0;
                    // One entry per changed row: ParentCode maps to productId and ProductCode to
                    // partId.
                    foreach (var item in itms)
                    {
                        productDateArray[i] = new PromoStandards.InventoryService.Contract.v1.ProductDateModified
                        {

                            productId = item.ParentCode,
                            partId = item.ProductCode
                        };
                        i++;
                    }


                }

               

            }
            catch (Exception ex)
            {
                // The details are emailed first; the caller sees only the fixed message, and the
                // log row records that same message rather than the exception.
                SendErrors(ex, param);
                ErrorMessage.code = 999;
                ErrorMessage.description = "General Error – Contact the System Service Provider";
                errorCheck = true;
            }

            if (errorCheck == true)
            {
                getProductDateModifiedResponse.ErrorMessage = ErrorMessage;
                logs = ErrorMessage.code + " | " + ErrorMessage.description;
            }
            else
            {
                getProductDateModifiedResponse.ProductDateModifiedArray = productDateArray;
            }

            getProductDateModifiedResponse1.GetProductDateModifiedResponse = getProductDateModifiedResponse;
            InsertLogs("Product Data -- getProductDateModified", logs, param, request.GetProductDateModifiedRequest.id);



            return getProductDateModifiedResponse1;
        }

        /// <summary>
        /// Returns every closed-out item to an authenticated caller; the procedure takes no
        /// arguments, so the logged parameters are the fixed text 'None'.
        /// </summary>
        public getProductCloseOutResponse1 getProductCloseOut(getProductCloseOutRequest1 request)
        {
            getProductCloseOutResponse1 getProductCloseOutResponse1 = new getProductCloseOutResponse1();
            PromoStandards.InventoryService.Contract.v1.GetProductCloseOutResponse getProductCloseOutResponse = new PromoStandards.InventoryService.Contract.v1.GetProductCloseOutResponse();
            PromoStandards.InventoryService.Contract.v1.ProductCloseOut[] productCloseOutArray = new PromoStandards.InventoryService.Contract.v1.ProductCloseOut[0];
            PromoStandards.InventoryService.Contract.v1.ErrorMessage ErrorMessage = new PromoStandards.InventoryService.Contract.v1.ErrorMessage();

            bool errorCheck = false;

            var tbl_Customers = new List<tbl_Customer>();
            string logs = "Success";
            var param = "None";
            try
            {
                // The closed-out list is fetched and the array sized before any validation, so a
                // database error surfaces as 999 even for a request with a bad version or bad
                // credentials.
                var itms = db.usp_GetClosedOutItems().ToList();
                productCloseOutArray = new PromoStandards.InventoryService.Contract.v1.ProductCloseOut[itms.Count];
                
                if (request.GetProductCloseOutRequest.wsVersion != "1.0.0")
                {
                    ErrorMessage.code = 115;
                    ErrorMessage.description = "wsVersion not found.";
                    errorCheck = true;
                }
                else if (request.GetProductCloseOutRequest.id != null)
                {
                    tbl_Customers = db.tbl_Customer.Where(c => c.Email == request.GetProductCloseOutRequest.id).ToList();

                    if (tbl_Customers.Count == 0)
                    {
                        ErrorMessage.code = 100;
                        ErrorMessage.description = "ID " + request.GetProductCloseOutRequest.id + " not found.";
                        errorCheck = true;
                    }
                    else if(tbl_Customers[0].Password != request.GetProductCloseOutRequest.password)
                    {
                        ErrorMessage.code = 105;
                        ErrorMessage.description = "Authentication Credentials failed";
                        errorCheck = true;
                    }

                    
                }
                else
                {
                    // A null id is reported here as 110, since this call has no required-field
                    // check ahead of this one.
                    ErrorMessage.code = 110;
                    ErrorMessage.description = "Authentication Credentials required";
                    errorCheck = true;
                }

               


                if (errorCheck == false)
                {
                    int i = 0;
                    // Same mapping as in the date-modified call: ParentCode to productId and
                    // ProductCode to partId.
                    foreach (var item in itms)
                    {
                        productCloseOutArray[i] = new PromoStandards.InventoryService.Contract.v1.ProductCloseOut
                        {

                            productId = item.ParentCode,
                            partId = item.ProductCode
                        };
                        i++;
                    }


                }

              

            }
            catch (Exception ex)
            {
                // Emails the details and then returns the raw exception text with code 999.
                SendErrors(ex, param);
                ErrorMessage.code = 999;
                ErrorMessage.description = ex.Message;
                errorCheck = true;
            }

            if (errorCheck == true)
            {
                getProductCloseOutResponse.ErrorMessage = ErrorMessage;
                logs = ErrorMessage.code + " | " + ErrorMessage.description;
            }
            else
            {
                getProductCloseOutResponse.ProductCloseOutArray = productCloseOutArray;
            }

            getProductCloseOutResponse1.GetProductCloseOutResponse = getProductCloseOutResponse;
            InsertLogs("Product Data -- getProductCloseOut", logs, param, request.GetProductCloseOutRequest.id);


            return getProductCloseOutResponse1;
        }

        /// <summary>
        /// Filters items by an optional productId, partId and sellable flag. This call has no
        /// try/catch, so any exception from the query, the customer lookup or the logging leaves
        /// the method with no response and no log row.
        /// </summary>
        public getProductSellableResponse1 getProductSellable(getProductSellableRequest1 request)
        {
            getProductSellableResponse1 getProductSellableResponse1 = new getProductSellableResponse1();
            PromoStandards.InventoryService.Contract.v1.GetProductSellableResponse getProductSellableResponse = new PromoStandards.InventoryService.Contract.v1.GetProductSellableResponse();
            PromoStandards.InventoryService.Contract.v1.GetProductSellableResponseProductSellable[] productSellableArray;
            
            PromoStandards.InventoryService.Contract.v1.ErrorMessage ErrorMessage = new PromoStandards.InventoryService.Contract.v1.ErrorMessage();

            bool errorCheck = false;

            var tbl_Customers = new List<tbl_Customer>();

            string logs = "Success";

            // Null and empty ids are both turned into an empty string, so the stored procedure
            // never receives null for them.
            var prodID = (request.GetProductSellableRequest.productId == null || request.GetProductSellableRequest.productId == "") ? "" : request.GetProductSellableRequest.productId;
            var partID = (request.GetProductSellableRequest.partId == null || request.GetProductSellableRequest.partId == "") ? "" : request.GetProductSellableRequest.partId;
            // Runs before authentication, as in the closed-out call, and the result array is sized
            // from the rows returned.
            var itms = db.usp_GetSellableItems(prodID, partID, request.GetProductSellableRequest.isSellable).ToList();
            productSellableArray = new PromoStandards.InventoryService.Contract.v1.GetProductSellableResponseProductSellable[itms.Count];
            

            if (request.GetProductSellableRequest.wsVersion != "1.0.0")
            {
                ErrorMessage.code = 115;
                ErrorMessage.description = "wsVersion not found.";
                errorCheck = true;
            }
            else if (request.GetProductSellableRequest.id != null)
            {
                tbl_Customers = db.tbl_Customer.Where(c => c.Email == request.GetProductSellableRequest.id).ToList();

                if (tbl_Customers.Count == 0)
                {
                    ErrorMessage.code = 100;
                    ErrorMessage.description = "ID " + request.GetProductSellableRequest.id + " not found.";
                    errorCheck = true;
                }
                else if(tbl_Customers[0].Password != request.GetProductSellableRequest.password)
                {
                    ErrorMessage.code = 105;
                    ErrorMessage.description = "Authentication Credentials failed";
                    errorCheck = true;
                }

                
            }
            else
            {
                ErrorMessage.code = 110;
                ErrorMessage.description = "Authentication Credentials required";
                errorCheck = true;
            }


            if (errorCheck == false)
            {
                int i = 0;
                // productId is filled from the row's DetailDescription and partId from its
                // ProductCode.
                foreach (var item in itms)
                {
                    productSellableArray[i] = new PromoStandards.InventoryService.Contract.v1.GetProductSellableResponseProductSellable
                    {

                        productId = item.DetailDescription,
                        partId = item.ProductCode
                    };
                    i++;
                }


            }

           
            if (errorCheck == true)
            {
                getProductSellableResponse.ErrorMessage = ErrorMessage;
                logs = ErrorMessage.code + " | " + ErrorMessage.description;
            }
            else
            {
                getProductSellableResponse.ProductSellableArray = productSellableArray;
            }

            getProductSellableResponse1.GetProductSellableResponse = getProductSellableResponse;
            
            // Built after the response from the raw request values rather than from prodID and
            // partID, so null ids appear empty in the log text.
            var param = "ProductId: " + request.GetProductSellableRequest.productId + " | PartId: " + request.GetProductSellableRequest.partId + " | Sellable: " + request.GetProductSellableRequest.isSellable;
            InsertLogs("Product Data -- getProductSellable", logs, param, request.GetProductSellableRequest.id);



            return getProductSellableResponse1;
        }



        /// <summary>
        /// Returns the caller's address, preferring the first entry of X-Forwarded-For and falling
        /// back to the connection's remote address. It reads the ASP.NET request when
        /// HttpContext.Current exists and the WCF incoming message properties when it does not.
        /// </summary>
        protected string GetIPAddress()
        {

            HttpContext context = HttpContext.Current;
            // props is filled only when there is no HttpContext, and it is read only in that case.
            var props = (context == null) ? OperationContext.Current.IncomingMessageProperties : null;
            string ipAddress = (context == null) ? ((HttpRequestMessageProperty)props[HttpRequestMessageProperty.Name]).Headers["X-Forwarded-For"] : context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (!string.IsNullOrEmpty(ipAddress))
            {
                // When the forwarded header lists several comma-separated addresses, the first is
                // returned; by the usual proxy convention that entry is the originating client.
                string[] addresses = ipAddress.Split(',');
                if (addresses.Length != 0)
                {
                    return addresses[0];
                }
            }

            // With no forwarded header, the direct peer is returned: REMOTE_ADDR under ASP.NET, or
            // the remote endpoint property under WCF.
            return (context == null) ? ((RemoteEndpointMessageProperty)props[RemoteEndpointMessageProperty.Name]).Address : context.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Emails an HTML report of an exception and the request parameters to fixed recipients
        /// over SMTP on port 587, using credentials read from the SmtpUserName and SmtpPassword app
        /// settings.
        /// </summary>
        public void SendErrors(Exception ex, string param)
        {
            String Message = "";
            MailMessage msg = new MailMessage();
            msg.From = new MailAddress("errors@company.example", "WebApi Master");
            msg.To.Add("errors@company.example");
            msg.CC.Add("admin@company.example");
            msg.Subject = "Web Api Error Report";
            msg.IsBodyHtml = true;
            Message += "<div style='font-size:11px'>";
            Message += "<div>Time: " + DateTime.Now.ToString() + "</div> <br/>";
            Message += "<div><p>API: Product Data</p></div>";
            // Each inserted value is HTML-encoded because the body is sent as HTML, so a parameter
            // containing '<' shows as text instead of becoming markup.
            Message += "<div><p>Parameters: " + HttpUtility.HtmlEncode(param) + "</p></div> <br/>";
            Message += "<div><p>Message: " + HttpUtility.HtmlEncode(ex.Message) + "</p>" + "<p>Source: " + HttpUtility.HtmlEncode(ex.Source) + "</p>" + "<p>TargetSite: " + HttpUtility.HtmlEncode(Convert.ToString(ex.TargetSite)) + "</p></div> <br/>";
            Message += "<div><p>Stack Trace: " + HttpUtility.HtmlEncode(ex.StackTrace) + "</p></div> <br/>";
            Message += "<div><p>Inner Exception: " + HttpUtility.HtmlEncode(Convert.ToString(ex.InnerException)) + "</p></div> <br/>";
            Message += "</div>";
            msg.Body = Message;

            SmtpClient client = new SmtpClient();
            client.Host = "smtp.emailsrvr.com";
            client.Port = 587;
            client.Credentials = new NetworkCredential(ConfigurationManager.AppSettings["SmtpUserName"], ConfigurationManager.AppSettings["SmtpPassword"]);
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            // The message and the client are both disposed when this block ends, whether or not
            // the send succeeds.
            using (msg)
            using (client)
            {
                try
                {
                    // Only SmtpException is caught here. Any other exception from Send leaves this
                    // method, and because callers run it inside their own catch blocks, it leaves
                    // the service call too.
                    client.Send(msg);
                }
                catch (SmtpException)
                {
                    // The error is still answered and logged when the mail server can't take it.
                }
            }
        }

        /// <summary>
        /// Writes one log row per call and saves it at once, stamped with the server's local time
        /// and the address from GetIPAddress.
        /// </summary>
        public void InsertLogs(string webservice, string logs, string param, string email)
        {
            tbl_zLogs zLogs = new tbl_zLogs
            {
                Web_Service = webservice,
                Logs = logs,
                Parameters = param,
                CustomerEmail = email,
                IP_Source = GetIPAddress(),
                Date_Created = DateTime.Now
            };
            db.tbl_zLogs.Add(zLogs);
            // SaveChanges commits everything pending on the shared context, not just this row; in
            // the code shown, only log rows are ever added to it.
            db.SaveChanges();
        }
    }



    

}
