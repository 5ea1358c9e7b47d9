/*
 * Talks to a parking cloud platform and keeps local parking orders. Each platform call goes
 * through Send, which wraps one data object in a ParkingRequestHouse envelope, posts it to
 * ParkingCloudUrl and returns a ParkingResponse instead of throwing. GetCarPaymentInfo yields the
 * fee and the precinct that SaveParkingCloud stores with an order, and NotifyOrderStatusToParking
 * reports an order as paid. Orders are written with no explicit connection, or to the partition
 * database whose encrypted connection string was given to the constructor.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// 停车云平台：查询车辆停车费、记下本地停车订单、通知平台已支付、下发车辆延期
    /// 平台地址为 ParkingCloudUrl；请求为 ParkingRequestHouse（cmd 为方法名，data 为所发数据）
    /// </summary>
    public class ParkingCloud
    {
        /// <summary>
        /// Null when the parameterless constructor is used, in which case orders are written with
        /// no explicit connection.
        /// </summary>
        private readonly string connectionString;
        /// <summary>
        /// Read once, when the object is created.
        /// </summary>
        private readonly string platformUrl = ConfigurationManager.AppSettings["ParkingCloudUrl"];

        public ParkingCloud()
        {
        }

        /// <summary>
        /// 订单记在连接串（加密）所指的分区数据库
        /// </summary>
        public ParkingCloud(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// 向平台发一条命令，返回平台应答
        /// </summary>
        private ParkingResponse Send(string cmd, string projectCode, object data)
        {
            ParkingRequestHouse request = new ParkingRequestHouse();
            request.cmd = cmd;
            request.projectCode = projectCode;
            // The payload is always sent as a one-element array.
            request.data = new JArray(JObject.FromObject(data));
            try
            {
                string answer = HttpHelper.Post(platformUrl, JsonConvert.SerializeObject(request), "application/json");
                // An empty or "null" reply deserializes to null and is replaced by a response with
                // success 0 and a no-answer message.
                return JsonConvert.DeserializeObject<ParkingResponse>(answer) ?? new ParkingResponse { errMsg = "停车云平台无应答" };
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add("停车云平台" + cmd + "失败：" + ex.Message);
                // Failures are logged and returned as success 0, so callers learn of them from
                // success rather than from an exception.
                return new ParkingResponse { success = 0, errMsg = ex.Message };
            }
        }

        /// <summary>
        /// 下发（type为"1"时撤销）车辆在车场的延期
        /// </summary>
        public void PostCarDelaySystem(string houseID, string carNum, string beginDate, string endDate, string type)
        {
            DelayParkingCar car = new DelayParkingCar();
            car.carNo = carNum;
            car.parkPlace = houseID;
            car.revokeType = type;
            car.beginTime = beginDate;
            car.endTime = endDate;
            // The house ID serves as both the parking place and the project code. The response is
            // not read, so a rejection leaves no trace apart from the log that Send writes for
            // exceptions.
            Send("PostCarDelaySystem", houseID, car);
        }

        /// <summary>
        /// 查询在场车辆的停车费；precinctID 为车场所属项目（平台的 parkCode）
        /// </summary>
        public ParkingResponse GetCarPaymentInfo(string carNum, string uuid, out long precinctID)
        {
            ParkingCar car = new ParkingCar();
            car.carNo = carNum;
            ParkingResponse response = Send("GetCarPaymentInfo", uuid, car);
            if (response.success != 1)
            {
                // A failed lookup gets the car number prefixed to the platform's message, and the
                // response is still returned.
                response.errMsg = "查询车辆[" + carNum + "]停车费失败：" + response.errMsg;
            }
            JObject data = response.data as JObject;
            // precinctID is 0 when data is not an object or has no parkCode.
            precinctID = data == null ? 0 : PublicFuction.CNullToInt64((string)data["parkCode"]);
            return response;
        }

        /// <summary>
        /// 记下平台给出的停车费为本地订单（Wygl_Charge_ParkingCloudDH），返回该行
        /// </summary>
        public DataTable SaveParkingCloud(string orderNo, string carNum, long inParkTime, decimal receivableMoney, long precinctID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@OrderNo", SqlDbType.VarChar, 50, orderNo);
            p.addParameter("@CarNum", SqlDbType.NVarChar, 50, carNum);
            p.addParameter("@InParkTime", SqlDbType.BigInt, 0, inParkTime);
            p.addParameter("@ReceivableMoney", SqlDbType.Decimal, 0, receivableMoney);
            p.addParameter("@HouseID", SqlDbType.BigInt, 0, precinctID);
            DataTable dt = new DataTable();
            // An encrypted partition connection string is decrypted on each call.
            SqlConnection conn = string.IsNullOrEmpty(connectionString) ? null : new SqlConnection(PublicFuction.Decrypt(connectionString));
            // The insert and the read-back run as one batch, so the returned table holds every row
            // with this order number. The result code is not checked, so on failure the table may
            // be empty.
            DataSource.Query(conn, @"insert into Wygl_Charge_ParkingCloudDH(OrderNo,CarNum,InParkTime,ReceivableMoney,HouseID) values(@OrderNo,@CarNum,@InParkTime,@ReceivableMoney,@HouseID)
select OrderNo,CarNum,InParkTime,ReceivableMoney,HouseID from Wygl_Charge_ParkingCloudDH where OrderNo=@OrderNo", p, dt);
            return dt;
        }

        /// <summary>
        /// 通知平台订单已支付，车辆可出场
        /// </summary>
        public void NotifyOrderStatusToParking(string orderNo)
        {
            ParkingTrade trade = new ParkingTrade();
            trade.orderNo = orderNo;
            trade.tradeStatus = "SUCCESS";
            // An empty project code is sent, tradeStatus is always SUCCESS, and the reply is not
            // read.
            Send("NotifyOrderStatusToParking", "", trade);
        }
    }

    /// <summary>
    /// 停车云平台的应答：success 为1时 data 有数据，否则 errMsg
    /// </summary>
    public class ParkingResponse
    {
        public int success { get; set; }
        public object data { get; set; }
        public string errMsg { get; set; }
    }
}
