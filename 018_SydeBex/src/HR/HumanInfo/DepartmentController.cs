/*
 * Reads and sets the staffing quota of one department. GetDepartmentStaff turns the hashtable from
 * SystemUsers.GetDeptFixed into a single string-keyed record. SetDepartmentStaff first checks that
 * the department exists with SystemDepartment.Query. When a system parameter is switched on, it
 * also requires the department's LevelID to be 3. It then passes the new count to
 * SaveFixedPersons. Success is code "1000" and failure is "-1000", with a Chinese message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;

namespace SydeBex.HR.HumanInfo
{
    /// <summary>
    /// 获取部门编制信息，保存部门编制信息。
    /// </summary> 
    public class DepartmentController
    {
        /// <summary>
        /// 获取部门编制信息
        /// </summary>
        /// <param name="DepartmentStaffE"></param>
        /// <returns></returns>
        public ResponseData GetDepartmentStaff(Entity.HR.HumanInfo.DepartmentStaff DepartmentStaffE)
        {
            string DepartmentID = DepartmentStaffE.DepartmentID.ToString();
            if (string.IsNullOrEmpty(DepartmentID)) return new ResponseData { NWRespCode = "-1000", NWErrMsg = "获取部门编制信息失败，部门ID为空" };
            // An empty or null hashtable is reported as a department that does not exist.
            Hashtable ht = new SystemUsers().GetDeptFixed(DepartmentID);
            if (ht != null && ht.Count > 0)
            {
                // The response always carries exactly one record, so both counts are fixed at 1.
                ResponseData response = new ResponseData { NWRespCode = "1000", RecordCount = 1, TotalRecordCount = 1, Record = new List<object>() };
                Dictionary<string, string> dt = new Dictionary<string, string>();
                // The four values are copied as strings, so callers get a flat dictionary rather
                // than the raw hashtable.
                dt.Add("DepartmentID", ht["DepartmentID"].ToString());
                dt.Add("FixedPersons", ht["FixedPersons"].ToString());
                dt.Add("CntPersons", ht["CntPersons"].ToString());
                dt.Add("WaitingJoinNum", ht["WaitingJoinNum"].ToString());
                response.Record.Add(dt);
                return response;
            }
            else return new ResponseData { NWRespCode = "-1000", NWErrMsg = "获取部门编制信息失败，部门不存在！" };
        }

        /// <summary>
        /// 设置部门编制
        /// </summary>
        /// <param name="DepartmentStaffE"></param>
        /// <returns></returns>
        public ResponseData SetDepartmentStaff(Entity.HR.HumanInfo.DepartmentStaff DepartmentStaffE)
        {
            ResponseData dataResult = new ResponseData();
            string DepartmentID = DepartmentStaffE.DepartmentID.ToString();
            long SetPersons = PublicFuction.CNullToInt64(DepartmentStaffE.StaffCount);

            if (string.IsNullOrEmpty(DepartmentID)) return new ResponseData { NWRespCode = "-1000", NWErrMsg = "获取部门编制信息失败，部门ID为空" };
            // The ID is converted to Int64 before it is concatenated into the filter text, so a
            // value like "12" yields " And A.DepartmentID = 12 ".
            System.Data.DataTable dt = new SystemDepartment().Query(" And A.DepartmentID = " + PublicFuction.CStrToInt64(DepartmentID) + " ");
            if (dt.Rows.Count > 0)
            {
                // The level check runs only when this parameter reads "1"; any other value lets
                // departments at every level take a quota.
                if (new SystemParamValue().getParamValue("1040051406", "6").Equals("1"))
                {
                    //是否要求必须是末级部门才可以设置编制 
                    if (!dt.Rows[0]["LevelID"].ToString().Equals("3")) return new ResponseData { NWRespCode = "-1000", NWErrMsg = "非三级部门，不能设置编制！" };
                }

                // The keys are the parameter names SaveFixedPersons receives: the ID as a string
                // and the count as the Int64 converted above.
                Hashtable ht = new Hashtable();
                ht.Add("@DepartmentID", DepartmentID);
                ht.Add("@SetPersons", SetPersons);
                new SystemDepartment().SaveFixedPersons(ht);
                return new ResponseData { NWRespCode = "1000", NWErrMsg = "部门编制设置成功！" };
            }
            else return new ResponseData { NWRespCode = "-1000", NWErrMsg = "部门编制设置失败，部门不存在！" };

        }
    }
}
