/*
 * Extends the in/out stock bill with four display names for the receiving side: company, property
 * project, department and area department. One object then carries every inherited bill field plus
 * those names. There is no logic here; each name is a plain get/set pair that stores and returns
 * the value unchanged.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 类名：AssetCrossGroupBillE
    /// 描述：跨片区关联出入库申请实体类
    /// </summary>
    public class AssetCrossGroupBillE : AssetInOutStockBillE
    {
        /// <summary>
        /// These four names are not tied to the inherited InCompanyId, InHouseId and InDeptId.
        /// Setting an ID never fills the matching name, so callers must set both sides themselves.
        /// Each name stays null until it is assigned.
        /// </summary>
        private string _InCompanyName;
        private string _InHouseName;
        private string _InDeptName;
        private string _InGroupName;

        /// <summary>
        /// 受物物业公司名称
        /// </summary>
        public string InCompanyName
        {
            get { return this._InCompanyName; }
            set { this._InCompanyName = value; }
        }

        /// <summary>
        /// 受物物业项目名称
        /// </summary>
        public string InHouseName
        {
            get { return this._InHouseName; }
            set { this._InHouseName = value; }
        }

        /// <summary>
        /// 受物部门名称
        /// </summary>
        public string InDeptName
        {
            get { return this._InDeptName; }
            set { this._InDeptName = value; }
        }

        /// <summary>
        /// 受物片区部门名称
        /// </summary>
        public string InGroupName
        {
            get { return this._InGroupName; }
            set { this._InGroupName = value; }
        }
    }

}
