using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;

namespace Enterprise.Tests
{
    /// <summary>
    /// The mobile API as a logged-in app reaches it: a request context with a session, a token seeded with
    /// Package.SaveNWExID (as Login leaves one), and the request sent through Package.DealRequest the way
    /// SydeBex.aspx hands it over. No SQL Server runs here.
    /// </summary>
    public sealed class MobileApi : IDisposable
    {
        public const long UserID = 7;
        public const string ClientType = "ios";

        public MobileApi()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            HttpContext context = new HttpContext(new HttpRequest("", "http://127.0.0.1/SydeBex.aspx", ""), new HttpResponse(new StringWriter()));
            HttpSessionStateContainer session = new HttpSessionStateContainer("test", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            HttpContext.Current = context;
            Token = COSystemLib.Util.Encode(Guid.NewGuid().ToString("n") + "," + UserID + "," + ClientType);
            new SydeBex.Package().SaveNWExID(UserID + "_" + ClientType, Token, true);
        }

        /// <summary>The NWExID of the seeded login.</summary>
        public string Token { get; private set; }

        /// <summary>Sends NWCode with data (JSON) and the seeded token; the whole answer.</summary>
        public JObject Post(string nwCode, string data)
        {
            return Post(nwCode, Token, data);
        }

        /// <summary>Sends NWCode with data (JSON) and the NWExID given; the whole answer.</summary>
        public JObject Post(string nwCode, string nwExID, string data)
        {
            string stream = "{\"Request\":{\"Head\":{\"NWVersion\":\"1\",\"NWCode\":\"" + nwCode + "\",\"NWGUID\":\"\",\"NWExID\":\"" + nwExID + "\"},\"Data\":" + data + "}}";
            stream = HttpUtility.UrlDecode(stream.Replace("+", "%2B").Replace(" ", "%20"));
            return JObject.Parse(new SydeBex.Package().DealRequest(stream));
        }

        /// <summary>
        /// A Package method that no *DicInit registers, invoked the way DealRequest invokes one (its request head and
        /// answer data made first, the seeded user); the whole answer it leaves in Package.Response.
        /// </summary>
        public JObject Call(string method, string data)
        {
            SydeBex.Package package = new SydeBex.Package();
            BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
            ((SydeBex.RequestPackage)typeof(SydeBex.Package).GetField("packrequest", field).GetValue(package)).Head = new SydeBex.Head();
            ((SydeBex.RsponsePackage)typeof(SydeBex.Package).GetField("packresponse", field).GetValue(package)).Data = new SydeBex.ResponseData { Record = new List<object>() };
            typeof(SydeBex.Package).GetMethod(method).Invoke(package, new object[] { UserID, data, 0 });
            return JObject.Parse((string)typeof(SydeBex.Package).GetField("Response", field).GetValue(package));
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }
    }
}
