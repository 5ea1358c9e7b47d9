/*
 * Wraps three charge-order stored procedures keyed by order number. GetPrint and PrintCount fill a
 * DataSet and map its first table to print models. UpdateReturnStr writes a return string back to
 * the order and returns only the procedure's ReturnCode. Only PrintCount declares an @ErrMsg
 * output, and it copies that output into the summary for codes of -9010 or lower.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using static COSystemLib.Util;
using System.Transactions;
using System.Data.SqlTypes;
using COSystemLib.Helper;
using WyglClass;
using System.Data.OleDb;
using SydeBex.Entity.Charge;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 业务逻辑类ChargeOrder
    /// </summary>
    public partial class ChargeOrder
    {
        public List<ChargeOrderE_PrintOut> GetPrint(ChargeOrderE_PrintIn o)
        {
            #region

            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            // The order number is bound as a varchar of up to 200 characters, the same size used
            // by all three procedures here.
            parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 200, o.OrderNo);
            
            DataSet ds = new DataSet();

            ReturnCode value = DataSource.RunProc("Charge_API_ChargeOrderPrint", parameterList, ds);
                        
            #endregion

            // Only Tables[0] is mapped. Any further result sets are ignored, and if the procedure
            // returns no result set at all, indexing Tables[0] throws.
            return ConvertHelper<ChargeOrderE_PrintOut>.FillModel(ds.Tables[0]);
        }
        public List<ChargeOrderE_PrintCount> PrintCount(ChargeOrderE_PrintIn o)
        {

            #region

            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            // @ErrMsg is added before @OrderNo so that getParameter(0) reads the error text.
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 200, o.OrderNo);
            
            DataSet ds=new DataSet();

            COSystemLib.Base.ReturnCode value = DataSource.RunProc("Charge_API_ChargeOrderPrintCount", parameterList, ds);

            if (value.Code <= -9010)
            {
                value.Summary = parameterList.getParameter(0).Value.ToString();
            }

            #endregion
            return ConvertHelper<ChargeOrderE_PrintCount>.FillModel(ds.Tables[0]);
        }
        public ReturnCode UpdateReturnStr(ChargeOrderE o)
        {
            
            #region

            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@OrderNo", SqlDbType.VarChar, 200, o.OrderNo);
            // A size of -1 binds ReturnStr as nvarchar(max), so its length is not capped here.
            parameterList.addParameter("@ReturnStr", SqlDbType.NVarChar, -1, o.ReturnStr);

            DataSet ds = new DataSet();
            // This overload takes no result container, so the outcome is known only from the
            // returned ReturnCode.
            ReturnCode value = DataSource.RunProc("Charge_API_ChargeOrderUpdateReturnStr", parameterList);


            #endregion

            return value;
        }
    }
}
