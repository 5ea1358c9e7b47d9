/*
 * Imports uploaded files into SQL Server tables by building SQL batches from their rows.
 * ProcessDataForContract resolves the upload path with GetUploadFilePath, loads and then deletes
 * the file, and doubles quotes with EscapeQuotes. It then sends one batch that clears the session
 * user's staging rows, inserts every row, cleans numeric and date columns and reads the rows back
 * with phones decrypted. ProcessDataForBankBackTxt uses the same path check and delete, then
 * returns the loaded text table inside a two-item list. InitDataForNewWyglCharge empties a named
 * table and writes one row per month for each source row, then returns the table's row count.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;

using COSystemLib;
using COSystemLib.Tools;
using COSystemLib.Base;
using WyglClass.Tenement;
using System.Text;


namespace WyglClass
{
    public partial class ProcessDataFromExcel
    {
        /// <summary>
        /// 处理上传的签约合同数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForContract(string FilePath, string FileName)
        {
            string SFilePath;
            // Throws before any file access if FileName resolves outside the upload folder.
            SFilePath = GetUploadFilePath(FilePath, FileName);
            Excel Excel1 = new Excel();

            DataTable Table1 = Excel1.LoadNew(SFilePath, String.Empty);//取其中第一个
            // The file is deleted before the row check, so an upload with no rows is removed too;
            // if LoadNew throws, this line is not reached and the file stays on disk.
            System.IO.File.Delete(SFilePath);
            if (Table1.Rows.Count == 0)
            {
                throw new System.Exception("上传文件没有发送数据！");
            }
            // Must run before any value is concatenated into the quoted literals below. A cell
            // holding O'Neil becomes O''Neil, which SQL Server reads back as O'Neil.
            EscapeQuotes(Table1);

            //-----------------取数据
            StringBuilder sbSQL = new StringBuilder();
            // Scoping every statement to the session's UserID keeps one user's import from
            // clearing or reading another user's staging rows. A missing Session["UserID"] throws
            // NullReferenceException, and a non-integer one throws FormatException. Nothing runs
            // yet: all statements go into sbSQL and are sent as one batch by Query further down.
            sbSQL.Append("delete from 签约合同数据样表 where UserID = " + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + " " + "\r\n");
            // Only row 0 is tested for the template marker, so a marker row in any later position
            // is inserted like data.
            for (int j = 0; j < Table1.Rows.Count; j++)
            {
                //如果是模版文件去掉首行
                if (j == 0 && Table1.Rows[j]["项目名称"].ToString() == "本行留空")
                { continue; }

                // The column list must stay in the same order as the values built next; adding a
                // column means editing both strings.
                string Sql = "insert into 签约合同数据样表(项目名称,组团名称,楼幢名称,单元名称,房号,签约日期,关系人,相关房号, " + "\r\n客户名称1,证件号码1,手机1,手机1_2,固定电话1,邮寄地址1,邮编1,\r\n客户名称2,证件号码2,手机2,固定电话2,邮寄地址2,邮编2,\r\n客户名称3,证件号码3,手机3,固定电话3,邮寄地址3,邮编3,\r\n置业顾问,合同编号,计价面积,折前单价,折前总价,折扣比例,特殊折扣金额,折扣金额,\r\n签约单价,合同金额,付款方式,\r\n首付款,首付款应收日期,首付款已收金额,首付款发票号码,首付款结算人员,首付款结算日期,首付款结算方式,\r\n按揭金额,按揭应收日期,按揭已收金额,按揭发票号码,按揭结算人员,按揭结算日期,按揭结算方式,按揭银行,按揭银行经办人,\r\n公积金金额,公积金应收日期,公积金已收金额,公积金发票号码,公积金结算人员,公积金结算日期,公积金结算方式,公积金单位,公积金经办人,\r\n一期金额,一期应收日期,一期已收金额,一期发票号码,一期结算人员,一期结算日期,一期结算方式,\r\n二期金额,二期应收日期,二期已收金额,二期发票号码,二期结算人员,二期结算日期,二期结算方式,\r\n三期金额,三期应收日期,三期已收金额,三期发票号码,三期结算人员,三期结算日期,三期结算方式,\r\n四期金额,四期应收日期,四期已收金额,四期发票号码,四期结算人员,四期结算日期,四期结算方式,\r\n五期金额,五期应收日期,五期已收金额,五期发票号码,五期结算人员,五期结算日期,五期结算方式,\r\n备注,UserID)\r\n";

                // Every value, amounts and dates included, is written as a quoted string literal,
                // so bad numbers and dates reach the table as text and are cleaned in SQL
                // afterwards. Only 手机1, 手机2 and 手机3 pass through EncryptPhoneForSales; 手机1_2 is
                // stored as read. If the sheet lacks any named column, the DataRow indexer throws
                // ArgumentException.
                Sql += "values('" + Table1.Rows[j]["项目名称"].ToString() + "','" + Table1.Rows[j]["组团名称"].ToString() + "','" + Table1.Rows[j]["楼幢名称"].ToString() + "','" + Table1.Rows[j]["单元名称"].ToString() + "','" + Table1.Rows[j]["房号"].ToString() + "','" + Table1.Rows[j]["签约日期"].ToString()
                    + "','" + Table1.Rows[j]["关系人"].ToString() + "','" + Table1.Rows[j]["相关房号"].ToString() + "', \r\n'"
                    + Table1.Rows[j]["客户名称1"].ToString() + "','" + Table1.Rows[j]["证件号码1"].ToString() + "','" + new CustomerInfo().EncryptPhoneForSales(Table1.Rows[j]["手机1"].ToString()) + "','" + Table1.Rows[j]["手机1_2"].ToString()
                    + "','" + Table1.Rows[j]["固定电话1"].ToString() + "','" + Table1.Rows[j]["邮寄地址1"].ToString() + "','" + Table1.Rows[j]["邮编1"].ToString() + "', \r\n'"
                    + Table1.Rows[j]["客户名称2"].ToString() + "','" + Table1.Rows[j]["证件号码2"].ToString()
                    + "','" + new CustomerInfo().EncryptPhoneForSales(Table1.Rows[j]["手机2"].ToString()) + "','" + Table1.Rows[j]["固定电话2"].ToString()
                    + "','" + Table1.Rows[j]["邮寄地址2"].ToString() + "','" + Table1.Rows[j]["邮编2"].ToString() + "', \r\n'"
                    + Table1.Rows[j]["客户名称3"].ToString() + "','" + Table1.Rows[j]["证件号码3"].ToString()
                    + "','" + new CustomerInfo().EncryptPhoneForSales(Table1.Rows[j]["手机3"].ToString()) + "','" + Table1.Rows[j]["固定电话3"].ToString()
                    + "','" + Table1.Rows[j]["邮寄地址3"].ToString() + "','" + Table1.Rows[j]["邮编3"].ToString() + "', \r\n'"
                    + Table1.Rows[j]["置业顾问"].ToString() + "','" + Table1.Rows[j]["合同编号"].ToString()
                    + "','" + Table1.Rows[j]["计价面积"].ToString() + "','" + Table1.Rows[j]["折前单价"].ToString() + "','" + Table1.Rows[j]["折前总价"].ToString() + "','" + Table1.Rows[j]["折扣比例"].ToString() + "','" + Table1.Rows[j]["特殊折扣金额"].ToString() + "','" + Table1.Rows[j]["折扣金额"].ToString()
                    + "', \r\n'" + Table1.Rows[j]["签约单价"].ToString() + "','" + Table1.Rows[j]["合同金额"].ToString()
                    + "','" + Table1.Rows[j]["付款方式"].ToString() + "',\r\n'"
                    + Table1.Rows[j]["首付款"].ToString() + "','" + Table1.Rows[j]["首付款应收日期"].ToString() + "','" + Table1.Rows[j]["首付款已收金额"].ToString() + "','" + Table1.Rows[j]["首付款发票号码"].ToString() + "','" + Table1.Rows[j]["首付款结算人员"].ToString() + "','" + Table1.Rows[j]["首付款结算日期"].ToString() + "','" + Table1.Rows[j]["首付款结算方式"].ToString()
                    + "', \r\n'" + Table1.Rows[j]["按揭金额"].ToString() + "','" + Table1.Rows[j]["按揭应收日期"].ToString() + "','" + Table1.Rows[j]["按揭已收金额"].ToString() + "','" + Table1.Rows[j]["按揭发票号码"].ToString() + "','" + Table1.Rows[j]["按揭结算人员"].ToString() + "','" + Table1.Rows[j]["按揭结算日期"].ToString() + "','" + Table1.Rows[j]["按揭结算方式"].ToString() + "','" + Table1.Rows[j]["按揭银行"].ToString() + "','" + Table1.Rows[j]["按揭银行经办人"].ToString()
                    + "', \r\n'" + Table1.Rows[j]["公积金金额"].ToString() + "','" + Table1.Rows[j]["公积金应收日期"].ToString() + "','" + Table1.Rows[j]["公积金已收金额"].ToString() + "','" + Table1.Rows[j]["公积金发票号码"].ToString() + "','" + Table1.Rows[j]["公积金结算人员"].ToString() + "','" + Table1.Rows[j]["公积金结算日期"].ToString() + "','" + Table1.Rows[j]["公积金结算方式"].ToString() + "','" + Table1.Rows[j]["公积金单位"].ToString() + "','" + Table1.Rows[j]["公积金经办人"].ToString()
                    + "', \r\n'" + Table1.Rows[j]["一期金额"].ToString() + "','" + Table1.Rows[j]["一期应收日期"].ToString() + "','" + Table1.Rows[j]["一期已收金额"].ToString() + "','" + Table1.Rows[j]["一期发票号码"].ToString() + "','" + Table1.Rows[j]["一期结算人员"].ToString() + "','" + Table1.Rows[j]["一期结算日期"].ToString() + "','" + Table1.Rows[j]["一期结算方式"].ToString() + "', \r\n'" + Table1.Rows[j]["二期金额"].ToString() + "','" + Table1.Rows[j]["二期应收日期"].ToString() + "','" + Table1.Rows[j]["二期已收金额"].ToString() + "','" + Table1.Rows[j]["二期发票号码"].ToString() + "','" + Table1.Rows[j]["二期结算人员"].ToString() + "','" + Table1.Rows[j]["二期结算日期"].ToString() + "','" + Table1.Rows[j]["二期结算方式"].ToString() + "', \r\n'" + Table1.Rows[j]["三期金额"].ToString() + "','" + Table1.Rows[j]["三期应收日期"].ToString() + "','" + Table1.Rows[j]["三期已收金额"].ToString() + "','" + Table1.Rows[j]["三期发票号码"].ToString() + "','" + Table1.Rows[j]["三期结算人员"].ToString() + "','" + Table1.Rows[j]["三期结算日期"].ToString() + "','" + Table1.Rows[j]["三期结算方式"].ToString()
                    + "', \r\n'" + Table1.Rows[j]["四期金额"].ToString() + "','" + Table1.Rows[j]["四期应收日期"].ToString() + "','" + Table1.Rows[j]["四期已收金额"].ToString() + "','" + Table1.Rows[j]["四期发票号码"].ToString() + "','" + Table1.Rows[j]["四期结算人员"].ToString() + "','" + Table1.Rows[j]["四期结算日期"].ToString() + "','" + Table1.Rows[j]["四期结算方式"].ToString() + "', \r\n'" + Table1.Rows[j]["五期金额"].ToString() + "','" + Table1.Rows[j]["五期应收日期"].ToString() + "','" + Table1.Rows[j]["五期已收金额"].ToString() + "','" + Table1.Rows[j]["五期发票号码"].ToString() + "','" + Table1.Rows[j]["五期结算人员"].ToString() + "','" + Table1.Rows[j]["五期结算日期"].ToString() + "','" + Table1.Rows[j]["五期结算方式"].ToString() + "', \r\n'"
                    + Table1.Rows[j]["备注"].ToString() + "'," + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sbSQL.Append(Sql).Append("\r\n");
            }
            //修改导入数据为NULL
            string strUpdate;
            // Three updates run in order. The first replaces non-numeric amounts with '0' (the
            // discount ratio with '100') and invalid dates with ''. ISNUMERIC and ISDATE return 0
            // for an empty string, so a blank 折扣比例 becomes '100'. The second zeroes all five
            // installments for 一次性付款 and 商业贷款. The third copies installment one into the
            // down-payment fields for 分期付款, and because it runs after the first update it copies
            // the already cleaned values.
            strUpdate = @"update  签约合同数据样表 
set 计价面积 = case when ISNUMERIC(计价面积)=0 then '0' else 计价面积 end,
折前单价 = case when ISNUMERIC(折前单价)=0 then '0' else 折前单价 end, 
折前总价 = case when ISNUMERIC(折前总价)=0 then '0' else 折前总价 end, 
折扣比例 = case when ISNUMERIC(折扣比例)=0 then '100' else 折扣比例 end, 
特殊折扣金额 = case when ISNUMERIC(特殊折扣金额)=0 then '0' else 特殊折扣金额 end, 
折扣金额 = case when ISNUMERIC(折扣金额)=0 then '0' else 折扣金额 end, 
签约单价 = case when ISNUMERIC(签约单价)=0 then '0' else 签约单价 end,
合同金额 = case when ISNUMERIC(合同金额)=0 then '0' else 合同金额 end, 
首付款 = case when ISNUMERIC(首付款)=0 then '0' else 首付款 end,
首付款已收金额 = case when ISNUMERIC(首付款已收金额)=0 then '0' else 首付款已收金额 end,
按揭金额 = case when ISNUMERIC(按揭金额)=0 then '0' else 按揭金额 end,
按揭已收金额 = case when ISNUMERIC(按揭已收金额)=0 then '0' else 按揭已收金额 end,
公积金金额 = case when ISNUMERIC(公积金金额)=0 then '0' else 公积金金额 end,
公积金已收金额 = case when ISNUMERIC(公积金已收金额)=0 then '0' else 公积金已收金额 end,
一期金额 = case when ISNUMERIC(一期金额)=0 then '0' else 一期金额 end,
一期已收金额 = case when ISNUMERIC(一期已收金额)=0 then '0' else 一期已收金额 end,
二期金额 = case when ISNUMERIC(二期金额)=0 then '0' else 二期金额 end,
二期已收金额 = case when ISNUMERIC(二期已收金额)=0   then '0' else 二期已收金额 end,
三期金额 = case when ISNUMERIC(三期金额)=0 then '0' else 三期金额 end,
三期已收金额 = case when ISNUMERIC(三期已收金额)=0 then '0' else 三期已收金额 end,
四期金额 = case when ISNUMERIC(四期金额)=0 then '0' else 四期金额 end,
四期已收金额 = case when ISNUMERIC(四期已收金额)=0 then '0' else 四期已收金额 end,
五期金额 = case when ISNUMERIC(五期金额)=0 then '0' else 五期金额 end,
五期已收金额 = case when ISNUMERIC(五期已收金额)=0 then '0' else 五期已收金额 end,
签约日期 = case when Isdate(签约日期)=0 then '' else 签约日期 end,
首付款应收日期 = case when Isdate(首付款应收日期)=0 then '' else 首付款应收日期 end,
首付款结算日期 = case when Isdate(首付款结算日期)=0 then '' else 首付款结算日期 end,
按揭应收日期 = case when Isdate(按揭应收日期)=0 then '' else 按揭应收日期 end,
按揭结算日期 = case when Isdate(按揭结算日期)=0 then '' else 按揭结算日期 end,
公积金应收日期 = case when Isdate(公积金应收日期)=0 then '' else 公积金应收日期 end,
公积金结算日期 = case when Isdate(公积金结算日期)=0 then '' else 公积金结算日期 end,
一期应收日期 = case when Isdate(一期应收日期)=0 then '' else 一期应收日期 end,
一期结算日期 = case when Isdate(一期结算日期)=0 then '' else 一期结算日期 end,
二期应收日期 = case when Isdate(二期应收日期)=0 then '' else 二期应收日期 end,
二期结算日期 = case when Isdate(二期结算日期)=0 then '' else 二期结算日期 end,
三期应收日期 = case when Isdate(三期应收日期)=0 then '' else 三期应收日期 end,
三期结算日期 = case when Isdate(三期结算日期)=0 then '' else 三期结算日期 end,
四期应收日期 = case when Isdate(四期应收日期)=0 then '' else 四期应收日期 end,
四期结算日期 = case when Isdate(四期结算日期)=0 then '' else 四期结算日期 end,
五期应收日期 = case when Isdate(五期应收日期)=0 then '' else 五期应收日期 end,
五期结算日期 = case when Isdate(五期结算日期)=0 then '' else 五期结算日期 end 
where UserID = " + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + @"

update  签约合同数据样表 
set 一期金额 = 0,一期已收金额 = 0,
二期金额 = 0,二期已收金额 = 0,
三期金额 = 0,三期已收金额 = 0,
四期金额 = 0,四期已收金额 = 0,
五期金额 = 0,五期已收金额 = 0
where (付款方式 = '一次性付款' or 付款方式 = '商业贷款')
and UserID = " + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + @"

update  签约合同数据样表 
set 首付款 = 一期金额,
首付款发票号码 = 一期发票号码,
首付款结算方式 = 一期结算方式, 
首付款结算人员 = 一期结算人员, 
首付款结算日期 = 一期结算日期, 
首付款已收金额 = 一期已收金额,  
首付款应收日期 = 一期应收日期 
where 付款方式 = '分期付款'
and UserID = " + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + @"

";
            sbSQL.Append(strUpdate).Append("\r\n");
            // The closing select returns the user's rows ordered by id, and that result set is
            // what Query puts into dtinfo.
            sbSQL.Append(strUpdate).Append("select * from 签约合同数据样表 where UserID = " + Convert.ToInt32(System.Web.HttpContext.Current.Session["UserID"].ToString()) + " order by id " + "\r\n");
            DataTable dtinfo = new DataTable();
            try
            {
                ReturnCode ReturnCode1 = DataSource.Query(sbSQL.ToString(), null, dtinfo);
                // If the file held only the template row, no inserts are made, the select returns
                // nothing and this error is raised.
                if (dtinfo.Rows.Count == 0)
                {
                    throw new System.Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            // Phones stored encrypted by the inserts above are decrypted in the returned table.
            return new CustomerInfo().DecryptPhoneForSales(dtinfo);
        }

        /// <summary>
        /// 处理银行回盘数据
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public ArrayList ProcessDataForBankBackTxt(string FilePath, string FileName)
        {
            string SFilePath;
            SFilePath = GetUploadFilePath(FilePath, FileName);
            Excel Excel1 = new Excel();

            // Same path check and delete-after-load order as the contract import, but the data
            // comes from LoadFromTxt.
            DataTable Table1 = Excel1.LoadFromTxt(SFilePath);//取其中第一个
            System.IO.File.Delete(SFilePath);
            if (Table1.Rows.Count == 0)
            {
                throw new System.Exception("上传文件没有发送数据！");
            }
            ArrayList al = new ArrayList();
            ArrayList aList = new ArrayList();
            // Callers read the result by position: index 0 is an empty ArrayList and index 1 is
            // the loaded table.
            al.Add(aList);
            al.Add(Table1);

            return al;
        }

        #region 新的物管费数据初始化
        /// <summary>
        /// 新的物管费数据初始化
        /// </summary>
        /// <returns></returns>
        public int InitDataForNewWyglCharge(DataTable dt, string TableName)
        {
            // Incremented at the top of each pass, so it holds the 1-based row number used in
            // error messages.
            int i = 0;//行计数
            // Collects bad row numbers, each followed by a full-width comma, for example "3，7，".
            string YSNF_error = "";//应收年份错误
            int recordcount = 0;//导入记录数
            string sql;
            ReturnCode ReturnCode1;
            string strHead;
            string strBody;
            string strcurBody;
            string strValue;
            DateTime dtTime;
            int YSNF;//应收年份
            string YSRQ_STimeY;//应收开始日期
            string YSRQ_ETimeY;//应收结束日期
            int YSRQ_STimeN;//应收开始月份
            int YSRQ_ETimeN;//应收结束月份

            // Escaping works on a copy, so the caller's table keeps its original text.
            dt = dt.Copy();
            EscapeQuotes(dt);

            // The target table is emptied first and then fully rebuilt by this batch; TableName is
            // concatenated as given.
            sql = "truncate table " + TableName + "\r\n";
            StringBuilder sbExeSQL = new StringBuilder();
            sbExeSQL.Append(sql);

            //循环行数
            foreach (DataRow dr in dt.Rows)
            {
                i++;

                strHead = "";
                strBody = "";
                strValue = "";
                strcurBody = "0";
                // The presence of a 房号 column chooses the layout. With it, a row is keyed by room
                // number, object type and charge item; otherwise the long list of location and
                // customer columns is used. strBody holds these leading values, ending with a
                // comma, and strValue supplies the rest for each month.
                if (dt.Columns.IndexOf("房号") != -1)
                {
                    strHead = "insert into " + TableName + " ([房号] ,[收费对象类型],[收费项目] \r\n" +
                    ",[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n " +
                    ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期]) \r\n " +
                    "values ";
                    strBody = "'" + dr["房号"].ToString() + "','" + dr["收费对象类型"].ToString() + "','" + dr["收费项目"].ToString() + "',\r\n";
                }
                else
                {
                    strHead = "insert into " + TableName + " ([管理处] ,[小区编号],[小区名称],[组团编号] ,[组团名称],[大楼编号],[大楼名称],[单元编号],[单元名称] \r\n " +
                    ",[楼层编号],[房间编号],[别墅编号],[停车场编号],[停车场名称],[车区编号],[车区名称],[车位编号] \r\n " +
                    ",[收费对象客户姓名],[收费对象证件号码],[应收金额],[已收金额],[单价] ,[计费周期起始日期],[计费周期结束日期],[缴款日期] \r\n " +
                    ",[收费标准名称],[发票号码],[预收款余额],[预收款收取日期],[预收款发票号码],[应收日期]) \r\n " +
                    "values ";
                    strBody = "'" + dr["管理处"].ToString() + "','" + dr["小区编号"].ToString() + "','" + dr["小区名称"].ToString() + "','" + dr["组团编号"].ToString() +
                    "', \r\n'" + dr["组团名称"].ToString() + "','" + dr["大楼编号"].ToString() + "','" + dr["大楼名称"].ToString() + "','" + dr["单元编号"].ToString() +
                    "', \r\n'" + dr["单元名称"].ToString() + "','" + dr["楼层编号"].ToString() + "','" + dr["房间编号"].ToString() + "','" + dr["别墅编号"].ToString() + "','" + dr["停车场编号"].ToString() +
                    "', \r\n'" + dr["停车场名称"].ToString() + "','" + dr["车区编号"].ToString() + "','" + dr["车区名称"].ToString() + "','" + dr["车位编号"].ToString() +
                    "', \r\n'" + dr["收费对象客户姓名"].ToString() + "','" + dr["收费对象证件号码"].ToString() + "', \r\n";
                }

                // The year must be exactly four characters. Otherwise the current year is used and
                // the row number is recorded, and the error for it is raised only after the batch
                // below has already been executed.
                if (dr["应收年份"].ToString() == "" || dr["应收年份"].ToString().Length != 4)
                {
                    YSNF = DateTime.Now.Year;
                    YSNF_error += i.ToString() + "，";
                }
                else
                {
                    try
                    {
                        // A four-character value that is not a number, such as "abcd", also falls
                        // back to the current year but is not added to YSNF_error.
                        YSNF = Convert.ToInt32(dr["应收年份"].ToString());
                    }
                    catch 
                    {
                        YSNF = DateTime.Now.Year;
                    }
                    
                }
                // The defaults cover the whole year, January to December, using full calendar
                // months.
                YSRQ_STimeY = "";
                YSRQ_ETimeY = "";
                YSRQ_STimeN = 1;
                YSRQ_ETimeN = 12;
                
                //判断有没有欠费开始时间导入列
                if (dt.Columns.IndexOf("欠费开始日期") != -1)
                {
                    // A start date in the receivable year sets the first month and the exact first
                    // billing date. A non-empty date in another year stops the import.
                    if (PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year == YSNF)
                    {
                        YSRQ_STimeY = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).ToString("yyyy-MM-dd");
                        YSRQ_STimeN = PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Month;
                    }
                    else if (dr["欠费开始日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费开始日期"].ToString()).Year != YSNF )
                    {
                        throw new Exception("第" + YSNF_error + "应收年份跟欠费期间不一致，请确认!");
                    }

                    // This branch reads 欠费结束日期 whenever 欠费开始日期 exists, so both columns must be
                    // present together.
                    if (PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year == YSNF )
                    {
                        YSRQ_ETimeY = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).ToString("yyyy-MM-dd");
                        YSRQ_ETimeN = PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Month;
                    }
                    else if (dr["欠费结束日期"].ToString() != "" && PublicFuction.CStrToDate(dr["欠费结束日期"].ToString()).Year != YSNF)
                    {
                        throw new Exception("第" + YSNF_error + "应收年份跟欠费期间不一致，请确认!");
                    }
                }

                // Example: with year 2023, start 2023-03-15 and end 2023-05-10, months 3 to 5 are
                // built. March runs 2023-03-15 to 2023-03-31, April 04-01 to 04-30, and May 05-01
                // to 05-10.
                for (int y = YSRQ_STimeN; y <= YSRQ_ETimeN; y++)
                {
                    dtTime = new DateTime(YSNF, y, 1);
                    string strbegin = dtTime.ToString("yyyy-MM-dd");
                    if (y==YSRQ_STimeN && YSRQ_STimeY != "")
                    {
                        strbegin = YSRQ_STimeY;
                    }
                    // The month end is the first day of the next month minus one day. December
                    // rolls into January of the next year, so 2023-12 ends 2023-12-31, and
                    // February 2024 ends 2024-02-29.
                    dtTime = new DateTime(y == 12 ? YSNF + 1 : YSNF, y == 12 ? 1 : y + 1, 1).AddDays(-1);
                    string strEnd = dtTime.ToString("yyyy-MM-dd");
                    if (y == YSRQ_ETimeN && YSRQ_ETimeY != "")
                    {
                        strEnd = YSRQ_ETimeY;
                    }

                    string sqdsd="";//应收款
                    string yqdsd = "";//已收款
                    try
                    {
                        // Column names are built from the month number, for example "7月应收款".
                        sqdsd = dr[y+"月应收款"].ToString();
                        yqdsd = dr[y+"月已收款"].ToString();
                    }
                    catch 
                    {
                        // If a month's columns are missing from the sheet, the indexer throws and
                        // that month is skipped.
                        continue;
                    }
                    //预收款余额在打印变更金额会重复导入
                    string strYUBefore="0";
                    // Only the first month of the range carries the advance balance; every other
                    // month gets "0".
                    if (y == YSRQ_STimeN )
                    {
                        strYUBefore = dr["预收款余额"].ToString();
                    }

                    // The receivable date is copied only when the sheet has an 应收日期 column;
                    // otherwise an empty literal fills that position.
                    if (dt.Columns.IndexOf("应收日期") != -1)
                    {
                        strValue = "'" + sqdsd +
                        "','" + yqdsd + "','" + dr["单价"].ToString() +
                        "',\r\n'" + strbegin + "','" + strEnd + "','" + dr["缴款日期"].ToString() +
                        "', \r\n'" + dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() +
                        "','" + strYUBefore + "','" + dr["预收款收取日期"].ToString() +
                        "','" + dr["预收款发票号码"].ToString() + "','" + PublicFuction.CNullToStr(dr["应收日期"]) +"'\r\n"; 
                    }
                    else
                    {
                        strValue = "'" + sqdsd +
                        "','" + yqdsd + "','" + dr["单价"].ToString() +
                        "',\r\n'" + strbegin + "','" + strEnd + "','" + dr["缴款日期"].ToString() +
                        "', \r\n'" + dr["收费标准名称"].ToString() + "','" + dr["发票号码"].ToString() +
                        "','" + strYUBefore + "','" + dr["预收款收取日期"].ToString() +
                        "','" + dr["预收款发票号码"].ToString() + "','" + "' \r\n"; 
                    }
                    
                    // A month is written when its receivable or the carried advance balance is
                    // non-zero. The test compares text, so "0", "0.00" and "" count as zero, but
                    // "0.0" counts as non-zero.
                    if ((sqdsd != "" && sqdsd != "0" && sqdsd != "0.00") || (strYUBefore != "0" && strYUBefore != "" && strYUBefore != "0.00"))
                    {
                        sbExeSQL.Append(strHead).Append("(" + strBody + strValue + ")").Append("\r\n");
                        strcurBody = "1";
                    }
                    //应收款无为预付款有
                    if (sqdsd == "" && yqdsd != "")
                    {
                        sbExeSQL.Append(strHead).Append("(" + strBody + strValue + ")").Append("\r\n");
                        strcurBody = "1";
                    }
                }

                // A source row that produced no monthly insert still gets one placeholder row,
                // with blank amounts and dates but its price and charge-standard name, so every
                // source row appears in the table.
                if (strcurBody == "0")
                {
                    if (dt.Columns.IndexOf("应收日期") != -1)
                    {
                        strValue = "'','','" + dr["单价"].ToString() +
                            "',\r\n'','','','" + dr["收费标准名称"].ToString() + 
                            "','','','','','" + PublicFuction.CNullToStr(dr["应收日期"]) + "'\r\n"; 
                    }
                    else
                    {
                        strValue = "'','','" + dr["单价"].ToString() +
                        "',\r\n'','','','" + dr["收费标准名称"].ToString() + "','','','','',''\r\n";
                    }
                    sbExeSQL.Append(strHead).Append("(" + strBody + strValue + ")").Append("\r\n");
                }
            }
            if (sbExeSQL.ToString() != "")
            {
                // The truncate and all inserts are sent in one Execute call; a negative Code
                // raises the returned Summary.
                ReturnCode1 = DataSource.Execute(sbExeSQL.ToString(), null);
                if (ReturnCode1.Code < 0)
                {
                    throw new Exception(ReturnCode1.Summary);
                }
            }
            if (YSNF_error.Length > 0)
            {
                // Drops the trailing separator, turning "3，7，" into "3，7" for the message.
                YSNF_error = YSNF_error.Substring(0, YSNF_error.Length - 1);
                throw new Exception("第" + YSNF_error + "行应收年份字段为空或填写有误，请确认!");

            }
            // The result is the table's row count after the rebuild, placeholder rows included;
            // zero rows raises an error.
            sql = "select count(*) from " + TableName;
            DataTable dtgCYLCXX = new DataTable();
            ReturnCode1 = DataSource.Query(sql, null, dtgCYLCXX);
            if (ReturnCode1.Code < 0)
            {
                throw new Exception(ReturnCode1.Summary);
            }
            if (dtgCYLCXX.Rows.Count > 0)
            {
                recordcount = int.Parse(dtgCYLCXX.Rows[0][0].ToString());
            }
            //如果没有数据则提示用户
            if (!(recordcount > 0))
            {
                throw new Exception("无正确的导入数据！");
            }
            return recordcount;
        }
        #endregion

        /// <summary>
        /// 取上传文件路径，文件须位于上传目录内
        /// </summary>
        private static string GetUploadFilePath(string FilePath, string FileName)
        {
            // Files are always looked up in this fixed subfolder under FilePath.
            string UploadDir = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\";
            string SFilePath = UploadDir + FileName;
            // GetFullPath resolves segments such as "..", so a FileName of "..\\x.xls" resolves
            // outside the folder and fails the prefix test. A resolved path no longer than the
            // folder means FileName added nothing, as with an empty name. The comparison ignores
            // case, and the unnormalized path is what gets returned.
            string FullUploadDir = System.IO.Path.GetFullPath(UploadDir);
            string FullFilePath = System.IO.Path.GetFullPath(SFilePath);
            if (!FullFilePath.StartsWith(FullUploadDir, StringComparison.OrdinalIgnoreCase)
                || FullFilePath.Length == FullUploadDir.Length)
            {
                throw new System.Exception("上传文件名无效！");
            }
            return SFilePath;
        }

        /// <summary>
        /// 转义导入数据中的单引号
        /// </summary>
        private static void EscapeQuotes(DataTable Table1)
        {
            // Changes the table in place. Only string columns are touched, since other types are
            // never quoted; read-only columns are skipped because assigning to them would throw;
            // and null cells are left null.
            foreach (DataRow Row1 in Table1.Rows)
            {
                foreach (DataColumn Column1 in Table1.Columns)
                {
                    if (Column1.DataType == typeof(string) && !Column1.ReadOnly && !Row1.IsNull(Column1))
                    {
                        Row1[Column1] = Row1[Column1].ToString().Replace("'", "''");
                    }
                }
            }
        }

    }
}
