/*
 * Writes and reads SR_RepairPerson rows, whose values RepairPersonE carries as plain properties.
 * Inserts and updates both go through the SR_RepairPerson_Save procedure. Paged lists and tree
 * nodes come from their own procedures, while the single-row read and the delete use SQL built
 * here.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using COSystemLib.Ado;
namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// Plain holder of the values sent to the save procedure; no checks are made on them here.
    /// </summary>
    public class RepairPersonE
    {
        public long ID { get; set; }
        public long PrecinctID { get; set; }
        public string Name { get; set; }
        public string IDCardNum { get; set; }
        public string EMSAccount { get; set; }
        public int RepairJob { get; set; }
    }
	public class RepairPerson
	{
        public ReturnCode Insert(RepairPersonE RepairPerson, out long id)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, RepairPerson.PrecinctID);
            parameterList.addParameter("@Name", SqlDbType.NVarChar, 500, RepairPerson.Name);
            parameterList.addParameter("@IDCardNum", SqlDbType.NVarChar, 500, RepairPerson.IDCardNum);
            parameterList.addParameter("@EMSAccount", SqlDbType.NVarChar, 500, RepairPerson.EMSAccount);
            parameterList.addParameter("@RepairJob", SqlDbType.Int, 8, RepairPerson.RepairJob);   
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SR_RepairPerson_Save", parameterList, dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        public ReturnCode Update(RepairPersonE RepairPerson)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, RepairPerson.ID);
            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, RepairPerson.PrecinctID);
            parameterList.addParameter("@Name", SqlDbType.NVarChar, 500, RepairPerson.Name);
            parameterList.addParameter("@IDCardNum", SqlDbType.NVarChar, 500, RepairPerson.IDCardNum);
            parameterList.addParameter("@EMSAccount", SqlDbType.NVarChar, 500, RepairPerson.EMSAccount);
            parameterList.addParameter("@RepairJob", SqlDbType.Int, 8, RepairPerson.RepairJob); 
            parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SR_RepairPerson_Save", parameterList, dt);
            return rc;
        }
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, 
            out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            // The current user is passed along with the paging values; table 0 of the result holds
            // the page and the first cell of table 1 the total count.
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("SR_RepairPerson_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same query with the total count dropped.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// Returns the rows SR_RepairPerson_GetTreeNode gives for the parent id; the procedure's rc
        /// is not passed on.
        /// </summary>
        public DataTable GetTreeNode(long parentID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("SR_RepairPerson_GetTreeNode", parameterList, dt);
            return dt;
        }
        public DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();

            // Adds the precinct's HouseName from CRM_HouseInfo, and the left join keeps the person
            // row when the precinct is missing; the extra newline beside AppendLine only adds
            // blank lines to the text, and id is a long, so only digits reach it.
            sb.AppendLine("select a.*,b.HouseName from SR_RepairPerson a with(nolock) \n");
            sb.AppendLine("left join CRM_HouseInfo b with(nolock) on b.ID=a.PrecinctID \n");     
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        public ReturnCode DeletePerson(string ids)
        {
            // As in the exempt-record delete, only parts that parse as long survive, so "3,a, 7"
            // deletes IDs 3 and 7.
            StringBuilder safeIds = new StringBuilder();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    if (safeIds.Length > 0)
                    {
                        safeIds.Append(",");
                    }
                    safeIds.Append(value);
                }
            }
            ReturnCode rc = new ReturnCode();            
            rc = DataSource.Execute("delete from SR_RepairPerson where ID in(" + safeIds.ToString() + ")", null);
            return rc;
        }
	}
}
