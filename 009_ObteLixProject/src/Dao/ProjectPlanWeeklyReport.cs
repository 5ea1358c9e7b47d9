/*
 * Reads the weekly progress reports stored in Project_ProjectPlan_WeeklyReport_Flow along with the
 * state of their workflow task, and saves each report's material entry/exit and certification
 * detail rows. The detail rows arrive as delimited strings that SaveMaterial and SaveCertification
 * parse and rewrite, each inside its own SQL transaction, replacing whatever the task already had.
 * SaveWeeklyReportData runs the two saves in order, and SetDataTaskID later moves rows saved under
 * TaskID 0 to the real task ID.
 */
using System;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.Project.Model;
using COSystemLib.BPMWorkFlow;
namespace ObteLix.Project.Dao
{
    /// <summary>
    /// 项目进度计划-周报
    /// </summary>
    public class ProjectPlanWeeklyReport:NSDAOBase
    {
        //Project_ProjectPlan_WeeklyReport_Flow
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectPlanWeeklyReport()
        {
            TableName = "Project_ProjectPlan_WeeklyReport_Flow";
        }

        #region 查询
        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <returns></returns>
        private NSList<ProjectPlanWeeklyReportEntity> QueryByCondition(string condition, string orderBy)
        {
            // The report is inner-joined to BPMInstTasks in the workflow database named by
            // BPMDBSetting.DBName, so a report whose TaskID has no task row there is not returned.
            // TaskState carries that task's State, and the condition must begin with " and ".
            string sql = "select a.*,b.State as TaskState from "+TableName+" a," + BPMDBSetting.DBName + @"..BPMInstTasks b 
                        where a.TaskID=b.TaskID " + condition;
            // No ORDER BY is added when orderBy is empty, which leaves the row order to the
            // database.
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " order by " + orderBy;
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            return new NSList<ProjectPlanWeeklyReportEntity>(dt);
        }
        /// <summary>
        /// 获取项目的所有周报
        /// </summary>
        /// <returns></returns>
        public NSList<ProjectPlanWeeklyReportEntity> QueryByProject(long projectID)
        {
            return QueryByCondition(" and a.ProjectID="+projectID, "a.TaskID desc");
        }
        /// <summary>
        /// 根据TaskID查询 
        /// </summary>
        public ProjectPlanWeeklyReportEntity QueryByTaskID(int taskID)
        {
            // null comes back both when no report has this TaskID and when more than one row
            // matches.
            NSList<ProjectPlanWeeklyReportEntity> list = QueryByCondition(" and a.TaskID=" + taskID, "");
            if (list != null && list.Count == 1)
            {
                return list[0];
            }
            else return null;
        }
        #endregion
       
        #region 更新计划ID
        /// <summary>
        /// 设置周报对应的计划ID
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="newPlanID"></param>
        internal ReturnCode UpdatePlanID(int taskID, long newPlanID)
        {
            string sql = "update " + TableName + " set ProjectPlanID=" + newPlanID + " where TaskID=" + taskID;
            return DataSource.Execute(sql);
        }
        #endregion

        #region 项目的周报附件信息表

        /// <summary>
        /// 获取周报的材料进出场情况
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public DataTable GetWeeklyReportMaterial(int taskID)
        {
            // ROW_NUMBER adds an unnamed first column that numbers the rows 1, 2, 3 in TaskID
            // order.
            string sql = "select ROW_NUMBER() OVER(ORDER BY TaskID),MaterialType,MaterialName,BrandName,Pattern,MeasureUnit,MaterialCount,BidPrice,Summery,Remark from Project_WeeklyReport_Material_Detail where TaskID="+ taskID;
            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            return dt;
        }

