using System.Collections;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The departments (System_Department) and their full names (AncestorName, levels joined by "->").</summary>
    public class SystemDepartment
    {
        /// <summary>The name of the unit from a full name "Group->Unit->Department": the levels below the top one,
        /// joined by "->"; a name of one level is given as it is, null as an empty string.</summary>
        public static string GetUnitNameFromAncestorName(string ancestorName)
        {
            if (string.IsNullOrEmpty(ancestorName))
            {
                return string.Empty;
            }
            int index = ancestorName.IndexOf("->");
            return index < 0 ? ancestorName : ancestorName.Substring(index + 2);
        }
        /// <summary>The departments (alias A) that the given condition (" And ...") picks; D2 is the company of each (its CompanyID); pl holds the condition's values.</summary>
        public DataTable Query(string condition, ParameterList pl = null)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from System_Department A with(nolock) left join System_Department D2 with(nolock) on D2.DepartmentID = A.CompanyID where 1=1 " + condition, pl, dt);
            return dt;
        }

        /// <summary>
        /// The departments right under a parent (FatherDepartmentID, the parent's DepartmentID) that the condition
        /// (" And ...", alias A) also picks, with HasChild 1 where they have departments under them. No file shows
        /// the values of action, so it does not change the answer.
        /// </summary>
        public DataTable QueryByParentId(string parentId, string action, string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentID", SqlDbType.VarChar, 16, parentId);
            DataTable dt = new DataTable();
            DataSource.Query(ChildrenSql + condition + " order by A.OrderStr", pl, dt);
            return dt;
        }

        private const string ChildrenSql = @"select A.*,case when exists(select 1 from System_Department C with(nolock) where C.FatherDepartmentID=A.DepartmentID) then 1 else 0 end as HasChild
from System_Department A with(nolock) where A.FatherDepartmentID=@ParentID ";

        /// <summary>
        /// The departments right under a parent (table 0) and the projects (CRM_HouseInfo, ResKind 1) of the current
        /// user (CRM_OperatorHouse) that belong to them (table 1, the department's ID as FatherDepartmentID).
        /// </summary>
        public DataSet HouseForDepartGetList(string parentId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentID", SqlDbType.VarChar, 16, parentId);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.Query(ChildrenSql + @"order by A.OrderStr
select H.*,H.DepartmentID as FatherDepartmentID from CRM_HouseInfo H with(nolock) inner join CRM_OperatorHouse B with(nolock) on H.ID=B.HouseID
where B.OperatorCode=@UserID and H.ResKind=1 and H.DepartmentID in (select ID from System_Department with(nolock) where FatherDepartmentID=@ParentID)
order by H.OrderID,H.ID", pl, ds);
            return ds;
        }

        /// <summary>
        /// The companies (F_GetFengZiDepartmentID of a project, level 1) over the projects (CRM_HouseInfo, ResKind 1)
        /// of the current user (CRM_OperatorHouse).
        /// </summary>
        public DataTable HouseForParentDepartGetList()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(@"select A.* from System_Department A with(nolock) where A.ID in (select dbo.F_GetFengZiDepartmentID(H.ID,1)
from CRM_HouseInfo H with(nolock) inner join CRM_OperatorHouse B with(nolock) on H.ID=B.HouseID where B.OperatorCode=@UserID and H.ResKind=1)
order by A.OrderStr", pl, dt);
            return dt;
        }

        /// <summary>Keeps the number of persons fixed for a department (keys "@DepartmentID", "@SetPersons").</summary>
        public ReturnCode SaveFixedPersons(Hashtable ht)
        {
            return DataSource.Execute(@"update System_Department_FixedPersons set FixedPersons=@SetPersons where DepartmentID=@DepartmentID
if @@ROWCOUNT=0 insert into System_Department_FixedPersons(DepartmentID,FixedPersons) values(@DepartmentID,@SetPersons)", PublicFunction.Hashtable2PlNoTrans(ht));
        }
    }
}
