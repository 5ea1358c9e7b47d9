/*
 * Reads, saves and deletes talk records in ProjectExpand_TalkRecord. Single-record and per-clue
 * reads share GetList, which joins in the talking user's name and the content type's name and
 * derives a talk type name. Save inserts through the ProjectExpand_TalkRecord_Add procedure when
 * the entity's ID is zero and writes the new ID back. Otherwise it updates the existing row.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using System.Data;
using COSystemLib.Base;
using ObteLix.PrecinctExpand.Model;

namespace ObteLix.PrecinctExpand.Service
{
    public class TalkRecordService
    {
        public TalkRecordEntity Get(long id)
        {
            // Both zero and several matching rows give null.
            List<TalkRecordEntity> results = GetList("AND a.ID=" + id);
            if (results.Count == 1)
                return results[0];
            return null;
        }

        public ReturnCode Save(TalkRecordEntity entity)
        {
            ReturnCode returnCode;
            // An ID of zero marks a new record; if the insert fails, the ID stays zero.
            if (entity.ID == 0)
            {
                int id;
                returnCode = Add(entity, out id);
                entity.ID = id;
            }
            else
            {
                returnCode = Update(entity);
            }

            return returnCode;
        }

        public ReturnCode Delete(long id)
        {
            string strSql = "DELETE FROM ProjectExpand_TalkRecord WHERE ID=@ID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);

            return DataSource.Execute(strSql, parameters);
        }

        /// <summary>
        /// 根据线索编号获取对应线索的洽谈记录
        /// </summary>
        /// <param name="clueID">线索编号</param>
        /// <returns>洽谈记录列表</returns>
        public List<TalkRecordEntity> GetListByClueID(long clueID)
        {
            return GetList("AND ExpandClueID=" + clueID);
        }

        private List<TalkRecordEntity> GetList(string where)
        {
            // Inner joins drop records whose user or content type has no match. TalkType 1 and 2
            // map to the first-talk and in-depth-talk names, and any other value maps to an empty
            // name. Rows are ordered by talk time, and the filter must begin with AND.
            string strSql = @"
SELECT a.*,
       CASE TalkType WHEN 1 THEN '首次洽谈' WHEN 2 THEN '深入洽谈' ELSE '' END TalkTypeName,
       b.UserName TalkUserName,
       c.ParamValueName TalkContentTypeName
FROM ProjectExpand_TalkRecord a
JOIN System_Users b ON a.TalkUserID=b.UserID
JOIN System_ParamValue c ON a.TalkContentType=c.ParamValue AND c.ParamTypeID=300505
WHERE 1=1 " + where + " ORDER BY TalkDateTime";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            return new NSList<TalkRecordEntity>(dt);
        }

        private ReturnCode Add(TalkRecordEntity entity, out int id)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ExpandClueID", SqlDbType.BigInt, 8, entity.ExpandClueID);
            param.addParameter("@TalkType", SqlDbType.Int, 8, entity.TalkType);
            param.addParameter("@TalkUserID", SqlDbType.BigInt, 8, entity.TalkUserID);
            param.addParameter("@TalkDateTime", SqlDbType.DateTime, 8, entity.TalkDateTime);
            param.addParameter("@TalkContentType", SqlDbType.Int, 8, entity.TalkContentType);
            param.addParameter("@TalkContent", SqlDbType.VarChar, 2000, entity.TalkContent);
            // The creator is taken from SystemUsers.UserID, not from the entity.
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("ProjectExpand_TalkRecord_Add", param, dt);

            // The first result cell is read as the new ID only when the code is 100; otherwise the
            // out value stays 0.
            id = 0;
            if (returnCode.Code == 100)
            {
                id = Convert.ToInt32(dt.Rows[0][0]);
            }

            return returnCode;
        }

        private ReturnCode Update(TalkRecordEntity entity)
        {
            // An update leaves the clue and talk type unchanged. The update time comes from the
            // database clock and the user from SystemUsers.UserID.
            string strSql = @"
UPDATE ProjectExpand_TalkRecord
SET TalkUserID      = @TalkUserID,     
    TalkDateTime    = @TalkDateTime,
    TalkContentType = @TalkContentType,
    TalkContent     = @TalkContent,
    UpdateDateTime  = GETDATE(),
    UpdateUserID    = @UpdateUserID
WHERE ID=@ID";

            ParameterList param = new ParameterList();
            param.addParameter("@TalkUserID", SqlDbType.BigInt, 8, entity.TalkUserID);
            param.addParameter("@TalkDateTime", SqlDbType.DateTime, 8, entity.TalkDateTime);
            param.addParameter("@TalkContentType", SqlDbType.Int, 8, entity.TalkContentType);
            param.addParameter("@TalkContent", SqlDbType.VarChar, 2000, entity.TalkContent);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            param.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);

            return DataSource.Execute(strSql, param);
        }
    }
}
