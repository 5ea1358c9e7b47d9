/*
 * Describes a subordinate user: id, name, department id and name, sex as a code plus display text,
 * and a pinyin short name. Each value sits behind a plain property on NSEntityBase.
 * WeekPlanUnderlingUserE extends it with a weekly schedule count.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    //下属用户实体
    public class UnderlingUserE : NSEntityBase
    {        
        //员工编码
        private long iUserID;
        public long UserID
        {
            get { return iUserID; }
            set { iUserID = value; }
        }
        //用户名
        private string strUserName;
        public string UserName
        {
            get { return strUserName; }
            set { strUserName = value; }
        }
        //所属部门编码
        private string strDepartmentID;
        /// <summary>
        /// The department id is a string, while UserID is a long.
        /// </summary>
        public string DepartmentID
        {
            get { return strDepartmentID; }
            set { strDepartmentID = value; }
        }
        //所属部门
        private string strDepartmentName;
        public string DepartmentName
        {
            get { return strDepartmentName; }
            set { strDepartmentName = value; }
        }
        //性别
        private int iSex;
        /// <summary>
        /// Sex and SexName are set separately; nothing keeps the text in step with the code.
        /// </summary>
        public int Sex
        {
            get { return iSex; }
            set { iSex = value; }
        }
        //性别文本
        private string strSexName;
        public string SexName
        {
            get { return strSexName; }
            set { strSexName = value; }
        }
        //拼音简称
        private string strPYName;
        public string PYName
        {
            get { return strPYName; }
            set { strPYName = value; }
        }
    }
}
