/*
 * Adds and deletes the records kept under check result details. Add inserts one record and reads
 * its new identity in the same batch. DeleteReCheck turns a bracketed id list into a plain comma
 * list and deletes every record of those details in one statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.CheckHouseLib
{
    /// <summary>The records under the check result details (CheckHouse_CheckResultDetailRecode).</summary>
    public class CCheckResultDetailRecode : CBase
    {
        public CCheckResultDetailRecode()
        {
        }

        /// <summary>Adds a record; ID gives the new record's ID, 0 where the insert failed.</summary>
        public bool Add(CCheckResultDetailRecodeBase x, out int ID)
        {
            // SCOPE_IDENTITY runs in the same batch, so the new ID comes back as the single row of
            // dt.
            string strSql = "insert into CheckHouse_CheckResultDetailRecode(CheckResultDetailID,Type,OrderID,Content,Remark,AssistID,AssistName,CreateUserID,CreateDate,UpdateUserID,UpdateDate,ipadId,ipadParentId,ipadLinkId,IsSolved)"
                + " values(@CheckResultDetailID,@Type,@OrderID,@Content,@Remark,@AssistID,@AssistName,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@ipadId,@ipadParentId,@ipadLinkId,@IsSolved)"
                + " SELECT SCOPE_IDENTITY() as ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckResultDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.CheckResultDetailID));
            pl.addParameter("@Type", SqlDbType.VarChar, 50, x.Type);
            pl.addParameter("@OrderID", SqlDbType.Int, 0, PublicFuction.CNullToInt(x.OrderID));
            pl.addParameter("@Content", SqlDbType.NVarChar, 4000, x.Content);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 4000, x.Remark);
            pl.addParameter("@AssistID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.AssistID));
            pl.addParameter("@AssistName", SqlDbType.NVarChar, 500, x.AssistName);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.CreateUserID));
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 0, SqlDate(x.CreateDate));
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(x.UpdateUserID));
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 0, SqlDate(x.UpdateDate));
            pl.addParameter("@ipadId", SqlDbType.Int, 0, PublicFuction.CNullToInt(x.ipadId));
            pl.addParameter("@ipadParentId", SqlDbType.Int, 0, PublicFuction.CNullToInt(x.ipadParentId));
            pl.addParameter("@ipadLinkId", SqlDbType.Int, 0, PublicFuction.CNullToInt(x.ipadLinkId));
            // IsSolved goes through as given, without the conversion that the other numeric fields
            // get.
            pl.addParameter("@IsSolved", SqlDbType.Int, 0, x.IsSolved);
            ID = 0;
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(strSql, pl, dt);
            // Here only a code above zero counts as success, so a zero code leaves ID 0 and
            // returns false.
            if (result.Code > 0 && dt.Rows.Count > 0)
            {
                ID = PublicFuction.CNullToInt(dt.Rows[0][0]);
                return ID > 0;
            }
            return false;
        }

        /// <summary>
        /// Deletes the records of the check result details given as an ID list in brackets, as
        /// "(12,13,0)"; a part that is no number is left out.
        /// </summary>
        public bool DeleteReCheck(string detailIds)
        {
            List<string> ids = new List<string>();
            // The text is trimmed, stripped of its brackets, then split, so "(12, ab,13)" gives
            // "12", " ab" and "13", and only 12 and 13 parse. A null list becomes empty and yields
            // no ids.
            foreach (string part in (detailIds ?? string.Empty).Trim().TrimStart('(').TrimEnd(')').Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    // Re-formatting the parsed value means only number text reaches the SQL
                    // parameter.
                    ids.Add(id.ToString());
                }
            }
            // With no usable id nothing is deleted and the result is false.
            if (ids.Count == 0)
            {
                return false;
            }
            // The whole list goes as one parameter and is expanded by dbo.f_splitstr into the F1
            // values matched here.
            string strSql = "delete from CheckHouse_CheckResultDetailRecode where CheckResultDetailID in (SELECT F1 FROM dbo.f_splitstr(@IDs,','))";
            ParameterList pl = new ParameterList();
            pl.addParameter("@IDs", SqlDbType.VarChar, 0, string.Join(",", ids.ToArray()));
            ReturnCode result = DataSource.Execute(strSql, pl);
            // Any code not below zero counts as success.
            return result.Code >= 0;
        }

        /// <summary>
        /// This follows the same rule as CCheckResult: DateTime.MinValue goes to the database as
        /// NULL.
        /// </summary>
        private static object SqlDate(DateTime value)
        {
            return value == DateTime.MinValue ? (object)DBNull.Value : value;
        }
    }
}
