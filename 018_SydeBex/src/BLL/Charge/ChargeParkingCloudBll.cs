/*
 * Answers parking-cloud requests with a ResponseData envelope. The envelope starts as code 0000
 * and switches to 4000 with a message on a validation failure, a procedure error or an exception.
 * SaveCarToken stores a URL, UUID, token and house for the current system user. GetCarOrderInfo
 * asks ParkingCloud for a car's payment details and saves them under a freshly generated
 * transaction number. It then returns the parsed order with the saved order number.
 * ParkingCloudPay passes an order number to WxUnifiedOrder when PayType is 3 and to WebAlipay
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using WyglClass.ParingCloud;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.Charge;

namespace SydeBex.BLL.Charge
{
    public class ChargeParkingCloudBll
    {
        public ResponseData SaveCarToken(CarTokenEntity queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            // The envelope starts as success, and each failure path overwrites both the code and
            // the message.
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                DataTable dt = new DataTable();
                ParameterList parameterList = new ParameterList();
                ReturnCode rtn = new ReturnCode();

                parameterList.addParameter("@Url", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(queryEntity.Url));
                parameterList.addParameter("@UUID", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(queryEntity.UUID));
                parameterList.addParameter("@Token", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(queryEntity.Token));
                parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(queryEntity.HouseID));
                // The user comes from the static SystemUsers.UserID, not from the request.
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
                rtn = DataSource.RunProc("Charge_API_SaveCarToken", parameterList, dt);

                // Failure is reported only when the code is negative and the procedure also
                // returned a row. A negative code with an empty table falls through and is
                // answered as success, with the entity echoed back.
                if (rtn.Code < 0 && dt.Rows.Count > 0)
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                else
                {
                    // On success the record is the caller's own input entity, not data read back
                    // from the database.
                    result.Record.Add(queryEntity);
                    result.RecordCount = 1;
                }
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }

        public ResponseData GetCarOrderInfo(CarOrderEntity queryEntity)
        {
            ResponseData result = new ResponseData();
            DataTable dt = new DataTable();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            string orderNo = "";

            try
            {
                // An empty car number is rejected before any call to ParkingCloud is made.
                if (PublicFuction.CNullToStr(queryEntity.CarNum) == "")
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：车牌号码为空";
                    return result;
                }

                WyglClass.ParingCloud.ParkingCloud parkingCloud = new WyglClass.ParingCloud.ParkingCloud();
                long PrecinctID = 0;

                // The precinct ID comes back through the out parameter and is needed later, when
                // the order is saved.
                ParkingResponse parkingResponse = parkingCloud.GetCarPaymentInfo(queryEntity.CarNum, PublicFuction.CNullToStr(queryEntity.UUID), out PrecinctID);
                if (parkingResponse.success == 1)
                {
                    // Serializing and then deserializing turns the loosely typed data into a
                    // CarOrderResult. Any field that is absent from data keeps its default value.
                    String json = Newtonsoft.Json.JsonConvert.SerializeObject(parkingResponse.data);
                    CarOrderResult carOrder = Newtonsoft.Json.JsonConvert.DeserializeObject<CarOrderResult>(json);

                    string TransNo = GuidTo16String();

                    // The save returns a table whose first row holds the OrderNo. If no row comes
                    // back, orderNo keeps whatever value was deserialized.
                    dt = parkingCloud.SaveParkingCloud(TransNo, carOrder.carNum, carOrder.inParkTime, carOrder.receivableMoney, PrecinctID);
                    if (dt.Rows.Count > 0)
                    {
                        carOrder.orderNo = PublicFuction.CNullToStr(dt.Rows[0]["OrderNo"]);
                    }
                    
                    result.Record.Add(carOrder);
                    result.RecordCount = 1;
                }
                else
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + parkingResponse.errMsg;
                }
            }
            catch (Exception ex)
            {
                // The exception and its stack trace are logged before the message is returned to
                // the caller.
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);

                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }

        public ResponseData ParkingCloudPay(ParkingCloudPayEntity queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";

            try
            {
                if (PublicFuction.CNullToStr(queryEntity.OrderNo) == "")
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：订单号为空";
                    return result;
                }

                // Only PayType 3 selects WxUnifiedOrder. Every other value, including 0, goes to
                // WebAlipay.
                if (queryEntity.PayType == 3)
                {
                    var payEntity = ObteLix.PayInterface.WxUnifiedOrder.ParkingCloudPay(queryEntity.OrderNo);
                    result.Record.Add(payEntity);
                    result.RecordCount = 1;
                }
                else
                {
                    var payEntity = ObteLix.PayInterface.WebAlipay.ParkingCloudPay(queryEntity.OrderNo);
                    result.Record.Add(payEntity);
                    result.RecordCount = 1;
                }
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);

                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Multiplies together each of the 16 GUID bytes plus one. The long product wraps in the
        /// default unchecked context, the current tick count is subtracted, and the difference is
        /// formatted as lowercase hex. A negative difference prints as 16 hex digits in two's
        /// complement, while a small positive one prints short; for example, 255 prints as "ff".
        /// </summary>
        private String GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
