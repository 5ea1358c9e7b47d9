/*
 * Exposes one ASMX web method that takes a JSON query, asks ServiceRepair_HD for the matching
 * customer rooms and returns them wrapped in a ResponseForJL serialized back to JSON. The request
 * is logged before work starts and the response after, both through the dbLog field. Any failure
 * becomes a State of "1", with a message chosen by which library threw.
 */
using COSystemLib.Base;
using COSystemLib.Log;
using SydeBex.BLL.CRM.ServiceManagement;
using SydeBex.Entity.CRM.ServiceManagement;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Services;

namespace ServerDemo.BELSALINApp
{
    /// <summary>
    /// Service_JL 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class Service_JL : System.Web.Services.WebService
    {
        private ILogger dbLog = new DBLogger();

        #region 获取MYID

        /// <summary>
        /// 获取客户可用楼盘
        /// </summary>
        /// <param name="string">Json字符串</param>
        /// <returns>返回结果</returns>
        [WebMethod]
        public string GetMYIDForJL(String @string)
        {
            string response = "";

            // These defaults mark success: State "0", an empty message and Count 0. A query that
            // finds nothing therefore still returns a success reply.
            ResponseForJL re = new ResponseForJL();
            re.Errmsg = "";
            re.State = "0";
            re.Count = 0;

            #region 日志记录

            //获取请求参数的结果
            string logString = "{Service_JL}  方法：GetMYIDForJL ，请求报文：" + @string + "   ";
            dbLog.LogDebugTime(logString);

            #endregion

            try
            {
                ServiceRepair_HD ServiceRepair_HD = new ServiceRepair_HD();
                // 反序列化请求参数

                GetMYIDCon GetMYIDCon = JsonConvert.DeserializeObject<GetMYIDCon>(@string);


                // GetMYID's result is wrapped in NSList, and GetCustomerRoomList then turns that
                // into the CustomerRoom list sent to the caller.
                NSList<CustomerRoomNS> CustomerRoomNSlist = new NSList<CustomerRoomNS>(ServiceRepair_HD.GetMYID(GetMYIDCon));

                List<CustomerRoom> list = ServiceRepair_HD.GetCustomerRoomList(CustomerRoomNSlist);

                re.Count = list.Count();

                re.list = list;

            }
            catch (Exception ex)
            {

                //反序列化处理错误

                if (ex.Source == "Newtonsoft.Json")
                {

                    // Exception.Source names the assembly that threw, so a malformed request body
                    // lands here with State "1". A fresh object replaces re, so nothing set in the
                    // try survives into the reply.
                    ResponseForJL resJsonData = new ResponseForJL();
                    resJsonData.Errmsg = "Json转换出错!";

                    resJsonData.State = "1";

                    re = resJsonData;
                }
                else//查询出错
                {
                    ResponseForJL resExceptionData = new ResponseForJL();
                    resExceptionData.Errmsg = "查询出错!";

                    resExceptionData.State = "1";

                    re = resExceptionData;
                }
                //记录错误日志
                dbLog.LogDebugTime(ex.Message);
            }
            //返回json数据
            response = JsonConvert.SerializeObject(re);

            #region 日志记录

            //获取返回参数结果
            string logResultString = "{Service_JL}  方法：GetMYIDForJL ，返回报文：" + re + "   ";

            dbLog.LogDebugTime(logResultString);

            #endregion

            return response;
        }

        #endregion


    }
}
