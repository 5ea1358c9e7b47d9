/*
 * Speaks the platform side of a binary frame protocol with door locks and controllers, handling
 * each frame as a hex string cut at fixed character offsets. Inbound handlers take the raw bytes
 * and either store the device's request number or, on sign-in, return the stored counters. They
 * update the database through the DAO and LockAPI classes, usually log the exchange, and return a
 * receipt built by MessageEntityToHexStr. Outbound Home* methods build a request for a TFCardID,
 * POST it through DealRequest, log it, parse the reply and store the result, turning every
 * exception into Code -100. CheckUpDateBind links the two directions through a delayed binding
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Configuration;
using ObteLix.Home.Lock.Dao;
using System.Net;
using System.IO;
using System.Data;
using ObteLix.Home.Lock.Entity;
using COSystemLib.Base;
using System.Web;
using ObteLix.Home.Lock.Entity.Enum;
using Newtonsoft.Json;
using HttpRequest = System.Web.HttpRequest;
using Newtonsoft.Json.Linq;
using System.Timers;
using System.Net.NetworkInformation;

namespace SydeBex
{
    /// <summary>
    /// 硬件接口服务
    /// </summary>
    public class Home
    {
        #region 服务端

        /// <summary>
        /// Home declares no fields, so every instance behaves the same and methods depend only on
        /// their arguments, the database and the current HTTP request.
        /// </summary>
        public Home()
        {

        }

        #region 公共方法

        #region 心跳包

        /// <summary>
        /// 控制器心跳包
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] ControllerHeartBeat(byte[] pByte)
        {
            // No step in this handler catches errors. A short or malformed frame makes Substring
            // or Convert.ToInt32 throw, and the exception goes to the caller instead of a receipt
            // being built.
            byte[] result ;
            // ByteToHexStr writes two upper-case hex digits per byte, so every byte offset in the
            // frame is doubled below: byte n starts at character 2n.
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            // Header layout in hex characters: SendDeviceID 0-7, IsEncrypt 8-9, LengthValue 10-17,
            // StartDeviceID 18-25, TargetDeviceID 26-33, ReqVersion 34-35, ReqType 36-37, ReqDate
            // 38-51, TerminalType 52-53, ReqNum 54-57, CommandType 58-59, parameters from 60 (byte
            // 30). An 8-digit id of 80000000 or more parses as a negative int, because
            // Convert.ToInt32 reads 8 hex digits as two's complement.
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            // LengthValue counts the bytes after the length field itself. StartDeviceID through
            // CommandType is 21 bytes and the checksum adds 2, so LengthValue is always the
            // parameter byte count plus 23.
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            // The 7 date bytes are kept as their 14 hex digits, which are the decimal digits
            // yyyyMMddHHmmss, so no number conversion is applied.
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            // The parameters span (LengthValue - 23) * 2 characters. For example, LengthValue 25
            // gives (25 - 23) * 2 = 4 characters, which is two parameter bytes. The 2 checksum
            // bytes that follow are left out of ParametersList. A LengthValue below 23, or one
            // larger than the data received, makes Substring throw.
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            // Reading the first two parameter bytes means any frame with fewer than two parameter
            // bytes throws here.
            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 2), 16);

            ReqNumDao rDao = new ReqNumDao();
            // Stores the request number this controller just used, keyed by StartDeviceID. The
            // sign-in handlers read it back through GetCurrReqNum and report it to the device.
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);

            // The sender's address is taken from the current HTTP request, so this handler needs
            // to run inside an ASP.NET request where HttpContext.Current is set.
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;

            //心跳包服务器端口
            DataTable tb = new DataTable();
            // The port written for heartbeats is read from the system parameter table (ParamTypeID
            // 6501, ParamValueID 1), not taken from the incoming connection.
            string strSQL = @"select ParamValue from System_ParamValue Where ParamTypeID='6501' And ParamValueID='1' 
";
            COSystemLib.DataSource.Query(strSQL, null, tb);
            // Falls back to "80" when the query returns no row and also when the stored value is
            // an empty string. HeartPort therefore always has a value when it reaches CNullToInt.
            string HeartPort = "80";
            if (tb != null && tb.Rows.Count > 0)
            {
                HeartPort = tb.Rows[0]["ParamValue"].ToString();
            }
            if (HeartPort == "")
            {
                HeartPort = "80";
            }

            //更新IP
            ControllerDao cDao = new ControllerDao();
            // This read has to come before UpdateIp. The logging check further down compares these
            // stored values with the new IP and port, which only works while they still hold the
            // previous ones.
            List<ControllerEntity> cEntity = cDao.GetControllerInfo(requestMe.StartDeviceID);

            ReturnCode rcIP = new ReturnCode();
            // Writes the sender's address and the configured port onto the controller record. Its
            // ReturnCode alone decides the receipt's result byte.
            rcIP = cDao.UpdateIp(requestMe.StartDeviceID, requestIP, COSystemLib.Base.PublicFuction.CNullToInt(HeartPort));
            string Result = "01";
            // Only code 100 counts as success here. The lock handlers also accept 1000. Any other
            // code answers "02".
            if (rcIP.Code == 100)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            // Receipts are sent by the platform, so SendDeviceID and StartDeviceID are 0 and
            // TargetDeviceID is the device that started the request.
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 24 = 23 fixed bytes + the one result byte in ParametersList.
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            // The receipt carries the server's local time, in the same 14-digit form the request
            // date uses.
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            // ReqNum and CommandType are copied from the request so the device can match this
            // receipt to what it sent. IsEncrypt, ReqVersion and TerminalType are copied for the
            // same purpose.
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;
            // Serialises the header and parameters and appends the 2-byte checksum; see
            // MessageEntityToHexStr.
            string responseMessage = MessageEntityToHexStr(responseMe);
            ;


            //记录日志
            if (cEntity.Count > 0 && (cEntity[0].IPAddress != requestIP  || cEntity[0].Port != COSystemLib.Base.PublicFuction.CNullToInt( HeartPort)))
            {
                // A row is written only when the controller is known and its stored IP or port
                // differs from this heartbeat's values. Repeated heartbeats from an unchanged
                // address therefore leave no log entry.
                RequestLogEntity pLogEntity = new RequestLogEntity();
                pLogEntity.Title = "控制器[" + requestMe.StartDeviceID.ToString() + "]向平台发心跳包";
                // Terminal-initiated requests are logged with this type. The Home* methods use the
                // server-request type for their rows.
                pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
                pLogEntity.RequestContent = requestMessage;
                pLogEntity.ResponseContent = responseMessage;
                pLogEntity.IP = requestIP;
                // Every log row written in this class uses CreateUserID 1.
                pLogEntity.CreateUserID = 1;

                RequestLogDao pLogDao = new RequestLogDao();
                pLogDao.Add(pLogEntity);
            }


            // Turns the hex frame back into raw bytes, the form the caller sends back to the
            // device.
            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 控制器启动签到
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] ControllerSign(byte[] pByte)
        {
            // Parses the same header as ControllerHeartBeat but stores no request number. It
            // returns the stored counters so the controller can continue its numbering from them.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            // Same parameter rule as the heartbeat: (LengthValue - 23) * 2 hex characters starting
            // at character 60.
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 2), 16);

            ReqNumDao rDao = new ReqNumDao();
            // Returns this controller's last stored number and, under key 0, the platform's own
            // counter; 0 is also the id the platform writes as StartDeviceID. Nothing is inserted,
            // so a sign-in leaves both counters unchanged.
            int ReqNumLocal = rDao.GetCurrReqNum(requestMe.StartDeviceID);
            int ReqNumRemote = rDao.GetCurrReqNum(0);

            // A sign-in always answers "01", because nothing in this handler can report failure.
            string Result = "01";

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 28 = 23 + 5 parameter bytes: one result byte and two 2-byte request numbers.
            responseMe.LengthValue = 28;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;
            // TenToHexStr(n, 4) pads to 4 hex digits, so 7 becomes "0007". A counter above 0xFFFF
            // yields more digits, which would make the frame longer than LengthValue states.
            responseMe.ParametersList += TenToHexStr(ReqNumLocal, 4);
            responseMe.ParametersList += TenToHexStr(ReqNumRemote, 4);

            string responseMessage = MessageEntityToHexStr(responseMe);
            // Every sign-in is logged. The heartbeat logs only when the stored address changes.
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            pLogEntity.Title = "控制器[" + requestMe.StartDeviceID.ToString() + "]向平台发终端签到";
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            // The log is written after the receipt is built, so the request hex and the response
            // hex end up in one row.
            pLogDao.Add(pLogEntity);


            // Raw bytes for the response body, as in the other handlers.
            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 锁设备心跳包
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockHeartBeat(byte[] pByte)
        {
            // Lock heartbeat: stores the request number and always answers "01". Unlike
            // ControllerHeartBeat, it updates no address and writes no log row.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            // These two reads still require at least two parameter bytes, or the handler throws.
            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 2), 16);

            ReqNumDao rDao = new ReqNumDao();
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            // Fixed success byte: no step in this handler can change the answer.
            responseMe.ParametersList = "01";

            string responseMessage = MessageEntityToHexStr(responseMe);


            // A lock heartbeat leaves only its request number in the database.
            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 锁设备启动签到
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockSign(byte[] pByte)
        {
            // Same flow as ControllerSign, but for locks. The log title additionally tells apart a
            // lock that signs in by itself from one whose frame a controller relayed.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 2), 16);

            ReqNumDao rDao = new ReqNumDao();
            // Same two counters as ControllerSign: this lock's last stored number and the
            // platform's under key 0.
            int ReqNumLocal = rDao.GetCurrReqNum(requestMe.StartDeviceID);
            int ReqNumRemote = rDao.GetCurrReqNum(0);

            string Result = "01";

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 28 = 23 + result byte + two 2-byte counters.
            responseMe.LengthValue = 28;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;
            responseMe.ParametersList += TenToHexStr(ReqNumLocal, 4);
            responseMe.ParametersList += TenToHexStr(ReqNumRemote, 4);

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            // A lock that sends its own frame has SendDeviceID equal to StartDeviceID, and the
            // title calls that GPRS. Otherwise SendDeviceID is the controller that forwarded the
            // frame.
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送终端签到";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送终端签到";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        #endregion

        #region 锁设备请求指令

        /// <summary>
        /// 锁设备状态报告
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockStatusReport(byte[] pByte)
        {
            // Records a lock status change. It stores the two status bytes, queues a push record
            // that carries the lock's name, and answers with the outcome of the push.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 2), 16);
            // Parameter bytes 2 and 3 are expanded into 8-character bit strings, e.g. "05" becomes
            // "00000101". This is the form UpdateLockStatus and the push text take.
            string DKStatusBefore = HexStrToByteStr(requestMe.ParametersList.Substring(4, 2), 8);
            string DKStatusAfter = HexStrToByteStr(requestMe.ParametersList.Substring(6, 2), 8);

            ReqNumDao rDao = new ReqNumDao();
            // The request number is stored before the status update, so it is kept even if a later
            // step fails or throws.
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);

            ReturnCode rc = new ReturnCode();
            LockAPI api = new LockAPI();
            // The after string is passed before the before string; keep that argument order when
            // editing. rc is overwritten by the push call below, so this result never reaches the
            // receipt.
            rc = api.UpdateLockStatus(requestMe.StartDeviceID, DKStatusAfter, DKStatusBefore, 1, 1);

            LockDao dao = new LockDao();
            // The name only fills the push text. An unknown lock leaves it empty instead of
            // stopping the handler.
            List<LockEntity> lEntity = dao.GetLockInfo((long)requestMe.StartDeviceID);
            string LockName = "";
            if (lEntity.Count > 0)
            {
                LockName = lEntity[0].LockName;
            }
            // This handler pushes with ContentType 1, DoorLockDigitalStatusReport with 2, and
            // DoorLockOpenUserReport with 3 or 4, so pushes from different reports carry different
            // values.
            int ContentType = 1;
            int AlarmInfoType = 1;
            string GPRSFlag = "";
            // GPRSFlag is "(GPRS)" only for frames the lock sent itself, and empty when a
            // controller relayed the frame.
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                GPRSFlag = "(GPRS)";
            }
            //锁开关状态推送
            rc = api.InsertLockStatusPush((long)requestMe.StartDeviceID, ContentType, AlarmInfoType,
                                 "{ContentType:\"" + ContentType + "\",LockName:\"" + LockName + "\",TFCardID:\"" + requestMe.StartDeviceID + "\",DoorLockStatus:\"" + DKStatusAfter + "\",DoorLockValidStatus:\"" + DKStatusBefore + "\",GPRSFlag:\"" + GPRSFlag + "\"}", 1);

            // The push text above is JSON-style, with unquoted keys and quoted values joined by
            // concatenation; DKStatusAfter goes out as DoorLockStatus and DKStatusBefore as
            // DoorLockValidStatus. Codes 1000 and 100 both mean success.
            string Result = "01";
            if (rc.Code == 1000 || rc.Code == 100)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 24 = 23 + one result byte.
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            // The same SendDeviceID test picks between the direct and the relayed log title.
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送门锁状态报告";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送门锁状态报告";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 锁设备数字量报告
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockDigitalStatusReport(byte[] pByte)
        {
            // Handles a digital-input report. It looks up the alarm definition for the reported
            // input, writes an alarm history row, and queues an alarm push when the input value is
            // 1.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 2), 16);
            // Parameter bytes: 0 Status, 1 fCount (used as the alarm info type), 2 YJType (stored
            // as InfoLevel), 3 DLValue (stored as InfoStatus).
            int YJType = Convert.ToInt32(requestMe.ParametersList.Substring(4, 2), 16);
            int DLValue = Convert.ToInt32(requestMe.ParametersList.Substring(6, 2), 16);

            ReqNumDao rDao = new ReqNumDao();
            // Stored first, so the number is kept whatever happens to the alarm steps.
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);

            string Result = "01";

            AlarmInfoDao alarmInfoDao = new AlarmInfoDao();
            // The definition is looked up by fCount. With no match, the receipt is "02" and no
            // history or push is written.
            List<AlarmInfoEntity> alList = alarmInfoDao.GetAlarmInfo(fCount);

            int isAlarm = 0;
            string AlarmInfoName = "";

            //门锁告警
            if (alList.Count > 0)
            {
                // DLValue 1 selects the definition's InfoStatus1Name; any other value selects
                // InfoStatus0Name.
                isAlarm = alList[0].IsAlarm;
                if (DLValue == 1)
                {
                    AlarmInfoName = alList[0].InfoStatus1Name;
                }
                else
                {
                    AlarmInfoName = alList[0].InfoStatus0Name;
                }

                //生成告警时间
                string CreateDate = requestMe.ReqDate.Substring(0, 4) + "-" + requestMe.ReqDate.Substring(4, 2) + "-" + requestMe.ReqDate.Substring(6, 2) +
                    " " + requestMe.ReqDate.Substring(8, 2) + ":" + requestMe.ReqDate.Substring(10, 2) + ":" + requestMe.ReqDate.Substring(12, 2);
                //记录告警历史
                AlarmHistoryEntity pHistoryEntity = new AlarmHistoryEntity();
                // CreateDate, built just above, turns the request's 14 digits into "yyyy-MM-dd
                // HH:mm:ss" by inserting separators. The history row therefore uses the device's
                // clock, not the server's.
                pHistoryEntity.TFCardID = requestMe.StartDeviceID;
                pHistoryEntity.InfoType = fCount;
                pHistoryEntity.InfoLevel = YJType;
                pHistoryEntity.InfoStatus = DLValue;
                // IsAlarm is copied from the alarm definition, not derived from DLValue.
                pHistoryEntity.IsAlarm = isAlarm;
                pHistoryEntity.CreateDate = CreateDate;
                pHistoryEntity.CreateUserID = 1;
                int IsGPRS = 0;
                string GPRSFlag = "";
                // IsGPRS is 1 and GPRSFlag is "(GPRS)" only when the lock sent the frame itself.
                if (requestMe.StartDeviceID == requestMe.SendDeviceID)
                {
                    GPRSFlag = "(GPRS)";
                    IsGPRS = 1;
                }
                pHistoryEntity.IsGPRS = IsGPRS;

                // History is written for every matched report, whatever DLValue is; only the push
                // below depends on DLValue.
                alarmInfoDao.AddAlarmHistory(pHistoryEntity);

                LockDao dao = new LockDao();
                List<LockEntity> lEntity = dao.GetLockInfo((long)requestMe.StartDeviceID);
                string LockName = "";
                if (lEntity.Count > 0)
                {
                    LockName = lEntity[0].LockName;
                }
                if (DLValue == 1)   //告警
                {
                    // Only DLValue 1 reaches this block. Any other value keeps Result at "01" once
                    // the history row is written.
                    ReturnCode rcTmp = new ReturnCode();
                    LockAPI api = new LockAPI();
                    // Pushes with ContentType 2 and the fCount as alarm type. The text's keys are
                    // spelled AlermDate and AlermContent, and renaming them changes what is
                    // pushed.
                    int ContentType = 2;
                    int AlarmInfoType = fCount;

                    //锁开关状态推送
                    rcTmp = api.InsertLockStatusPush((long)requestMe.StartDeviceID, ContentType, AlarmInfoType,
                                         "{ContentType:\"" + ContentType + "\",LockName:\"" + LockName + "\",TFCardID:\"" + requestMe.StartDeviceID +
                                         "\",AlermDate:\"" + CreateDate + "\",AlermContent:\"" + AlarmInfoName + "\",GPRSFlag:\"" + GPRSFlag + "\"}", 1);

                    // Codes 1000 and 100 count as success.
                    if (rcTmp.Code == 1000 || rcTmp.Code == 100)
                    {
                        Result = "01";
                    }
                    else
                    {
                        Result = "02";
                    }
                }
            }
            else
            {
                // An input with no alarm definition is answered as failure.
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 24 = 23 + one result byte.
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送数字状态报告";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送数字状态报告";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 锁设备模拟量报告
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockAnalogReport(byte[] pByte)
        {
            // Stores an analog reading through HomeAddAnalogHistory and answers with that call's
            // outcome.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 2), 16);
            // YCLength is the value's width in bytes, so the value spans 2 * YCLength characters
            // from character 8. For example, YCLength 2 with "01F4" reads 500.
            int YCType = Convert.ToInt32(requestMe.ParametersList.Substring(4, 2), 16);
            int YCLength = Convert.ToInt32(requestMe.ParametersList.Substring(6, 2), 16);
            // The integer is widened to double without scaling. Convert.ToInt32 reads 8 hex digits
            // as two's complement, so "FFFFFFFF" gives -1, and it throws OverflowException for
            // more than 8 digits, meaning any YCLength above 4.
            double YCValue = Convert.ToInt32(requestMe.ParametersList.Substring(8, 2 * YCLength), 16);

            ReqNumDao rDao = new ReqNumDao();
            // Stored before the history call, so the number is kept even if that call fails.
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);

            string Result = "01";

            ReturnCode rc = new ReturnCode();
            LockAPI api = new LockAPI();
            // fCount (parameter byte 1) and YCType (byte 2) are passed through as read; they are
            // not checked here.
            rc = api.HomeAddAnalogHistory(requestMe.StartDeviceID, fCount, YCType, YCValue, 1);
            if (rc.Code == 1000 || rc.Code == 100)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 24 = 23 + one result byte.
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送模拟量报告";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送模拟量报告";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 锁设备报告本地用户
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockLocalUserReport(byte[] pByte)
        {
            // Records a lock-local user reported by the lock, through LockAPI.AddLocalUser, and
            // answers with that call's outcome.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            // Layout: byte 0 Status, bytes 1-2 LockLocalUserID, byte 3 MemberID, byte 4
            // PermissionID, byte 5 UserStatus, bytes 6-12 the end date as 14 digits, byte 13
            // DynamicKeyType, then the key text.
            int LockLocalUserID = Convert.ToInt32(requestMe.ParametersList.Substring(2, 4), 16);
            int MemberID = Convert.ToInt32(requestMe.ParametersList.Substring(6, 2), 16);
            int PermissionID = Convert.ToInt32(requestMe.ParametersList.Substring(8, 2), 16);
            int UserStatus = Convert.ToInt32(requestMe.ParametersList.Substring(10, 2), 16);

            string tmp = requestMe.ParametersList.Substring(12, 14);
            // Only separators are inserted into the 14 digits; the digits pass through unchanged,
            // giving "yyyy-MM-dd HH:mm:ss".
            string ValidEndDate = tmp.Substring(0, 4) + "-" + tmp.Substring(4, 2) + "-" + tmp.Substring(6, 2) + " " +
                tmp.Substring(8, 2) + ":" + tmp.Substring(10, 2) + ":" + tmp.Substring(12, 2);
            // DynamicKeyType also serves as the key length in bytes. For example, 3 reads 6
            // characters from character 28 and "313233" becomes "123". A zero leaves the key empty
            // and reads nothing past the type byte.
            int DynamicKeyType = Convert.ToInt32(requestMe.ParametersList.Substring(26, 2), 16);
            string DynamicKeyValue = "";
            if (DynamicKeyType > 0)
            {
                DynamicKeyValue = HexStrToASCIIStr(requestMe.ParametersList.Substring(28, DynamicKeyType * 2));
            }

            ReqNumDao rDao = new ReqNumDao();
            // The number is stored before the user is added, so it is kept even when AddLocalUser
            // fails.
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);


            ReturnCode rc = new ReturnCode();
            LockAPI api = new LockAPI();
            // Its ReturnCode alone decides the receipt byte; 1000 and 100 both mean success.
            rc = api.AddLocalUser(requestMe.StartDeviceID, LockLocalUserID, MemberID, PermissionID, UserStatus, ValidEndDate, DynamicKeyType, DynamicKeyValue, 1);

            LockDao dao = new LockDao();
            List<LockEntity> lEntity = dao.GetLockInfo((long)requestMe.StartDeviceID);

            string LockName = "";
            if (lEntity.Count > 0)
            {
                LockName = lEntity[0].LockName;
            }
            string Result = "01";
            if (rc.Code == 1000 || rc.Code == 100)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 24 = 23 + one result byte.
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送锁用户报告";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送锁用户报告";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 新增锁本地用户
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockAddLocalUserReport(byte[] pByte)
        {
            // Parses the same layout as DoorLockLocalUserReport and calls the same AddLocalUser;
            // only the log title differs. A change to the layout has to be made in both handlers.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            int LockLocalUserID = Convert.ToInt32(requestMe.ParametersList.Substring(2, 4), 16);
            int MemberID = Convert.ToInt32(requestMe.ParametersList.Substring(6, 2), 16);
            int PermissionID = Convert.ToInt32(requestMe.ParametersList.Substring(8, 2), 16);
            int UserStatus = Convert.ToInt32(requestMe.ParametersList.Substring(10, 2), 16);

            string tmp = requestMe.ParametersList.Substring(12, 14);
            string ValidEndDate = tmp.Substring(0, 4) + "-" + tmp.Substring(4, 2) + "-" + tmp.Substring(6, 2) + " " +
                tmp.Substring(8, 2) + ":" + tmp.Substring(10, 2) + ":" + tmp.Substring(12, 2);
            // As in the user report, DynamicKeyType gives the key length in bytes, and the key
            // starts at character 28.
            int DynamicKeyType = Convert.ToInt32(requestMe.ParametersList.Substring(26, 2), 16);
            string DynamicKeyValue = "";
            if (DynamicKeyType > 0)
            {
                DynamicKeyValue = HexStrToASCIIStr(requestMe.ParametersList.Substring(28, DynamicKeyType * 2));
            }

            ReqNumDao rDao = new ReqNumDao();
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);


            ReturnCode rc = new ReturnCode();
            LockAPI api = new LockAPI();
            // Same call as the user report, so a reported user and an added user take one storage
            // path.
            rc = api.AddLocalUser(requestMe.StartDeviceID, LockLocalUserID, MemberID, PermissionID, UserStatus, ValidEndDate, DynamicKeyType, DynamicKeyValue, 1);

            LockDao dao = new LockDao();
            List<LockEntity> lEntity = dao.GetLockInfo((long)requestMe.StartDeviceID);

            string LockName = "";
            if (lEntity.Count > 0)
            {
                LockName = lEntity[0].LockName;
            }
            string Result = "01";
            if (rc.Code == 1000 || rc.Code == 100)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送新增用户报告";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送新增用户报告";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 删除锁本地用户
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockDeleteLocalUserReport(byte[] pByte)
        {
            // Removes a lock-local user through LockAPI.DeleteLocalUser and answers with that
            // call's outcome.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            // This layout differs from the add report: byte 0 Status, bytes 1-2 LockLocalUserID,
            // byte 3 MemberID, byte 4 UserStatus, and no date or key follows.
            int LockLocalUserID = Convert.ToInt32(requestMe.ParametersList.Substring(2, 4), 16);
            int MemberID = Convert.ToInt32(requestMe.ParametersList.Substring(6, 2), 16);
            int UserStatus = Convert.ToInt32(requestMe.ParametersList.Substring(8, 2), 16);

            ReqNumDao rDao = new ReqNumDao();
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);


            ReturnCode rc = new ReturnCode();
            LockAPI api = new LockAPI();
            // Identifies the user by lock, local user id and member id.
            rc = api.DeleteLocalUser(requestMe.StartDeviceID, LockLocalUserID, MemberID, 1);

            LockDao dao = new LockDao();
            List<LockEntity> lEntity = dao.GetLockInfo((long)requestMe.StartDeviceID);

            string LockName = "";
            if (lEntity.Count > 0)
            {
                LockName = lEntity[0].LockName;
            }
            string Result = "01";
            if (rc.Code == 1000 || rc.Code == 100)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送删除用户报告";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送删除用户报告";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        /// <summary>
        /// 锁设备报告开锁用户请求
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] DoorLockOpenUserReport(byte[] pByte)
        {
            // Records an open event or open request, queues a push that describes it with names
            // looked up for the lock, member and open type, and answers with the push's outcome.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            // Here MemberID comes first and is 2 bytes, followed by the 2-byte LockLocalUserID.
            // The user reports use the opposite order with a 1-byte MemberID, so their offsets are
            // not interchangeable.
            int MemberID = Convert.ToInt32(requestMe.ParametersList.Substring(2, 4), 16);
            int LockLocalUserID = Convert.ToInt32(requestMe.ParametersList.Substring(6, 4), 16);
            int OpenType = Convert.ToInt32(requestMe.ParametersList.Substring(10, 2), 16);

            // Bytes 6-12 hold the open time as 14 digits, turned into "yyyy-MM-dd HH:mm:ss" by
            // inserting separators.
            string tmp = requestMe.ParametersList.Substring(12, 14);
            string OpenTime = tmp.Substring(0, 4) + "-" + tmp.Substring(4, 2) + "-" + tmp.Substring(6, 2) + " " +
                tmp.Substring(8, 2) + ":" + tmp.Substring(10, 2) + ":" + tmp.Substring(12, 2);
            // Bytes 13-16 are four status bytes, each expanded to an 8-character bit string:
            // valid, before, change, after.
            string DoorLockValidStatus = HexStrToByteStr(requestMe.ParametersList.Substring(26, 2), 8);
            string DoorLockStatusBefore = HexStrToByteStr(requestMe.ParametersList.Substring(28, 2), 8);
            string DoorLockStatusChange = HexStrToByteStr(requestMe.ParametersList.Substring(30, 2), 8);
            string DoorLockStatusAfter = HexStrToByteStr(requestMe.ParametersList.Substring(32, 2), 8);

            ReqNumDao rDao = new ReqNumDao();
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);


            ReturnCode rc = new ReturnCode();
            LockAPI api = new LockAPI();
            // The same SendDeviceID == StartDeviceID test as the other handlers sets both the
            // stored flag and the text marker.
            int isGPRS = 0;
            string GPRSFlag = "";
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                GPRSFlag = "(GPRS)";
                isGPRS = 1;
            }
            // rc is overwritten by the push call below, so only the push result decides the
            // receipt.
            rc = api.AddLockOpenUser(requestMe.StartDeviceID, MemberID, LockLocalUserID, OpenType, OpenTime, DoorLockValidStatus,
                    DoorLockStatusBefore, DoorLockStatusChange, DoorLockStatusAfter, isGPRS, 1);

            LockDao dao = new LockDao();
            List<LockEntity> lEntity = dao.GetLockInfo((long)requestMe.StartDeviceID);

            string LockName = "";
            if (lEntity.Count > 0)
            {
                LockName = lEntity[0].LockName;
            }
            // The member name and the open type name are used only in the push text.
            string MemberName = api.GetMemberName(MemberID);

            string OpenTypeName = api.GetLockOpenTypeName(OpenType.ToString());

            // OpenType 0 switches the push's ContentType argument to 4, while the pushed text
            // itself always contains ContentType "3".
            int ContentType = 3;
            int AlarmInfoType = 1;
            if (OpenType == 0)  //开锁请求
            {
                ContentType = 4;
            }
            // Builds a readable description of the action from the open type and three of the
            // status bit strings, for the push text.
            string DoorLockActionContent = api.GetHomeDoorLockActionContent(OpenType, DoorLockStatusBefore, DoorLockStatusChange, DoorLockStatusAfter);
            //锁开关状态推送
            rc = api.InsertLockStatusPush((long)requestMe.StartDeviceID, ContentType, AlarmInfoType,
                                 "{ContentType:\"3\",LockName:\"" + LockName + "\",TFCardID:\"" + requestMe.StartDeviceID + "\",MemberID:\"" + MemberID +
                                 "\",MemberName:\"" + MemberName + "\",LockLocalUserID:\"" + LockLocalUserID + "\",LockOpenType:\"" + OpenType + "\",LockOpenTypeName:\"" + OpenTypeName +
                                 "\",OpenTime:\"" + OpenTime + "\",DoorLockValidStatus:\"" + DoorLockValidStatus + "\",DoorLockStatusBefore:\"" + DoorLockStatusBefore +
                                 "\",DoorLockStatusChange:\"" + DoorLockStatusChange + "\",DoorLockStatusAfter:\"" + DoorLockStatusAfter + "\",GPRSFlag:\"" + GPRSFlag + "\",DoorLockActionContent:\"" + DoorLockActionContent + "\"}", 1);

            // Codes 1000 and 100 are success.
            string Result = "01";
            if (rc.Code == 1000 || rc.Code == 100)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            responseMe.LengthValue = 24;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            if (requestMe.StartDeviceID == requestMe.SendDeviceID)
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过GPRS向平台发送最近开锁用户报告";
            }
            else
            {
                pLogEntity.Title = "锁设备[" + requestMe.StartDeviceID.ToString() + "]通过控制器[" + requestMe.SendDeviceID.ToString() + "]向平台发送最近开锁用户报告";
            }
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            return result;
        }

        #endregion

        #region 平台主动请求指令

        /// <summary>
        /// 平台请求锁设备型号信息
        /// </summary>
        /// <param name="TFCardID"></param>
        /// <returns></returns>
        public ReturnCode HomeUpDateLockType(long TFCardID)
        {
            // Asks a lock for its model string and stores it via LockAPI.UpdateLockType. Any
            // exception, as well as an unreachable device or a refusal, comes back as Code -100
            // with a message.
            ReturnCode rReCode = new ReturnCode();
            // A zero TFCardID is refused before any request number is drawn or anything is sent.
            if (TFCardID == 0)
            {
                rReCode.Code = -100;
                rReCode.Summary = "锁设备的TFCardID不能为0";
                return rReCode;
            }
            // Home holds no state, so this second instance serves only to call the hex helpers.
            Home home = new Home();
            try
            {
                ReqNumDao rDao = new ReqNumDao();
                //请求编号
                int ReqNumLocal = rDao.GetNextReqNum(0);

                //拼接报文
                MessageEntity requestMe = new MessageEntity();
                requestMe.SendDeviceID = 0;
                requestMe.IsEncrypt = 0;
                // 25 = 23 + the two parameter bytes "80" and "01".
                requestMe.LengthValue = 25;
                requestMe.StartDeviceID = 0;
                // The (int) cast keeps the low 32 bits of TFCardID to fit the 4-byte
                // TargetDeviceID field.
                requestMe.TargetDeviceID = (int)TFCardID;
                requestMe.ReqVersion = 1;
                // ReqType 1 is used for platform requests; the receipts in this file use 2.
                requestMe.ReqType = 1;
                requestMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                requestMe.TerminalType = (int)TerminalType.TerminalDoorLock;
                requestMe.ReqNum = ReqNumLocal;
                requestMe.CommandType = (int)CommonCommecdType.CommonStatusQuery;
                // The reply's parameters are read below as a status byte, a length byte and the
                // model text.
                requestMe.ParametersList = "80";
                requestMe.ParametersList += "01";

                string requestMessage = home.MessageEntityToHexStr(requestMe);
                byte[] requestBytes = home.HexStrToByte(requestMessage);

                //地址
                LockDao lDao = new LockDao();
                // The URL comes from the lock's record. An empty result ends the call before
                // anything is sent.
                string URL = lDao.GetURLbyLockTFCardID(TFCardID);
                if (String.IsNullOrEmpty(URL))
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的控制器的IP地址为空";
                    return rReCode;
                }

                // DealRequest returns Code 100 with the reply hex in Summary, or Code 0 with an
                // error text in Summary.
                ReturnCode rCode = home.DealRequest(requestBytes, URL);
                string responseMessage = rCode.Summary;
                responseMessage = responseMessage.Replace("-", "");


                RequestLogEntity pLogEntity = new RequestLogEntity();
                pLogEntity.Title = "查询锁终端型号操作，锁TFCardID[" + TFCardID.ToString() + "]";
                pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeServerRequest;
                pLogEntity.RequestContent = requestMessage;
                // The log row is written before the send result is checked, so failed sends are
                // logged too, with the URL appended to the response text.
                pLogEntity.ResponseContent = responseMessage + (rCode.Code == 100 ? "" : URL);
                pLogEntity.CreateUserID = 1;

                RequestLogDao pLogDao = new RequestLogDao();
                pLogDao.Add(pLogEntity);

                // An unreachable device ends the call here. The frame below is parsed only after
                // Code 100.
                if (rCode.Code != 100)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "向锁设备发送请求失败，请求URL：" + URL;
                    return rReCode;
                }

                //解析报文
                MessageEntity responseMe = new MessageEntity();
                // The reply is parsed at the same offsets as inbound frames. DealRequest reads at
                // most 500 bytes, so a reply cut short makes these Substring calls throw into the
                // catch block.
                responseMe.SendDeviceID = Convert.ToInt32(responseMessage.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseMessage.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseMessage.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseMessage.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseMessage.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseMessage.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseMessage.Substring(36, 2), 16);
                responseMe.ReqDate = responseMessage.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseMessage.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseMessage.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseMessage.Substring(58, 2), 16);
                responseMe.ParametersList = responseMessage.Substring(60, (responseMe.LengthValue - 23) * 2);

                // Status 0 and 1 count as success; higher values are turned into text by
                // GetErrInfo.
                int Status = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (Status > 1)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = home.GetErrInfo(Status);
                    return rReCode;
                }
                // Byte 1 is the model string's length in bytes. For example, 3 reads 6 characters
                // from character 4, and each pair becomes one character.
                int LockTypeLength = Convert.ToInt32(responseMe.ParametersList.Substring(2, 2), 16);
                string LockType = home.HexStrToASCIIStr(responseMe.ParametersList.Substring(4, 2 * LockTypeLength));


                LockAPI api = new LockAPI();

                // LockAPI's result is returned to the caller as it comes.
                rReCode = api.UpdateLockType(TFCardID, LockType);
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing, Base64, HTTP or the DAO and LockAPI calls,
                // is reported as -100 with its message.
                rReCode.Code = -100;
                rReCode.Summary = ex.Message;
            }
            return rReCode;
        }

        /// <summary>
        /// 平台请求控制器型号信息
        /// </summary>
        /// <param name="TFCardID"></param>
        /// <returns></returns>
        public ReturnCode HomeUpDateControllerType(long TFCardID)
        {
            // Same exchange as HomeUpDateLockType, sent to a controller. The terminal type and the
            // URL lookup use the controller's record, and the model goes to UpdateControllerType.
            ReturnCode rReCode = new ReturnCode();
            if (TFCardID == 0)
            {
                rReCode.Code = -100;
                rReCode.Summary = "控制器TFCardID不能为0";
                return rReCode;
            }
            Home home = new Home();
            try
            {
                ReqNumDao rDao = new ReqNumDao();
                //请求编号
                int ReqNumLocal = rDao.GetNextReqNum(0);

                //拼接报文
                MessageEntity requestMe = new MessageEntity();
                requestMe.SendDeviceID = 0;
                requestMe.IsEncrypt = 0;
                requestMe.LengthValue = 25;
                requestMe.StartDeviceID = 0;
                requestMe.TargetDeviceID = (int)TFCardID;
                requestMe.ReqVersion = 1;
                requestMe.ReqType = 1;
                requestMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                // Uses the controller terminal type where the lock query uses the door-lock type.
                requestMe.TerminalType = (int)TerminalType.TerminalController;
                requestMe.ReqNum = ReqNumLocal;
                requestMe.CommandType = (int)CommonCommecdType.CommonStatusQuery;
                requestMe.ParametersList = "80";
                requestMe.ParametersList += "01";

                string requestMessage = home.MessageEntityToHexStr(requestMe);
                byte[] requestBytes = home.HexStrToByte(requestMessage);

                //地址
                LockDao lDao = new LockDao();
                // The URL is resolved from the controller's own TFCardID, not from a lock's.
                string URL = lDao.GetURLbyControllerTFCardID(TFCardID);
                if (String.IsNullOrEmpty(URL))
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的控制器的IP地址为空";
                    return rReCode;
                }

                ReturnCode rCode = home.DealRequest(requestBytes, URL);
                string responseMessage = rCode.Summary;
                responseMessage = responseMessage.Replace("-", "");


                RequestLogEntity pLogEntity = new RequestLogEntity();
                pLogEntity.Title = "查询控制器型号操作，控制器TFCardID[" + TFCardID.ToString() + "]";
                pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeServerRequest;
                pLogEntity.RequestContent = requestMessage;
                pLogEntity.ResponseContent = responseMessage + (rCode.Code == 100 ? "" : URL);
                pLogEntity.CreateUserID = 1;

                RequestLogDao pLogDao = new RequestLogDao();
                pLogDao.Add(pLogEntity);

                if (rCode.Code != 100)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "向控制器发送请求失败，请求URL：" + URL;
                    return rReCode;
                }

                //解析报文
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseMessage.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseMessage.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseMessage.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseMessage.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseMessage.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseMessage.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseMessage.Substring(36, 2), 16);
                responseMe.ReqDate = responseMessage.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseMessage.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseMessage.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseMessage.Substring(58, 2), 16);
                responseMe.ParametersList = responseMessage.Substring(60, (responseMe.LengthValue - 23) * 2);

                int Status = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (Status > 1)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = home.GetErrInfo(Status);
                    return rReCode;
                }
                // Same length-prefixed model field as the lock reply: byte 1 is the length,
                // followed by that many bytes of text.
                int ControllerTypeLength = Convert.ToInt32(responseMe.ParametersList.Substring(2, 2), 16);
                string ControllerType = home.HexStrToASCIIStr(responseMe.ParametersList.Substring(4, 2 * ControllerTypeLength));


                LockAPI api = new LockAPI();

                rReCode = api.UpdateControllerType(TFCardID, ControllerType);
            }
            catch (Exception ex)
            {
                rReCode.Code = -100;
                rReCode.Summary = ex.Message;
            }
            return rReCode;
        }

        /// <summary>
        /// 平台请求控制器绑定锁设备
        /// </summary>
        /// <param name="TFCardID"></param>
        /// <returns></returns>
        public ReturnCode HomeControllerBindLock(long TFCardID)
        {
            // Tells the controller holding this lock to add a binding for it, sending the lock's
            // Zigbee id, TFCardID, public key and bind number. Once the controller accepts, the
            // lock is marked bound with UpdateLockBindInfo(TFCardID, 1).
            ReturnCode rReCode = new ReturnCode();
            if (TFCardID == 0)
            {
                rReCode.Code = -100;
                rReCode.Summary = "锁设备TFCardID不能为0";
                return rReCode;
            }
            Home home = new Home();
            try
            {
                LockAPI api = new LockAPI();
                long ControllerTFCardID = 0;
                int ZigbeeID = 0;
                string TFCardPublicKey = "";
                int BindNo = 0;
                DataTable tb = new DataTable();
                // A row with more than one column is required. A null table, an empty one or a
                // single-column one are all treated as an unknown lock.
                tb = api.HomeQueryLockInfoForBind(TFCardID);
                if (tb != null && tb.Rows.Count > 0 && tb.Columns.Count > 1)
                {
                    ControllerTFCardID = PublicFuction.CNullToInt64(tb.Rows[0]["ControllerTFCardID"].ToString());
                    ZigbeeID = PublicFuction.CNullToInt(tb.Rows[0]["ZigbeeID"].ToString());
                    TFCardPublicKey = tb.Rows[0]["TFCardPublicKey"].ToString();
                    BindNo = PublicFuction.CNullToInt(tb.Rows[0]["BindNo"].ToString());
                }
                else
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的锁设备不存在";
                    return rReCode;
                }

                // The stored key is Base64 text; invalid text throws FormatException into the
                // catch block. The decoded byte count feeds both the key-length field and
                // LengthValue.
                byte[] pKeyByte = System.Convert.FromBase64String(TFCardPublicKey);
                int tfKeyLength = pKeyByte.Length;

                ReqNumDao rDao = new ReqNumDao();

                //请求编号
                int ReqNumLocal = rDao.GetNextReqNum(0);


                //拼接报文
                MessageEntity requestMe = new MessageEntity();
                requestMe.SendDeviceID = 0;
                requestMe.IsEncrypt = 0;
                // 35 = 23 + 12 fixed parameter bytes (command, type, 2-byte Zigbee id, 4-byte
                // TFCardID, 2-byte key length, 2-byte bind number), plus the key bytes. A 64-byte
                // key gives 99.
                requestMe.LengthValue = 35 + tfKeyLength;
                requestMe.StartDeviceID = 0;
                // The request is addressed to the controller found in the lookup above, not to the
                // lock.
                requestMe.TargetDeviceID = (int)ControllerTFCardID;
                requestMe.ReqVersion = 1;
                requestMe.ReqType = 1;
                requestMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                requestMe.TerminalType = (int)TerminalType.TerminalController;
                requestMe.ReqNum = ReqNumLocal;
                requestMe.CommandType = (int)CommonCommecdType.CommonBind;
                requestMe.ParametersList = "02";   //新增绑定终端
                // The same "60" byte follows the command byte in the unbind requests as well.
                requestMe.ParametersList += "60";
                // Field widths: ZigbeeID 4 hex digits, TFCardID 8, key length 4, key as raw bytes,
                // BindNo 4. For example, ZigbeeID 5 becomes "0005".
                requestMe.ParametersList += home.TenToHexStr(ZigbeeID, 4);
                requestMe.ParametersList += home.TenToHexStr((int)TFCardID, 8);
                requestMe.ParametersList += home.TenToHexStr(tfKeyLength, 4);
                // The key is written in upper-case hex while TenToHexStr writes lower case.
                // HexStrToByte parses both, so the mix survives the conversion below.
                requestMe.ParametersList += home.ByteToHexStr(pKeyByte);
                requestMe.ParametersList += home.TenToHexStr(BindNo, 4);

                string requestMessage = home.MessageEntityToHexStr(requestMe);
                byte[] requestBytes = home.HexStrToByte(requestMessage);

                //地址
                LockDao lDao = new LockDao();
                // Sent to the URL resolved from the lock's TFCardID, while TargetDeviceID names
                // the controller.
                string URL = lDao.GetURLbyLockTFCardID(TFCardID);
                if (String.IsNullOrEmpty(URL))
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的控制器的IP地址为空";
                    return rReCode;
                }

                ReturnCode rCode = home.DealRequest(requestBytes, URL);
                string responseMessage = rCode.Summary;
                responseMessage = responseMessage.Replace("-", "");


                RequestLogEntity pLogEntity = new RequestLogEntity();
                pLogEntity.Title = "新增或更新绑定终端操作，锁设备TFCardID[" + TFCardID.ToString() + "]";
                pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeServerRequest;
                pLogEntity.RequestContent = requestMessage;
                pLogEntity.ResponseContent = responseMessage + (rCode.Code == 100 ? "" : URL);
                pLogEntity.CreateUserID = 1;

                RequestLogDao pLogDao = new RequestLogDao();
                pLogDao.Add(pLogEntity);

                if (rCode.Code != 100)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "向控制器发送请求失败，请求URL：" + URL;
                    return rReCode;
                }

                //解析报文
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseMessage.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseMessage.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseMessage.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseMessage.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseMessage.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseMessage.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseMessage.Substring(36, 2), 16);
                responseMe.ReqDate = responseMessage.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseMessage.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseMessage.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseMessage.Substring(58, 2), 16);
                responseMe.ParametersList = responseMessage.Substring(60, (responseMe.LengthValue - 23) * 2);

                // A result above 1 means the controller refused, and GetErrInfo supplies the text.
                int TResult = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (TResult > 1)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = home.GetErrInfo(TResult);
                    return rReCode;
                }

                // The lock is marked bound in the database only after the controller accepts.
                rReCode = api.UpdateLockBindInfo(TFCardID, 1);
            }
            catch (Exception ex)
            {
                rReCode.Code = -100;
                rReCode.Summary = ex.Message;
            }
            return rReCode;
        }

        /// <summary>
        /// 平台请求控制器解除绑定锁设备
        /// </summary>
        /// <param name="TFCardID"></param>
        /// <returns></returns>
        public ReturnCode HomeControllerUnBindLock(long TFCardID)
        {
            // Asks the lock's controller to drop the binding for this one lock. Once the
            // controller accepts, the lock is marked unbound with UpdateLockBindInfo(TFCardID, 0).
            ReturnCode rReCode = new ReturnCode();
            if (TFCardID == 0)
            {
                rReCode.Code = -100;
                rReCode.Summary = "锁设备TFCardID不能为0";
                return rReCode;
            }
            Home home = new Home();
            try
            {
                LockAPI api = new LockAPI();
                long ControllerTFCardID = 0;
                DataTable tb = new DataTable();
                // Of the bind lookup, only the controller's TFCardID is needed here.
                tb = api.HomeQueryLockInfoForBind(TFCardID);
                if (tb != null && tb.Rows.Count > 0 && tb.Columns.Count > 1)
                {
                    ControllerTFCardID = PublicFuction.CNullToInt64(tb.Rows[0]["ControllerTFCardID"].ToString());
                }
                else
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的锁设备不存在";
                    return rReCode;
                }

                ReqNumDao rDao = new ReqNumDao();

                //请求编号
                int ReqNumLocal = rDao.GetNextReqNum(0);


                //拼接报文
                MessageEntity requestMe = new MessageEntity();
                requestMe.SendDeviceID = 0;
                requestMe.IsEncrypt = 0;
                // 29 = 23 + command byte, type byte and the 4-byte lock TFCardID.
                requestMe.LengthValue = 29;
                requestMe.StartDeviceID = 0;
                requestMe.TargetDeviceID = (int)ControllerTFCardID;
                requestMe.ReqVersion = 1;
                requestMe.ReqType = 1;
                requestMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                requestMe.TerminalType = (int)TerminalType.TerminalController;
                requestMe.ReqNum = ReqNumLocal;
                requestMe.CommandType = (int)CommonCommecdType.CommonBind;
                requestMe.ParametersList = "03";  //删除指定终端ID绑定信息（仅限终端可删）
                requestMe.ParametersList += "60";
                // The lock's TFCardID is cast to int and written as 8 hex digits.
                requestMe.ParametersList += home.TenToHexStr((int)TFCardID, 8);

                string requestMessage = home.MessageEntityToHexStr(requestMe);
                byte[] requestBytes = home.HexStrToByte(requestMessage);

                //地址
                LockDao lDao = new LockDao();
                string URL = lDao.GetURLbyLockTFCardID(TFCardID);
                if (String.IsNullOrEmpty(URL))
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的控制器的IP地址为空";
                    return rReCode;
                }

                ReturnCode rCode = home.DealRequest(requestBytes, URL);
                string responseMessage = rCode.Summary;
                responseMessage = responseMessage.Replace("-", "");

                RequestLogEntity pLogEntity = new RequestLogEntity();
                pLogEntity.Title = "删除绑定终端操作，锁设备TFCardID[" + TFCardID.ToString() + "]";
                pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeServerRequest;
                pLogEntity.RequestContent = requestMessage;
                pLogEntity.ResponseContent = responseMessage + (rCode.Code == 100 ? "" : URL);
                pLogEntity.CreateUserID = 1;

                RequestLogDao pLogDao = new RequestLogDao();
                pLogDao.Add(pLogEntity);

                if (rCode.Code != 100)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "向控制器发送请求失败，请求URL：" + URL;
                    return rReCode;
                }

                //解析报文
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseMessage.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseMessage.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseMessage.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseMessage.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseMessage.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseMessage.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseMessage.Substring(36, 2), 16);
                responseMe.ReqDate = responseMessage.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseMessage.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseMessage.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseMessage.Substring(58, 2), 16);
                responseMe.ParametersList = responseMessage.Substring(60, (responseMe.LengthValue - 23) * 2);

                int TResult = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (TResult > 1)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = home.GetErrInfo(TResult);
                    return rReCode;
                }

                // The database binding is cleared only after the controller confirms.
                rReCode = api.UpdateLockBindInfo(TFCardID, 0);
            }
            catch (Exception ex)
            {
                rReCode.Code = -100;
                rReCode.Summary = ex.Message;
            }
            return rReCode;
        }

        /// <summary>
        /// 平台请求控制器解除绑定所有锁设备
        /// </summary>
        /// <param name="TFCardID"></param>
        /// <returns></returns>
        public ReturnCode HomeControllerUnBindAll(long TFCardID)
        {
            // Asks a controller to drop all its bindings of the "60" type, then clears all of its
            // locks in the database via UnBindControllerAllLock.
            ReturnCode rReCode = new ReturnCode();
            if (TFCardID == 0)
            {
                rReCode.Code = -100;
                rReCode.Summary = "控制器TFCardID不能为0";
                return rReCode;
            }
            Home home = new Home();
            try
            {
                LockAPI api = new LockAPI();
                ReqNumDao rDao = new ReqNumDao();

                //请求编号
                int ReqNumLocal = rDao.GetNextReqNum(0);


                //拼接报文
                MessageEntity requestMe = new MessageEntity();
                requestMe.SendDeviceID = 0;
                requestMe.IsEncrypt = 0;
                // 25 = 23 + command byte and type byte.
                requestMe.LengthValue = 25;
                requestMe.StartDeviceID = 0;
                // Here TFCardID is the controller's own id, used both as target and for the URL
                // lookup.
                requestMe.TargetDeviceID = (int)TFCardID;
                requestMe.ReqVersion = 1;
                requestMe.ReqType = 1;
                requestMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                requestMe.TerminalType = (int)TerminalType.TerminalController;
                requestMe.ReqNum = ReqNumLocal;
                requestMe.CommandType = (int)CommonCommecdType.CommonBind;
                requestMe.ParametersList = "04";  //删除所有指定类型的绑定信息（仅限终端可删）
                requestMe.ParametersList += "60";

                string requestMessage = home.MessageEntityToHexStr(requestMe);
                byte[] requestBytes = home.HexStrToByte(requestMessage);

                //地址
                LockDao lDao = new LockDao();
                string URL = lDao.GetURLbyControllerTFCardID(TFCardID);
                if (String.IsNullOrEmpty(URL))
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的控制器的IP地址为空";
                    return rReCode;
                }

                ReturnCode rCode = home.DealRequest(requestBytes, URL);
                string responseMessage = rCode.Summary;
                responseMessage = responseMessage.Replace("-", "");

                RequestLogEntity pLogEntity = new RequestLogEntity();
                pLogEntity.Title = "删除所有指定类型绑定终端操作，控制器TFCardID[" + TFCardID.ToString() + "]";
                pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeServerRequest;
                pLogEntity.RequestContent = requestMessage;
                pLogEntity.ResponseContent = responseMessage + (rCode.Code == 100 ? "" : URL);
                pLogEntity.CreateUserID = 1;

                RequestLogDao pLogDao = new RequestLogDao();
                pLogDao.Add(pLogEntity);

                if (rCode.Code != 100)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "向控制器发送请求失败，请求URL：" + URL;
                    return rReCode;
                }

                //解析报文
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseMessage.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseMessage.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseMessage.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseMessage.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseMessage.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseMessage.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseMessage.Substring(36, 2), 16);
                responseMe.ReqDate = responseMessage.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseMessage.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseMessage.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseMessage.Substring(58, 2), 16);
                responseMe.ParametersList = responseMessage.Substring(60, (responseMe.LengthValue - 23) * 2);

                int TResult = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (TResult > 1)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = home.GetErrInfo(TResult);
                    return rReCode;
                }
                // The database is changed only after the controller accepts.
                rReCode = api.UnBindControllerAllLock(TFCardID);
            }
            catch (Exception ex)
            {
                rReCode.Code = -100;
                rReCode.Summary = ex.Message;
            }
            return rReCode;
        }

        /// <summary>
        /// 处理平台请求，查询锁设备是否已绑定
        /// </summary>
        /// <param name="TFCardID"></param>
        /// <returns></returns>
        public ReturnCode HomeQueryControllerIsBindLock(long TFCardID)
        {
            // Asks the controller whether it holds a binding for the lock and writes the answer
            // into the lock's bind flag. On success, Code is a RelationStatus value instead of
            // 100.
            ReturnCode rReCode = new ReturnCode();
            if (TFCardID == 0)
            {
                rReCode.Code = -100;
                rReCode.Summary = "锁设备TFCardID不能为0";
                return rReCode;
            }
            Home home = new Home();

            try
            {
                LockAPI api = new LockAPI();
                long ControllerTFCardID = 0;

                DataTable tb = new DataTable();
                tb = api.HomeQueryLockInfoForBind(TFCardID);
                if (tb != null && tb.Rows.Count > 0 && tb.Columns.Count > 1)
                {
                    ControllerTFCardID = PublicFuction.CNullToInt64(tb.Rows[0]["ControllerTFCardID"].ToString());
                }
                else
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的锁设备不存在";
                    return rReCode;
                }

                ReqNumDao rDao = new ReqNumDao();
                //请求编号
                int ReqNumLocal = rDao.GetNextReqNum(0);


                //拼接报文
                MessageEntity requestMe = new MessageEntity();
                requestMe.SendDeviceID = 0;
                requestMe.IsEncrypt = 0;
                // 28 = 23 + the query byte and the 4-byte lock TFCardID.
                requestMe.LengthValue = 28;
                requestMe.StartDeviceID = 0;
                requestMe.TargetDeviceID = (int)ControllerTFCardID;
                requestMe.ReqVersion = 1;
                requestMe.ReqType = 1;
                requestMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                requestMe.TerminalType = (int)TerminalType.TerminalController;
                requestMe.ReqNum = ReqNumLocal;
                // This is a status query, not a bind command, so the controller answers without
                // changing its bindings.
                requestMe.CommandType = (int)CommonCommecdType.CommonStatusQuery;
                requestMe.ParametersList = "02";  //查询指定终端ID是否已绑定
                requestMe.ParametersList += home.TenToHexStr((int)TFCardID, 8);

                string requestMessage = home.MessageEntityToHexStr(requestMe);
                byte[] requestBytes = home.HexStrToByte(requestMessage);

                //地址
                LockDao lDao = new LockDao();
                string URL = lDao.GetURLbyLockTFCardID(TFCardID);
                if (String.IsNullOrEmpty(URL))
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "此TFCardID对应的控制器的IP地址为空";
                    return rReCode;
                }

                ReturnCode rCode = home.DealRequest(requestBytes, URL);
                string responseMessage = rCode.Summary;
                responseMessage = responseMessage.Replace("-", "");

                RequestLogEntity pLogEntity = new RequestLogEntity();
                pLogEntity.Title = "查询指定终端ID是否已绑定操作，锁设备TFCardID[" + TFCardID.ToString() + "]";
                pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeServerRequest;
                pLogEntity.RequestContent = requestMessage;
                pLogEntity.ResponseContent = responseMessage + (rCode.Code == 100 ? "" : URL);
                pLogEntity.CreateUserID = 1;

                RequestLogDao pLogDao = new RequestLogDao();
                pLogDao.Add(pLogEntity);

                if (rCode.Code != 100)
                {
                    rReCode.Code = -100;
                    rReCode.Summary = "向控制器发送请求失败，请求URL：" + URL;
                    return rReCode;
                }

                //解析报文
                MessageEntity responseMe = new MessageEntity();
                responseMe.SendDeviceID = Convert.ToInt32(responseMessage.Substring(0, 8), 16);
                responseMe.IsEncrypt = Convert.ToInt32(responseMessage.Substring(8, 2), 16);
                responseMe.LengthValue = Convert.ToInt32(responseMessage.Substring(10, 8), 16);
                responseMe.StartDeviceID = Convert.ToInt32(responseMessage.Substring(18, 8), 16);
                responseMe.TargetDeviceID = Convert.ToInt32(responseMessage.Substring(26, 8), 16);
                responseMe.ReqVersion = Convert.ToInt32(responseMessage.Substring(34, 2), 16);
                responseMe.ReqType = Convert.ToInt32(responseMessage.Substring(36, 2), 16);
                responseMe.ReqDate = responseMessage.Substring(38, 14);
                responseMe.TerminalType = Convert.ToInt32(responseMessage.Substring(52, 2), 16);
                responseMe.ReqNum = Convert.ToInt32(responseMessage.Substring(54, 4), 16);
                responseMe.CommandType = Convert.ToInt32(responseMessage.Substring(58, 2), 16);
                responseMe.ParametersList = responseMessage.Substring(60, (responseMe.LengthValue - 23) * 2);

                // Results 6 and 1 are both valid answers; any other value is an error whose text
                // comes from GetErrInfo.
                int TResult = Convert.ToInt32(responseMe.ParametersList.Substring(0, 2), 16);
                if (TResult == 6) //终端不存在
                {
                    // Callers receive IsNotAtt or IsAtt as the Code. The result of
                    // UpdateLockBindInfo does not affect what is returned.
                    rReCode.Code = (int)RelationStatus.IsNotAtt;
                    rReCode.Summary = "未绑定";
                    api.UpdateLockBindInfo(TFCardID, 0);
                }
                else if (TResult == 1) //指定终端ID已绑定
                {
                    rReCode.Code = (int)RelationStatus.IsAtt;
                    rReCode.Summary = "已绑定";
                    api.UpdateLockBindInfo(TFCardID, 1);
                }
                else
                {
                    rReCode.Code = -100;
                    rReCode.Summary = home.GetErrInfo(TResult);
                }
            }
            catch (Exception ex)
            {
                rReCode.Code = -100;
                rReCode.Summary = ex.Message;
            }
            return rReCode;
        }

        /// <summary>
        /// 终端主动推送固件更新检查请求
        /// </summary>
        /// <param name="pByte"></param>
        /// <returns></returns>
        public byte[] CheckUpDateBind(byte[] pByte)
        {
            // Answers a controller's check with the number of locks waiting to be bound to it,
            // then schedules the bindings to run about 10 seconds after the receipt is built.
            byte[] result;
            string requestMessage = ByteToHexStr(pByte);
            MessageEntity requestMe = new MessageEntity();
            requestMe.SendDeviceID = Convert.ToInt32(requestMessage.Substring(0, 8), 16); ;
            requestMe.IsEncrypt = Convert.ToInt32(requestMessage.Substring(8, 2), 16);
            requestMe.LengthValue = Convert.ToInt32(requestMessage.Substring(10, 8), 16);
            requestMe.StartDeviceID = Convert.ToInt32(requestMessage.Substring(18, 8), 16);
            requestMe.TargetDeviceID = Convert.ToInt32(requestMessage.Substring(26, 8), 16);
            requestMe.ReqVersion = Convert.ToInt32(requestMessage.Substring(34, 2), 16);
            requestMe.ReqType = Convert.ToInt32(requestMessage.Substring(36, 2), 16);
            requestMe.ReqDate = requestMessage.Substring(38, 14);
            requestMe.TerminalType = Convert.ToInt32(requestMessage.Substring(52, 2), 16);
            requestMe.ReqNum = Convert.ToInt32(requestMessage.Substring(54, 4), 16);
            requestMe.CommandType = Convert.ToInt32(requestMessage.Substring(58, 2), 16);
            requestMe.ParametersList = requestMessage.Substring(60, (requestMe.LengthValue - 23) * 2);

            int Status = Convert.ToInt32(requestMe.ParametersList.Substring(0, 2), 16);
            // fCount here is 2 bytes (characters 2-5). It goes to GetNeedBindLockCount now and to
            // GetNeedBindLockList when the timer fires.
            int fCount = Convert.ToInt32(requestMe.ParametersList.Substring(2, 4), 16);

            ReqNumDao rDao = new ReqNumDao();
            rDao.InsertReqNum(requestMe.StartDeviceID, requestMe.ReqNum);

            LockAPI api = new LockAPI();
            int tmpCount = api.GetNeedBindLockCount(requestMe.StartDeviceID, fCount);

            // The result byte follows the count: 0 gives "08", above 0 gives "01", below 0 gives
            // "02".
            string Result = "01";
            if (tmpCount == 0)
            {
                Result = "08";
            }
            else if (tmpCount > 0)
            {
                Result = "01";
            }
            else
            {
                Result = "02";
            }

            //拼接回执报文
            MessageEntity responseMe = new MessageEntity();
            responseMe.SendDeviceID = 0;
            responseMe.IsEncrypt = requestMe.IsEncrypt;
            // 25 = 23 + the result byte + one count byte.
            responseMe.LengthValue = 25;
            responseMe.StartDeviceID = 0;
            responseMe.TargetDeviceID = requestMe.StartDeviceID;
            responseMe.ReqVersion = requestMe.ReqVersion;
            responseMe.ReqType = 2; //2回执
            responseMe.ReqDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            responseMe.TerminalType = requestMe.TerminalType;
            responseMe.ReqNum = requestMe.ReqNum;
            responseMe.CommandType = requestMe.CommandType;
            responseMe.ParametersList = Result;
            // The count is sent as one byte (2 hex digits), so 3 becomes "03". A count above 255
            // produces more digits than LengthValue allows.
            responseMe.ParametersList += TenToHexStr(tmpCount, 2);

            string responseMessage = MessageEntityToHexStr(responseMe);
            string requestIP = System.Web.HttpContext.Current.Request.UserHostAddress;
            RequestLogEntity pLogEntity = new RequestLogEntity();
            pLogEntity.Title = "控制器[" + requestMe.StartDeviceID.ToString() + "]向平台发检查更新";
            pLogEntity.RequestType = (byte)RequestLogRequestType.RequestLogRequestTypeTerminalRequest;
            pLogEntity.RequestContent = requestMessage;
            pLogEntity.ResponseContent = responseMessage;
            pLogEntity.IP = requestIP;
            pLogEntity.CreateUserID = 1;

            RequestLogDao pLogDao = new RequestLogDao();
            pLogDao.Add(pLogEntity);


            result = HexStrToByte(responseMessage);
            // A one-shot timer (AutoReset false) carries the controller id and fCount to
            // CheckUpDateBind_Out. The receipt is returned at once, so binding starts only after
            // the reply, roughly 10 seconds later.
            TaskTimer myTimer = new TaskTimer();
            myTimer.Interval = 10000;
            // The handler is an instance method of this object, so the delegate keeps this Home
            // instance referenced until the event is raised.
            myTimer.Elapsed += new System.Timers.ElapsedEventHandler(CheckUpDateBind_Out);
            myTimer.AutoReset = false;
            myTimer.ID = requestMe.StartDeviceID;
            myTimer.Param = fCount;
            // Enabling is done last, so ID and Param are already set when the countdown starts.
            myTimer.Enabled = true;
            return result;
        }

        /// <summary>
        /// 切换新增绑定方式的定时器处理方法
        /// </summary>
        public void CheckUpDateBind_Out(Object source, ElapsedEventArgs e)
        {
            // The sender has to be a TaskTimer, because its ID and Param carry the controller id
            // and the fCount set in CheckUpDateBind.
            TaskTimer timer = (TaskTimer)source;
            long BindingGateID = timer.ID;
            int STActiveMax = timer.Param;
            LockAPI lctrl = new LockAPI();
            // Fetches the locks that still need binding to this controller.
            DataTable tb = lctrl.GetNeedBindLockList(BindingGateID, STActiveMax);
            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    // Binds the locks one after another, each with a full request and reply.
                    // HomeControllerBindLock catches its own errors and its ReturnCode is
                    // discarded here, so one failing lock does not stop the others.
                    HomeControllerBindLock(PublicFuction.CNullToInt64(tb.Rows[i]["TFCardID"]));
                }
            }
        }

        #endregion

        #region 内部函数

        #region 返回错误信息

        /// <summary>
        /// Maps a device result code to a message by checking the ErrCode members in turn. A code
        /// that matches none returns an empty string, which the Home* callers then return as the
        /// Summary.
        /// </summary>
        public string GetErrInfo(int resultCode)
        {
            string result = "";
            if (resultCode == (int)ErrCode.PTReturnResultExecuteFailed)
            {
                result = "命令执行失败";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultNoCommand)
            {
                result = "不支持此命令";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultParams)
            {
                result = "不支持的参数";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultNoRecord)
            {
                result = "没有新记录";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultNoTerminal)
            {
                result = "终端不存在";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultNoType)
            {
                result = "终端类型不存在";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultNoUpdate)
            {
                result = "没有新增绑定";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultOverdue)
            {
                result = "报文已过期";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultFailed)
            {
                result = "系统忙，稍候再试";
            }
            else if (resultCode == (int)ErrCode.PTReturnResultOpened)
            {
                result = "门锁已开启";
            }
            return result;
        }

        #endregion

        #region 处理请求

        /// <summary>
        /// 处理请求(16进制字符串)
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public ReturnCode DealRequest(byte[] bytes, string url)
        {
            // Posts raw frame bytes to url and returns the reply as hex: Code 100 with the hex in
            // Summary on HTTP 200, otherwise Code 0 with an error text in Summary.
            string requestStr = "";
            ReturnCode rReCode = new ReturnCode();
            // WebRequest.Create runs before the try block, so a malformed url throws to the
            // caller; the Home* methods catch that in their own try blocks.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            //设置为POST方式 
            request.Method = "POST";
            //指定发送字节长度 
            request.ContentLength = bytes.Length;
            // The header says text/xml, although the body is the binary frame.
            request.ContentType = "text/xml";
            try
            {
                #region 发送数据

                // The using block closes the request stream, which completes the body before
                // GetResponse is called.
                using (Stream requestStream = request.GetRequestStream())
                    requestStream.Write(bytes, 0, bytes.Length);

                #endregion

                #region 接收响应

                // GetResponse throws WebException for error statuses, and the catch turns that
                // into Code 0. The StatusCode check covers any other reply that is not 200.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    rReCode.Code = 0;
                    rReCode.Summary = message;
                }
                else
                {
                    Stream rs = response.GetResponseStream();

                    BinaryReader r = new BinaryReader(rs);
                    // ReadBytes(500) returns at most 500 bytes, or fewer if the stream ends first.
                    // A longer reply is cut at 500 bytes.
                    byte[] r2 = r.ReadBytes(500);
                    requestStr = ByteToHexStr(r2);

                    rReCode.Code = 100;
                    rReCode.Summary = requestStr;

                    rs.Close();
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Network errors, timeouts and error statuses all end here as Code 0 with the
                // exception message.
                rReCode.Code = 0;
                rReCode.Summary = ex.Message;
            }
            return rReCode;
        }

        #endregion

        #region 报文转换方法


        /// <summary>
        /// MessageEntity转换为二进制报文
        /// </summary>
        /// <param name="responseMe"></param>
        /// <returns></returns>
        public string MessageEntityToHexStr(MessageEntity responseMe)
        {
            // Concatenates the header fields at their fixed widths, appends the parameters, then
            // adds a 2-byte checksum. Each numeric field relies on TenToHexStr padding; a value
            // too large for its width widens the field and shifts everything after it.
            string result = "";

            result += TenToHexStr(responseMe.SendDeviceID, 8);
            result += TenToHexStr(responseMe.IsEncrypt, 2);
            result += TenToHexStr(responseMe.LengthValue, 8);
            result += TenToHexStr(responseMe.StartDeviceID, 8);
            result += TenToHexStr(responseMe.TargetDeviceID, 8);
            result += TenToHexStr(responseMe.ReqVersion, 2);
            result += TenToHexStr(responseMe.ReqType, 2);
            // ReqDate is inserted as its digits, each pair becoming one byte, so it has to be
            // exactly 14 characters for the offsets to hold.
            result += responseMe.ReqDate;
            result += TenToHexStr(responseMe.TerminalType, 2);
            result += TenToHexStr(responseMe.ReqNum, 4);
            result += TenToHexStr(responseMe.CommandType, 2);
            result += responseMe.ParametersList;
            // The checksum covers everything from character 34 (ReqVersion, byte 17) to the end of
            // the parameters. SendDeviceID, IsEncrypt, LengthValue, StartDeviceID and
            // TargetDeviceID are left out.
            string tmpMessage = result.Substring(34, result.Length - 34);
            // A plain sum of those bytes: for example, 0A and 0B give 21, written as "0015".
            int CheckSumValue = HexStrToByteValueSum(tmpMessage);
            result += TenToHexStr(CheckSumValue, 4);

            return result;
        }

        /// <summary>
        /// 十六进制字符串转换为二进制字符串
        /// </summary>
        /// <param name="pHex"></param>
        /// <param name="pLength"></param>
        /// <returns></returns>
        public string HexStrToByteStr(String pHex, int pLength)
        {
            // Parses pHex as base 16 and writes it in base 2, padded with leading zeros up to
            // pLength. For example, "05" with 8 gives "00000101". Longer results are not cut, so
            // "1FF" with 8 gives 9 digits.
            string result = Convert.ToString(Convert.ToInt32(pHex, 16), 2);
            while (result.Length < pLength)
            {
                result = "0" + result;
            }
            return result;
        }

        /// <summary>
        /// 十进制转换为16进制(0埋充)
        /// </summary>
        /// <param name="pTen"></param>
        /// <param name="pLength"></param>
        /// <returns></returns>
        public string TenToHexStr(int pTen, int pLength)
        {
            // Lower-case hex, padded with leading zeros up to pLength: 255 with 4 gives "00ff". A
            // value needing more digits is returned longer, and a negative value comes out as its
            // 8-digit two's complement, e.g. -1 as "ffffffff".
            string result = Convert.ToString(pTen, 16);
            while (result.Length < pLength)
            {
                result = "0" + result;
            }
            return result;
        }

        /// <summary>
        /// 字节数组转换为16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public string ByteToHexStr(byte[] bytes)
        {
            // A null array gives an empty string; otherwise each byte becomes two upper-case
            // digits, so {0x0A, 0xFF} becomes "0AFF".
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 字符串转换十六制字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string StrToHexStr(string str)
        {
            // Each char is cast to byte, keeping only its low 8 bits, so characters above U+00FF
            // lose their high byte. For example, "AB" becomes "4142".
            string returnStr = "";
            if (str != null)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    char tmpChar = Convert.ToChar(str.Substring(i, 1));
                    returnStr += ((byte)tmpChar).ToString("X2");
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 16进制字符串转16进制byte数组
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public byte[] HexStrToByte(string hex)
        {
            // The array holds hex.Length / 2 bytes, so an odd-length string loses its last
            // character. A non-hex pair makes byte.Parse throw FormatException. Upper and lower
            // case are both accepted.
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return bytes;
        }

        /// <summary>
        /// 16进制字符串转ASCII字符串
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public string HexStrToASCIIStr(string hex)
        {
            // Each hex pair becomes the char with that code, so "4142" gives "AB". Bytes above
            // 0x7F map to U+0080 through U+00FF instead of being decoded with any encoding.
            string result = "";
            for (int i = 0; i < hex.Length / 2; i++)
            {
                result += (char)byte.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return result;
        }

        /// <summary>
        /// 16进制字符串按字节转16进制转10进制并求和
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public int HexStrToByteValueSum(string hex)
        {
            // Sums every byte value as an int. The result fits the 4-digit checksum field for up
            // to 257 bytes even if each is 0xFF, because 257 * 255 = 65535.
            int result = 0;
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                result = result + bytes[i];
            }
            return result;
        }

        #endregion

        #endregion

        #endregion

        #endregion


    }
}
