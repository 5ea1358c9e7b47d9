/*
 * Holds one department record as eight string properties, each a plain get/set over its own
 * private field with no checks or conversion.
 */
namespace Obtelix.Interface
{
    public class LDAPDeptE
    {
        string _DeptNo;
        string _DeptShortName;
        string _DeptName;
        string _DeptType;
        /// <summary>
        /// This is only a string, and nothing here links it to another LDAPDeptE, so any hierarchy
        /// has to come from matching it against other records' 部门编号 values.
        /// </summary>
        string _ParentDeptNo;
        string _NuoKeDeptFlag;
        string _CompanyFlag;
        /// <summary>
        /// Kept as text, so ordinal string comparison puts "10" before "9"; numeric ordering needs
        /// parsing first.
        /// </summary>
        string _OrderNo;

        public string 部门编号
        {
            get { return _DeptNo; }
            set { _DeptNo = value; }
        }
        public string 部门简称
        {
            get { return _DeptShortName; }
            set { _DeptShortName = value; }
        }
        public string 部门名称
        {
            get { return _DeptName; }
            set { _DeptName = value; }
        }
        public string 部门类型
        {
            get { return _DeptType; }
            set { _DeptType = value; }
        }
        public string 父部门编号
        {
            get { return _ParentDeptNo; }
            set { _ParentDeptNo = value; }
        }
        public string HR部门标识
        {
            get { return _NuoKeDeptFlag; }
            set { _NuoKeDeptFlag = value; }
        }
        public string 是否公司级
        {
            get { return _CompanyFlag; }
            set { _CompanyFlag = value; }
        }
        public string 排序号
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }

        /// <summary>
        /// Leaves every field null; values arrive only through the setters.
        /// </summary>
        public LDAPDeptE()
        {
        }
    }
}
