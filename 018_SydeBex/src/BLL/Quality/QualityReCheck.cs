/*
 * Fetches the recheck tasks of one user: the user ID goes to a single stored procedure as a
 * BigInt, and only the first result table is mapped to QualityReCheckE entities.
 */
using System.Collections.Generic;
using System.Data;

using COSystemLib;
using COSystemLib.Base;
namespace SydeBex.BLL.Quality
{
    public class QualityReCheck
    {
            /// <summary>
         /// 根据用户ID获取复查任务
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.Quality.QualityReCheckE> GetByUserID(Entity.Quality.QualityReCheckE_GetByUserID o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ReCheckUserID", SqlDbType.BigInt, 8, o.ReCheckUserID);
 
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecheck_GetByUserID_PDA", paramList, ds);
            return SydeBex.BLL.ConvertHelper<Entity.Quality.QualityReCheckE>.FillModel(ds.Tables[0]);
        }
         
    }
}
