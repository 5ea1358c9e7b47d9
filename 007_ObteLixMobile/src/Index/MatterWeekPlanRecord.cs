/*
 * Fills the weekly-plan matter through one of two plan sources, chosen by a system parameter that
 * is also copied into TypeFlag. Only "1" selects PlanService, which gives the unread count and the
 * first unread plan. Any other value reads this week's unread plans from PerPlanning. The latest
 * record is then built from the first row, with a month-and-week title. ReadCount runs the same
 * choice but sets only the count.
 */
using System;
using COSystemLib.Ado;
using COSystemLib.Base;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    public class MatterWeekPlanRecord : MatterRecord
    {

        public MatterWeekPlanRecord()
            : base()
        {
            RecordType = EMatterRecordType.周计划总结;
        }

        public override void Read()
        {
            COSystemLib.Ado.SystemParamValue s = new COSystemLib.Ado.SystemParamValue();
            // Only the exact string "1" takes the PlanService branch; every other value, including
            // an empty one, goes to PerPlanning.
            string typFlag = s.getParamValue("10000000", "180");//控件类型，1-新，0-旧
            TypeFlag = typFlag;//新旧控件标识赋值会个人中心
            if (typFlag.Equals("1"))
            {
                //使用ProjectManagerLib.WeekPlan.Service的方法
                ProjectManagerLib.WeekPlan.Service.PlanService chage = new ProjectManagerLib.WeekPlan.Service.PlanService();
                UnReadCount = chage.GetNeedReadCount();

                // GetNeedReadFirst is called only for a positive count. A null result leaves
                // LastRecord unchanged while UnReadCount is still updated.
                if (UnReadCount > 0)
                {
                    ProjectManagerLib.WeekPlan.Entity.PlanEntity pe = chage.GetNeedReadFirst();
                    if (pe!=null)
                    {
                        LastRecord = new RecordEntity(pe.ID, pe.Title, "", pe.UserName, pe.CreateDateTime);
                    }
                }
            }
            else
            {
                //使用ProjectManagerLib.PerPlanning 的方法
                ProjectManagerLib.PerPlanning pp = new ProjectManagerLib.PerPlanning();
                DateTime df = DateTimeExtend.FirstDateOfWeek(DateTime.Now,false);//本周一
                DateTime dl = DateTimeExtend.LastDateOfWeek(DateTime.Now,false);//本周日
                System.Data.DataTable dt = pp.QueryUnRead(SystemUsers.UserID, df, dl);//读取所有本周的未读计划
                // A null table leaves UnReadCount unchanged; an empty one sets it to 0.
                if (dt != null)
                {
                    UnReadCount = dt.Rows.Count;
                    if (UnReadCount > 0)
                    {
                        DateTime begin = PublicFuction.CNullToDate(dt.Rows[0]["BeginDate"]) ;
                        DateTime target= DateTime.MinValue;

                        // GetMonthWeekIndex returns the week number and sets target through the
                        // out argument. The text below takes its month and year from target, not
                        // from begin.
                        int week = COSystemLib.Tools.Date.DateHelper.GetMonthWeekIndex(begin,out target);
                        // Example: user name X, target month 3 and week 2 give the title
                        // "X3月第2周计划". The mask becomes target year, "3", "2" and the row's UserID,
                        // joined by "|".
                        string summary = PublicFuction.CNullToStr(dt.Rows[0]["UserName"]) + target.Month + "月第" + week + "周计划";
                        string mask = target.Year + "|" + target.Month + "|" + week + "|" + dt.Rows[0]["UserID"];
                        DateTime date = PublicFuction.CNullToDate(dt.Rows[0]["LastCreateDateTime"]);
                        // ID is 0 on this path, and the year|month|week|UserID mask travels in the
                        // remark slot.
                        LastRecord = new RecordEntity(0, summary, mask, PublicFuction.CNullToStr(dt.Rows[0]["UserName"]), date);
                    }
                }
            }
        }
        /// <summary>
        /// Repeats Read's branch choice and its TypeFlag copy, but sets only UnReadCount and never
        /// LastRecord.
        /// </summary>
        public override void ReadCount()
        {
            COSystemLib.Ado.SystemParamValue s = new COSystemLib.Ado.SystemParamValue();
            string typFlag = s.getParamValue("10000000", "180");//控件类型，1-新，0-旧
            TypeFlag = typFlag;//新旧控件标识赋值会个人中心
            if (typFlag.Equals("1"))
            {
                //使用ProjectManagerLib.WeekPlan.Service的方法
                ProjectManagerLib.WeekPlan.Service.PlanService pinfo = new ProjectManagerLib.WeekPlan.Service.PlanService();
                UnReadCount = pinfo.GetNeedReadCount();
            }
            else
            {
                //使用ProjectManagerLib.PerPlanning 的方法
                ProjectManagerLib.PerPlanning pp = new ProjectManagerLib.PerPlanning();
                DateTime df = DateTimeExtend.FirstDateOfWeek(DateTime.Now,false);//本周一
                DateTime dl = DateTimeExtend.LastDateOfWeek(DateTime.Now,false);//本周日
                System.Data.DataTable dt = pp.QueryUnRead(SystemUsers.UserID, df, dl);//读取所有本周的未读计划
                // As in Read, a null table keeps the previous count.
                if (dt != null)
                {
                    UnReadCount = dt.Rows.Count;
                }
            }
        }
    }
}
