/*
 * Carries one to-do task from an external business system through TasksIntegration. Most members
 * simply store and return a field. DealUrl, MobileDealUrl and HistoryUrl differ: when NeedToken is
 * 1, their getters wrap the stored link in the MenuProxy page and put the URL-encoded original in
 * the reurl parameter. Each setter stores the raw value, so after a write a read can return a
 * different string. AddTask serialises the getter values, so the stored task already holds the
 * wrapped links.
 */
using System;
using System.Web;

namespace SydeBex.BLL.OA
{
    public class TaskEntity
    {
        private string _title;

        private string _processName;

        private string _createUser;

        private string _curStep;

        private string _dealAccount;

        private string _canViewAccount;

        private string _serialNum;

        private string _dealUrl;

        private string _historyUrl;

        /// <summary>
        /// AddTask passes UrgentLevel through CNullToInt into the stored task.
        /// </summary>
        private int _urgentLevel;

        /// <summary>
        /// UpdateTask writes Status into the task row. AddTask always stores 0 and ignores this
        /// value.
        /// </summary>
        private int _status;

        /// <summary>
        /// Used only by UpdateTask to find the task row. AddTask ignores it and uses the ID of the
        /// message it creates.
        /// </summary>
        private long _messageID;

        private string _mobileDealUrl;

        /// <summary>
        /// Only the value 1 turns on proxy wrapping in the three URL getters; any other value
        /// returns the links unchanged.
        /// </summary>
        private int _needToken;

        /// <summary>
        /// When Type is 1, UpdateTasks can find the task by PrimaryKey instead of MessageID.
        /// </summary>
        private string _primaryKey;

        /// <summary>
        /// Type 1 together with a non-empty PrimaryKey makes UpdateTasks look up the MessageID from
        /// ThirdSystemTasks.
        /// </summary>
        private int _type;
        private int _isMobileNotShow;
        

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
            }
        }

        public string ProcessName
        {
            get
            {
                return this._processName;
            }
            set
            {
                this._processName = value;
            }
        }

        public string CreateUser
        {
            get
            {
                return this._createUser;
            }
            set
            {
                this._createUser = value;
            }
        }

        public string CurStep
        {
            get
            {
                return this._curStep;
            }
            set
            {
                this._curStep = value;
            }
        }

        public string DealAccount
        {
            get
            {
                return this._dealAccount;
            }
            set
            {
                this._dealAccount = value;
            }
        }

        public string SerialNum
        {
            get
            {
                return this._serialNum;
            }
            set
            {
                this._serialNum = value;
            }
        }

        /// <summary>
        /// 业务系统处理链接，必须以斜杠"/"开头的相对链接
        /// </summary>
        public string DealUrl
        {
            get
            {
                // Example: a stored "/a/b.aspx?id=1" becomes
                // "/MainUI/MenuProxy.aspx?SystemFlag=CloudCustomer&reurl=%2fa%2fb.aspx%3fid%3d1",
                // because HttpUtility.UrlEncode escapes '/', '?' and '='.
                if (NeedToken == 1)
                {
                    return "/MainUI/MenuProxy.aspx?SystemFlag=CloudCustomer&reurl=" + HttpUtility.UrlEncode(this._dealUrl);
                }
                else
                {
                    // Without the token the stored value comes back as is, which may be null.
                    return this._dealUrl;
                }
            }
            set
            {
                this._dealUrl = value;
            }
        }
        /// <summary>
        /// 业务系统历史链接，必须以斜杠"/"开头的相对链接
        /// </summary>
        public string HistoryUrl
        {
            get
            {
                if (NeedToken == 1)
                {
                    return "/MainUI/MenuProxy.aspx?SystemFlag=CloudCustomer&reurl=" + HttpUtility.UrlEncode(this._historyUrl);
                }
                else
                {
                    // Unlike DealUrl and MobileDealUrl, this path passes the stored value through
                    // PublicFuction.CNullToStr.
                    return COSystemLib.Base.PublicFuction.CNullToStr(this._historyUrl);
                }
            }
            set
            {
                this._historyUrl = value;
            }
        }

        public int UrgentLevel
        {
            get
            {
                return this._urgentLevel;
            }
            set
            {
                this._urgentLevel = value;
            }
        }

        public int Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        public long MessageID
        {
            get
            {
                return this._messageID;
            }
            set
            {
                this._messageID = value;
            }
        }

        public string MobileDealUrl
        {
            get
            {
                if (NeedToken == 1)
                {
                    // Applies the same proxy wrapping as DealUrl, here to the mobile link.
                    return "/MainUI/MenuProxy.aspx?SystemFlag=CloudCustomer&reurl=" + HttpUtility.UrlEncode(this._mobileDealUrl);
                }
                else
                {
                    return this._mobileDealUrl;
                }
            }
            set
            {
                this._mobileDealUrl = value;
            }
        }

        public int NeedToken
        {
            get
            {
                return this._needToken;
            }
            set
            {
                this._needToken = value;
            }
        }

        public string PrimaryKey
        {
            get
            {
                return this._primaryKey;
            }
            set
            {
                this._primaryKey = value;
            }
        }


        public int Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }


        public int IsMobileNotShow
        {
            get
            {
                return _isMobileNotShow;
            }
            set
            {
                _isMobileNotShow = value;
            }
        }
    }
    
}
