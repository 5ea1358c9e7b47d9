/*
 * Extends the inherited underling-user record with a single count of this week's schedule entries.
 */
using COSystemLib.Base;
using SydeBex.Entity.System;
namespace SydeBex.Entity.OfficeManagement.ProjectManager
{
    //部门日程管理 下属用户
    public class WeekPlanUnderlingUserE : UnderlingUserE
    {
        //本周日程数量
        private int iWeekPlanCount;
        public int WeekPlanCount
        {
            get { return iWeekPlanCount; }
            set { iWeekPlanCount = value; }
        }
    }
}
