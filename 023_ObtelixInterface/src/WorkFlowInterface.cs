using System;

namespace Obtelix.Interface
{
    /// <summary>
    /// 流程审批与第三方OA对接的接口：每个OA接口类实现它，SolvoZaOAProcess按系统参数100804选用其一
    /// </summary>
    public interface WorkFlowInterface
    {
        /// <summary>
        /// 测试OA数据库等连接是否到通
        /// </summary>
        bool TestConnection();

        /// <summary>
        /// 验证工作流的的账户密码是否正确
        /// </summary>
        bool VerifyOALoginInfo(string Account, string PassWord);

        /// <summary>
        /// 工作流启动事件
        /// </summary>
        int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag);

        /// <summary>
        /// 工作流完成工作时的操作
        /// </summary>
        int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag);

        /// <summary>
        /// 工作流删除
        /// </summary>
        int ProcessDelete(int TaskID, string ProcessName, int ProcessTag);

        /// <summary>
        /// 工作流节点步骤插入操作
        /// </summary>
        int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag);

        /// <summary>
        /// 工作流节点步骤完成操作
        /// </summary>
        int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag);
    }
}
