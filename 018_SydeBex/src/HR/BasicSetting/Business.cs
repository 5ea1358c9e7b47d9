/*
 * Syncs a job position from an external HR feed into three records: a SystemParamValue row under
 * param type 10400501, a SystemPostBusiness business row, and a business-to-grade link row.
 * Getbusiness checks the required fields in a fixed order. Along the way it resolves the incoming
 * post and grade codes to local values, using rows written by Post.GetPost and
 * GradeLevel.GetGradeLevel, so those must be synced first. It then updates or inserts each record,
 * keyed by the incoming business code. Every exit sets NWRespCode ("-100" on failure, "1" on
 * success) and logs its message through InsertEHRLog.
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
   /// Holds no fields; all state lives in the locals of each call.
   /// </summary>
   public class Business
    {
        /// <summary>
        /// 获取职位信息（职位同步岗位）
        /// PostID必填（岗位编号）
        /// BusinessID必填
        /// BusinessName必填
        /// Status 是是否启用（0、不启用 1、启用）
        /// </summary>
        /// <param name="business"></param>
        /// <returns></returns>
        public ResponseData Getbusiness(BusinessE business)
        {
            ResponseData response = new ResponseData();
            DataTable dtparam = new DataTable();
            DataTable dtparam2 = new DataTable();
            DataTable dtparam3 = new DataTable();
            DataTable dtparam5 = new DataTable();
            string _BusinessID = business.BusinessID;
            string _BusinessName = business.BusinessName;
            string _PostID = business.PostID;
            string _GradeID = "";
            // There are three column maps: one for the param row, one for the business row and one
            // for the business-to-grade link row. Each map is filled as its field passes
            // validation.
            Hashtable htaddSystemParamValue = new Hashtable();
            Hashtable htaddSystemPostBusiness = new Hashtable();
            Hashtable ht2addSystemPostBusiness = new Hashtable();
            response.Record = new List<object>();
            // Checks run in this order and stop at the first failure, so a request missing several
            // fields reports only the first one.
            if (string.IsNullOrEmpty(business.EHRID))
            {
                //职位唯一ID必传
                response.NWRespCode = "-100";
                response.NWErrMsg = "职位唯一ID不能为空！";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            if (string.IsNullOrEmpty(_BusinessID))
            {
                //职位编号
                response.NWRespCode = "-100";
                response.NWErrMsg = "职位编号不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            // The business code, not business.EHRID, is written under the EHRID key, and every
            // later lookup for this business matches on it.
            htaddSystemParamValue.Add("EHRID", _BusinessID);
            htaddSystemPostBusiness.Add("EHRID", _BusinessID);
            ht2addSystemPostBusiness.Add("EHRID", _BusinessID);
            htaddSystemParamValue.Add("ThirdUpdateDate", System.DateTime.Now);
            htaddSystemPostBusiness.Add("ThirdUpdateDate", System.DateTime.Now);
            ht2addSystemPostBusiness.Add("ThirdUpdateDate", System.DateTime.Now);
            if (string.IsNullOrEmpty(_PostID))
            {
                //岗位编号
                response.NWRespCode = "-100";
                response.NWErrMsg = "岗位编号不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            else
            {
                // Resolves the incoming post code to the local post value. The post must already
                // exist as a type 30 row, the type that Post.GetPost writes, and its ParamValue
                // becomes the business row's PostID. Quotes are doubled before the code is placed
                // in the filter.
                dtparam3 = new SystemParamValue().selectParamAll(" and ParamTypeID='30' and EHRID ='" + _PostID.Replace("'", "''") + "'");
                if (dtparam3 != null && dtparam3.Rows.Count > 0)
                {
                    htaddSystemPostBusiness.Add("PostID", PublicFuction.CNullToStr(dtparam3.Rows[0]["ParamValue"]));
                }
                else
                {
                    response.NWRespCode = "-100";
                    response.NWErrMsg = "岗位编号不存在系统中，请先同步对应岗位信息！";

                    InsertEHRLog(response.NWErrMsg);

                    return response;
                }
            }

            if (string.IsNullOrEmpty(business.GradeLevelID))
            {
                //职级ID不能为空
                response.NWRespCode = "-100";
                response.NWErrMsg = "职级信息不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            else
            {
                // Does the same lookup for the grade, against rows written by
                // GradeLevel.GetGradeLevel. The resolved value goes into both the business row and
                // the link row, and is kept in _GradeID for the link step.
                DataTable dt3 = new SystemParamValue().selectParamAll(" and ParamTypeID='1040051170' and EHRID ='" + business.GradeLevelID.Replace("'", "''") + "'"); //1040051170职级信息
                if (dt3 != null && dt3.Rows.Count > 0)
                {
                    _GradeID = PublicFuction.CNullToStr(dt3.Rows[0]["ParamValue"]);
                    htaddSystemPostBusiness.Add("GradeLevelID", _GradeID);
                    ht2addSystemPostBusiness.Add("GradeLevelID", _GradeID);
                }
                else
                {
                    response.NWRespCode = "-100";
                    response.NWErrMsg = "职级信息不存在系统中，请确认信息后重新同步！";

                    InsertEHRLog(response.NWErrMsg);

                    return response;
                }
            }
            if (string.IsNullOrEmpty(_BusinessName))
            {
                //职位名称
                response.NWRespCode = "-100";
                response.NWErrMsg = "职位名称不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("ParamValueName", _BusinessName);
            htaddSystemPostBusiness.Add("BusinessName", _BusinessName);
            // Status is tested through its string form, so only a value that prints as empty is
            // rejected here.
            if (string.IsNullOrEmpty(business.Status.ToString()))
            {
                //状态 
                response.NWRespCode = "-100";
                response.NWErrMsg = "职位状态不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("Status", business.Status);
            // Maps the incoming flag to the local State column: Status 1 (enabled) gives State 0,
            // and any other value, e.g. 0, gives State 1. The param row keeps Status unmapped.
            int state = business.Status == 1 ? 0 : 1;
            htaddSystemPostBusiness.Add("State", state);
            // Remark is optional; when it is null, neither map gets a Remark key.
            if (business.Remark != null)
            {
                htaddSystemParamValue.Add("Remark", business.Remark);
                htaddSystemPostBusiness.Add("Remark", business.Remark);
            }

            // Both values were already checked as non-empty above, so every call that reaches here
            // takes this branch.
            if (!string.IsNullOrEmpty(_BusinessID) && !string.IsNullOrEmpty(_BusinessName))
            {
                dtparam2 = new SystemParamValue().selectParamAll(" and ParamTypeID='10400501' and EHRID ='" + _BusinessID.Replace("'", "''") + "'"); //10400501职位
                dtparam5 = new SystemPostBusiness().selectBusinessAll(" and EHRID ='" + _BusinessID.Replace("'", "''") + "'");
                string _BID = "";
                // When the param row already exists, its ParamValue is the local business number,
                // and it is reused for the business row if that row is missing.
                if (dtparam2.Rows.Count > 0)
                {
                    _BID = PublicFuction.CNullToStr(dtparam2.Rows[0]["ParamValue"]);
                    long _ID = PublicFuction.CNullToInt(dtparam2.Rows[0]["ID"]);
                    new SystemParamValue().update(htaddSystemParamValue, _ID);
                    if (dtparam5 != null && dtparam5.Rows.Count > 0)
                    {
                        long _ID2 = PublicFuction.CNullToInt(dtparam5.Rows[0]["ID"]);
                        new SystemPostBusiness().updateBusiness(htaddSystemPostBusiness, _ID2);
                    }
                    else
                    {
                        // OrderID takes the same number as the business ID, parsed from
                        // ParamValue.
                        long maxCode = PublicFuction.CNullToInt(dtparam2.Rows[0]["ParamValue"]);
                        htaddSystemPostBusiness.Add("BusinessID", _BID);
                        htaddSystemPostBusiness.Add("OrderID", maxCode);
                        new SystemPostBusiness().addBusiness(htaddSystemPostBusiness);
                    }
                }
                else
                {
                    // For a new param row, the number is one past the largest under type 10400501.
                    // For example, a maximum of 57 gives 58, which is used as ParamValue,
                    // ParamValueID and OrderId.
                    long maxCode = new SystemParamValue().getMaxBusinessId("10400501") + 1;
                    _BID = maxCode.ToString();
                    htaddSystemParamValue.Add("ParamValue", maxCode);
                    htaddSystemParamValue.Add("ParamValueID", maxCode.ToString());
                    htaddSystemParamValue.Add("ParamTypeID", "10400501");
                    htaddSystemParamValue.Add("OrderId", maxCode.ToString());
                    new SystemParamValue().add(htaddSystemParamValue);
                    // If a business row with this code already exists, the map passed to
                    // updateBusiness has no BusinessID entry in this branch, unlike the add path
                    // below.
                    if (dtparam5 != null && dtparam5.Rows.Count > 0)
                    {
                        long _ID3 = PublicFuction.CNullToInt(dtparam5.Rows[0]["ID"]);
                        new SystemPostBusiness().updateBusiness(htaddSystemPostBusiness, _ID3);
                    }
                    else
                    {
                        htaddSystemPostBusiness.Add("BusinessID", maxCode.ToString());
                        htaddSystemPostBusiness.Add("OrderID", maxCode);
                        new SystemPostBusiness().addBusiness(htaddSystemPostBusiness);
                    }
                }
                //职位和职级对应关系
                if (!string.IsNullOrEmpty(_GradeID) && !string.IsNullOrEmpty(_BID))
                {
                    DataTable dtparam4 = new SystemPostBusiness().selectGradeAll(" and GradeLevelID='" + _GradeID + "' and BusinessID='" + _BID + "'");//职位和职级对应关系
                    if (dtparam4 != null && dtparam4.Rows.Count == 0)
                    {
                        ht2addSystemPostBusiness.Add("BusinessID", _BID);
                        new SystemPostBusiness().addGrade(ht2addSystemPostBusiness);
                    }
                }
                // Success is reported once the param and business rows are written, whether or not
                // the link step added anything.
                response.NWErrMsg = "职位信息同步成功！";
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
            // Each validation failure and the success path pass their message here; the first and
            // third arguments are fixed.
            new JobSeeker().InsertEHRLog("", summary, "EHRID");
        }
    }
}
