/*
 * Defines the kinds of pending matter the index shows. Each Chinese member has a fixed integer,
 * and the English members are aliases that share those same integers.
 */
namespace ObteLix.Mobile.Common
{
    public class Enums
    {
#region 待我完成
        /// <summary>
        /// The values are not contiguous: 15 and 17 to 19 are unused, and 经办流程 (13) has no English
        /// alias.
        /// </summary>
        public enum EMatterRecordType
        {
            待办流程 = 0,   //工作流任务
            内部邮件 = 1,   //系统公共互通信息
            工作提醒 = 2,   //工作提醒
            新闻公告 = 3,   //新闻公告
            周计划总结=4,  //周计划总结未递
            我的收文=5,    //我的收文
            待办检查 = 6,   //品质检查
            待办识别和整改=7,//品质问题识别和整改
            待办复核=8,//品质整改一次复核
            待办任务 = 9,   //待办任务
            共享任务 = 10,   //共享任务
            待处理工单 = 11,//待处理工单
            待督导审计 = 12,//待督导审计
            经办流程 = 13,   //我的经办流程     
            待办核查=14,  //核查流程
            智能工单=16,  //智能工单
            品质管理=20,//品质管理

            // 调用方(018 IndexMatter、Package.OwnersAndHouses)所用的英文名
            MyWorkRecord = 待办流程,
            /// <summary>
            /// MyTask and MyWorkRecord both equal 0 (待办流程), so at run time they cannot be told
            /// apart from each other or from 待办流程.
            /// </summary>
            MyTask = 待办流程,
            Email = 内部邮件,
            Message = 工作提醒,
            News = 新闻公告,
            WeekPlan = 周计划总结,
            Doc = 我的收文,
            MyQCheck = 待办检查,
            MyQRevise = 待办识别和整改,
            MyQReview = 待办复核,
            MyQTask = 待办任务,
            ShareTask = 共享任务,
            MyServices = 待处理工单,
            MyMobileAudit = 待督导审计,
            MyQRecordCheck = 待办核查,
            MySmartServices = 智能工单,
            MyQCheckV10 = 品质管理,

        }

        public Enums()
        {
        }
        #endregion
}
}
