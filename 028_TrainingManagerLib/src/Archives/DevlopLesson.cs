/*
 * Reads development-lesson archive data for the signed-in user. The two Hashtable methods turn the
 * caller's filters into a parameter list, append @UserID and fill a new DataTable from a stored
 * procedure. The string overload appends a raw SQL fragment to a fixed select.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;


namespace TrainingManagerLib.Archives
{
    public class DevlopLesson : BusinessBase
    {
        public DevlopLesson()
            : base("TR_Archives_DevlopLesson")
        {
        }

        public DataTable Query(System.Collections.Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Table = new DataTable();
            // @UserID always comes from SystemUsers.UserID and is added after the caller's own
            // parameters.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("TR_Archives_DevlopLesson_Query", pl, Table);
            return Table;
        }

        public DataTable ReportList(System.Collections.Hashtable ht)
        {
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable Table = new DataTable();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("TR_Archives_DevlopLesson_ReportList", pl, Table);
            return Table;
        }

        public DataTable Query(String Condition)
        {
            String Sql = @"Select A.* From TR_Archives_DevlopLesson_Query A WITH(NOLOCK)
                Where 1=1 ";
            // Condition is appended right after "Where 1=1 ", so it must begin with its own " And
            // ...". An empty or null Condition adds nothing and returns every row.
            Sql += Condition;

            DataTable Table = new DataTable();
            DataSource.Query(Sql, null, Table);
            return Table;
        }
    }
}
