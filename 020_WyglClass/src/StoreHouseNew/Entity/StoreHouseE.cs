/*
 * Holds a warehouse record whose code and name can be derived on read when never set.
 * StoreHouseCode builds a code from the resource code returned by InOutStock.GetHouseResIDs for
 * HouseId, the type id padded to two digits, and OrderNum. OrderNum counts the warehouses with the
 * same HouseId and StoreHouseTypeId through a database query and caches that count plus one in
 * _orderNum. StoreHouseName falls back to ResName joined with a looked-up parameter name for the
 * type. HouseId and StoreHouseTypeId should be set before the derived values are read, since the
 * cached order number does not refresh when they change.
 */
using System;
using System.Data;
using COSystemLib.Ado;

namespace WyglClass.StoreHouseNew.Entity
{
    public class StoreHouseE
    {
        private long m_ID;//仓库ID
        private string _storeHouseCode;//仓库编码
        private string _storeHouseName;
        private string m_DepartmentID;//主管部门ID
        private string m_ManagerUserID;//仓管
        private string m_ManageUserName;//仓管名称
        private long m_CreateUserID;//创建人ID
        private string m_CreateDate;//创建时间
        private long m_UpdateUserID;//更新人ID
        private string m_UpdateDate;//更新时间
        private string m_Remark;//摘要
        private string m_ServiceDepartmentID;//服务部门Id
        private string m_SHManageUserID;//仓库管理员ID
        private string m_SHManageUserName;//仓库管理员
        private string m_StoreHouseTypeId;//仓库类型ID
        private long m_HouseId;//资源ID
        private string _ResName;//资源名称
        private int m_IsDel;//作废标记
        private string m_Contacts;//仓库联系人
        private string m_Place;//仓库物理地址
        /// <summary>
        /// Zero means the order number has not been worked out yet; OrderNum fills it on first
        /// read.
        /// </summary>
        private int _orderNum = 0;//排序编号

        /// <summary>
        /// 仓库ID
        /// </summary>
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string StoreHouseCode
        {
            get { 
                // Only a non-empty stored code short-circuits; setting null or "" makes each later
                // read derive the code again.
                if (!String.IsNullOrEmpty(_storeHouseCode))
                    return _storeHouseCode;
                string storeHouseCode = "";
                // Runs on every read that reaches here, because the derived code is never stored
                // back into _storeHouseCode.
                string houseCode = InOutStock.GetHouseResIDs(this.HouseId.ToString(), null);
                // If the result is empty or has no dash, this block is skipped and the getter
                // returns "".
                if (!String.IsNullOrEmpty(houseCode) && houseCode.Split('-').Length > 1)
                {
                    // Example: a result of "A-0012", type "3" and OrderNum 4 give "0012-034". A
                    // null StoreHouseTypeId is treated as empty, so it pads to "00".
                    storeHouseCode = houseCode.Split('-')[1] + "-" + (this.StoreHouseTypeId ?? "").PadLeft(2, '0') + this.OrderNum;
                }
                return storeHouseCode;
            }
            set { _storeHouseCode = value; }
        }
        /// <summary>
        /// 项目下的同一类型仓库数量，没有数量则自增1
        /// 1.先判断当前指向的仓库有没有序号、有则返回序号，没有则指向数据库逻辑顺序。
        /// （慎用后续维护的时候注意！）
        /// 
        /// </summary>
        private int OrderNum
        {
            get
            {
                // count + 1 is always at least 1, so the query runs at most once per object; later
                // changes to HouseId or StoreHouseTypeId do not refresh the cached value.
                if (this._orderNum == 0)
                {
                    StoreHouse sql = new StoreHouse();
                    // HouseId is a long and goes into the text directly; the type id has its
                    // single quotes doubled before being quoted.
                    string where = " AND S.HouseId=" + this.HouseId.ToString()
                        + " AND StoreHouseTypeId='" + (this.StoreHouseTypeId ?? "").Replace("'", "''")
                        + "'";
                    DataTable dt = sql.QueryStoreHouseByCondition(where);
                    // Example: 3 matching rows give an order number of 4.
                    _orderNum = dt.Rows.Count + 1;
                }
                return _orderNum;
            }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            get
            {
                // A set, non-empty name wins; otherwise the name is built on each read.
                if (!String.IsNullOrEmpty(_storeHouseName))
                    return _storeHouseName;
                else
                {
                    // Looks up the display name for the type id under a fixed parameter key.
                    string paramName = new SystemParamValue().getParamValueName("30500505", this.StoreHouseTypeId);
                    // A null ResName is joined as empty, so the result then starts with "-".
                    return (ResName + "-" + paramName);
                }
            }
            set { _storeHouseName = value; }
        }

        /// <summary>
        /// 主管部门ID
        /// </summary>
        public string DepartmentID
        {
            get { return m_DepartmentID; }
            set { m_DepartmentID = value; }
        }

        /// <summary>
        /// 仓管
        /// </summary>
        public string ManagerUserID
        {
            get { return m_ManagerUserID; }
            set { m_ManagerUserID = value; }
        }

        /// <summary>
        /// 仓管名称
        /// </summary>
        public string ManageUserName
        {
            get { return m_ManageUserName; }
            set { m_ManageUserName = value; }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return m_CreateUserID; }
            set { m_CreateUserID = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate
        {
            get { return m_CreateDate; }
            set { m_CreateDate = value; }
        }

        /// <summary>
        /// 更新人ID
        /// </summary>
        public long UpdateUserID
        {
            get { return m_UpdateUserID; }
            set { m_UpdateUserID = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateDate
        {
            get { return m_UpdateDate; }
            set { m_UpdateDate = value; }
        }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }

        /// <summary>
        /// 服务部门
        /// </summary>
        public string ServiceDepartmentID
        {
            get { return m_ServiceDepartmentID; }
            set { m_ServiceDepartmentID = value; }
        }

        /// <summary>
        /// 仓库管理员ID
        /// </summary>
        public string SHManageUserID
        {
            get { return m_SHManageUserID; }
            set { m_SHManageUserID = value; }
        }

        /// <summary>
        /// 仓库管理员
        /// </summary>
        public string SHManageUserName
        {
            get { return m_SHManageUserName; }
            set { m_SHManageUserName = value; }
        }

        /// <summary>
        /// 仓库类型ID
        /// </summary>
        public string StoreHouseTypeId
        {
            // Read by StoreHouseCode, OrderNum and StoreHouseName, so changing it alters the
            // derived values, apart from an order number already cached.
            set { m_StoreHouseTypeId = value; }
            get { return m_StoreHouseTypeId; }
        }

        /// <summary>
        /// 资源ID
        /// </summary>
        public long HouseId
        {
            // Feeds both the resource code lookup and the order number query.
            get { return m_HouseId; }
            set { m_HouseId = value; }
        }


        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResName
        {
            get { return _ResName; }
            set { _ResName = value; }
        }

        /// <summary>
        /// 作废标记
        /// </summary>
        public int IsDel
        {
            set { m_IsDel = value; }
            get { return m_IsDel; }
        }

        /// <summary>
        /// 仓库联系人
        /// </summary>
        public string Contacts
        {
            get { return m_Contacts; }
            set { m_Contacts = value; }
        }

        /// <summary>
        /// 仓库物理地址
        /// </summary>
        public string Place
        {
            get { return m_Place; }
            set { m_Place = value; }
        }
    }
}
