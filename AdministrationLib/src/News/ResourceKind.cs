/*
 * Lists news kinds from WEB_ResourceKind. It filters by @IsAppShow and @State only when h holds
 * those keys, and orders the rows by KindID.
 */
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace AdministrationLib.News
{
    /// <summary>新闻分类(WEB_ResourceKind)，KindID 每级两位</summary>
    public class ResourceKind
    {
        /// <summary>分类(KindId、KindName、Parent、Layer ...)，h 的 @IsAppShow、@State 为条件</summary>
        public DataTable QueryKind(Hashtable h)
        {
            // KindID is returned as KindId. Where 1=1 lets each filter start with " And".
            string sql = "Select KindID As KindId,KindName,Parent,Layer,IsLeaf,AncestorID,AncestorName,Flag,State From WEB_ResourceKind With(NoLock) Where 1=1";
            ParameterList pl = new ParameterList();
            if (h.ContainsKey("@IsAppShow"))
            {
                sql += " And IsAppShow=@IsAppShow";
                pl.addParameter("@IsAppShow", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@IsAppShow"]));
            }
            if (h.ContainsKey("@State"))
            {
                sql += " And State=@State";
                pl.addParameter("@State", SqlDbType.Int, 0, PublicFuction.CNullToInt(h["@State"]));
            }
            DataTable dt = new DataTable();
            // Sorting compares KindID as text, so "01" comes before "0101", which comes before
            // "02".
            DataSource.Query(sql + " Order By KindID", pl, dt);
            return dt;
        }
    }
}
