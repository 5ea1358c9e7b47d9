/*
 * Wraps three stored procedures for a user's friend list: a paged query, a bulk add and a bulk
 * delete. Each method copies fields from its argument into a ParameterList and passes it to
 * COSystemLib.DataSource.RunProc. The query fills a DataSet and maps its first table to MyFridendE
 * entities, while add and delete return the procedure's ReturnCode unchanged. No state is kept
 * between calls.
 */
using System.Collections.Generic;
using SydeBex.Entity.OA;
using System.Data;
using COSystemLib.Base;

namespace SydeBex.BLL.OA
{
    #region 朋友列表
    /// <summary>
    /// 朋友列表
    /// </summary>
    public class MyFridend
    {
        /// <summary>
        /// 按查询条件查询朋友信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MyFridendE> GetByQurey(MyFridendE_GetByQuery o)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            param.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            param.addParameter("@UserID", SqlDbType.BigInt, 4, o.UserID);
            DataSet ds = new DataSet();
            // The returned ReturnCode is not consulted here; the list is built from ds.Tables[0]
            // alone, so the procedure is expected to return its rows as the first result set.
            ReturnCode ret = COSystemLib.DataSource.RunProc("Office_MyFriend_GetByQuery", param, ds);
            return ConvertHelper<MyFridendE>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 添加朋友 
        /// </summary> 
        public ReturnCode AddByUserIDs(MyFridendE_Add o)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.Int, 4, o.UserID);
            // Size -1 on an NVarChar parameter maps to nvarchar(max), so UserIDs can carry several
            // IDs in one string, which the procedure splits itself.
            param.addParameter("@UserIDs", SqlDbType.NVarChar, -1, o.UserIDs);
            return COSystemLib.DataSource.RunProc("Office_MyFriend_AddByUsers", param);
        }
        /// <summary>
        /// 删除朋友
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode DelByUserIDs(MyFridendE_Add o)
        {

            // Takes the same MyFridendE_Add shape as AddByUserIDs and sends the same two
            // parameters, differing only in the procedure called.
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.Int, 4, o.UserID);
            param.addParameter("@UserIDs", SqlDbType.NVarChar, -1, o.UserIDs);
            return COSystemLib.DataSource.RunProc("Office_MyFriend_DelByUsers", param);
        }
    }
    #endregion

}
