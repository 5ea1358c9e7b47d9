/*
 * Pages building rows through a mobile (_PDA) stored procedure. SelectBuildByCondition passes its
 * filter, sort order and page to PageByProcedure, and any class in this assembly can reuse
 * PageByProcedure for other procedures that return the same two result sets.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Build
{
    /// <summary>
    /// 建筑(Wygl_Build_Build)
    /// </summary>
    public class Build
    {
        /// <summary>
        /// 按条件分页查询建筑；totalCount 为符合条件的总数
        /// </summary>
        public DataTable SelectBuildByCondition(string condition, string orderby, int pageIndex, int pageSize, out int totalCount)
        {
            return PageByProcedure("Wygl_Build_Build_GetByQuery_PDA", condition, orderby, pageIndex, pageSize, out totalCount);
        }

        /// <summary>
        /// 移动端(_PDA)分页查询存储过程：第一个结果集为当页数据，第二个为总数
        /// </summary>
        internal static DataTable PageByProcedure(string procedure, string condition, string orderby, int pageIndex, int pageSize, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet dataSet = new DataSet();
            DataSource.RunProc(procedure, paramList, dataSet);
            // With no result set at all, an empty table and a count of 0 are returned, so
            // Tables[0] is never indexed.
            if (dataSet.Tables.Count == 0)
            {
                totalCount = 0;
                return new DataTable();
            }
            // The total comes from the first cell of the second result set when that set has a
            // row; otherwise it falls back to the row count of the current page. For example, a
            // procedure returning only a 20-row page gives 20, while a second set holding 135
            // gives 135.
            totalCount = dataSet.Tables.Count > 1 && dataSet.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]) : dataSet.Tables[0].Rows.Count;
            return dataSet.Tables[0];
        }
    }
}
