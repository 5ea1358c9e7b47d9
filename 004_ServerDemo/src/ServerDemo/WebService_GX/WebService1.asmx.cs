/*
 * Takes master data pushed in by an external system (organizations, equipment classes, material
 * classes and materials) and answers account, role and property-resource requests. Each web method
 * passes its input to a new TorvomexSync2 instance and turns the result into JSON. ResponseData
 * then logs that JSON together with the request body, with passwords masked, and writes it
 * straight to the HTTP response before ending it. The four push methods take typed list parameters
 * that the web service framework binds, and they report S or F through ResponseEntity. The
 * account, role and resource methods read the raw POST body themselves. They must pass VerifyPsw,
 * which checks a request id and credentials against app settings and sends a 400 reply itself when
 * either check fails.
 */
using Obtelix.Interface;
using static Obtelix.Interface.TorvomexSync2;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerDemo.WebService_GX
{
    /// <summary>
    /// All methods return void, so the client gets JSON only because ResponseData writes to
    /// Context.Response, not through a SOAP return value.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [ToolboxItem(false)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Script.Services.ScriptService]
    public class WebService1 : System.Web.Services.WebService
    {
        #region 主数据接受人事组织信息
        /// <summary>
        /// 从主数据接受人事组织信息
        /// </summary>
        [WebMethod(Description = "从主数据接受人事组织信息")]
        public void SetTorvomexOrganization(List<OrgEntity> Parameters)
        {

            // Success is the default reply. It is replaced only when OrgSync returns false, and
            // then msg carries the error text that the sync call put into tiperro, giving for
            // example {"result":"F","msg":"..."}.
            ResponseEntity retinfo = new ResponseEntity() { result = "S", msg = "ok" };
            string tiperro=string.Empty;
            if (!new TorvomexSync2().OrgSync(Parameters,out tiperro))
            {
                retinfo = new ResponseEntity() { result = "F", msg = tiperro };
            }
            string data = JsonConvert.SerializeObject(retinfo);
            ResponseData(data);

        }
        #endregion

        #region 设备分类分发接口
        /// <summary>
        /// 设备分类分发接口
        /// </summary>
        [WebMethod(Description = "设备分类分发接口")]
        public void SetTorvomexMainEquipClass(List<MainEquipClassEntity> Parameters)
        {
            ResponseEntity retinfo = new ResponseEntity() { result = "S", msg = "ok" };
            string tiperro = string.Empty;
            // Uses the same S/F reply pattern as the organization method, with MainEquipClassSync
            // reporting its error through tiperro.
            if (!new TorvomexSync2().MainEquipClassSync(Parameters,out tiperro))
            {
                retinfo = new ResponseEntity() { result = "F", msg = tiperro };
            }
            string data = JsonConvert.SerializeObject(retinfo);
            ResponseData(data);
        }
        #endregion

        #region  物料分类分发接口
        /// <summary>
        ///  物料分类分发接口
        /// </summary>
        [WebMethod(Description = "物料分类分发接口")]
        public void SetTorvomexMainMaterialClass(List<GXMaterialClassE> Parameters)
        {
            ResponseEntity retinfo = new ResponseEntity() { result = "S", msg = "ok" };
            string tiperro = string.Empty;
            // Uses the same S/F reply pattern, with MaterialClassSync reporting its error through
            // tiperro.
            if (!new TorvomexSync2().MaterialClassSync(Parameters, out tiperro))
            {
                retinfo = new ResponseEntity() { result = "F", msg = tiperro };
            }
            string data = JsonConvert.SerializeObject(retinfo);
            ResponseData(data);
        }
        #endregion 

        #region 物料分发接口
        /// <summary>
        /// 物料分发接口
        /// </summary>
        [WebMethod(Description = "物料分发接口")]
        public void SetTorvomexMainMaterial(List<GXMaterialE> Parameters)
        {
            ResponseEntity retinfo = new ResponseEntity() { result = "S", msg = "ok" };
            string tiperro = string.Empty;
            // Uses the same S/F reply pattern, with MaterialSync reporting its error through
            // tiperro.
            if (!new TorvomexSync2().MaterialSync(Parameters, out tiperro))
            {
                retinfo = new ResponseEntity() { result = "F", msg = tiperro };
            }
            string data = JsonConvert.SerializeObject(retinfo);
            ResponseData(data);
        }
        #endregion

        #region 账号对象属性字段查询

        [WebMethod(Description = "账号对象属性字段查询")]
        public void SchemaService()
        {
            // The body is deserialized directly into the request type, and VerifyPsw reads its
            // bimRemoteUser, bimRemotePwd and bimRequestId. Nothing is written here when
            // verification fails, because VerifyPsw has already sent the 400 reply.
            SchemaServiceReq paramod = JsonConvert.DeserializeObject<SchemaServiceReq>(GetPostJsonData());
            if (VerifyPsw(paramod))
            {
                SchemaServiceRes retinfo = new TorvomexSync2().SchemaServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }

        }
        #endregion

        #region 账号创建
        /// <summary>
        /// 账号创建
        /// </summary>
        [WebMethod(Description = "账号创建")]
        public void UserCreateService()
        {
            UserCreateServiceReq paramod = new UserCreateServiceReq();
            String str = GetPostJsonData();
            // Unlike SchemaService, this copies fields one by one from a JObject, so each value is
            // stored as its string form whatever its JSON type. Keys that are absent leave the
            // property at its default.
            JObject obj = JObject.Parse(str);

            if (obj["bimRemotePwd"] != null)
                paramod.bimRemotePwd = obj["bimRemotePwd"].ToString();
            if (obj["bimRemoteUser"] != null)
                paramod.bimRemoteUser = obj["bimRemoteUser"].ToString();
            if (obj["bimRequestId"] != null)
                paramod.bimRequestId = obj["bimRequestId"].ToString();

            if (obj["departmentid"] != null)
                paramod.departmentid = obj["departmentid"].ToString();
            if (obj["loginname"] != null)
                paramod.loginname = obj["loginname"].ToString();
            if (obj["mobilephone"] != null)
                paramod.mobilephone = obj["mobilephone"].ToString();
            if (obj["password"] != null)
                paramod.password = obj["password"].ToString();
            if (obj["posttitle"] != null)
                paramod.posttitle = obj["posttitle"].ToString();
            if (obj["businessname"] != null)
                paramod.businessname = obj["businessname"].ToString();
            if (obj["sex"] != null)
                paramod.sex = obj["sex"].ToString();
            if (obj["username"] != null)
                paramod.username = obj["username"].ToString();
            if (obj["userstatus"] != null)
                paramod.userstatus = obj["userstatus"].ToString();

            // Array values are flattened into a comma-separated string. For ["r1", "r2"], ToString
            // gives the indented array text, and removing the brackets, CRLFs, quotes and spaces
            // leaves r1,r2. Any quotes or spaces inside an id are removed as well.
            if (obj["roleids"] != null)
                paramod.roleids = obj["roleids"].ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "").Replace("\"", "").Replace(" ", "");
            if (obj["managedepartmentids"] != null)
                paramod.managedepartmentids = obj["managedepartmentids"].ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "").Replace("\"", "").Replace(" ", "");
            if (obj["houseids"] != null)
                paramod.houseids = obj["houseids"].ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "").Replace("\"", "").Replace(" ", "");


            // Credentials are checked only after the whole body has been parsed, so a body that is
            // not valid JSON makes JObject.Parse throw before this check runs.
            if (VerifyPsw(paramod))
            {
                UserCreateServiceRes retinfo = new TorvomexSync2().UserCreateServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion

        #region 账号修改
        /// <summary>
        /// 账号修改
        /// </summary>
        [WebMethod(Description = "账号修改")]
        public void UserUpdateService()
        {
            UserUpdateServiceReq paramod = new UserUpdateServiceReq();
            String str = GetPostJsonData();
            JObject obj = JObject.Parse(str);

            if (obj["bimRemotePwd"] != null)
                paramod.bimRemotePwd = obj["bimRemotePwd"].ToString();
            if (obj["bimRemoteUser"] != null)
                paramod.bimRemoteUser = obj["bimRemoteUser"].ToString();
            if (obj["bimRequestId"] != null)
                paramod.bimRequestId = obj["bimRequestId"].ToString();
            // bimUid is read here on top of every field that UserCreateService copies.
            if (obj["bimUid"] != null)
                paramod.bimUid = obj["bimUid"].ToString();
            if (obj["departmentid"] != null)
                paramod.departmentid = obj["departmentid"].ToString();
            if (obj["loginname"] != null)
                paramod.loginname = obj["loginname"].ToString();
            if (obj["mobilephone"] != null)
                paramod.mobilephone = obj["mobilephone"].ToString();
            if (obj["password"] != null)
                paramod.password = obj["password"].ToString();
            if (obj["posttitle"] != null)
                paramod.posttitle = obj["posttitle"].ToString();
            if (obj["businessname"] != null)
                paramod.businessname = obj["businessname"].ToString();
            if (obj["sex"] != null)
                paramod.sex = obj["sex"].ToString();
            if (obj["username"] != null)
                paramod.username = obj["username"].ToString();
            if (obj["userstatus"] != null)
                paramod.userstatus = obj["userstatus"].ToString();

            // Flattened to a comma-separated string in the same way as in UserCreateService, e.g.
            // ["r1", "r2"] becomes r1,r2.
            if (obj["roleids"] != null)
                paramod.roleids = obj["roleids"].ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "").Replace("\"", "").Replace(" ", "");
            if (obj["managedepartmentids"] != null)
                paramod.managedepartmentids = obj["managedepartmentids"].ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "").Replace("\"", "").Replace(" ", "");
            if (obj["houseids"] != null)
                paramod.houseids = obj["houseids"].ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "").Replace("\"", "").Replace(" ", "");

            if (VerifyPsw(paramod))
            {
                UserUpdateServiceRes retinfo = new TorvomexSync2().UserUpdateServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion


        #region 批量查询账号ID 
        /// <summary>
        /// 批量查询账号ID 
        /// </summary>
        [WebMethod(Description = "批量查询账号ID")]
        public void QueryAllUserIdsService()
        {
            // Same pattern as SchemaService: deserialize the body, verify, then serialize the
            // controller's reply.
            QueryAllUserIdsServiceReq paramod = JsonConvert.DeserializeObject<QueryAllUserIdsServiceReq>(GetPostJsonData());
            if (VerifyPsw(paramod))
            {
                QueryAllUserIdsServiceRes retinfo = new TorvomexSync2().QueryAllUserIdsServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion

        #region 根据账号ID查询账号详细内容
        /// <summary>
        /// 根据账号ID查询账号详细内容
        /// </summary>
        [WebMethod(Description = "根据账号ID查询账号详细内容")]
        public void QueryUserByIdService()
        {
            QueryUserByIdServiceReq paramod = JsonConvert.DeserializeObject<QueryUserByIdServiceReq>(GetPostJsonData());
            if (VerifyPsw(paramod))
            {
                QueryUserByIdServiceRes retinfo = new TorvomexSync2().QueryUserByIdServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion

        #region 批量查询角色ID 
        /// <summary>
        /// 批量查询角色ID 
        /// </summary>
        [WebMethod(Description = "批量查询角色ID")]
        public void QueryAllRoleIdsService()
        {
            QueryAllRoleIdsServiceReq paramod = JsonConvert.DeserializeObject<QueryAllRoleIdsServiceReq>(GetPostJsonData());
            if (VerifyPsw(paramod))
            {
                QueryAllRoleIdsServiceRes retinfo = new TorvomexSync2().QueryAllRoleIdsServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion

        #region 根据角色ID查询角色详细内容
        /// <summary>
        /// 根据角色ID查询角色详细内容
        /// </summary>
        [WebMethod(Description = "根据角色ID查询角色详细内容")]
        public void QueryRoleByIdService()
        {
            QueryRoleByIdServiceReq paramod = JsonConvert.DeserializeObject<QueryRoleByIdServiceReq>(GetPostJsonData());
            if (VerifyPsw(paramod))
            {
                QueryRoleByIdServiceRes retinfo = new TorvomexSync2().QueryRoleByIdServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion

        #region 批量查询资源-房产ID 
        /// <summary>
        /// 批量查询资源-房产ID 
        /// </summary>
        [WebMethod(Description = "批量查询资源-房产")]
        public void QueryAllResourceIdsService()
        {
            QueryAllResourceIdsServiceReq paramod = JsonConvert.DeserializeObject<QueryAllResourceIdsServiceReq>(GetPostJsonData());
            if (VerifyPsw(paramod))
            {
                QueryAllResourceIdsServiceRes retinfo = new TorvomexSync2().QueryAllResourceIdsServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion

        #region 根据房产ID查询房产详细内容
        /// <summary>
        /// QueryResourceByIdService
        /// </summary>
        [WebMethod(Description = "根据房产ID查询房产详细内容")]
        public void QueryResourceByIdService()
        {
            QueryResourceByIdServiceReq paramod = JsonConvert.DeserializeObject<QueryResourceByIdServiceReq>(GetPostJsonData());
            if (VerifyPsw(paramod))
            {
                QueryResourceByIdServiceRes retinfo = new TorvomexSync2().QueryResourceByIdServiceController(paramod);
                string data = JsonConvert.SerializeObject(retinfo);
                ResponseData(data);
            }
        }
        #endregion

        #region 处理返回数据

        /// <summary>
        /// Every reply passes through here, including VerifyPsw's error replies, so each call
        /// leaves one log entry and one JSON body.
        /// </summary>
        private void ResponseData(string data)
        {
            // The request body is read again from the start of the input stream (GetPostJsonData
            // seeks to 0), so the log entry can pair the request with the reply.
            string strparamJson = GetPostJsonData();
            // Masks the value of these two keys, so "password":"abc123" becomes "password":"***".
            // Only values written as double-quoted strings match, and any other value is logged
            // unchanged.
            strparamJson = System.Text.RegularExpressions.Regex.Replace(strparamJson, "(\"(?:bimRemotePwd|password)\"\\s*:\\s*\")[^\"]*\"", "$1***\"");
            string strURL = Context.Request.RawUrl;
            // The method name is the text after the last slash of the raw URL, so
            // /WebService_GX/WebService1.asmx/SchemaService gives SchemaService.
            string strMethodName = strURL.Substring(strURL.LastIndexOf("/") + 1);
            string message="{ObteLixWebService} 方法：" + strMethodName + "，请求报文：" + strparamJson + "，返回报文：" + data;
            // The log is written before the response, because Response.End below stops further
            // processing of the request.
            new SydeBex.Common().AddLog(0, message, COSystemLib.Ado.SystemUsers.UserHostAddress, strMethodName, 2);

            // Clear throws away output already buffered, so the body holds only this JSON. End
            // finishes the request (in classic ASP.NET by aborting the thread), so statements
            // after a ResponseData call in the caller do not run.
            Context.Response.Clear();
            Context.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.Write(data);
            Context.Response.Flush();
            Context.Response.End();
        }

        #endregion

        #region 通讯授权验证
        /// <summary>
        /// Takes the credentials by reflection over public properties, so any request type works as
        /// long as it has properties with these exact names. A type without one of them leaves that
        /// value empty, and the check then fails.
        /// </summary>
        private bool VerifyPsw(object obj)
        {
            string usercode = string.Empty;
            string userpsw = string.Empty;
            string bimRequestId = string.Empty;
            Type T = obj.GetType();
            IList<PropertyInfo> lst = new List<PropertyInfo>(T.GetProperties());//获取授权验证
            foreach (PropertyInfo item in lst)
            {
                if (item.Name == "bimRemoteUser")
                {
                    object objectValue = item.GetValue(obj, null);
                    usercode = objectValue == null ? "" : objectValue.ToString();
                }
                if (item.Name == "bimRemotePwd")
                {
                    object objectValue = item.GetValue(obj, null);
                    userpsw = objectValue == null ? "" : objectValue.ToString();
                }
                if (item.Name == "bimRequestId")
                {
                    object objectValue = item.GetValue(obj, null);
                    bimRequestId = objectValue == null ? "" : objectValue.ToString();
                }
            }
            // The request id is checked before the credentials, so a request with no id gets this
            // message even when its credentials are also wrong. The empty id is echoed back in the
            // reply.
            if (string.IsNullOrEmpty(bimRequestId))
            {
                var retinfono = new ResBaseEntity { bimRequestId = bimRequestId, resultCode = "400", message = "bimRequestId值不存在!" };
                string dataerr = JsonConvert.SerializeObject(retinfono);
                ResponseData(dataerr);
                return false;
            }
            // Both values must be non-empty and equal, with case-sensitive comparison, to the
            // bimRemoteUser and bimRemotePwd app settings. If a setting is absent, AppSettings
            // returns null, so any non-empty input differs and every request is rejected.
            if (string.IsNullOrEmpty(usercode) || string.IsNullOrEmpty(userpsw)
                || usercode != System.Configuration.ConfigurationManager.AppSettings["bimRemoteUser"] || userpsw != System.Configuration.ConfigurationManager.AppSettings["bimRemotePwd"])
            {
                var retinfono = new ResBaseEntity { bimRequestId = bimRequestId, resultCode = "400", message = "授权账号和密码效验失败!" };
                string dataerr = JsonConvert.SerializeObject(retinfono);
                ResponseData(dataerr);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取得post提交的json数据
        /// </summary>
        public string GetPostJsonData()
        {
            try
            {
                // The whole body is read into one buffer and decoded as UTF-8.
                System.IO.Stream s = HttpContext.Current.Request.InputStream;
                byte[] b = new byte[s.Length];
                // Seeking back to 0 is needed because the stream may already have been read, for
                // example by the web method before ResponseData reads it again for logging.
                s.Seek(0, System.IO.SeekOrigin.Begin);
                s.Read(b, 0, (int)s.Length);
                return System.Text.Encoding.UTF8.GetString(b);
            }
            catch
            {
                // Any failure while reading the stream gives an empty string instead of an
                // exception.
                return "";
            }
        }
        #endregion
    }

    #region 公用返回结果集
    /// <summary>
    /// 公用返回结果集
    /// </summary>
    public class ResponseEntity
    {
        /// <summary>
        /// "S" on success, "F" when the sync call returned false.
        /// </summary>
        public string result;
        /// <summary>
        /// "ok" on success, otherwise the error text returned through the sync call's out
        /// parameter.
        /// </summary>
        public string msg;
    }

    #endregion
}
