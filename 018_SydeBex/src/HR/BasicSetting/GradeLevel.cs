/*
 * Syncs a grade level from the external HR feed into a single SystemParamValue row under param
 * type 1040051170, keyed by the incoming grade code stored as EHRID. GetGradeLevel validates the
 * required fields in order, then either updates the matching row or inserts one with a newly
 * allocated number. Business.Getbusiness later resolves grade codes through these rows, so grades
 * must be synced before positions. Each outcome is logged via InsertEHRLog.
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
using SydeBex.Model.ResponseModel;
using HumanResourceLib.Recruitting;

namespace SydeBex.HR.BasicSetting
{
  /// <summary>
  /// Holds no fields; each call works only on its own locals.
  /// </summary>
  public  class GradeLevel
    {
        /// <summary>
        /// 获取职级信息（职位同步岗位信息）
        /// GradeLevelID编号
        /// GradeLevelName必填
        /// Status 是是否启用（0、不启用 1、启用）
        /// </summary>
        /// <param name="GradeLevel"></param>
        /// <returns></returns>
        public ResponseData GetGradeLevel(GradeLevelE GradeLevel)
        {
            ResponseData response = new ResponseData();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dt3 = new DataTable();
            string _GradeLevelID = GradeLevel.GradeLevelID;
            string _GradeLevelName = GradeLevel.GradeLevelName;
            response.Record = new List<object>();
            Hashtable htaddSystemParamValue = new Hashtable();
            // Required-field checks stop at the first failure, set code "-100" and log the
            // message.
            if (string.IsNullOrEmpty(GradeLevel.EHRID))
            {
                //职级唯一ID必传
                response.NWRespCode = "-100";
                response.NWErrMsg = "职级唯一ID不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            if (string.IsNullOrEmpty(_GradeLevelID))
            {
                //职级编号
                response.NWRespCode = "-100";
                response.NWErrMsg = "职级编号不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            // The grade code, not GradeLevel.EHRID, is what gets stored and matched as EHRID.
            htaddSystemParamValue.Add("EHRID", _GradeLevelID);
            htaddSystemParamValue.Add("ThirdUpdateDate", System.DateTime.Now);
            if (string.IsNullOrEmpty(_GradeLevelName))
            {
                //职级名称
                response.NWRespCode = "-100";
                response.NWErrMsg = "职级名称不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("ParamValueName", _GradeLevelName);
            // Status is checked through its string form, so only a value that prints as empty
            // fails. It is stored unmapped, with no State column as in the position and post
            // syncs.
            if (string.IsNullOrEmpty(GradeLevel.Status.ToString()))
            {
                //状态 
                response.NWRespCode = "-100";
                response.NWErrMsg = "职级状态不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("Status", GradeLevel.Status);
            if (GradeLevel.Remark != null)
            {
                htaddSystemParamValue.Add("Remark", GradeLevel.Remark);
            }
            if (!string.IsNullOrEmpty(_GradeLevelID) && !string.IsNullOrEmpty(_GradeLevelName))
            {
                // Looks up the existing row by grade code; quotes are doubled before the code goes
                // into the filter.
                dt = new SystemParamValue().selectParamAll(" and ParamTypeID='1040051170' and EHRID ='" + _GradeLevelID.Replace("'", "''") + "'"); //1040051170职级信息
                if (dt.Rows.Count > 0)
                {
                    long _organizationID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    new SystemParamValue().update(htaddSystemParamValue, _organizationID);
                }
                else
                {
                    // A new grade gets one more than the current maximum under type 1040051170,
                    // e.g. 9 becomes 10. That number is written as ParamValue, ParamValueID and
                    // OrderId, and Business.Getbusiness copies this ParamValue into GradeLevelID.
                    long maxCode = new SystemParamValue().getMaxBusinessId("1040051170") + 1;
                    htaddSystemParamValue.Add("ParamValue", maxCode);
                    htaddSystemParamValue.Add("ParamValueID", maxCode.ToString());
                    htaddSystemParamValue.Add("ParamTypeID", "1040051170");
                    htaddSystemParamValue.Add("OrderId", maxCode.ToString());
                    new SystemParamValue().add(htaddSystemParamValue);
                }
                response.NWErrMsg = "职级信息同步成功！";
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
            // Every exit that logs goes through this helper, with fixed first and third arguments.
            new JobSeeker().InsertEHRLog("", summary, "EHRID");
        }

    }
}
