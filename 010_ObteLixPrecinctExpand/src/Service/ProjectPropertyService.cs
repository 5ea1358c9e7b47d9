/*
 * Stores and reads the property records of a project. BatchSave replaces the whole set in one SQL
 * transaction by deleting the project's rows and inserting the given list. QueryByProjectID reads
 * them back along with each property type's display name.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace ObteLix.PrecinctExpand.Service
{
    /// <summary>
    /// 描    述：项目物业信息 service
    /// </summary>
    public class ProjectPropertyService : NSDAOBase
    {
        public ReturnCode BatchSave(Int64 ProjectID, List<Model.ProjectPropertyEntity> list)
        {
            ReturnCode rt = new ReturnCode();
            rt.Code = 100;

            System.Text.StringBuilder term = new System.Text.StringBuilder();
            ParameterList pList = new ParameterList();

            // Every statement goes into one batch. After each write, @@ERROR is checked, and a
            // non-zero value rolls back and returns, so the closing SELECT 1 is never reached.
            term.AppendLine(" begin TRANSACTION ");
            term.AppendLine(" delete ProjectExpand_ProjectProperty where ProjectID= " + ProjectID);
            term.AppendLine(" IF @@ERROR<>0 BEGIN ROLLBACK Return end ");

            // A null or empty list still runs the delete, which leaves the project with no
            // property rows.
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var o = list[i];
                    term.AppendLine(" insert into ProjectExpand_ProjectProperty(ProjectID,PropertyType,BuildArea,PropertyManageFee,HasPublicEnergyFee,PublicEnergyFeeType,PublicEnergyFee,CreateUserID,UpdateUserID,Remark)");
                    // Numeric fields are written into the SQL text. Each Remark gets its own
                    // indexed parameter, for example @Remark0 and @Remark1 for two items. {7}
                    // fills both CreateUserID and UpdateUserID with the current user.
                    term.AppendLine(
string.Format(" values({0},{1},{2},{3},{4},{5},{6},{7},{7},@Remark{8})", ProjectID, o.PropertyType, o.BuildArea, o.PropertyManageFee, o.HasPublicEnergyFee ? "1" : "0", o.PublicEnergyFeeType, o.PublicEnergyFee, SystemUsers.UserID, i));
                    pList.addParameter("@Remark" + i, SqlDbType.VarChar, 0, o.Remark ?? "");
                    term.AppendLine(" IF @@ERROR<>0 BEGIN ROLLBACK Return end ");
                }
            }

            term.AppendLine(" select 1 ");
            term.AppendLine(" commit TRANSACTION ");

            DataTable st = new DataTable();
            rt = DataSource.Query(term.ToString(), pList, st);
            // The SELECT 1 row exists only when the batch reached the commit. An empty table
            // therefore marks a rolled-back save and sets Code to -1.
            if (st.HasErrors || st.Rows.Count == 0)
            {
                rt.Code = -1;
                rt.Summary = "保存物业信息失败!";
            }


            return rt;
        }
        /// <summary>
        /// 根据项目ID获取相应的物业信息
        /// </summary>
        /// <param name="projectID"></param>
        public NSList<Model.ProjectPropertyEntity> QueryByProjectID(Int64 projectID)
        {
            // The LEFT JOIN keeps property rows whose type has no name under parameter type
            // 251071. Their PropertyTypeName is null.
            string term = @"select pp.*,pvPropertyType.ParamValueName as  PropertyTypeName from ProjectExpand_ProjectProperty pp
                left join System_ParamValue pvPropertyType on pvPropertyType.ParamTypeID = 251071
                 and pvPropertyType.ParamValue = pp.PropertyType
                where pp.ProjectID=" + projectID;

            DataTable dt = new DataTable();
            DataSource.Query(term, null, dt);
            return new NSList<Model.ProjectPropertyEntity>(dt);

        }
    }
}
