/*
 * Carries the fields needed to send one push: the target account and its kind, title and text, the
 * business item with its kind and URL, the push kind, and receiver and sender ids. It has no base
 * class, and every property is a plain stored value. Unlike PushMsgE, BusinessUrl is not derived
 * from BusinessKind here, so the caller must supply the finished URL.
 */
using System.Data.SqlClient;

using COSystemLib.Base;
using COSystemLib.Service;
using ServiceLib.DataPager;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 推送消息实体
    /// </summary>
    public class PushMsgE_Send
    {
        #region 属性

        /// <summary>
        /// 推送账号
        /// </summary>
        private string m_Account;
        public string Account
        {
            get { return this.m_Account; }
            set { this.m_Account = value; }
        }

        /// <summary>
        /// 账号类型
        /// </summary>
        private int m_AccountKind;
        /// <summary>
        /// AccountKind is an unchecked int. This class does not interpret it or tie it to the
        /// format of Account.
        /// </summary>
        public int AccountKind
        {
            get { return this.m_AccountKind; }
            set { this.m_AccountKind = value; }
        }

        /// <summary>
        /// Title
        /// </summary>
        private string m_Title;
        public string Title
        {
            get { return this.m_Title; }
            set { this.m_Title = value; }
        }

        /// <summary>
        /// 正文Text
        /// </summary>
        private string m_Text;
        public string Text
        {
            get { return this.m_Text; }
            set { this.m_Text = value; }
        }

        /// <summary>
        /// 业务ID
        /// </summary>
        private long m_BusinessID;
        public long BusinessID
        {
            get { return this.m_BusinessID; }
            set { this.m_BusinessID = value; }
        }

        /// <summary>
        /// 业务种类
        /// </summary>
        private int m_BusinessKind;
        public int BusinessKind
        {
            get { return this.m_BusinessKind; }
            set { this.m_BusinessKind = value; }
        }

        /// <summary>
        /// 业务URL地址
        /// </summary>
        private string m_BusinessUrl;
        /// <summary>
        /// Starts null rather than empty, so code that concatenates or sends it must handle an
        /// unset value.
        /// </summary>
        public string BusinessUrl
        {
            get { return this.m_BusinessUrl; }
            set { this.m_BusinessUrl = value; }
        }

        /// <summary>
        /// 推送种类
        /// </summary>
        private int m_PushKind;
        public int PushKind
        {
            get { return this.m_PushKind; }
            set { this.m_PushKind = value; }
        }

        /// <summary>
        /// 接收人ID
        /// </summary>
        private long m_UserID;
        /// <summary>
        /// This and FromUserID both default to 0, and nothing stops them being equal.
        /// </summary>
        public long UserID
        {
            get { return this.m_UserID; }
            set { this.m_UserID = value; }
        }

        /// <summary>
        /// 发送人ID
        /// </summary>
        private long m_FromUserID;
        public long FromUserID
        {
            get { return this.m_FromUserID; }
            set { this.m_FromUserID = value; }
        }
        #endregion
    }
}
