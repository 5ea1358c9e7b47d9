namespace SydeBex.Entity.Association
{
    //奖罚信息
    public class RewardPunishmentInfo
    {
        //奖罚类型
        public int type { get; set; }
        //积分类型
        public string integralType { get; set; }
        //积分事项
        public string integral { get; set; }
        //具体类型
        public int detailType { get; set; }
        //附件
        public string fileUrl { get; set; }
        //备注
        public string remark { get; set; }
        //扣分分数
        public float negativeScore { get; set; }
        //初审结果
        public int firstAudit { get; set; }
        //初审得分
        public float firstAuditScore { get; set; }
        //复审结果
        public int secondAudit { get; set; }
        //复审得分
        public float secondAuditScore { get; set; }
        //终审得分
        public float finalAuditScore { get; set; }
        //发文日期
        public string appearDate { get; set; }
        //证书编号
        public string certificateNo { get; set; }
        //发文机关
        public string punishOrgan { get; set; }
    }
}
