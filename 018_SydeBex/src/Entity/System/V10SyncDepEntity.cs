/*
 * Carries one department record as plain strings: its ID and name, a parent ID, a type, the
 * organization's ID and name, a creation time, an order number, a layer and a status. Each
 * property passes straight through to its field, so nothing here is parsed or validated, and any
 * conversion of times or numbers happens in the code that fills or reads the object.
 */
namespace SydeBex.Entity.System
{
    public class V10SyncDepEntity
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        private string departmentID;

        public string DepartmentID
        {
            get { return departmentID; }
            set { departmentID = value; }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        private string departmentName;

        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }
        /// <summary>
        /// 父部门ID
        /// </summary>
        private string fatherDepartmentID;

        public string FatherDepartmentID
        {
            get { return fatherDepartmentID; }
            set { fatherDepartmentID = value; }
        }
        /// <summary>
        /// 类型
        /// </summary>
        private string type;

        /// <summary>
        /// The public name depType differs from its field type and from the capitalized style of
        /// the other properties, so code that maps by property name must use depType exactly.
        /// </summary>
        public string depType
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// 组织ID
        /// </summary>
        private string houseID;

        public string HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }
        /// <summary>
        /// 组织名
        /// </summary>
        private string houseName;

        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string createTime;

        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
        /// <summary>
        /// 顺序号
        /// </summary>
        private string orderId;

        /// <summary>
        /// OrderId and Layer are strings, so sorting on them compares text: "10" orders before "9"
        /// unless a caller converts them to numbers first.
        /// </summary>
        public string OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }
        /// <summary>
        /// 层级
        /// </summary>
        private string layer;

        public string Layer
        {
            get { return layer; }
            set { layer = value; }
        }
        /// <summary>
        /// 状态（是否有效）
        /// </summary>
        private string status;

        public string Status
        {
            get { return status; }
            set { status = value; }
        }
    }
}
