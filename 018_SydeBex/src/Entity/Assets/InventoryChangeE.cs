/*
 * Describes one asset transfer record: the asset, the original department and user, the receiving
 * department and user, the custodian, the handler, the operation date and a summary. Every value,
 * including the date, is a string behind a plain property.
 */
using System;

namespace SydeBex.Entity.Assets
{
    public class InventoryChangeE
    {
        /// <summary>
        /// Only names are held, not IDs, so a record cannot be linked back to a department or user
        /// by key from this class alone.
        /// </summary>
        private String subjectName;
        private String orgDepartmentName;
        private String orgUserName;
        private String nowDepartmentName;
        private String nowUserName;
        /// <summary>
        /// The custodian is separate from the receiving user, so one transfer can name two
        /// different people.
        /// </summary>
        private String custodianName;
        private String dealUserName;
        /// <summary>
        /// The operation date is a string and keeps whatever format the source gives it; there is
        /// no DateTime parsing or ordering here.
        /// </summary>
        private String operationDate;
        private String remark;

        /// <summary>
        /// 资产名称
        /// </summary>
        public String SubjectName
        {
            get { return subjectName; }
            set { subjectName = value; }
        }
        /// <summary>
        /// 原使用科室
        /// </summary>
        public String OrgDepartmentName
        {
            get { return orgDepartmentName; }
            set { orgDepartmentName = value; }
        }
        /// <summary>
        /// 原使用人
        /// </summary>
        public String OrgUserName
        {
            get { return orgUserName; }
            set { orgUserName = value; }
        }
        /// <summary>
        /// 调入科室
        /// </summary>
        public String NowDepartmentName
        {
            get { return nowDepartmentName; }
            set { nowDepartmentName = value; }
        }
        /// <summary>
        /// 调入使用人
        /// </summary>
        public String NowUserName
        {
            get { return nowUserName; }
            set { nowUserName = value; }
        }
        /// <summary>
        /// 保管人
        /// </summary>
        public String CustodianName
        {
            get { return custodianName; }
            set { custodianName = value; }
        }
        /// <summary>
        /// 经办人
        /// </summary>
        public String DealUserName
        {
            get { return dealUserName; }
            set { dealUserName = value; }
        }
        /// <summary>
        /// 操作日期
        /// </summary>
        public String OperationDate
        {
            get { return operationDate; }
            set { operationDate = value; }
        }
        /// <summary>
        /// 摘要
        /// </summary>
        public String Remark
        {
            get { return remark; }
            set { remark = value; }
        }
    }
}
