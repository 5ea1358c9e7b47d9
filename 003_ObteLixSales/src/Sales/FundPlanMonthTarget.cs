/*
 * Reads and deletes monthly fund-plan target records and their per-department detail rows, keyed
 * by a year-month value. The search parses a '§'-separated "name=value" string with this class's
 * own StringToHashTable, adds the session UserID and calls Sales_FundPlanMonthTarget_Search.
 * Single-record and detail reads use inline parameterised SQL. Delete returns a ReturnCode, which
 * a "code|message" reply in the procedure result can overwrite, or which is set to -999 when an
 * exception is caught.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using System.Collections;

namespace ObteLix.Sales.Sales
{
	public class FundPlanMonthTarget
	{
		public FundPlanMonthTarget()
		{
		}
        // 将字符串条件转化为 hashtable
        // p_1: 字符串元素之间的分割符
        // p_2: 字符串参数名称和参数值之间的分割符
        // need_decode: 参数值是否需要 解码 编码
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] sp_1 = new char[] { p_1 };
            char[] sp_2 = new char[] { p_2 };
            string[] l_1 = new string[0];
            Hashtable al_1 = new Hashtable();
            l_1 = condition_string.Split(sp_1);
            for (int i = 0; i < l_1.Length; i++)
            {
                string key = l_1[i].Split(sp_2)[0];
                // Unlike the FundPlanIndex parser, an entry without p_2 is kept with an empty
                // value: "IsToExcel§SearchSource=1" gives IsToExcel → "" and SearchSource → "1".
                // Text after a second p_2 is dropped.
                string value = l_1[i].Split(sp_2).Length > 1 ? l_1[i].Split(sp_2)[1] : "";
                if (need_decode) value = HttpUtility.UrlDecode(value);
                // The empty piece left by a trailing or doubled '§' is dropped here; a repeated
                // name still makes Add throw ArgumentException.
                if (key.Length == 0) continue;
                al_1.Add(key, value);
            }

            return al_1;
        }
        //通过条件获取查询结果
        public DataTable FundPlanMonthTargetSearch(string Condition)
        {
            Hashtable ParmHt = new Hashtable();
            ParmHt = StringToHashTable(Condition, '§', '=', true);
            // Set after parsing, so the session user replaces any UserID in Condition.
            ParmHt["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList parameters = new ParameterList();
            // The year-month bounds are bound as varchar(10) strings with no parsing here; the
            // procedure decides how they compare.
            parameters.addParameter("@BeginYearMonthValue", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ParmHt["BeginYearMonthValue"]));
            parameters.addParameter("@EndYearMonthValue", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ParmHt["EndYearMonthValue"]));
            parameters.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ParmHt["SearchSource"]));
            parameters.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ParmHt["IsToExcel"]));
            parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ParmHt["UserID"]));

            DataTable dtResult = new DataTable();
            ReturnCode errCodes = DataSource.RunProc("Sales_FundPlanMonthTarget_Search", parameters, dtResult);
            return dtResult;
        }

        /// <summary>
        /// Works like FundPlanIndexGetOne: it returns an empty Hashtable when no row matches
        /// (Rows[0] throws into the catch) or the query fails, and formats CreateDate as yyyy-MM-dd
        /// HH:mm.
        /// </summary>
        public Hashtable FundPlanMonthTargetGetOne(string ID)
        {
            Hashtable ht = new Hashtable();

            string sql_string = @"
select a.*,e.UserName as CreateUserName 
from Sales_FundPlanMonthTarget a with (nolock)   
left join System_Users e with (nolock) on e.UserID = a.CreateUserId   
 WHERE a.ID= @ID";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));

            DataTable tbGetResult = new DataTable();

            try
            {
                DataSource.Query(sql_string, parameters, tbGetResult);

                int i_a = 0;
                ht["ID"] = tbGetResult.Rows[i_a]["ID"].ToString();
                ht["CompanyType"] = PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["CompanyType"]);
                ht["YearMonthValue"] = PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["YearMonthValue"]);
                ht["CreateDate"] = (PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["CreateDate"]) == "" ? "" : Convert.ToDateTime(tbGetResult.Rows[i_a]["CreateDate"]).ToString("yyyy-MM-dd HH:mm"));
                ht["CreateUserId"] = tbGetResult.Rows[i_a]["CreateUserId"].ToString();
                ht["CreateUserName"] = PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["CreateUserName"]);
                ht["Remark"] = tbGetResult.Rows[i_a]["Remark"].ToString();
            }
            catch (Exception ex)
            {
                ht = new Hashtable();
            }

            return ht;
        }


        /// <summary>
        /// Deletes one target through Sales_FundPlanMonthTarget_Delete; a reply such as "0|Deleted"
        /// sets Code and Summary, and any caught exception gives -999.
        /// </summary>
        public ReturnCode FundPlanMonthTargetDelete(string ID)
        {
            DataTable tbResult = new DataTable();
            ReturnCode errCode = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();

                parameters.addParameter("@FundPlanMonthTargetID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string sSqlString = "Sales_FundPlanMonthTarget_Delete";
                errCode = DataSource.RunProc(sSqlString, parameters, tbResult);
                if (tbResult != null && tbResult.Rows.Count > 0)
                {
                    string msg = tbResult.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    { errCode.Code = PublicFuction.CNullToInt(msg.Split('|')[0]); errCode.Summary = msg.Split('|')[1]; }
                }
            }
            catch (Exception ex)
            {
                errCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                errCode.Code = -999;
            }
            return errCode;
        }

        /// <summary>
        /// Returns the detail rows of one target, with the fifteen MonthTarget columns renamed to
        /// Chinese cost-category captions, plus the last update time and updater name. Code reading
        /// this table must use the captions, not MonthTargetN.
        /// </summary>
        public DataTable FundPlanMonthTargetDetailSearch(long TargetID)
        {
            DataTable dt = new DataTable();

            // Convert style 120 renders UpdateDate as "yyyy-mm-dd hh:mi:ss"; the left join keeps
            // rows whose updater has no System_Users entry, with a null name.
            string sql = @"select a.DepartmentName as 公司名称,a.MonthTarget1 as 土地出让金,a.MonthTarget2 as 拆迁补偿费,a.MonthTarget3 as 土地契税
,a.MonthTarget4 as 其他土地费用,a.MonthTarget5 as 前期费用,a.MonthTarget6 as 工程费用
,a.MonthTarget7 as 税费支出,a.MonthTarget8 as 固定资产_无形资产购置,a.MonthTarget9 as 对外投资款
,a.MonthTarget10 as 销售费用,a.MonthTarget11 as 银行及其他金融机构贷款利息,a.MonthTarget12 as 其他利息_非金融机构
,a.MonthTarget13 as 管理费用,a.MonthTarget14 as 向投资者分配利润,a.MonthTarget15 as 归还贷款资金
,convert(varchar(20),a.UpdateDate,120) as 最近更新时间,u.UserName as 最近更新人
from Sales_FundPlanMonthTarget_Detail a with (nolock)
left join System_users u  with(nolock)  on u.UserID = a.UpdateUserID
 where a.TargetID = @TargetID
order by a.ID";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TargetID", System.Data.SqlDbType.BigInt, 0, TargetID);

            DataSource.Query(sql, parameters, dt);

            return dt;
        }



        /// <summary>
        /// Returns all raw detail columns for one department under the target of the given
        /// year-month; both keys are bound as varchar(20) and the rows come in no defined order.
        /// </summary>
        public DataTable FundPlanMonthTargetDetailSearch(string YearMonthValue, string DepartmentID)
        {
            DataTable dt = new DataTable();

            string sql = @"select a.* from Sales_FundPlanMonthTarget_Detail a
inner join Sales_FundPlanMonthTarget b on a.TargetID = b.ID 
where b.YearMonthValue = @YearMonthValue and a.DepartmentID = @DepartmentID";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@YearMonthValue", System.Data.SqlDbType.VarChar, 20, YearMonthValue);
            parameters.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 20, DepartmentID);

            DataSource.Query(sql, parameters, dt);

            return dt;
        }

    }
}
