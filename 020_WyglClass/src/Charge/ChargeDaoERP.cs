using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    public partial class ChargeDao
    {
        #region 推送账房ERP

        /// <summary>
        /// 把开具的发票推送到账房ERP（ERPPushUrl）：发票的开票记录（Bill_BillUsed）
        /// </summary>
        public string PushToCounpHouseERP(int type, string BillTypeID, string BillCode, string BillNum)
        {
            // This overload passes a null connection. Use the conn overload to read another
            // database.
            return PushToCounpHouseERP(type, BillTypeID, BillCode, BillNum, null);
        }

        /// <summary>
        /// 同上，读分区数据库 conn 的开票记录
        /// </summary>
        public string PushToCounpHouseERP(int type, string BillTypeID, string BillCode, string BillNum, SqlConnection conn)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@BillNum", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(BillNum));
            p.addParameter("@BillCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(BillCode));
            DataTable dt = new DataTable();
            // Both the number and the code must match. Every matching row goes into BillUsed, so a
            // pair with no match still sends the request, with an empty table.
            DataSource.Query(conn, "select * from Bill_BillUsed with(nolock) where BillNum=@BillNum and BillCode=@BillCode", p, dt);
            // The property names of this anonymous object become the JSON keys, so renaming one
            // changes the payload the ERP receives.
            return PushToERP(new { Type = type, BillTypeID, BillCode, BillNum, BillUsed = dt });
        }

        /// <summary>
        /// 把缴费记录（Wygl_Charge_ChargePayment，逗号分隔的ID）推送到账房ERP
        /// </summary>
        public string PushChargeDetailToERP(string ChargePaymentID, int type, SqlConnection conn)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@IDs", SqlDbType.VarChar, 0, ChargePaymentID);
            DataTable dt = new DataTable();
            // The whole ID list goes in as one parameter and f_splitstr splits it in SQL, so the
            // IDs never enter the statement text.
            DataSource.Query(conn, "select * from Wygl_Charge_ChargePayment with(nolock) where ID IN (SELECT F1 FROM dbo.f_splitstr(@IDs, ','))", pl, dt);
            return PushToERP(new { Type = type, ChargePaymentID, ChargePayment = dt });
        }

        /// <summary>
        /// 以JSON发送到账房ERP，返回其应答；失败记日志并返回空
        /// </summary>
        private static string PushToERP(object data)
        {
            try
            {
                return HttpHelper.Post(ConfigurationManager.AppSettings["ERPPushUrl"], JsonConvert.SerializeObject(data), "application/json");
            }
            catch (Exception ex)
            {
                // A failed push and an empty reply both return an empty string, so callers cannot
                // tell them apart.
                new COSystemLib.Log.DBLogger().LogMessage("推送账房ERP失败：" + ex.Message);
                return "";
            }
        }

        #endregion
    }
}
