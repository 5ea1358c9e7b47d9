/*
 * Syncs a salary grade from the external HR feed into one SystemParamValue row under param type
 * 27, keyed by the incoming salary-level code stored as EHRID. GetSalaryLevel validates fields in
 * order and stops at the first failure with code "-100". Otherwise it updates the matching row or
 * inserts one with a newly allocated number, and returns code "1". Every outcome is logged through
 * InsertEHRLog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using SydeBex.MD.Status.Model;
using SydeBex.MD.Region.Model;
using SydeBex.MD.SystemSetting.Model;
using SydeBex.Entity.HR.BasicSetting;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Microsoft.JScript;
using HumanResourceLib.Recruitting;
using SydeBex.Model.ResponseModel;

namespace SydeBex.HR.BasicSetting
{
   public class SalaryLevel
    {
        /// <summary>
        /// 获取薪酬档级信息（职位同步岗位时需要）
        /// SalaryLevelID编号
        /// SalaryLevelName必填
        /// Status 是是否启用（0、不启用 1、启用）
        /// </summary>
        /// <param name="SalaryLevel"></param>
        /// <returns></returns>
        public ResponseData GetSalaryLevel(SalaryLevelE SalaryLevel)
        {
            ResponseData response = new ResponseData();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dt3 = new DataTable();
            DataTable dt4 = new DataTable();
            string _SalaryLevelID = SalaryLevel.SalaryLevelID;
            string _SalaryLevelName = SalaryLevel.SalaryLevelName;
            response.Record = new List<object>();
            Hashtable htaddSystemParamValue = new Hashtable();
            // Required-field checks run in this order, so only the first missing field is
            // reported.
            if (string.IsNullOrEmpty(SalaryLevel.EHRID))
            {
                //薪酬档级唯一ID必传
                response.NWRespCode = "-100";
                response.NWErrMsg = "薪酬档级唯一ID不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            if (string.IsNullOrEmpty(_SalaryLevelID))
            {
                //薪酬档级编号
                response.NWRespCode = "-100";
                response.NWErrMsg = "薪酬档级编号不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            // The salary-level code, not SalaryLevel.EHRID, is stored under EHRID and matched by
            // the lookup below.
            htaddSystemParamValue.Add("EHRID", _SalaryLevelID);
            htaddSystemParamValue.Add("ThirdUpdateDate", System.DateTime.Now);
            if (string.IsNullOrEmpty(_SalaryLevelName))
            {
                //薪酬档级名称
                response.NWRespCode = "-100";
                response.NWErrMsg = "薪酬档级名称不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("ParamValueName", _SalaryLevelName);
            // Status is checked through its string form, so only a value that prints as empty
            // fails. It is stored as given, with no State mapping.
            if (string.IsNullOrEmpty(SalaryLevel.Status.ToString()))
            {
                //状态 
                response.NWRespCode = "-100";
                response.NWErrMsg = "薪酬档级状态不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("Status", SalaryLevel.Status);
            // A null Remark leaves the key out of the map.
            if (SalaryLevel.Remark != null)
            {
                htaddSystemParamValue.Add("Remark", SalaryLevel.Remark);
            }
            if (!string.IsNullOrEmpty(_SalaryLevelID) && !string.IsNullOrEmpty(_SalaryLevelName))
            {
                // Finds an existing row by code among type 27 rows, with quotes doubled in the
                // filter value.
                dt = new SystemParamValue().selectParamAll(" and ParamTypeID='27' and EHRID ='" + _SalaryLevelID.Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    long _organizationID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    new SystemParamValue().update(htaddSystemParamValue, _organizationID);
                }
                else
                {
                    // A new row takes one past the current maximum under type 27, e.g. 14 gives
                    // 15, as ParamValue, ParamValueID and OrderId. The update path's map carries
                    // none of these keys.
                    long maxCode = new SystemParamValue().getMaxBusinessId("27") + 1;
                    htaddSystemParamValue.Add("ParamValue", maxCode);
                    htaddSystemParamValue.Add("ParamValueID", maxCode.ToString());
                    htaddSystemParamValue.Add("ParamTypeID", "27");
                    htaddSystemParamValue.Add("OrderId", maxCode.ToString());
                    new SystemParamValue().add(htaddSystemParamValue);
                }
                response.NWErrMsg = "薪酬档级信息同步成功！";
                response.NWRespCode = "1";

                InsertEHRLog(response.NWErrMsg);
            }
            return response;
        }

        /// <summary>
        /// 添加日志信息
        /// summary对方传输数据
        /// </summary>
        /// <param name="summary"></param>
        public void InsertEHRLog(string summary)
        {
            // Every logged message in this class goes through here, with fixed first and third
            // arguments.
            new JobSeeker().InsertEHRLog("", summary, "EHRID");
        }
    }
}
