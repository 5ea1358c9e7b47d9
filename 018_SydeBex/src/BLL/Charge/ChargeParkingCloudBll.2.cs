/*
 * Backs parking-cloud features: saving a vehicle token against a house, quoting a car's parking
 * fee through ParkingCloud and saving a local order for it, and starting payment for an order
 * through WeChat or Alipay. Each public method builds a ResponseData that starts as code 0000. It
 * switches to 4000 with a message on validation failure, on a reported error, or on an exception
 * caught inside the work. GetCarOrderInfo returns the saved order number in its record, and
 * ParkingCloudPay takes an order number.
 */
using COSystemLib.Base;
using SydeBex.Entity.Charge;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using ObteLix.PayInterface;
using WyglClass;
using WyglClass.ParingCloud;
using COSystemLib;
using COSystemLib.Ado;
namespace SydeBex.BLL.Charge
{
    public class ChargeParkingCloudBll
    {
        /// <summary>
        ///  保存车牌Token至住户车辆管理
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData SaveCarToken(Entity.Charge.CarTokenEntity queryEntity)
        {
            ResponseData result = new ResponseData();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();
                ParameterList mParamList = new ParameterList();
                ReturnCode res = new ReturnCode();

                mParamList.addParameter("@Url", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(queryEntity.Url));
                mParamList.addParameter("@UUID", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(queryEntity.UUID));
                mParamList.addParameter("@Token", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(queryEntity.Token));
                mParamList.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(queryEntity.HouseID));
                // The saving user comes from SystemUsers.UserID, not from the request.
                mParamList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

                res = DataSource.RunProc("Charge_API_SaveCarToken", mParamList, dt);

                // A failure is reported only when the code is negative and a row comes back; its
                // first column becomes the message. Otherwise the request entity is echoed back as
                // the single record.
                if (res.Code < 0 && dt.Rows.Count > 0)
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + PublicFuction.CNullToStr(dt.Rows[0][0]);
                    return result;
                }
                result.Record.Add(queryEntity);
                result.RecordCount = 1;
            }
            catch (Exception ex)
            {
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 查询车辆缴费信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData GetCarOrderInfo(Entity.Charge.CarOrderEntity queryEntity)
        {
            ResponseData result = new ResponseData();
            DataTable dt = new DataTable();
            result.Record = new List<object>();
            result.NWRespCode = "0000";
            result.NWErrMsg = "处理成功！";
            string DisCount = "", TotalAmount = "", OutTradeNo = "", OrderNo = "";
            try
            {
                // The car number is required; UUID may be missing and is passed as an empty
                // string.
                if (PublicFuction.CNullToStr(queryEntity.CarNum) == "")
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：车牌号码为空";
                    return result;
                }

                //远程接口发起查询 优惠停车费用
                ParkingCloud _c = new ParkingCloud();
                long totalfee = 0;
                // totalfee is filled by reference during the remote query and is then saved with
                // the receivable money.
                ParkingResponse res = _c.GetCarPaymentInfo(queryEntity.CarNum, PublicFuction.CNullToStr(queryEntity.UUID), ref totalfee);
                if (res.success == 1)
                {
                    // res.data is serialized and deserialized again to read it as a
                    // CarOrderResult.
                    var jsonstr = JsonConvert.SerializeObject(res.data);

                    CarOrderResult cc = JsonConvert.DeserializeObject<CarOrderResult>(jsonstr);
                    // A new order number is generated before saving. The saved row's OrderNo then
                    // overwrites cc.orderNo, so the caller receives the number the database kept.
                    OrderNo = GuidTo16String();
                    dt = _c.SaveParkingCloud(OrderNo, cc.carNum, cc.inParkTime, cc.receivableMoney, totalfee);

                    // When no row comes back, cc is still returned, with its orderNo left as
                    // deserialized.
                    if (dt.Rows.Count > 0)
                    {
                        DisCount = PublicFuction.CNullToStr(dt.Rows[0]["DisCount"]);
                        TotalAmount = PublicFuction.CNullToStr(dt.Rows[0]["TotalAmount"]);
                        OutTradeNo = PublicFuction.CNullToStr(dt.Rows[0]["OutTradeNo"]);
                        cc.orderNo = PublicFuction.CNullToStr(dt.Rows[0]["OrderNo"]);
                    }
                    result.Record.Add(cc);
                    result.RecordCount = 1;
                }
                else
                {
                    result.NWRespCode = "4000";
                    result.NWErrMsg = "处理失败：" + res.errMsg;
                }
            }
            catch (Exception ex)
            {
                // The error is logged with its stack trace before being turned into a 4000
                // response.
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 泊车云缴费
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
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
                //微信缴费
                if (queryEntity.PayType == 3)
                {
                    var resultentity = WxUnifiedOrder.ParkingCloudPay(queryEntity.OrderNo);
                    result.Record.Add(resultentity);
                    result.RecordCount = 1;
                    return result;
                }
                else
                {
                    var resultentity = WebAlipay.ParkingCloudPay(queryEntity.OrderNo);
                    result.Record.Add(resultentity);
                    result.RecordCount = 1;
                    return result;
                }
            }
            catch (Exception ex)
            {
                new Common().AddLog(0,ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                result.NWRespCode = "4000";
                result.NWErrMsg = "处理失败：" + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Multiplies (byte + 1) over the 16 bytes of a new GUID in a long, letting overflow wrap,
        /// then subtracts the current tick count and formats the result as lowercase hex. For
        /// example, 16 bytes of 1 give 2^16 = 65536 before the subtraction. A negative result
        /// prints as 16 two's-complement hex digits, and positive results can be shorter.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            byte j;
            Guid guid = Guid.NewGuid();
            byte[] bytes = guid.ToByteArray();

            for (int k = 0; k < bytes.Length; k++)
            {
                j = bytes[k];
                i *= ((int)(j + 1));

            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
