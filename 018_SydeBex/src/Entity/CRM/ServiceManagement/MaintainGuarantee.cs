/*
 * Models a maintenance card (MaintainGuarantee) and the problems reported on it (MGProblem). The
 * card holds the location as project, building, unit and room values, the repair person's ID and
 * name, three time strings, a key status, the customer's name and phone, and a list of MGProblem
 * entries. Each problem carries a repair item, a description and a remark. Both classes are plain
 * get/set holders with no validation, so a card with a null or empty problem list is accepted as
 * is.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 维保卡实体类
    /// </summary>
    public class MaintainGuarantee
    {
        /// <summary>
        /// 项目ID(报修单的projectInfo)
        /// </summary>
        private string _project;
        public string project
        {
            get { return _project; }
            set { _project = value; }
        }

        /// <summary>
        /// 楼栋(报修单的buildingInfo)
        /// </summary>
        private string _building;
        public string building
        {
            get { return _building; }
            set { _building = value; }
        }

        /// <summary>
        /// 单元
        /// </summary>
        private string _vhcell;
        public string vhcell
        {
            get { return _vhcell; }
            set { _vhcell = value; }
        }

        /// <summary>
        /// 房间ID(报修单的roomInfo)
        /// </summary>
        private string _houseid;
        public string houseid
        {
            get { return _houseid; }
            set { _houseid = value; }
        }

        /// <summary>
        /// 维修人员ID(业主预约报修人)
        /// </summary>
        private string _reportpsnid;
        /// <summary>
        /// reportpsnid and fullname are stored separately, so if they are set inconsistently the ID
        /// and the name can refer to different people.
        /// </summary>
        public string reportpsnid
        {
            get { return _reportpsnid; }
            set { _reportpsnid = value; }
        }

        /// <summary>
        /// 报修时间
        /// </summary>
        private string _recordingtime;
        /// <summary>
        /// recordingtime, uploadtime and createdate are separate strings; nothing here orders them
        /// or checks that creation comes before upload.
        /// </summary>
        public string recordingtime
        {
            get { return _recordingtime; }
            set { _recordingtime = value; }
        }

        /// <summary>
        /// 上传报修单时间
        /// </summary>
        private string _uploadtime;
        public string uploadtime
        {
            get { return _uploadtime; }
            set { _uploadtime = value; }
        }

        /// <summary>
        /// 维修人员姓名
        /// </summary>
        private string _fullname;
        public string fullname
        {
            get { return _fullname; }
            set { _fullname = value; }
        }

        /// <summary>
        /// 报修单创建时间
        /// </summary>
        private string _createdate;
        public string createdate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }

        /// <summary>
        /// 钥匙状态
        /// </summary>
        private string _keystatus;
        /// <summary>
        /// keystatus is free text, and its allowed values are not defined here.
        /// </summary>
        public string keystatus
        {
            get { return _keystatus; }
            set { _keystatus = value; }
        }

        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _cstname;
        public string cstname
        {
            get { return _cstname; }
            set { _cstname = value; }
        }

        /// <summary>
        /// 联系电话
        /// </summary>
        private string _cstphone;
        /// <summary>
        /// The phone is a string, so leading zeros and separators are kept.
        /// </summary>
        public string cstphone
        {
            get { return _cstphone; }
            set { _cstphone = value; }
        }

        /// <summary>
        /// 维保问题集合
        /// </summary>
        private List<MGProblem> _lists;
        /// <summary>
        /// Null until assigned; callers must create the list before adding problems, and an empty
        /// list is not rejected.
        /// </summary>
        public List<MGProblem> lists
        {
            get { return _lists; }
            set { _lists = value; }
        }
    }

    /// <summary>
    /// 维保问题
    /// </summary>
    public class MGProblem
    {
        /// <summary>
        /// 维修项目
        /// </summary>
        private string _movingfloorid;
        /// <summary>
        /// MGProblem.movingfloorid shares its name with CSBillDataE.movingfloorid; both are plain
        /// strings and nothing here links them.
        /// </summary>
        public string movingfloorid
        {
            get { return _movingfloorid; }
            set { _movingfloorid = value; }
        }

        /// <summary>
        /// 问题描述
        /// </summary>
        private string _vreportcontent;
        public string vreportcontent
        {
            get { return _vreportcontent; }
            set { _vreportcontent = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// remark is optional text with no length or null check.
        /// </summary>
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }
}
