/*
 * Sends a top-up amount for a meter to the HTTP address held in system parameter 3035200701. It
 * retries until the JSON reply's status is "success" or the configured attempt count is used up.
 * Each attempt builds a new serial with GuidTo16String and derives a token from the current time
 * and that serial's MD5. Every attempt logs its request and reply to both loggers, then parses the
 * reply into Res.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using System.Security.Cryptography;
using Newtonsoft.Json;



namespace WyglClass.Charge
{
    public class TempChargeMeterPostZH
    {
        private static ILogger dbLog = new DBLogger();

        SystemParamValue systemParamValue = new SystemParamValue();

        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        /// <summary>
        /// meterId is the number sent to the endpoint, while meterID selects the house meter row
        /// that decides type. The method returns false when the count is zero or less, when no
        /// attempt succeeds, or when any exception is thrown.
        /// </summary>
        public  bool TempChargeMeterPost(long meterId, decimal meterMoney, int meterID)
        {

            try
            {
                int count = PublicFuction.CNullToInt(systemParamValue.getParamValue("3035200701", "3"));
                int temp = 0;
                bool isSuccess = false;
                string outStr = "";
                string url = systemParamValue.getParamValue("3035200701", "1");


                string sqlHouseMeter = "select MeterTypeID,* from Wygl_Charge_HouseMeter where ID=" + meterID;
                DataTable dtHouseMeter = new DataTable();
                DataSource.Query(sqlHouseMeter, null, dtHouseMeter);
                int type = 0;
                if (dtHouseMeter != null)
                {
                    if (dtHouseMeter.Rows.Count > 0)
                    {
                        // type stays 0 unless the row exists and its first column, MeterTypeID, is
                        // 1.
                        if (PublicFuction.CNullToInt(dtHouseMeter.Rows[0][0]) == 1)
                        {
                            type = 1;///预付费电
                        }
                    }
                }

                while (temp < count && !isSuccess)
                {
                    string liushui = GuidTo16String();
                    // The token joins seconds, minutes and hours as two digits each, the lowercase
                    // MD5 of liushui, and the sum of the three. At 09:05:07 it is "070509" + hash
                    // + "21".
                    string encryptP = System.DateTime.Now.Second.ToString().PadLeft(2,'0') + System.DateTime.Now.Minute.ToString().PadLeft(2, '0') + System.DateTime.Now.Hour.ToString().PadLeft(2, '0') + Util.MD5_32(liushui).ToLower() + (System.DateTime.Now.Second + System.DateTime.Now.Minute + System.DateTime.Now.Hour).ToString();

                    string data = string.Format("number={0}&identification={1}&liushui={2}&money={3}&type={4}", meterId, encryptP, liushui, Math.Round(meterMoney, 2), type);
                    dbLog.LogMessage(string.Format("示例智能仪表接口，传递JSON：{0}", data));
                    dbOperationLog.add(string.Format("示例智能仪表接口，传递JSON：{0}", data));

                    outStr = DoHttpPost.DoPostJson("", url + "?" + data);

                    dbLog.LogMessage(string.Format("示例智能仪表接口，返回值：{0}", outStr ));
                    dbOperationLog.add(string.Format("示例智能仪表接口，返回值：{0}", outStr));

                    // A reply that cannot be deserialized, or that yields null, throws and ends
                    // all retries through the catch.
                    Res res = JsonConvert.DeserializeObject<Res>(outStr);

                    if (res.status == "success")
                    {
                        isSuccess = true;
                    }
                    temp++;
                }


                return isSuccess;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("示例智能仪表接口出错：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例智能仪表接口出错：{0}", ex.Message));
            }
            return false;
        
        }
      
       
        #region
        /// <summary>
        /// 获取GUID的16位字符串
        /// </summary>
        /// <returns></returns>
        public string GuidTo16String()
        {
            // Produces the same unpadded hex key as in ShouldChargeModify: the product of (byte +
            // 1) over a new Guid, minus the current Ticks.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        #endregion


        /// <summary>
        /// Holds the reply as read by Json.NET; only status decides success.
        /// </summary>
        public class Res
        {
            private string statusValue;

            public string status
            {
                get { return statusValue; }
                set { statusValue = value; }
            }
            private string showValue;

            public string show
            {
                get { return showValue; }
                set { showValue = value; }
            }
        }
    }
}
