/*
 * Takes an uploaded Excel file named by the caller, resolves it under a fixed upload folder, reads
 * it into a DataTable and deletes the file at once. Most methods then only confirm that the
 * required header columns exist and hand the table back untouched. ProcessDataForChangeDetail and
 * ProcessDataForCustomerBaseInfo instead copy every row into a per-user staging table. They do it
 * in one SQL batch that first clears that user's earlier rows and ends by selecting them back, so
 * their returned table comes from the database with an ID column. Every public method goes through
 * UploadFilePath, and the two staging methods quote cell text with SqlValue.
 */
using COSystemLib.Base;
using System;
using System.Linq;
using System.Text;
using System.IO;
using COSystemLib.Tools;
using System.Data;
using COSystemLib.Ado;
using System.Web;
using COSystemLib;

namespace WyglClass
{
    public partial class ProcessDataFromExcel
    {
        /// <summary>
        /// Doubles each single quote so a cell value can sit inside a '...' SQL literal; for
        /// example O'Neil becomes O''Neil. A null input comes back as null, and concatenating that
        /// into the SQL text adds an empty string.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Joins FilePath, the fixed upload subfolder and FileName, then normalises both the folder
        /// and the file with Path.GetFullPath so that '..' segments are resolved before comparing.
        /// The file must land strictly inside the folder: a FileName of ..\a.xls resolves to the
        /// parent folder and fails the prefix test, and an empty FileName resolves to the folder
        /// itself and fails the length test. The caller gets the unnormalised joined path, not the
        /// resolved one.
        /// </summary>
        private static string UploadFilePath(string FilePath, string FileName)
        {
            string folder = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\";
            string file = folder + FileName;
            string fullFolder = Path.GetFullPath(folder);
            string fullFile = Path.GetFullPath(file);
            // The folder string ends in a backslash, so the prefix test also rejects a sibling
            // path such as ...\MemberManagementOld\x.xls. Letter case is ignored in the
            // comparison.
            if (!fullFile.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) || fullFile.Length == fullFolder.Length)
            {
                throw (new System.Exception("上传文件名不合法！"));
            }
            return file;
        }

