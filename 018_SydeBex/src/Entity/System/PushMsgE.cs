/*
 * Represents one push message as stored and shown to a user. It holds sender and receiver ids, two
 * timestamps, flags for push, offline, ring and read state, notification text, and the business
 * item the message points to. Most properties are plain field wrappers, but several are read-only
 * values derived on each read: a sender photo URL from FromUserPhotoID, display strings for both
 * dates, and a label and a relative page URL chosen from BusinessKind. Because these read other
 * properties, set BusinessKind, BusinessID, BusinessSubID and FromUserPhotoID before reading the
 * derived values.
 */
using System;
using System.Data.SqlClient;

using Obtelix.Mobile.Util;
using COSystemLib.Base;
using COSystemLib.Service;
using ServiceLib.DataPager;
using Obtelix.Mobile.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 推送消息实体
    /// </summary>
    public class PushMsgE : NSEntityBase
    {
        /// <summary>
        /// Backing store for BusinessUrl, initialised to the empty string. The getter writes into
        /// it, so it also keeps the last URL computed.
        /// </summary>
        private string _BusinessUrl = "";
        #region 属性

        /// <summary>
        /// 发送人ID
        /// </summary>
        private long m_FromUserID;
        public long FromUserID
        {
            get { return this.m_FromUserID; }
            set { this.m_FromUserID = value; }
        }

        /// <summary>
        /// 发送人头像ID
        /// </summary>
        private long m_FromUserPhotoID;
        public long FromUserPhotoID
        {
            get { return this.m_FromUserPhotoID; }
            set { this.m_FromUserPhotoID = value; }
        }

        /// <summary>
        /// 发送人头像URL
        /// </summary>
        public string FromUserPhotoUrl
        {
            get
            {
                // Builds a relative page path on each read by appending the photo id. With
                // FromUserPhotoID 15 it yields imgShow.aspx?fileID=15 under that path, and an
                // unset id gives fileID=0.
                return "OfficeManagement/SystemManager/system/imgShow.aspx?fileID=" + FromUserPhotoID;
            }
        }

        /// <summary>
        /// 发送人名称
        /// </summary>
        private string m_FromUserName;
        public string FromUserName
        {
            get { return this.m_FromUserName; }
            set { this.m_FromUserName = value; }
        }

        /// <summary>
        /// 接收人ID
        /// </summary>
        private long m_UserID;
        public long UserID
        {
            get { return this.m_UserID; }
            set { this.m_UserID = value; }
        }

        /// <summary>
        /// 消息创建时间
        /// </summary>
        private DateTime m_CreateDate;
        /// <summary>
        /// Defaults to DateTime.MinValue when never assigned. CreateDateDisplayStr reads this
        /// value, so an unset date is what gets formatted.
        /// </summary>
        public DateTime CreateDate
        {
            get { return this.m_CreateDate; }
            set { this.m_CreateDate = value; }
        }

        /// <summary>
        /// 消息创建时间 -显示
        /// </summary>
        public string CreateDateDisplayStr
        {
            get
            {
                // Formatting is delegated to the ToFriendlyString extension from an imported
                // namespace, and the stored DateTime is left unchanged.
                return CreateDate.ToFriendlyString();
            }
        }

        /// <summary>
        /// 推送时间 -显示
        /// </summary>
        public string PushDateDisplayStr
        {
            get
            {
                // Uses the same delegation as CreateDateDisplayStr, but over PushDate, which is
                // declared below and also defaults to DateTime.MinValue.
                return PushDate.ToFriendlyString();
            }
        }

        /// <summary>
        /// 消息推送时间
        /// </summary>
        private DateTime m_PushDate;
        public DateTime PushDate
        {
            get { return this.m_PushDate; }
            set { this.m_PushDate = value; }
        }

        /// <summary>
        /// 是否完成推送:1 是；0 否
        /// </summary>
        private long m_IsPush;
        /// <summary>
        /// Documented as 1 or 0, yet typed long and unchecked, so any other number is stored as is.
        /// </summary>
        public long IsPush
        {
            get { return this.m_IsPush; }
            set { this.m_IsPush = value; }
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
        /// 业务种类名称
        /// </summary>
        public string BusinessKindName
        {
            get
            {
                // Starts empty, so any kind not listed below yields an empty label. That includes
                // 0 when BusinessKind is unset.
                string kindName = "";
                switch (BusinessKind)
                {
                    case 1: kindName = "新闻公告"; break;
                    case 2: kindName = "工作流程"; break;
                    case 3: kindName = "内部邮件"; break;
                    // Kinds 4 and 5 fall through to the same label, so the label alone cannot tell
                    // them apart.
                    case 4:
                    case 5: kindName = "事务管理"; break;
                    case 10: kindName = "工作提醒"; break;
                    case 13: kindName = "公文收发"; break;
                }
                return kindName;
            }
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
        /// 业务子ID（公文，新闻，事务省份ID）
        /// </summary>
        private long m_BusinessSubID;
        public long BusinessSubID
        {
            get { return this.m_BusinessSubID; }
            set { this.m_BusinessSubID = value; }
        }

        /// <summary>
        /// 业务URL地址
        /// </summary>
        public string BusinessUrl
        {
            get
            {
                // The URL is recomputed from BusinessKind on every read. Each case stores its
                // result in _BusinessUrl before it is returned.
                switch (BusinessKind)
                {
                    case 3: _BusinessUrl = "Mobile/OfficeManagement/mail/MailDetail.aspx?From=1&ID=" + BusinessID; break;
                    // Workflow links carry both ids. With BusinessSubID 7 and BusinessID 42, the
                    // result is BPMSite/Forms/GoToBPMForm.aspx?tid=7&pid=42.
                    case 2: _BusinessUrl = "BPMSite/Forms/GoToBPMForm.aspx?tid=" + BusinessSubID + "&pid=" + BusinessID; break;
                    // News links use BusinessSubID alone, while the other single-id kinds use
                    // BusinessID.
                    case 1: _BusinessUrl = "Mobile/OfficeManagement/news/NewsDetail.aspx?ID=" + BusinessSubID; break;
                    case 4:
                    case 5: _BusinessUrl = "Mobile/CrmManagement/ServiceManagement/ServiceView.aspx?ID=" + BusinessID; break;
                    case 10: _BusinessUrl = "SystemManagement/Message/TimeMessageDetail.aspx?ID=" + BusinessID; break;
                    case 13: _BusinessUrl = "Mobile/OfficeManagement/document/DocumentDetail.aspx?ID=" + BusinessID; break;
                }
                // For a kind with no case, nothing is overwritten. The getter then returns the
                // value last set or computed, or the initial empty string.
                return _BusinessUrl;
            }
            set
            {
                // A value set here survives only while BusinessKind has no matching case. For
                // kinds 1 to 5, 10 and 13, the next read replaces it.
                _BusinessUrl = value;
            }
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
        /// 离线推送标志
        /// </summary>
        private int m_IsOffline;
        public int IsOffline
        {
            get { return this.m_IsOffline; }
            set { this.m_IsOffline = value; }
        }

        /// <summary>
        /// Ticker文本
        /// </summary>
        private string m_Ticker;
        public string Ticker
        {
            get { return this.m_Ticker; }
            set { this.m_Ticker = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        private string m_Title;
        public string Title
        {
            get { return this.m_Title; }
            set { this.m_Title = value; }
        }

        /// <summary>
        /// 正文
        /// </summary>
        private string m_Text;
        public string Text
        {
            get { return this.m_Text; }
            set { this.m_Text = value; }
        }

        /// <summary>
        /// 通知logo
        /// </summary>
        private string m_Logo;
        public string Logo
        {
            get { return this.m_Logo; }
            set { this.m_Logo = value; }
        }

        /// <summary>
        /// 是否响铃标志
        /// </summary>
        private int m_IsRing;
        public int IsRing
        {
            get { return this.m_IsRing; }
            set { this.m_IsRing = value; }
        }

        /// <summary>
        /// 是否已读
        /// </summary>
        private int m_IsRead;
        /// <summary>
        /// This read flag is an int, while the matching filter in PushMsgQueryE is a string, so
        /// values must be converted between the two.
        /// </summary>
        public int IsRead
        {
            get { return this.m_IsRead; }
            set { this.m_IsRead = value; }
        }

        #endregion
    }
}
