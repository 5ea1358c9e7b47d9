/*
 * Sends a service ticket to an external property system and, only when that system accepts it,
 * closes the transfer locally. VerifyService checks the input IDs, loads the ticket, room and
 * category rows and copies them into the DTO. GetServiceTransfer then reads the endpoint and
 * credentials from system parameters, signs the request, posts the DTO as JSON and reads the reply
 * code. SrTransferServicesById runs these steps and turns the result into a ResponseData.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using SydeBex.Entity.CRM.ServiceManagement;
using Newtonsoft.Json;
using ServiceLib;
using COSystemLib.Base;
using COSystemLib.Service;
using COSystemLib.Ado;
namespace SydeBex.BLL.CRM.ServiceManagement
{
    public class ServiceTransfer
    {
        /// <summary>
        /// 通过工单ID将工单转用地产系统
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public ResponseData SrTransferServicesById(ServiceTransferE dto)
        {
            // The response starts as success and is replaced only by a rejected transfer or a
            // caught NewServerException.
            ResponseData responseData = new ResponseData("0000", "处理成功");
            try
            {
                string returnMsg = string.Empty;
                // returnMsg is filled only when the call returns false, so it is empty on success.
                bool isTransfer = GetServiceTransfer(dto, ref returnMsg);
                if (isTransfer)
                {
                    ReturnCode returnCode = new Service().CloseSrTransfer(dto.servicesId, dto.serviceTypeName);
                    // A negative close code is rethrown as a plain Exception. The catch below
                    // handles only NewServerException, so this error and those from VerifyService
                    // leave the method uncaught.
                    if (returnCode.Code < 0)
                        throw new Exception(returnCode.Message);
                }
                else
                    responseData = new ResponseData("-1", returnMsg);

            }
            catch (NewServerException err)
            {
                responseData = new ResponseData(PublicFuction.CNullToStr(err.Code), err.Error);
                return responseData;
            }
            return responseData;
        }
        public bool GetServiceTransfer(ServiceTransferE dto, ref string returnMsg)
        {
            //验证工单是否可转用地产接口
            VerifyService(ref dto);

            // The base URL and credentials are items 2, 3 and 4 of the same parameter group. If
            // any of them is empty, no request is sent.
            string url = new SystemParamValue().getParamValue("60200020", "2");
            #region 获取第三方参数
            string appId = new SystemParamValue().getParamValue("60200020", "3");
            string appSecret = new SystemParamValue().getParamValue("60200020", "4");
            #endregion

            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(appSecret))
            {
                throw new Exception("第三方配置参数为空，请检查参数60200020");
            }
            // The timestamp is the count of milliseconds since the Unix epoch in UTC, written as a
            // decimal string.
            string timestamp = (PublicFuction.CNullToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds)).ToString();
            // The signature is the lowercase hex MD5 of appId, then timestamp, then appSecret,
            // joined with no separators.
            string sign = GetMd5(appId + timestamp + appSecret);
            // The configured base is joined directly to the path, so it must already end with a
            // separator.
            url = url + "__agent/api/order/save?appId=" + appId + "&timestamp=" + timestamp + "&sign=" + sign;
            new SystemOperationLog().add(string.Format("蓝湾转地产请求URL:{0}",url));
            string request = JsonConvert.SerializeObject(dto);
            new SystemOperationLog().add(string.Format("蓝湾转地产请求JSON:{0}", request));
            string res = "";
            res = DoPostHttps.DoHttpPost(request, url, "application/json");
            TransferMessage message;
            try
            {
                // Input that is not JSON, or that deserializes to null, throws here or on the next
                // line. The catch below reports the raw response text in that case.
                message = JsonConvert.DeserializeObject<TransferMessage>(res);
                // Only the string code "200" counts as success. Any other code returns false, with
                // the remote code and message in returnMsg.
                if (message.code == "200")
                {
                    return true;
                }
                else
                {
                    returnMsg = string.Format("工单转地产失败,失败code{0},失败原因:{1}", message.code,message.message);
                    return false;
                }
            }
            catch
            {
                returnMsg = string.Format("工单转地产失败解析异常：{0}",res);
                return false;
            }


        }

        /// <summary>
        /// 获取工单信息及验证
        /// </summary>
        /// <param name="dto"></param>
        public void VerifyService(ref ServiceTransferE dto)
        {
            // Rejects zero and negative ticket IDs.
            if (!(dto.servicesId > 0))
            {
                throw new Exception("工单id不能为空");
            }
            if (dto.serviceTypeId <= 0 || string.IsNullOrEmpty(dto.serviceTypeName))
            {
                throw new Exception("地产分类不能为空");
            }

            DataTable dt = new Service().GetSrTransferById(dto.servicesId);
            if (dt == null || dt.Rows.Count <= 0)
            {
                throw new Exception("未找到相关工单");
            }

            // Only the first row of the ticket lookup is used.
            dto.id = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
            dto.agentCode = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);//登陆名
            dto.customerName = PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]);
            dto.callInNumber = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);//手机号码
            dto.questionRemarks = PublicFuction.CNullToStr(dt.Rows[0]["Content"]);//问题描述
            dto.urgentNum = PublicFuction.CNullToInt(dt.Rows[0]["ServiceLevel"]);//紧急程度ID
            dto.roomNum = PublicFuction.CNullToStr(dt.Rows[0]["Resname"]);//房间号
            dto.floorNum = PublicFuction.CNullToStr(dt.Rows[0]["BelongFloor"]);//楼层号
            dto.customerTelnum = PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]);//客户电话
            dto.projectName = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);//楼盘名称

            DataTable dt1;

            // Building and unit numbers are filled only when the ticket has a positive room ID.
            // Each is taken from the first house row with ResKind 3 or ResKind 4. If there is no
            // match, the field is left unchanged.
            if (PublicFuction.CNullToInt(dt.Rows[0]["CustomerRoomID"]) > 0)
            {
                dt1 = new Service().GetHouseInfoById(PublicFuction.CNullToInt(dt.Rows[0]["CustomerRoomID"]));
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    DataRow[] rows = null;
                    rows = dt1.Select(" ResKind=3");
                    if (rows != null && rows.Length > 0)
                    {
                        dto.buildNum = PublicFuction.CNullToStr(rows[0]["ResName"]);//楼栋号
                    }
                    rows = dt1.Select(" ResKind=4");
                    if (rows != null && rows.Length > 0)
                    {
                        dto.unitNum = PublicFuction.CNullToStr(rows[0]["ResName"]);//单元号
                    }
                }
            }
            //获取分类id的祖先名称
            DataTable dt2 = new Service().GetServiceTypeById(dto.serviceTypeId);
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                // The caller's category name is overwritten with the ancestor path read from the
                // database.
                dto.serviceTypeName = PublicFuction.CNullToStr(dt2.Rows[0]["AncestorName"]);
                if (!string.IsNullOrEmpty(dto.serviceTypeName))
                {
                    // A path such as "A->B->C->D" becomes [A, B, C, D]. That gives buweiName B,
                    // jianchaxiangName C and questionName D, and the first element is ignored.
                    // Shorter paths leave the missing levels empty. A name that itself contains
                    // '-' splits into extra elements and shifts the levels.
                    string[] stArray = dto.serviceTypeName.Replace("->", "-").Split('-');
                    if (stArray.Length > 0)
                    {
                        dto.questionName = stArray.Length > 3 ? PublicFuction.CNullToStr(stArray[3]) : "";
                        dto.jianchaxiangName = stArray.Length > 2 ? PublicFuction.CNullToStr(stArray[2]) : "";
                        dto.buweiName = stArray.Length > 1 ? PublicFuction.CNullToStr(stArray[1]) : "";
                    }
                }
                else
                {
                    throw new Exception("未找到相关地产分类名称:" + dto.serviceTypeName);
                }

            }
            else
            {
                // A category ID with no matching row stops the transfer before any request is
                // sent.
                throw new Exception("未找到相关地产分类分类ID：" + dto.serviceTypeId);
            }
        }

        private static string GetMd5(string strText)
        {
            //将输入字符串转换成字节数组并计算哈希数据 
            string strPlain = strText;
            string strSecret = "";
            //创建一个MD5对象  
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            //计算data字节数组的哈希值，rs是返回的字节数组  
            Byte[] rs = md5.ComputeHash(Encoding.UTF8.GetBytes(strPlain));
            // Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32-character
            // string.
            for (int i = 0; i < rs.Length; i++)
            {
                //将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符   
                strSecret += rs[i].ToString("x2");
            }
            return strSecret;
        }
    }
}
