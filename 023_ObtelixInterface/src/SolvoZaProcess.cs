/*
 * Reports workflow events to an Oracle database by calling procedures in the newsoft schema:
 * starting, finishing and deleting a process, and inserting and finishing a step. The five event
 * methods share one shape. They reject a zero TaskID with -102 and build Oracle input parameters,
 * with dates as text and the current company ID as ThirdSystemTag. They then run the procedure and
 * write the call as readable text to the database log. A failing call is caught, logged with its
 * exception and returned as -110; otherwise the method returns whatever ExecuteProcNonQuery
 * reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Oracle.DataAccess.Client;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;

using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.Web;


using Obtelix.DataAccess.Oracle;


namespace Obtelix.Interface
{
    /// <summary>
    /// Implements WorkFlowInterface. Each instance owns one database logger, which every method
    /// uses.
    /// </summary>
    public class SolvoZaProcess : WorkFlowInterface
    {
        /// <summary>
        /// Receives both the success trace and the failure entry of each procedure call.
        /// </summary>
        private COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();

        #region 测试数据库连接
        public bool TestConnection()
        {
            bool iRetVal = true;
            try
            {
                // The condition 1=2 returns no rows, so the query only proves that a connection
                // opens and newsoft.user_table can be queried.
                OracleHelper.ExecuteTextNonQuery(" select  * from newsoft.user_table where 1=2 ");
                iRetVal = true;
            }
            catch (Exception err)
            {
                // Any exception, from the connection, permissions or a missing table, becomes
                // false, and the detail is not logged.
                iRetVal = false;
            }

            return iRetVal;
        }
        #endregion

        #region 核对OA系统登录信息
        public bool VerifyOALoginInfo(string account, string password)
        {
            bool iRetVal = false;

            return iRetVal;
        }
        #endregion 

        #region 流程开始 & 增加流程
        public int ProcessStart(Int32 TaskID, Int32 StepID, string ProcessName, string Title, Int32 Level, string UserAccount, DateTime StartDate,Int32 ProcessTag)
        {
            Int32 iRetVal = 0;
            if (Title.Length == 0)
            {
                iRetVal = -100;
            }
            if (UserAccount.Length == 0)
            {
                iRetVal = -101;
            }
            // Only a zero TaskID stops the method before the database is touched.
            if (TaskID == 0)
                return -102;

            string ProcedureName = "newsoft.sp_process_start";


            // Dates are sent as Varchar2 text in yyyy-MM-dd HH:mm:ss with a 24-hour clock, so 2:05
            // pm reaches the procedure as 14:05:00 rather than as a date type.
            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("Level", OracleDbType.Int16, Level, ParameterDirection.Input));
            parameters.Add(new OracleParameter("Title", OracleDbType.Varchar2, Title, ParameterDirection.Input));
            parameters.Add(new OracleParameter("UserID", OracleDbType.Varchar2, UserAccount, ParameterDirection.Input));
            parameters.Add(new OracleParameter("StartDate", OracleDbType.Varchar2, StartDate.ToString("yyyy-MM-dd HH:mm:ss"), ParameterDirection.Input));
            parameters.Add(new OracleParameter("TaskID", OracleDbType.Long, TaskID, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ProcessName", OracleDbType.Varchar2, ProcessName, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ProcessTag", OracleDbType.Int16, ProcessTag, ParameterDirection.Input));

            // Every procedure in this class also receives the current company ID as
            // ThirdSystemTag, read anew on each call.
            parameters.Add(new OracleParameter("ThirdSystemTag", OracleDbType.Int16, new COSystemLib.Ado.SystemCompany().CompanyID, ParameterDirection.Input));           
            
            try
            {
                // The value from OracleHelper for the procedure call is passed back to the caller
                // unchanged.
                iRetVal = OracleHelper.ExecuteProcNonQuery(ProcedureName, parameters.ToArray());
                // Renders the call like SQL, with text values in quotes, for reading in the log;
                // it is never executed.
                dbLog.LogMessage(ProcedureName + "(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
            }
            catch (Exception err)
            {
                // Any failure, including a connection or procedure error, is reported as -110
                // after being logged with its exception.
                iRetVal = -110;

                
                dbLog.LogException(ProcedureName + "(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")", err);

    
            }
            return iRetVal;
        }
        #endregion 

        #region 结束流程
        public int ProcessFinish(Int32 TaskID, Int32 StepID, string ProcessName, DateTime EndDate, Int32 TaskState, Int32 ProcessTag)
        {
            Int32 iRetVal = 0;

            // As in ProcessStart, a zero TaskID returns -102 without calling the database.
            if (TaskID == 0)
                return -102;

  

            string ProcedureName = "newsoft.sp_process_finish";

            List<OracleParameter> parameters = new List<OracleParameter>();
            // Finishing a process sends TaskID, the end date and the two tags.
            parameters.Add(new OracleParameter("TaskID", OracleDbType.Long, TaskID, ParameterDirection.Input));
            parameters.Add(new OracleParameter("EndDate", OracleDbType.Varchar2, EndDate.ToString("yyyy-MM-dd HH:mm:ss"), ParameterDirection.Input));
            parameters.Add(new OracleParameter("ProcessTag", OracleDbType.Int16, ProcessTag, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ThirdSystemTag", OracleDbType.Int16, new COSystemLib.Ado.SystemCompany().CompanyID, ParameterDirection.Input));


            try
            {
                // The procedure's result is returned as is when the call succeeds.
                iRetVal = OracleHelper.ExecuteProcNonQuery(ProcedureName, parameters.ToArray());

                dbLog.LogMessage( ProcedureName + "(" + TaskID + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")");

                
            }
            catch (Exception err)
            {
                // The caller sees only -110 here; the exception and the rendered call go to the
                // database log.
                iRetVal = -110;
                dbLog.LogException( ProcedureName + "(" + TaskID + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")", err);
            }
            return iRetVal;
        }
        #endregion 

        #region 删除流程
        public int ProcessDelete(Int32 TaskID, string ProcessName, Int32 ProcessTag)
        {
            Int32 iRetVal = 0;
            if (TaskID == 0)
                return -102;

        
            // The delete procedure receives TaskID, ProcessTag and the company tag, nothing else.
            string ProcedureName = "newsoft.sp_process_delete";

            List<OracleParameter> parameters = new List<OracleParameter>();
            parameters.Add(new OracleParameter("TaskID", OracleDbType.Long, TaskID, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ProcessTag", OracleDbType.Int16, ProcessTag, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ThirdSystemTag", OracleDbType.Int16, new COSystemLib.Ado.SystemCompany().CompanyID, ParameterDirection.Input));


            try
            {
                // The result of the procedure call becomes the return value; a successful call is
                // traced below.
                iRetVal = OracleHelper.ExecuteProcNonQuery(ProcedureName, parameters.ToArray());

                dbLog.LogMessage( ProcedureName + "(" + TaskID + "," + ProcessTag + ")");
            }
            catch (Exception err)
            {
                // Failures return -110, the same code as in the other methods, so callers cannot
                // tell them apart by value.
                iRetVal = -110;
                dbLog.LogException( ProcedureName + "(" + TaskID + "'," + ProcessTag + ")", err);
            }
            return iRetVal;
        }
        #endregion  
 
        #region 增加步骤
        public int StepInsert(Int32 TaskID, Int32 StepID,string Title,string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount,Int32 ProcessTag)
        {
            Int32 iRetVal = 0;
            if (StepName.Length == 0)
            {
                iRetVal = -100;
            }
            if (UserAccount.Length == 0)
            {
                iRetVal = -101;
            }
            // A zero TaskID returns -102 before any parameter is built or the database is called.
            if (TaskID == 0)
                return -102;

            string ProcedureName = "newsoft.sp_step_insert";

            List<OracleParameter> parameters = new List<OracleParameter>();
            // The step is identified to the procedure by StepID together with TaskID, and
            // FromUserAccount names the account it came from.
            parameters.Add(new OracleParameter("StepID", OracleDbType.Long, StepID, ParameterDirection.Input));
            parameters.Add(new OracleParameter("TaskID", OracleDbType.Long, TaskID, ParameterDirection.Input));
            parameters.Add(new OracleParameter("StepName", OracleDbType.Varchar2, StepName, ParameterDirection.Input));
            parameters.Add(new OracleParameter("UserID", OracleDbType.Varchar2, UserAccount, ParameterDirection.Input));
            // ReceiveDate uses the same yyyy-MM-dd HH:mm:ss text as every other date here.
            parameters.Add(new OracleParameter("ReceiveDate", OracleDbType.Varchar2, ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss"), ParameterDirection.Input));
            parameters.Add(new OracleParameter("FromUserAccount", OracleDbType.Varchar2, FromUserAccount, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ProcessTag", OracleDbType.Int16, ProcessTag, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ThirdSystemTag", OracleDbType.Int16, new COSystemLib.Ado.SystemCompany().CompanyID, ParameterDirection.Input));

            try
            {
                iRetVal = OracleHelper.ExecuteProcNonQuery(ProcedureName, parameters.ToArray());

                // Success trace in the same SQL-like form as the other methods, listing the values
                // in parameter order.
                dbLog.LogMessage(ProcedureName + "(" + StepID.ToString() + "," + TaskID.ToString() + ",'" + StepName + "','" + UserAccount + "','" + ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss") + "','" + FromUserAccount + "'," + ProcessTag.ToString() + ")");
            }
            catch (Exception err)
            {
                // Any failure is logged with the rendered call and returned as -110.
                iRetVal = -110;
                dbLog.LogException(ProcedureName + "(" + StepID + "," + TaskID + ",'" + StepName + "','" + UserAccount + "','" + ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss") + "','" + FromUserAccount + "'," + ProcessTag + ")", err);
            }
            return iRetVal;
        }
        #endregion 

        #region 结束一步流程
        public int StepFinish(Int32 TaskID, Int32 StepID, string ProcessName, string UserAccount, DateTime EndDate,Int32 ProcessTag)
        {
            Int32 iRetVal = 0;
            // A zero TaskID returns -102 before the database is touched.
            if (TaskID == 0)
                return -102;   

            string ProcedureName = "newsoft.sp_step_finish";

            List<OracleParameter> parameters = new List<OracleParameter>();
            // Finishing a step sends StepID, TaskID, the end date and the two tags.
            parameters.Add(new OracleParameter("StepID", OracleDbType.Long, StepID, ParameterDirection.Input));
            parameters.Add(new OracleParameter("TaskID", OracleDbType.Long, TaskID, ParameterDirection.Input));
            parameters.Add(new OracleParameter("EndDate", OracleDbType.Varchar2, EndDate.ToString("yyyy-MM-dd HH:mm:ss"), ParameterDirection.Input));
            parameters.Add(new OracleParameter("ProcessTag", OracleDbType.Int16, ProcessTag, ParameterDirection.Input));
            parameters.Add(new OracleParameter("ThirdSystemTag", OracleDbType.Int16, new COSystemLib.Ado.SystemCompany().CompanyID, ParameterDirection.Input));

            try
            {
                // The value reported by OracleHelper is returned when the call succeeds.
                iRetVal = OracleHelper.ExecuteProcNonQuery(ProcedureName, parameters.ToArray());

                dbLog.LogMessage( ProcedureName + "(" + StepID + "," + TaskID + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")");

            }
            catch (Exception err)
            {
                // Failures are logged with the rendered call and returned as -110.
                iRetVal = -110;
                dbLog.LogException( ProcedureName + "(" + StepID + "," + TaskID + ",'" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")", err);

        
            }
            return iRetVal;
        }
        #endregion 
    }
}
