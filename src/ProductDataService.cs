// Service contract of PromoStandards Product Data 1.0.0 (SOAP 1.1, document/literal, XmlSerializer),
// with the members that Default.svc.cs uses.
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using PromoStandards.InventoryService.Contract.v1;

namespace PromoStandards.InventoryService
{
    /// <summary>
    /// Each operation is matched on its bare SOAPAction value, such as getProduct, and uses
    /// XmlSerializer, so the field and attribute mappings below decide the XML.
    /// </summary>
    [ServiceContract(Namespace = Ns.Service)]
    public interface ProductDataService
    {
        [OperationContract(Action = "getProduct"), XmlSerializerFormat]
        getProductResponse1 getProduct(getProductRequest1 request);

        [OperationContract(Action = "getProductDateModified"), XmlSerializerFormat]
        getProductDateModifiedResponse1 getProductDateModified(getProductDateModifiedRequest1 request);

        [OperationContract(Action = "getProductCloseOut"), XmlSerializerFormat]
        getProductCloseOutResponse1 getProductCloseOut(getProductCloseOutRequest1 request);

        [OperationContract(Action = "getProductSellable"), XmlSerializerFormat]
        getProductSellableResponse1 getProductSellable(getProductSellableRequest1 request);
    }

    /// <summary>
    /// Unwrapped, so the SOAP Body holds the GetProductRequest element itself, in the service
    /// namespace, with no operation wrapper around it.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class getProductRequest1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductRequest GetProductRequest;
    }

    /// <summary>
    /// Unwrapped like the request: the response element is written directly as the content of the
    /// Body.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class getProductResponse1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductResponse GetProductResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class getProductDateModifiedRequest1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductDateModifiedRequest GetProductDateModifiedRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class getProductDateModifiedResponse1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductDateModifiedResponse GetProductDateModifiedResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class getProductCloseOutRequest1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductCloseOutRequest GetProductCloseOutRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class getProductCloseOutResponse1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductCloseOutResponse GetProductCloseOutResponse;
    }

    [MessageContract(IsWrapped = false)]
    public class getProductSellableRequest1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductSellableRequest GetProductSellableRequest;
    }

    [MessageContract(IsWrapped = false)]
    public class getProductSellableResponse1
    {
        [MessageBodyMember(Namespace = Ns.Service), XmlElement(Namespace = Ns.Service)]
        public GetProductSellableResponse GetProductSellableResponse;
    }
}

namespace PromoStandards.InventoryService.Contract.v1
{
    /// <summary>
    /// Request types and ErrorMessage are bound to Shared, so their fields travel in the
    /// SharedObjects namespace; the other response types have no XmlType namespace, and their
    /// fields stay in Service.
    /// </summary>
    static class Ns
    {
        public const string Service = "http://www.promostandards.org/WSDL/ProductDataService/1.0.0/";
        public const string Shared = Service + "SharedObjects/";
    }

