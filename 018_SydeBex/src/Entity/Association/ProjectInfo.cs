using System.Collections.Generic;

namespace SydeBex.Entity.Association
{
    //项目评优评级
    public class ProjectInfo
    {
        //项目名称
        public string projectName { get; set; }
        //省ID
        public string province { get; set; }
        //市ID
        public string city { get; set; }
        //区ID
        public string area { get; set; }
        //街道ID
        public string street { get; set; }
        //地址
        public string address { get; set; }
        //开发商名称
        public string developName { get; set; }
        //项目负责人
        public string projectPerson { get; set; }
        //负责人电话
        public string projectManagerPhone { get; set; }
        //委托方名称
        public string companyName { get; set; }
        //合同开始时间
        public string contractBeginDate { get; set; }
        //合同结束时间
        public string contractCloseDate { get; set; }
        //年度管理资金
        public double yearCapital { get; set; }
        //费用占比
        public double costPercent { get; set; }
        //物业管理合同附件
        public string contractFile { get; set; }
        //是否配备保安员1是2否
        public int isSecurity { get; set; }
        //保安数量安文件
        public string houseFile { get; set; }
        //是否旧楼宇
        public int isOld { get; set; }
        //楼宇资料附件
        public string oldFile { get; set; }
        //收费类型
        public int costType { get; set; }
        //是否成立业委会
        public int qwnersCommittee { get; set; }
        //状态
        public int status { get; set; }
        //项目code
        public string projectCode { get; set; }
        //集合
        public List<SonProperty> typeList { get; set; }
    }
}
