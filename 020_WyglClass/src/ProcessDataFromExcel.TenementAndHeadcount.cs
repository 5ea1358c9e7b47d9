/*
 * Loads an uploaded spreadsheet into a DataTable, writes its rows into a staging table scoped to
 * the current user (or, for retail, to a batch number), and returns what that staging table now
 * holds. Most methods build one SQL batch: a delete of the caller's earlier staged rows, one
 * insert per spreadsheet row with text values quoted through EscapeSqlLiteral, and a closing
 * select, all sent in a single DataSource.Query call. The two department headcount methods instead
 * run the delete on its own, stamp RowID and UserID onto the spreadsheet table, drop rows with no
 * department name, and push the table with SqlBulkCopy before reading it back under the
 * spreadsheet's own headings. Every method throws the same message when the spreadsheet or the
 * read-back has no rows, and all of them except ProcessDataForOutRent delete the uploaded file
 * once it has loaded.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib.Ado;
using System.Data;
using System.Web;
using COSystemLib.Tools;
using System.IO;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;

/// <summary>
/// 物业管理模块处理Excel或WPS中的明细信息
/// </summary>
namespace WyglClass
{
    /// <summary>
    /// 处理Excel或WPS中的明细信息
    /// </summary>
    public partial class ProcessDataFromExcel
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each single quote, so
        /// a'b becomes a''b. A null value becomes an empty string. Only text columns go through
        /// this; numeric and date values are placed into the SQL by other means.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Stages retail detail rows under BatchID rather than a user ID, and returns one row per
        /// staged record instead of the staged columns themselves.
        /// </summary>
        public DataTable ProcessDataForRetail(string FilePath,string FileName,long BatchID)
        {
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel xls = new Excel();

            DataTable dt = xls.Load(Path, string.Empty);
            // The upload is deleted as soon as it has been read, so any later failure means the
            // file has to be uploaded again.
            File.Delete(Path);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();
            // Removes this batch's earlier rows and also any row whose BatchID is more than
            // 86400000 below the current one. For example, with BatchID 100000000, rows with
            // BatchID under 13600000 are cleared.
            sb.Append("delete from 零售管理明细批量导入样表 where BatchID = " + BatchID + " or " + BatchID + " - BatchID > 86400000 \r\n");
            string sbb = string.Empty;

            int Numbers = 1;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The first row of dt never becomes an insert, unlike in the other import methods.
                if (i == 0)
                {
                    continue;
                }
                else
                {
                    // Rows with a blank 产品信息 are skipped before Numbers is incremented, so the
                    // sequence has no gaps. For example, if rows 1, 2 and 3 are read and row 2 is
                    // blank, rows 1 and 3 get Numbers 1 and 2.
                    if (dt.Rows[i]["产品信息"].ToString().Trim() == string.Empty)
                    {
                        continue;
                    }
                    else
                    {
                        DateTime d;
                        // Dates are parsed with the current culture and written as yyyy-MM-dd. A
                        // cell that does not parse becomes an empty literal ''. The same d is
                        // reused for both dates; each TryParse overwrites it.
                        string DeliveryDate = DateTime.TryParse(dt.Rows[i]["交货日期"].ToString(), out d) ? d.ToString("yyyy-MM-dd") : "";
                        string ContractSignDate = DateTime.TryParse(dt.Rows[i]["合同签订日期"].ToString(), out d) ? d.ToString("yyyy-MM-dd") : "";
                        // Money columns pass through PublicFuction.CNullToDec and are written
                        // unquoted, while text columns are escaped and quoted. Delivery, payment
                        // and purchase type are also trimmed.
                        sbb = "insert into 零售管理明细批量导入样表(BatchID,BatchNO,Numbers,DeliveryNumber,VIPNo,CustomerName,CustomerTel,CustomerQQ,ReceiveAddress,DeliveryDate,DeliveryWay,ProductInfo,ProductSummary,TotalPrice,PaidMoney,PaidType,ContractSignDate,PurchasePrice,PurchaseUnit,PurchaseType) values(\r\n"
                        + BatchID + "," + (Numbers++) + ",'" + EscapeSqlLiteral(dt.Rows[i]["编号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["供货单号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["VIP卡号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["客户全称"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["客户电话"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["客户QQ"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["收货地址"].ToString()) + "','" + DeliveryDate + "','"
                        + EscapeSqlLiteral(dt.Rows[i]["交货方式"].ToString().Trim()) + "','" + EscapeSqlLiteral(dt.Rows[i]["产品信息"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["产品汇总描述"].ToString())
                        + "'," + PublicFuction.CNullToDec(dt.Rows[i]["成交总价"].ToString()) + "," + PublicFuction.CNullToDec(dt.Rows[i]["收款合计"].ToString()) + ",'" + EscapeSqlLiteral(dt.Rows[i]["付款方式"].ToString().Trim()) + "','" + ContractSignDate + "'," + PublicFuction.CNullToDec(dt.Rows[i]["进货价"].ToString()) + ",'"
                        + EscapeSqlLiteral(dt.Rows[i]["进货单位"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["进货方式"].ToString().Trim()) + "') \r\n";
                        sb.Append(sbb).Append("\r\n");
                    }
                }
            }
            // The closing select returns one row of 1 for each row now staged under this BatchID,
            // so the returned table's row count is the number of records imported.
            sb.Append("select 1 \r\n");
            sb.Append("from 零售管理明细批量导入样表 where BatchID = " + BatchID + " \r\n");

            DataTable DT = new DataTable();
            ReturnCode Result;
            try
            {
                // The delete, every insert and the select go to the database as a single command
                // text, and DT is filled from that call.
                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                // Only the message is passed on. Callers receive a plain Exception, whether the
                // failure was an empty result or a database error.
                throw new Exception(err.Message);
            }
            return DT;
        }

        /// <summary>
        /// actionvalue picks the move-out column: "2" fills 上家退租日期 and "3" fills 退租日期. Any other
        /// value leaves sbb empty, so no rows are inserted and the empty read-back throws. The
        /// session must hold a UserID; otherwise ToString on the missing entry throws before any
        /// SQL runs.
        /// </summary>
        public DataTable ProcessDataForRent(string FilePath, string FileName, string actionvalue)
        {
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel xls = new Excel();

            DataTable dt = xls.Load(Path, string.Empty);
            File.Delete(Path);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();
            //先删除样表上传登陆者的数据   
            sb.Append("delete from 房屋出租样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()));

            string sbb = "";

            // Every row of dt is inserted, including the first, and blank rows are not skipped.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (actionvalue == "2")
                {
                    // Dates are copied as raw cell text, without the parsing used for retail.
                    sbb = "insert into 房屋出租样表(房号,客户性质,租户姓名,证件类型,身份证号,手机号码,承租日期,上家退租日期, \r\nUserID)\r\n"
                    + "values('" + EscapeSqlLiteral(dt.Rows[i]["房号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["客户性质"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["租户姓名"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["证件类型"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["身份证号"].ToString()) + "','"
                    + EscapeSqlLiteral(dt.Rows[i]["手机号码"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["承租日期"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["上家退租日期"].ToString()) + "',\r\n"
                    + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";

                }
                if (actionvalue == "3")
                {
                    sbb = "insert into 房屋出租样表(房号,客户性质,租户姓名,证件类型,身份证号,手机号码,承租日期,退租日期, \r\nUserID)\r\n"
                    + "values('" + EscapeSqlLiteral(dt.Rows[i]["房号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["客户性质"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["租户姓名"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["证件类型"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["身份证号"].ToString()) + "','"
                    + EscapeSqlLiteral(dt.Rows[i]["手机号码"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["承租日期"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["退租日期"].ToString()) + "',\r\n"
                    + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                }
                sb.Append(sbb).Append("\r\n");

            }
            // Returns every staged column for this session user in id order, so the result follows
            // insert order only as far as id does.
            sb.Append("select * from 房屋出租样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DT = new DataTable();
            ReturnCode Result;
            try
            {
                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return DT;
        }
        /// <summary>
        /// Unlike its neighbours, this method leaves the uploaded file on disk after loading it. It
        /// scopes rows by CreateUserID, taken from the session.
        /// </summary>
        public DataTable ProcessDataForOutRent(string FilePath, string FileName)
        {
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel xls = new Excel();

            DataTable dt = xls.Load(Path, string.Empty);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();
            // Clears only this user's earlier rows. The read-back below also filters by
            // CreateUserID.
            sb.Append("delete from 公租房退租样表 where CreateUserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");

            // Each spreadsheet row, the first included, becomes one insert, and all values are
            // written as quoted text.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // 出租ID is quoted like the other cells, so its value reaches the table as a string
                // literal.
                string sbb = "insert into 公租房退租样表(房号,出租ID,承租人姓名,新地址,新联系方式,出门证,现承租人退租时间,搬家时间,转租时间, \r\nCreateUserID)\r\n"
                          + "values('" + EscapeSqlLiteral(dt.Rows[i]["房号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["出租ID"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["承租人姓名"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["新地址"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["新联系方式"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["出门证"].ToString()) + "','"
                          + EscapeSqlLiteral(dt.Rows[i]["现承租人退租时间"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["搬家时间"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["转租时间"].ToString()) + "',"
                          + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sb.Append(sbb).Append("\r\n");
            }
            sb.Append("select * from 公租房退租样表 where CreateUserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DT = new DataTable();
            ReturnCode Result;
            try
            {
                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return DT;
        }

        //房屋售楼登记样表
        public DataTable ProcessDataForOwner(string FilePath, string FileName)
        {
            // Stages property-sale registrations per session user. The flow is the same as the
            // rental import: one batch made of the delete, the inserts and the select.
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel xls = new Excel();

            DataTable dt = xls.Load(Path, string.Empty);
            File.Delete(Path);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();
            //先删除样表上传登陆者的数据   
            sb.Append("delete from  房屋售楼登记样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // All ten spreadsheet values, dates and the 是否是主房产 flag included, are inserted as
                // escaped text. The session user ID goes in unquoted as an integer.
                string sbb = "insert into 房屋售楼登记样表(房号,业主姓名,业主所属组织,客户性质,证件类型,证件号码,手机号码,首次签订日期,签订日期,是否是主房产, \r\nUserID)\r\n"
                      + "values('" + EscapeSqlLiteral(dt.Rows[i]["房号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["业主姓名"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["业主所属组织"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["客户性质"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["证件类型"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["证件号码"].ToString()) + "','"
                      + EscapeSqlLiteral(dt.Rows[i]["手机号码"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["首次签订日期"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["签订日期"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["是否是主房产"].ToString()) + "',\r\n"
                      + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sb.Append(sbb).Append("\r\n");
            }
            sb.Append("select * from 房屋售楼登记样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DT = new DataTable();
            ReturnCode Result;
            try
            {
                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return DT;
        }

        //房屋入伙登记样表
        public DataTable ProcessDataForMove(string FilePath, string FileName)
        {
            // Stages move-in records. The user ID comes from SystemUsers.UserID rather than the
            // session, and cells are read through PublicFuction.CNullToStr instead of ToString.
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel xls = new Excel();

            DataTable dt = xls.Load(Path, string.Empty);
            string sbb = "";
            File.Delete(Path);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();

            // CompanyID decides two things: which insert shape each row uses, and which columns
            // the read-back returns.
            int CompanyID = COSystemLib.Ado.SystemCompany.Company.CompanyID;

            //先删除样表上传登陆者的数据   
            sb.Append("delete from 房屋入伙样表 where UserID = " + SystemUsers.UserID);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // When CompanyID is 240, the spreadsheet must also carry 物业经办人, 收房日期 and 是否收楼, and
                // these are staged as well. Other companies stage only the common columns.
                if (CompanyID == 240)
                {
                    sbb = "insert into 房屋入伙样表(房号,业主姓名,业主所属组织,客户性质,证件类型,证件号码,入伙日期, \r\nUserID,物业经办人,收房日期,是否收楼)\r\n"
                       + "values('" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["房号"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["业主姓名"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["业主所属组织"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["客户性质"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["证件类型"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["证件号码"])) + "','"
                       + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["入伙日期"])) + "',\r\n" + SystemUsers.UserID + ",'"
                       + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["物业经办人"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["收房日期"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["是否收楼"])) + "') \r\n";
                }
                else
                {
                    sbb = "insert into 房屋入伙样表(房号,业主姓名,业主所属组织,客户性质,证件类型,证件号码,入伙日期, \r\nUserID)\r\n"
                       + "values('" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["房号"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["业主姓名"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["业主所属组织"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["客户性质"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["证件类型"])) + "','" + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["证件号码"])) + "','"
                       + EscapeSqlLiteral(PublicFuction.CNullToStr(dt.Rows[i]["入伙日期"])) + "',\r\n" + SystemUsers.UserID + ") \r\n";
                }
                sb.Append(sbb).Append("\r\n");
            }
            // The 240 read-back returns all columns. Other companies get an explicit list without
            // the three extra columns, so their result never shows them.
            if (CompanyID == 240)
            {
                sb.Append("select * from 房屋入伙样表 where UserID = " + SystemUsers.UserID + " order by id \r\n");

            }
            else
            {
                sb.Append("select ID,房号,业主姓名,业主所属组织,客户性质,证件类型,证件号码,入伙日期,UserID from 房屋入伙样表 where UserID = " + SystemUsers.UserID + " order by id \r\n");
            }
            DataTable DT = new DataTable();
            ReturnCode Result;
            try
            {
                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return DT;
        }

        //房屋入住样表
        public DataTable ProcessDataForResident(string FilePath, string FileName)
        {
            // Stages occupancy records that pair the owner with the occupant. It takes the user
            // from the session and follows the same delete, insert, select batch.
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel xls = new Excel();

            DataTable dt = xls.Load(Path, string.Empty);
            File.Delete(Path);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();
            //先删除样表上传登陆者的数据   
            sb.Append("delete from 房屋入住样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Twelve spreadsheet columns map one to one onto staging columns, all as escaped
                // text. A missing heading makes the column lookup throw before any SQL is sent.
                string sbb = "insert into 房屋入住样表(房号,业主姓名,业主所属组织,客户性质,证件类型,证件号码,入住人姓名,入住人所属组织,入住人客户性质,入住人证件类型,入住人证件号码,入住日期, \r\nUserID)\r\n"
                       + "values('" + EscapeSqlLiteral(dt.Rows[i]["房号"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["业主姓名"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["业主所属组织"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["客户性质"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["证件类型"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["证件号码"].ToString()) + "','"
                       + EscapeSqlLiteral(dt.Rows[i]["入住人姓名"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["入住人所属组织"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["入住人客户性质"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["入住人证件类型"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["入住人证件号码"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["入住日期"].ToString()) + "',"
                       + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                sb.Append(sbb).Append("\r\n");
            }
            sb.Append("select * from 房屋入住样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            DataTable DT = new DataTable();
            ReturnCode Result;
            try
            {
                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return DT;
        }
        /// <summary>
        /// 部门批量定编人数
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForDepartmentFixedPerson(string FilePath, string FileName)
        {
            // Bulk-loads monthly fixed headcounts per department. Load and bulk-copy failures are
            // both reported as a wrong-template message, while an empty read-back reports that no
            // data was sent.
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            DataTable dt = new DataTable();

            try
            {
                dt = new Excel().Load(Path, string.Empty);
            }
            catch
            {
                // The original load error is replaced, so the caller only learns that the template
                // is wrong.
                throw new Exception("请使用正确的模板！");
            }
            
            // This is reached only after a successful load. When loading fails, the file stays on
            // disk.
            File.Delete(Path);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();
            // Clears this user's staged rows before the load. This runs as its
            // own query before the bulk copy, so it stays done even if the copy below fails.
            sb.Append("delete from 部门批量定编人数样表 where UserID = " + SystemUsers.UserID + " ");
            // The same DT receives the delete's result here and the final select's rows later.
            DataTable DT = new DataTable();
            ReturnCode Result = DataSource.Query(sb.ToString(), null, DT);

            // Both columns are added without a type, so they hold strings until the bulk copy
            // converts them to the destination types.
            dt.Columns.Add("UserID");
            dt.Columns.Add("RowID");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // RowID is assigned before blank rows are removed, so it keeps each row's
                // spreadsheet position. For example, if five rows are read and row 3 has no
                // department, the staged RowIDs are 1, 2, 4 and 5.
                dt.Rows[i]["RowID"] = i+1;
                dt.Rows[i]["UserID"] = SystemUsers.UserID;
            }
            // The loop walks backwards so that RemoveAt does not shift rows that have not been
            // checked yet.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(dt.Rows[i]["部门名称"].ToString())) dt.Rows.RemoveAt(i);
            }
            string ConnectionString = SysConfig.ConnectionString;

            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                // UseInternalTransaction wraps each batch in its own transaction. With the default
                // batch size, all rows go in one batch, so a failed write leaves none of them
                // staged.
                using (SqlBulkCopy sbc = new SqlBulkCopy(ConnectionString, SqlBulkCopyOptions.KeepIdentity | SqlBulkCopyOptions.UseInternalTransaction))
                {
                    sbc.DestinationTableName = "dbo.部门批量定编人数样表";
                    // Mappings match by name. If a mapped heading is missing from the spreadsheet,
                    // WriteToServer throws, and that surfaces as the wrong-template message below.
                    sbc.ColumnMappings.Add("部门名称", "DepartmentName");
                    sbc.ColumnMappings.Add("部门全称", "AncestorName");
                    sbc.ColumnMappings.Add("年度", "Year");

                    sbc.ColumnMappings.Add("RowID", "RowID");
                    sbc.ColumnMappings.Add("UserID", "UserID");

                    sbc.ColumnMappings.Add("定编人数（1月）", "FixedPersons1");
                    sbc.ColumnMappings.Add("定编人数（2月）", "FixedPersons2");
                    sbc.ColumnMappings.Add("定编人数（3月）", "FixedPersons3");
                    sbc.ColumnMappings.Add("定编人数（4月）", "FixedPersons4");
                    sbc.ColumnMappings.Add("定编人数（5月）", "FixedPersons5");
                    sbc.ColumnMappings.Add("定编人数（6月）", "FixedPersons6");
                    sbc.ColumnMappings.Add("定编人数（7月）", "FixedPersons7");
                    sbc.ColumnMappings.Add("定编人数（8月）", "FixedPersons8");
                    sbc.ColumnMappings.Add("定编人数（9月）", "FixedPersons9");
                    sbc.ColumnMappings.Add("定编人数（10月）", "FixedPersons10");
                    sbc.ColumnMappings.Add("定编人数（11月）", "FixedPersons11");
                    sbc.ColumnMappings.Add("定编人数（12月）", "FixedPersons12");

                    sbc.WriteToServer(dt);
                }
            }
            catch (Exception)
            {
                // Every bulk-copy failure is reported as a wrong template, including connection
                // and conversion errors.
                throw new Exception("请使用正确的模板！");
            }

            try
            {
                sb.Clear();
                // The read-back aliases each column to its spreadsheet heading, so the returned
                // table looks like the upload without RowID and UserID. Rows are ordered by the
                // table's id.
                sb.Append
                    (
                    "select [DepartmentName] as '部门名称',[AncestorName] as '部门全称',[Year] as '年度',[FixedPersons1] as '定编人数（1月）',[FixedPersons2] as '定编人数（2月）',\r\n"
                    + "[FixedPersons3] as '定编人数（3月）',[FixedPersons4] as '定编人数（4月）',[FixedPersons5] as '定编人数（5月）',[FixedPersons6] as '定编人数（6月）',[FixedPersons7] as '定编人数（7月）',\r\n"
                    + "[FixedPersons8] as '定编人数（8月）',[FixedPersons9] as '定编人数（9月）',[FixedPersons10] as '定编人数（10月）' ,[FixedPersons11] as '定编人数（11月）' ,[FixedPersons12] as '定编人数（12月）' \r\n"
                    + "from [部门批量定编人数样表] where UserID = " + SystemUsers.UserID + " order by id"
                    );

                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return DT;
        }
        /// <summary>
        /// 部门预定编制人数
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public DataTable ProcessDataForDepartmentSchedulePerson(string FilePath, string FileName)
        {
            // Bulk-loads planned headcounts per department and staffing type, using the same steps
            // as the fixed headcount import.
            string Path = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            DataTable dt = new DataTable();

            try
            {
                dt = new Excel().Load(Path, string.Empty);
            }
            catch
            {
                // A load failure is reported only as a wrong template, and the upload is left on
                // disk because the delete below is never reached.
                throw new Exception("请使用正确的模板！");
            }

            File.Delete(Path);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder sb = new StringBuilder();
            // Clears this user's staged rows before the load, as its own query.
            sb.Append("delete from 部门预定编制人数样表 where UserID = " + SystemUsers.UserID + " ");
            DataTable DT = new DataTable();
            // The delete runs immediately, in its own call. A later bulk-copy failure therefore
            // leaves this user with no staged rows.
            ReturnCode Result = DataSource.Query(sb.ToString(), null, DT);

            dt.Columns.Add("UserID");
            dt.Columns.Add("RowID");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // RowID records the position among all loaded rows, so numbering has gaps where
                // blank-department rows are dropped below.
                dt.Rows[i]["RowID"] = i + 1;
                dt.Rows[i]["UserID"] = SystemUsers.UserID;
            }
            // Walking backwards keeps RemoveAt from skipping the row that moves into a removed
            // row's index.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(dt.Rows[i]["部门名称"].ToString())) dt.Rows.RemoveAt(i);
            }
            string ConnectionString = SysConfig.ConnectionString;

            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                using (SqlBulkCopy sbc = new SqlBulkCopy(ConnectionString, SqlBulkCopyOptions.KeepIdentity | SqlBulkCopyOptions.UseInternalTransaction))
                {
                    sbc.DestinationTableName = "dbo.部门预定编制人数样表";
                    sbc.ColumnMappings.Add("部门名称", "DepartmentName");
                    sbc.ColumnMappings.Add("部门全称", "AncestorName");
                    // This import adds 编制类型 as TypeName. Its monthly headings are still 定编人数（n月）,
                    // now mapped to the SchedulePersons columns.
                    sbc.ColumnMappings.Add("编制类型", "TypeName");
                    sbc.ColumnMappings.Add("年度", "Year");
                    sbc.ColumnMappings.Add("RowID", "RowID");
                    sbc.ColumnMappings.Add("UserID", "UserID");

                    sbc.ColumnMappings.Add("定编人数（1月）", "SchedulePersons1");
                    sbc.ColumnMappings.Add("定编人数（2月）", "SchedulePersons2");
                    sbc.ColumnMappings.Add("定编人数（3月）", "SchedulePersons3");
                    sbc.ColumnMappings.Add("定编人数（4月）", "SchedulePersons4");
                    sbc.ColumnMappings.Add("定编人数（5月）", "SchedulePersons5");
                    sbc.ColumnMappings.Add("定编人数（6月）", "SchedulePersons6");
                    sbc.ColumnMappings.Add("定编人数（7月）", "SchedulePersons7");
                    sbc.ColumnMappings.Add("定编人数（8月）", "SchedulePersons8");
                    sbc.ColumnMappings.Add("定编人数（9月）", "SchedulePersons9");
                    sbc.ColumnMappings.Add("定编人数（10月）", "SchedulePersons10");
                    sbc.ColumnMappings.Add("定编人数（11月）", "SchedulePersons11");
                    sbc.ColumnMappings.Add("定编人数（12月）", "SchedulePersons12");

                    // All rows are written in one internally transacted batch, so a conversion
                    // error in any row leaves none staged.
                    sbc.WriteToServer(dt);
                }
            }
            catch (Exception)
            {
                throw new Exception("请使用正确的模板！");
            }

            try
            {
                sb.Clear();
                // The read-back returns the spreadsheet headings with 年度 placed before 编制类型,
                // leaving out RowID and UserID, in id order.
                sb.Append
                    (
                    "select [DepartmentName] as '部门名称',[AncestorName] as '部门全称',[Year] as '年度',[TypeName] as '编制类型',[SchedulePersons1] as '定编人数（1月）',[SchedulePersons2] as '定编人数（2月）',\r\n"
                    + "[SchedulePersons3] as '定编人数（3月）',[SchedulePersons4] as '定编人数（4月）',[SchedulePersons5] as '定编人数（5月）',[SchedulePersons6] as '定编人数（6月）',[SchedulePersons7] as '定编人数（7月）',\r\n"
                    + "[SchedulePersons8] as '定编人数（8月）',[SchedulePersons9] as '定编人数（9月）',[SchedulePersons10] as '定编人数（10月）' ,[SchedulePersons11] as '定编人数（11月）' ,[SchedulePersons12] as '定编人数（12月）' \r\n"
                    + "from [部门预定编制人数样表] where UserID = " + SystemUsers.UserID + " order by id"
                    );

                Result = DataSource.Query(sb.ToString(), null, DT);
                if (DT.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception err)
            {
                // Only the message survives, so an empty result and a query error both reach the
                // caller as a plain Exception.
                throw new Exception(err.Message);
            }
            return DT;
        }
    }
}
