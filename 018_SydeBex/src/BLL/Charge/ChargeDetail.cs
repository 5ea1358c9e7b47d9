/*
 * Splits receivable charges and looks up charge details by service ID, all through stored
 * procedures. Split sends the selected IDs, a date range, the user and an expected total to
 * Charge_Calc_CustomerChargeDetailSplit. It runs on the default connection unless UsingDBAccess is
 * nonzero and DBID is above 1. In that case SubConnStringRouteByDBID reads the partition's
 * encrypted connection string from Wygl_System_SubConnConfig in the main database. Split remaps
 * negative return codes to fixed messages. The two lookups put an @ErrMsg output first and copy it
 * into the summary for codes of -9010 or lower.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using static COSystemLib.Util;
using System.Transactions;
using System.Configuration;
using System.Data.SqlTypes;
using COSystemLib.Helper;
using WyglClass;
using System.Data.OleDb;
using SydeBex.Entity.Charge;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeDetail
    {
        /// <summary>
        /// 应收款拆分API
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode Split(ChargeDetailSplitE_Req o)
        {
            string strErr = string.Empty;

            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            // The whole selection goes to the procedure as one varchar of up to 8000 characters
            // rather than as separate rows.
            parameterList.addParameter("@RowArray", SqlDbType.VarChar, 8000, o.IDs);
            parameterList.addParameter("@StartDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.StartDate));
            parameterList.addParameter("@EndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.EndDate));
            parameterList.addParameter("@UserID", SqlDbType.VarChar, 20, o.UserID);

            //计算出来的总金额--用于校验计算出来的明细的总额与实际应收款的总额 是否一致
            parameterList.addParameter("@ChargeSum1", SqlDbType.Decimal, 20, o.ChargeSum1);

            ReturnCode value = new ReturnCode();
            DataTable dtTable_R = new DataTable();

            // When UsingDBAccess is 0, DBID is ignored and the default connection is used.
            if (o.UsingDBAccess == 0)
            {
                value = DataSource.RunProc("Charge_Calc_CustomerChargeDetailSplit", parameterList, dtTable_R);                
            }
            else
            {
                string strDBConn = "";

                //根据DBID字段判定是否是分区，转对应的分区数据库
                if (PublicFuction.CNullToInt(o.DBID) > 1)
                {
                    strDBConn = SubConnStringRouteByDBID(o.DBID);
                    // An empty string means no config row matched. Throwing here stops the split
                    // from running against the main database by mistake.
                    if (strDBConn == "")
                    {
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }
                    // The looked-up string is still encrypted, so it is decrypted only after the
                    // empty check and just before the connection is built.
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(strDBConn));
                    value = DataSource.RunProc(conn, "Charge_Calc_CustomerChargeDetailSplit", parameterList, dtTable_R);                    
                }
                else
                {
                    value = DataSource.RunProc("Charge_Calc_CustomerChargeDetailSplit", parameterList, dtTable_R); 
                }                
            }
            // Only negative codes are rewritten. A code of -4, for example, becomes the message
            // about receivables that already carry late fees, while -1, -6 or any other unlisted
            // code keeps the procedure's own Summary.
            if (value.Code < 0)
            {
                string sMessage = string.Empty;
                //存储过程中用的CODE与返回错误信息不符，特此处理
                switch(value.Code)
                {
                    case -2:
                        sMessage = "没有应收款需要拆分";
                        break;
                    case -3:
                        sMessage = "计费开始日期和计费截止日期不能同时为空";
                        break;
                    case -4:
                        sMessage = "存在已产生违约金的应收款，不能拆分";
                        break;
                    case -5:
                        sMessage = "存在银行托收记录，不允许拆分";
                        break;
                    case -7:
                        sMessage = "存在部分缴款，不允许拆分";
                        break;
                    default:
                        sMessage = value.Summary;
                        break;
                }
                value.Summary = sMessage;
            }

            return value;
        }
        #region 处理分区数据库链接
        /// <summary>
        /// 根据分区数据库编号获取分区数据库链接
        /// </summary>
        /// <returns></returns>
        private string SubConnStringRouteByDBID(string DBID)
        {
            // The partition table is always queried on the main database, whose encrypted string
            // comes from the ConnectionString app setting.
            string connString = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            string result = "";

            string strSql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            COSystemLib.Base.ParameterList value = new COSystemLib.Base.ParameterList();
            // DBID arrives as a string but is bound as an Int, so a non-numeric value fails when
            // the parameter is converted.
            value.addParameter("@DBID", SqlDbType.Int, 0, DBID);

            DataTable oDt = new DataTable();
            DataSource.Query(conn, strSql, value, oDt);

            // With no matching row, result stays "", which Split treats as a missing partition.
            if (oDt != null && oDt.Rows.Count > 0)
            {
                // If several rows share a DBID, only the first one returned is used.
                result = PublicFuction.CNullToStr(oDt.Rows[0]["ConnString"]);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 应收款明细列表查询API
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<ChargeDetailE> GetByServiceID(ChargeDetailE_GetByServiceID o)
        {
            #region 非列表查询的条件            
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            // @ErrMsg must be added first, because the error branch reads it back with
            // getParameter(0).
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            parameterList.addParameter("@ServiceID", SqlDbType.BigInt, 8, o.ServiceID);
            
            DataTable dtTable_R = new DataTable();

            COSystemLib.Base.ReturnCode value = DataSource.RunProc("Charge_API_GetByServiceID", parameterList, dtTable_R);

                // Codes of -9010 and below carry their text in the @ErrMsg output rather than in
                // Summary.
                if (value.Code <= -9010)
                {
                    value.Summary = parameterList.getParameter(0).Value.ToString();
                }

            #endregion
            // The returned list is built only from the rows the procedure put into dtTable_R.
            return ConvertHelper<ChargeDetailE>.FillModel(dtTable_R);
        }

        /// <summary>
        /// 返回应收款用户名称
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public DataTable GetChargeUserNameByServiceID(ChargeDetailE_GetByServiceID o)
        {
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            // The parameter order matches GetByServiceID, so index 0 again refers to @ErrMsg.
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            parameterList.addParameter("@ServiceID", SqlDbType.BigInt, 8, o.ServiceID);

            DataTable dtTable_R = new DataTable();
            COSystemLib.Base.ReturnCode value = DataSource.RunProc("Charge_API_GetChargeUserNameByServiceID", parameterList, dtTable_R);
            
            if (value.Code <= -9010)
            {
                value.Summary = parameterList.getParameter(0).Value.ToString();
            }

            // The raw table is returned unmapped, so callers read the user-name columns
            // themselves.
            return dtTable_R;
        }
    }
}
