using System.Collections;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The groups (族群) of posts that the HR system syncs (System_GroupsType); GroupsTypeID is the group's value of parameter type 1040051160.</summary>
    public class SystemGroupsType : BusinessBase
    {
        public SystemGroupsType()
            : base("System_GroupsType")
        {
        }

        /// <summary>The groups that the condition (" and ...") picks.</summary>
        public DataTable selectParamAll(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_GroupsType WITH(NOLOCK) where 1=1 " + condition, dt);
            return dt;
        }

        /// <summary>Adds a group with the given columns; the new ID, a negative code where it fails.</summary>
        public int add(Hashtable columns)
        {
            return submit(OperatorType.Add, columns, null);
        }

        /// <summary>Sets the given columns of the group with that ID.</summary>
        public int update(Hashtable columns, long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return submit(OperatorType.Update, columns, "And ID=@ID", pl);
        }
    }
}
