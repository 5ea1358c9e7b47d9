/*
 * Lists Office_Contact rows, optionally limited to one department and to a keyword, sorted by
 * department and then name.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace AdministrationLib.Public
{
    /// <summary>外部联系人(Office_Contact)</summary>
    public class Contact
    {
        /// <summary>某部门(为空时全部)的联系人，keyword 为姓名、部门、职务或电话所含</summary>
        public DataTable Query(string departmentID, string keyword)
        {
            string sql = "Select * From Office_Contact With(NoLock) Where 1=1";
            ParameterList pl = new ParameterList();
            // A null or empty departmentID adds no filter, so all departments are listed.
            if (!string.IsNullOrEmpty(departmentID))
            {
                sql += " And DepartmentID=@DepartmentID";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, departmentID);
            }
            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword matches as a substring of any one of five columns, all using the
                // single @Keyword parameter.
                sql += " And (UserName Like '%'+@Keyword+'%' Or Department Like '%'+@Keyword+'%' Or Jobs Like '%'+@Keyword+'%' Or OfficePhone Like '%'+@Keyword+'%' Or MobilePhone Like '%'+@Keyword+'%')";
                pl.addParameter("@Keyword", SqlDbType.NVarChar, 100, keyword);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql + " Order By DepartmentID,UserName", pl, dt);
            return dt;
        }
    }
}
