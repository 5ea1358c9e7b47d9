using static WyglClass.StoreHouseNew.Entity.Enums;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SydeBex.Entity.StoreHouseE
{
    /// <summary>
    /// 固定资产列表
    /// </summary>
    public class FixAssetE
    {
        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResName { get; set; }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 物料类别
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }
        /// <summary>
        /// 型号
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 物料分类
        /// </summary>
        public string MaterialClassName { get; set; }
        /// <summary>
        /// 资产编码
        /// </summary>
        public string AssetCode { get; set; }
        /// <summary>
        /// NC编码
        /// </summary>
        public string NCCode { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string MinUnitName { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public string StockPrice { get; set; }
        /// <summary>
        /// 发票号
        /// </summary>
        public string IBInvoice { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string AssetStatusName { get; set; }
        /// <summary>
        /// 出入库时间
        /// </summary>
        public string InOutStockDate { get; set; }
        /// <summary>
        /// 领用人
        /// </summary>
        public string OBApplyUserName { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 使用地点
        /// </summary>
        public string OBUsePlace { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>
        public string Supplier { get; set; }
        /// <summary>
        /// 保修期限
        /// </summary>
        public string WarrantyPerioad { get; set; }
        /// <summary>
        /// 照片
        /// </summary>
        public string FILEID { get; set; }
        /// <summary>
        /// 入库子表编号
        /// </summary>
        public string RKDetailId { get; set; }
    }
    /// <summary>
    /// 固定资产历史表
    /// </summary>
    public class FixAssetHistoryE
    {
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// Holds the raw numeric code. The getter turns it into the enum member name.
        /// </summary>
        private string _busType;

        /// <summary>
        /// 单据类型
        /// </summary>
        public string BusType
        {
            get
            {
                // CNullToInt converts the stored code to an int, so a null input likely becomes a
                // number too. A code with no matching BusType member makes GetName return null, so
                // BusType can read back as null even after it has been set. The value read back
                // differs from the value stored, e.g. a stored "1" comes back as a member name.
                return global::System.Enum.GetName(typeof(WyglClass.StoreHouseNew.Entity.Enums.BusType), PublicFuction.CNullToInt(_busType));
            } set
            {
                _busType = value;
            }
        }
        /// <summary>
        /// 领用人名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string AncestorName { get; set; }
        /// <summary>
        /// 出入库时间
        /// </summary>
        public string InOutStockDate { get; set; }
    }
}
