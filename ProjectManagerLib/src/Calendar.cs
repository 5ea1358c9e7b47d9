/*
 * Writes schedule entries in Project_Calendar: add inserts one and reads back its new identity,
 * while Update and Del change or remove one by ID. SqlDate turns date text into a value a datetime
 * column can hold. The static Update builds a SET list from a hashtable for whatever table and
 * WHERE clause the caller gives, adding its parameters to the caller's list. CalendarDaily adds
 * nothing to Calendar.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ProjectManagerLib
{
    /// <summary>日程(Project_Calendar)：周计划的计划事项各有一条</summary>
    public class Calendar
    {
        /// <summary>新日程的 ID，失败为 0</summary>
        public long add(string topic, string location, string content, string beginDate, string endDate,
            string isAllDay, string isRemind, string userID, string isTo, long createUserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Topic", SqlDbType.NVarChar, 250, topic);
            pl.addParameter("@Location", SqlDbType.NVarChar, 250, (object)location ?? System.DBNull.Value);
            pl.addParameter("@Content", SqlDbType.NVarChar, 500, content);
            // Date text goes through SqlDate, so a value the datetime column cannot hold is stored
            // as NULL.
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, Calendar.SqlDate(beginDate));
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, Calendar.SqlDate(endDate));
            pl.addParameter("@IsAllDay", SqlDbType.Int, 0, PublicFuction.CNullToInt(isAllDay));
            pl.addParameter("@IsRemind", SqlDbType.Int, 0, PublicFuction.CNullToInt(isRemind));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            pl.addParameter("@IsTo", SqlDbType.Int, 0, PublicFuction.CNullToInt(isTo));
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, createUserID);
            DataTable dt = new DataTable();
            // Insert and Scope_Identity run in one batch, so the ID read back is that of the row
            // just inserted in this scope.
            DataSource.Query("Insert Into Project_Calendar(Topic,Location,Content,BeginDate,EndDate,IsAllDay,IsRemind,UserID,IsTo,CreateUserID,CreateDateTime)"
                + " Values(@Topic,@Location,@Content,@BeginDate,@EndDate,@IsAllDay,@IsRemind,@UserID,@IsTo,@CreateUserID,GetDate());Select Scope_Identity()", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>改一条日程：ht 的键为列，值为新值(以 "Exp※" 开头的为 SQL 表达式)</summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            ParameterList pl = new ParameterList();
            // The key parameter is named @KeyID so it cannot clash with the @V0, @V1 names that
            // the shared Update adds to the same list.
            pl.addParameter("@KeyID", SqlDbType.BigInt, 0, id);
            return Update("Project_Calendar", ht, "ID=@KeyID", pl);
        }

        /// <summary>删一条日程</summary>
        public ReturnCode Del(long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return DataSource.Execute("Delete From Project_Calendar Where ID=@ID", pl);
        }

        /// <summary>日期文本作参数值：空、不是日期或 SQL Server 的 datetime 存不下的为 NULL</summary>
        internal static object SqlDate(string text)
        {
            DateTime date = PublicFuction.CNullToDate(text);
            // SQL Server datetime starts at year 1753, so any earlier value is sent as NULL, such
            // as DateTime.MinValue with year 1. DateTime.MaxValue is sent as NULL as well.
            return date.Year < 1753 || date == DateTime.MaxValue ? (object)DBNull.Value : date;
        }

        /// <summary>
        /// "Update table Set ... Where where"：ht 的值作参数，以 "Exp※" 开头的值为调用方给的 SQL 表达式
        /// </summary>
        internal static ReturnCode Update(string table, Hashtable ht, string where, ParameterList pl)
        {
            System.Text.StringBuilder sets = new System.Text.StringBuilder();
            int i = 0;
            foreach (DictionaryEntry entry in ht)
            {
                string text = PublicFuction.CNullToStr(entry.Value);
                // Every pair but the first is preceded by a comma, and the key goes in as the
                // column name.
                sets.Append(sets.Length > 0 ? "," : "").Append(entry.Key).Append("=");
                if (text.StartsWith("Exp" + PublicFunction.ars))
                {
                    // An expression value keeps the text after its four-character prefix and is
                    // written into the statement as SQL, taking no parameter.
                    sets.Append(text.Substring(4));
                }
                else
                {
                    sets.Append("@V" + i);
                    pl.addParameter("@V" + i, entry.Value ?? System.DBNull.Value);
                    // i counts only parameters, so expressions leave no gaps. Take Topic "A",
                    // EndDate an expression and Content "B", met in that order: they give
                    // Topic=@V0, then EndDate set to the expression, then Content=@V1.
                    i++;
                }
            }
            // The where text is added as given, so any parameters it names must already be in the
            // pl that the caller supplies.
            return DataSource.Execute("Update " + table + " Set " + sets + " Where " + where, pl);
        }
    }

    /// <summary>日程(同 Calendar)</summary>
    public class CalendarDaily : Calendar
    {
    }
}
