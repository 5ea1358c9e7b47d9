/*
 * Carries outbound asset bill data as plain property bags with no behaviour. AssetOutBillForWXE
 * holds a bill header, AssetOutBillAndDetailForWXE holds a wider header plus its line items, and
 * AssetOutBillDetailForWXE is one line item. The three classes share no base type, so moving data
 * from the header-only class to the combined one means copying members one by one. Dates and
 * status or business-type names are plain strings, so no format or enum value is enforced on them
 * here.
 */
using System.Collections.Generic;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 主实体
    /// </summary>
    public class AssetOutBillForWXE
    {
      
        /// <summary>
        /// This is the only header member with no counterpart in AssetOutBillAndDetailForWXE, so a
        /// member-by-member copy into that class drops it. It defaults to 0 when never set.
        /// </summary>
        private int m_SubDBConfigID;
        public int SubDBConfigID
        {
            get { return m_SubDBConfigID; }
            set { m_SubDBConfigID = value; }
        }

        private long m_ID;
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private string m_BillNo;

        public string BillNo
        {
            get { return m_BillNo; }
            set { m_BillNo = value; }
        }
        private string m_CompanyName;

        public string CompanyName
        {
            get { return m_CompanyName; }
            set { m_CompanyName = value; }
        }
        private string m_HouseName;

        public string HouseName
        {
            get { return m_HouseName; }
            set { m_HouseName = value; }
        }

        private string m_DeptName;

        public string DeptName
        {
            get { return m_DeptName; }
            set { m_DeptName = value; }
        }
        private string m_StoreHouseName;

        public string StoreHouseName
        {
            get { return m_StoreHouseName; }
            set { m_StoreHouseName = value; }
        }
        private string m_ApplyUserName;

        public string ApplyUserName
        {
            get { return m_ApplyUserName; }
            set { m_ApplyUserName = value; }
        }
        private string m_ApplyUserAccount;

        public string ApplyUserAccount
        {
            get { return m_ApplyUserAccount; }
            set { m_ApplyUserAccount = value; }
        }
        private string m_SubmitDate;

        public string SubmitDate
        {
            get { return m_SubmitDate; }
            set { m_SubmitDate = value; }
        }
        private string m_InOutStockDate;

        public string InOutStockDate
        {
            get { return m_InOutStockDate; }
            set { m_InOutStockDate = value; }
        }

        private string m_BusTypeName;
        public string BusTypeName
        {
            get { return m_BusTypeName; }
            set { m_BusTypeName = value; }
        }
        /// <summary>
        /// Holds display text. Being a string, it is not tied to Enums.CheckStatus, so a caller
        /// cannot get the numeric status back from this class.
        /// </summary>
        private string m_CheckStatusName;
        public string CheckStatusName
        {
            get { return m_CheckStatusName; }
            set { m_CheckStatusName = value; }
        }


    }

    /// <summary>
    /// 主实体及明细实体类
    /// </summary>
    public class AssetOutBillAndDetailForWXE
    {

        /// <summary>
        /// ID uses an explicit backing field while the other members are auto-properties; both
        /// behave the same to callers.
        /// </summary>
        private long m_ID;
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string BillNo { get; set; }
        public string CheckStatusName { get; set; }
        public string Title { get; set; }
        public string BusTypeName { get; set; }
        public string HouseName { get; set; }
        public string HouseTypeName { get; set; }
        public string DeptName { get; set; }
        public string AssetManageName { get; set; }
        public string StoreHouseName { get; set; }
        public string StockManager { get; set; }
        public string StockManagerContact { get; set; }
        /// <summary>
        /// An int rather than a bool, so any integer is accepted; nothing here restricts it to 0
        /// and 1.
        /// </summary>
        public int IsContainFixedAsset { get; set; }
        public string RepairNo { get; set; }
        public string CompanyLeader { get; set; }
        /// <summary>
        /// SubmitDate and InOutStockDate are strings, so ordering them compares text, not points in
        /// time.
        /// </summary>
        public string SubmitDate { get; set; }
        public string InOutStockDate { get; set; }
        public string  CompanyName { get; set; }
        public string ApplyUserName { get; set; }
        public string ApplyUserAccount { get; set; }
        public string OutDeptCheckName { get; set; }
        public string InDeptCheckName { get; set; }

        /// <summary>
        /// Not initialised, so DetailList is null until a caller assigns a list; calling Add on it
        /// before that throws NullReferenceException.
        /// </summary>
        private List<AssetOutBillDetailForWXE> m_DetailList;
        public List<AssetOutBillDetailForWXE> DetailList
        {
            get { return m_DetailList; }
            set { m_DetailList = value; }
        }
    }

    /// <summary>
    /// 明细表实体
    /// </summary>
    public class AssetOutBillDetailForWXE
    {

        /// <summary>
        /// 物料名称
        /// </summary>
        private string m_MaterialName;
        public string MaterialName
        {
            get { return m_MaterialName; }
            set { m_MaterialName = value; }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        private string m_MaterialCode;
        public string MaterialCode
        {
            get { return m_MaterialCode; }
            set { m_MaterialCode = value; }
        }

        /// <summary>
        /// 品牌
        /// </summary>
        private string m_Brand;
        public string Brand
        {
            get { return m_Brand; }
            set { m_Brand = value; }
        }

        /// <summary>
        /// 规格
        /// </summary>
        private string m_Spec;
        public string Spec
        {
            get { return m_Spec; }
            set { m_Spec = value; }
        }

        /// <summary>
        ///型号
        /// </summary>
        private string m_Model;
        public string Model
        {
            get { return m_Model; }
            set { m_Model = value; }
        }
        public string AssetClassName { get; set; }
        public string MinUnitName { get; set; }
        /// <summary>
        /// StockPrice, MinUnitAmount and TotalMoney are independent settable values; TotalMoney is
        /// not computed from the other two. For example, setting StockPrice to 2.5 and
        /// MinUnitAmount to 4 leaves TotalMoney at 0 until it is set to 10 separately.
        /// </summary>
        public decimal StockPrice { get; set; }
        public decimal MinUnitAmount { get; set; }
        public decimal TotalMoney { get; set; }
        /// <summary>
        /// AssetCode and NCCode are separate strings, and either may be null since nothing here
        /// requires them.
        /// </summary>
        public string AssetCode { get; set; }
        public string NCCode { get; set; }
        public string UsedTo { get; set; }
        public string UsePlace { get; set; }
        public string Remark { get; set; }
    }

}
