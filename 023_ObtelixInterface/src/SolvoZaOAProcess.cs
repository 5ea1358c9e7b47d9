/*
 * Selects one workflow backend from a system parameter and forwards each workflow operation to it.
 * The constructor evaluates SysInterface once and stores the matching implementation in WF. Every
 * public method then passes its arguments to WF unchanged and returns WF's result, so behaviour,
 * return codes and failures come from the selected backend. The setting is read only at
 * construction, so a changed parameter affects new instances only.
 */
using System;
using COSystemLib.Ado;

namespace Obtelix.Interface
{
    /// <summary>
    /// Implements WorkFlowInterface by delegation, so callers can use it wherever that interface is
    /// expected without knowing which backend is configured.
    /// </summary>
    public class SolvoZaOAProcess : WorkFlowInterface
    {
        /// <summary>
        /// Member values equal the parameter numbers mapped in SysInterface; a new backend needs a
        /// case both there and in the constructor.
        /// </summary>
        public enum InterfaceList
        {
            SolvoZa = 0,
            ZALNERA = 1,
            XS = 2,
            LC = 3,
            ZS = 4,
            GX = 5,
            XSC = 6
        }

        /// <summary>
        /// SysInterface系统接口常量
        ///     SolvoZa   = 0
        ///     ZALNERA        = 1
        ///     XS          = 2
        ///     LC          = 3
        ///     ZS          = 4
        ///     GX          = 5
        ///     XSC         = 6
        /// </summary>
        private InterfaceList SysInterface
        {
            get
            {
                // Reads parameter "100804" and converts it with CNullToInt; for example, a stored
                // 3 returns LC, which the constructor turns into LCProcess.
                switch (COSystemLib.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("100804", "1")))
                {
                    case 1:
                        return InterfaceList.ZALNERA;

                    case 2:
                        return InterfaceList.XS;

                    case 3:
                        return InterfaceList.LC;

                    case 4:
                        return InterfaceList.ZS;

                    case 5:
                        return InterfaceList.GX;

                    case 6:
                        return InterfaceList.XSC;

                    // Covers 0 and any number outside 1 to 6, so unexpected settings fall back to
                    // SolvoZa rather than failing.
                    default:
                        return InterfaceList.SolvoZa;
                }
            }
        }

        /// <summary>
        /// Assigned once in the constructor and used by every method below; the switch there covers
        /// every case, including its default, so it is always set before any call.
        /// </summary>
        private WorkFlowInterface WF; 
        private COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();//写入DB日志文件

        public SolvoZaOAProcess()
        {
            // The parameter is read here, once per instance.
            switch (SysInterface)
            {
                case InterfaceList.ZALNERA:
                    WF = new ZALNERAProcess();
                    break;

                case InterfaceList.XS:
                    WF = new XSProcess();
                    break;

                case InterfaceList.LC:
                    WF = new LCProcess();
                    break;

                case InterfaceList.ZS:
                    WF = new ZSProcess();
                    break;

                case InterfaceList.GX:
                    WF = new GXProcess();
                    break;

                case InterfaceList.XSC:
                    WF = new XSCProcess();
                    break;

                // Handles SolvoZa and any other value.
                default:
                    WF = new SolvoZaProcess();
                    break;
            }
        }

    #region WorkFlow Interface的实现方法
        /// <summary>
        /// 测试OA数据库等连接是否到通
        /// </summary>
        public bool TestConnection()
        {
            // Result comes entirely from the selected backend's own connection check.
            return WF.TestConnection();
        }

        /// <summary>
        /// 验证工作流的的账户密码是否正确
        /// </summary>
        /// <param name="Account">账户名</param>
        /// <param name="PassWord">密码</param>
        /// <returns></returns>
        public bool VerifyOALoginInfo(string Account, string PassWord)
        {
            // Credentials are passed through as given; any checking of them happens in the
            // backend.
            return WF.VerifyOALoginInfo(Account, PassWord);
        }

        /// <summary>
        /// 工作流启动事件
        /// </summary>
        ///<param name="TaskID">takID</param> 
        ///<param name="StepID">step</param> 
        ///<param name="ProcessName">流程名称</param>
        ///<param name="Title">标题</param> 
        ///<param name="Level">重要等级</param>
        ///<param name="UserAccount">接收人账户</param> 
        ///<param name="StartDate">接收日期</param>
        ///<param name="ProcessTag">标识</param> 
        /// <returns></returns>
        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            // All eight arguments are forwarded in the same order, and the backend's integer
            // result is returned unchanged.
            return WF.ProcessStart(TaskID, StepID, ProcessName, Title, Level, UserAccount, StartDate, ProcessTag);
        }

        /// <summary>
        /// 工作流完成工作时的操作
        /// </summary>
        ///<param name="TaskID">taskid</param> 
        ///<param name="StepID">Step</param> 
        ///<param name="ProcessName">流程类型</param>
        ///<param name="EndDate">接收日期</param> 
        ///<param name="TaskState">当前状态 1未完成 2完成 3回退 4撤回</param>
        ///<param name="ProcessTag">标识</param> 
        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
            // TaskState is passed as the raw number described above; this class does not check its
            // range.
            return WF.ProcessFinish(TaskID, StepID, ProcessName, EndDate, TaskState, ProcessTag);
        }

        /// <summary>
        /// Removes a task by TaskID, ProcessName and ProcessTag in the backend; the step identifier
        /// is not involved.
        /// </summary>
        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            return WF.ProcessDelete(TaskID, ProcessName, ProcessTag);
        }
        /// <summary>
        /// 工作流节点步骤插入操作
        /// </summary>
        ///<param name="TaskID">taskid</param> 
        ///<param name="StepID">Step</param> 
        ///<param name="Title">描述标题</param> 
        ///<param name="StepName">步骤名称</param> 
        ///<param name="ProcessName">流程类型</param>
        ///<param name="UserAccount">接收人账户</param>
        ///<param name="ReceiveDate">接收日期</param> 
        ///<param name="FromUserAccount">发送人账号</param> 
        ///<param name="ProcessTag">标识</param> 
        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            // Step records are keyed in the backend by TaskID and StepID together with ProcessName
            // and ProcessTag, matching the arguments StepFinish later sends for the same step.
            return WF.StepInsert(TaskID, StepID, Title, StepName, ProcessName, UserAccount, ReceiveDate, FromUserAccount, ProcessTag);
        }

        /// <summary>
        /// 工作流节点步骤完成操作
        /// </summary>
        ///<param name="TaskID">taskid</param> 
        ///<param name="StepID">step</param> 
        ///<param name="ProcessName">流程名称</param>
        ///<param name="UserAccount">用户账户</param> 
        ///<param name="EndDate">完成日期</param> 
        ///<param name="ProcessTag">标识</param> 
        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            // Completes a step inserted by StepInsert; its result is the backend's return value.
            return WF.StepFinish(TaskID, StepID, ProcessName, UserAccount, EndDate, ProcessTag);
        }

    #endregion
    }
}
