/*
 * Base page for web forms that, during initialisation, works out the application path prefix, may
 * register a skin script, and checks that a user is logged in. If the session has no UserID, it
 * falls back to a cookie check that compares a decrypted query-string value with the cookie's user
 * name. If that check also fails, it logs the request path and redirects to the timeout page. The
 * path prefix and skin flag live in static fields shared by all page instances. Derived pages
 * override the empty virtual hooks and use lower-cased session keys.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Obtelix.Interface;
using static Obtelix.Interface.Data;

namespace WebRoot
{
	public class BasePage : System.Web.UI.Page
	{
        /// <summary>
        /// 是否需要注入换肤功能
        /// </summary>
        public static bool SkinRun
        {
            get
            {
                // An empty string means the parameter has not been read yet, so the lookup runs
                // once and its result is cached for every later call; the parameter defaults to
                // "1".
                if (_SkinRun == string.Empty)
                {
                    _SkinRun = new SystemParamValue().getParamValue("108888", "1");
                }
                return _SkinRun.Equals("1");
            }          
        }

        private static string iPath;
		public BasePage()
		{

        }
        /// <summary>
        /// 必有零件
        /// </summary>
        private void InitializeComponent()
		{    
        }

        protected override void OnInit(EventArgs e)
        {
            // The root application "/" becomes "", so IPATH + "/script/skins.js" gives
            // "/script/skins.js" rather than "//script/skins.js"; for "/app" it gives
            // "/app/script/skins.js".
            iPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
            //page初始化时去验证
            if (SkinRun) this.Page.ClientScript.RegisterClientScriptInclude("skins", IPATH + "/script/skins.js");
            URLLogin();
            if (Session["UserID"] == null)
            {
                //cookies login
                if (IsLogin())
                    return;
                //log
                Logger log = new Logger();
                // Records the path of a request that passed neither the session check nor the
                // cookie check, just before the redirect.
                log.LogMessage(Request.Path);


                if (iPath.Equals("/"))
                {
                    Response.Redirect("/timeout.aspx");
                }
                else
                {
                    Response.Redirect(iPath + "/timeout.aspx");
                }
            }
        }
        private void URLLogin()
        {
            //sessionid解密
            if (!String.IsNullOrEmpty(Request["session"]))
            {
                string sessionid = Request["session"].ToString();
                sessionid = new OADes().DecryStrHex(sessionid);
            }
        }
        private bool IsLogin()
        {
                HttpCookie ohc = Request.Cookies.Get("pusername");
                if (ohc == null)
                    return false;
                // The cookie value is URL-decoded so that it can be compared with the decrypted
                // CHKUL value.
                string username = Server.UrlDecode(ohc.Value);

                //防跨站提权SQL注入攻击
                string chkUL = HttpContext.Current.Request.QueryString["CHKUL"] != null ? HttpContext.Current.Request.QueryString["CHKUL"].ToString() : string.Empty;
                // Fails when decryption leaves CHKUL unchanged, or when it yields a name other
                // than the cookie's user name.
                if (chkUL == PublicFuction.Decrypt(chkUL) || PublicFuction.Decrypt(chkUL) != username)
                {
                return false;
                }

                return true;
        }

        public static string IPATH
        {
            get
            {
                return iPath;
            }
            set
            {
                iPath = value;
            }
        }

        private static string adminPath = "";
        public static string AdminPath
        {
            get
            {
                // Any non-empty stored value makes the getter return the fixed "admin/" rather
                // than the value itself.
                return adminPath == "" ? "" : "admin/";
            }

            set
            {
                adminPath = value;
            }
        }
        
        protected void setSession(string key, object obj)
        {
            // Keys are lower-cased in both helpers, so "UserName" and "username" refer to the same
            // session entry.
            Session.Add(key.ToLower(), obj);
        }
        protected object getSession(string key)
        {
            return Session[key.ToLower()];
        }

        #region MVC基础虚函数
        /// <summary>
        /// Empty hooks that derived pages override to load, store, clear and switch edit or save
        /// state.
        /// </summary>
        protected virtual void getData()
        {
        }
        protected virtual void setData()
        {
        }

        protected virtual void clearData()
        {
        }

        protected virtual void saveStatus()
        {
        }
        protected virtual void editStatus()
        {
        }
        #endregion
        private static string _SkinRun = string.Empty;
    }
}
