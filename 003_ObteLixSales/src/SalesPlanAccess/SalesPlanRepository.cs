/*
 * Runs Sales_Plan-style reads and writes through COSystemLib.DataSource, with no state kept
 * between calls. Each method builds its command text by appending TextDecoder.x fragments to a
 * StringBuilder, or takes one fragment whole, and binds typed values through a ParameterList.
 * Write methods pass Execute's ReturnCode straight back. Read methods either return a DataTable as
 * filled or turn rows into Plan objects through MapPlan, which GetPlan and GetPlans share.
 * QueryPlan is the single-record lookup behind both GetPlan and GetPlanJson, and the two
 * user-scoped queries also bind COSystemLib.Ado.SystemUsers.UserID, read at the moment of the
 * call.
 */
#pragma warning disable 1591

namespace SalesPlanAccess
{
    using System;
    
    
    /// <summary>
    /// SalesPlanRepository 的摘要说明
    /// </summary>
    internal class SalesPlanRepository
    {
        /// <summary>
        /// The constructor sets nothing, so any instance behaves the same and can be created per
        /// call.
        /// </summary>
        public SalesPlanRepository()
        {
        }

        /// <summary>
        /// 根据主键判断销售计划是否存在
        /// </summary>
        /// <param name="sI">销售计划表主键ID</param>
        /// <returns></returns>
        public Boolean PlanExists(int sI)
        {
            // The command is made of two appended fragments and is run as a query rather than
            // Execute, because the answer is read back from the result set.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(TextDecoder.x("")); 
            sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA=")); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            // The key is bound as a 4-byte Int under the same parameter name that DeletePlan,
            // UpdatePlanItems and QueryPlan use for their integer key.
            parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, sI);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql.ToString(), parameters, dt);
            // Only the first cell of the first row is checked, compared as text with a
            // TextDecoder.x value, so any other value gives false; if the query returns no rows,
            // Rows[0] throws IndexOutOfRangeException instead of returning false.
            return dt.Rows[0][0].ToString() == TextDecoder.x("MQA=");
        }
        
        /// <summary>
        /// 新增计划返回受影响行数
        /// </summary>
        /// <param name="_model">实体Plan</param>
        /// <returns>int</returns>
        public int InsertPlan(ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan _model)
        {
            // Seven fragments are appended in order to form one batch, so the order of the Append
            // calls matters; the last fragment lets the batch return a single value that is read
            // below.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(TextDecoder.x("aQBuAHMAZQByAHQAIABpAG4AdABvACAAUwBhAGwAZQBzAF8AUABsAGEAbgAoAA==")); 
            sql.Append(TextDecoder.x("VQBzAGUAcgBJAEQALABQAGwAYQBuAFQAeQBwAGUALABQAHIAZQBjAGkAbgBjAHQASQBEACwAUABsAGEAbgBEAGEAdABlACwASQB0AGUAbQBKAHMAbwBuACwA")); 
            sql.Append(TextDecoder.x("")); 
            sql.Append(TextDecoder.x("IAB2AGEAbAB1AGUAcwAgACgA")); 
            sql.Append(TextDecoder.x("QABVAHMAZQByAEkARAAsAEAAUABsAGEAbgBUAHkAcABlACwAQABQAHIAZQBjAGkAbgBjAHQASQBEACwAQABQAGwAYQBuAEQAYQB0AGUALABAAEkAdABlAG0ASgBzAG8AbgAsAA==")); 
            sql.Append(TextDecoder.x("QABBAGQAZABUAGkAbQBlACwAQABTAHQAYQApAA==")); 
            sql.Append(TextDecoder.x("OwBzAGUAbABlAGMAdAAgAEAAQABJAEQARQBOAFQASQBUAFkA")); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            // UserID and PrecinctID are bound as 8-byte BigInt, while PlanType is cast from its
            // enum to int and bound as a 4-byte Int.
            parameters.addParameter(TextDecoder.x("QABVAHMAZQByAEkARAA="), System.Data.SqlDbType.BigInt, 8, _model.UserID);
            parameters.addParameter(TextDecoder.x("QABQAGwAYQBuAFQAeQBwAGUA"), System.Data.SqlDbType.Int, 4, ((int)(_model.PlanType)));
            parameters.addParameter(TextDecoder.x("QABQAHIAZQBjAGkAbgBjAHQASQBEAA=="), System.Data.SqlDbType.BigInt, 8, _model.PrecinctID);
            // PlanDate is bound as SqlDbType.Date, so any time-of-day part of the model's value is
            // not part of the bound type.
            parameters.addParameter(TextDecoder.x("QABQAGwAYQBuAEQAYQB0AGUA"), System.Data.SqlDbType.Date, 3, _model.PlanDate);
            parameters.addParameter(TextDecoder.x("QABJAHQAZQBtAEoAcwBvAG4A"), System.Data.SqlDbType.VarChar, -1, _model.ItemJson);
            // AddTime is not taken from the model: it is stamped with the local clock at the
            // moment of insertion, so whatever the caller set on _model.AddTime is ignored.
            parameters.addParameter(TextDecoder.x("QABBAGQAZABUAGkAbQBlAA=="), System.Data.SqlDbType.DateTime, 0, DateTime.Now);
            parameters.addParameter(TextDecoder.x("QABTAHQAYQA="), System.Data.SqlDbType.Int, 4, _model.Sta);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql.ToString(), parameters, dt);
            // The returned int is the first cell of the first result row, whatever the batch
            // yields there, not a count computed in C#; a DBNull in that cell makes
            // Convert.ToInt32 throw InvalidCastException, and an empty result makes Rows[0] throw.
            return System.Convert.ToInt32(dt.Rows[0][0]);
        }
        
        /// <summary>
        /// 修改明细、编辑该计划的状态
        /// </summary>
        /// <param name="_model">实体Plan</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdatePlanItems(ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan _model)
        {
            // Only ItemJson and Sta are written from the model, keyed by _model.ID, so the caller
            // must load or set ID first; other fields of the model are not bound.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(TextDecoder.x("dQBwAGQAYQB0AGUAIABTAGEAbABlAHMAXwBQAGwAYQBuACAAcwBlAHQAIAA=")); 
            sql.Append(TextDecoder.x("SQB0AGUAbQBKAHMAbwBuAD0AQABJAHQAZQBtAEoAcwBvAG4ALAA=")); 
            sql.Append(TextDecoder.x("UwB0AGEAPQBAAFMAdABhAA==")); 
            sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA=")); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            parameters.addParameter(TextDecoder.x("QABJAHQAZQBtAEoAcwBvAG4A"), System.Data.SqlDbType.VarChar, -1, _model.ItemJson);
            parameters.addParameter(TextDecoder.x("QABTAHQAYQA="), System.Data.SqlDbType.Int, 4, _model.Sta);
            parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, _model.ID);
            // Execute's ReturnCode is returned unchanged; this method adds no check of its own on
            // how many rows were affected.
            return COSystemLib.DataSource.Execute(sql.ToString(), parameters);
        }
        
        /// <summary>
        /// 修改领导审批详情、编辑该计划的状态
        /// </summary>
        /// <param name="_Leader">批复领导</param>
        /// <param name="_LeaderName">批复领导姓名</param>
        /// <param name="uesrid">userid</param>
        /// <param name="_Sta">状态</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdatePlanLeader(String _Leader, String _LeaderName, int uesrid, int _Sta)
        {
            // The text combines several appended fragments, including a join, so the fragment
            // order is what makes the command valid.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(TextDecoder.x("dQBwAGQAYQB0AGUAIABTAGEAbABlAHMAXwBQAGwAYQBuACAAcwBlAHQAIAA=")); 
            sql.Append(TextDecoder.x("")); 
            sql.Append(TextDecoder.x("TABlAGEAZABlAHIAPQBAAEwAZQBhAGQAZQByACwA")); 
            sql.Append(TextDecoder.x("TABlAGEAZABlAHIATgBhAG0AZQA9ACAAYgAuAFUAcwBlAHIATgBhAG0AZQAsAA==")); 
            sql.Append(TextDecoder.x("")); 
            sql.Append(TextDecoder.x("QQB1AGQAaQB0AEQAYQB0AGUAPQBAAEEAdQBkAGkAdABEAGEAdABlAA==")); 
            sql.Append(TextDecoder.x("IABGAFIATwBNACAAUwBhAGwAZQBzAF8AUABsAGEAbgAgAGEAIABKAE8ASQBOACAAUwB5AHMAdABlAG0AXwBVAHMAZQByAHMAIABiACAATwBOACAAYgAuAFUAcwBlAHIASQBEACAAPQAgAEAATABlAGEAZABlAHIA")); 
            sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABhAC4ASQBEAD0AQABJAEQA")); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            // _Leader is bound as VarChar with size 10 and _LeaderName as VarChar with size 100,
            // so longer values depend on how ParameterList and the server treat that size.
            parameters.addParameter(TextDecoder.x("QABMAGUAYQBkAGUAcgA="), System.Data.SqlDbType.VarChar, 10, _Leader);
            parameters.addParameter(TextDecoder.x("QABPAHAAaQBuAGkAbwBuAA=="), System.Data.SqlDbType.VarChar, 100, _LeaderName);
            // The audit time is stamped from DateTime.Now when the call is made, not passed in by
            // the caller.
            parameters.addParameter(TextDecoder.x("QABBAHUAZABpAHQARABhAHQAZQA="), System.Data.SqlDbType.DateTime, 0, DateTime.Now);
            // uesrid is bound under the same parameter name the other methods use for the plan
            // key, so the value passed here selects which row the command targets.
            parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, uesrid);
            parameters.addParameter(TextDecoder.x("QABTAHQAYQA="), System.Data.SqlDbType.Int, 4, _Sta);
            return COSystemLib.DataSource.Execute(sql.ToString(), parameters);
        }
        
        /// <summary>
        /// 删除销售计划
        /// </summary>
        /// <param name="_ID">主键</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeletePlan(int _ID)
        {
            // The two fragments form a single parameterized command run by Execute; its ReturnCode
            // is handed back unchanged.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(TextDecoder.x("ZABlAGwAZQB0AGUAIABmAHIAbwBtACAAUwBhAGwAZQBzAF8AUABsAGEAbgAgAA==")); 
            sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA=")); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, _ID);
            return COSystemLib.DataSource.Execute(sql.ToString(), parameters);
        }

        /// <summary>
        /// 根据ID，查询一条计划相关信息
        /// </summary>
        /// <param name="_id"></param>
        /// <returns>计划 实体</returns>
        public ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan GetPlan(int _id)
        {
            // QueryPlan returns the whole first result table; only its first row is mapped here
            // and any further rows are ignored.
            System.Data.DataTable dt = QueryPlan(_id);
            ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan plan ;
            if ((dt.Rows.Count > 0)) 
            {
                plan = MapPlan(dt.Rows[0]);
            }
            else 
            {
                // No matching row gives null rather than an empty Plan, so callers must check for
                // null before use.
                plan = null;
            }
            return plan;
        }
        
        /// <summary>
        /// 根据ID，查询一条计划相关信息
        /// </summary>
        /// <param name="_id"></param>
        /// <returns>计划json</returns>
        public String GetPlanJson(int _id)
        {
            // Unlike GetPlan, this serialises the whole table returned by QueryPlan through
            // JsonHelper.DataTable2Json, not just its first row.
            System.Data.DataTable dt = QueryPlan(_id);
            String json ;
            if ((dt.Rows.Count > 0)) 
            {
                json = COSystemLib.Tools.Json.JsonHelper.DataTable2Json(dt);
            }
            else 
            {
                // The no-row case returns an empty string rather than null, so callers test for ""
                // and not for null.
                json = "";
            }
            return json;
        }
        
        /// <summary>
        /// 根据ID获取某一计划信息
        /// </summary>
        /// <param name="_id">主键</param>
        /// <returns>计划</returns>
        private System.Data.DataTable QueryPlan(int _id)
        {
            // The select text and the key filter are two fragments appended in order, with the key
            // bound as a 4-byte Int.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(TextDecoder.x("cwBlAGwAZQBjAHQAIAAgAHQAbwBwACAAMQAgAEkARAAsAFUAcwBlAHIASQBEACwAUAByAGUAYwBpAG4AYwB0AEkARAAsAFAAbABhAG4ARABhAHQAZQAsAEkAdABlAG0ASgBzAG8AbgAsAEwAZQBhAGQAZQByACwATABlAGEAZABlAHIATgBhAG0AZQAsAE8AcABpAG4AaQBvAG4ALABBAHUAZABpAHQARABhAHQAZQAsAEEAZABkAFQAaQBtAGUALABTAHQAYQAgAGYAcgBvAG0AIABTAGEAbABlAHMAXwBQAGwAYQBuACAA")); 
            sql.Append(TextDecoder.x("IAB3AGgAZQByAGUAIABJAEQAPQBAAEkARAA=")); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            parameters.addParameter(TextDecoder.x("QABJAEQA"), System.Data.SqlDbType.Int, 4, _id);
            System.Data.DataSet ds = new System.Data.DataSet();
            // The DataSet overload of Query is used here and the first table is returned, so
            // GetPlan and GetPlanJson both see exactly that table; if no table is produced,
            // Tables[0] throws.
            COSystemLib.DataSource.Query(sql.ToString(), parameters, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据dataRow实例化Plan实体
        /// </summary>
        /// <param name="dr">表数据行 DataRow</param>
        /// <returns>计划实体Plan</returns>
        public ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan MapPlan(System.Data.DataRow dr)
        {
            // A null row gives back a Plan with default values rather than null, unlike GetPlan,
            // which returns null when nothing is found.
            ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan model = new ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan();
            if ((dr != null)) 
            {
                // Columns read without a DBNull check must hold values: Convert.ToInt32 or
                // ToDateTime on DBNull throws InvalidCastException, and a column name missing from
                // the row makes the DataRow indexer throw ArgumentException.
                model.ID = System.Convert.ToInt32(dr[TextDecoder.x("SQBEAA==")]);
                model.UserID = System.Convert.ToInt32(dr[TextDecoder.x("VQBzAGUAcgBJAEQA")]);
                model.PlanType = ((ObteLix.Sales.SalesProcess.SalesPlan.Model.PlanType)(System.Convert.ToInt32(dr[TextDecoder.x("")])));
                model.PrecinctID = System.Convert.ToInt32(dr[TextDecoder.x("UAByAGUAYwBpAG4AYwB0AEkARAA=")]);
                model.PlanDate = System.Convert.ToDateTime(dr[TextDecoder.x("UABsAGEAbgBEAGEAdABlAA==")]);
                model.ItemJson = System.Convert.ToString(dr[TextDecoder.x("SQB0AGUAbQBKAHMAbwBuAA==")]);
                // The guarded columns keep the Plan's default values when the cell is DBNull, so a
                // record without those values still maps without an exception.
                if ((dr[TextDecoder.x("TABlAGEAZABlAHIA")] != System.DBNull.Value)) 
                {
                    // Leader is wrapped in Nullable<int>, so an unset Leader stays null rather
                    // than becoming 0.
                    model.Leader = new System.Nullable<int>(System.Convert.ToInt32(dr[TextDecoder.x("TABlAGEAZABlAHIA")]));
                }
                if ((dr[TextDecoder.x("TABlAGEAZABlAHIATgBhAG0AZQA=")] != System.DBNull.Value)) 
                {
                    model.LeaderName = System.Convert.ToString(dr[TextDecoder.x("TABlAGEAZABlAHIATgBhAG0AZQA=")]);
                }
                if ((dr[TextDecoder.x("")] != System.DBNull.Value)) 
                {
                    model.Opinion = System.Convert.ToString(dr[TextDecoder.x("")]);
                }
                if ((dr[TextDecoder.x("QQB1AGQAaQB0AEQAYQB0AGUA")] != System.DBNull.Value)) 
                {
                    // AuditDate is nullable in the same way, so a missing audit time reads as null
                    // and not DateTime.MinValue.
                    model.AuditDate = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(dr[TextDecoder.x("QQB1AGQAaQB0AEQAYQB0AGUA")]));
                }
                model.AddTime = System.Convert.ToDateTime(dr[TextDecoder.x("QQBkAGQAVABpAG0AZQA=")]);
                model.Sta = System.Convert.ToInt32(dr[TextDecoder.x("UwB0AGEA")]);
            }
            return model;
        }

        /// <summary>
        /// 查询我的销售计划
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns>计划实体集合（List）</returns>
        public System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan> GetPlans(String strWhere)
        {
            // The column list and the table fragment are fixed, and strWhere, when used, is
            // appended after one more fragment exactly as given.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append(TextDecoder.x("cwBlAGwAZQBjAHQAIABJAEQALABVAHMAZQByAEkARAAsAFAAbABhAG4AVAB5AHAAZQAsAFAAcgBlAGMAaQBuAGMAdABJAEQALABQAGwAYQBuAEQAYQB0AGUALABJAHQAZQBtAEoAcwBvAG4ALABMAGUAYQBkAGUAcgAsAEwAZQBhAGQAZQByAE4AYQBtAGUALABPAHAAaQBuAGkAbwBuACwAQQB1AGQAaQB0AEQAYQB0AGUALABBAGQAZABUAGkAbQBlACwAUwB0AGEA")); 
            sql.Append(TextDecoder.x("IABGAFIATwBNACAAUwBhAGwAZQBzAF8AUABsAGEAbgAgAA==")); 
            // strWhere must not be null, because Trim is called on it; an empty or whitespace-only
            // value leaves the query unfiltered.
            if ((strWhere.Trim() != "")) 
            {
                sql.Append((TextDecoder.x("IAB3AGgAZQByAGUAIAA=") + strWhere));
            }
            System.Data.DataSet ds = new System.Data.DataSet();
            // This Query overload takes no ParameterList, so any values in the condition must
            // already be inside the strWhere text.
            COSystemLib.DataSource.Query(sql.ToString(), ds);
            System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan> list = new System.Collections.Generic.List<ObteLix.Sales.SalesProcess.SalesPlan.Model.Plan>();
            // Every row of the first table goes through MapPlan in result order, so no rows give
            // an empty list, never null.
            foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
            {
                list.Add(MapPlan(dr));
            }
            return list;
        }

        /// <summary>
        /// 是否有效领导
        /// </summary>
        /// <param name="userid">要验证是不是有效领导Id</param>
        /// <returns>是否有效领导（true \ false）</returns>
        public Boolean IsUserAuthorized(String userid)
        {
            // The whole command is a single fragment, so it has no Append order to keep; it uses
            // two bound values.
            String sql = TextDecoder.x("IAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAANAAoAUwBFAEwARQBDAFQAIAAgADEADQAKAEYAUgBPAE0AIAAgACAAIABTAGEAbABlAHMAXwBTAGEAbABlAHMARwByAG8AdQBwADIAQwBvAG4AcwB1AGwAdABhAG4AdAAgAGEADQAKACAAIAAgACAAIAAgACAAIABKAE8ASQBOACAAUwBhAGwAZQBzAF8AUwBhAGwAZQBzAEcAcgBvAHUAcAAgAGIAIABPAE4AIABhAC4AUwBhAGwAZQBzAEcAcgBvAHUAcABJAEQAIAA9ACAAYgAuAEkARAANAAoAVwBIAEUAUgBFACAAIAAgAEMAbwBuAHMAdQBsAHQAYQBuAHQASQBEACAAPQAgAEAAVQBzAGUAcgBJAEQADQAKACAAIAAgACAAIAAgACAAIABBAE4ARAAgACgAIABDAEgAQQBSAEkATgBEAEUAWAAoACcALAAnACAAKwAgAEMAQQBTAFQAKABAAE8AUABVAHMAZQByAEkARAAgAEEAUwAgAFYAQQBSAEMASABBAFIAKAAxADAAKQApACAAKwAgACcALAAnACwAIAAnACwAJwAgACsAIABhAC4AVgBlAHIAaQBmAHkAVQBzAGUAcgBJAEQAIAArACAAJwAsACcAKQAgAD4AIAAwAA0ACgAgACAAIAAgACAAIAAgACAAIAAgACAATwBSACAAQwBIAEEAUgBJAE4ARABFAFgAKAAnACwAJwAgACsAIABDAEEAUwBUACgAQABPAFAAVQBzAGUAcgBJAEQAIABBAFMAIABWAEEAUgBDAEgAQQBSACgAMQAwACkAKQAgACsAIAAnACwAJwAsACcALAAnACAAKwAgAGIALgBWAGUAcgBpAGYAeQBVAHMAZQByAEkARAAgACsAIAAnACwAJwApACAAPgAgADAAKQA="); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            // The userid string is bound with SqlDbType.BigInt and size 8, so it must hold an
            // integer value for the command to run.
            parameters.addParameter(TextDecoder.x("QABVAHMAZQByAEkARAA="), System.Data.SqlDbType.BigInt, 8, userid);
            // The second value is the current user's id from COSystemLib.Ado.SystemUsers.UserID,
            // read when this line runs, so the answer depends both on the userid argument and on
            // who is calling.
            parameters.addParameter(TextDecoder.x("QABPAFAAVQBzAGUAcgBJAEQA"), System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            COSystemLib.DataSource.Query(sql, parameters, ds);
            // The result is true whenever the first table has at least one row; the contents of
            // the row are not looked at.
            return ds.Tables[0].Rows.Count > 0;
        }
        
        /// <summary>
        /// 销售计划查询
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetUserPlans()
        {
            // A single fragment forms the whole query, and its only bound value is the current
            // user's id added below.
            String sql = TextDecoder.x("DQAKAFMARQBMAEUAQwBUAAkARABJAFMAVABJAE4AQwBUAA0ACgAgACAAIAAgACAAIAAgACAAdAAuAGkAZAAgACwADQAKACAAIAAgACAAIAAgACAAIAB0AC4AUABsAGEAbgBUAHkAcABlACAALAANAAoAIAAgACAAIAAgACAAIAAgAGIALgBVAHMAZQByAE4AYQBtAGUAIAAsAA0ACgAgACAAIAAgACAAIAAgACAAdAAuAFUAcwBlAHIASQBEACAALAANAAoAIAAgACAAIAAgACAAIAAgAFAAbABhAG4ARABhAHQAZQAgACwADQAKACAAIAAgACAAIAAgACAAIAB0AC4AUAByAGUAYwBpAG4AYwB0AEkARAAgAHAAaQBkACAALAANAAoAIAAgACAAIAAgACAAIAAgAGMALgBSAGUAcwBOAGEAbQBlACAAcABuAGEAbQBlAA0ACgBGAFIATwBNACAAIAAgACAAKAAgAFMARQBMAEUAQwBUACAAIAAgACAAaQBkACAALAANAAoAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgAFAAbABhAG4AVAB5AHAAZQAgACwADQAKACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIABVAHMAZQByAEkARAAgACwADQAKACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIABQAGwAYQBuAEQAYQB0AGUAIAAsAA0ACgAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAUAByAGUAYwBpAG4AYwB0AEkARAANAAoAIAAgACAAIAAgACAAIAAgACAAIABGAFIATwBNACAAIAAgACAAIAAgAFMAYQBsAGUAcwBfAFAAbABhAG4ADQAKACAAIAAgACAAIAAgACAAIAAgACAAVwBIAEUAUgBFACAAIAAgACAAIABTAHQAYQAgAD0AIAAxAA0ACgAgACAAIAAgACAAIAAgACAAIAAgAFUATgBJAE8ATgANAAoAIAAgACAAIAAgACAAIAAgACAAIABTAEUATABFAEMAVAAgACAAIAAgAGkAZAAgACwADQAKACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAwACAAUABsAGEAbgBUAHkAcABlACAALAANAAoAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgAFUAcwBlAHIASQBEACAALAANAAoAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgAFAAbABhAG4ARABhAHQAZQAgACwADQAKACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIABQAHIAZQBjAGkAbgBjAHQASQBEAA0ACgAgACAAIAAgACAAIAAgACAAIAAgAEYAUgBPAE0AIAAgACAAIAAgACAAUwBhAGwAZQBzAF8AUABsAGEAbgBfAEQAYQB5AA0ACgAgACAAIAAgACAAIAAgACAAIAAgAFcASABFAFIARQAgACAAIAAgACAAUwB0AGEAIAA9ACAAMQANAAoAIAAgACAAIAAgACAAIAAgACkAIAB0AA0ACgAgACAAIAAgACAAIAAgACAASgBPAEkATgAgAGQAYgBvAC4AUwB5AHMAdABlAG0AXwBVAHMAZQByAHMAIABiACAATwBOACAAdAAuAFUAcwBlAHIASQBEACAAPQAgAGIALgBVAHMAZQByAEkARAANAAoAIAAgACAAIAAgACAAIAAgAEoATwBJAE4AIABkAGIAbwAuAEMAUgBNAF8ASABvAHUAcwBlAEkAbgBmAG8AIABjACAATwBOACAAdAAuAFAAcgBlAGMAaQBuAGMAdABJAEQAIAA9ACAAYwAuAEkARAANAAoAIAAgACAAIAAgACAAIAAgAEoATwBJAE4AIABTAGEAbABlAHMAXwBTAGEAbABlAHMARwByAG8AdQBwADIAQwBvAG4AcwB1AGwAdABhAG4AdAAgAGQAIABPAE4AIABkAC4AQwBvAG4AcwB1AGwAdABhAG4AdABJAEQAIAA9ACAAdAAuAFUAcwBlAHIASQBEAA0ACgAgACAAIAAgACAAIAAgACAASgBPAEkATgAgAFMAYQBsAGUAcwBfAFMAYQBsAGUAcwBHAHIAbwB1AHAAIABlACAATwBOACAAZAAuAFMAYQBsAGUAcwBHAHIAbwB1AHAASQBEACAAPQAgAGUALgBJAEQADQAKAFcASABFAFIARQAgACAAIAAoACAAQwBIAEEAUgBJAE4ARABFAFgAKAAnACwAJwAgACsAIABDAEEAUwBUACgAQABPAFAAVQBzAGUAcgBJAEQAIABBAFMAIABWAEEAUgBDAEgAQQBSACgAMQAwACkAKQAgACsAIAAnACwAJwAsAA0ACgAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAJwAsACcAIAArACAAZAAuAFYAZQByAGkAZgB5AFUAcwBlAHIASQBEACAAKwAgACcALAAnACkAIAA+ACAAMAANAAoAIAAgACAAIAAgACAAIAAgACAAIABPAFIAIABDAEgAQQBSAEkATgBEAEUAWAAoACcALAAnACAAKwAgAEMAQQBTAFQAKABAAE8AUABVAHMAZQByAEkARAAgAEEAUwAgAFYAQQBSAEMASABBAFIAKAAxADAAKQApACAAKwAgACcALAAnACwADQAKACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAgACAAIAAnACwAJwAgACsAIABlAC4AVgBlAHIAaQBmAHkAVQBzAGUAcgBJAEQAIAArACAAJwAsACcAKQAgAD4AIAAwAA0ACgAgACAAIAAgACAAIAAgACAAKQANAAoAIAAgACAAIAAgACAAIAAgAEEATgBEACAAdAAuAFUAcwBlAHIASQBEACAAPAA+ACAAQABPAFAAVQBzAGUAcgBJAEQADQAKAE8AUgBEAEUAUgAgAEIAWQAgAHQALgBQAGwAYQBuAFQAeQBwAGUAIABEAEUAUwBDACAALAANAAoAIAAgACAAIAAgACAAIAAgAHQALgBQAGwAYQBuAEQAYQB0AGUA"); 
            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            // The current user's id is read from COSystemLib.Ado.SystemUsers.UserID at call time,
            // so two callers get different tables from the same method.
            parameters.addParameter(TextDecoder.x("QABPAFAAVQBzAGUAcgBJAEQA"), System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, parameters, dt);
            // The table is returned as filled, with no mapping to Plan, so callers index its
            // columns by the names the query produces, and an empty table is a normal result.
            return dt;
        }
    }
}
