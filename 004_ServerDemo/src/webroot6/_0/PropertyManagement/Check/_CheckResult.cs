/*
 * Defines two plain data holders for a property check. _CheckResult describes a check on a house,
 * with customer, agent, date range, result and audit fields, and _CheckResultDetail describes
 * per-class result rows. Each field is a string behind a get/set property with no validation,
 * conversion or default, so IDs, dates and result codes keep whatever text the caller assigns and
 * start as null. Parsing, range checks and any link between the two types are not done in these
 * classes.
 */
using System.Data.SqlClient;

namespace webroot6._0.PropertyManagement.Check
{
    /// <summary>
    /// Each property reads and writes its backing field directly, so an unset property returns
    /// null, not an empty string.
    /// </summary>
    public class _CheckResult
    {
        /// <summary>
        /// 工程检查结果ID
        /// </summary>
        private string _id;
        /// <summary>
        /// 工程检查方案ID
        /// </summary>
        private string _checkPlanDetailID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        private string _houseid;
        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _customerName;
        /// <summary>
        /// 客户电话
        /// </summary>
        private string _customerPhone;
        /// <summary>
        /// 代理
        /// </summary>
        private string _agent;
        /// <summary>
        /// 代理人电话
        /// </summary>
        private string _agentPhone;
        /// <summary>
        /// 开始日期
        /// </summary>
        private string _beginDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        private string _endDate;
        /// <summary>
        /// 实际完成人
        /// </summary>
        private string _doUserID;
        /// <summary>
        /// 结果 //检查结果（-1不合格0整改，1合格）
        /// </summary>
        private string _result;
        /// <summary>
        /// 结果内容
        /// </summary>
        private string _resultContent;
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// These are audit fields without summaries: the creating and updating user IDs and their
        /// dates. They are stored as text like the rest, and nothing here fills them in.
        /// </summary>
        private string _createUserID;
        private string _createDate;
        private string _updateUserID;
        private string _updateDate;

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string CheckPlanDetailID
        {
            get { return _checkPlanDetailID; }
            set { _checkPlanDetailID = value; }
        }
        public string HouseID
        {

            get { return _houseid; }
            set { _houseid = value; }
        }
        public string CustomerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }
        public string CustomerPhone
        {
            get { return _customerPhone; }
            set { _customerPhone = value; }
        }
        public string Agent
        {
            get { return _agent; }
            set { _agent = value; }
        }
        public string AgentPhone
        {
            get { return _agentPhone; }
            set { _agentPhone = value; }
        }
        /// <summary>
        /// BeginDate and EndDate are plain strings, so no order between them is enforced. An end
        /// before the begin is stored as given.
        /// </summary>
        public string BeginDate
        {
            get { return _beginDate; }
            set { _beginDate = value; }
        }
        public string EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        public string DoUserID
        {
            get { return _doUserID; }
            set { _doUserID = value; }
        }
        /// <summary>
        ///结果 //检查结果（-1不合格0整改，1合格）
        /// </summary>
        public string Result
        {

            // Result is free text, so values other than the -1, 0 and 1 in the summary are
            // accepted without complaint.
            get { return _result; }
            set { _result = value; }
        }
        public string ResultContent
        {
            get { return _resultContent; }
            set { _resultContent = value; }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }
        public string CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }
        public string UpdateUserID
        {
            get { return _updateUserID; }
            set { _updateUserID = value; }
        }
        public string UpdateDate
        {
            get { return _updateDate; }
            set { _updateDate = value; }
        }
    }
    /// <summary>
    /// 检查明细结果
    /// </summary>
    public class _CheckResultDetail
    {
        /// <summary>
        /// 工程检查明细Chrct_ID
        /// </summary>
        private string _id;
        /// <summary>
        /// 工程检查Id
        /// </summary>
        private string _checkResultID;
        /// <summary>
        /// 检查分类ID
        /// </summary>
        private string _checkclassID;
        /// <summary>
        /// 检查结果 1 合格 2 缺陷 3 和A家园卫士联动处理
        /// </summary>
        private string _result;
        /// <summary>
        /// (录入使用者名字)
        /// </summary>
        private string _inputassistname;
        /// <summary>
        /// This Remark is separate from ResultRemark; the two are stored independently and never
        /// copied to each other.
        /// </summary>
        private string _remark;
        private string _createUserID;
        private string _createDate;
        private string _updateUserID;
        private string _updateDate;
        /// <summary>
        /// 结果备注
        /// </summary>
        private string _resultremark;
        /// <summary>
        /// Follows the same pattern as the header: string fields, plain properties, null until set.
        /// </summary>
        public string ID
        {

            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Holds only an ID string, not a reference to a _CheckResult instance.
        /// </summary>
        public string CheckResultID
        {
            get { return _checkResultID; }
            set { _checkResultID = value; }
        }
        public string CheckClassID
        {
            get { return _checkclassID; }
            set { _checkclassID = value; }
        }
        /// <summary>
        /// This summary lists codes 1 to 3, unlike the header Result; the code checks neither set.
        /// </summary>
        public string Result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// InputAssistName is plain text, and nothing ties it to any of the user ID fields.
        /// </summary>
        public string InputAssistName
        {
            get { return _inputassistname; }
            set { _inputassistname = value; }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }
        public string CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }
        public string UpdateUserID
        {
            get { return _updateUserID; }
            set { _updateUserID = value; }
        }
        public string UpdateDate
        {
            get { return _updateDate; }
            set { _updateDate = value; }
        }
        /// <summary>
        /// Declared after the audit fields, but read and written in the same way as the others.
        /// </summary>
        public string ResultRemark
        {
            get { return _resultremark; }
            set { _resultremark = value; }
        }
    }
}
