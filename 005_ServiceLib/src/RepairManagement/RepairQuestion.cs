/*
 * Manages the SR_RepairQuestion tree, in which each question points to its parent by ParentID and
 * siblings carry an OrderID. Inserting, updating and deleting tree nodes go through stored
 * procedures. The next-order lookup and the single-node read are parameterized SQL built here, and
 * Get returns a node together with its children's highest OrderID and its parent's ancestor path.
 */
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace ServiceLib.RepairManagement
{
	public class RepairQuestion
	{

        /// <summary>
        /// Returns the largest OrderID among the direct children of id; isnull turns the NULL that
        /// MAX gives over no rows into 0, so a leaf gives 0 and children ordered 1, 2, 5 give 5.
        /// </summary>
        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select  isnull(MAX(OrderID),0) from SR_RepairQuestion a with(nolock) where a.ParentID=@ID");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sb.ToString(), parameterList, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);

        }
        /// <summary>
        /// Passes the repair id alongside the parent id to the procedure and returns its rows as
        /// they come.
        /// </summary>
        public DataTable GetTreeNode(long parentID, long repairid)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            parameterList.addParameter("@RepairID", SqlDbType.BigInt, 8, repairid);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SR_RepairQuestion_GetTreeNode", parameterList, dt);
            return dt;
        }
        /// <summary>
        /// Sends every field of a node, with the current user, to
        /// SR_RepairQuestionTreeInsertUpdate; no result table is read, and only rc is returned.
        /// </summary>
        public ReturnCode TreeInsertUpdate(long iD, long parentID, int orderID, string QuestionName, string QuestionTab, string QuestionType, string MaterialType, string QuestionReason, string QuestionExtent, string ResponsibleUnit, string ApplicationScope)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            parameterList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            parameterList.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            parameterList.addParameter("@QuestionName", SqlDbType.NVarChar, 500, QuestionName);
            parameterList.addParameter("@QuestionTab", SqlDbType.NVarChar, 500, QuestionTab);
            parameterList.addParameter("@QuestionType", SqlDbType.NVarChar, 500, QuestionType);
            parameterList.addParameter("@MaterialType", SqlDbType.NVarChar, 500, MaterialType);
            parameterList.addParameter("@QuestionReason", SqlDbType.NVarChar, 500, QuestionReason);
            parameterList.addParameter("@QuestionExtent", SqlDbType.NVarChar, 500, QuestionExtent);
            parameterList.addParameter("@ResponsibleUnit", SqlDbType.NVarChar, 500, ResponsibleUnit);
            parameterList.addParameter("@ApplicationScope", SqlDbType.NVarChar, 500, ApplicationScope);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode rc = DataSource.RunProc("SR_RepairQuestionTreeInsertUpdate", parameterList);
            return rc;
        }
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // The batch first stores the children's highest OrderID in @ChildMaxOrderID, computed
            // as in GetChildMaxOrderID, then returns it as an extra column of the node row.
            sb.AppendLine("declare @ChildMaxOrderID int");
            sb.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from SR_RepairQuestion a with(nolock) where a.ParentID=@ID");
            sb.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            sb.AppendLine("from SR_RepairQuestion a with(nolock) ");
            // The self join on ParentID adds the parent's AncestorID and AncestorName; when a
            // node's ParentID matches no row these columns are NULL, but the node row is still
            // returned.
            sb.AppendLine("     left join SR_RepairQuestion b with(nolock) on a.ParentID=b.ID ");
            sb.AppendLine("where a.ID=@ID");
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sb.ToString(),parameterList, dt);
            return dt;
        }
        /// <summary>
        /// Returns only the rows of the procedure's first result; no total count is read here.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SR_RepairQuestion_GetByQuery", parameterList, dt);
            return dt;
        }
        /// <summary>
        /// Takes the same paging inputs as GetByQuery but calls
        /// SR_RepairQuestion_GetByQueryByRepairID; no separate repair id is passed, and the only
        /// filter sent is condition.
        /// </summary>
        public DataTable GetByQueryByRepairID(int pageSize, int currentPage, string condition, string orderby)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SR_RepairQuestion_GetByQueryByRepairID", parameterList, dt);
            return dt;
        }
        /// <summary>
        /// Deletion is left to SR_RepairQuestionDelete, so what happens to child nodes depends on
        /// that procedure; its result table is not read.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            DataTable dt = new DataTable();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            ReturnCode rc = DataSource.RunProc("SR_RepairQuestionDelete", parameterList, dt);
            return rc;
        }
	}
}
