/*
 * Sends a reminder email about unhandled questions during working hours, throttled by a static
 * last-sent time shared by all callers. TiggerRemind returns early outside hours 9 through 18,
 * within 60 minutes of the last reminder, when the current company ID is not 0, or when the
 * summary query returns no rows.
 */
using System;
using OnlineServiceLib.Ado;
using OnlineServiceLib.GlobalVar;
using COSystemLib.Ado;
using COSystemLib;
using System.Data;
using COSystemLib.Base;

namespace OnlineServiceLib.Tool
{
    public class EmailRemindService
    {
        static double intervalMinute = 60;//每个小时提醒一次
        /// <summary>
        /// Starts 61 minutes in the past so the first call after load passes the interval check.
        /// </summary>
        static DateTime lastRemindDateTime = DateTime.Now.AddMinutes(-61*1);

        public static void TiggerRemind()
        {
            DateTime now = DateTime.Now;
            if(now.Hour<9||now.Hour>18)
            {
                return;
            }
            TimeSpan ts1 = new TimeSpan(now.Ticks);
            TimeSpan ts2 = new TimeSpan(lastRemindDateTime.Ticks);
            TimeSpan ts = ts1.Subtract(ts2).Duration();
            if (ts.TotalMinutes < intervalMinute)
            {
                return;
            }
            SystemCompany nsCompany = new SystemCompany();
            if (nsCompany.CompanyID != 0)
            {
                return;
            }
            ServiceQuestion question = new ServiceQuestion();
            DataTable dtRet = question.SummaryCount(GlobalVars.OBTELIX_COMPANY_ID, -1, RoleType.ObteLixServicer);
            if (dtRet == null || dtRet.Rows.Count <= 0)
            {
                return;
            }
            int siteAdmin = PublicFuction.CNullToInt(dtRet.Rows[0]["WaitDealCount"]);
            int obteLix = PublicFuction.CNullToInt(dtRet.Rows[0]["DealingCount"]);
            bool flag = false;
            // Waiting questions trigger a mail every hour; questions that are only in progress
            // trigger it only after 240 minutes (4 × 60) since the last mail.
            if (siteAdmin > 0)
            {
                flag = true;
            }
            else if (obteLix > 0)
            {
                if (ts.TotalMinutes >= (intervalMinute * 4))
                {
                    flag = true;
                }
            }
            if (!flag)
            {
                return;
            }
            OnlineServiceEmail email = new OnlineServiceEmail();
            String subject = "蓝桥在线客服提醒[" + now.ToString("yyyy-MM-dd HH:mm")+"]";
            String msg = "在线客服系统中还有管理员处理的问题("+siteAdmin+")个，蓝桥处理的问题("+obteLix+")个<br/>请相关人员尽快处理！";
            msg += "<br/>猛击此处进入：<a href='" + GlobalVars.HelpCenterAddr + "/OnlineServiceIndex.aspx'>蓝桥在线客服系统</a>";

            email.SendMailBatchAsync(subject, msg);
            // Updated only once a send has started, so skipped calls do not reset the interval.
            lastRemindDateTime = now;
        }
    }
}
