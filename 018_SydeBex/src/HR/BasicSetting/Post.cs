/*
 * Syncs a post from the external HR feed into a SystemParamValue row under param type 30 and a
 * SystemPostBusiness post row, both keyed by the incoming post code stored as EHRID. GetPost
 * validates fields in order. It resolves the family through SystemGroupsType rows written by
 * GroupsType.GetGroupType, and the post level and post type through param rows matched by name. It
 * then updates or inserts each record independently. Business.Getbusiness resolves a position's
 * post through the type 30 row, so posts are synced after families and before positions. Each exit
 * logs through InsertEHRLog.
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
    public class Post
    {
        /// <summary>
        /// 获取岗位信息
        /// PostID编号
        /// PostName必填
        /// Status 是是否启用（0、不启用 1、启用）
        /// GroupsTypeID 所属族群
        /// Remark描述
        /// PostType 岗位类别
        /// PostLevel 岗级
        /// </summary>
        /// <param name="post"></param>
        /// <returns></returns>
        public ResponseData GetPost(PostE post)
        {
            ResponseData response = new ResponseData();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dt3 = new DataTable();
            DataTable dt4 = new DataTable();
            string _PostID = post.PostID;
            string _PostName = post.PostName;
            string _GroupsTypeID = post.GroupsTypeID;

            response.Record = new List<object>();
            Hashtable htaddSystemParamValue = new Hashtable();
            // The post row collects the resolved family, level and type values plus a mapped
            // State. The param row holds only the name, Status, Remark and identifiers.
            Hashtable htaddSystemPostBusiness = new Hashtable();
            // Checks stop at the first failure with code "-100" and the message logged; later
            // fields are not examined.
            if (string.IsNullOrEmpty(post.EHRID))
            {
                //岗位唯一ID必传
                response.NWRespCode = "-100";
                response.NWErrMsg = "岗位唯一ID不能为空！";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            if (string.IsNullOrEmpty(_PostID))
            {
                //岗位编号
                response.NWRespCode = "-100";
                response.NWErrMsg = "岗位编号不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            // The post code, not post.EHRID, is stored under EHRID and used by the final lookups.
            htaddSystemParamValue.Add("EHRID", _PostID);
            htaddSystemPostBusiness.Add("EHRID", _PostID);
            htaddSystemParamValue.Add("ThirdUpdateDate", System.DateTime.Now);
            htaddSystemPostBusiness.Add("ThirdUpdateDate", System.DateTime.Now);
            if (string.IsNullOrEmpty(_GroupsTypeID))
            {
                //族群编号
                response.NWRespCode = "-100";
                response.NWErrMsg = "族群编号不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            else
            {
                // The family must already exist as a SystemGroupsType row with this EHRID. Its
                // GroupsTypeID column, not the incoming code, goes into the post row.
                dt2 = new SystemGroupsType().selectParamAll(" and EHRID ='" + _GroupsTypeID.Replace("'", "''") + "' ");
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    htaddSystemPostBusiness.Add("GroupsTypeID", PublicFuction.CNullToStr(dt2.Rows[0]["GroupsTypeID"]));
                }
                else
                {
                    response.NWRespCode = "-100";
                    response.NWErrMsg = "族群编号不存在系统中，请先同步对应族群信息！";

                    InsertEHRLog(response.NWErrMsg);

                    return response;
                }
            }
            if (string.IsNullOrEmpty(_PostName))
            {
                //岗位名称
                response.NWRespCode = "-100";
                response.NWErrMsg = "岗位名称不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("ParamValueName", _PostName);
            htaddSystemPostBusiness.Add("PostName", _PostName);
            if (string.IsNullOrEmpty(post.Status.ToString()))
            {
                //状态 
                response.NWRespCode = "-100";
                response.NWErrMsg = "岗位状态不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("Status", post.Status);
            // Status 1 gives State 0 and any other value gives State 1; the param row stores
            // Status unchanged.
            int state = post.Status == 1 ? 0 : 1;
            htaddSystemPostBusiness.Add("State", state);

            if (string.IsNullOrEmpty(post.PostLevel))
            {
                //岗级 
                response.NWRespCode = "-100";
                response.NWErrMsg = "岗级信息不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            else
            {
                // Post level is matched by ParamValueName under type 1040051166, so the incoming
                // value is a name, not a code. The first match's ParamValue becomes PostLevelID.
                dt3 = new SystemParamValue().selectParamAll(" and ParamTypeID='1040051166' and ParamValueName ='" + post.PostLevel.Replace("'", "''") + "' ");
                if (dt3 != null && dt3.Rows.Count > 0)
                {
                    htaddSystemPostBusiness.Add("PostLevelID", PublicFuction.CNullToStr(dt3.Rows[0]["ParamValue"]));
                }
                else
                {
                    response.NWRespCode = "-100";
                    response.NWErrMsg = "岗级信息不存在系统中，请确认信息后重新同步！";

                    InsertEHRLog(response.NWErrMsg);

                    return response;
                }
            }
            if (string.IsNullOrEmpty(post.PostType))
            {
                //岗位类别
                response.NWRespCode = "-100";
                response.NWErrMsg = "岗位类别信息不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            else
            {
                // Post type is matched the same way under type 1040051165, reusing dt3, and yields
                // TypeID.
                dt3 = new SystemParamValue().selectParamAll(" and ParamTypeID='1040051165' and ParamValueName ='" + post.PostType.Replace("'", "''") + "' ");
                if (dt3 != null && dt3.Rows.Count > 0)
                {
                    htaddSystemPostBusiness.Add("TypeID", PublicFuction.CNullToStr(dt3.Rows[0]["ParamValue"]));
                }
                else
                {
                    response.NWRespCode = "-100";
                    response.NWErrMsg = "岗位类别信息不存在系统中，请确认信息后重新同步！";

                    InsertEHRLog(response.NWErrMsg);
                    return response;
                }
            }
            if (post.Remark != null)
            {
                htaddSystemParamValue.Add("Remark", post.Remark);
                htaddSystemPostBusiness.Add("Remark", post.Remark);
            }
            if (!string.IsNullOrEmpty(_PostID) && !string.IsNullOrEmpty(_PostName))
            {
                // Both the param row and the post row are looked up by the post code before either
                // is written.
                dt = new SystemParamValue().selectParamAll(" and ParamTypeID='30' and EHRID ='" + _PostID.Replace("'", "''") + "'");
                dt4 = new SystemPostBusiness().selectParamAll(" and EHRID ='" + _PostID.Replace("'", "''") + "' ");
                if (dt.Rows.Count > 0)
                {
                    long _organizationID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    new SystemParamValue().update(htaddSystemParamValue, _organizationID);
                    if (dt4.Rows.Count > 0)
                    {
                        long _organizationID4 = PublicFuction.CNullToInt(dt4.Rows[0]["ID"]);
                        new SystemPostBusiness().update(htaddSystemPostBusiness, _organizationID4);
                    }
                    else
                    {
                        // When the param row exists but the post row does not, the post row gets a
                        // fresh number one past the maximum under type 30, not the matched row's
                        // ParamValue. With ParamValue 4 and a maximum of 20, PostID becomes "21",
                        // while Business.Getbusiness reads the param row's ParamValue.
                        long maxCode = new SystemParamValue().getMaxBusinessId("30") + 1;
                        htaddSystemPostBusiness.Add("PostID", maxCode.ToString());
                        htaddSystemPostBusiness.Add("OrderID", maxCode);
                        new SystemPostBusiness().add(htaddSystemPostBusiness);
                    }
                }
                else
                {
                    // For a new param row, the next number after the maximum under type 30 is
                    // used, e.g. 20 gives 21. It fills ParamValue, ParamValueID and OrderId, and
                    // also the post row's PostID and OrderID when that row is added too.
                    long maxCode = new SystemParamValue().getMaxBusinessId("30") + 1;
                    htaddSystemParamValue.Add("ParamValue", maxCode);
                    htaddSystemParamValue.Add("ParamValueID", maxCode.ToString());
                    htaddSystemParamValue.Add("OrderId", maxCode.ToString());
                    htaddSystemParamValue.Add("ParamTypeID", "30");
                    new SystemParamValue().add(htaddSystemParamValue);
                    // An existing post row is updated with a map that has no PostID entry, unlike
                    // the add path below.
                    if (dt4.Rows.Count > 0)
                    {
                        long _organizationID4 = PublicFuction.CNullToInt(dt4.Rows[0]["ID"]);
                        new SystemPostBusiness().update(htaddSystemPostBusiness, _organizationID4);
                    }
                    else
                    {
                        htaddSystemPostBusiness.Add("PostID", maxCode.ToString());
                        htaddSystemPostBusiness.Add("OrderID", maxCode);
                        new SystemPostBusiness().add(htaddSystemPostBusiness);
                    }

                }
                response.NWErrMsg = "岗位信息同步成功！";
                response.NWRespCode = "1";

                InsertEHRLog(response.NWErrMsg);

            }
            // Replaces Record with a fresh empty list, so the response carries no records.
            response.Record = new List<object>();
            return response;
        }

        /// <summary>
        /// 添加日志信息
        /// summary对方传输数据
        /// </summary>
        /// <param name="summary"></param>
        public void InsertEHRLog(string summary)
        {
            // Shared logging helper; only the message varies.
            new JobSeeker().InsertEHRLog("", summary, "EHRID");
        }
    }
}