    /// <summary>
    /// Every field is optional on input; an element the client leaves out stays null.
    /// </summary>
    [XmlType(Namespace = Ns.Shared)]
    public class GetProductRequest
    {
        public string wsVersion, id, password, localizationCountry, localizationLanguage, productId, partId;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class GetProductDateModifiedRequest
    {
        public string wsVersion, id, password;
        /// <summary>
        /// Nullable, so an absent changeTimeStamp reads as null rather than as the minimum
        /// DateTime.
        /// </summary>
        public DateTime? changeTimeStamp;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class GetProductCloseOutRequest
    {
        public string wsVersion, id, password;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class GetProductSellableRequest
    {
        public string wsVersion, id, password, productId, partId;
        /// <summary>
        /// A plain bool, so a request without isSellable reads as false.
        /// </summary>
        public bool isSellable;
    }

    [XmlType(Namespace = Ns.Shared)]
    public class ErrorMessage
    {
        /// <summary>
        /// Bound to Shared, so code and description are written in the SharedObjects namespace,
        /// which is where clients look for code.
        /// </summary>
        public int code;
        public string description;
    }

    public class GetProductResponse
    {
        public Product Product;
        public ErrorMessage ErrorMessage;
    }

    public class Product
    {
        public string productId, productName;
        /// <summary>
        /// XmlElement writes each description as its own repeated element, with no wrapping array
        /// element.
        /// </summary>
        [XmlElement] public string[] description;
        /// <summary>
        /// With no attribute, this becomes a ProductKeywordArray element holding one ProductKeyword
        /// element per keyword.
        /// </summary>
        public ProductKeyword[] ProductKeywordArray;
        public string productBrand;
        public bool export;
        /// <summary>
        /// Items are named ProductPart rather than after the ProductProductPart class name.
        /// </summary>
        [XmlArrayItem("ProductPart")] public ProductProductPart[] ProductPartArray;
        public ProductCategory[] ProductCategoryArray;
        public RelatedProduct[] RelatedProductArray;
        /// <summary>
        /// Non-nullable, so all four dates are always written; an unset one goes out as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime lastChangeDate, creationDate, endDate, effectiveDate;
        public bool isCaution;
        public string cautionComment;
        public bool isCloseout;
        public string lineName;
    }

    public class ProductKeyword
    {
        public string keyword;
    }

    public class ProductCategory
    {
        public string category, subCategory;
    }

    public class RelatedProduct
    {
        public RelatedProductRelationType relationType;
        public string productId, partId;
    }

    public enum RelatedProductRelationType
    {
        /// <summary>
        /// XmlEnum makes the value go out as the text Common Grouping, with its space, instead of
        /// the member name.
        /// </summary>
        [XmlEnum("Common Grouping")] CommonGrouping
    }

    public class ProductProductPart
    {
        public string partId;
        [XmlElement] public string[] description;
        public Color[] ColorArray;
        public string primaryMaterial;
        /// <summary>
        /// Written whenever it is set; an empty Dimension object answers zero for height, width and
        /// depth.
        /// </summary>
        public Dimension Dimension;
        public countryOfOrigin countryOfOrigin;
        /// <summary>
        /// XmlSerializer's Specified pattern: while this flag is false, countryOfOrigin is left out
        /// of the XML, and XmlIgnore keeps the flag itself from being written.
        /// </summary>
        [XmlIgnore] public bool countryOfOriginSpecified;
        public bool? isRushService;
        public DateTime effectiveDate, endDate;
        public bool? isCloseout, isCaution;
        public string cautionComment;
        public bool? isOnDemand, isHazmat;
    }

    public class Color
    {
        public string colorName, hex;
    }

    public class Dimension
    {
        public dimensionUom dimensionUom;
        /// <summary>
        /// Non-nullable decimals, so each one always goes out, as 0 when unset; only weight can be
        /// null.
        /// </summary>
        public decimal height, width, depth;
        public weightUom weightUom;
        public decimal? weight;
    }

    /// <summary>
    /// Each unit enum has a single member, so its default value is also its only value: IN, LB or
    /// US.
    /// </summary>
    public enum dimensionUom { IN }

    public enum weightUom { LB }

    public enum countryOfOrigin { US }

    public class GetProductDateModifiedResponse
    {
        public ProductDateModified[] ProductDateModifiedArray;
        public ErrorMessage ErrorMessage;
    }

    public class ProductDateModified
    {
        public string productId, partId;
    }

    public class GetProductCloseOutResponse
    {
        public ProductCloseOut[] ProductCloseOutArray;
        public ErrorMessage ErrorMessage;
    }

    public class ProductCloseOut
    {
        public string productId, partId;
    }

    public class GetProductSellableResponse
    {
        /// <summary>
        /// Items are named ProductSellable, not after the class name.
        /// </summary>
        [XmlArrayItem("ProductSellable")] public GetProductSellableResponseProductSellable[] ProductSellableArray;
        public ErrorMessage ErrorMessage;
    }

    public class GetProductSellableResponseProductSellable
    {
        public string productId, partId;
    }
}
