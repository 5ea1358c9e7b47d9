/*
 * Writes, deletes and reads the rows in SR_Service_RemindUsers that link one remind to its
 * targets, sending SQL through DataSource. The class keeps no state, so every call builds its own
 * ParameterList and command text. Insert and Delete bind their values as typed parameters.
 * GetEntity runs Get's joined query and turns each returned row into an entity through
 * ConvertEntity.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;

namespace ServiceLib
{
	public class ServiceRemindUsers
	{
        /// <summary>
        /// Adds one target row. The creation time is bound as VarChar(20) text made by
        /// DateTimeExtend.ToDateTimeString, not as a SQL date type.
        /// </summary>
        public ReturnCode Insert(ServiceRemindUsersEntity remind)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RemindID", SqlDbType.BigInt, 8, remind.RemindID);
            pl.addParameter("@RemindTargetType", SqlDbType.Int, 4, remind.RemindTargetType);
            pl.addParameter("@RemindTargetID", SqlDbType.BigInt, 8, remind.RemindTargetID);
            pl.addParameter("@CreateDateTime", SqlDbType.VarChar, 20, DateTimeExtend.ToDateTimeString(remind.CreateDateTime));
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, remind.CreateUserID);
            StringBuilder msgInsertSql = new StringBuilder();
            msgInsertSql.AppendLine("Insert into  SR_Service_RemindUsers(RemindID,RemindTargetType,RemindTargetID,CreateDateTime,CreateUserID)");
            msgInsertSql.AppendLine("     values(@RemindID,@RemindTargetType,@RemindTargetID,@CreateDateTime,@CreateUserID)");
            msgInsertSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(msgInsertSql.ToString(), pl, dt);
            return rc;
        }

        /// <summary>
        /// Takes a comma-separated list of remind IDs and deletes the target rows of those reminds.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            List<string> idNames = new List<string>();
            if (ids != null)
            {
                // Each part that parses as a long gets its own numbered parameter, and parts that
                // do not parse are skipped. For "5, x,7" the parameters are @ID0=5 and @ID1=7, and
                // the clause becomes in(@ID0,@ID1).
                foreach (string part in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(part.Trim(), out id))
                    {
                        // Naming by the count of names added so far keeps each parameter name
                        // unique and in step with its value.
                        string idName = "@ID" + idNames.Count;
                        pl.addParameter(idName, SqlDbType.BigInt, 8, id);
                        idNames.Add(idName);
                    }
                }
            }
            rc= DataSource.Execute("Delete from SR_Service_RemindUsers where RemindID in(" + string.Join(",", idNames.ToArray())+")", pl);
            return rc;
        }

        /// <summary>
        /// Calls the string overload so that a single ID goes through the same parameterised path.
        /// </summary>
        public ReturnCode Delete(long id)
        {
           return  Delete(id.ToString());
        }

        /// <summary>
        /// Returns one entity per target row of the remind, or an empty list when Get finds no
        /// rows.
        /// </summary>
        public List<ServiceRemindUsersEntity> GetEntity(long id)
        {
            
            DataTable dt = Get(id);
            List<ServiceRemindUsersEntity> ls = new List<ServiceRemindUsersEntity>();
            ServiceRemindUsersEntity remindUsersEntity;
            foreach (DataRow dr in dt.Rows)
            {
                remindUsersEntity= ConvertEntity(dr);
                ls.Add(remindUsersEntity);
            }
            return ls;
        }

        /// <summary>
        /// Maps the IDs, the target type and the RemindTargetName column that Get computes, not a
        /// stored name.
        /// </summary>
        private ServiceRemindUsersEntity ConvertEntity(DataRow dr)
        {   
            return new ServiceRemindUsersEntity {
                RemindID = PublicFuction.CNullToInt64(dr["RemindID"]),
                RemindTargetID = PublicFuction.CNullToInt64(dr["RemindTargetID"]),
                RemindTargetType = PublicFuction.CNullToInt(dr["RemindTargetType"]),
                RemindTargetName = PublicFuction.CNullToStr(dr["RemindTargetName"])
            
            };
        }

        private DataTable Get(long remindID)
        {

            StringBuilder remindSql = new StringBuilder();

            // The CASE picks the display name by target type: 4 reads System_Users, 1 reads
            // System_ParamValue, 6 reads System_Roles, and any other type yields an empty string.
            remindSql.AppendLine("select A.*,\tcase RemindTargetType \twhen 4 then uo.UserName\twhen 1 then pv.ParamValueName when 6 then ro.RoleName\telse '' end as RemindTargetName ");
            remindSql.AppendLine(" from SR_Service_RemindUsers a   WITH(NOLOCK) ");
            // Putting the target type in the join condition means only targets of that type are
            // matched against user IDs.
            remindSql.AppendLine("left join System_Users uo   WITH(NOLOCK) on a.RemindTargetID=uo.UserID and a.RemindTargetType=4  ");
            remindSql.AppendLine("left join System_ParamValue pv   WITH(NOLOCK) on a.RemindTargetID=pv.ParamValue and pv.ParamTypeID='10400501' and a.RemindTargetType=1 ");
            remindSql.AppendLine("left join System_Roles ro WITH(NOLOCK) on a.RemindTargetID = ro.RoleID");
            // remindID is a long, so its text is only digits and an optional minus sign.
            remindSql.AppendLine(" where RemindID=" + remindID);
            DataTable dt = new DataTable();

            DataSource.Query(remindSql.ToString(),null,dt);
       

            return dt;
        }
	}
}
