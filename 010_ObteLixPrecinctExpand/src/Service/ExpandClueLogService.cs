/*
 * Reads the change history of one expand clue, newest first, and returns it as ExpandClueLogEntity
 * objects. Each log row's raw OldValue and NewValue are turned into display names. How they are
 * resolved depends on the row's ChangeType. The name of the user who created the row is attached
 * as well.
 */
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.PrecinctExpand.Model;

namespace ObteLix.PrecinctExpand.Service
{
    /// <summary>
    /// Log
    /// </summary>
    public class ExpandClueLogService
    {
        #region 获取数据

        /// <summary>
        /// 查询线索Log
        /// </summary>
        /// <returns></returns>
        public List<ExpandClueLogEntity> QueryByExpandClueID(long ExpandClueID)
        {
            // Each lookup join is gated on l.ChangeType, so a log row draws names from only one
            // lookup pair. ChangeType 1 and 2 match the varchar form of OldValue/NewValue against
            // System_ParamValue under two different ParamTypeIDs. ChangeType 3 matches them
            // against node work IDs. Any other type, or a value with no match, leaves the name
            // columns NULL.
            string condition = @"select pvClueState.ParamValueName as OldClueStateName,
                    pvClueStateNew.ParamValueName as NewClueStateName,
                    pvExpandPeriod.ParamValueName as OldExpandPeriodName,
                    pvExpandPeriodNew.ParamValueName as NewExpandPeriodName, 
                    c.NodeWorkName as OldNodeWorkName,cNew.NodeWorkName as NewNodeWorkName,
                    u.UserName as CreateUserName, l.* 
                    from ProjectExpand_ExpandClue_Log l
                    left join System_ParamValue pvClueState on CONVERT(varchar, l.OldValue) = pvClueState.ParamValue and l.ChangeType=1 and pvClueState.ParamTypeID='300507'
                    left join System_ParamValue pvClueStateNew on CONVERT(varchar, l.NewValue) = pvClueStateNew.ParamValue and l.ChangeType=1 and pvClueStateNew.ParamTypeID='300507'
                    left join System_ParamValue pvExpandPeriod on CONVERT(varchar, l.OldValue) = pvExpandPeriod.ParamValue and l.ChangeType=2 and pvExpandPeriod.ParamTypeID='300504'
                    left join System_ParamValue pvExpandPeriodNew on CONVERT(varchar, l.NewValue) = pvExpandPeriodNew.ParamValue and l.ChangeType=2 and pvExpandPeriodNew.ParamTypeID='300504'
                    left join ProjectExpand_ExpandClue_NodeWork c on CONVERT(varchar, l.OldValue) = c.ID and l.ChangeType=3 
                    left join ProjectExpand_ExpandClue_NodeWork cNew on CONVERT(varchar, l.NewValue) = cNew.ID and l.ChangeType=3 
                    left join System_Users u on u.UserID = l.CreateUserID
                    where l.ExpandClueID=" + ExpandClueID + " order by l.CreateDateTime desc";
            DataTable dt = new DataTable();
            // The status returned by Query is not read, so the caller gets whatever rows dt ends
            // up holding.
            COSystemLib.DataSource.Query(condition, null, dt);
            // NSList builds the result entities from the filled table's rows.
            return new NSList<ExpandClueLogEntity>(dt);
            
        }
        #endregion 
    }

}
