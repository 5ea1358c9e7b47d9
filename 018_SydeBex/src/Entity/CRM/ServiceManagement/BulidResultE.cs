namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 返回楼栋实体类
    /// </summary>
    public class BulidResultE
    {
        /// <summary>
        /// 父id
        /// </summary>
        private string _parent_id;

        /// <summary>
        /// 父id
        /// </summary>
        public string parent_id
        {
            // parent_id and tree_level place this building in a tree; both are strings.
            get { return _parent_id; }
            set { _parent_id = value; }
        }
        /// <summary>
        /// 层级
        /// </summary>
        private string _tree_level;

        /// <summary>
        /// 层级
        /// </summary>
        public string tree_level
        {
            // tree_level is text, so sorting it compares characters rather than numbers.
            get { return _tree_level; }
            set { _tree_level = value; }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        private string _pk_org;

        /// <summary>
        /// 客户编码
        /// </summary>
        public string pk_org
        {
            // pk_org is documented as the customer code, separate from org_id, which is the
            // building ID.
            get { return _pk_org; }
            set { _pk_org = value; }
        }
        /// <summary>
        /// 楼栋ID
        /// </summary>
        private string _org_id;

        /// <summary>
        /// 楼栋ID
        /// </summary>
        public string org_id
        {
            // org_id is the building ID and org_name is the building's display name.
            get { return _org_id; }
            set { _org_id = value; }
        }

        /// <summary>
        /// 楼栋名
        /// </summary>
        private string _org_name;

        /// <summary>
        /// 楼栋名
        /// </summary>
        public string org_name
        {
            get { return _org_name; }
            set { _org_name = value; }
        }
    }
}
