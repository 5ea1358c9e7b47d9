using System.Collections;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// The posts (System_Post, each in a group), the businesses (职位, System_Business, each on a post) and the
    /// grade levels a business may have (System_BusinessGrade) that the HR system syncs. PostID, BusinessID,
    /// GroupsTypeID and GradeLevelID are the values of parameter types 30, 10400501, 1040051160 and 1040051170.
    /// </summary>
    public class SystemPostBusiness : BusinessBase
    {
        private static DataTable Select(string sql)
        {
            DataTable dt = new DataTable();
            DataSource.Query(sql, dt);
            return dt;
        }

        private int Write(string table, OperatorType operatorType, Hashtable columns, string condition, ParameterList conditionParameters = null)
        {
            TableName = table;
            return submit(operatorType, columns, condition, conditionParameters);
        }

        /// <summary>The posts that the condition (" and ...") picks.</summary>
        public DataTable selectParamAll(string condition)
        {
            return Select("select * from System_Post WITH(NOLOCK) where 1=1 " + condition);
        }

        public int add(Hashtable columns)
        {
            return Write("System_Post", OperatorType.Add, columns, null);
        }

        public int update(Hashtable columns, long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return Write("System_Post", OperatorType.Update, columns, "And ID=@ID", pl);
        }

        /// <summary>The posts (alias A) that the condition picks, with the name of their group (GroupsTypeName).</summary>
        public DataTable QueryPost(string condition)
        {
            return Select("select A.*, G.GroupsTypeName from System_Post A WITH(NOLOCK) left join System_GroupsType G WITH(NOLOCK) on G.GroupsTypeID = A.GroupsTypeID where 1=1 " + condition);
        }

        /// <summary>As QueryPost: the condition names the group and the post.</summary>
        public DataTable QueryPostByGroups(string condition)
        {
            return QueryPost(condition);
        }

        /// <summary>The businesses that the condition (" and ...") picks.</summary>
        public DataTable selectBusinessAll(string condition)
        {
            return Select("select * from System_Business WITH(NOLOCK) where 1=1 " + condition);
        }

        public int addBusiness(Hashtable columns)
        {
            return Write("System_Business", OperatorType.Add, columns, null);
        }

        public int updateBusiness(Hashtable columns, long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            return Write("System_Business", OperatorType.Update, columns, "And ID=@ID", pl);
        }

        /// <summary>The links of businesses and grade levels that the condition (" and ...") picks.</summary>
        public DataTable selectGradeAll(string condition)
        {
            return Select("select * from System_BusinessGrade WITH(NOLOCK) where 1=1 " + condition);
        }

        public int addGrade(Hashtable columns)
        {
            return Write("System_BusinessGrade", OperatorType.Add, columns, null);
        }
    }
}
