/*
 * Passes salary audit decisions to the stored procedure HR_Interface_SalaryVerifyByGM in three
 * ways. SalaryAudit validates one SalaryID, Account and Flag, then runs the procedure
 * synchronously with those values. SalaryAuditMulti validates every detail and writes all of them
 * into HR_Interface_SalaryVerifyTemp under one new GUID. It then starts the procedure
 * asynchronously with only that GUID. SalaryAuditPass sends just a CAID. Validation failures
 * return NWRespCode "-1000" with a message, and otherwise "1000" with "成功" is returned.
 */
using HumanResourceLib.HumanInfo.BPM;
using HumanResourceLib.HumanInfo.BPM.Entity;
using System;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SydeBex.HR.Salary
{
    public class AuditSalary
    {
        public AuditSalary()
        { }

        /// <summary>
        /// 薪资单条审核
        /// </summary>
        /// <returns></returns>
        public ResponseData SalaryAudit(SalaryAuditE salaryAuditE)
        {
            #region 参数准备

            ResponseData rd = new ResponseData();
            long SalaryID = salaryAuditE.SalaryID;
            string Account = salaryAuditE.Account;
            int Flag = salaryAuditE.Flag;
            string Remark = salaryAuditE.Remark;

            // Checks run in order: SalaryID must be positive, Account non-empty, and Flag exactly
            // 0 or 1. The first failing check returns "-1000", and the procedure is not called.
            if(SalaryID<=0)
            {
                rd.NWErrMsg = "SalaryID参数不正确";
                rd.NWRespCode = "-1000";
                return rd;
            }
            if (string.IsNullOrEmpty(Account))
            {
                rd.NWErrMsg = "Account参数为空";
                rd.NWRespCode = "-1000";
                return rd;
            }
            if (Flag != 1 && Flag != 0)
            {
                rd.NWErrMsg = "Flag参数不正确";
                rd.NWRespCode = "-1000";
                return rd;
            }

            #endregion

            #region 参数传递存储过程

            ParameterList paralist = new ParameterList();
            paralist.addParameter("@SalaryID",SalaryID.ToString());
            paralist.addParameter("@Account",Account);
            paralist.addParameter("@Flag", Flag.ToString());
            paralist.addParameter("@Remark", Remark);
            DataTable dtTable = new DataTable();
                // Success is reported as soon as RunProc returns normally. Nothing from the call
                // is examined before "1000" is set.
                DataSource.RunProc("HR_Interface_SalaryVerifyByGM",paralist,dtTable);
                rd.NWErrMsg = "成功";
                rd.NWRespCode = "1000";
                return rd;

            #endregion

        }


        /// <summary>
        /// 薪资批量审核
        /// </summary>
        /// <returns></returns>
        public ResponseData SalaryAuditMulti(SalaryAuditMultiE salaryAuditMultiE)
        {
            #region 参数准备

            ResponseData rd = new ResponseData();
            ReturnCode rcc = new ReturnCode();
            ParameterList paralist = new ParameterList();
            // Preset to 1000, then replaced by whatever DataSource.Execute returns for the batch
            // insert.
            rcc.Code = 1000;//执行完成
            rcc.Message = string.Empty;
            if (salaryAuditMultiE.Detail.Length==0)
            {
                rd.NWErrMsg = "Detail子项为空";
                rd.NWRespCode = "-1000";
                return rd;
            }

            //数据GUID
            string Guid = System.Guid.NewGuid().ToString();
            StringBuilder Sqlcmd = new StringBuilder();

            // Every detail is validated before any SQL runs. One bad entry aborts the whole batch
            // with nothing written, because the inserts execute only after this loop.
            foreach (var dr in salaryAuditMultiE.Detail)
            {
                long SalaryID = dr.SalaryID;
                string Account = dr.Account;
                int Flag = dr.Flag;
                string Remark = dr.Remark;

                if (SalaryID <= 0)
                {
                    rd.NWErrMsg = "SalaryID参数不正确";
                    rd.NWRespCode = "-1000";
                    return rd;
                }
                if (string.IsNullOrEmpty(Account))
                {
                    rd.NWErrMsg = "Account参数为空";
                    rd.NWRespCode = "-1000";
                    return rd;
                }
                if (Flag != 1 && Flag != 0)
                {
                    rd.NWErrMsg = "Flag参数不正确";
                    rd.NWRespCode = "-1000";
                    return rd;
                }

                // Single quotes in Account and Remark are doubled, and a null Remark is stored as
                // an empty string. For example, Account O'Neil is written as 'O''Neil'. All rows
                // are concatenated into one command text.
                Sqlcmd.Append("INSERT INTO HR_Interface_SalaryVerifyTemp(Guid,SalaryID,Account,Flag,Remark) VALUES('" + Guid + "','" + SalaryID + "','" + Account.Replace("'", "''") + "','" + Flag + "','" + (Remark ?? string.Empty).Replace("'", "''") + "');");

            }

                #endregion

                #region 参数传递存储过程
                //初始化批量插入临时表的数据
                rcc = DataSource.Execute(Sqlcmd.ToString());
                // A null result or a negative Code returns "-1000" with Execute's message, or
                // "数据写入失败" when no message is available.
                if (rcc == null || rcc.Code < 0)
                {
                    rd.NWErrMsg = rcc == null || string.IsNullOrEmpty(rcc.Message) ? "数据写入失败" : rcc.Message;
                    rd.NWRespCode = "-1000";
                    return rd;
                }
                paralist.addParameter("@Guid", Guid);
                //执行处理
                DataSource.RunProcAsync("HR_Interface_SalaryVerifyByGM", paralist);

                rd.NWErrMsg = "成功";
                rd.NWRespCode = "1000";
                return rd;
                     

            #endregion

        }


        /// <summary>
        /// 薪资通过发布
        /// </summary>
        /// <param name="salaryAuditPassE"></param>
        /// <returns></returns>
        public ResponseData SalaryAuditPass(SalaryAuditPassE salaryAuditPassE)
        {
            #region 参数准备

            ResponseData rd = new ResponseData();
            // CAID is converted to a string by CNullToStr, and an empty result is rejected before
            // the procedure runs.
            string CAID = PublicFuction.CNullToStr(salaryAuditPassE.CAID);
          

            if (string.IsNullOrEmpty(CAID))
            {
                rd.NWErrMsg = "CAID参数为空";
                rd.NWRespCode = "-1000";
                return rd;
            }

            #endregion

            #region 参数传递存储过程

            ParameterList paralist = new ParameterList();
            paralist.addParameter("@CAID", CAID.ToString());
            DataTable dtTable = new DataTable();
            // Same procedure as the other two methods, but called with only @CAID.
            DataSource.RunProc("HR_Interface_SalaryVerifyByGM", paralist, dtTable);
            rd.NWErrMsg = "成功";
            rd.NWRespCode = "1000";
            return rd;


            #endregion
        }

    }
}
