/*
 * Replaces and reads the period records kept for an expansion clue in ProjectExpand_PeriodRecord.
 * BatchSave builds one transactional SQL batch that deletes the clue's existing records and
 * inserts the given list. QueryByProjectID reads the records back with a period name joined from
 * the parameter table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.PrecinctExpand.Model;
namespace ObteLix.PrecinctExpand.Service
{
    public class ReriodRecordService : NSDAOBase
    {
        /// <summary>
        /// 批量新增 项目洽谈情况实体
        /// </summary>
        /// <param name="ClueID"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public ReturnCode BatchSave(long ClueID, List<ReriodRecordEntity> list)
        {
            ReturnCode rtnData = new ReturnCode();
            rtnData.Code = 100;
            StringBuilder sb = new StringBuilder();
            ParameterList pl = new ParameterList();

            // After the delete and after each insert, a failed statement makes the batch roll back
            // and stop.
            sb.AppendLine(" begin TRANSACTION ");
            sb.AppendLine(" delete ProjectExpand_PeriodRecord where ExpandClueID= " + ClueID);
            sb.AppendLine(" IF @@ERROR<>0 BEGIN ROLLBACK Return end ");
            // A null or empty list leaves only the delete, which clears every record for the clue.
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ReriodRecordEntity entity = list[i];
                    sb.AppendLine(" insert into ProjectExpand_PeriodRecord(ExpandClueID,ExpandPeriodID,PeriodRecord,NextPeriod,Upgrade,CreateDateTime,CreateUserID)");
                    // Each row gets parameter names suffixed with its index, so one list serves
                    // every insert; for example, the third entity uses @PeriodRecord2. The
                    // creation time and the current user are written into the SQL text.
                    sb.AppendLine(string.Format(" values({0},{1},@PeriodRecord{2},@NextPeriod{2},@Upgrade{2},'{3}',{4})",
                            ClueID,
                            entity.ExpandPeriodID,
                            i,
                            DateTime.Now,
                            SystemUsers.UserID
                            ));
                    pl.addParameter("@PeriodRecord" + i, SqlDbType.NVarChar, 4000, Convert.ToString(entity.PeriodRecord));
                    pl.addParameter("@NextPeriod" + i, SqlDbType.NVarChar, 4000, Convert.ToString(entity.NextPeriod));
                    pl.addParameter("@Upgrade" + i, SqlDbType.NVarChar, 4000, Convert.ToString(entity.Upgrade));
                    sb.AppendLine(" IF @@ERROR<>0 BEGIN ROLLBACK Return end ");
                }
            }
            // This select runs only when nothing rolled back, so an empty result below signals
            // failure.
            sb.AppendLine(" select 1 ");
            sb.AppendLine(" commit TRANSACTION ");
            DataTable dt=new DataTable();
            //执行事件
           rtnData=DataSource.Query(sb.ToString(), pl, dt);
            if (dt.HasErrors || dt.Rows.Count==0)
            {
                rtnData.Code = -1;
                rtnData.Summary = "保存项目洽谈情况失败!";
            }
            return rtnData;
        }
        public ReriodRecordService()
        {
            
        }

        public NSList<ReriodRecordEntity> QueryByProjectID(long ClueID)
        {

            // Rows are filtered by expansion clue ID. A left join finds the period name, so a
            // record without a match keeps a null ExpandPeriodName.
            string strSql = @"select pp.ExpandPeriodID,pp.PeriodRecord,pp.NextPeriod,pp.Upgrade,
                pvPropertyType.ParamValueName as  ExpandPeriodName 
                 from ProjectExpand_PeriodRecord pp
                left join System_ParamValue pvPropertyType on pvPropertyType.ParamTypeID = 300504
                and pvPropertyType.ParamValue = pp.ExpandPeriodID
                where pp.ExpandClueID=" + ClueID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return new NSList<ReriodRecordEntity>(dt);
        }
    }
}
