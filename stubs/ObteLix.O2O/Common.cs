// Stand-in for the query and result classes of ObteLix.O2O.Common, the O2O mall platform's library:
// only the members the program sets or reads.
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    public class AddressQueryBase
    {
        public int AddressID { get; set; }
        public int OwnerID { get; set; }
        public int HouseID { get; set; }
    }

    public class CityQuery
    {
        public int CityID { get; set; }
    }

    public class CityResult
    {
        public int CityID { get; set; }
        public string CityName { get; set; }
        public string PY { get; set; }
        public byte IsHot { get; set; }
    }

    public class CountResult
    {
        public int Count { get; set; }
    }

    public class DeliveryAddressBaseResult
    {
        public int DeliveryAddressID { get; set; }
    }

    public class DistrictQueryBase
    {
    }

    public class DistrictResult
    {
        public int ID { get; set; }
        public string AreaCode { get; set; }
        public string AreaName { get; set; }
        public string ParentAreaCode { get; set; }
        public int OrderID { get; set; }
    }

    public class Flows
    {
        public string CreateTime { get; set; }
        public int Score { get; set; }
        public string Remark { get; set; }
        public string ChangeUserName { get; set; }
        public string ChangeUserPhone { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
    }

    public class HouseQueryBase
    {
        public int OwnerID { get; set; }
        public int PrecinctID { get; set; }
    }

    public class NoticeInfoResult
    {
        public int NoticeID { get; set; }
        public byte Category { get; set; }
        public string CategoryName { get; set; }
        public string Title { get; set; }
        public string CreateTime { get; set; }
        public string PicUrl { get; set; }
        public int DetailID { get; set; }
        public string DetailText { get; set; }
        public string RuleCategory { get; set; }
        public string RuleValue { get; set; }
    }

    public class NoticeQuery
    {
        public int PrecinctID { get; set; }
        public int OwnerID { get; set; }
    }

    public class NoticeResult
    {
        public string PicUrl { get; set; }
        public byte TargetType { get; set; }
        public long TargetID { get; set; }
        public string TargetTitle { get; set; }
        public byte RuleCategory { get; set; }
        public string RuleValue { get; set; }
    }

    public class O2OQueryEntity
    {
        public int OwnerID { get; set; }
    }

    public class OrderDetail
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public decimal Price { get; set; }
        public int Count { get; set; }
        public string MainPicUrl { get; set; }
    }

    public class OwnerAddressBaseResult
    {
        public int AddressID { get; set; }
    }

    public class OwnerAddressResult
    {
        public int AddressID { get; set; }
        public string Address { get; set; }
        public byte Status { get; set; }
        public string StatusName { get; set; }
        public int PrecinctID { get; set; }
        public string PrecinctName { get; set; }
        public int HouseID { get; set; }
        public string HouseName { get; set; }
        public string PrecinctShortName { get; set; }
        public string OwnerName { get; set; }
    }

    public class OwnerDeliveryAddressQuery
    {
        public int OwnerID { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public int ProvinceID { get; set; }
        public int CityID { get; set; }
        public int AreaID { get; set; }
        public string Address { get; set; }
        public int DeliveryAddressID { get; set; }
    }

    public class OwnerDeliveryAddressResult
    {
        public int DeliveryAddressID { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public int ProvinceID { get; set; }
        public string ProvinceName { get; set; }
        public int CityID { get; set; }
        public string CityName { get; set; }
        public int AreaID { get; set; }
        public string AreaName { get; set; }
        public int StreetID { get; set; }
        public string Address { get; set; }
        public byte IsDefault { get; set; }
        public string ZipCode { get; set; }
        public string Email { get; set; }
    }

    public class OwnerInfoQuery
    {
        public int OwnerID { get; set; }
        public string NickName { get; set; }
    }

    public class OwnerInfoResult
    {
        public string NickName { get; set; }
        public string OwnerName { get; set; }
        public string Birthday { get; set; }
        public string SexName { get; set; }
        public string MobilePhone { get; set; }
        public byte IsReceivePush { get; set; }
        public string LogoUrl { get; set; }
    }

    public class OwnerQueryBase
    {
        public string Account { get; set; }
        public string Password { get; set; }
        public string MobilePhone { get; set; }
        public string SMSCode { get; set; }
        public int OwnerID { get; set; }
        public string NewMobilePhone { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string PushClientID { get; set; }
    }

    public class OwnerResult
    {
        public int OwnerID { get; set; }
        public string NickName { get; set; }
        public string LogoUrl { get; set; }
        public int PrecinctID { get; set; }
        public string PrecinctName { get; set; }
        public byte IsReceivePush { get; set; }
        public string ServiceCall { get; set; }
        public string ServiceCallLogo { get; set; }
        public string CompanyCall { get; set; }
    }

    public class PageLink
    {
        public byte Type { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string PicUrl { get; set; }
    }

    public class PrecinctDesktop
    {
        public byte RuleCategory { get; set; }
        public string TKey { get; set; }
        public string RuleValue { get; set; }
        public string IconUrl { get; set; }
    }

    public class PrecinctResult
    {
        public string AreaName { get; set; }
        public int PrecinctID { get; set; }
        public string PrecinctName { get; set; }
        public decimal Distance { get; set; }
        public long HouseID { get; set; }
    }

    public class PropertyHouseInfoResult
    {
        public int HouseID { get; set; }
        public string ResName { get; set; }
        public string HouseName { get; set; }
        public int Reskind { get; set; }
        public string RoomStatus { get; set; }
        public string RoomStatusName { get; set; }
        public int Level { get; set; }
        public int DeepestNode { get; set; }
        public int SecDeepestNode { get; set; }
    }

    public class QueryCode8009
    {
        public int OwnerID { get; set; }
        public int HouseID { get; set; }
        public string OwnerName { get; set; }
    }

    public class QueryCode8019
    {
        public int PrecinctID { get; set; }
    }

    public class QueryCode8035
    {
        public long OrderID { get; set; }
    }

    public class QueryCode8037
    {
    }

    public class QueryCode8038
    {
    }

    public class QueryCode8039
    {
    }

    public class QueryCode8040
    {
    }

    public class QueryCode8041
    {
    }

    public class QueryCode8042
    {
    }

    public class QueryCode8043
    {
    }

    public class QueryCode8044
    {
    }

    public class QueryCode8045
    {
    }

    public class QueryCode8046
    {
    }

    public class QueryCode8047
    {
    }

    public class QueryCode8048
    {
    }

    public class QueryCode8049
    {
    }

    public class QueryCode8050
    {
    }

    public class QueryCode8051
    {
    }

    public class QueryCode8052
    {
    }

    public class QueryCode8053
    {
    }

    public class QueryCode8054
    {
    }

    public class QueryCode8055
    {
    }

    public class QueryCode8057
    {
    }

    public class QueryCode8060
    {
        public int PayMold { get; set; }
    }

    public class QueryCode8061
    {
    }

    public class QueryCode8062
    {
        public long OrderID { get; set; }
    }

    public class QueryCode8063
    {
    }

    public class QueryCode8064
    {
    }

    public class QueryCode8065
    {
    }

    public class QueryCode8066
    {
    }

    public class QueryCode8067
    {
    }

    public class QueryCode8068
    {
    }

    public class QueryCode8069
    {
    }

    public class QueryCode8070
    {
    }

    public class QueryCode8071
    {
    }

    public class QueryCode8072
    {
        public int Action { get; set; }
    }

    public class QueryCode8076
    {
    }

    public class QueryCode8078
    {
        public int OwnerID { get; set; }
        public string StyleCatalog { get; set; }
        public int PrecinctID { get; set; }
    }

    public class QueryCode8079
    {
    }

    public class QueryCode8080
    {
        public string PrecinctName { get; set; }
    }

    public class QueryCode8081
    {
        public long OrderID { get; set; }
        public string Remark { get; set; }
    }

    public class ReceivePushResult
    {
        public byte IsReceivePush { get; set; }
    }

    public class ResultCode8034
    {
        public string ServiceCall { get; set; }
        public string ServiceCallLogo { get; set; }
        public string CompanyCall { get; set; }
    }

    public class ResultCode8037
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public byte Category { get; set; }
        public string CategoryName { get; set; }
        public int OrderID { get; set; }
    }

    public class ResultCode8040
    {
        public int ShopID { get; set; }
        public string LogoUrl { get; set; }
        public string ShopName { get; set; }
        public string RecommendIndex { get; set; }
        public decimal Distance { get; set; }
        public string StreetAddress { get; set; }
        public int CommentCount { get; set; }
        public string BusinessDate { get; set; }
        public string BusinessTime { get; set; }
        public string RunInfo { get; set; }
    }

    public class ResultCode8041
    {
        public int ShopID { get; set; }
        public string LogoUrl { get; set; }
        public string ShopName { get; set; }
        public string RecommendIndex { get; set; }
        public decimal Distance { get; set; }
        public string StreetAddress { get; set; }
        public string LngLat { get; set; }
        public string ContactPhone { get; set; }
        public string RunInfo { get; set; }
        public string MainDescription { get; set; }
        public int CommentCount { get; set; }
        public int CanCOD { get; set; }
    }

    public class ResultCode8042
    {
        public string NickName { get; set; }
        public string Content { get; set; }
        public int Score { get; set; }
        public string CreateTime { get; set; }
    }

    public class ResultCode8043
    {
    }

    public class ResultCode8044
    {
        public int ShopCustomCategoryID { get; set; }
        public string Name { get; set; }
        public string PicUrl { get; set; }
    }

    public class ResultCode8045
    {
        public int ShopID { get; set; }
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public string Price { get; set; }
        public decimal OriginalPrice { get; set; }
        public int ShopCustomCategoryID { get; set; }
        public string ShopCustoCatetoryName { get; set; }
        public int ProductCategoryID { get; set; }
        public string ProductCategoryName { get; set; }
        public string MainPicUrl { get; set; }
        public int DealCount { get; set; }
        public int ProductCount { get; set; }
        public int RecommendIndex { get; set; }
    }

    public class ResultCode8046
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public decimal Price { get; set; }
        public decimal OriginalPrice { get; set; }
        public int ShopCustomCategoryID { get; set; }
        public string ShopCustoCatetoryName { get; set; }
        public int ProductCategoryID { get; set; }
        public string ProductCategoryName { get; set; }
        public string MainPicUrl { get; set; }
        public int DealCount { get; set; }
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public int Distance { get; set; }
        public int ProductCount { get; set; }
        public int RecommendIndex { get; set; }
    }

    public class ResultCode8047
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public string PicsUrl { get; set; }
        public string ThumbsUrl { get; set; }
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public decimal Price { get; set; }
        public decimal OriginalPrice { get; set; }
        public int ShopCustomCategoryID { get; set; }
        public string ShopCustoCatetoryName { get; set; }
        public int ProductCategoryID { get; set; }
        public string ProductCategoryName { get; set; }
        public decimal Abstract { get; set; }
        public int CommentCount { get; set; }
        public int DealCount { get; set; }
        public int ProductCount { get; set; }
        public int RecommendIndex { get; set; }
    }

    public class ResultCode8048
    {
        public string Content { get; set; }
    }

    public class ResultCode8049
    {
        public int TotalCount { get; set; }
        public decimal TotalPrice { get; set; }
    }

    public class ResultCode8050
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductCategoryName { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal Price { get; set; }
        public string PicUrl { get; set; }
        public int RecommendIndex { get; set; }
    }

    public class ResultCode8051
    {
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public string LogoUrl { get; set; }
    }

    public class ResultCode8052
    {
        public int ShopCustomCategoryID { get; set; }
        public string Name { get; set; }
        public string Abstract { get; set; }
        public string PicUrl { get; set; }
        public int ShopID { get; set; }
    }

    public class ResultCode8053
    {
        public int ID { get; set; }
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal Price { get; set; }
        public int ProductCount { get; set; }
        public int ShopCustomCategoryID { get; set; }
        public string ShopCustoCatetoryName { get; set; }
        public int ProductCategoryID { get; set; }
        public string ProductCategoryName { get; set; }
        public string MainPicUrl { get; set; }
        public int DealCount { get; set; }
        public int RecommendIndex { get; set; }
    }

    public class ResultCode8055
    {
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public decimal Price { get; set; }
        public int ProductCount { get; set; }
        public int ShopCustomCategoryID { get; set; }
        public string ShopCustoCatetoryName { get; set; }
        public int ProductCategoryID { get; set; }
        public string ProductCategoryName { get; set; }
        public string MainPicUrl { get; set; }
    }

    public class ResultCode8057
    {
        public int ProductCount { get; set; }
    }

    public class ResultCode8058
    {
        public int ID { get; set; }
        public int ParentID { get; set; }
        public string TypeName { get; set; }
        public string PicUrl { get; set; }
        public int OrderID { get; set; }
        public int Level { get; set; }
    }

    public class ResultCode8060
    {
        public long OrderID { get; set; }
        public string OrderNo { get; set; }
    }

    public class ResultCode8061
    {
        public long OrderID { get; set; }
        public string OrderNo { get; set; }
        public byte OrderStatus { get; set; }
        public string OrderStatusName { get; set; }
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public decimal ChargeSum { get; set; }
        public decimal ActualChargeSum { get; set; }
        public byte PayType { get; set; }
        public string PayTypeName { get; set; }
        public string CreateTime { get; set; }
        public string DealTime { get; set; }
        public string Remark { get; set; }
        public string OrderContactName { get; set; }
        public string OrderContactPhone { get; set; }
        public string OrderDeliveryAddress { get; set; }
        public string OwnerDeliveryAddress { get; set; }
        public int PayMold { get; set; }
        public List<OrderDetail> OrderDetail { get; set; }
    }

    public class ResultCode8062
    {
        public long OrderID { get; set; }
        public string OrderNo { get; set; }
        public byte OrderStatus { get; set; }
        public string OrderStatusName { get; set; }
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public decimal ChargeSum { get; set; }
        public decimal ActualChargeSum { get; set; }
        public byte PayType { get; set; }
        public string PayTypeName { get; set; }
        public string CreateTime { get; set; }
        public string DealTime { get; set; }
        public string Remark { get; set; }
        public string OrderContactName { get; set; }
        public string OrderContactPhone { get; set; }
        public string OrderDeliveryAddress { get; set; }
        public byte DistributionType { get; set; }
        public string DistributionTypeName { get; set; }
        public decimal DistributionWayFee { get; set; }
        public int DistributionWayID { get; set; }
        public string DistributionWayTypeName { get; set; }
        public string DistributionStartDate { get; set; }
        public string DistributionEndDate { get; set; }
        public string DistributionStartTime { get; set; }
        public string DistributionEndTime { get; set; }
        public string OwnerDeliveryAddress { get; set; }
        public string DistributionTime { get; set; }
        public string PayCode { get; set; }
        public string ConfirmTime { get; set; }
        public byte DistributionTimeID { get; set; }
        public int OwnerDeliveryAddressID { get; set; }
        public string OrderDeliveryArea { get; set; }
        public int PayMold { get; set; }
        public List<OrderDetail> OrderDetail { get; set; }
    }

    public class ResultCode8063
    {
    }

    public class ResultCode8064
    {
        public long ID { get; set; }
        public byte OrderStatus { get; set; }
        public string OrderStatusName { get; set; }
        public string CreateTime { get; set; }
        public string Abstract { get; set; }
    }

    public class ResultCode8065
    {
        public string SellerEmail { get; set; }
        public string NotifyUrl { get; set; }
        public string CallBackUrl { get; set; }
        public string MerchantUrl { get; set; }
        public string Partner { get; set; }
        public string AlipayKey { get; set; }
        public string RSAPrivateKey { get; set; }
        public string RSAPublicKey { get; set; }
        public string SignType { get; set; }
        public string InputCharset { get; set; }
    }

    public class ResultCode8068
    {
        public int TotalCount { get; set; }
        public decimal TotalPrice { get; set; }
        public int ShopID { get; set; }
    }

    public class ResultCode8069
    {
        public byte HasNewVersion { get; set; }
        public int IsMustUpdate { get; set; }
        public string VersionNumber { get; set; }
        public string UpdateInfo { get; set; }
        public string PublishDate { get; set; }
        public string PublishUrl { get; set; }
    }

    public class ResultCode8070
    {
        public int ID { get; set; }
        public decimal DistributionWayFee { get; set; }
        public string DistributionWayTypeName { get; set; }
        public byte Category { get; set; }
        public string CategoryName { get; set; }
    }

    public class ResultCode8071
    {
        public string Url { get; set; }
        public string PrecinctShortName { get; set; }
        public string HouseShortName { get; set; }
        public string MD5Key { get; set; }
        public string NWPartner { get; set; }
        public string CustomerName { get; set; }
    }

    public class ResultCode8076
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductCategoryName { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal Price { get; set; }
        public string PicUrl { get; set; }
        public int DealCount { get; set; }
        public int RecommendIndex { get; set; }
    }

    public class ResultCode8079
    {
        public string Status { get; set; }
        public string StatusName { get; set; }
        public int Count { get; set; }
    }

    public class ResultCode8080
    {
        public int PrecinctID { get; set; }
        public string PrecinctName { get; set; }
        public string ServerAddress { get; set; }
    }

    public class ServiceBaseResult
    {
        public long PhotoAnnexID { get; set; }
        public long ServiceID { get; set; }
        public long WyPhotoAnnexID { get; set; }
    }

    public class ServiceQuery
    {
        public long WyPhotoAnnexID { get; set; }
        public long BusinessID { get; set; }
        public string WyServiceNo { get; set; }
        public int OwnerID { get; set; }
        public int PrecinctID { get; set; }
        public long HouseID { get; set; }
        public string StyleCatalog { get; set; }
        public string Content { get; set; }
        public int CatalogType { get; set; }
        public int ServiceID { get; set; }
        public int Score { get; set; }
        public string Remark { get; set; }
    }

    public class ServiceResult
    {
        public int ServiceID { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        public string Content { get; set; }
        public string CreateTime { get; set; }
        public string StyleCatalog { get; set; }
        public string StyleCatalogName { get; set; }
        public string PicUrls { get; set; }
        public string WyServiceNo { get; set; }
    }

    public class ServicesDetailResult
    {
        public string StyleCatalog { get; set; }
        public string StyleCatalogName { get; set; }
        public byte CatalogType { get; set; }
        public string CatalogTypeName { get; set; }
        public string Content { get; set; }
        public string HouseName { get; set; }
        public byte Status { get; set; }
        public string StatusName { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string WyServiceNo { get; set; }
        public string PicUrls { get; set; }
        public List<Flows> Flows { get; set; }
    }

    public class ServicesStatus
    {
        public string Status { get; set; }
        public string StatusName { get; set; }
        public int Count { get; set; }
    }

    public class UploadResult
    {
        public int FileID { get; set; }
        public int UploadFile { get; set; }
        public int BusinessFlag { get; set; }
        public string FilePath { get; set; }
    }
}
