/*
 * Reads a question's change log, adds the creating user's name and company name, turns each row
 * into a ServiceQuestionChangeLogEntity and serializes the list to JSON. GetLogListJson chains
 * QueryByQuestID, the DataTable overload of ConvetToList and PublicFunction.List2Json, in that
 * order. A static helper maps log types to display labels.
 */
using OnlineServiceLib.GlobalVar;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Collections.Generic;

namespace OnlineServiceLib.Ado
{
    public class ServiceQuestionChangeLog
    {
        public DataTable QueryByQuestID(long questID)
        {
            // Left joins keep log rows whose user or company has no match, with null names. The
            // query sets no ORDER BY, so row order is left to the database.
            string sql = "select cl.*,u.UserName as CreateUserName,sc.CompanyName CreateCompanyName from Service_Quest_ChangeLog cl left join System_Users u on u.UserID = cl.CreateUserID left join Service_Company  sc on sc.CompanyID=cl.CreateCompanyID where QuestID=@QuestID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestID", SqlDbType.BigInt, 0, questID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            return dt;
        }

        public string GetLogListJson(long questID)
        {
            DataTable dt = QueryByQuestID(questID);
            List<ServiceQuestionChangeLogEntity> datasource=ConvetToList(dt);
            return PublicFunction.List2Json(datasource);
        }
        /// <summary>
        /// Returns an empty list, never null, for a null or empty table, and otherwise one entity
        /// per row in table order.
        /// </summary>
        public List<ServiceQuestionChangeLogEntity> ConvetToList(DataTable dt)
        {
            List<ServiceQuestionChangeLogEntity> List = new List<ServiceQuestionChangeLogEntity>();
            if(dt!=null && dt.Rows.Count>0)
            {
                for(int i=0;i<dt.Rows.Count;i++)
                {
                    List.Add(ConvetToList(dt.Rows[i]));
                }
            }
            return List;
        }
        /// <summary>
        /// A null row yields an entity with default values. Otherwise each listed column goes
        /// through a PublicFuction converter, so every one must exist in the row or the DataRow
        /// indexer throws.
        /// </summary>
        public ServiceQuestionChangeLogEntity ConvetToList(DataRow dr)
        {
                ServiceQuestionChangeLogEntity entity=new ServiceQuestionChangeLogEntity();
                if (dr != null)
                {
                entity.BussinessID	= PublicFuction.CNullToInt64(dr["BussinessID"]);
                entity.CreateCompanyID	= PublicFuction.CNullToInt64(dr["CreateCompanyID"]);
                entity.CreateCompanyName	= PublicFuction.CNullToStr(dr["CreateCompanyName"]);
                entity.CreateTime	= PublicFuction.CNullToDate(dr["CreateTime"]);
                entity.CreateUserID	= PublicFuction.CNullToInt64(dr["CreateUserID"]);
                entity.CreateUserName	= PublicFuction.CNullToStr(dr["CreateUserName"]);
                entity.ID	= PublicFuction.CNullToInt64(dr["ID"]);
                // LogType is stored as an integer and cast directly, so an unknown value becomes
                // an unnamed enum value that GetLogTypeName reports as 未知.
                entity.LogType	= (QuestChangeLogType)PublicFuction.CNullToInt(dr["LogType"]);
                entity.QuestID	= PublicFuction.CNullToInt64(dr["QuestID"]);
                entity.OldSummary	= PublicFuction.CNullToStr(dr["OldSummary"]);
                entity.Summary = PublicFuction.CNullToStr(dr["Summary"]);
                }
                return entity;
        }
        
        /// <summary>
        /// 日志类型描述转换
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetLogTypeName(QuestChangeLogType type)
        {

            string name = string.Empty;
            // Every log type without its own case falls back to 未知.
            switch (type)
            {
                case QuestChangeLogType.CreateQuest:
                    name = "创建问题"; break;
                case QuestChangeLogType.DeleteQuest:
                    name = "删除问题"; break;
                case QuestChangeLogType.SubmitReply:
                    name = "提交回答"; break;
                case QuestChangeLogType.UpdateQuest:
                    name = "修改问题"; break;
                case QuestChangeLogType.UpdateState:
                    name = "修改状态"; break;
                case QuestChangeLogType.UpdateViewRight:
                    name = "修改公开属性"; break;
                default:
                    name = "未知"; break;
            }
            return name;

        }
    }
}
