/*
 * Persists standard templates in Project_StandardTemplate, each holding a name and a WorkItemIDs
 * string. Save stamps the update fields. It then either updates by ID or, when ID is 0, stamps the
 * creation fields, inserts, and takes the new identity as the model's ID. QueryAllTemplate lists
 * every template together with the user names of its creator and last updater.
 */
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;
using ObteLix.Project.Model;
using System;

namespace ObteLix.Project.Dao
{
    public class StandardWorkTemplate : NSDAOBase
    {
        public StandardWorkTemplate()
            : base()
        {
            this.TableName = "Project_StandardTemplate";
        }

        /// <summary>
        /// Reads the new identity from the first cell of the batch result. It converts through
        /// Int32, so identities beyond Int32.MaxValue throw OverflowException.
        /// </summary>
        public Int64 Add(StandardWorkTemplateEntity model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Project_StandardTemplate(");
            strSql.Append("TemplateName ,WorkItemIDs ,CreateDateTime ,CreateUserID ,UpdateDateTime ,UpdateUserID)");
            strSql.Append(" values (");
            strSql.Append("@TemplateName ,@WorkItemIDs ,@CreateDateTime ,@CreateUserID ,@UpdateDateTime ,@UpdateUserID)");
            strSql.Append(";select @@IDENTITY");
            ParameterList p = new ParameterList();
            p.addParameter("@TemplateName", SqlDbType.VarChar, 50, model.TemplateName);
            // WorkItemIDs is stored as one string, with the parameter sized at 200 characters.
            p.addParameter("@WorkItemIDs", SqlDbType.VarChar, 200, model.WorkItemIDs);
            p.addParameter("@CreateDateTime", SqlDbType.DateTime, 0, model.CreateDateTime);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, model.CreateUserID);
            p.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), p, dt);
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Only the name, WorkItemIDs and update stamp change; CreateDateTime and CreateUserID keep
        /// their inserted values.
        /// </summary>
        public ReturnCode Update(StandardWorkTemplateEntity model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update Project_StandardTemplate set ");
            strSql.Append("TemplateName=@TemplateName,");
            strSql.Append("WorkItemIDs=@WorkItemIDs,");
            strSql.Append("UpdateDateTime=@UpdateDateTime,");
            strSql.Append("UpdateUserID=@UpdateUserID");
            strSql.Append(" where ID=@ID");
            ParameterList p = new ParameterList();

            p.addParameter("@TemplateName", SqlDbType.VarChar, 50, model.TemplateName);
            p.addParameter("@WorkItemIDs", SqlDbType.VarChar, 200, model.WorkItemIDs);
            p.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, model.UpdateDateTime);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);

            p.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);
            return DataSource.Execute(strSql.ToString(), p);
        }

        /// <summary>
        ///保存
        /// </summary>
        public long Save(StandardWorkTemplateEntity model)
        {
            // Both branches get the current time and user as the update stamp before the ID
            // decides between edit and insert.
            model.UpdateDateTime = DateTime.Now;
            model.UpdateUserID = SystemUsers.UserID;

            if (model.ID != 0) //编辑
            {
                this.Update(model);
            }
            else //新增
            {
                model.CreateDateTime = DateTime.Now;
                model.CreateUserID = SystemUsers.UserID;
                // Add's return value is written back into the model, so the caller's object
                // carries the new ID after Save.
                model.ID = this.Add(model);
            }
            return model.ID;
        }

        public NSList<StandardWorkTemplateEntity> QueryAllTemplate()
        {
            // The inner joins leave out any template whose CreateUserID or UpdateUserID has no
            // matching System_Users row. With no ORDER BY, the row order is not fixed by the
            // query.
            string sql = @"
SELECT a.*,b.UserName CreateUserName,c.UserName UpdateUserName FROM Project_StandardTemplate a 
JOIN dbo.System_Users b ON a.CreateUserID=b.UserID
JOIN dbo.System_Users c ON a.UpdateUserID=c.UserID";
            DataTable dt = new DataTable();
            // An empty parameter list is passed because the statement has no parameters.
            DataSource.Query(sql.ToString(), new ParameterList(), dt);
            return new NSList<StandardWorkTemplateEntity>(dt);
        }
    }
}
