/*
 * Looks up the voucher rows of one bill number and posts them as a JSON array to the PushBillHHUrl
 * endpoint, reporting the outcome as a string prefixed "1|" or "0|".
 */
using System;
using System.Configuration;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    /// <summary>
    /// 推送凭证到财务系统（HH）
    /// </summary>
    public class PushBillHH
    {
        /// <summary>
        /// 推送单据编号生成的凭证（Wygl_Charge_VoucherBudget_VerHH），返回 "1|信息" 成功，"0|信息" 失败
        /// </summary>
        /// <param name="Number">单据编号</param>
        /// <returns></returns>
        public string PushReceipt(string Number)
        {
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@Number", SqlDbType.VarChar, 500, Number);
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query("select * from Wygl_Charge_VoucherBudget_VerHH with(nolock) where Number=@Number", p, dt);
                // Only the library's failure code counts as a query error here; an empty result is
                // handled next.
                if (rc.Code == DataSource.FailureCode)
                {
                    return "0|" + rc.Summary;
                }
                if (dt.Rows.Count == 0)
                {
                    return "0|单据" + Number + "没有凭证";
                }
                // Any reply is accepted, so "1|" means the post returned, not that the voucher was
                // taken. Exceptions from the post fall to the catch as "0|".
                string answer = HttpHelper.Post(ConfigurationManager.AppSettings["PushBillHHUrl"], JsonConvert.SerializeObject(dt), "application/json");
                return "1|" + answer;
            }
            catch (Exception ex)
            {
                return "0|" + ex.Message;
            }
        }
    }
}
