/*
 * Describes supply contracts as two plain data classes: ContractInfo is the contract header and
 * ContractMaterialE is one material line under it. A line points to its contract only through
 * ContractID, which holds the matching ContractInfo.ID; ContractInfo has no list of its lines.
 * Almost every value, including dates, prices, counts and flags, is a string, so nothing here
 * parses, validates or converts them. Callers must do that before any arithmetic or comparison.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    #region 合同主表
    /// <summary>
    /// 合同类
    /// </summary>
    public class ContractInfo
    {
        /// <summary>
        /// Defaults to 0, as does ContractMaterialE.ContractID, so a header and a line that were
        /// never assigned IDs would appear to match.
        /// </summary>
        private long m_ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        /// <summary>
        /// 租户ID
        /// </summary>
        private string m_DepartmentID;
        /// <summary>
        /// Stored as a string even though ContractInfo.ID is a long, so it cannot be compared to
        /// numeric IDs without conversion.
        /// </summary>
        public string DepartmentID
        {
            get { return m_DepartmentID; }
            set { m_DepartmentID = value; }
        }
        /// <summary>
        /// 物业名称
        /// </summary>
        private string m_HouseNames;
        /// <summary>
        /// HouseNames and HouseIds are each one string. Nothing here defines a separator or keeps
        /// the names and IDs in the same order.
        /// </summary>
        public string HouseNames
        {
            get { return m_HouseNames; }
            set { m_HouseNames = value; }
        }
        /// <summary>
        /// 物业ID
        /// </summary>
        private string m_HouseIds;
        public string HouseIds
        {
            get { return m_HouseIds; }
            set { m_HouseIds = value; }
        }
        /// <summary>
        /// 合约编码
        /// </summary>
        private string m_ContractCode;
        public string ContractCode
        {
            get { return m_ContractCode; }
            set { m_ContractCode = value; }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        private string m_Supplier;
        public string Supplier
        {
            get { return m_Supplier; }
            set { m_Supplier = value; }
        }

        /// <summary>
        /// 供应商联系电话
        /// </summary>
        private string m_SupplierContact;
        public string SupplierContact
        {
            get { return m_SupplierContact; }
            set { m_SupplierContact = value; }
        }

        /// <summary>
        /// 供应商联系人
        /// </summary>
        private string m_SupplierContactPerson;
        public string SupplierContactPerson
        {
            get { return m_SupplierContactPerson; }
            set { m_SupplierContactPerson = value; }
        }
        /// <summary>
        /// 供应周期
        /// </summary>
        private string m_SupplyCycle;
        /// <summary>
        /// SupplyCycle, ContractBeginDate and ContractEndDate also appear on each
        /// ContractMaterialE, and nothing in these classes keeps the copies in step with this
        /// header.
        /// </summary>
        public string SupplyCycle
        {
            get { return m_SupplyCycle; }
            set { m_SupplyCycle = value; }
        }
        /// <summary>
        /// 合约开始时间
        /// </summary>
        private string m_ContractBeginDate;
        /// <summary>
        /// As text, these values compare lexically, so ordering or range checks are only meaningful
        /// if every value uses one fixed, zero-padded layout.
        /// </summary>
        public string ContractBeginDate
        {
            get { return m_ContractBeginDate; }
            set { m_ContractBeginDate = value; }
        }
        /// <summary>
        /// 合约结束时间
        /// </summary>
        private string m_ContractEndDate;
        public string ContractEndDate
        {
            get { return m_ContractEndDate; }
            set { m_ContractEndDate = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string m_Remark;
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }
        /// <summary>
        /// 是否删除
        /// </summary>
        private string m_ISDel;
        /// <summary>
        /// ISDel is a string while IsAreaGroup below is an int, so the two flags are read and
        /// tested differently; nothing fixes the allowed values of either.
        /// </summary>
        public string ISDel
        {
            get { return m_ISDel; }
            set { m_ISDel = value; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        private string m_CreateUserID;
        /// <summary>
        /// The audit members CreateUserID, CreateDate, UpdateUserID and UpdateDate are plain
        /// strings with no default; each stays null until set.
        /// </summary>
        public string CreateUserID
        {
            get { return m_CreateUserID; }
            set { m_CreateUserID = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string m_CreateDate;
        public string CreateDate
        {
            get { return m_CreateDate; }
            set { m_CreateDate = value; }
        }
        /// <summary>
        /// 修改人ID
        /// </summary>
        private string m_UpdateUserID;
        public string UpdateUserID
        {
            get { return m_UpdateUserID; }
            set { m_UpdateUserID = value; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        private string m_UpdateDate;
        public string UpdateDate
        {
            get { return m_UpdateDate; }
            set { m_UpdateDate = value; }
        }

        //是否区域组合
        private int m_IsAreaGroup;
        /// <summary>
        /// An int defaulting to 0 when never assigned, so an unset header reads as 0 rather than as
        /// missing.
        /// </summary>
        public int IsAreaGroup
        {
            get { return m_IsAreaGroup; }
            set { m_IsAreaGroup = value; }
        }
    }
    #endregion

    #region 合同耗材
    /// <summary>
    /// One contract material line. Its own ID is separate from ContractID, which names the owning
    /// ContractInfo.
    /// </summary>
    public class ContractMaterialE
    {
        private long m_ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        /// <summary>
        /// 合同ID
        /// </summary>
        private long m_ContractID;
        /// <summary>
        /// Must equal the owning ContractInfo.ID for the line to belong to that contract; this
        /// class does not check that such a contract exists.
        /// </summary>
        public long ContractID
        {
            get { return m_ContractID; }
            set { m_ContractID = value; }
        }
        /// <summary>
        /// 供应商联系人
        /// </summary>
        private string m_SupplierContactPerson;
        /// <summary>
        /// Repeats the header's SupplierContactPerson on each line, so a line can hold a different
        /// value from its contract.
        /// </summary>
        public string SupplierContactPerson
        {
            get { return m_SupplierContactPerson; }
            set { m_SupplierContactPerson = value; }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        private string m_MaterialCode;
        /// <summary>
        /// MaterialCode and MaterialName sit alongside ContractMaterialCode and
        /// ContractMaterialName. The two pairs are stored independently, and neither is derived
        /// from the other.
        /// </summary>
        public string MaterialCode
        {
            get { return m_MaterialCode; }
            set { m_MaterialCode = value; }
        }

        /// <summary>
        ///物料合約編碼
        /// </summary>
        private string m_ContractMaterialCode;
        public string ContractMaterialCode
        {
            get { return m_ContractMaterialCode; }
            set { m_ContractMaterialCode = value; }
        }
        /// <summary>
        /// 物料合约名称
        /// </summary>
        private string m_ContractMaterialName;
        public string ContractMaterialName
        {
            get { return m_ContractMaterialName; }
            set { m_ContractMaterialName = value; }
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

        /// <summary>
        /// 起订量
        /// </summary>
        private string m_MinOrder;
        /// <summary>
        /// Kept as a string, so it must be parsed before comparing with a quantity; compared as
        /// text, "10" sorts before "9".
        /// </summary>
        public string MinOrder
        {
            get { return m_MinOrder; }
            set { m_MinOrder = value; }
        }

        /// <summary>
        /// 合约单位
        /// </summary>
        private string m_Unit;
        public string Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        /// <summary>
        /// 合约单价
        /// </summary>
        private string m_Price;
        /// <summary>
        /// A string price must be parsed before use. decimal.Parse reads it with the current
        /// culture, and an empty or non-numeric value makes it throw FormatException.
        /// </summary>
        public string Price
        {
            get { return m_Price; }
            set { m_Price = value; }
        }
        /// <summary>
        /// 物料单位换算系数
        /// </summary>
        private string m_UnitConvertRate;
        /// <summary>
        /// The conversion rate is also a string. A value such as "12" parses to 12, and null or
        /// text that is not a number must be handled before multiplying with it.
        /// </summary>
        public string UnitConvertRate
        {
            get { return m_UnitConvertRate; }
            set { m_UnitConvertRate = value; }
        }
        /// <summary>
        /// 供应周期
        /// </summary>
        private string m_SupplyCycle;
        public string SupplyCycle
        {
            get { return m_SupplyCycle; }
            set { m_SupplyCycle = value; }
        }
        /// <summary>
        /// 合约开始时间
        /// </summary>
        private string m_ContractBeginDate;
        public string ContractBeginDate
        {
            get { return m_ContractBeginDate; }
            set { m_ContractBeginDate = value; }
        }
        /// <summary>
        /// 合约结束时间
        /// </summary>
        private string m_ContractEndDate;
        public string ContractEndDate
        {
            get { return m_ContractEndDate; }
            set { m_ContractEndDate = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string m_Remark;
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }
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
        /// 物料ID
        /// </summary>
        private string m_MaterialID;
        /// <summary>
        /// A string, unlike the long ContractID, so the material reference and the contract
        /// reference use different key types.
        /// </summary>
        public string MaterialID
        {
            get { return m_MaterialID; }
            set { m_MaterialID = value; }
        }
        /// <summary>
        /// 是否删除
        /// </summary>
        private string m_ISDel;
        /// <summary>
        /// Like ContractInfo.ISDel, this is a free-text flag; nothing here ties a line's deletion
        /// state to its contract's.
        /// </summary>
        public string ISDel
        {
            get { return m_ISDel; }
            set { m_ISDel = value; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        private string m_CreateUserID;
        public string CreateUserID
        {
            get { return m_CreateUserID; }
            set { m_CreateUserID = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string m_CreateDate;
        public string CreateDate
        {
            get { return m_CreateDate; }
            set { m_CreateDate = value; }
        }
        /// <summary>
        /// 修改人ID
        /// </summary>
        private string m_UpdateUserID;
        public string UpdateUserID
        {
            get { return m_UpdateUserID; }
            set { m_UpdateUserID = value; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        private string m_UpdateDate;
        public string UpdateDate
        {
            get { return m_UpdateDate; }
            set { m_UpdateDate = value; }
        }
    }
    #endregion

}
