/*
 * Loads an uploaded spreadsheet into a DataTable, deletes the file, doubles single quotes in its
 * text cells, and stages the rows in a per-user SQL table, returning what that table then holds.
 * Each public method follows the same path: build the file path under the upload folder, load the
 * sheet, delete the file, reject an empty sheet, call EscapeSqlQuotes, then build one T-SQL batch
 * and run it with a single DataSource.Query call. The batch deletes the session user's earlier
 * staged rows, adds one insert per spreadsheet row, and ends with a select that fills the returned
 * table. The session's UserID is converted to an integer at each use, so it must hold a number for
 * the whole call. The methods differ in target table, in whether cells are read by header or by
 * position, in which rows are skipped, in phone handling, and, for the agreement import, in a
 * normalizing update.
 */
using System;
using System.Linq;
using System.Text;
using WyglClass.Tenement;
using System.Data;
using System.Web;
using System.IO;
using COSystemLib.Tools;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;

namespace WyglClass
{
    //将上传的Excel数据先放入中间库
    public partial class ProcessDataFromExcel
    {
        //SQL 字符串中的单引号转义
        private static void EscapeSqlQuotes(DataTable table)
        {
            // Walks every cell of every row and changes the table in place, so it must run before
            // any value is concatenated into SQL text.
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    // Only cells holding a string are touched. Numbers, dates and DBNull give null
                    // from the 'as' cast and are skipped.
                    string value = row[column] as string;
                    if (value != null && value.IndexOf('\'') >= 0)
                    {
                        // Each quote is doubled so the value stays inside the quoted T-SQL literal
                        // it is later placed in. For example, O'Neil becomes O''Neil, and a value
                        // with no quote is left as it is.
                        row[column] = value.Replace("'", "''");
                    }
                }
            }
        }

        //房产销售收款数据样表
        public DataTable ProcessDataForPayment(string FilePath, string FileName)
        {
            // The file sits in a fixed subfolder below FilePath. For example, FilePath C:\site and
            // FileName a.xls give C:\site\Upload\CrmManagement\MemberManagement\a.xls.
            string PathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel dataC = new Excel();
            // The inserts below index cells by their Chinese header names. The loaded sheet must
            // therefore carry every one of those columns, or DataRow indexing throws while the
            // batch is being built.
            DataTable SourceTable = dataC.LoadNew(PathName, "Sheet1$");

            // The upload is removed right after loading and before any check, so an empty or
            // malformed sheet still uses it up. If loading throws, this delete is never reached.
            File.Delete(PathName);

            // An empty sheet is rejected here, before any SQL is built or sent.
            if (SourceTable.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            // Quotes must be doubled before the insert strings are concatenated from the cell
            // values.
            EscapeSqlQuotes(SourceTable);

            StringBuilder sbSql = new StringBuilder();
            // Deleting this user's earlier staged rows first makes each upload replace the
            // previous one instead of adding to it. Other users' rows are untouched, because every
            // statement is filtered by, or stamped with, the session UserID.
            sbSql.Append("delete from 房产销售收款数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

            // Builds one insert per sheet row, with every value quoted as text. A blank cell's
            // DBNull becomes an empty string through ToString, so it is stored as ''.
            for (int i = 0; i < SourceTable.Rows.Count; i++)
            {
                string strSql = "insert into 房产销售收款数据样表(业务类型,业务编号,置业顾问,客户名称,房号,签约面积,签约单价,签约金额, \r\n" +
                        "房款类型,应收金额,应收日期,已收金额,未收金额,本次收款金额,结算人员,结算方式,\r\n" +
                        "结算日期,票据号码,银行账号,备注,[应收款ID],\r\n" +
                        "UserID)\r\n" +
                        "values('" +
                            SourceTable.Rows[i]["业务类型"].ToString() + "','" +
                            SourceTable.Rows[i]["业务编号"].ToString() + "','" +
                            SourceTable.Rows[i]["置业顾问"].ToString() + "','" +
                            SourceTable.Rows[i]["客户名称"].ToString() + "','" +
                            SourceTable.Rows[i]["房号"].ToString() + "','" +
                            SourceTable.Rows[i]["签约面积"].ToString() + "','" +
                            SourceTable.Rows[i]["签约单价"].ToString() + "','" +
                            SourceTable.Rows[i]["签约金额"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["房款类型"].ToString() + "','" +
                            SourceTable.Rows[i]["应收金额"].ToString() + "','" +
                            SourceTable.Rows[i]["应收日期"].ToString() + "','" +
                            SourceTable.Rows[i]["已收金额"].ToString() + "','" +
                            SourceTable.Rows[i]["未收金额"].ToString() + "','" +
                            SourceTable.Rows[i]["本次收款金额"].ToString() + "','" +
                            SourceTable.Rows[i]["结算人员"].ToString() + "','" +
                            SourceTable.Rows[i]["结算方式"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["结算日期"].ToString() + "','" +
                            SourceTable.Rows[i]["票据号码"].ToString() + "','" +
                            SourceTable.Rows[i]["银行账号"].ToString() + "','" +
                            SourceTable.Rows[i]["备注"].ToString() + "','" +
                            SourceTable.Rows[i]["应收款ID"].ToString() + "', \r\n" +
                            Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                // Statements are joined with line breaks into one batch that is sent in a single
                // call.
                sbSql.Append(strSql).Append("\r\n");
            }
            // The closing select returns what is now staged for this user, in id order, and that
            // result set is what fills DTable.
            sbSql.Append("select * from 房产销售收款数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DTable = new DataTable();
            try
            {
                // Success is judged only by whether the final select returned rows.
                ReturnCode rc = DataSource.Query(sbSql.ToString(), null, DTable);
                if (DTable.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the no-rows case above, is rethrown as a plain Exception
                // that carries only the message text.
                throw new Exception(ex.Message);
            }
            return DTable;
        }

        //销售指标导入样表
        public DataTable ProcessDataForSaleTarget(string FilePath, string FileName)
        {
            string PathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel dataC = new Excel();
            // Follows the same load, delete, reject-empty and escape sequence as the payment
            // import, again reading columns by header name.
            DataTable SourceTable = dataC.LoadNew(PathName, "Sheet1$");

            File.Delete(PathName);

            if (SourceTable.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            EscapeSqlQuotes(SourceTable);

            StringBuilder sbSql = new StringBuilder();
            // The staging table here is the sales-target table, and its rows are again scoped by
            // the session UserID.
            sbSql.Append("delete from 销售指标导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

            for (int i = 0; i < SourceTable.Rows.Count; i++)
            {
                DataRow dr = SourceTable.Rows[i];
                // The nine sheet columns keep their header names as target columns. UserID is
                // appended as a bare integer, not as a quoted literal.
                string strSql = "insert into 销售指标导入样表(项目名称,经纪人名称,指标年月,当月销售指标,累计销售指标,年度销售指标,当月资金回笼指标,累计资金回笼指标,年度资金回笼指标,UserID)\r\n" +
                        "values('" +
                            dr["项目名称"].ToString() + "','" +
                            dr["经纪人名称"].ToString() + "','" +
                            dr["指标年月"].ToString() + "','" +
                            dr["当月销售指标"].ToString() + "','" +
                            dr["累计销售指标"].ToString() + "','" +
                            dr["年度销售指标"].ToString() + "','" +
                            dr["当月资金回笼指标"].ToString() + "','" +
                            dr["累计资金回笼指标"].ToString() + "','" +
                            dr["年度资金回笼指标"].ToString() + "', \r\n" +
                            Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sbSql.Append(strSql).Append("\r\n");
            }
            // Returns every staged row for this user in id order. This is the only proof that the
            // inserts took effect.
            sbSql.Append("select * from 销售指标导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DTable = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(sbSql.ToString(), null, DTable);
                if (DTable.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return DTable;
        }

        //月度重点工作布置表
        public DataTable ProcessDataForMonthImportWork(string FilePath, string FileName, string SumID)
        {
            string PathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel dataC = new Excel();
            // Reads Sheet1 and looks up columns by header name. Three of those headers differ from
            // the target column names.
            DataTable SourceTable = dataC.LoadNew(PathName, "Sheet1$");

            File.Delete(PathName);

            if (SourceTable.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            EscapeSqlQuotes(SourceTable);

            StringBuilder sbSql = new StringBuilder();
            // The target is the work-assignment staging table, which is cleared per user like the
            // others.
            sbSql.Append("delete from 重要工作布置样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

            for (int i = 0; i < SourceTable.Rows.Count; i++)
            {
                DataRow dr = SourceTable.Rows[i];
                // Three sheet headers map to differently named columns: 责任单位 goes into 执行部门,
                // 执行部门执行人 into 执行人, and 完成时间 into 计划完成时间. SumID is converted with Convert.ToInt32
                // inside the loop, so a non-numeric SumID throws while the batch is built, outside
                // the try below, and nothing is sent.
                string strSql = "insert into 重要工作布置样表(关键词,工作内容,工作具体要求,责任领导,执行部门,执行人,计划完成时间,是否项目公司,会议名称,UserID,SumID)\r\n" +
                        "values('" +
                            dr["关键词"].ToString() + "','" +
                            dr["工作内容"].ToString() + "','" +
                            dr["工作具体要求"].ToString() + "','" +
                            dr["责任领导"].ToString() + "','" +
                            dr["责任单位"].ToString() + "','" +
                            dr["执行部门执行人"].ToString() + "','" +
                            dr["完成时间"].ToString() + "','" +
                            dr["是否项目公司"].ToString() + "','" +
                            dr["会议名称"].ToString() + "'," +
                            Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + "," + Convert.ToInt32(SumID) + ") \r\n";
                sbSql.Append(strSql).Append("\r\n");
            }
            // The select renames those three columns back to the sheet headers and shortens two
            // long text columns. T-SQL counts positions from 1, so Substring(x,0,10) yields the
            // first nine characters. For example, ABCDEFGHIJKL becomes ABCDEFGHI.
            sbSql.Append("select ID,UserID,关键词, Substring(工作内容,0,10) as 工作内容, Substring(工作具体要求,0,10) as 工作具体要求,责任领导,执行部门 as '责任单位',执行人 as '执行部门执行人',计划完成时间 as '完成时间', 是否项目公司,会议名称 from 重要工作布置样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DTable = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(sbSql.ToString(), null, DTable);
                if (DTable.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return DTable;
        }

        //个人客户信息导入样表
        public DataTable ProcessDataForCustomerInfo(string FilePath, string FileName, int Type)
        {
            string PathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel dataC = new Excel();
            // This import uses LoadFromExcel and then reads cells by position, not by header, so
            // the order of the sheet's columns is what counts.
            DataTable SourceTable = dataC.LoadFromExcel(PathName);
            
            File.Delete(PathName);

            if (SourceTable.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            EscapeSqlQuotes(SourceTable);

            StringBuilder sbSql = new StringBuilder();
            // The company ID is read once and chooses between the two column layouts below.
            int CompanyCode = new SystemCompany().CompanyID;
            // Only Type 0 builds any SQL. For any other value sbSql stays empty, and the query
            // below is given an empty string.
            if (Type == 0)
            {

                sbSql.Append("delete from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

                // drParent holds the last row that had a value in column 2. It starts null, so the
                // first data row must have that column filled, or the first drParent access
                // throws.
                DataRow drParent = null;

                // Rows 0 and 1 are skipped as header rows. Row 1 is still read for its export-time
                // cell, and that value is written into every inserted row.
                for (int i = 2; i < SourceTable.Rows.Count; i++)
                {
                    DataRow dr = SourceTable.Rows[i];
                    // A row with column 2 filled starts a new owner, and the rows below it with
                    // that column blank are household members that reuse the owner's cells. For
                    // example, with rows 2 (room A), 3 (blank) and 4 (room B), row 3 is stored
                    // with row 2's columns 0–15 and its own columns 16 onward.
                    if (dr[2].ToString().Trim() != "") drParent = dr;
                    string strSql = "";
                    // Company 152 uses a wider layout; every other company ID takes this first
                    // branch. Here the owner's columns 37 and 38 fill the last two owner fields,
                    // and row 1 column 39 supplies the export time.
                    if (CompanyCode != 152)
                    {
                        // Columns 0–15 come from the owner row and 16–25 from the current row.
                        // Columns 26–31 fill the bank fields, and 32–36 fill the merchant and
                        // tenant fields; column 36 goes through CNullToStr rather than ToString.
                        strSql = "insert into 个人客户信息导入样表(序号,项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,家庭电话,紧急联系人,紧急联系电话,常住联系地址,工作单位,邮寄地址,姓名,与业主关系,身份证号码2,工作单位2,联系电话2,车型品牌,颜色,车牌号码,[车库/位号],[使用人],希望接收信息情况,售楼ID,导出时间,开户银行,开户行代码,代扣单位,银行卡号,开户行所在地,开户姓名,客商编码,客户名称,租户客商编码,租户客户名称,租户姓名,UserID)\r\n" +
                                "values('" +
                                    drParent[0].ToString() + "','" +
                                    drParent[1].ToString() + "','" +
                                    drParent[2].ToString() + "','" +
                                    drParent[3].ToString() + "','" +
                                    drParent[4].ToString() + "','" +
                                    drParent[5].ToString() + "','" +
                                    drParent[6].ToString() + "','" +
                                    drParent[7].ToString() + "','" +
                                    drParent[8].ToString() + "','" +
                                    drParent[9].ToString() + "','" +
                                    drParent[10].ToString() + "','" +
                                    drParent[11].ToString() + "','" +
                                    drParent[12].ToString() + "','" +
                                    drParent[13].ToString() + "','" +
                                    drParent[14].ToString() + "','" +
                                    drParent[15].ToString() + "','" +
                                    dr[16].ToString() + "','" +
                                    dr[17].ToString() + "','" +
                                    dr[18].ToString() + "','" +
                                    dr[19].ToString() + "','" +
                                    dr[20].ToString() + "','" +
                                    dr[21].ToString() + "','" +
                                    dr[22].ToString() + "','" +
                                    dr[23].ToString() + "','" +
                                    dr[24].ToString() + "','" +
                                    dr[25].ToString() + "','" +
                                    drParent[37].ToString() + "','" +
                                    drParent[38].ToString() + "','" +
                                    SourceTable.Rows[1][39].ToString() + "','" +
                                    dr[26].ToString() + "','" +
                                    dr[27].ToString() + "','" +
                                    dr[28].ToString() + "','" +
                                    dr[29].ToString() + "','" +
                                    dr[30].ToString() + "','" +
                                    dr[31].ToString() + "','" +
                                    dr[32].ToString() + "','" +
                                    dr[33].ToString() + "','" +
                                    dr[34].ToString() + "','" +
                                    dr[35].ToString() + "','" +
                                    PublicFuction.CNullToStr(dr[36]) + "'," +
                                    Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                    }
                    else
                    {
                        // In this layout UserID sits in the middle of the column list, right after
                        // the bank fields. Columns 32–37 fill the deed, agent and remark fields,
                        // the two owner fields shift to columns 38 and 39, and the export time to
                        // row 1 column 40.
                        strSql = "insert into 个人客户信息导入样表(序号,项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,家庭电话,紧急联系人,紧急联系电话,常住联系地址,工作单位,邮寄地址,姓名,与业主关系,身份证号码2,工作单位2,联系电话2,车型品牌,颜色,车牌号码,[车库/位号],[使用人],希望接收信息情况,售楼ID,导出时间,开户银行,开户行代码,代扣单位,银行卡号,开户行所在地,开户姓名,UserID,[房产证],[业主代理人名称],[业主代理人身份证],[业主代理人联系电话],[业主代理人联系地址],备注)\r\n" +
                                "values('" +
                                    drParent[0].ToString() + "','" +
                                    drParent[1].ToString() + "','" +
                                    drParent[2].ToString() + "','" +
                                    drParent[3].ToString() + "','" +
                                    drParent[4].ToString() + "','" +
                                    drParent[5].ToString() + "','" +
                                    drParent[6].ToString() + "','" +
                                    drParent[7].ToString() + "','" +
                                    drParent[8].ToString() + "','" +
                                    drParent[9].ToString() + "','" +
                                    drParent[10].ToString() + "','" +
                                    drParent[11].ToString() + "','" +
                                    drParent[12].ToString() + "','" +
                                    drParent[13].ToString() + "','" +
                                    drParent[14].ToString() + "','" +
                                    drParent[15].ToString() + "','" +
                                    dr[16].ToString() + "','" +
                                    dr[17].ToString() + "','" +
                                    dr[18].ToString() + "','" +
                                    dr[19].ToString() + "','" +
                                    dr[20].ToString() + "','" +
                                    dr[21].ToString() + "','" +
                                    dr[22].ToString() + "','" +
                                    dr[23].ToString() + "','" +
                                    dr[24].ToString() + "','" +
                                    dr[25].ToString() + "','" +
                                    drParent[38].ToString() + "','" +
                                    drParent[39].ToString() + "','" +
                                    SourceTable.Rows[1][40].ToString() + "','" +
                                    dr[26].ToString() + "','" +
                                    dr[27].ToString() + "','" +
                                    dr[28].ToString() + "','" +
                                    dr[29].ToString() + "','" +
                                    dr[30].ToString() + "','" +
                                    dr[31].ToString() +
                                    "', \r\n" + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ",'" +
                                    dr[32].ToString() + "','" + 
                                    dr[33].ToString() + "','" +
                                    dr[34].ToString() + "','" +
                                    dr[35].ToString() + "','" +
                                    dr[36].ToString() + "','" +
                                    dr[37].ToString() + "') \r\n";

                    }
                    sbSql.Append(strSql).Append("\r\n");
                }

                // The select lists the columns of both layouts, so either branch's rows can be
                // shown. It relabels 姓名 and 身份证号码2 as the family member's name and ID number.
                sbSql.Append("select ID, 项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,家庭电话,姓名 as 家庭成员,身份证号码2 as 身份证, 车型品牌,车牌号码,开户银行,开户行代码,代扣单位,银行卡号,开户行所在地,开户姓名,客商编码,客户名称,租户客商编码,租户客户名称,租户姓名,UserID,[房产证],[业主代理人名称],[业主代理人身份证],[业主代理人联系电话],[业主代理人联系地址],备注 from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");
            }

            DataTable DTable = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(sbSql.ToString(), null, DTable);
                // Unlike the other imports, a non-positive return code also counts as failure
                // here, and its Summary is appended to the message.
                if (rc.Code <= 0 || DTable.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + rc.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return DTable;
        }

        //客户服务中心导入样表
        public DataTable ProcessDataForCustomerServiceInfo(string FilePath, string FileName, int Type)
        {
            string PathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel dataC = new Excel();
            // Reads Sheet1, but like the customer import it indexes cells by position rather than
            // by header.
            DataTable SourceTable = dataC.LoadNew(PathName, "Sheet1$");

            File.Delete(PathName);

            if (SourceTable.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            EscapeSqlQuotes(SourceTable);

            StringBuilder sbSql = new StringBuilder();
            SystemParamValue syspv = new SystemParamValue();
            // Whether phones are encrypted comes from a system parameter looked up by its type
            // code.
            DataTable phoneConfigDt = syspv.findByType("30250008");
            // Encryption is on only when the parameter lookup returns a row and the first row's
            // ParamValue is exactly "1". Any other value, or no row at all, leaves phone numbers
            // as typed.
            bool encrypt = phoneConfigDt.Rows.Count > 0 && phoneConfigDt.Rows[0]["ParamValue"].ToString() == "1" ? true : false;
            // Only Type 0 builds SQL. It writes into the same staging table as the customer
            // import, so the two imports clear and replace each other's staged rows for the same
            // user.
            if (Type == 0)
            {
                sbSql.Append("delete from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

                DataRow drParent = null;

                // Skips rows 0 and 1 and carries owner data forward through drParent in the same
                // way as the customer import. The first data row likewise needs column 2 filled.
                for (int i = 2; i < SourceTable.Rows.Count; i++)
                {
                    DataRow dr = SourceTable.Rows[i];
                    if (dr[2].ToString().Trim() != "") drParent = dr;
                    // This layout is narrower: owner columns 0–13, member columns 14–23, and owner
                    // columns 30 and 31 for the last two fields. Only the owner's phone in column
                    // 9 is encrypted, and only when the flag is on.
                    string strSql = "insert into 个人客户信息导入样表(序号,项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,紧急联系人,紧急联系电话,常住联系地址,工作单位,姓名,与业主关系,身份证号码2,工作单位2,联系电话2,车型品牌,颜色,车牌号码,[车库/位号],[使用人],希望接收信息情况,售楼ID,UserID)\r\n" +
                        "values('" +
                            drParent[0].ToString() + "','" +
                            drParent[1].ToString() + "','" +
                            drParent[2].ToString() + "','" +
                            drParent[3].ToString() + "','" +
                            drParent[4].ToString() + "','" +
                            drParent[5].ToString() + "','" +
                            drParent[6].ToString() + "','" +
                            drParent[7].ToString() + "','" +
                            drParent[8].ToString() + "','" +
                            (encrypt ? PublicFuction.Encrypt(drParent[9].ToString()) : drParent[9].ToString()) + "','" +
                            drParent[10].ToString() + "','" +
                            drParent[11].ToString() + "','" +
                            drParent[12].ToString() + "','" +
                            drParent[13].ToString() + "','" +
                            dr[14].ToString() + "','" +
                            dr[15].ToString() + "','" +
                            dr[16].ToString() + "','" +
                            dr[17].ToString() + "','" +
                            dr[18].ToString() + "','" +
                            dr[19].ToString() + "','" +
                            dr[20].ToString() + "','" +
                            dr[21].ToString() + "','" +
                            dr[22].ToString() + "','" +
                            dr[23].ToString() + "','" +
                            drParent[30].ToString() + "','" +
                            drParent[31].ToString() + "', \r\n" + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                    sbSql.Append(strSql).Append("\r\n");
                }

                // The select returns a reduced column set with the same relabelling of the member
                // name and ID number.
                sbSql.Append("select ID, 项目名称,房号,业主姓名,出生年月,性别,民族,婚姻情况,身份证号码,联系电话,姓名 as 家庭成员,身份证号码2 as 身份证, 车型品牌,车牌号码,UserID from 个人客户信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");
            }

            DataTable DTable = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(sbSql.ToString(), null, DTable);
                // Here only the row count decides failure; the return code is not consulted.
                if (DTable.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return DTable;
        }

        //认筹信息数据样表
        public DataTable ProcessDataForSmallReserve(string FilePath, string FileName)
        {
            string PathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel dataC = new Excel();
            // This import loads through Load with an empty sheet name and reads cells by header
            // name.
            DataTable SourceTable = dataC.Load(PathName, string.Empty);

            File.Delete(PathName);

            if (SourceTable.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            EscapeSqlQuotes(SourceTable);

            StringBuilder sbSql = new StringBuilder();
            // Clears this user's staged subscription rows before the new ones are inserted.
            sbSql.Append("delete from 认筹信息数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

            for (int i = 0; i < SourceTable.Rows.Count; i++)
            {
                //第一行为示例，跳过
                if (i == 0 && SourceTable.Rows[i]["项目名称"].ToString() == "本行留空")
                {
                    // Only the first row can be skipped, and only when its project name equals the
                    // sample-row marker. A matching row anywhere else is imported like any other.
                    continue;
                }
                // The mobile number is stored through EncryptPhoneForSales, while the other fields
                // go in as typed. A fresh CustomerInfo is created for each row.
                string strSql = "insert into 认筹信息数据样表(项目名称,认筹号,客户姓名,置业顾问,手机号码,证件号码,通信地址,UserID)\r\n" +
                        "values('" +
                            SourceTable.Rows[i]["项目名称"].ToString() + "','" +
                            SourceTable.Rows[i]["认筹号"].ToString() + "','" +
                            SourceTable.Rows[i]["客户姓名"].ToString() + "','" +
                            SourceTable.Rows[i]["置业顾问"].ToString() + "','" +
                            new CustomerInfo().EncryptPhoneForSales(SourceTable.Rows[i]["手机号码"].ToString()) + "','" + //加密手机号
                            SourceTable.Rows[i]["证件号码"].ToString() + "','" +
                            SourceTable.Rows[i]["通信地址"].ToString() + "'," +
                            Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sbSql.Append(strSql).Append("\r\n");
            }
            sbSql.Append("select * from 认筹信息数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DTable = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(sbSql.ToString(), null, DTable);
                if (DTable.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // The staged rows pass through DecryptPhoneForSales before they are returned. The
            // caller gets that method's output, not the raw stored table.
            return (new CustomerInfo()).DecryptPhoneForSales(DTable);
        }

        //协议数据样表
        public DataTable ProcessDataForReserve(string FilePath, string FileName)
        {
            string PathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel dataC = new Excel();
            // Loaded through LoadNew with an empty sheet name, and read by header name. Every
            // column named in the insert must exist in the sheet.
            DataTable SourceTable = dataC.LoadNew(PathName, string.Empty);
            
            File.Delete(PathName);

            if (SourceTable.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            EscapeSqlQuotes(SourceTable);

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("delete from 协议数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

            for (int i = 0; i < SourceTable.Rows.Count; i++)
            {
                //第一行为示例，跳过
                if (i == 0 && SourceTable.Rows[i]["项目名称"].ToString() == "本行留空")
                {
                    // Skips the sample row with the same first-row marker check as the
                    // subscription import.
                    continue;
                }
                // Each row carries up to three customers, each with a name, ID number, mobile,
                // landline, address and postcode. All three mobiles pass through
                // EncryptPhoneForSales, including blank ones.
                string strSql = "insert into 协议数据样表(项目名称,组团名称,楼幢名称,单元名称,房号,签订协议日期,协议转合同到期日期, \r\n" +
                        "客户名称1,证件号码1,手机1,固定电话1,邮寄地址1,邮编1,\r\n" +
                        "客户名称2,证件号码2,手机2,固定电话2,邮寄地址2,邮编2,\r\n" +
                        "客户名称3,证件号码3,手机3,固定电话3,邮寄地址3,邮编3,\r\n" +
                        "经纪人,折扣比例,特殊折扣金额,总折扣金额,\r\n" +
                        "签约单价,合同金额,付款方式,\r\n" +
                        "应收定金,已收定金,发票号码,结算人员,结算日期,结算方式,\r\n" +
                        "备注,UserID)\r\n" +
                        "values('" +
                            SourceTable.Rows[i]["项目名称"].ToString() + "','" +
                            SourceTable.Rows[i]["组团名称"].ToString() + "','" +
                            SourceTable.Rows[i]["楼幢名称"].ToString() + "','" +
                            SourceTable.Rows[i]["单元名称"].ToString() + "','" +
                            SourceTable.Rows[i]["房号"].ToString() + "','" +
                            SourceTable.Rows[i]["签订协议日期"].ToString() + "','" +
                            SourceTable.Rows[i]["协议转合同到期日期"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["客户名称1"].ToString() + "','" +
                            SourceTable.Rows[i]["证件号码1"].ToString() + "','" +
                            new CustomerInfo().EncryptPhoneForSales(SourceTable.Rows[i]["手机1"].ToString()) + "','" +
                            SourceTable.Rows[i]["固定电话1"].ToString() + "','" +
                            SourceTable.Rows[i]["邮寄地址1"].ToString() + "','" +
                            SourceTable.Rows[i]["邮编1"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["客户名称2"].ToString() + "','" +
                            SourceTable.Rows[i]["证件号码2"].ToString() + "','" +
                            new CustomerInfo().EncryptPhoneForSales(SourceTable.Rows[i]["手机2"].ToString()) + "','" +
                            SourceTable.Rows[i]["固定电话2"].ToString() + "','" +
                            SourceTable.Rows[i]["邮寄地址2"].ToString() + "','" +
                            SourceTable.Rows[i]["邮编2"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["客户名称3"].ToString() + "','" +
                            SourceTable.Rows[i]["证件号码3"].ToString() + "','" +
                            new CustomerInfo().EncryptPhoneForSales(SourceTable.Rows[i]["手机3"].ToString()) + "','" +
                            SourceTable.Rows[i]["固定电话3"].ToString() + "','" +
                            SourceTable.Rows[i]["邮寄地址3"].ToString() + "','" +
                            SourceTable.Rows[i]["邮编3"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["经纪人"].ToString() + "','" +
                            SourceTable.Rows[i]["折扣比例"].ToString() + "','" +
                            SourceTable.Rows[i]["特殊折扣金额"].ToString() + "','" +
                            SourceTable.Rows[i]["总折扣金额"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["签约单价"].ToString() + "','" +
                            SourceTable.Rows[i]["合同金额"].ToString() + "','" +
                            SourceTable.Rows[i]["付款方式"].ToString() + "',\r\n" +
                            "'" + SourceTable.Rows[i]["应收定金"].ToString() + "','" +
                            SourceTable.Rows[i]["已收定金"].ToString() + "','" +
                            SourceTable.Rows[i]["发票号码"].ToString() + "','" +
                            SourceTable.Rows[i]["结算人员"].ToString() + "','" +
                            SourceTable.Rows[i]["结算日期"].ToString() + "','" +
                            SourceTable.Rows[i]["结算方式"].ToString() + "', \r\n" +
                            "'" + SourceTable.Rows[i]["备注"].ToString() + "'," +
                            Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sbSql.Append(strSql).Append("\r\n");
            }

            // After the inserts, one update for this user repairs values that would not convert. A
            // non-numeric discount ratio becomes '100', other non-numeric amounts become '0', and
            // dates that ISDATE rejects become ''. For example, a blank 合同金额 is stored as '0', and
            // a 折扣比例 of 'n/a' as '100'.
            string strSql1 = "update  协议数据样表 \r\n" +
                "set \r\n" +
                "折扣比例 = case when ISNUMERIC(折扣比例)=0 then '100' else 折扣比例 end, \r\n" +
                "特殊折扣金额 = case when ISNUMERIC(特殊折扣金额)=0 then '0' else 特殊折扣金额 end, \r\n" +
                "总折扣金额 = case when ISNUMERIC(总折扣金额)=0 then '0' else 总折扣金额 end, \r\n" +
                "签约单价 = case when ISNUMERIC(签约单价)=0 then '0' else 签约单价 end,\r\n" +
                "合同金额 = case when ISNUMERIC(合同金额)=0 then '0' else 合同金额 end, \r\n" +
                "应收定金 = case when ISNUMERIC(应收定金)=0 then '0' else 应收定金 end,\r\n" +
                "已收定金 = case when ISNUMERIC(已收定金)=0 then '0' else 已收定金 end,\r\n" +
                "签订协议日期 = case when Isdate(签订协议日期)=0 then '' else 签订协议日期 end,\r\n" +
                "协议转合同到期日期 = case when Isdate(协议转合同到期日期)=0 then '' else 协议转合同到期日期 end,\r\n" +
                "结算日期 = case when Isdate(结算日期)=0 then '' else 结算日期 end \r\n" +
                "where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + "\r\n\r\n";

            // The update is appended after all the inserts, so it sees every row staged in this
            // batch.
            sbSql.Append(strSql1).Append("\r\n");

            // The same update is appended a second time, ahead of the select. Each CASE either
            // keeps a value that passes its own test or replaces it with one that keeps the same
            // result, so the second pass leaves the rows as they were.
            sbSql.Append(strSql1).Append("select * from 协议数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DTable = new DataTable();
            try
            {
                ReturnCode rc = DataSource.Query(sbSql.ToString(), null, DTable);
                if (DTable.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // As in the subscription import, the staged rows go through DecryptPhoneForSales
            // before they are handed back.
            return (new CustomerInfo()).DecryptPhoneForSales(DTable);
        }
    }
}
