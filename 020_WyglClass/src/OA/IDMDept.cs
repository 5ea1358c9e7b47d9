/*
 * Reads and updates IDM_Dept department rows through DataSource. It offers a paged listing through
 * a stored procedure, a single-row lookup that also returns the ancestor name of the linked ERP
 * department, an update that links a row to an ERP department id, and a child-node query for
 * building a tree. No state is kept between calls; each method fills its own DataSet or DataTable.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
namespace WyglClass.OA
{
    public class IDMDept
    {
        public DataTable QueryIDMDeptList(Hashtable ht, out long totalCount)
        {
            DataSet dsData = new DataSet();
            // The Hashtable entries become the procedure's parameters.
            ParameterList paramList = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_IDMDept_Query", paramList, dsData);
            // The procedure must return two result sets: the total count in row 0, column 0 of the
            // first, then the page of rows in the second. An empty first set makes Rows[0] throw.
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(dsData.Tables[0].Rows[0][0]);
            return dsData.Tables[1];
        }
        /// <summary>
        /// 查询部门对应ERP关系
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public DataTable QueryIDMDeptInfo(long CID)
        {
            // The LEFT JOIN keeps departments with no matching System_Department row, and
            // ERPAncestorName is then null. NOLOCK reads without taking shared locks.
            string sqlstr = "SELECT D.*,B.AncestorName ERPAncestorName FROM IDM_Dept D WITH (NOLOCK)\r\n"
                            + "LEFT JOIN System_Department B WITH (NOLOCK) ON D.ERPDeptID=B.DepartmentID\r\n"
                             + "WHERE D.ID=" + CID; DataTable dtdata = new DataTable();
            DataSource.Query(sqlstr, null, dtdata);
            return dtdata;
        }
        /// <summary>
        /// 连接ERP子系统部门关系
        /// </summary>
        /// <param name="CID">部门关系ID</param>
        /// <param name="ERPDeptID">ERP部门ID</param>
        /// <returns></returns>
        public ReturnCode UpdateConnectERPDept(long CID,string ERPDeptID)
        {
            // Null becomes an empty string, and each quote is doubled, so A'B is written as 'A''B'
            // and stays one literal.
            string sqlstr = "UPDATE IDM_Dept SET ERPDeptID='" + (ERPDeptID ?? "").Replace("'", "''") + "',"
                              + "UpdateUserID=" + SystemUsers.UserID + ",UpdateTime=GETDATE() WHERE ID=" + CID;
            return DataSource.Execute(sqlstr);
        }


        public DataTable QueryChildNodes(string ParentDeptNum) 
        {
            // HasChild is 1 when any non-deleted row names this row's DeptNum as its parent. A
            // caller can then know a node expands without another query.
            string sqlstr = "SELECT *,case when Exists(Select Top 1 1 From IDM_Dept B WITH(NOLOCK) Where B.ParentDeptNum=D.DeptNum and B.ISDel=0) then 1 else 0 end as HasChild  \r\n"
                           + "FROM IDM_Dept D where ISDel=0 and ParentDeptNum='" + (ParentDeptNum ?? "").Replace("'", "''") + "'";
            DataTable dtdata = new DataTable();
            DataSource.Query(sqlstr, null, dtdata);
            return dtdata;
        }
    }
}
