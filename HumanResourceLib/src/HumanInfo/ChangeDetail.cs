using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>
    /// The personnel changes of the employees (HR_ChangeDetail): TypeID 1 join, 2 confirmation, 3 change, 4 leave,
    /// 5 join by transfer; the values before (Now*) and after (New*), the day it takes effect (ForceDate) and whether
    /// it was carried out on the employee (IsRun: it was when it took effect on or before the day it was written).
    /// </summary>
    public class ChangeDetail : BusinessBase
    {
        public ChangeDetail()
            : base("HR_ChangeDetail")
        {
        }

        private const string NamedSql = "select A.*, ND.DepartmentName NewDepartmentName, NP.ParamValueName NewPostName, NB.ParamValueName NewBusinessName, "
            + "NS.ParamValueName NewSalaryLevelName, NG.ParamValueName NewGradeLevelName, OP.ParamValueName NowPostName, OB.ParamValueName NowBusinessName, "
            + "OS.ParamValueName NowSalaryLevelName, OG.ParamValueName NowGradeLevelName from HR_ChangeDetail A with(nolock) "
            + "left join System_Department ND with(nolock) on convert(varchar(50), ND.DepartmentID) = A.NewDep "
            + "left join System_ParamValue NP with(nolock) on NP.ParamTypeID = '30' and NP.ParamValue = A.NewPost "
            + "left join System_ParamValue NB with(nolock) on NB.ParamTypeID = '10400501' and NB.ParamValue = A.NewBusiness "
            + "left join System_ParamValue NS with(nolock) on NS.ParamTypeID = '27' and NS.ParamValue = A.NewSalaryLevel "
            + "left join System_ParamValue NG with(nolock) on NG.ParamTypeID = '1040051170' and NG.ParamValue = A.NewGradeLevel "
            + "left join System_ParamValue OP with(nolock) on OP.ParamTypeID = '30' and OP.ParamValue = A.NowPost "
            + "left join System_ParamValue OB with(nolock) on OB.ParamTypeID = '10400501' and OB.ParamValue = A.NowBusiness "
            + "left join System_ParamValue OS with(nolock) on OS.ParamTypeID = '27' and OS.ParamValue = A.NowSalaryLevel "
            + "left join System_ParamValue OG with(nolock) on OG.ParamTypeID = '1040051170' and OG.ParamValue = A.NowGradeLevel where 1=1 ";

        /// <summary>The changes (alias A) that the condition picks, the latest first (by ForceDate, then as written).</summary>
        public DataTable QueryLastDetail(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from HR_ChangeDetail A with(nolock) where 1=1 " + condition + " order by A.ForceDate desc, A.ID desc", dt);
            return dt;
        }

        /// <summary>The changes (alias A) that the condition picks, with the names of their values before and after.</summary>
        public DataTable AdvQuery(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query(NamedSql + condition, dt);
            return dt;
        }

        /// <summary>Adds a change (see add); the values of the later columns are not given.</summary>
        public int add1(string TypeID, string ChangeName, string UserID, string NowDep, string NowPost, string NowBusiness, string NowSalaryLevel,
            string NewDep, string NewPost, string NewBusiness, string NewSalaryLevel, string Remark, string NowStatus, string IsDimission,
            string ForceDate, string CreateUserID, string NowGradeLevel, string NewGradeLevel, string NowBusinessLevel, string NewBusinessLevel)
        {
            return add(TypeID, ChangeName, UserID, NowDep, NowPost, NowBusiness, NowSalaryLevel, NewDep, NewPost, NewBusiness, NewSalaryLevel,
                Remark, NowStatus, IsDimission, null, ForceDate, null, null, CreateUserID, null, null, NowGradeLevel, NewGradeLevel,
                NowBusinessLevel, NewBusinessLevel, null);
        }

        /// <summary>
        /// Adds a change of an employee: the values before and after (null where it does not change), the status before
        /// (NowStatus), whether it ends the employment (IsDimission), the day it takes effect and the last working day, the
        /// employee's former dates and states (NowPostRemark). extra1, extra2 and extra3 are taken as the callers give them
        /// (null) and not stored. The new ID; a negative code where it fails.
        /// </summary>
        public int add(string TypeID, string ChangeName, string UserID, string NowDep, string NowPost, string NowBusiness, string NowSalaryLevel,
            string NewDep, string NewPost, string NewBusiness, string NewSalaryLevel, string Remark, string NowStatus, string IsDimission,
            string CertificateName, string ForceDate, string LastWorkDate, string NowPostRemark, string CreateUserID, string extra1, string extra2,
            string NowGradeLevel, string NewGradeLevel, string NowBusinessLevel, string NewBusinessLevel, string extra3)
        {
            Hashtable ht = Columns(TypeID, ChangeName, UserID, NowDep, NowPost, NowBusiness, NowSalaryLevel, NewDep, NewPost, NewBusiness, NewSalaryLevel,
                Remark, NowStatus, IsDimission, CertificateName, ForceDate, LastWorkDate, NowPostRemark, NowGradeLevel, NewGradeLevel);
            ht["NowBusinessLevel"] = NowBusinessLevel;
            ht["NewBusinessLevel"] = NewBusinessLevel;
            ht["CreateUserID"] = CreateUserID;
            ht["IsRun"] = PublicFuction.CStrToDate(ForceDate) <= System.DateTime.Now ? 1 : 0;
            return submit(OperatorType.Add, ht, null);
        }

        /// <summary>
        /// Rewrites the change with that ID: a null value keeps its column, an empty one clears it. A change that was carried
        /// out stays so; one that was not is when its new day has come. extra1 and extra2 are not stored. The rows written.
        /// </summary>
        public int update1(string TypeID, string ChangeName, string UserID, string NowDep, string NowPost, string NowBusiness, string NowSalaryLevel,
            string NewDep, string NewPost, string NewBusiness, string NewSalaryLevel, string Remark, string NowStatus, string IsDimission,
            string CertificateName, string ForceDate, string LastWorkDate, string NowPostRemark, string UpdateUserID, string ID, string extra1,
            string extra2, string NowGradeLevel, string NewGradeLevel)
        {
            Hashtable ht = Columns(TypeID, ChangeName, UserID, NowDep, NowPost, NowBusiness, NowSalaryLevel, NewDep, NewPost, NewBusiness, NewSalaryLevel,
                Remark, NowStatus, IsDimission, CertificateName, ForceDate, LastWorkDate, NowPostRemark, NowGradeLevel, NewGradeLevel);
            Hashtable set = new Hashtable();
            foreach (DictionaryEntry column in ht)
            {
                if (column.Value != null)
                {
                    set[column.Key] = (string)column.Value == string.Empty ? null : column.Value;
                }
            }
            set["UpdateUserID"] = UpdateUserID;
            if (ForceDate != null && PublicFuction.CStrToDate(ForceDate) <= System.DateTime.Now)
            {
                set["IsRun"] = 1;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            return submit(OperatorType.Update, set, "And ID=@ID", pl);
        }

        /// <summary>Sets the given columns (ForceDate, NewDepDate) of the change with that ID of the employee.</summary>
        public ReturnCode Edit(Hashtable columns, long ID, long UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            int code = submit(OperatorType.Update, columns, "And ID=@ID And UserID=@UserID", pl);
            return new ReturnCode(code, code < 0 ? "人事变动记录保存失败！" : string.Empty);
        }

        private static Hashtable Columns(string TypeID, string ChangeName, string UserID, string NowDep, string NowPost, string NowBusiness,
            string NowSalaryLevel, string NewDep, string NewPost, string NewBusiness, string NewSalaryLevel, string Remark, string NowStatus,
            string IsDimission, string CertificateName, string ForceDate, string LastWorkDate, string NowPostRemark, string NowGradeLevel, string NewGradeLevel)
        {
            Hashtable ht = new Hashtable();
            ht["TypeID"] = TypeID;
            ht["ChangeName"] = ChangeName;
            ht["UserID"] = UserID;
            ht["NowDep"] = NowDep;
            ht["NowPost"] = NowPost;
            ht["NowBusiness"] = NowBusiness;
            ht["NowSalaryLevel"] = NowSalaryLevel;
            ht["NewDep"] = NewDep;
            ht["NewPost"] = NewPost;
            ht["NewBusiness"] = NewBusiness;
            ht["NewSalaryLevel"] = NewSalaryLevel;
            ht["Remark"] = Remark;
            ht["NowStatus"] = NowStatus;
            ht["IsDimission"] = IsDimission;
            ht["CertificateName"] = CertificateName;
            ht["ForceDate"] = ForceDate;
            ht["LastWorkDate"] = LastWorkDate;
            ht["NowPostRemark"] = NowPostRemark;
            ht["NowGradeLevel"] = NowGradeLevel;
            ht["NewGradeLevel"] = NewGradeLevel;
            return ht;
        }
    }
}
