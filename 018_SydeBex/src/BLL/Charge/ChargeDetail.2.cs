/*
 * Runs stored procedures for charge detail records. Split calls the split procedure either on the
 * default database or on a partition database chosen by DBID, and turns the procedure's negative
 * return codes into messages. The partition connection string is read from a config table on the
 * main database, whose own encrypted connection string comes from app settings. Two lookups fetch
 * rows by service ID.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using SydeBex.Entity.Charge;
using System.Data.SqlClient;
using System.Configuration;

namespace SydeBex.BLL.Charge
{
	public class ChargeDetail
	{
		public ReturnCode Split(ChargeDetailSplitE_Req o)
		{
			string Summary = string.Empty;

			//参数设置
			ParameterList mParamList = new ParameterList();
			mParamList.addParameter("@RowArray", SqlDbType.VarChar, 8000, o.IDs);
			mParamList.addParameter("@StartDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.StartDate));
			mParamList.addParameter("@EndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.EndDate));
			mParamList.addParameter("@UserID", SqlDbType.VarChar, 20, o.UserID);
			mParamList.addParameter("@ChargeSum1", SqlDbType.Decimal, 20, o.ChargeSum1);
		
			ReturnCode result = new ReturnCode();
			DataTable dt = new DataTable();

			// UsingDBAccess 0 uses the default connection. Otherwise DBID decides: a DBID of 1 or
			// less after CNullToInt also uses the default connection, so "1" runs on the main
			// database while "3" is looked up in the partition table.
			if (o.UsingDBAccess == 0)//未分区
			{
				result = DataSource.RunProc("Charge_Calc_CustomerChargeDetailSplit", mParamList, dt);
			}
			else
			{
				string DBIDConnString = string.Empty;
				if (PublicFuction.CNullToInt(o.DBID) > 1)
				{
					DBIDConnString = SubConnStringRouteByDBID(o.DBID);
					// An empty string means no config row matched DBID, so the split stops with an
					// exception instead of running on the default database.
					if (DBIDConnString == "")
					{
						throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
					}

					// Stored partition connection strings are encrypted and must be decrypted
					// before the connection is built.
					SqlConnection sqlconn = new SqlConnection(PublicFuction.Decrypt(DBIDConnString));
					result = DataSource.RunProc(sqlconn, "Charge_Calc_CustomerChargeDetailSplit", mParamList, dt);
				}
				else
				{
					result = DataSource.RunProc("Charge_Calc_CustomerChargeDetailSplit", mParamList, dt);
				}
			}

			//检查执行情况
			if (result.Code < 0)
			{
				string str = string.Empty;
				// Codes -2, -3, -4, -5 and -7 get fixed messages: nothing to split, both dates
				// empty, late fees already raised, a bank collection record exists, or a partial
				// payment exists. Any other negative code keeps the Summary the call already
				// returned.
				switch (result.Code)
				{
					case -2: str = "没有应收款需要拆分"; break;
					case -3: str = "计费开始日期和计费截止日期不能同时为空"; break;
					case -4: str = "存在已产生违约金的应收款，不能拆分"; break;
					case -5: str = "存在银行托收记录，不允许拆分"; break;
					case -7: str = "存在部分缴款，不允许拆分"; break;
					default: str = result.Summary; break;
				}
				result.Summary = str;
			}

			return result;
		}

		/// <summary>
		/// Returns the still-encrypted connection string for DBID from the main database, or an
		/// empty string when no row matches. If several rows match, only the first is used.
		/// </summary>
		private string SubConnStringRouteByDBID(string DBID)
		{
			string appConnectionStr = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

			SqlConnection conn = new SqlConnection(appConnectionStr);//连接物管数据库

			string subConnStr = "";

			string strSql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";

			ParameterList mParamList = new ParameterList();
			mParamList.addParameter("@DBID", SqlDbType.Int, 0, DBID);

			DataTable dtRet = new DataTable();
			ReturnCode result = DataSource.Query(conn, strSql, mParamList, dtRet);
			
			if (dtRet != null && dtRet.Rows.Count > 0)
			{
				subConnStr = PublicFuction.CNullToStr(dtRet.Rows[0]["ConnString"]);
			}

			return subConnStr;
		}

		/// <summary>
		/// 通过服务id获取抄表账
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public List<ChargeDetailE> GetByServiceID(ChargeDetailE_GetByServiceID o) 
		{
			//参数设置
			ParameterList mParamList = new ParameterList();
			// ErrMsg must stay parameter 0, because the message is read back from it by index.
			mParamList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
			mParamList.addParameter("@ServiceID", SqlDbType.BigInt, 8, o.ServiceID);

			//执行存储过程
			DataTable dt = new DataTable();
			ReturnCode result = DataSource.RunProc("Charge_API_GetByServiceID", mParamList, dt);
			// At -9010 or below, the procedure's message is taken from ErrMsg and copied into
			// Summary.
			if (result.Code <= -9010)
			{
				result.Summary = mParamList.getParameter(0).Value.ToString();
			}

			return ConvertHelper<ChargeDetailE>.FillModel(dt);
		}

		/// <summary>
		/// Follows the same call pattern as GetByServiceID, but returns the procedure's raw
		/// DataTable instead of mapped entities.
		/// </summary>
		public DataTable GetChargeUserNameByServiceID(ChargeDetailE_GetByServiceID o)
		{
			//参数设置
			ParameterList mParamList = new ParameterList();
			mParamList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
			mParamList.addParameter("@ServiceID", SqlDbType.BigInt, 8, o.ServiceID);

			//执行存储过程
			DataTable dt = new DataTable();
			ReturnCode result = DataSource.RunProc("Charge_API_GetChargeUserNameByServiceID", mParamList, dt);
			if (result.Code <= -9010)
			{
				result.Summary = mParamList.getParameter(0).Value.ToString();
			}

			return dt;
		}
	} 
}
