/*
 * Turns customer-clue statistics from the ObteLix sales layer into mobile response objects. Both
 * methods follow one pattern. The response is first set to success with an empty Record list. A
 * new SalesCustomerClue is then asked for a DataTable, each row becomes an entity added to Record,
 * and RecordCount is set to the row count. Any exception turns the response into code 4000 and
 * drops the exception's message.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections.Generic;

namespace SydeBex.BLL
{
    /// <summary>
    /// Holds no state; each call builds its own SalesCustomerClue, so calls share no data through
    /// this object.
    /// </summary>
    public class CustomerClue
    {
        /// <summary>
        /// 获取客户统计(返回Response类)
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData MobileCustomerClueCountSum(SydeBex.Entity.CustomerTrack.MobileCustomerClueCountQueryEntity queryEntity, Int64 UserID)
        {
            // Success is set before the query, so a null or empty table still returns 0000 with an
            // empty Record, and RecordCount is left as constructed.
            ResponseData respData = new ResponseData();
            respData.Record = new List<object>();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerClue salesCustomerClue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();


                System.Data.DataTable dtCustomerClueSummary = salesCustomerClue.MobileCustomerClueCountSum(queryEntity.PrecinctID, queryEntity.GroupID, queryEntity.ConsultantID, UserID);
                if (dtCustomerClueSummary != null && dtCustomerClueSummary.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCustomerClueSummary.Rows.Count; i++)
                    {
                        SydeBex.Entity.CustomerTrack.MobileCustomerClueCountEntity mobileEntity = new Entity.CustomerTrack.MobileCustomerClueCountEntity();
                        // Each row yields one entity with its type, value and name; a table of
                        // three rows gives three entities and RecordCount 3.
                        mobileEntity.SumValueType = PublicFuction.CNullToInt(dtCustomerClueSummary.Rows[i]["SumValueType"]);
                        mobileEntity.SumValue = PublicFuction.CNullToInt64(dtCustomerClueSummary.Rows[i]["SumValue"]);
                        mobileEntity.SumValueName = PublicFuction.CNullToStr(dtCustomerClueSummary.Rows[i]["SumValueName"]);
                        respData.Record.Add(mobileEntity);
                    }
                    // RecordCount is only assigned once the loop finishes, so if a row throws,
                    // Record may keep the entities already added while the code turns to 4000.
                    respData.RecordCount = dtCustomerClueSummary.Rows.Count;
                }

            }
            catch (Exception)
            {
                // The exception is swallowed here; callers see only the generic failure text, not
                // the cause.
                respData.NWRespCode = "4000";
                respData.NWErrMsg = "处理失败！";
            }
            return respData;
        }

        /// <summary>
        /// 指标统计(返回Response类)
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ResponseData MobileCustomerClueCountIndexSum(SydeBex.Entity.CustomerTrack.MobileCustomerClueCountIndexQueryEntity queryEntity, Int64 UserID)
        {
            ResponseData respData = new ResponseData();
            respData.Record = new List<object>();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerClue salesCustomerClue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();


                // The eight query fields are passed by position with UserID last, so their order
                // must match the parameters of the sales-layer method.
                System.Data.DataTable dtCustomerClueSummary = salesCustomerClue.MobileCustomerClueCountIndexSum(queryEntity.PrecinctID, queryEntity.GroupID
                    , queryEntity.ConsultantID, queryEntity.IndexType, queryEntity.StatisticsBeginDate, queryEntity.StatisticsEndDate, queryEntity.SumValueType,
                    queryEntity.FirstVisiteWay
                    , UserID);
                if (dtCustomerClueSummary != null && dtCustomerClueSummary.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCustomerClueSummary.Rows.Count; i++)
                    {
                        SydeBex.Entity.CustomerTrack.MobileCustomerClueCountIndexEntity mobileEntity = new Entity.CustomerTrack.MobileCustomerClueCountIndexEntity();
                        // Only value and name are read for index rows; no type column is mapped
                        // here.
                        mobileEntity.IndexValue = PublicFuction.CNullToInt64(dtCustomerClueSummary.Rows[i]["IndexValue"]);
                        mobileEntity.IndexValueName = PublicFuction.CNullToStr(dtCustomerClueSummary.Rows[i]["IndexValueName"]);
                        respData.Record.Add(mobileEntity);
                    }
                    respData.RecordCount = dtCustomerClueSummary.Rows.Count;
                }

            }
            catch (Exception)
            {
                respData.NWRespCode = "4000";
                respData.NWErrMsg = "处理失败！";
            }
            return respData;
        }
    }
}
