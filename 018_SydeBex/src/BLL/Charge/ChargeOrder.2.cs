/*
 * Wraps three order procedures keyed by OrderNo: reading print rows, reading a print count, and
 * storing the return string for an order. The two readers map the first result table into entity
 * lists.
 */
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using SydeBex.Entity.Charge;
using System.Data.SqlClient;

namespace SydeBex.BLL.Charge
{
	public class ChargeOrder
	{

		public List<ChargeOrderE_PrintOut> GetPrint(ChargeOrderE_PrintIn o)
		{
			//参数设置
			ParameterList mParamList = new ParameterList();
			mParamList.addParameter("@OrderNo", SqlDbType.VarChar, 200, o.OrderNo);

			//执行存储过程
			DataSet ds = new DataSet();
			ReturnCode result = DataSource.RunProc("Charge_API_ChargeOrderPrint", mParamList, ds);

			// Only the first result table is mapped, so the procedure must return at least one
			// result set.
			return ConvertHelper<ChargeOrderE_PrintOut>.FillModel(ds.Tables[0]);
		}

		public List<ChargeOrderE_PrintCount> PrintCount(ChargeOrderE_PrintIn o)
		{
			//参数设置
			ParameterList mParamList = new ParameterList();
			// ErrMsg must remain parameter 0, because it is read back by index when the code is
			// -9010 or lower.
			mParamList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
			mParamList.addParameter("@OrderNo", SqlDbType.VarChar, 200, o.OrderNo);

			//执行存储过程
			DataSet ds = new DataSet();
			ReturnCode result = DataSource.RunProc("Charge_API_ChargeOrderPrintCount", mParamList, ds);
			if (result.Code <= -9010)
			{
				result.Summary = mParamList.getParameter(0).Value.ToString();
			}

			return ConvertHelper<ChargeOrderE_PrintCount>.FillModel(ds.Tables[0]);
		}

		/// <summary>
		/// 更新返回字符串
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public ReturnCode UpdateReturnStr(ChargeOrderE o)
		{
			//参数设置
			ParameterList mParamList = new ParameterList();
			mParamList.addParameter("@OrderNo", SqlDbType.VarChar, 200, o.OrderNo);
			// A size of -1 is the max-length convention for NVarChar, so a long ReturnStr is not
			// cut to a fixed size.
			mParamList.addParameter("@ReturnStr", SqlDbType.NVarChar, -1, o.ReturnStr);

			//执行存储过程
			DataSet ds = new DataSet();
			// The procedure's ReturnCode is passed back directly; no result table is read.
			return DataSource.RunProc("Charge_API_ChargeOrderUpdateReturnStr", mParamList);
		}
	} 
}
