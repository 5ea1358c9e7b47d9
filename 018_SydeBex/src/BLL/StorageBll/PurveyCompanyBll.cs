/*
 * Fetches one page of suppliers for a stock material. It passes the material ID and a row-range
 * filter to the stored procedure Wygl_SH_StockPurveyCompanyPage_PDA, then maps the first result
 * table into MaterialPurveyCompanyPage objects.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.StorageEntity;

namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// PDA查询物料供应商Bll
    /// </summary>
    public class PurveyCompanyBll
    {
        #region 获取库存物料的供应商公共方法
        /// <summary>
        /// 获取库存物料的供应商
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<MaterialPurveyCompanyPage> GetStockPurveyCompany(StockCondition model)
        {
            //页码
            int rowBegin = 1;
            int rowEnd = 0;    
            // With PageIndex 3 and PageSize 10, rows 21 to 30 are taken. For page 1, rowBegin
            // stays 1 and rowEnd is 10.
            if (model.PageIndex > 1)
            {
                //A=（当前页数-1）*每页记录数+1
                rowBegin = (model.PageIndex - 1) * model.PageSize + 1;
                //B=每页记录数 * 当前页数
                rowEnd = model.PageIndex * model.PageSize;
            }
            else
            {
                rowEnd = model.PageIndex * model.PageSize;
            }

            // The range is sent as text through @PageCondition, so it filters on the Row column of
            // the procedure's result.
            string wherestr = string.Format(" WHERE Row BETWEEN {0} AND {1}  ", rowBegin, rowEnd);

            ParameterList parms = new ParameterList();
            parms.addParameter("@MaterialID", SqlDbType.BigInt, 8, model.MaterialID);
            parms.addParameter("@PageCondition", SqlDbType.NVarChar, 600, wherestr);
            DataSet ds = new DataSet();
            ReturnCode success1 = DataSource.RunProc("Wygl_SH_StockPurveyCompanyPage_PDA", parms, ds);

            // Only the first table of the returned DataSet is read. The ReturnCode in success1 is
            // not consulted.
            return ConvertHelper<MaterialPurveyCompanyPage>.FillModel(ds.Tables[0]);
        }
        #endregion

    }
}
