/*
 * Submits a reservation for a project through a shared SalesMapDao and wraps the outcome in a
 * ResponseData reply, with ReserveMsg as the record type placed in that reply.
 */
using COSystemLib.Base;
using ObteLix.Sales.SalesMap;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web;
using WorkFlowLib;

namespace SydeBex
{
    public class ReserveMsg
    {
        /// <summary>
        /// 返回消息
        /// </summary>
        public string MsgInfo;
    }

    public class Reserve
    {
        private static readonly SalesMapDao salesDao = new SalesMapDao();

        /// <summary>
        /// 楼盘认筹
        /// </summary>
        /// <param name="houseId">认筹楼盘ID</param>
        /// <param name="customerName">认筹客户</param>
        /// <param name="idNumber">认筹客户身份证</param>
        /// <param name="reserveUserId">认筹销售用户ID</param>
        /// <param name="statusName">认筹状态</param>
        /// <param name="bllId">组织机构ID</param>
        /// <returns></returns>
        public ResponseData AddReserve(int houseId, string customerName, string idNumber, int reserveUserId, string statusName, int bllId)
        {
            ResponseData RspData = new ResponseData();
            RspData.Record = new List<object>();
            RspData.NWRespCode = "0000";
            RspData.NWErrMsg = ("处理成功！");

            try
            {
                ReserveMsg Entity = new ReserveMsg();
                // A Code greater than 0 counts as success and adds one empty ReserveMsg, so the
                // caller sees exactly one record. A zero or negative Code returns "4000" with the
                // DAO's Summary as the message.
                ReturnCode code = salesDao.AddReserve(houseId, customerName, idNumber, reserveUserId, statusName, bllId);
                if (code.Code > 0)
                {
                    RspData.Record.Add(Entity);
                }
                else
                {
                    RspData.NWRespCode = "4000";
                    RspData.NWErrMsg = (code.Summary);
                    RspData.NWErrMsg = (code.Summary);
                }
            }
            catch (Exception ex)
            {
                // An exception from the DAO gives this generic failure text instead of a Summary.
                RspData.NWRespCode = "4000";
                RspData.NWErrMsg = ("处理失败！");
            }
            return RspData;
        }
    }
}
