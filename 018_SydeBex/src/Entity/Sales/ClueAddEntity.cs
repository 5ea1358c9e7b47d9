/*
 * Carries the fields needed to add a customer clue, as a mutable set of properties. Each property
 * is a plain get/set over its own private field, with no checks, no defaults beyond the type's own
 * and no derived values. Sex, state, intention level and the two visit ways are int codes, and
 * this class holds no mapping for them. The two date fields are plain strings.
 */
namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// Nothing is validated on set: null strings and zero IDs pass through unchanged. Any
    /// required-field or format rule must therefore be enforced by whatever reads this object.
    /// </summary>
    public class ClueAddEntity
    {
        private long _precinctid;
        /// <summary>
        /// 案场ID
        /// </summary>
        public long PrecinctID { get { return _precinctid; } set { _precinctid = value; } }

        private long _userid;
        /// <summary>
        /// 操作人ID（用户ID）
        /// </summary>
        public long UserID { get { return _userid; } set { _userid = value; } }

        private long _consultantid;
        /// <summary>
        /// 置业顾问ID（员工ID）
        /// </summary>
        public long ConsultantID { get { return _consultantid; } set { _consultantid = value; } }

        private string _customername;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get { return _customername; } set { _customername = value; } }

        private int _customersex;
        /// <summary>
        /// 客户性别
        /// </summary>
        public int CustomerSex { get { return _customersex; } set { _customersex = value; } }
        
        /// <summary>
        /// The backing field names differ from the property names here: _mobileno backs MobilePhone
        /// and _mobileno2 backs MobilePhone2. A rename should follow the property, not the field.
        /// </summary>
        private string _mobileno;
        /// <summary>
        /// 客户电话
        /// </summary>
        public string MobilePhone { get { return _mobileno; } set { _mobileno = value; } }

        private string _mobileno2;
        /// <summary>
        /// 客户电话
        /// </summary>
        public string MobilePhone2 { get { return _mobileno2; } set { _mobileno2 = value; } }

        private int _customerstate;
        /// <summary>
        /// 客户状态
        /// </summary>
        public int CustomerState { get { return _customerstate; } set { _customerstate = value; } }

        private int _intentionlevel;
        /// <summary>
        /// 意向等级
        /// </summary>
        public int IntentionLevel { get { return _intentionlevel; } set { _intentionlevel = value; } }

        private int _firstvisitewayvalue;
        /// <summary>
        /// 首访方式
        /// </summary>
        public int FirstVisiteWay { get { return _firstvisitewayvalue; } set { _firstvisitewayvalue = value; } }

        /// <summary>
        /// Held as a string rather than a DateTime, so no parsing or format check happens here; an
        /// empty or malformed date is stored exactly as given.
        /// </summary>
        private string _firstcontactdate;
        /// <summary>
        /// 首访日期 
        /// </summary>
        public string FirstContactDate { get { return _firstcontactdate; } set { _firstcontactdate = value; } }

        private string _informedway;
        /// <summary>
        /// 得知途径
        /// </summary>
        public string InformedWay { get { return _informedway; } set { _informedway = value; } }

        private int _visitewayvalue;
        /// <summary>
        /// 邀约方式
        /// </summary>
        public int VisiteWay { get { return _visitewayvalue; } set { _visitewayvalue = value; } }

        private string _invitedate;
        /// <summary>
        /// 邀约时间
        /// </summary>
        public string InviteDate { get { return _invitedate; } set { _invitedate = value; } }

        private string _talkcontent;
        /// <summary>
        /// 沟通内容
        /// </summary>
        public string TalkContent { get { return _talkcontent; } set { _talkcontent = value; } }

        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get { return _remark; } set { _remark = value; } }

        /// <summary>
        /// Has no doc comment and no derived meaning in this class; any int, including the default
        /// 0, is accepted.
        /// </summary>
        private int _sourceType;

        public int SourceType
        {
            get { return _sourceType; }
            set { _sourceType = value; }
        }
    }
}