        /// <summary>
        /// 获取周报的已确认签证/已报未确认签证明细
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="type">1-已确认签证，2-已报未确认签证</param>
        /// <returns></returns>
        public DataTable GetCertification(int taskID, int type)
        {
            // Type 1 returns confirmed certifications and type 2 reported but unconfirmed ones,
            // matching the Type values written by SaveCertification.
            string sql = "select ROW_NUMBER() OVER(ORDER BY TaskID),Name,Amount from Project_WeeklyReport_Certification where TaskID=" + taskID+" and Type="+type;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 保存周报面板中材料进出场，签证的原始数据（非最终金额）
        /// </summary>
        /// <returns></returns>
        public ReturnCode SaveWeeklyReportData(int taskID, int projectID, string material, string certification1, string certification2)
        {
            // The certification save runs only when the material save returns 100. The two run as
            // separate batches, so a certification failure leaves the new material rows in place.
            ReturnCode ret = SaveMaterial(taskID, projectID, material);
            if (ret.Code == 100)
            {
                ret = SaveCertification(taskID,projectID,certification1,certification2);
            }

            return ret;
        }

        /// <summary>
        /// 保存材料进出场明细
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="projectID"></param>
        /// <param name="detailData"></param>
        private ReturnCode SaveMaterial(int taskid, int projectID, string detailData)
        {
            // All statements go into one batch, and xact_abort on makes any runtime error roll
            // back the whole transaction, including the delete, so the old rows survive a failed
            // save.
            StringBuilder sql = new StringBuilder();
            ParameterList ps = new ParameterList();
            int rowIndex = 0;
            ReturnCode res = new ReturnCode();
            sql.Append("set xact_abort on begin transaction ");
            
            // Deleting first makes the save a full replacement of the task's rows, so an empty
            // detailData simply clears them.
            sql.AppendLine(" delete Project_WeeklyReport_Material_Detail where TaskID=" + taskid);           
            

            //格式 每行内容|分割，每列单元格∝分割
            foreach (string sdata in detailData.Split('|'))
            {
                if (string.IsNullOrEmpty(sdata))
                {
                    continue;
                }
                string[] rowData = sdata.Split('∝');
                // A row without exactly 10 cells ends the save with Code -1 before anything
                // reaches the database, because at this point the delete exists only in the
                // StringBuilder.
                if (rowData.Length != 10)
                {
                    res.Code = -1;
                    res.Summary = "材料进出场情况数据有误!";
                    return res;
                }
                // Numeric IDs are formatted into the SQL text, while cell values become parameters
                // suffixed with rowIndex so their names stay unique within the single batch. For
                // example, the first row uses @MaterialType0 and the second uses @MaterialType1.
                sql.AppendFormat(
    @" insert into Project_WeeklyReport_Material_Detail(
                                        TaskID,ProjectID,MaterialType,MaterialName,BrandName,Pattern,MeasureUnit,MaterialCount,BidPrice,Summery,Remark) 
                                        values({0},{1},@MaterialType{2},@MaterialName{2},@BrandName{2},@Pattern{2},@MeasureUnit{2},@MaterialCount{2},@BidPrice{2},@Summery{2},@Remark{2});", taskid, projectID, rowIndex);
                // Every cell, including count and price, is bound as NVarChar text of up to 4000
                // characters.
                ps.addParameter("@MaterialType" + rowIndex, SqlDbType.NVarChar, 4000, rowData[0]);
                ps.addParameter("@MaterialName" + rowIndex, SqlDbType.NVarChar, 4000, rowData[1]);
                ps.addParameter("@BrandName" + rowIndex, SqlDbType.NVarChar, 4000, rowData[2]);
                ps.addParameter("@Pattern" + rowIndex, SqlDbType.NVarChar, 4000, rowData[3]);
                ps.addParameter("@MeasureUnit" + rowIndex, SqlDbType.NVarChar, 4000, rowData[4]);
                ps.addParameter("@MaterialCount" + rowIndex, SqlDbType.NVarChar, 4000, rowData[5]);
                ps.addParameter("@BidPrice" + rowIndex, SqlDbType.NVarChar, 4000, rowData[6]);
                ps.addParameter("@Summery" + rowIndex, SqlDbType.NVarChar, 4000, rowData[7]);
                ps.addParameter("@Remark" + rowIndex, SqlDbType.NVarChar, 4000, rowData[8]);
                rowIndex++;
            }
            sql.Append(@"commit transaction ");
            return DataSource.Execute(sql.ToString(), ps);
        }

        /// <summary>
        /// 保存已确认，未确认签证明细
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="projectID"></param>
        /// <param name="certification1"></param>
        /// <param name="certification2"></param>
        private ReturnCode SaveCertification(int taskid, int projectID, string certification1, string certification2)
        {
            // The same replace-in-one-transaction pattern as SaveMaterial, writing certification1
            // rows with Type 1 and certification2 rows with Type 2.
            StringBuilder sql = new StringBuilder();
            ParameterList ps = new ParameterList();
            int rowIndex = 0;
            ReturnCode res = new ReturnCode();
            sql.Append("set xact_abort on begin transaction ");
           
            sql.AppendLine(" delete Project_WeeklyReport_Certification where TaskID=" + taskid);
            
            

            //格式 每行内容|分割，每列单元格∝分割
            foreach (string sdata in certification1.Split('|'))
            {
                if (string.IsNullOrEmpty(sdata))
                {
                    continue;
                }
                string[] rowData = sdata.Split('∝');
                // Each row needs exactly 3 cells; a malformed row returns -1 and nothing is
                // executed.
                if (rowData.Length != 3)
                {
                    res.Code = -1;
                    res.Summary = "已确认签证数据有误!";
                    return res;
                }
                sql.AppendFormat(
   @" insert into Project_WeeklyReport_Certification(TaskID,ProjectID,Name,Amount,Type) 
                                        values({0},{1},@Name{2},@Amount{2},{3});", taskid, projectID, rowIndex, 1);
                ps.addParameter("@Name" + rowIndex, SqlDbType.NVarChar, 4000, rowData[0]);
                ps.addParameter("@Amount" + rowIndex, SqlDbType.NVarChar, 4000, rowData[1]);
                rowIndex++;
            }            

            //格式 每行内容|分割，每列单元格∝分割
            foreach (string sdata in certification2.Split('|'))
            {
                if (string.IsNullOrEmpty(sdata))
                {
                    continue;
                }
                string[] rowData = sdata.Split('∝');
                if (rowData.Length != 3)
                {
                    res.Code = -1;
                    res.Summary = "已报未确认签证数据有误!";
                    return res;
                }
                sql.AppendFormat(
   @" insert into Project_WeeklyReport_Certification(TaskID,ProjectID,Name,Amount,Type) 
                                        values({0},{1},@Name{2},@Amount{2},{3});", taskid, projectID, rowIndex, 2);
                ps.addParameter("@Name" + rowIndex, SqlDbType.NVarChar, 4000, rowData[0]);
                ps.addParameter("@Amount" + rowIndex, SqlDbType.NVarChar, 4000, rowData[1]);
                rowIndex++;
            }
            sql.Append(@"commit transaction ");
            return DataSource.Execute(sql.ToString(), ps);
        }

        /// <summary>
        /// 提交后重新设置数据对应taskid
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="projectID"></param>
        public void SetDataTaskID(string taskID, long projectID)
        {
            // Both statements run in one batch and touch only this project's rows still marked
            // TaskID 0, such as those saved by SaveWeeklyReportData with taskID 0. The task ID is
            // sent as a VarChar parameter.
            string sql = "update Project_WeeklyReport_Material_Detail set TaskID=@TaskID where TaskID=0 and  ProjectID="+projectID+
                ";update Project_WeeklyReport_Certification set TaskID=@TaskID where TaskID=0 and  ProjectID="+projectID;
            ParameterList ps = new ParameterList();
            ps.addParameter("@TaskID", SqlDbType.VarChar, 20, taskID);

            DataSource.Execute(sql, ps);
        }
        #endregion
    }
}
