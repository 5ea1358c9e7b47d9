/*
 * Fetches account records from an external HTTP service by a search term, pages them in memory and
 * writes some replies to the operation log table. GetUserList reads the service base address from
 * a system parameter, or reuses stored reply text from another parameter when that text is
 * non-empty. The reply is parsed as XML whose inner text is a JSON array of Output records.
 * Records without a user name are dropped before paging, and AddLog runs only when some account
 * starts with a character above 0xFF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Xml;
using COSystemLib.Base;
using System.Security.Cryptography;
using COSystemLib;

namespace Obtelix.Interface
{
    public class EMSInterface
    {
        //获取EMS账户
        public List<Output> GetUserList(int PageIndex, int PageSize, string param, out long TotalCount)
        {
            TotalCount = 0;
            List<Output> itemList = new List<Output>();             
            // The base address is entry 2 of parameter group 305001, and the operation name is
            // appended to it.
            string ServiceURL = new COSystemLib.Ado.SystemParamValue().getParamValue("305001", "2") + "/GetUserInfoByEmpNoOrEmpName";//EMS接口地址
            string datajson = string.Format("serach={0}", param);
            string method = " application/x-www-form-urlencoded";
            string resultString;
            // When entry 3 is non-empty, no HTTP call is made and its text goes through the same
            // parsing below.
            if (COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("305001", "3")).Length > 0)//测试返回报文
            {
                resultString = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("305001", "3"));
            }
            else
            {
                resultString = new Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper().PostHttp(ServiceURL, datajson, method);
            }
            // If parsing fails, the caller gets the empty list and the zero total set above.
            try
            {
                //后台提供接口有一些人名存在问题，直接取出账户为中文的记录
                Regex regChina = new Regex(@"^[^\x00-\xFF]");
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(resultString);
                // The XML markup is discarded, and the text of all nodes joined by InnerText must
                // form the JSON array.
                List<Output> u = JsonConvert.DeserializeObject<List<Output>>(doc.InnerText);
                // This check only decides whether to log the raw reply; matching records are not
                // removed here.
                if (u.Where(m => m.ACCOUNT != null && regChina.IsMatch(m.ACCOUNT)).Count() > 0)
                {
                    AddLog("EMS返回中文账户响应报文：" + resultString);
                }
                Output[] uuu = u.Where(p => p.USERNAME != null).ToArray();
                // Pages are 1-based: PageIndex 3 and PageSize 10 skip 20 records and take up to
                // 10.
                itemList = uuu.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
                // The total counts the records left after the user name filter, not the raw reply.
                TotalCount = uuu.ToArray().Count();
            }
            catch (Exception )
            {
               
            }
            return itemList;
        }
        /// <summary>
        /// 日志保存
        /// </summary>
        /// <param name="msg"></param>
        static void AddLog(string msg)
        {
            // Each row stores the current user id, the database server time, an empty IP and type
            // 0.
            string addSQL = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", COSystemLib.Ado.SystemUsers.UserID.ToString());
            param.addParameter("@Summary", msg);
            COSystemLib.DataSource.Execute(addSQL, param);
        }
    }
    /// <summary>
    /// EMS返回结果类
    /// </summary>
    public class Output
    {
        /// <summary>
        /// Json.NET fills these fields through the public properties, whose names match the JSON
        /// keys.
        /// </summary>
        private string _USERNAME;
        private string _ACCOUNT;
        private string _JOBFUNCTION;
        private string _DEPARTMENT;
        /// <summary>
        /// 姓名
        /// </summary>
        public string USERNAME
        {
            get { return _USERNAME; }
            set { _USERNAME = value; }
        }
        /// <summary>
        /// 账号
        /// </summary>
        public string ACCOUNT
        {
            get { return _ACCOUNT; }
            set { _ACCOUNT = value; }
        }
        /// <summary>
        /// 职位
        /// </summary>
        public string JOBFUNCTION
        {
            get { return _JOBFUNCTION; }
            set { _JOBFUNCTION = value; }
        }
        /// <summary>
        /// 部门
        /// </summary>
        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }
    }
}
