/*
 * Backs the quality-inspection task flow with thin wrappers over stored procedures whose names end
 * in _PDA. Reads map result tables into entity lists, and the task list also attaches check
 * points, check contents and problems to each task by TaskID. Saves serialize the incoming list to
 * one XML document, pass it as a single @Xml parameter and return the procedure's ReturnCode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib;
using System.Data.SqlClient;
using COSystemLib.Base;
using SydeBex.Entity.Quality;

namespace SydeBex.BLL.Quality
{
    /// <summary>
    /// Holds no state; each method builds its own parameters and DataSet.
    /// </summary>
    public class QualityTask
    {
        /// <summary>
        /// 下载数量
        /// </summary>
        public List<QualityTaskE_DownCount> GetDownloadCount(QualityTaskE_DownRequest o)
        {
            ParameterList paras = new ParameterList();

            System.Data.DataSet ds = new System.Data.DataSet();
            // Counts are scoped by plan date and checking user, the same pair that GetDownloadList
            // filters on.
            paras.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, o.PlanDate);     //计划时间
            paras.addParameter("@CheckUserID", System.Data.SqlDbType.BigInt, 8, o.CheckUserID);   //检查人
            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_DownloadCount_PDA", paras, ds); //执行

            List<QualityTaskE_DownCount> info = ConvertHelper<QualityTaskE_DownCount>.FillModel(ds.Tables[0]);

            return info;
        }

        /// <summary>
        /// 查询质量检查计划任务列表
        /// </summary>
        public List<QualityTaskE> GetDownloadList(QualityTaskE_DownRequest o)
        {
            ParameterList paras = new ParameterList();

            System.Data.DataSet ds = new System.Data.DataSet();

            // The procedure does the paging from PageIndex and PageSize.
            paras.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, o.PageIndex);    //页码
            paras.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, o.PageSize);      //分页大小
            paras.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, o.PlanDate);     //计划时间
            paras.addParameter("@CheckUserID", System.Data.SqlDbType.BigInt, 8, o.CheckUserID);   //检查人


            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_DownloadList_PDA", paras, ds); //执行

            // Table 0 gives one task per row.
            List<QualityTaskE> info = ConvertHelper<QualityTaskE>.FillModel(ds.Tables[0]);

            //自定义检查项
            if (ds.Tables.Count > 4 && info.Count > 0)
            {
                // Child lists are filled only when the procedure returned at least five tables and
                // at least one task. Tables 2, 3 and 4 are each filtered by TaskID (task 42 builds
                // "TaskID=42"), so every task gets only its own check points, contents and
                // problems.
                for (int i = 0; i < info.Count; i++)
                {
                    info[i].CheckPointList = ConvertHelper<CheckPointListE>.FillModel(ds.Tables[2].Select("TaskID=" + info[i].ID)); //检查点
                    info[i].CheckContentList = ConvertHelper<CheckContentListE>.FillModel(ds.Tables[3].Select("TaskID=" + info[i].ID)); //检查项
                    info[i].ItemProblemList = ConvertHelper<ItemProblemListE>.FillModel(ds.Tables[4].Select("TaskID=" + info[i].ID)); //检查问题
                }
            }
           
            return info;
        }

        /// <summary>
        /// 保存 自定义检查项，向 Quality_QualityTask 表保存数据
        /// </summary>
        public ReturnCode Save(List<QualityTaskE_Save> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;

            // The whole list is serialized into one XML document and saved by a single procedure
            // call; the initial Code of 1 is overwritten by the procedure's result.
            string xml = XmlHelper<QualityTaskE_Save>.EntityToXmlNew(lst);

            ParameterList paras = new ParameterList();

            paras.addParameter("@Xml", SqlDbType.Xml, -1, xml);

            //执行添加
            rc = DataSource.RunProc("Quality_QualityTask_Save_PDA", paras);

            return rc;
        }
     

        /// <summary>
        /// 保存 自定义检查项，向 Quality_QualityTaskDetail 表保存数据
        /// </summary>
        public ReturnCode DetailUpload(List<QualityTaskDetailE_Save> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;

            string xml = XmlHelper<QualityTaskDetailE_Save>.EntityToXmlNew(lst);

            ParameterList paras = new ParameterList();

            // @ErrMsg must stay the first parameter added, because index 0 is read back below; it
            // gets no input value here.
            paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paras.addParameter("@Xml", SqlDbType.Xml, -1, xml);

            //执行添加
            rc = DataSource.RunProc("Quality_QualityTask_DetailUpload_PDA", paras);

            // Codes of -9010 and below take their summary from @ErrMsg instead, e.g. -9012 reports
            // that parameter's text while -1 keeps the summary RunProc returned.
            if (rc.Code <= -9010)
            {
                rc.Summary = paras.getParameter(0).Value.ToString();
            }

            return rc;
        }

        /// <summary>
        /// 新保存 Quality_QualityTaskDetail 表保存数据
        /// </summary>
        public ReturnCode DetailSave(List<QualityPlanDetailE_Save> lst)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 1;

            // Follows the same XML-in, ReturnCode-out path as Save, using the plan-detail entity
            // and its own procedure.
            string xml = XmlHelper<QualityPlanDetailE_Save>.EntityToXmlNew(lst);

            ParameterList paras = new ParameterList();

            paras.addParameter("@Xml", SqlDbType.Xml, -1, xml);

            //执行添加
            rc = DataSource.RunProc("Quality_QualityTask_DetailSave_PDA", paras);

            return rc;
        }

        /// <summary>
        /// 获取检查点类型
        /// </summary>
        public List<CheckPointTypeE> GetPointType()
        {
            // No parameters are sent; null is passed in place of a list, and only the first result
            // table is mapped.
            ParameterList paras = null;

            System.Data.DataSet ds = new System.Data.DataSet();

            ReturnCode rc = DataSource.RunProc("Quality_QualityTask_GetPointType_PDA", paras, ds); //执行

            List<CheckPointTypeE> info = ConvertHelper<CheckPointTypeE>.FillModel(ds.Tables[0]);
            return info;
        }

    }
}
