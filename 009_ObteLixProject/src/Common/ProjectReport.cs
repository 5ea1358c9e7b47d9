/*
 * Report data loaders in which most methods fill a DataSet from a named stored procedure via
 * DataSource.RunProc. Every procedure call passes SystemUsers.UserID as @userid, and the whole set
 * is returned, so a procedure may return several tables. Department ids go to the procedures as
 * VarChar even when the method takes a long. The long overloads of the two contract summaries
 * convert the id to text and delegate to the string versions. GetProjectType is the one plain
 * query and returns only its first table.
 */
using System;
using System.Web;
using System.Data;
using COSystemLib.Ado;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Project.Common
{
    /// <summary>
    /// 项目报表数据
    /// </summary>
    public class ProjectReport
    {
        /// <summary>
        /// 项目合同统计
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public DataSet ProjectContractSummery(string departmentID, DateTime begin, DateTime end)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@departmentID", SqlDbType.VarChar, 0, departmentID);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // The begin and end bounds are passed as full DateTime values, including any time
            // part.
            paramList.addParameter("@begin", SqlDbType.DateTime, 0, begin);
            paramList.addParameter("@end", SqlDbType.DateTime, 0, end);
            DataSet table = new DataSet();

            DataSource.RunProc("Project_Contract_Summery", paramList, table);
            return table;
        }

        public DataSet ProjectContractFlowSummery(string departmentID, DateTime date, bool year)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@departmentID", SqlDbType.VarChar, 0, departmentID);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // Only the year and month reach the procedure, because "yyyy-MM" drops the day and
            // time, so any two dates in the same month give the same report.
            paramList.addParameter("@date", SqlDbType.VarChar, 10, date.ToString("yyyy-MM"));
            DataSet table = new DataSet();
            // The year flag only swaps the procedure name, and both procedures get the same three
            // parameters.
            string procName = year ? "Project_Contract_Flow_Year_Summery" : "Project_Contract_Flow_Summery";
            DataSource.RunProc(procName, paramList, table);
            return table;
        }

        public DataSet ProjectContractSummery(long departmentID, DateTime begin, DateTime end)
        {
            // The id is turned into decimal text, e.g. 42 becomes "42", and the string version is
            // reused.
            return ProjectContractSummery(departmentID.ToString(), begin, end);
        }

        public DataSet ProjectContractFlowSummery(long departmentID, DateTime date, bool year)
        {
            return ProjectContractFlowSummery(departmentID.ToString(), date, year);
        }


        public DataTable GetProjectType()
        {
            // The ParamTypeID is fixed, and unlike the procedures, this query applies no user or
            // department filter.
            string sqlQuery = @"SELECT ParamValueName FROM System_ParamValue WHERE ParamTypeID = 201005";
            DataSet table = new DataSet();

            DataSource.Query(sqlQuery, table);
            // Tables[0] holds the query's single result.
            return table.Tables[0];
        }

        /// <summary>
        /// 工作计划完成报表
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public DataSet WorkPlanCompleteRepor(long departmentID, long parentid, string begin, string end)
        {
            ParameterList paramList = new ParameterList();
            // The long department id is given to a VarChar parameter, as the string-based reports
            // do.
            paramList.addParameter("@departmentID", SqlDbType.VarChar, 0, departmentID);
            paramList.addParameter("@parentid", SqlDbType.BigInt, 8, parentid);
            // begin and end are strings bound to Date-typed parameters, so they must hold text
            // that converts to a date.
            paramList.addParameter("@begin", SqlDbType.Date, 0, begin);
            paramList.addParameter("@end", SqlDbType.Date, 0, end);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet table = new DataSet();

            DataSource.RunProc("Project_WorkPlan_Complete_Report", paramList, table);
            return table;
        }

        /// <summary>
        /// 延期原因报表
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public DataSet WorkPlanTimeOutReasonReport(long departmentID, long parentid, string begin, string end)
        {
            // This sends the same five parameters as WorkPlanCompleteRepor, but runs the time-out
            // reason procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@departmentID", SqlDbType.VarChar, 0, departmentID);
            paramList.addParameter("@parentid", SqlDbType.BigInt, 8, parentid);
            paramList.addParameter("@begin", SqlDbType.Date, 0, begin);
            paramList.addParameter("@end", SqlDbType.Date, 0, end);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet table = new DataSet();

            DataSource.RunProc("Project_WorkPlan_TimeOutReason_Report", paramList, table);
            return table;
        }

        /// <summary>
        /// 按回访部门统计
        /// </summary>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public DataSet RevisitSum(long departmentID, int revisitState)
        {
            // This takes no dates, so the result depends only on the department text, revisitState
            // and the user id.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@departmentID", SqlDbType.VarChar, 0, departmentID);
            paramList.addParameter("@revisitState", SqlDbType.Int, 0, revisitState);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet table = new DataSet();

            DataSource.RunProc("Project_RevisitSum_Report", paramList, table);
            return table;
        }

        /// <summary>
        /// 按部门、时间统计
        /// </summary>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public DataSet RevisitCompanySum(long departmentID, int revisitState, int type)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@departmentID", SqlDbType.VarChar, 0, departmentID);
            paramList.addParameter("@revisitState", SqlDbType.Int, 0, revisitState);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // This adds @type to the parameters RevisitSum sends.
            paramList.addParameter("@type", SqlDbType.Int, 8, type);
            DataSet table = new DataSet();

            DataSource.RunProc("Project_RevisitCompanySum_Report", paramList, table);
            return table;
        }

        /// <summary>
        /// 进度款统计
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public DataSet ProjectContractFundSummery(long departmentID,int type)
        {
            // Like the revisit reports, this takes no dates, only the department text, the user id
            // and @type.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@departmentID", SqlDbType.VarChar, 0, departmentID);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paramList.addParameter("@type", SqlDbType.Int, 0, type);
            DataSet table = new DataSet();

            DataSource.RunProc("Project_Contract_Fund_Summery", paramList, table);
            return table;
        }

        /// <summary>
        /// DashBoard合同分析统计
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public DataSet ProjectContractDashboard(DateTime date)
        {
            ParameterList paramList = new ParameterList();
            // This is the only report here without a department parameter, so the date and the
            // user id alone select the data.
            paramList.addParameter("@date", SqlDbType.DateTime, 0, date);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet table = new DataSet();

            DataSource.RunProc("Project_Contract_Dashboard", paramList, table);
            return table;
        }
    }
}
