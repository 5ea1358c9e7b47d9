/*
 * Holds one asset compensation bill as a plain data object. Every member is a private field paired
 * with a public get/set property that reads or writes it directly, with no validation, defaulting
 * logic or side effects. Unset values keep the language defaults: numbers and IDs start at 0,
 * strings at null and dates at DateTime.MinValue. The bill records the applicant, the person held
 * responsible, each approver by name and account, the approval status and the create, update,
 * submit and close audit fields. Nothing in the class enforces the status sequence or keeps
 * related fields consistent, so a caller may set any combination.
 */
using System;

namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    ///资产损失单
    /// </summary>
    public class AssetCompensationBillE
    {
        /// <summary>
        /// Record key, 0 until assigned because long defaults to 0, so this class alone cannot tell
        /// an unsaved bill from key 0.
        /// </summary>
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _billno;
        /// <summary>
        /// 赔偿单编码
        /// </summary>
        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }

        private string _title;
        /// <summary>
        /// 主题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _companyid;
        /// <summary>
        /// 公司
        /// </summary>
        public string CompanyId
        {
            get { return _companyid; }
            set { _companyid = value; }
        }

        private string _houseid;
        /// <summary>
        /// 住户
        /// </summary>
        public string HouseId
        {
            get { return _houseid; }
            set { _houseid = value; }
        }

        /// <summary>
        /// A long, unlike the string CompanyId and HouseId, so an unset value reads 0 rather than
        /// null.
        /// </summary>
        private long _storehouseid;
        public long StoreHouseId
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }

        private long _applyuserid;
        /// <summary>
        /// 申请人
        /// </summary>
        public long ApplyUserID
        {
            get { return _applyuserid; }
            set { _applyuserid = value; }
        }

        private long _applydeptid;
        /// <summary>
        /// 申请人所在部门ID
        /// </summary>
        public long ApplyDeptID
        {
            get { return _applydeptid; }
            set { _applydeptid = value; }
        }

        /// <summary>
        /// Yes/no flag kept as an int rather than a bool; the setter takes any int, so the 0/1
        /// reading depends on callers, and a new bill reads 0.
        /// </summary>
        private int _iscontainfixedasset;
        /// <summary>
        /// 是否包含固定资产
        /// </summary>
        public int IsContainFixedAsset
        {
            get { return _iscontainfixedasset; }
            set { _iscontainfixedasset = value; }
        }

        /// <summary>
        /// Handled like IsContainFixedAsset: a plain int with no range check and a default of 0.
        /// </summary>
        private int _iscontainfinanceaccountasset;
        /// <summary>
        /// 是否包含财务账面资产
        /// </summary>
        public int IsContainFinanceAccountAsset
        {
            get { return _iscontainfinanceaccountasset; }
            set { _iscontainfinanceaccountasset = value; }
        }

        /// <summary>
        /// Raw int code; the class defines no meaning or range for it.
        /// </summary>
        private int _invoicetype;
        /// <summary>
        /// 票证类型
        /// </summary>
        public int InvoiceType
        {
            get { return _invoicetype; }
            set { _invoicetype = value; }
        }

        /// <summary>
        /// Kept apart from ApplyUserID, so the applicant and the person held liable can be
        /// different users.
        /// </summary>
        private long _compensatoruserid;
        /// <summary>
        /// 责任人ID
        /// </summary>
        public long CompensatorUserID
        {
            get { return _compensatoruserid; }
            set { _compensatoruserid = value; }
        }

        /// <summary>
        /// Int flag with a default of 0, set independently of CompensatorUserID; nothing here ties
        /// the two together.
        /// </summary>
        private int _hasemsaccount;
        /// <summary>
        /// 责任人是否在EMS系统中存在
        /// </summary>
        public int HasEMSAccount
        {
            get { return _hasemsaccount; }
            set { _hasemsaccount = value; }
        }

        private long _compensatordeptid;
        /// <summary>
        /// 责任人部门ID
        /// </summary>
        public long CompensatorDeptID
        {
            get { return _compensatordeptid; }
            set { _compensatordeptid = value; }
        }

        /// <summary>
        /// Each approver role from here on is stored as a separate name string and account string,
        /// and the class does not keep a pair in step, so changing one leaves the other as it was.
        /// </summary>
        private string _compensatordeptmanagername;
        /// <summary>
        /// 责任人部门经理姓名
        /// </summary>
        public string CompensatorDeptManagerName
        {
            get { return _compensatordeptmanagername; }
            set { _compensatordeptmanagername = value; }
        }

        private string _compensatordeptmanageraccount;
        /// <summary>
        /// 责任人部门经理账户
        /// </summary>
        public string CompensatorDeptManagerAccount
        {
            get { return _compensatordeptmanageraccount; }
            set { _compensatordeptmanageraccount = value; }
        }

        /// <summary>
        /// Raw int code with no values defined or checked in this class.
        /// </summary>
        private int _compensationway;
        /// <summary>
        /// 赔偿方式
        /// </summary>
        public int CompensationWay
        {
            get { return _compensationway; }
            set { _compensationway = value; }
        }

        private string _salaryspecialistname;
        /// <summary>
        /// 薪酬岗姓名
        /// </summary>
        public string SalarySpecialistName
        {
            get { return _salaryspecialistname; }
            set { _salaryspecialistname = value; }
        }

        private string _salaryspecialistaccount;
        /// <summary>
        /// 薪酬岗账户
        /// </summary>
        public string SalarySpecialistAccount
        {
            get { return _salaryspecialistaccount; }
            set { _salaryspecialistaccount = value; }
        }

        private string _financedeptassetacctname;
        /// <summary>
        /// 资产财务会计姓名
        /// </summary>
        public string FinanceDeptAssetACCTName
        {
            get { return _financedeptassetacctname; }
            set { _financedeptassetacctname = value; }
        }

        private string _financedeptassetacctaccount;
        /// <summary>
        /// 资产财务会计账户
        /// </summary>
        public string FinanceDeptAssetACCTAccount
        {
            get { return _financedeptassetacctaccount; }
            set { _financedeptassetacctaccount = value; }
        }

        /// <summary>
        /// Raw int code; no values are defined or checked here.
        /// </summary>
        private int _housetype;
        /// <summary>
        /// 区域类型
        /// </summary>
        public int HouseType
        {
            get { return _housetype; }
            set { _housetype = value; }
        }

        private string _servicecentermanagername;
        /// <summary>
        /// 区域服务中心经理姓名
        /// </summary>
        public string ServiceCenterManagerName
        {
            get { return _servicecentermanagername; }
            set { _servicecentermanagername = value; }
        }

        private string _servicecentermanageraccount;
        /// <summary>
        /// 区域服务中心经理账户
        /// </summary>
        public string ServiceCenterManagerAccount
        {
            get { return _servicecentermanageraccount; }
            set { _servicecentermanageraccount = value; }
        }

        private string _areamaintainername;
        /// <summary>
        /// 区域物业主管姓名
        /// </summary>
        public string AreaMaintainerName
        {
            get { return _areamaintainername; }
            set { _areamaintainername = value; }
        }

        private string _areamaintaineraccount;
        /// <summary>
        /// 区域物业主管账户
        /// </summary>
        public string AreaMaintainerAccount
        {
            get { return _areamaintaineraccount; }
            set { _areamaintaineraccount = value; }
        }

        private string _arealeadername;
        /// <summary>
        /// 区域负责人姓名
        /// </summary>
        public string AreaLeaderName
        {
            get { return _arealeadername; }
            set { _arealeadername = value; }
        }

        private string _arealeaderaccount;
        /// <summary>
        /// 区域负责人账户
        /// </summary>
        public string AreaLeaderAccount
        {
            get { return _arealeaderaccount; }
            set { _arealeaderaccount = value; }
        }

        private string _groupleadername;
        /// <summary>
        /// 物业集团负责人姓名
        /// </summary>
        public string GroupLeaderName
        {
            get { return _groupleadername; }
            set { _groupleadername = value; }
        }

        private string _groupleaderaccount;
        /// <summary>
        /// 物业集团负责人账户
        /// </summary>
        public string GroupLeaderAccount
        {
            get { return _groupleaderaccount; }
            set { _groupleaderaccount = value; }
        }

        /// <summary>
        /// A new bill reads 0, which is none of the listed states 1 to 6, until a caller sets it;
        /// the setter accepts any int and does not check that a change follows the listed order.
        /// </summary>
        private int _checkstatus;
        /// <summary>
        /// 审批状态
        ///1-待确认
        ///2-待批准
        ///3-待赔偿方式
        ///4-待赔偿
        ///5-待责任人签字
        ///6-已完成
        /// </summary>
        public int CheckStatus
        {
            get { return _checkstatus; }
            set { _checkstatus = value; }
        }

        /// <summary>
        /// Long key of the approval task, 0 when not yet set.
        /// </summary>
        private long _erpprocesstaskid;
        /// <summary>
        /// 审批编号
        /// </summary>
        public long ErpProcessTaskID
        {
            get { return _erpprocesstaskid; }
            set { _erpprocesstaskid = value; }
        }

        /// <summary>
        /// Linked file key, 0 until set.
        /// </summary>
        private long _fileid;
        public long FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }

        private long _createuserid;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }

        /// <summary>
        /// DateTime is a value type, so an unset creation time reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime _createdate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }

        private long _updateuserid;
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }

        private DateTime _updatedate;
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }

        /// <summary>
        /// Like the other dates, it reads MinValue until a caller records a submission.
        /// </summary>
        private DateTime _submitdate;
        /// <summary>
        /// 提交时间
        /// </summary>
        public DateTime SubmitDate
        {
            get { return _submitdate; }
            set { _submitdate = value; }
        }

        private long _checkuserid;
        /// <summary>
        /// 结单人
        /// </summary>
        public long CheckUserID
        {
            get { return _checkuserid; }
            set { _checkuserid = value; }
        }

        /// <summary>
        /// Reads MinValue until a caller records the closing, just as CheckUserID stays 0 until
        /// then.
        /// </summary>
        private DateTime _checkdate;
        /// <summary>
        /// 结单时间
        /// </summary>
        public DateTime CheckDate
        {
            get { return _checkdate; }
            set { _checkdate = value; }
        }

        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// Deletion marker stored as an int with a default of 0; the class only stores it and does
        /// not hide or filter anything.
        /// </summary>
        private int _isdel;
        public int ISDel
        {
            get { return _isdel; }
            set { _isdel = value; }
        }

        /// <summary>
        /// The class only carries this value, and any locking depends on the code that reads and
        /// compares it.
        /// </summary>
        private int _keylock;
        /// <summary>
        /// 用于并发操作锁定记录
        /// </summary>
        public int KeyLock
        {
            get { return _keylock; }
            set { _keylock = value; }
        }

    }
}
