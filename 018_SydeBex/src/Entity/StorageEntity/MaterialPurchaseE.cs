/*
 * Holds the state of one purchase record: title, number, remarks, a budget total, file references,
 * notification switches, and for each of a series of named roles an account, a user name and often
 * an int switch. Every property is an expression-bodied get and set over its own field, so the
 * class applies no rule linking them. It does not check that a role whose switch is set has an
 * account, or that CheckResult and PurchaseResult hold particular values. CreateDate and FileID
 * are strings here, unlike the DateTime and long types in MaterialE, so conversions belong to
 * whoever fills the object. A few members have non-English identifiers and must be referenced
 * exactly as spelled.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialPurchaseE
    {
        /// <summary>
        /// The only decimal in the class. Nothing here adds up
        /// MaterialPurchaseDetailE.BudgetBalance values, so with details of 100 and 250 this reads
        /// 350 only if the caller assigns 350.
        /// </summary>
        private decimal _budgetbalanceall;
        /// <summary>
        /// Each role is stored as an Account string and a UserName string, such as ChairmanAccount
        /// and ChairmanUserName. The two are never checked against each other, so changing a role
        /// means updating both.
        /// </summary>
        private string _chairmanaccount;
        private string _chairmanusername;
        /// <summary>
        /// CheckResult and PurchaseResult are ints with no allowed range. Each is paired with a
        /// free-text remark field that is stored independently.
        /// </summary>
        private int _checkresult;
        private string _checkresultremark;
        private string _costexpensed;
        /// <summary>
        /// A string, not DateTime, so its format is whatever the caller writes and no date check
        /// happens here.
        /// </summary>
        private string _createdate;
        private string _directoraccount;
        private string _directorusername;
        private string _draftaccount;
        /// <summary>
        /// DraftUserID is an int while DraftAccount and DraftPerson are strings. The three are set
        /// independently and can disagree.
        /// </summary>
        private int _draftuserid;
        private string _draftperson;
        /// <summary>
        /// EMailWake, IMWake and SMSWake are ints rather than bools, so any integer is stored as
        /// given and 0 is the default.
        /// </summary>
        private int _emailwake;
        private string _filefullname;
        /// <summary>
        /// A string here, unlike the long FileID of MaterialE and MaterialP. Moving an ID between
        /// them needs a conversion, and non-numeric text would not parse as a long.
        /// </summary>
        private string _fileid;
        private string _filesubject;
        /// <summary>
        /// ID and TaskID are ints, the same type as the TaskID in MaterialPurchaseDetailE.
        /// </summary>
        private int _id;
        private int _imwake;
        /// <summary>
        /// The Is switches are ints defaulting to 0: IsChairman, IsFinancialManager,
        /// IsGeneralOffice, IsPurchaseDept, IsBranchLeaders, IsPurchase and IsProfessionalDept.
        /// None of them is checked against its matching account or user name.
        /// </summary>
        private int _ischairman;
        private int _isfinancialmanager;
        private int _isgeneraloffice;
        /// <summary>
        /// Declared among the Is switches but paired by name with PurchaseDeptManagerAccount near
        /// the end of the field list; field order has no effect on behaviour.
        /// </summary>
        private string _purchasedeptmanagerusername;
        private int _ispurchasedept;
        private string _remark;
        private int _smswake;
        private int _taskid;
        /// <summary>
        /// Title, Remark and Number are free text with no length or format rule here.
        /// </summary>
        private string _title;
        /// <summary>
        /// Declared here, though its property is the last member of the class; the two are linked
        /// only through that accessor.
        /// </summary>
        private string _总部分管领导帐号;
        private string _applyaccount;
        private string _applyusername;
        private string _branchleadersaccount;
        private string _branchleadersusername;
        /// <summary>
        /// CheckAccount and CheckUserName are separate strings, so one can be set without the
        /// other.
        /// </summary>
        private string _checkaccount;
        private string _department;
        private string _departmentfullname;
        private string _deptmanageaccount;
        private string _deptmanageusername;
        private string _financialmanageraccount;
        private string _financialmanagerusername;
        private string _generalofficeaccount;
        private string _generalofficeusername;
        private int _isbranchleaders;
        private int _ispurchase;
        private int _isprofessionaldept;
        private string _purchasedeptaccount;
        private string _purchasedeptusername;
        private string _checkusername;
        /// <summary>
        /// Another account and name pair stored as independent strings, with no parsing or
        /// splitting done here.
        /// </summary>
        private string _copyunpassaccount;
        private string _copyunpassusername;
        private string _professionaldeptaccount;
        private string _professionaldeptusername;
        private string _purchaseaccount;
        private string _purchaseusername;
        /// <summary>
        /// A string, while 是否总部分管领导审批 below is an int, so the two are read and written with
        /// different types.
        /// </summary>
        private string _是否区域总部中心总监副总监审核;
        private string _purchaseresultremark;
        /// <summary>
        /// A string, so leading zeros or letters are kept; it is a separate value from the int ID.
        /// </summary>
        private string _number;
        private int _purchaseresult;
        /// <summary>
        /// 专业部门审核_account and 专业部门审核_person back properties whose names end in Account and Person
        /// with capitals, so mapping by exact name must use the property spelling.
        /// </summary>
        private string _专业部门审核_account;
        private string _专业部门审核_person;
        /// <summary>
        /// An int field defaulting to 0, with no range check.
        /// </summary>
        private int _是否总部分管领导审批;
        private string _purchasedeptmanageraccount;
        /// <summary>
        /// Paired with 总部分管领导帐号, which is declared near the top; each is set on its own.
        /// </summary>
        private string _总部分管领导;

        public decimal BudgetBalanceAll
        {
            get => this._budgetbalanceall;
            set => this._budgetbalanceall = value;
        }

        public string ChairmanAccount
        {
            get => this._chairmanaccount;
            set => this._chairmanaccount = value;
        }

        public string ChairmanUserName
        {
            get => this._chairmanusername;
            set => this._chairmanusername = value;
        }

        public int CheckResult
        {
            get => this._checkresult;
            set => this._checkresult = value;
        }

        public string CheckResultRemark
        {
            get => this._checkresultremark;
            set => this._checkresultremark = value;
        }

        public string CostExpensed
        {
            get => this._costexpensed;
            set => this._costexpensed = value;
        }

        public string CreateDate
        {
            get => this._createdate;
            set => this._createdate = value;
        }

        public string DirectorAccount
        {
            get => this._directoraccount;
            set => this._directoraccount = value;
        }

        public string DirectorUserName
        {
            get => this._directorusername;
            set => this._directorusername = value;
        }

        public string DraftAccount
        {
            get => this._draftaccount;
            set => this._draftaccount = value;
        }

        public int DraftUserID
        {
            get => this._draftuserid;
            set => this._draftuserid = value;
        }

        public string DraftPerson
        {
            get => this._draftperson;
            set => this._draftperson = value;
        }

        public int EMailWake
        {
            get => this._emailwake;
            set => this._emailwake = value;
        }

        public string FileFullName
        {
            get => this._filefullname;
            set => this._filefullname = value;
        }

        public string FileID
        {
            get => this._fileid;
            set => this._fileid = value;
        }

        public string FileSubject
        {
            get => this._filesubject;
            set => this._filesubject = value;
        }

        public int ID
        {
            get => this._id;
            set => this._id = value;
        }

        public int IMWake
        {
            get => this._imwake;
            set => this._imwake = value;
        }

        public int IsChairman
        {
            get => this._ischairman;
            set => this._ischairman = value;
        }

        public int IsFinancialManager
        {
            get => this._isfinancialmanager;
            set => this._isfinancialmanager = value;
        }

        public int IsGeneralOffice
        {
            get => this._isgeneraloffice;
            set => this._isgeneraloffice = value;
        }

        public string PurchaseDeptManagerUserName
        {
            get => this._purchasedeptmanagerusername;
            set => this._purchasedeptmanagerusername = value;
        }

        public int IsPurchaseDept
        {
            get => this._ispurchasedept;
            set => this._ispurchasedept = value;
        }

        public string PurchaseResultRemark
        {
            get => this._purchaseresultremark;
            set => this._purchaseresultremark = value;
        }

        public int SMSWake
        {
            get => this._smswake;
            set => this._smswake = value;
        }

        public int TaskID
        {
            get => this._taskid;
            set => this._taskid = value;
        }

        public string Title
        {
            get => this._title;
            set => this._title = value;
        }

        public string ApplyAccount
        {
            get => this._applyaccount;
            set => this._applyaccount = value;
        }

        public string ApplyUserName
        {
            get => this._applyusername;
            set => this._applyusername = value;
        }

        public string BranchLeadersAccount
        {
            get => this._branchleadersaccount;
            set => this._branchleadersaccount = value;
        }

        public string BranchLeadersUserName
        {
            get => this._branchleadersusername;
            set => this._branchleadersusername = value;
        }

        public string CheckAccount
        {
            get => this._checkaccount;
            set => this._checkaccount = value;
        }

        public string Department
        {
            get => this._department;
            set => this._department = value;
        }

        public string DepartmentFullName
        {
            get => this._departmentfullname;
            set => this._departmentfullname = value;
        }

        public string DeptManageAccount
        {
            get => this._deptmanageaccount;
            set => this._deptmanageaccount = value;
        }

        public string DeptManageUserName
        {
            get => this._deptmanageusername;
            set => this._deptmanageusername = value;
        }

        public string FinancialManagerAccount
        {
            get => this._financialmanageraccount;
            set => this._financialmanageraccount = value;
        }

        public string FinancialManagerUserName
        {
            get => this._financialmanagerusername;
            set => this._financialmanagerusername = value;
        }

        public string GeneralOfficeAccount
        {
            get => this._generalofficeaccount;
            set => this._generalofficeaccount = value;
        }

        public string GeneralOfficeUserName
        {
            get => this._generalofficeusername;
            set => this._generalofficeusername = value;
        }

        public int IsBranchLeaders
        {
            get => this._isbranchleaders;
            set => this._isbranchleaders = value;
        }

        public int IsPurchase
        {
            get => this._ispurchase;
            set => this._ispurchase = value;
        }

        public int IsProfessionalDept
        {
            get => this._isprofessionaldept;
            set => this._isprofessionaldept = value;
        }

        public string PurchaseDeptAccount
        {
            get => this._purchasedeptaccount;
            set => this._purchasedeptaccount = value;
        }

        public string PurchaseDeptUserName
        {
            get => this._purchasedeptusername;
            set => this._purchasedeptusername = value;
        }

        public string CheckUserName
        {
            get => this._checkusername;
            set => this._checkusername = value;
        }

        public string CopyUnPassAccount
        {
            get => this._copyunpassaccount;
            set => this._copyunpassaccount = value;
        }

        public string CopyUnPassUserName
        {
            get => this._copyunpassusername;
            set => this._copyunpassusername = value;
        }

        public string ProfessionalDeptAccount
        {
            get => this._professionaldeptaccount;
            set => this._professionaldeptaccount = value;
        }

        public string ProfessionalDeptUserName
        {
            get => this._professionaldeptusername;
            set => this._professionaldeptusername = value;
        }

        public string PurchaseAccount
        {
            get => this._purchaseaccount;
            set => this._purchaseaccount = value;
        }

        public string PurchaseUserName
        {
            get => this._purchaseusername;
            set => this._purchaseusername = value;
        }

        public string 是否区域总部中心总监副总监审核
        {
            get => this._是否区域总部中心总监副总监审核;
            set => this._是否区域总部中心总监副总监审核 = value;
        }

        public int PurchaseResult
        {
            get => this._purchaseresult;
            set => this._purchaseresult = value;
        }

        public string Remark
        {
            get => this._remark;
            set => this._remark = value;
        }

        public string Number
        {
            get => this._number;
            set => this._number = value;
        }

        public string 专业部门审核_Account
        {
            get => this._专业部门审核_account;
            set => this._专业部门审核_account = value;
        }

        public string 专业部门审核_Person
        {
            get => this._专业部门审核_person;
            set => this._专业部门审核_person = value;
        }

        public int 是否总部分管领导审批
        {
            get => this._是否总部分管领导审批;
            set => this._是否总部分管领导审批 = value;
        }

        public string PurchaseDeptManagerAccount
        {
            get => this._purchasedeptmanageraccount;
            set => this._purchasedeptmanageraccount = value;
        }

        public string 总部分管领导
        {
            get => this._总部分管领导;
            set => this._总部分管领导 = value;
        }

        public string 总部分管领导帐号
        {
            get => this._总部分管领导帐号;
            set => this._总部分管领导帐号 = value;
        }
    }
}
