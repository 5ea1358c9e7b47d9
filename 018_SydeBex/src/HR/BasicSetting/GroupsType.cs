/*
 * Syncs a job family from the external HR feed into two records: a SystemParamValue row under
 * param type 1040051160 and a SystemGroupsType row, both keyed by the incoming family code stored
 * as EHRID. GetGroupType validates required fields in order, then updates or inserts each record
 * independently, so either one can exist beforehand without the other. Post.GetPost resolves a
 * post's family through the SystemGroupsType row's GroupsTypeID, so families must be synced before
 * posts. Each outcome is logged via InsertEHRLog.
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
   public class GroupsType
    {
        /// <summary>
        /// 获取族群信息（族群同步岗位信息时需要）
        /// GroupsTypeID编号
        /// GroupsTypeName必填
        /// Status 是是否启用（0、不启用 1、启用）
        /// </summary>
        /// <param name="GroupType"></param>
        /// <returns></returns>
        public ResponseData GetGroupType(GroupsTypeE GroupType)
        {
            ResponseData response = new ResponseData();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dt3 = new DataTable();
            DataTable dt4 = new DataTable();
            string _GroupsTypeID = GroupType.GroupsTypeID;
            string _GroupsTypeName = GroupType.GroupsTypeName;
            response.Record = new List<object>();
            Hashtable htaddSystemParamValue = new Hashtable();
            // The first map feeds the param row and the second feeds the family row. The family
            // row takes the name as GroupsTypeName and a mapped State in place of Status.
            Hashtable htaddGroupsType = new Hashtable();
            // Checks stop at the first missing field, returning "-100" with the message logged.
            if (string.IsNullOrEmpty(GroupType.EHRID))
            {
                //族群唯一ID必传
                response.NWRespCode = "-100";
                response.NWErrMsg = "族群唯一ID不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            if (string.IsNullOrEmpty(_GroupsTypeID))
            {
                //族群编号
                response.NWRespCode = "-100";
                response.NWErrMsg = "族群编号不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            // The family code, not GroupType.EHRID, is stored under EHRID and used in both lookups
            // below.
            htaddSystemParamValue.Add("EHRID", _GroupsTypeID);
            htaddGroupsType.Add("EHRID", _GroupsTypeID);
            htaddSystemParamValue.Add("ThirdUpdateDate", System.DateTime.Now);
            htaddGroupsType.Add("ThirdUpdateDate", System.DateTime.Now);
            if (string.IsNullOrEmpty(_GroupsTypeName))
            {
                //族群名称
                response.NWRespCode = "-100";
                response.NWErrMsg = "族群名称不能为空";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("ParamValueName", _GroupsTypeName);
            htaddGroupsType.Add("GroupsTypeName", _GroupsTypeName);
            if (string.IsNullOrEmpty(GroupType.Status.ToString()))
            {
                //状态 
                response.NWRespCode = "-100";
                response.NWErrMsg = "族群状态不能为空！";

                InsertEHRLog(response.NWErrMsg);

                return response;
            }
            htaddSystemParamValue.Add("Status", GroupType.Status);
            // Status 1 becomes State 0, and any other value, e.g. 0, becomes State 1. The param
            // row keeps the original Status.
            int state = GroupType.Status == 1 ? 0 : 1;
            htaddGroupsType.Add("State", state);
            if (GroupType.Remark != null)
            {
                htaddSystemParamValue.Add("Remark", GroupType.Remark);
                htaddGroupsType.Add("Remark", GroupType.Remark);
            }
            if (!string.IsNullOrEmpty(_GroupsTypeID) && !string.IsNullOrEmpty(_GroupsTypeName))
            {
                // Both tables are queried by the same code before either is written, so the branch
                // chosen below depends on the state before this call.
                dt = new SystemParamValue().selectParamAll(" and ParamTypeID='1040051160' and EHRID ='" + _GroupsTypeID.Replace("'", "''") + "'");
                dt4 = new SystemGroupsType().selectParamAll(" and EHRID ='" + _GroupsTypeID.Replace("'", "''") + "' ");
                if (dt.Rows.Count > 0)
                {
                    long _organizationID = PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
                    new SystemParamValue().update(htaddSystemParamValue, _organizationID);
                    if (dt4.Rows.Count > 0)
                    {
                        long GroupsTypeID = PublicFuction.CNullToInt(dt4.Rows[0]["ID"]);
                        new SystemGroupsType().update(htaddGroupsType, GroupsTypeID);
                    }
                    else
                    {
                        // When the param row exists but the family row does not, the family row
                        // gets a fresh number one past the current maximum under type 1040051160,
                        // not the ParamValue of the matched param row. With ParamValue 5 and a
                        // maximum of 12, GroupsTypeID becomes "13".
                        long maxCode = new SystemParamValue().getMaxBusinessId("1040051160") + 1;
                        htaddGroupsType.Add("GroupsTypeID", maxCode.ToString());
                        htaddGroupsType.Add("OrderID", maxCode);
                        new SystemGroupsType().add(htaddGroupsType);
                    }
                   
                }
                else
                {
                    // A new param row and, if it is missing, a new family row share one number. A
                    // maximum of 12 gives 13 for ParamValue, ParamValueID, OrderId, GroupsTypeID
                    // and OrderID.
                    long maxCode = new SystemParamValue().getMaxBusinessId("1040051160") + 1;
                    htaddSystemParamValue.Add("ParamValue", maxCode);
                    htaddSystemParamValue.Add("ParamValueID", maxCode.ToString());
                    htaddSystemParamValue.Add("ParamTypeID", "1040051160");
                    htaddSystemParamValue.Add("OrderId", maxCode.ToString());

                    new SystemParamValue().add(htaddSystemParamValue);
                    // An existing family row is updated with a map that has no GroupsTypeID entry,
                    // unlike the add path below.
                    if (dt4.Rows.Count > 0)
                    {
                        long GroupsTypeID = PublicFuction.CNullToInt(dt4.Rows[0]["ID"]);
                        new SystemGroupsType().update(htaddGroupsType, GroupsTypeID);
                    }
                    else
                    {
                        htaddGroupsType.Add("GroupsTypeID", maxCode.ToString());
                        htaddGroupsType.Add("OrderID", maxCode);
                        new SystemGroupsType().add(htaddGroupsType);
                    }
                }
                response.NWErrMsg = "族群信息同步成功！";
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
            // Shared logging helper; only the message changes between calls.
            new JobSeeker().InsertEHRLog("", summary, "EHRID");
        }
    }
}
