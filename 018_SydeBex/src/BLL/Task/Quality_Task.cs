/*
 * Data access for quality tasks and their steps: each method packs its arguments into a
 * ParameterList and runs a stored procedure through DataSource. Reads map table 0 to the main
 * entities, and later tables supply a total count, steps or files that are attached to those rows.
 * Writes add @ErrMsg as the first parameter and, when the return code is -9010 or lower, copy its
 * value into ReturnCode.Summary. GetByQueryForHX builds its own filter and sort text from numeric
 * request codes and the current user, then calls the same paging procedure as GetByQuery.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using System.Linq;
using SydeBex.Entity.Tenement;
using System.Security.Cryptography;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;
using SydeBex.Entity.Task;

namespace SydeBex.BLL.Task
{
    public class Quality_Task
    {
        /// <summary>
        /// 查询分页
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<TaskE> GetByQuery(SydeBex.EntityCondition.GetListByQueryE o, out int total)
        {
            // Condition and OrderStr go to the procedure unchanged; GetByQueryForHX builds these
            // same two values itself.
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_Task_GetByQuery_PDA", pList, ds);

            List<TaskE> lst = ConvertHelper<TaskE>.FillModel(ds.Tables[0]);
            // Table 1, when present, holds the total across all pages in its first cell; otherwise
            // the size of the returned page is used, e.g. a page of 20 rows gives total 20 even if
            // more rows exist.
            if (ds.Tables.Count > 1)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                total = lst.Count;
            }
            return lst;
        }

        /// <summary>
        /// 根据ID查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<TaskE> GetByID(long id)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_Task_GetByID_PDA", pList, ds);

            List<TaskE> lst = ConvertHelper<TaskE>.FillModel(ds.Tables[0]);
            // Steps (table 1) and files (table 2) are attached only to the first task, since an ID
            // lookup yields one task; with no task rows both are skipped.
            if (ds.Tables.Count > 1 && lst.Count>0)
            {
                lst[0].StepList = ConvertHelper<TaskStepE>.FillModel(ds.Tables[1]);
            }
            if (ds.Tables.Count > 2 && lst.Count > 0)
            {
                lst[0].FileList = ConvertHelper<FileE>.FillModel(ds.Tables[2]);
            }
            return lst;
        }

        /// <summary>
        /// Returns only the first result table, mapped to the assignable users of the given
        /// project.
        /// </summary>
        public List<TaskZPRXXE> GetUserByProject(TaskProjectE o)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ProjectID", SqlDbType.BigInt, 8, o.ProjectID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_Task_GetUserByProjectForDMC", pList, ds);
            return ConvertHelper<TaskZPRXXE>.FillModel(ds.Tables[0]);
        }

        public ReturnCode Save(List<TaskE> lst)
        {
            ReturnCode rc = new ReturnCode() { Code = 1 };

            // The whole list is serialized into one XML document, so all tasks are saved in a
            // single procedure call.
            string xml= COSystemLib.Base.XmlHelper<TaskE>.EntityToXmlNew(lst);
            ParameterList pList = new ParameterList();
            // @ErrMsg is added first with no value, which is why getParameter(0) reads it back
            // after the call.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            rc = DataSource.RunProc("Quality_Task_Save_PDA", pList);
            // Codes at or below -9010 carry a message in @ErrMsg; for any other code Summary is
            // left as DataSource returned it.
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        public List<TaskStepE> Assign(TaskE_Assign o, out ReturnCode rc)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@ToUserID", SqlDbType.BigInt, 8, o.ToUserID);
            pList.addParameter("@FromUserID", SqlDbType.BigInt, 8, o.FromUserID);
            DataSet ds = new DataSet();
            // rc is set even when the procedure returns no table, and in that case an empty step
            // list is returned.
            rc = DataSource.RunProc("Quality_Task_Assign_PDA", pList, ds);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            List<TaskStepE> lst = new List<TaskStepE>();
            if (ds.Tables.Count > 0)
            {
                lst = ConvertHelper<TaskStepE>.FillModel(ds.Tables[0]);
            }
            return lst;
        }
        /// <summary>
        /// Unpacks the step entity into the private overload, which passes each field as its own
        /// procedure parameter.
        /// </summary>
        public List<TaskStepE> SaveStep(TaskStepE o, out ReturnCode rc)
        {
            return SaveStep(o.ID, o.TaskID, o.StepStatus, o.OpUserID, o.OpDate, o.OpRemark,o.FollowUserID, o.OpResult, o.ServiceID,out rc);
        }
        List<TaskStepE> SaveStep(long iD, long taskID, byte stepStatus, long opUserID, DateTime opDate, string opRemark, long followUserID, byte opResult, long serviceID,out ReturnCode rc)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            pList.addParameter("@TaskID", SqlDbType.BigInt, 8, taskID);
            pList.addParameter("@StepStatus", SqlDbType.TinyInt, 1, stepStatus);
            pList.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            pList.addParameter("@OpDate", SqlDbType.DateTime, 8, opDate);
            pList.addParameter("@OpRemark", SqlDbType.NVarChar, 255, opRemark);
            pList.addParameter("@FollowUserID", SqlDbType.BigInt, 8, followUserID);
            pList.addParameter("@ServiceID", SqlDbType.BigInt, 8, serviceID);
            // Parameters are added by name, so their order here need not match the argument order,
            // but @ErrMsg must stay first for getParameter(0).
            pList.addParameter("@OpResult", SqlDbType.TinyInt, 1, opResult);

            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Quality_TaskStep_Save_PDA", pList, ds);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            List<TaskStepE> lst = new List<TaskStepE>();
            if (ds.Tables.Count > 0)
            {
                lst = ConvertHelper<TaskStepE>.FillModel(ds.Tables[0]);
            }
            return lst;
        }
        /// <summary>
        /// Deletes one step by ID and reports the procedure's error text in the same way as Save.
        /// </summary>
        public ReturnCode DelStep(long stepID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, stepID);
            ReturnCode rc = DataSource.RunProc("Quality_TaskStep_Del_PDA", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 获取工程项目工作列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<TaskE> GetByQueryForHX(TaskQuery_Requst o, out int total)
        {
            ParameterList pList = new ParameterList();
            string orderBy = "";
            string condition = "";
            // Ownership filters below use the logged-in user from SystemUsers, not a user ID taken
            // from the request.
            long UserID = SystemUsers.UserID;
            // Only codes 1 to 3 set a sort; any other value leaves orderBy empty.
            switch (o.OrderBy)
            {
                case 1://按时间
                    orderBy = " a.CreateDate desc ";
                    break;
                case 2://按类型
                    orderBy = " a.ClassType ";
                    break;
                case 3://按优先级
                    orderBy = " a.TaskTag desc  ";
                    break;
            }
            // Every fragment starts with " and ", so any combination of them can be appended one
            // after another.
            if (o.PrecinctID > 0)
                condition += " and a.HouseID =" + o.PrecinctID;
            // Example: DateBefore 7 keeps tasks created 0 to 6 days ago; a null CreateDate counts
            // as today.
            if (o.DateBefore > 0)
                condition += " and DateDiff(DD,isnull(A.CreateDate,GETDATE()),GETDATE())<" + o.DateBefore;
                // Without braces only the previous line belongs to that if, so this switch runs on
                // every request. A null EndDate counts as today and so as on time; an EndDate two
                // days past gives DateDiff 2, which counts as overdue. Codes other than 0 and 1
                // add no filter.
                switch (o.IsDelay)
                {
                    case 0://正常
                        condition += " and DateDiff(DD,isnull(A.EndDate,GETDATE()),GETDATE())<=0";
                        break;
                    case 1://超期
                        condition += " and DateDiff(DD,isnull(A.EndDate,GETDATE()),GETDATE())>0";
                        break;
                }
            // Request codes 2 to 5 map to stored statuses 0 to 3; code 1 or any other value adds
            // no status filter.
            switch (o.TaskStatus)
            {
                case 1://全部
                    break;
                case 2://待完成
                    condition += " and a.TaskStatus=0 ";
                    break;
                case 3://进行中
                    condition += " and a.TaskStatus=1 ";
                    break;
                case 4://完成
                    condition += " and a.TaskStatus=2 ";
                    break;
                case 5://终止
                    condition += " and a.TaskStatus=3 ";
                    break;
            }
            // Code 2 matches tasks on which the user performed any step, and code 4 matches tasks
            // with a step the user assigned; other codes add nothing.
            switch (o.TaskState)
            {
                case 1://经办任务
                    condition += " and a.FollowUserID=" + UserID; 
                    break;
                case 2://经手任务
                    condition += " and exists(select 1 from Quality_TaskStep t  where t.TaskID=a.ID  and t.OpUserID=" +UserID + " ) ";
                    break;
                case 3://发出任务
                    condition += " and a.SendUserID=" + UserID; 
                    break;
                case 4://审核任务
                    condition += "  and exists(select 1 from Quality_TaskStep t  where t.TaskID=a.ID and T.AssignFromUserID=" + UserID + "  ) ";
                    break;
            }
            switch (o.TaskTag)
            {
                case 1://一般优先级
                    condition += " and a.TaskTag=1";
                    break;
                case 2://较高优先级
                    condition += " and a.TaskTag=2";
                    break;
                case 3://最高优先级
                    condition += " and a.TaskTag=3";
                    break;
            }
            if (o.ClassType > 0)
                condition += " and a.ClassType=" + o.ClassType;
            if (o.TaskSource == 1)//来源内部
            {
                // A null or zero q.ID counts as internal, and any nonzero q.ID counts as a
                // complaint; the alias q must exist in the query the procedure runs.
                condition += " and isnull(q.ID,0)=0";
            }
            else if (o.TaskSource == 2)//来源投诉
            {
                condition += " and isnull(q.ID,0) <> 0";
            }

            // PageIndex and PageSize come straight from the request; only Condition and OrderBy
            // are built here.
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderBy);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_Task_GetByQuery_PDA", pList, ds);

            List<TaskE> lst = ConvertHelper<TaskE>.FillModel(ds.Tables[0]);
            if (ds.Tables.Count > 1)
            {
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            else
            {
                total = lst.Count;
            }
            // Table 2 holds the files for the whole page, and each task takes the rows whose
            // FileID matches its own, e.g. FileID 15 is selected with "FileID=15".
            if (lst.Count > 0 && ds.Tables.Count > 2)
            {
                for (int i = 0; i < lst.Count; i++)
                    lst[i].FileList = ConvertHelper<FileE>.FillModel(ds.Tables[2].Select("FileID=" + lst[i].FileID));
            }
            return lst;
        }

        public ReturnCode SaveForHX(List<TaskE> lst)
        {
            ReturnCode rc = new ReturnCode() { Code = 1 };

            string xml = COSystemLib.Base.XmlHelper<TaskE>.EntityToXmlNew(lst);
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@Xml", SqlDbType.Xml, -1, xml);
            // Same as Save except that @Mode is passed to the same procedure with the value 2.
            pList.addParameter("@Mode", SqlDbType.Int, 4, 2);
            rc = DataSource.RunProc("Quality_Task_Save_PDA", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 网页端删除任务
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode DelTask(long ID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            ReturnCode rc = DataSource.RunProc("Quality_Task_Del_PDA", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }


        /// <summary>
        /// 网页端工作列表概览
        /// </summary>
        /// <param name="o"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<TaskOverviewE> GetOverview(TaskQuery_Requst o,long userID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, o.PrecinctID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // Unlike GetByQueryForHX, the user ID here comes from the caller rather than from
            // SystemUsers.
            ReturnCode rc = DataSource.RunProc("Quality_Task_GetOverviewPDA", pList, dt);
            List<TaskOverviewE> lst = ConvertHelper<TaskOverviewE>.FillModel(dt);
            return lst;
        }

    }


}
