/*
 * Receives a JSON message posted to this page, passes it to the storage bill business layer and
 * always answers with a JSON status object. Only the op value "StoreHouseBill" is accepted. For
 * that op, the raw UTF-8 body is logged, deserialized into a StoreHouseBillMsgBody and handed to
 * ReceiveThirdBillMessage. One fresh GUID tags the incoming log entry, the outcome log entry and
 * the message body. The reply starts as success, and each failure path turns it into code 0 with a
 * message.
 */
using SydeBex.BLL.StorageBll;
using SydeBex.Entity.StorageEntity;
using System;

using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using System.Data;

using Newtonsoft.Json;

namespace ServerDemo
{
    public class MsgInterface : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            ResponseJson response = new ResponseJson();

            response.success = true;
            response.code = 1;
            response.msg = "消息处理成功！";

            string guid = Guid.NewGuid().ToString();

            try
            {
                // A missing op becomes "", so the comparison below never sees null and falls
                // through to the invalid-action branch.
                string op = Request["op"] ?? "";

                if (op == "StoreHouseBill")
                {
                    HttpRequest r = System.Web.HttpContext.Current.Request;
                    byte[] tmpdata = new byte[r.InputStream.Length];

                    r.InputStream.Read(tmpdata, 0, (int)r.InputStream.Length);
                    string reqText = System.Text.Encoding.UTF8.GetString(tmpdata);

                    Common.InsertMsgInterfaceLog(guid, "控股商城入库单", "获得控股商城消息：" + reqText);

                    if (reqText.Length > 0)
                    {
                        StoreHouseBillMsgBody body = JsonConvert.DeserializeObject<StoreHouseBillMsgBody>(reqText);
                        body.sGuid = guid;
                        StoreHouseBillBll bll = new StoreHouseBillBll();
                        var resp = bll.ReceiveThirdBillMessage(body);
                        // "0000" is the only business result treated as success; any other code
                        // sends NWErrMsg back to the caller.
                        if (resp.NWRespCode != "0000")
                        {
                            response.success = false;
                            response.code = 0;
                            response.msg = resp.NWErrMsg;
                        }
                    }
                    else
                    {
                        response.success = false;
                        response.code = 0;
                        response.msg = "请求内容为空！";
                    }

                    Common.InsertMsgInterfaceLog(guid, "控股商城入库单", response.msg);

                }
                else
                {
                    response.success = false;
                    response.code = 0;
                    response.msg = "无效的请求动作！";

                }

            }
            catch (Exception ex)
            {
                // JSON parse errors, a null deserialized body and business-layer exceptions all
                // end up here. The message is logged under the same GUID, and the JSON answer is
                // still written below.
                response.success = false;
                response.code = 0;
                response.msg = ex.Message;

                Common.InsertMsgInterfaceLog(guid, "控股商城入库单", "消息处理失败：" + ex.Message);
            }
            // This runs on every path because the catch does not rethrow.
            Response.Write(JsonConvert.SerializeObject(response));

        }
    }
}