        /// <summary>
        /// 处理人员变动EXCEL
        /// </summary>
        public DataTable ProcessDataForChangeDetail(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            // The staging methods read the sheet with LoadFromExcel, while the header-check
            // methods below use Load.
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.LoadFromExcel(FileOfChangeDetail);
            // The upload is removed as soon as it has been read and before any check, so a sheet
            // that is rejected afterwards leaves no file behind.
            File.Delete(FileOfChangeDetail);
            // A sheet with a header but no data rows is refused before any SQL is built.
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // Clears the current user's earlier staged rows first, so each upload replaces that
            // user's set rather than adding to it. Rows with another CreateUserID are not touched.
            sbSql.Append("delete from 员工变动信息数据样表 where CreateUserID = " + COSystemLib.Ado.SystemUsers.UserID + " \r\n");
            // One INSERT is built per sheet row, and all of them go into the same batch. With 3
            // data rows, the batch is one DELETE, three INSERTs and one SELECT, sent in a single
            // Query call.
            for (int i = 0; i < DataTableOfProcessExcel.Rows.Count; i++)
            {
                // Every value is written as a quoted string literal, including the user ID. 姓名 is
                // read with ToString(), while the other cells pass through CNullToStr. Asking the
                // DataRow indexer for a column name the sheet lacks throws ArgumentException, and
                // that is how a missing header shows up in this method.
                string str = "insert into 员工变动信息数据样表([姓名], \r\n[证件号码],[变动日期],[变动属性],[新部门],[新岗位],[新职位],\r\n[新薪酬档级],[新职级],[新职层],[新族群],\r\n[新职等],[新序列],[新薪等],\r\nCreateUserID)\r\nvalues('" +
                  SqlValue(DataTableOfProcessExcel.Rows[i]["姓名"].ToString()) + "', \r\n'" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["证件号码"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["变动日期"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["变动属性"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新部门"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新岗位"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新职位"])) + "', \r\n'" +

                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新薪酬档级"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新职级"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新职层"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新族群"])) + "', \r\n'" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新职等"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新序列"])) + "','" +
                  SqlValue(COSystemLib.Base.PublicFuction.CNullToStr(DataTableOfProcessExcel.Rows[i]["新薪等"])) + "', \r\n'" +

                  COSystemLib.Ado.SystemUsers.UserID + "') \r\n";

                sbSql.Append(str).Append("\r\n");

            }

            // This closing SELECT is what fills dt. It returns this user's staged rows with their
            // database ID, ordered by ID.
            sbSql.Append("select ID,[姓名],[证件号码],[变动日期],[变动属性],[新部门],[新岗位],[新职位],[新薪酬档级],[新职级],[新职层],[新族群],[新职等],[新序列],[新薪等] from 员工变动信息数据样表  where CreateUserID = " + COSystemLib.Ado.SystemUsers.UserID + " order by id \r\n");

            DataTable dt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(sbSql.ToString(), null, dt);

                // A Code of zero or below is treated as failure, and an empty result is refused as
                // well. Both cases append rc.Summary to the message.
                if (rc.Code <= 0 || dt.Rows.Count == 0)
                {

                    throw (new System.Exception("上传文件没有发送数据！" + rc.Summary));
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including the one thrown just above, is rethrown as a new plain
                // Exception with the same message. The original exception type and stack trace are
                // not carried along.
                throw (new System.Exception(ex.Message));
            }
            return dt;

        }

        /// <summary>
        /// 处理法定单位公积金范围维护
        /// </summary>
        public DataTable ProcessDataForfundPlace(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            // Only the headers are checked. Cell values are returned exactly as Load read them.
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // These headers must match by exact text, and extra columns are allowed. The list
            // differs from ProcessDataForsocialPlace's in the wording of its two limit headers and
            // adds 个人 and 公司.
            string[] Arrayfromworkagewelfare = "法定单位名称,缴纳下线,缴纳上线,个人,公司".Split(',');

            for (int i = 0; i < Arrayfromworkagewelfare.Length; i++)
            {
                // Columns[name] returns null for an absent column, so the loop stops at the first
                // missing header and names it in the error. When all headers are present, the
                // table is returned unchanged.
                if (DataTableOfProcessExcel.Columns[Arrayfromworkagewelfare[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromworkagewelfare[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        /// <summary>
        /// 处理法定单位社保范围维护
        /// </summary>
        public DataTable ProcessDataForsocialPlace(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // Three required headers, checked the same way as in ProcessDataForfundPlace.
            string[] Arrayfromworkagewelfare = "法定单位名称,缴纳下限,缴纳上限".Split(',');

            for (int i = 0; i < Arrayfromworkagewelfare.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromworkagewelfare[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromworkagewelfare[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        /// <summary>
        /// 指标值：基础指标检查
        /// </summary>
        public DataTable ProcessDataForTargetValue(string FilePath, string FileName,string type)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            // Assigned below from type, so the required headers depend on the caller's mode.
            string[] ArrayTargetOrg;
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }
            // Only the exact string "1" selects the single header 部门全称, and any other value
            // requires the three person headers. A null type throws NullReferenceException at
            // Equals.
            if (type.Equals("1"))
            {
                // Splitting a string that has no comma yields a one-element array, so the same
                // loop serves both branches.
                ArrayTargetOrg = "部门全称".Split(',');

            }else
            {
                ArrayTargetOrg = "姓名,证件号码,工号".Split(',');

            }
            for (int i = 0; i < ArrayTargetOrg.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[ArrayTargetOrg[i]] == null) throw new Exception("格式检查错误：数据列“" + ArrayTargetOrg[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        #region 部门福利登记总费用录入
        public DataTable ProcessDataForDepartmentOverallCost(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // This sheet needs just one header.
            string[] Arrayfromexcel = "部门".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }
        #endregion

        #region 员工加班
        public DataTable ProcessDataForWorkCheckRecord(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }
            // Four required headers. Punch times are not parsed here.
            string[] Arrayfromexcel = "姓名,身份证,员工编号,打卡时间".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        #endregion

        /// <summary>
        /// 虚拟户计量价格汇率设置里面，业主分摊比例设置
        /// </summary>
        public DataTable DummyMeterCustomerRate(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // Five required headers. The rows are not inspected, so values such as the share ratio
            // pass through as read.
            string[] Arrayfromexcel = "房间号,房间面积,收费对象,分摊比例,系统编号".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        #region 员工薪资
        public DataTable ProcessDataForSalaryLevel(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // Three required headers, checked by exact name.
            string[] Arrayfromexcel = "部门,姓名,员工编号".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }
        #endregion

        #region 员工年休
        public DataTable ProcessDataForBatchYearAdd(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // Five required headers. Dates and remaining-leave values are not validated here.
            string[] Arrayfromexcel = "部门,姓名,员工编号,入职日期,剩余年休".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        #endregion

        #region 员工调休
        public DataTable ProcessDataForBatchDeductAdjust(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // Six required headers, including the remarks column, which must be present even if it
            // is empty.
            string[] Arrayfromexcel = "部门,姓名,证件号码,工号,剩余调休,备注".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        #endregion

        #region 客户基础信息导入
        public DataTable ProcessDataForCustomerBaseInfo(string FilePath, string FileName,int Type)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.LoadFromExcel(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // Only Type 0 builds statements. For any other Type, sbSql stays empty, and that empty
            // text is what reaches DataSource.Query below.
            if (Type == 0)
            {
                // The user key here comes from the web session rather than SystemUsers.UserID and
                // is parsed with Convert.ToInt32. A missing session entry throws
                // NullReferenceException at ToString, and a non-numeric one throws
                // FormatException. The same parse is repeated in each INSERT and in the SELECT.
                sbSql.Append("delete from 客户基础信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
                DataRow dr = null;
                for (int i = 0; i < DataTableOfProcessExcel.Rows.Count; i++)
                {
                    DataRow dr1 = DataTableOfProcessExcel.Rows[i];
                    // dr simply refers to the current row.
                    dr = dr1;
                    // Cells are taken by position 0 through 59, not by header, so the sheet's
                    // first 60 columns must follow the order of the column list. A sheet with
                    // fewer than 60 columns makes dr[n] throw IndexOutOfRangeException, and any
                    // columns past the 60th are ignored. UserID is appended unquoted, as an
                    // integer.
                    string str = "insert into 客户基础信息导入样表(市,区,房号,项目类型,建筑类型,姓名,性别,证件类型,证件号码,民族,户口所在地国家,户口所在地省份,户口所在地城市,常住地国家,常住地省份,常住地城市,客户类型,是否业委会成员,联系方式,婚姻状况,单位属性,单位行业,单位职务,\r\n工作单位名称,居住家庭结构,常住人口数量,特殊人群信息,家庭年收入水平,居住人类型,主居住人名称,成员性别,主居住人证件类型,主居住人证件号码,主居住人民族,主居住人户口所在地国家,主居住人户口所在地省份,主居住人户口所在地城市,所在单位属性,\r\n成员单位类型,成员单位职务,成员年龄,学校或单位,疾病情况,认知情况,生活自理情况,家庭兴趣爱好,保姆人数,保姆类型,家政需求信息,宠物数量,宠物种类,车位购买数量,已有车辆辆数,车辆类型,品牌车牌号,购买日期,保险日期,\r\n年检日期,海纳平台注册记录,房屋服务记录\r\n,UserID)\r\nvalues('" +
                      SqlValue(dr[0].ToString()) + "', '" + SqlValue(dr[1].ToString()) + "', '" + SqlValue(dr[2].ToString()) + "', '" + SqlValue(dr[3].ToString()) + "', '" + SqlValue(dr[4].ToString()) + "', '" + SqlValue(dr[5].ToString()) + "', '" + SqlValue(dr[6].ToString()) + "', '" + SqlValue(dr[7].ToString()) + "', '" + SqlValue(dr[8].ToString()) + "', '" + SqlValue(dr[9].ToString()) + "', '" + SqlValue(dr[10].ToString()) + "', '" + SqlValue(dr[11].ToString()) + "', '" + SqlValue(dr[12].ToString()) + "', '" + SqlValue(dr[13].ToString()) + "', '" + SqlValue(dr[14].ToString()) + "', '" + SqlValue(dr[15].ToString()) + "', '" + SqlValue(dr[16].ToString()) + "', '" + SqlValue(dr[17].ToString()) + "', '" + SqlValue(dr[18].ToString()) + "', '" + SqlValue(dr[19].ToString()) + "', '" + SqlValue(dr[20].ToString()) + "', '" + SqlValue(dr[21].ToString()) + "', '" + SqlValue(dr[22].ToString()) + "', '" + SqlValue(dr[23].ToString()) + "', '" + SqlValue(dr[24].ToString()) + "', '" + SqlValue(dr[25].ToString()) + "', '" + SqlValue(dr[26].ToString()) + "', '" + SqlValue(dr[27].ToString()) + "', '" + SqlValue(dr[28].ToString()) + "', '" + SqlValue(dr[29].ToString()) + "', '" + SqlValue(dr[30].ToString()) + "', '" + SqlValue(dr[31].ToString()) + "', '" + SqlValue(dr[32].ToString()) + "', '" + SqlValue(dr[33].ToString()) + "', '" + SqlValue(dr[34].ToString()) + "', '" + SqlValue(dr[35].ToString()) + "', '" + SqlValue(dr[36].ToString()) + "', '" + SqlValue(dr[37].ToString()) + "', '" + SqlValue(dr[38].ToString()) + "', '" + SqlValue(dr[39].ToString()) + "', '" + SqlValue(dr[40].ToString()) + "', '" + SqlValue(dr[41].ToString()) + "', '" + SqlValue(dr[42].ToString()) + "', '" + SqlValue(dr[43].ToString()) + "', '" + SqlValue(dr[44].ToString()) + "', '" + SqlValue(dr[45].ToString()) + "', '" + SqlValue(dr[46].ToString()) + "', '" + SqlValue(dr[47].ToString()) + "', '" + SqlValue(dr[48].ToString()) + "', '" + SqlValue(dr[49].ToString()) + "', '" + SqlValue(dr[50].ToString()) + "', '" + SqlValue(dr[51].ToString()) + "', '" + SqlValue(dr[52].ToString()) + "', '" + SqlValue(dr[53].ToString()) + "', '" + SqlValue(dr[54].ToString()) + "', '" + SqlValue(dr[55].ToString()) + "', '" + SqlValue(dr[56].ToString()) + "', '" + SqlValue(dr[57].ToString()) + "', '" + SqlValue(dr[58].ToString()) + "', '" + SqlValue(dr[59].ToString()) + "'," + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";

                    sbSql.Append(str).Append("\r\n");

                }
                // Reads back this user's staged rows, including ID and UserID, ordered by ID. This
                // SELECT alone determines the returned table.
                sbSql.Append("select ID,[市]\r\n           ,[区]\r\n           ,[房号]\r\n           ,[项目类型]\r\n           ,[建筑类型]\r\n           ,[姓名]\r\n           ,[性别]\r\n           ,[证件类型]\r\n           ,[证件号码]\r\n           ,[民族]\r\n           ,[户口所在地国家]\r\n           ,[户口所在地省份]\r\n           ,[户口所在地城市]\r\n           ,[常住地国家]\r\n           ,[常住地省份]\r\n           ,[常住地城市]\r\n           ,[客户类型]\r\n           ,[是否业委会成员]\r\n           ,[联系方式]\r\n           ,[婚姻状况]\r\n           ,[单位属性]\r\n           ,[单位行业]\r\n           ,[单位职务]\r\n           ,[工作单位名称]\r\n           ,[居住家庭结构]\r\n           ,[常住人口数量]\r\n           ,[特殊人群信息]\r\n           ,[家庭年收入水平]\r\n           ,[居住人类型]\r\n           ,[主居住人名称]\r\n           ,[成员性别]\r\n           ,[主居住人证件类型]\r\n           ,[主居住人证件号码]\r\n           ,[主居住人民族]\r\n           ,[主居住人户口所在地国家]\r\n           ,[主居住人户口所在地省份]\r\n           ,[主居住人户口所在地城市]\r\n           ,[所在单位属性]\r\n           ,[成员单位类型]\r\n           ,[成员单位职务]\r\n           ,[成员年龄]\r\n           ,[学校或单位]\r\n           ,[疾病情况]\r\n           ,[认知情况]\r\n           ,[生活自理情况]\r\n           ,[家庭兴趣爱好]\r\n           ,[保姆人数]\r\n           ,[保姆类型]\r\n           ,[家政需求信息]\r\n           ,[宠物数量]\r\n           ,[宠物种类]\r\n           ,[车位购买数量]\r\n           ,[已有车辆辆数]\r\n           ,[车辆类型]\r\n           ,[品牌车牌号]\r\n           ,[购买日期]\r\n           ,[保险日期]\r\n           ,[年检日期]\r\n           ,[海纳平台注册记录]\r\n           ,[房屋服务记录]\r\n           ,[UserID] from 客户基础信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");
            }
            DataTable dt = new DataTable();
            try
            {
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(sbSql.ToString(), null, dt);

                // Uses the same acceptance rule as ProcessDataForChangeDetail: a non-positive code
                // or no rows back throws, with rc.Summary appended.
                if (rc.Code <= 0 || dt.Rows.Count == 0)
                {

                    throw (new System.Exception("上传文件没有发送数据！" + rc.Summary));
                }
            }
            catch (System.Exception ex)
            {
                throw (new System.Exception(ex.Message));
            }
            return dt;
        }
        #endregion

        #region 考勤统计
        public DataTable ProcessDataForExcelLoad0Import(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // Four required headers, including the import year-month column, which is not parsed
            // here.
            string[] Arrayfromexcel = "部门,员工,导入年月,员工编号".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }

        public DataTable ProcessDataForExcelLoadImport(string FilePath, string FileName)
        {
            string FileOfChangeDetail = UploadFilePath(FilePath, FileName);
            Excel FileOfProcessDataFromExcel = new Excel();
            DataTable DataTableOfProcessExcel = FileOfProcessDataFromExcel.Load(FileOfChangeDetail);
            File.Delete(FileOfChangeDetail);
            if (DataTableOfProcessExcel.Rows.Count == 0)
            {
                throw (new System.Exception("上传文件没有发送数据！"));
            }

            // Six required headers. Dates and quantities are passed through as read.
            string[] Arrayfromexcel = "部门,姓名,考勤日期,考勤项目,数量,备注".Split(',');

            for (int i = 0; i < Arrayfromexcel.Length; i++)
            {
                if (DataTableOfProcessExcel.Columns[Arrayfromexcel[i]] == null) throw new Exception("格式检查错误：数据列“" + Arrayfromexcel[i] + "”不存在！");
            }

            return DataTableOfProcessExcel;

        }
        #endregion


    }
}
