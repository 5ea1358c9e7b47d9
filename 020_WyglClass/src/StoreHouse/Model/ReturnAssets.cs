/*
 * Carries the header fields that AssetsReturn.Save binds as parameters. Save turns a null Remark,
 * DepartmentID or FromAssertsApplyUseID into an empty string before inserting.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 资产归还单(SH_AssetsReturn)的表头：经办、说明、归还人及部门、日期、附件和来源领用申请
    /// </summary>
    public class ReturnAssets
    {
        public int AdminID { get; set; }
        public string Remark { get; set; }
        public int StartUserID { get; set; }
        public string DepartmentID { get; set; }
        public DateTime StartDate { get; set; }
        public int FileID { get; set; }
        public string FromAssertsApplyUseID { get; set; }
    }
}
