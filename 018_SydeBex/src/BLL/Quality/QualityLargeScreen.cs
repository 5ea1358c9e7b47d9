/*
 * Feeds a quality dashboard from one stored procedure, Quality_QualityLargeScreen_Show, selecting
 * the data set with @Type. The seven Get methods pass codes 1 to 7 in turn and map the single
 * returned table onto the matching entity list. Each ReturnCode is kept in a local variable and
 * never checked, so a caller gets whatever rows the table holds. StrToJson separately turns a JSON
 * response envelope into a bare JSON array of its records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Web;
using SydeBex.Entity.Quality;
using Newtonsoft.Json;

namespace SydeBex.BLL.Quality
{
    /// <summary>
    /// Has no fields; every method is independent and may be called in any order.
    /// </summary>
    public class QualityLargeScreen
    {
        public List<OnlineItemE> GetOnlineItemCount()
        {
            ParameterList param = new ParameterList();
            // @Type = 1 selects the online-item figures; each sibling method differs only in this
            // code and in the entity type it maps to.
            param.addParameter("@Type", SqlDbType.Int, 8, 1);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_QualityLargeScreen_Show", param, dtList);
            List<OnlineItemE> listItem = ConvertHelper<OnlineItemE>.FillModel(dtList);
            return listItem;
        }

        public List<OnlineItemE> GetTaskFinishCount()
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Type", SqlDbType.Int, 8, 2);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_QualityLargeScreen_Show", param, dtList);
            List<OnlineItemE> listItem = ConvertHelper<OnlineItemE>.FillModel(dtList);
            return listItem;
        }

        public List<QualityIndicatorE> GetQualityIndicatorCount()
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Type", SqlDbType.Int, 8, 3);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_QualityLargeScreen_Show", param, dtList);
            List<QualityIndicatorE> listItem = ConvertHelper<QualityIndicatorE>.FillModel(dtList);
            return listItem;
        }

        public List<QualityCityE> GetCityNoPassFinishCount()
        {
            ParameterList param = new ParameterList();
            // Codes 4 and 5 both map to QualityCityE; the procedure decides which city figures
            // each code returns.
            param.addParameter("@Type", SqlDbType.Int, 8, 4);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_QualityLargeScreen_Show", param, dtList);
            List<QualityCityE> listItem = ConvertHelper<QualityCityE>.FillModel(dtList);
            return listItem;
        }

        public List<QualityCityE> GetCityPassCount()
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Type", SqlDbType.Int, 8, 5);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_QualityLargeScreen_Show", param, dtList);
            List<QualityCityE> listItem = ConvertHelper<QualityCityE>.FillModel(dtList);
            return listItem;
        }

        public List<TaskExpiredE> GetTaskExpiredCount()
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Type", SqlDbType.Int, 8, 6);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_QualityLargeScreen_Show", param, dtList);
            List<TaskExpiredE> listItem = ConvertHelper<TaskExpiredE>.FillModel(dtList);
            return listItem;
        }

        public List<MajorTaskFinishE> GetMajorTaskFinishCount()
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Type", SqlDbType.Int, 8, 7);
            DataTable dtList = new DataTable();
            ReturnCode ret = DataSource.RunProc("Quality_QualityLargeScreen_Show", param, dtList);
            List<MajorTaskFinishE> listItem = ConvertHelper<MajorTaskFinishE>.FillModel(dtList);
            return listItem;
        }

        /// <summary>
        /// Pulls Response.Data.Record out of the deserialized envelope and joins the records into a
        /// JSON array string.
        /// </summary>
        public string StrToJson(string returnmessage)
        {
            // Record is List<object>, so Json.NET keeps each JSON record as a token whose ToString
            // yields its JSON text.
            RsponseLargeScreen r = JsonConvert.DeserializeObject<RsponseLargeScreen>(returnmessage);
            List<object> lstScreen = r.Response.Data.Record;
            var json = new StringBuilder();
            json.Append("[");
            foreach (var item in lstScreen)
            {
                // Each record is followed by a comma; for two records the builder holds "[a,b,"
                // before the trim below.
                json.Append(item + ",");
            }
            // Only removes a comma when one was added; an empty Record list gives "[]".
            if (lstScreen.Count > 0)
            {
                // LastIndexOf finds the comma appended after the final record, so "[a,b," becomes
                // "[a,b".
                json.Remove(json.ToString().LastIndexOf(','), 1);
            }
            json.Append("]");
            return json.ToString().Trim();
        }
    }
}
