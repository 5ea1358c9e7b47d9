/*
 * Reads, adds, modifies and soft-deletes agency records through the Rent_Agency stored procedures
 * and direct updates on the Rent_Agency table. Field data arrives as a §/∝-delimited string that
 * the inherited ConditionToDict turns into a dictionary. Each method then maps those entries onto
 * typed stored-procedure parameters before calling DataSource.RunProc. The three GetAgency
 * overloads all run Rent_Agency_Search with the same three parameters and differ only in how the
 * values are supplied. Add and modify share one rule that turns the procedure's return code or
 * first result cell into a string.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ObteLix.Rent
{
    /// <summary>
    /// 机构管理类
    /// </summary>
    public class Agency:RentBase
    {
        /// <summary>
        /// 获取机构信息（调用存储过程Rent_Agency_Search）
        /// </summary>
        /// <param name="condition">检索条件(如：Type§100∝1）不用输入条件可为null</param>
        /// <returns>返回机构表DataTable</returns>
        public DataTable GetAgency(string condition)
        {
            // Keys absent from the condition string (or a null/empty condition) leave that
            // parameter unset: an empty string for names, 0 for "ID".
            Dictionary<string, string> dt = string.IsNullOrEmpty(condition) ? new Dictionary<string, string>() : ConditionToDict(condition);
            ParameterList param = new ParameterList();
            // When present, ID is passed on as the unparsed string from the condition rather than
            // a number, while both name filters are trimmed; e.g. "ID∝7§CompanyName∝ ABC " sends
            // @ID "7", @CompanyName "ABC" and an empty @ManageUserName.
            param.addParameter("@ID", SqlDbType.BigInt, 0, dt.ContainsKey("ID") ? (object)dt["ID"] : 0);
            param.addParameter("@CompanyName", SqlDbType.NVarChar, 200, dt.ContainsKey("CompanyName") ? dt["CompanyName"].Trim() : string.Empty);
            param.addParameter("@ManageUserName", SqlDbType.NVarChar, 20, dt.ContainsKey("ManageUserName") ? dt["ManageUserName"].Trim() : string.Empty);
            DataTable resultDt = new DataTable();
            ReturnCode code = DataSource.RunProc("Rent_Agency_Search", param, resultDt);
            return resultDt;
        }


        /// <summary>
        /// 获取机构信息（调用存储过程Rent_Agency_Search）
        /// </summary>
        /// <returns>返回机构表DataTable</returns>
        public DataTable GetAgency(long id)
        {
            // Looks up by id alone: both name filters are sent as empty strings, the same values
            // the condition overload uses for absent keys.
            return GetAgency(id, "","");
        }

        /// <summary>
        /// 获取机构信息（调用存储过程Rent_Agency_Search）
        /// </summary>
        /// <param name="id">机构Id</param>
        /// <param name="companyName">机构名称</param>
        /// <param name="manageUserName">管理员名称</param>
        /// <returns></returns>
        public DataTable GetAgency(long id, string companyName, string manageUserName)
        {
            ParameterList param = new ParameterList();
            // Unlike the condition overload, the name values go through untrimmed, and a null
            // companyName or manageUserName is passed as given.
            param.addParameter("@ID", SqlDbType.BigInt, 0, id);
            param.addParameter("@CompanyName", SqlDbType.NVarChar, 200, companyName);
            param.addParameter("@ManageUserName", SqlDbType.NVarChar, 20, manageUserName);
            DataTable resultDt = new DataTable();
            ReturnCode code = DataSource.RunProc("Rent_Agency_Search", param, resultDt);
            return resultDt;
        }


        /// <summary>
        /// 增加机构信息（调用存储过程Rent_Agency_Add）
        /// </summary>
        /// <param name="data">字段数据§表名称∝股份有限公司§注册资金∝10000§表名称∝机构类型</param>
        /// <returns>返回错误代码或者主键Id</returns>
        public string AddAgency(string data)
        {
            // Every key read below must exist in data, or the dictionary indexer throws
            // KeyNotFoundException; a null or empty data makes ConditionToDict return null, so the
            // first lookup throws instead.
            Dictionary<string, string> dt = ConditionToDict(data);
            ParameterList param = new ParameterList();
            param.addParameter("@CompanyName", SqlDbType.NVarChar, 200, dt["CompanyName"]);
            param.addParameter("@GroupKind", SqlDbType.VarChar, 2, dt["GroupKind"]);
            // An empty RegisteFund becomes 0; any other value must parse as a decimal in the
            // current culture, or decimal.Parse throws FormatException before the procedure runs.
            param.addParameter("@RegisteFund", SqlDbType.Decimal, 16, string.IsNullOrEmpty(dt["RegisteFund"]) ? 0 : decimal.Parse(dt["RegisteFund"]));
            param.addParameter("@OperationRange", SqlDbType.NVarChar, 255, dt["OperationRange"]);
            param.addParameter("@ArtificialPerson", SqlDbType.NVarChar, 20, dt["ArtificialPerson"]);
            param.addParameter("@RegisteAddress", SqlDbType.NVarChar, 100, dt["RegisteAddress"]);
            param.addParameter("@Licence", SqlDbType.NVarChar, 50, dt["Licence"]);
            param.addParameter("@LinkMan", SqlDbType.NVarChar, 20, dt["LinkMan"]);
            param.addParameter("@LinkPhone", SqlDbType.NVarChar, 50, dt["LinkPhone"]);
            param.addParameter("@LinkFax", SqlDbType.NVarChar, 20, dt["LinkFax"]);
            param.addParameter("@PostCode", SqlDbType.NVarChar, 6, dt["PostCode"]);
            param.addParameter("@MailAddress", SqlDbType.NVarChar, 100, dt["MailAddress"]);
            param.addParameter("@ManageUserName", SqlDbType.NVarChar, 20, dt["ManageUserName"]);
            param.addParameter("@ManageUserPhone", SqlDbType.NVarChar, 20, dt["ManageUserPhone"]);
            param.addParameter("@Remark", SqlDbType.NVarChar, 500, dt["Remark"]);
            // The acting user comes from SystemUsers.UserID, never from data.
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable resultDt = new DataTable();
            ReturnCode code = DataSource.RunProc("Rent_Agency_Add", param, resultDt);
            string strCode = string.Empty;
            // A negative code means failure: the message is taken from the first column of the
            // first returned row if any row came back, otherwise from code.Summary. A zero or
            // positive code is returned as its decimal text, e.g. 15 becomes "15".
            if (code.Code < 0)
            {
                if (resultDt != null && resultDt.Rows.Count > 0)
                {
                    strCode = resultDt.Rows[0][0].ToString();
                }
                else
                {
                    strCode = code.Summary;
                }
            }
            else
            {
                strCode = code.Code.ToString();
            }
            return strCode;
        }

        /// <summary>
        /// 更新机构信息（调用存储过程Rent_Agency_Modify）
        /// </summary>
        /// <param name="id">主键机构Id</param>
        /// <param name="data">字段数据§表名称∝股份有限公司§注册资金∝10000§表名称∝机构类型</param>
        /// <returns>返回错误代码或者主键Id</returns>
        public string ModifyAgency(long id, string data)
        {
            // Same key requirements and field mapping as AddAgency, plus @ID naming the row to
            // change; the id is not read from data.
            Dictionary<string, string> dt = ConditionToDict(data);
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, id);
            param.addParameter("@CompanyName", SqlDbType.NVarChar, 200, dt["CompanyName"]);
            param.addParameter("@GroupKind", SqlDbType.VarChar, 2, dt["GroupKind"]);
            param.addParameter("@RegisteFund", SqlDbType.Decimal, 16, string.IsNullOrEmpty(dt["RegisteFund"]) ? 0 : decimal.Parse(dt["RegisteFund"]));
            param.addParameter("@OperationRange", SqlDbType.NVarChar, 255, dt["OperationRange"]);
            param.addParameter("@ArtificialPerson", SqlDbType.NVarChar, 20, dt["ArtificialPerson"]);
            param.addParameter("@RegisteAddress", SqlDbType.NVarChar, 100, dt["RegisteAddress"]);
            param.addParameter("@Licence", SqlDbType.NVarChar, 50, dt["Licence"]);
            param.addParameter("@LinkMan", SqlDbType.NVarChar, 20, dt["LinkMan"]);
            param.addParameter("@LinkPhone", SqlDbType.NVarChar, 50, dt["LinkPhone"]);
            param.addParameter("@LinkFax", SqlDbType.NVarChar, 20, dt["LinkFax"]);
            param.addParameter("@PostCode", SqlDbType.NVarChar, 6, dt["PostCode"]);
            param.addParameter("@MailAddress", SqlDbType.NVarChar, 100, dt["MailAddress"]);
            param.addParameter("@ManageUserName", SqlDbType.NVarChar, 20, dt["ManageUserName"]);
            param.addParameter("@ManageUserPhone", SqlDbType.NVarChar, 20, dt["ManageUserPhone"]);
            param.addParameter("@Remark", SqlDbType.NVarChar, 500, dt["Remark"]);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable resultDt = new DataTable();
            ReturnCode code = DataSource.RunProc("Rent_Agency_Modify", param, resultDt);
            string strCode = string.Empty;
            // Same reply decoding as AddAgency: negative codes yield the first result cell or the
            // summary, others the code as text.
            if (code.Code < 0)
            {
                if (resultDt != null && resultDt.Rows.Count > 0)
                {
                    strCode = resultDt.Rows[0][0].ToString();
                }
                else
                {
                    strCode = code.Summary;
                }
            }
            else
            {
                strCode = code.Code.ToString();
            }
            return strCode;
        }

        /// <summary>
        /// 删除机构信息（只修改机构表IsCanceled标识）
        /// </summary>
        /// <param name="id">机构Id</param>
        /// <returns>返回错误代码</returns>
        public int DeleteAgency(long id)
        {
            // Soft delete: the row stays and is only flagged IsCanceled = 1. The id is a long, so
            // the formatted SQL holds only its digits and sign.
            string strSql = string.Format("update Rent_Agency set IsCanceled = 1 where Id = {0}", id);
            ReturnCode code = DataSource.Execute(strSql, null);
            // Returns the code from DataSource.Execute unchanged.
            return code.Code;
        }

        /// <summary>
        /// 批量删除机构信息（只修改机构表IsCanceled标识）
        /// </summary>
        /// <param name="ids">要批量删除的机构Id以逗号隔开如：1,2,3,5</param>
        /// <returns>返回错误代码</returns>
        public int DeleteAgency(string ids)
        {
            List<string> idList = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                // Each comma-separated part is trimmed, kept only if it parses as a long, and
                // rewritten from the parsed value; e.g. " 1, 2,x,05" yields 1,2,5.
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim(), out value))
                    {
                        idList.Add(value.ToString());
                    }
                }
            }
            // The surviving ids form the IN list; a repeated id stays in the list, and IN matches
            // that row once.
            string strSql = string.Format("update Rent_Agency set IsCanceled = 1 where Id in ({0})", string.Join(",", idList.ToArray()));
            ReturnCode code = DataSource.Execute(strSql, null);
            return code.Code;
        }

        /// <summary>
        /// 机构信息是否被使用（指定机构Id是否被别的表如：业务流程使用了）
        /// </summary>
        /// <returns>true:存在  false:不存在</returns>
        public bool IsAgencyUsed()
        {
            return false;
        }

        /// <summary>
        /// 查询机构性质
        /// </summary>
        /// <returns></returns>
        public DataTable GetGroupKind()
        {
            // Delegates to SystemParamValue.queryParam with the fixed argument 1016 and returns
            // its table as is.
            DataTable dt =new SystemParamValue().queryParam(1016);
            return dt;
        }
    }
}
