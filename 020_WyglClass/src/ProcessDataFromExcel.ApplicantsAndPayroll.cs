/*
 * Reads uploaded Excel sheets from a fixed upload folder and returns them to the import screens as
 * DataTables. Each file is deleted as soon as it is loaded, and an empty sheet is rejected. Some
 * methods stage the rows in a per-user table by sending one batch to the database: a delete of the
 * caller's earlier rows, one insert per sheet row, then a select that reads the staged rows back
 * in id order. Other methods only check that required header columns exist, or wrap the sheet in a
 * list, and leave the database alone. Every text value that goes into SQL passes through
 * EscapeSqlText, and generated column names pass through QuoteSqlName.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.IO;
using System.Web;
using System.Security.Cryptography;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;

namespace WyglClass
{
    /// <summary>
    /// 对上传的EXCEL数据进行处理
    /// </summary>
    public partial class ProcessDataFromExcel
    {
        #region -- 就聘者数据上传 --

        /// <summary>
        /// 对上传的招聘者数据进行处理
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        public DataTable ProcessDataForJobSeek(string FilePath, string FileName, int Type)
        {
            // The full path is FilePath, then the fixed Upload\CrmManagement\MemberManagement
            // folder, then FileName. Every method in this class builds it the same way, so all
            // uploads for these imports must land in that folder.
            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel myExcel = new Excel();
            DataTable dtTemp = new DataTable();
            // LoadFromExcel reads the sheet positionally: the insert below takes cells by index,
            // not by header name, so the column order of the sheet is what matters.
            dtTemp = myExcel.LoadFromExcel(filePathName);

            // The upload is removed right after loading and before any check, so a rejected sheet
            // must be uploaded again. If loading throws, this line is never reached and the file
            // stays.
            File.Delete(filePathName);

            // An empty sheet stops the import here, before any SQL is built or run.
            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sb = new StringBuilder();
            DataRow drTemp = null;
            // Statements are built only when Type is 0.
            if (Type == 0)
            {
                // Only the caller's staged rows are cleared, and the select at the end returns
                // only the caller's rows.
                Sb.Append("delete from 人才库数据样表 where UserID = " + SystemUsers.UserID + " \r\n");
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    DataRow dr = dtTemp.Rows[i];
                    drTemp = dr;
                    // The system parameter decides the sheet layout. When it reads 1 (its default
                    // is "1"), each row must have at least 45 cells (indexes 0–44), and four extra
                    // columns from 人才分类 to 是否关键岗位 are filled from cells 16–19. Any other value
                    // uses the 41-cell layout in the else branch. A row shorter than the chosen
                    // layout makes the DataRow indexer throw.
                    if (new SystemParamValue().getParamValue("1040051445", "1").CNullToInt() == 1)
                    {
                        string sqlInsert = "insert into 人才库数据样表(应聘单位 ,应聘岗位,目前年收入 ,期望年收入 ,姓名 ,性别,出生年月,证件类型,证件号码 ,手机号码 ,民族 \r\n" +
                                    "                                    ,籍贯 ,户籍地址 ,户籍性质 ,现居住地址 ,现居住地址邮编 ,人才分类,人才梯队,招聘渠道,是否关键岗位,电子邮箱 ,紧急联系人 ,紧急联系人电话 \r\n" +
                                    "                                    ,政治面貌 ,婚姻状况 ,生育状况 ,身高 ,体重 ,血型 ,职称 ,最高学历 ,最高学历毕业学校 \r\n" +
                                    "                                    ,最高学历所学专业 ,第一学历 ,第一学历毕业学校 ,第一学历所学专业 ,爱好与特长 ,个人重大疾病 \r\n" +
                                    "                                    ,家族遗传史 ,个人过敏史 ,教育经历 ,工作经历 ,培训经历 ,资格证书 ,家庭信息,UserID) values('" +
                                    EscapeSqlText(drTemp[0].ToString()) + "','" + EscapeSqlText(drTemp[1].ToString()) + "','" + EscapeSqlText(drTemp[2].ToString()) + "','" +
                                    EscapeSqlText(drTemp[3].ToString()) + "','" + EscapeSqlText(drTemp[4].ToString()) + "','" + EscapeSqlText(drTemp[5].ToString()) + "','" +
                                    EscapeSqlText(drTemp[6].ToString()) + "','" + EscapeSqlText(drTemp[7].ToString()) + "','" + EscapeSqlText(drTemp[8].ToString()) + "','" +
                                    EscapeSqlText(drTemp[9].ToString()) + "','" + EscapeSqlText(drTemp[10].ToString()) + "','" + EscapeSqlText(drTemp[11].ToString()) + "','" +
                                    EscapeSqlText(drTemp[12].ToString()) + "','" + EscapeSqlText(drTemp[13].ToString()) + "','" + EscapeSqlText(drTemp[14].ToString()) + "','" +
                                    EscapeSqlText(drTemp[15].ToString()) + "','" + EscapeSqlText(drTemp[16].ToString()) + "','" + EscapeSqlText(drTemp[17].ToString()) + "','" +
                                    EscapeSqlText(drTemp[18].ToString()) + "','" + EscapeSqlText(drTemp[19].ToString()) + "','" + EscapeSqlText(drTemp[20].ToString()) + "','" +
                                    EscapeSqlText(drTemp[21].ToString()) + "','" + EscapeSqlText(drTemp[22].ToString()) + "','" + EscapeSqlText(drTemp[23].ToString()) + "','" +
                                    EscapeSqlText(drTemp[24].ToString()) + "','" + EscapeSqlText(drTemp[25].ToString()) + "','" + EscapeSqlText(drTemp[26].ToString()) + "','" +
                                    EscapeSqlText(drTemp[27].ToString()) + "','" + EscapeSqlText(drTemp[28].ToString()) + "','" + EscapeSqlText(drTemp[29].ToString()) + "','" +
                                    EscapeSqlText(drTemp[30].ToString()) + "','" + EscapeSqlText(drTemp[31].ToString()) + "','" + EscapeSqlText(drTemp[32].ToString()) + "','" +
                                    EscapeSqlText(drTemp[33].ToString()) + "','" + EscapeSqlText(drTemp[34].ToString()) + "','" + EscapeSqlText(drTemp[35].ToString()) + "','" +
                                    EscapeSqlText(drTemp[36].ToString()) + "','" + EscapeSqlText(drTemp[37].ToString()) + "','" + EscapeSqlText(drTemp[38].ToString()) + "','" +
                                    EscapeSqlText(drTemp[39].ToString()) + "','" + EscapeSqlText(drTemp[40].ToString()) + "','" + EscapeSqlText(drTemp[41].ToString()) + "','" +
                                    EscapeSqlText(drTemp[42].ToString()) + "','" + EscapeSqlText(drTemp[43].ToString()) + "','" + EscapeSqlText(drTemp[44].ToString()) + "','" + SystemUsers.UserID + "')";
                        // Statements are separated only by line breaks, so the whole StringBuilder
                        // runs as one multi-statement batch in Query below.
                        Sb.Append(sqlInsert).Append("\r\n");
                    }
                    else
                    {
                        // In the 41-cell layout, cell 16 goes to 电子邮箱 rather than 人才分类, so every
                        // cell from 16 on shifts four columns to the left compared with the branch
                        // above.
                        string sqlInsert = "insert into 人才库数据样表(应聘单位 ,应聘岗位,目前年收入 ,期望年收入 ,姓名 ,性别,出生年月,证件类型,证件号码 ,手机号码 ,民族 \r\n" +
                                    "                                    ,籍贯 ,户籍地址 ,户籍性质 ,现居住地址 ,现居住地址邮编 ,电子邮箱 ,紧急联系人 ,紧急联系人电话 \r\n" +
                                    "                                    ,政治面貌 ,婚姻状况 ,生育状况 ,身高 ,体重 ,血型 ,职称 ,最高学历 ,最高学历毕业学校 \r\n" +
                                    "                                    ,最高学历所学专业 ,第一学历 ,第一学历毕业学校 ,第一学历所学专业 ,爱好与特长 ,个人重大疾病 \r\n" +
                                    "                                    ,家族遗传史 ,个人过敏史 ,教育经历 ,工作经历 ,培训经历 ,资格证书 ,家庭信息,UserID) values('" +
                                    EscapeSqlText(drTemp[0].ToString()) + "','" + EscapeSqlText(drTemp[1].ToString()) + "','" + EscapeSqlText(drTemp[2].ToString()) + "','" +
                                    EscapeSqlText(drTemp[3].ToString()) + "','" + EscapeSqlText(drTemp[4].ToString()) + "','" + EscapeSqlText(drTemp[5].ToString()) + "','" +
                                    EscapeSqlText(drTemp[6].ToString()) + "','" + EscapeSqlText(drTemp[7].ToString()) + "','" + EscapeSqlText(drTemp[8].ToString()) + "','" +
                                    EscapeSqlText(drTemp[9].ToString()) + "','" + EscapeSqlText(drTemp[10].ToString()) + "','" + EscapeSqlText(drTemp[11].ToString()) + "','" +
                                    EscapeSqlText(drTemp[12].ToString()) + "','" + EscapeSqlText(drTemp[13].ToString()) + "','" + EscapeSqlText(drTemp[14].ToString()) + "','" +
                                    EscapeSqlText(drTemp[15].ToString()) + "','" + EscapeSqlText(drTemp[16].ToString()) + "','" + EscapeSqlText(drTemp[17].ToString()) + "','" +
                                    EscapeSqlText(drTemp[18].ToString()) + "','" + EscapeSqlText(drTemp[19].ToString()) + "','" + EscapeSqlText(drTemp[20].ToString()) + "','" +
                                    EscapeSqlText(drTemp[21].ToString()) + "','" + EscapeSqlText(drTemp[22].ToString()) + "','" + EscapeSqlText(drTemp[23].ToString()) + "','" +
                                    EscapeSqlText(drTemp[24].ToString()) + "','" + EscapeSqlText(drTemp[25].ToString()) + "','" + EscapeSqlText(drTemp[26].ToString()) + "','" +
                                    EscapeSqlText(drTemp[27].ToString()) + "','" + EscapeSqlText(drTemp[28].ToString()) + "','" + EscapeSqlText(drTemp[29].ToString()) + "','" +
                                    EscapeSqlText(drTemp[30].ToString()) + "','" + EscapeSqlText(drTemp[31].ToString()) + "','" + EscapeSqlText(drTemp[32].ToString()) + "','" +
                                    EscapeSqlText(drTemp[33].ToString()) + "','" + EscapeSqlText(drTemp[34].ToString()) + "','" + EscapeSqlText(drTemp[35].ToString()) + "','" +
                                    EscapeSqlText(drTemp[36].ToString()) + "','" + EscapeSqlText(drTemp[37].ToString()) + "','" + EscapeSqlText(drTemp[38].ToString()) + "','" +
                                    EscapeSqlText(drTemp[39].ToString()) + "','" + EscapeSqlText(drTemp[40].ToString()) + "','" + SystemUsers.UserID + "')";
                        Sb.Append(sqlInsert).Append("\r\n");
                    }
                }
                // The parameter is read again here, so it must give the same answer as the reads
                // in the loop. Otherwise the columns selected would not match the columns just
                // inserted.
                if (new SystemParamValue().getParamValue("1040051445", "1").CNullToInt() == 1)
                {
                    // In this layout the two income columns are returned under the aliases 目前月收入
                    // and 期望月收入, so callers see different header names depending on the parameter.
                    Sb.Append("select 应聘单位 ,应聘岗位,目前年收入 as 目前月收入,期望年收入 as 期望月收入,姓名 ,性别,出生年月,证件类型,证件号码 ,手机号码 ,民族 \r\n" +
                                    "                                    ,籍贯 ,户籍地址 ,户籍性质 ,现居住地址 ,现居住地址邮编 ,人才分类,人才梯队,招聘渠道,是否关键岗位,电子邮箱 ,紧急联系人 ,紧急联系人电话 \r\n" +
                                    "                                    ,政治面貌 ,婚姻状况 ,生育状况 ,身高 ,体重 ,血型 ,职称 ,最高学历 ,最高学历毕业学校 \r\n" +
                                    "                                    ,最高学历所学专业 ,第一学历 ,第一学历毕业学校 ,第一学历所学专业 ,爱好与特长 ,个人重大疾病 \r\n" +
                                    "                                    ,家族遗传史 ,个人过敏史 ,教育经历 ,工作经历 ,培训经历 ,资格证书 ,家庭信息 from 人才库数据样表 where UserID = " + SystemUsers.UserID + " order by id \r\n");
                }
                else
                {
                    Sb.Append("select 应聘单位 ,应聘岗位,目前年收入 ,期望年收入 ,姓名 ,性别,出生年月,证件类型,证件号码 ,手机号码 ,民族 \r\n" +
                                    "                                    ,籍贯 ,户籍地址 ,户籍性质 ,现居住地址 ,现居住地址邮编 ,电子邮箱 ,紧急联系人 ,紧急联系人电话 \r\n" +
                                    "                                    ,政治面貌 ,婚姻状况 ,生育状况 ,身高 ,体重 ,血型 ,职称 ,最高学历 ,最高学历毕业学校 \r\n" +
                                    "                                    ,最高学历所学专业 ,第一学历 ,第一学历毕业学校 ,第一学历所学专业 ,爱好与特长 ,个人重大疾病 \r\n" +
                                    "                                    ,家族遗传史 ,个人过敏史 ,教育经历 ,工作经历 ,培训经历 ,资格证书 ,家庭信息 from 人才库数据样表 where UserID = " + SystemUsers.UserID + " order by id \r\n");
                }
            }
            DataTable dtTemp2 = new DataTable();
            try
            {
                // Delete, inserts and select all go to the database as one batch. dtTemp2 is
                // filled from the final select, so its row order follows id, which is the insert
                // order.
                ReturnCode myCode = DataSource.Query(Sb.ToString(), null, dtTemp2);

                //判断更新是否成功
                if (myCode.Code <= 0 || dtTemp2.Rows.Count == 0)
                {
                    // A non-positive Code and an empty result are both treated as failure. The
                    // Summary from the data layer is appended to the message so the caller can see
                    // the database's reason.
                    throw new Exception("上传文件没有发送正确数据！" + myCode.Summary);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the message text of whatever
                // failed above.
                throw new Exception(ex.Message);
            }
            // On success the table holds exactly the caller's staged rows in insert order, not the
            // raw sheet.
            return dtTemp2;
        }
        #endregion

        #region -- 员工加金保险数据上传 --

        /// <summary>
        /// 对上传的员工加金保险表单数据进行处理
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        public DataTable ProcessDataForUserSocialSecurity(string FilePath, string FileName, int Type)
        {
            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel myExcel = new Excel();
            DataTable dtTemp = new DataTable();
            dtTemp = myExcel.LoadFromExcel(filePathName);
            // As in the applicant import, the file is gone after this line whether or not the
            // sheet passes the checks below.
            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sb = new StringBuilder();
            DataRow drTemp = null;
            // As in the applicant import, statements are built only when Type is 0.
            if (Type == 0)
            {
                // As with the applicant table, only the caller's staged insurance rows are cleared
                // before this sheet is staged, and the select below returns only the caller's rows.
                Sb.Append("delete from 员工加金保险信息记录样表 where UserID = " + SystemUsers.UserID + " \r\n");
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    DataRow dr = dtTemp.Rows[i];

                    drTemp = dr;
                    // The first nine cells map in order to 姓名 through 备注, so the sheet needs at
                    // least nine columns. All values, including dates and 金额, are inserted as
                    // quoted text and left to the database to convert.
                    string sqlInsert = "insert into 员工加金保险信息记录样表(姓名,身份证,保险类型,参保情况,发生日期,金额,费用发生日期,保险到期日期,备注,UserID \r\n" +
                                    "                                    ) values('" +
                                    EscapeSqlText(drTemp[0].ToString()) + "','" + EscapeSqlText(drTemp[1].ToString()) + "','" + EscapeSqlText(drTemp[2].ToString()) + "','" + EscapeSqlText(drTemp[3].ToString()) + "','" +  EscapeSqlText(drTemp[4].ToString()) + "','" +
                                    EscapeSqlText(drTemp[5].ToString()) + "','" + EscapeSqlText(drTemp[6].ToString()) + "','" + EscapeSqlText(drTemp[7].ToString()) + "','" + EscapeSqlText(drTemp[8].ToString()) + "','" + SystemUsers.UserID.ToString() + "')";

                    Sb.Append(sqlInsert).Append("\r\n");
                }
                // The select leaves out id and UserID, so the returned table has the same nine
                // columns as the sheet.
                Sb.Append("select 姓名,身份证,保险类型,参保情况,发生日期,金额,费用发生日期,保险到期日期,备注 from 员工加金保险信息记录样表 where UserID = " + SystemUsers.UserID + " order by id \r\n");
            }
            DataTable dtTemp2 = new DataTable();
            try
            {
                ReturnCode myCode = DataSource.Query(Sb.ToString(), null, dtTemp2);

                //判断更新是否成功
                if (myCode.Code <= 0 || dtTemp2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送正确数据！" + myCode.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dtTemp2;
        }
        #endregion

        #region -- 家庭成员信息数据上传 --

        /// <summary>
        /// 对上传的家庭成员信息表单数据进行处理
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        public DataTable ProcessDataForRelationInfo(string FilePath, string FileName, int Type)
        {
            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel myExcel = new Excel();
            DataTable dtTemp = new DataTable();
            dtTemp = myExcel.LoadFromExcel(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder mySb = new StringBuilder();
            if (Type == 0)
            {
                // The delete and the final select filter on the session's UserID, parsed as an
                // int. The inserts below write SystemUsers.UserID. The read-back finds the new
                // rows only when these are the same id.
                mySb.Append("delete from 家庭信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
                string firstString = string.Empty;
                string secondString = string.Empty;
                // Unlike the positional imports, this one uses the sheet's own header names as
                // table column names. Any sheet header must therefore exist in 家庭信息导入样表.
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    secondString = string.Empty;
                    DataRow drTemp = dtTemp.Rows[i];
                    foreach (DataColumn dc in dtTemp.Columns)
                    {
                        // The column list is built once, on row 0. All rows share dtTemp.Columns,
                        // so the list and each row's values stay aligned.
                        if (i == 0)
                        {
                            // Header names are bracket-quoted so that names with spaces or
                            // reserved words still form valid SQL. For example, a header 联系电话
                            // becomes [联系电话].
                            firstString = firstString + QuoteSqlName(dc.ColumnName) + ",";
                        }
                        if (dc.ColumnName == "是否共有产权人")
                        {
                            // The ownership flag is stored as '0' only when the cell reads exactly
                            // 否. Any other content, including an empty cell, becomes '1'.
                            secondString = secondString + "'" + (drTemp[dc.ColumnName].CNullToStr() == "否" ? 0 : 1) + "',";
                        }
                        else
                        {
                            // Every other value is inserted as quoted, escaped text. A null cell
                            // becomes the string produced by CNullToStr.
                            secondString = secondString + "'" + EscapeSqlText(drTemp[dc.ColumnName].CNullToStr()) + "',";
                        }
                    }
                    if (i == 0)
                    {
                        // Each value in the list ends with a comma, so appending UserID last
                        // closes both lists without a trailing comma. For three columns A, B, C
                        // the lists read [A],[B],[C],UserID and 'a','b','c',<id>.
                        firstString = firstString + "UserID";
                    }
                    secondString = secondString + SystemUsers.UserID;
                    string Sqlstring = "insert into 家庭信息导入样表(" + firstString + ")\r\n" +
                                       "values(" + secondString + ") \r\n";

                    mySb.Append(Sqlstring).Append("\r\n");
                }


                // The read-back lists fixed columns. It only works if 家庭信息导入样表 has every one of
                // them, whatever headers the sheet itself carried.
                mySb.Append("select ID,管理处,小区编号,小区名称,组团编号,组团名称,大楼编号,大楼名称,单元编号,单元名称,楼层编号,房间编号,业主姓名,业主证件类型,业主证件号码,姓名,与业主关系,证件类型,证件号码,工作单位,联系电话,是否共有产权人,车辆型号,车牌号码,UserID from 家庭信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");

            }
            DataTable dtTemp2 = new DataTable();
            try
            {
                ReturnCode myCode = DataSource.Query(mySb.ToString(), null, dtTemp2);

                //判断更新是否成功
                if (myCode.Code <= 0 || dtTemp2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + myCode.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dtTemp2;
        }
        #endregion

        #region -- 客户银行托收信息数据上传 --

        /// <summary>
        /// 对上传的客户银行托收表单数据进行处理
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        /// <param name="Type"></param>
        public DataTable ProcessDataForCustomerBankInfo(string FilePath, string FileName, int Type)
        {
            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel myExcel = new Excel();
            DataTable dtTemp = new DataTable();
            dtTemp = myExcel.LoadFromExcel(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder mySb = new StringBuilder();
            DataRow drTemp = null;
            if (Type == 0)
            {
                // Only the caller's staged bank rows are cleared, matching the select below.
                mySb.Append("delete from 客户银行托收信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
                // Positional like the applicant import. Each row needs at least 18 cells.
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    DataRow dr = dtTemp.Rows[i];

                    drTemp = dr;
                    // Cell 0 is ignored, and cells 1–17 fill the seventeen columns from 所属组织 to
                    // 客户协议号 in order. Each value is trimmed before escaping, so surrounding spaces
                    // in account numbers or ID numbers are not stored.
                    string Sqlstring = "insert into 客户银行托收信息导入样表(所属组织,业主名称,证件号码,主房产名称,开户银行,开户行代码,开户人,代扣银行,开户账号,卡类型,托收人身份证号码,托收人手机号码,开户行所在省,开户行所在市,开户行所在地,托收项目,客户协议号,UserID)\r\n" +
                                       "values('" + EscapeSqlText(drTemp[1].ToString().Trim()) + "','" + EscapeSqlText(drTemp[2].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[3].ToString().Trim()) + "','" + EscapeSqlText(drTemp[4].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[5].ToString().Trim()) + "','" + EscapeSqlText(drTemp[6].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[7].ToString().Trim()) + "','" + EscapeSqlText(drTemp[8].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[9].ToString().Trim()) + "','" + EscapeSqlText(drTemp[10].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[11].ToString().Trim()) + "','" + EscapeSqlText(drTemp[12].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[13].ToString().Trim()) + "','" + EscapeSqlText(drTemp[14].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[15].ToString().Trim()) + "','" + EscapeSqlText(drTemp[16].ToString().Trim()) + "','"
                                               + EscapeSqlText(drTemp[17].ToString().Trim()) + "'," + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";

                    mySb.Append(Sqlstring).Append("\r\n");
                }
                // select * returns every table column, including id and UserID, in the table's own
                // order.
                mySb.Append("select * from 客户银行托收信息导入样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");
            }
            DataTable dtTemp2 = new DataTable();
            try
            {
                ReturnCode myCode = DataSource.Query(mySb.ToString(), null, dtTemp2);

                //判断更新是否成功
                if (myCode.Code <= 0 || dtTemp2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + myCode.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dtTemp2;
        }
        #endregion

        #region DealWorkCheckAddItem 员工工作计划表

        /// <summary>
        /// 加项工作表导入处理
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="FileName">文件名称</param>
        public DataTable ProcessDataForWorkCheckAddItem(string FilePath, string FileName)
        {
            Excel myExcel = new Excel();

            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            // Load is used here rather than LoadFromExcel. This method only checks the headers and
            // returns the sheet itself, without touching the database.
            DataTable dtTemp = myExcel.Load(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //检查数列是否都存在
            string[] arrayTestField = "员工,证件号码".Split(',');
            // Columns[string] gives null for a missing name. The first missing name, checked in
            // the order 员工 then 证件号码, is reported, and later names are not checked.
            for (int i = 0; i < arrayTestField.Length; i++)
            {
                if (dtTemp.Columns[arrayTestField[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrayTestField[i] + "”不存在！");
            }
            // The caller gets the sheet table as loaded. Columns beyond the two required ones pass
            // through unchecked.
            return dtTemp;
        }
        #endregion

        #region DealSalarySubsidyImport 员工工资补助导入
        /// <summary>
        /// 员工工资补助导入处理
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="FileName">文件名称</param>
        public DataTable ProcessDataForSalarySubsidyImport(string FilePath, string FileName)
        {
            Excel myExcel = new Excel();

            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            // Same check-only flow as the work plan import, with the same two required headers.
            DataTable dtTemp = myExcel.Load(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //检查数列是否都存在
            string[] arrayTestField = "员工,证件号码".Split(',');
            for (int i = 0; i < arrayTestField.Length; i++)
            {
                if (dtTemp.Columns[arrayTestField[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrayTestField[i] + "”不存在！");
            }
            // As above, the returned table is the loaded sheet and is not staged anywhere.
            return dtTemp;
        }
        #endregion

        #region DealBankBackELRALOR 月经历退繳資料導入分析
        /// <summary>
        /// 月经历退繳資料導入分析
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="FileName">文件名称</param>
        public ArrayList ProcessDataForBankBackELRALOR(string FilePath, string FileName)
        {
            Excel myExcel = new Excel();

            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            // The sheet is loaded and returned as is, with no column or content check beyond being
            // non-empty.
            DataTable dtTemp = myExcel.LoadFromExcel(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            // The result is a two-item list read by position: item 0 is an empty ArrayList and
            // item 1 is the sheet table.
            ArrayList ArrReturn = new ArrayList();
            ArrayList ArrResult = new ArrayList();
            ArrReturn.Add(ArrResult);
            ArrReturn.Add(dtTemp);
            return ArrReturn;
        }
        #endregion

        #region DealUserWorkClass 员工排班表数据处理
        /// <summary>
        /// 员工排班表数据上传处理
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="FileName">文件名称</param>
        /// <param name="WorkMonth">排班年月</param>
        /// <returns></returns>
        public DataTable ProcessDataForUserWorkClass(string FilePath, string FileName, string WorkMonth)
        {
            // Unlike the Type-gated imports, this one always stages the sheet into 员工排班样表.
            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            Excel myExcel = new Excel();
            DataTable dtTemp = new DataTable();
            dtTemp = myExcel.LoadFromExcel(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }

            StringBuilder Sb = new StringBuilder();
            // Staged rows are owned by CreateUserID, not UserID. The delete and the select below
            // both filter on it, so rows left by earlier uploads of the same user are replaced.
            Sb.Append("delete from [员工排班样表] where CreateUserID = " + SystemUsers.UserID + " \r\n");
            DataRow drTemp = null;
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow dr = dtTemp.Rows[i];
                drTemp = dr;
                // 序 comes from cell 0 and 排班年月 from the WorkMonth argument, not from the sheet.
                // Cells 1–4 fill 部门, 姓名, 证件号码 and 员工编号, and cells 5–35 fill Day1–Day31, so each
                // row needs 36 cells. For example, cell 5 becomes Day1 and cell 35 becomes Day31.
                string sqlInsert = "insert into 员工排班样表(序,[排班年月],[部门],[姓名],[证件号码],[员工编号],Day1,Day2,Day3,\r\n" +
                        "                        Day4,Day5,Day6,Day7,Day8,Day9,Day10,Day11,Day12,Day13,Day14,Day15,Day16,Day17,Day18,Day19,Day20,Day21,\r\n" +
                        "                        Day22,Day23,Day24,Day25,Day26,Day27,Day28,Day29,Day30,Day31,CreateUserID) values('" +
                                EscapeSqlText(drTemp[0].ToString()) + "','" + EscapeSqlText(WorkMonth) + "','" + EscapeSqlText(drTemp[1].ToString()) + "','" + EscapeSqlText(drTemp[2].ToString()) + "','" +
                                EscapeSqlText(drTemp[3].ToString()) + "','" + EscapeSqlText(drTemp[4].ToString()) + "','" + EscapeSqlText(drTemp[5].ToString()) + "','" +
                                EscapeSqlText(drTemp[6].ToString()) + "','" + EscapeSqlText(drTemp[7].ToString()) + "','" + EscapeSqlText(drTemp[8].ToString()) + "','" +
                                EscapeSqlText(drTemp[9].ToString()) + "','" + EscapeSqlText(drTemp[10].ToString()) + "','" + EscapeSqlText(drTemp[11].ToString()) + "','" +
                                EscapeSqlText(drTemp[12].ToString()) + "','" + EscapeSqlText(drTemp[13].ToString()) + "','" + EscapeSqlText(drTemp[14].ToString()) + "','" +
                                EscapeSqlText(drTemp[15].ToString()) + "','" + EscapeSqlText(drTemp[16].ToString()) + "','" + EscapeSqlText(drTemp[17].ToString()) + "','" +
                                EscapeSqlText(drTemp[18].ToString()) + "','" + EscapeSqlText(drTemp[19].ToString()) + "','" + EscapeSqlText(drTemp[20].ToString()) + "','" +
                                EscapeSqlText(drTemp[21].ToString()) + "','" + EscapeSqlText(drTemp[22].ToString()) + "','" + EscapeSqlText(drTemp[23].ToString()) + "','" +
                                EscapeSqlText(drTemp[24].ToString()) + "','" + EscapeSqlText(drTemp[25].ToString()) + "','" + EscapeSqlText(drTemp[26].ToString()) + "','" +
                                EscapeSqlText(drTemp[27].ToString()) + "','" + EscapeSqlText(drTemp[28].ToString()) + "','" + EscapeSqlText(drTemp[29].ToString()) + "','" +
                                EscapeSqlText(drTemp[30].ToString()) + "','" + EscapeSqlText(drTemp[31].ToString()) + "','" + EscapeSqlText(drTemp[32].ToString()) + "','" +
                                EscapeSqlText(drTemp[33].ToString()) + "','" + EscapeSqlText(drTemp[34].ToString()) + "','" + EscapeSqlText(drTemp[35].ToString()) + "'," + SystemUsers.UserID + ") \r\n";
                Sb.Append(sqlInsert).Append("\r\n");
            }
            // The read-back renames Day1–Day31 to the headers 1–31 and returns 姓名 before 部门, so
            // its column order differs from the insert order above.
            Sb.Append("select 序,[排班年月],[姓名],[部门],[证件号码],[员工编号],Day1 AS '1',Day2 AS '2',Day3 AS '3',\r\n" +
                        "                        Day4 AS '4',Day5 AS '5',Day6 AS '6',Day7 AS '7',Day8 AS '8',Day9 AS '9',Day10 AS '10',Day11 AS '11',\r\n" +
                        "                        Day12 AS '12',Day13 AS '13',Day14 AS '14',Day15 AS '15',Day16 AS '16',Day17 AS '17',Day18 AS '18',\r\n" +
                        "                        Day19 AS '19',Day20 AS '20',Day21 AS '21',Day22 AS '22',Day23 AS '23',Day24 AS '24',Day25 AS '25',\r\n" +
                        "                        Day26 AS '26',Day27 AS '27',Day28 AS '28',Day29 AS '29',Day30 AS '30',Day31 AS '31' \r\n" +
                        "                        from 员工排班样表 where CreateUserID = " + SystemUsers.UserID + " order by id \r\n");
            DataTable dtTemp2 = new DataTable();
            try
            {
                // Success needs both a positive Code and at least one staged row. A failure
                // carries the Summary in its message.
                ReturnCode myCode = DataSource.Query(Sb.ToString(), null, dtTemp2);

                //判断更新是否成功
                if (myCode.Code <= 0 || dtTemp2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！" + myCode.Summary);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dtTemp2;
        }
        #endregion

        /// <summary>
        /// 资金计划截至本月年度指标数据导入
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="FileName"></param>
        public DataTable ProcessDataForFundPlanMonthTarget(string FilePath, string FileName)
        {
            Excel myExcel = new Excel();
            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            DataTable dtTemp = new DataTable();
            // LoadNew is called with an empty second argument. The cells below are then read by
            // header name, so a sheet missing any listed header makes the DataRow indexer throw.
            dtTemp = myExcel.LoadNew(filePathName, string.Empty);
            File.Delete(filePathName);
            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            StringBuilder Sb = new StringBuilder();
            // Staged rows are keyed by the session's UserID, parsed as an int for the delete, the
            // inserts and the select.
            Sb.Append("delete from 资金计划截止本月年度指标数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " \r\n");
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                // The fifteen amount headings map in the order written to
                // MonthTarget1–MonthTarget15. For example, 土地出让金 goes to MonthTarget1, 工程费用 to
                // MonthTarget6 and 归还贷款资金 to MonthTarget15. Amounts pass through CNullToDec and
                // are written as unquoted numbers, while 公司名称 is quoted text stored in
                // DepartmentName.
                string sqlInsert = "insert into 资金计划截止本月年度指标数据样表(DepartmentName, \r\n" +
                                   "MonthTarget1,MonthTarget2,MonthTarget3,MonthTarget4,MonthTarget5,\r\n" +
                                   "MonthTarget6,MonthTarget7,MonthTarget8,MonthTarget9,MonthTarget10,\r\n" +
                                   "MonthTarget11,MonthTarget12,MonthTarget13,MonthTarget14,MonthTarget15,\r\n" +
                                   "UserID)\r\n" +
                               "values('" + EscapeSqlText(dtTemp.Rows[i]["公司名称"].ToString()) + "', \r\n" +
                               dtTemp.Rows[i]["土地出让金"].CNullToDec() + "," + dtTemp.Rows[i]["拆迁补偿费"].CNullToDec() + "," + dtTemp.Rows[i]["土地契税"].CNullToDec() + "," + dtTemp.Rows[i]["其他土地费用"].CNullToDec() + "," + dtTemp.Rows[i]["前期费用"].CNullToDec() + ", \r\n" +
                               dtTemp.Rows[i]["工程费用"].CNullToDec() + "," + dtTemp.Rows[i]["税费支出"].CNullToDec() + "," + dtTemp.Rows[i]["固定资产/无形资产购置"].CNullToDec() + "," + dtTemp.Rows[i]["对外投资款"].CNullToDec() + "," + dtTemp.Rows[i]["销售费用"].CNullToDec() + ", \r\n" +
                               dtTemp.Rows[i]["银行及其他金融机构贷款利息"].CNullToDec() + "," + dtTemp.Rows[i]["其他利息（非金融机构）"].CNullToDec() + "," + dtTemp.Rows[i]["管理费用"].CNullToDec() + "," + dtTemp.Rows[i]["向投资者分配利润"].CNullToDec() + "," + dtTemp.Rows[i]["归还贷款资金"].CNullToDec() + ", \r\n" +
                               Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + ") \r\n";
                Sb.Append(sqlInsert).Append("\r\n");
            }
            Sb.Append("select * from 资金计划截止本月年度指标数据样表 where UserID = " + Convert.ToInt32(HttpContext.Current.Session["UserID"].ToString()) + " order by id \r\n");
            DataTable dtTemp2 = new DataTable();
            try
            {
                // Only the row count decides failure here; the returned code is not checked.
                ReturnCode retCode = DataSource.Query(Sb.ToString(), null, dtTemp2);

                if (dtTemp2.Rows.Count == 0)
                {
                    throw new Exception("上传文件没有发送数据！");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // The staged rows are passed to CustomerInfo.DecryptPhoneForSales, and its result is
            // what the caller receives.
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dtTemp2);
        }

        #region DealSalaryAdditional 加减项工资登记表格导入
        /// <summary>
        /// 员工工资补助导入处理
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="FileName">文件名称</param>
        public DataTable ProcessDataForSalaryAdditional(string FilePath, string FileName)
        {
            Excel myExcel = new Excel();

            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            // Check-only import like the work plan one, but it requires the headers 序号, 部门 and 姓名.
            DataTable dtTemp = myExcel.Load(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //检查数列是否都存在
            string[] arrayTestField = "序号,部门,姓名".Split(',');
            for (int i = 0; i < arrayTestField.Length; i++)
            {
                if (dtTemp.Columns[arrayTestField[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrayTestField[i] + "”不存在！");
            }
            return dtTemp;
        }
        #endregion
        #region DealSalaryAdditionalVertical 加减项工资登记表格导入(一人多行)
        /// <summary>
        /// 员工工资补助导入处理
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="FileName">文件名称</param>
        public DataTable ProcessDataForSalaryAdditionalVertical(string FilePath, string FileName)
        {
            Excel myExcel = new Excel();

            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            // Check-only import for the one-row-per-item layout. All seven listed headers must be
            // present.
            DataTable dtTemp = myExcel.Load(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //检查数列是否都存在
            string[] arrayTestField = "序号,生效日期,姓名,员工编号,项目,子项,金额".Split(',');
            // Headers are checked in the listed order, so the message names the first one missing.
            // For example, a sheet without 子项 or 金额 reports 子项.
            for (int i = 0; i < arrayTestField.Length; i++)
            {
                if (dtTemp.Columns[arrayTestField[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrayTestField[i] + "”不存在！");
            }
            return dtTemp;
        }
        #endregion
        #region DealWellInputSetting 井通数据导入
        /// <summary>
        /// 井通数据导入处理
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <param name="FileName">文件名称</param>
        public DataTable ProcessDataForWellInputSetting(string FilePath, string FileName)
        {
            Excel myExcel = new Excel();

            string filePathName = FilePath + "\\Upload\\CrmManagement\\MemberManagement\\" + FileName;
            // Check-only import that requires the six headers listed below and returns the sheet
            // unchanged.
            DataTable dtTemp = myExcel.Load(filePathName);

            File.Delete(filePathName);

            if (dtTemp.Rows.Count == 0)
            {
                throw new Exception("上传文件没有发送数据！");
            }
            //检查数列是否都存在
            string[] arrayTestField = "序号,基数名称,职位,职级,极小值,极大值".Split(',');
            for (int i = 0; i < arrayTestField.Length; i++)
            {
                if (dtTemp.Columns[arrayTestField[i]] == null)
                    throw new Exception("格式检查错误：数据列“" + arrayTestField[i] + "”不存在！");
            }
            return dtTemp;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal. For
            // example, O'Neil becomes O''Neil. A null input stays null, and string concatenation
            // then adds nothing for it.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 以方括号包裹SQL列名
        /// </summary>
        private static string QuoteSqlName(string name)
        {
            // Doubles each closing bracket and wraps the name in brackets. For example, a]b
            // becomes [a]]b], and a null name becomes [].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
