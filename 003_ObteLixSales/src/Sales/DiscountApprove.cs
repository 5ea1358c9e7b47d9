/*
 * Searches discount approval records. DiscountApproveSearch turns a '§'-separated key=value
 * condition into a Hashtable with its own copy of StringToHashTable and passes the values to the
 * Sales_DiscountApprove_Search procedure. The logged-in user comes from
 * HttpContext.Current.Session, so calls need an active request with session state.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Wygl.Wyf;

namespace ObteLix.Sales.Sales
{
    //折扣核批管理类
    public class DiscountApprove
    {
        /// <summary>
        /// The class holds no fields, so one instance can serve any number of searches.
        /// </summary>
        public DiscountApprove()
		{
		}

        #region - 获取该系统使用的 Hashtable 函数 -
        // 方法说明：将"condition"参数的HTML源转换为HASHTABLE形式，由于查询字符串编码问题，对解码问题的解决方式其它方式传参时需要DECODE
        // 第一个§：分隔符,区域间分隔符，如：TENUMENT_TYPE='0'§RECORD_STATUS='1'
        // 第二个=：赋值符，如："HOUSE_ID=1"转HT["HOUSE_ID]""="1"
        // 使用方式：StringToHashTable("TENUMENT_TYPE=1§RECORD_STATUS=1", '§', '=', false);
        /// <summary>
        ///     HTML源转换为HASHTABLE形式
        /// </summary>
        /// <param name="condition_string">源条件字串</param> 
        /// <param name="p_1">字段分割符</param>
        /// <param name="p_2">赋值符</param>
        ///  <param name="need_decode">是否解码</param>
        /// <returns></returns>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Works like ContractRegister.StringToHashTable: only the text between the first and
            // second '=' becomes the value, only values are URL-decoded, empty keys are skipped,
            // and a repeated key makes Hashtable.Add throw.
            char[] P_1 = { p_1 };
            char[] P_2 = { p_2 };

            string[] P_AR = { };
            Hashtable P_HT = new Hashtable();

            //分隔符，如：TENUMENT_TYPE='0'§RECORD_STATUS='1'
            P_AR = condition_string.Split(P_1);
            for (int i = 0; i < P_AR.Length; i++)
            {
                //赋值符，如："HOUSE_ID=1"转HT["HOUSE_ID]""="1"
                string key = P_AR[i].Split(P_2)[0];
                string value = P_AR[i].Split(P_2).Length > 1 ? P_AR[i].Split(P_2)[1] : "";
                if (need_decode) value = HttpUtility.UrlDecode(value);
                if (key.Length == 0) { continue; }
                P_HT.Add(key, value);
            }
            return P_HT;
        }
        #endregion 

        #region 折扣核批查询
        /// <summary>
        /// 折扣核批查询
        /// </summary>
        /// <param name="Condition">查询的条件</param>
        /// <returns></returns>
        public DataTable DiscountApproveSearch(string Condition)
        {
            Hashtable ht = new Hashtable();
            ht = StringToHashTable(Condition, '§', '=', true);
            // The session user overwrites any UserID given in the condition.
            ht["UserID"] = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            ParameterList Params = new ParameterList();
            Params.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            // Multi-select lists joined with '∝', such as '0∝1', become '0,1'; IsDiscountSpecial,
            // IsSubmitCheck and BusinessIsCanceled are converted the same way.
            Params.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCanceled"]).Replace("∝", ","));
            Params.addParameter("@IsDiscountSpecial", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsDiscountSpecial"]).Replace("∝", ","));
            Params.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            Params.addParameter("@ReserveNumber", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["ReserveNumber"]));
            Params.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["HouseID"]));
            Params.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsSubmitCheck"]).Replace("∝", ","));
            // The condition keys BeginDiscountApproveDate and EndDiscountApproveDate feed the
            // @BeginApplyForDate and @EndApplyForDate parameters, so callers must send the
            // condition names. VarChar 10 fits a yyyy-MM-dd date.
            Params.addParameter("@BeginApplyForDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginDiscountApproveDate"]));   //开始日期
            Params.addParameter("@EndApplyForDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndDiscountApproveDate"]));   //截止日期
            Params.addParameter("@BusinessIsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BusinessIsCanceled"]).Replace("∝", ","));
            Params.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));                     //查询的来源
            Params.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsToExcel"]));                        //是否是为导出到Excel
            Params.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // The ReturnCode is ignored, and the table RunProc filled is returned as it is.
            ReturnCode rc = DataSource.RunProc("Sales_DiscountApprove_Search", Params, dt);
            return dt;
        }
        #endregion
    }
}
