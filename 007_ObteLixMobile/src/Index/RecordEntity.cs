/*
 * Holds one record's summary data. The constructor fixes the id, title, content, creator and
 * creation time, and the remaining list and workflow fields are plain settable properties.
 * Computed properties build display values each time they are read: a tag-parsed summary, a
 * friendly time string, a process link and an optional mobile URL. The link and the mobile URL
 * come from two settings loaded once into static fields.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 记录的概要信息
    /// </summary>
    public class RecordEntity
    {
        /// <summary>
        /// Only the constructor assigns these fields, so the values stay fixed for the object's
        /// lifetime, except _createUserName, which the CreateUserName setter can replace.
        /// </summary>
        private long _id;
        private string _title;
        private string _content;
        private string _createUserName;
        private DateTime _createDateTime;


        /// <summary>
        /// Static initializers run once, when the type is first used, and every instance shares the
        /// result. If either lookup throws, or returns null so that ToString fails, the type fails
        /// to initialize and each later use of RecordEntity throws TypeInitializationException.
        /// </summary>
        static string wyglUrl = new COSystemLib.Ado.SystemParamValue().getParamValue("30320001", "1").ToString();
        static string strNewMobileUrl = new COSystemLib.Ado.SystemParamValue().getParamValue("10000001", "22").ToString();

        /// <summary>
        /// 创建一个新的实例
        /// </summary>
        /// <param name="id">记录标识</param>
        /// <param name="title">记录标题</param>
        /// <param name="content">记录内容</param>
        /// <param name="createUserName">创建人名称</param>
        /// <param name="createDateTime">创建时间</param>
        public RecordEntity(long id, string title, string content, string createUserName, DateTime createDateTime)
        {
            this._id = id;
            this._title = title;
            this._content = content;
            this._createUserName = createUserName;
            this._createDateTime = createDateTime;
        }

        /// <summary>
        /// 文档标识
        /// </summary>
        public long ID
        {
            get { return this._id; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return this._title; }
        }

        /// <summary>
        /// 记录内容
        /// </summary>
        public string Content
        {
            get { return this._content; }
        }

        /// <summary>
        /// 记录摘要
        /// </summary>
        public string Summary
        {
            get
            {
                // Null content short-circuits to an empty string, so the parser never receives
                // null.
                if (this._content == null) return "";
                // Nothing is cached, so the parser runs again on every read of Summary.
                return COSystemLib.Base.PublicFunction.ParseHTMLTags(this._content);
            }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserName
        {
            get { return this._createUserName; }
            set { this._createUserName = value; }
        }
        public string[] attend{ get; set; }


        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return this._createDateTime; }
        }

        /// <summary>
        /// 创建时间显示
        /// </summary>
        public string CreateDateTimeDisplayStr
        {
            // The string is recomputed from CreateDateTime on each read.
            get { return COSystemLib.Base.DateTimeExtend.ToFriendlyString(this.CreateDateTime); }
        }

        public long Flag { get; set; }

        public int IsRead { get; set; } // 3-读过 0-未读
        public string URL { get; set; }

        public int IsShare { get; set; }
        public int IsUseUrl { get; set; } //0:没有，1:有


        public string DocCode { get; set; }

        public string ClassName { get; set; }

        public string SendOrg { get; set; }

        public string UrgentLevel { get; set; }

        public int Hits { get; set; }

        public int TopPoint { get; set; }

        public string SerialNum { get; set; }

        public string CreateDepartment { get; set; }

        public string StateName { get; set; }

        public string CurrStepName { get; set; }

        public string CurrStepHandleName { get; set; }

        public int TimeOutHours { get; set; }
        public int HandlerRead { get; set; }//1已阅读 0未阅读

        public string LinkUrl
        {
            // Combines the shared base setting with ID and Flag. For example, with base B, ID 12
            // and Flag 3 the result is B/BPMSite/Forms/Process.aspx?tid=12&pid=3.
            get { return string.Format("{0}/BPMSite/Forms/Process.aspx?tid={1}&pid={2}", wyglUrl, this.ID, this.Flag); }
        }

        public long PicFileID { get; set; }

        public int IsNewMobile { get; set; }

        public string NewMobileUrl
        {
            get
            {
                // Only a value of exactly 1 returns the configured URL; 0 or any other number
                // gives an empty string.
                if (IsNewMobile == 1)
                {
                    return strNewMobileUrl;
                }
                else
                {
                    return "";
                }
            }
        }

    }
}
