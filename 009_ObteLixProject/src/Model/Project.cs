/*
 * Project.ProjectSearch turns a condition string such as "PageSize=20§CurrentPage=1" into a
 * Hashtable through StringToHashTable, maps its entries onto typed stored-procedure parameters,
 * runs the search procedure and returns the rows it fills into a new DataTable.
 */
namespace ObteLix.Project.Model
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Web;

    /// <summary>
    /// 项目
    /// </summary>
    public class Project
    {
        /// <summary>
        /// 项目查询列表
        /// </summary>
        /// <param name="Condition">The condition.</param>
        /// <returns>DataTable.</returns>
        public DataTable ProjectSearch(string Condition)
        {
            var _Condition = new System.Collections.Hashtable();
            // Pairs are split on '§' and keys from values on '=', without URL decoding, so
            // "PageSize=20§ProjectName=abc" gives {PageSize:"20", ProjectName:"abc"}.
            _Condition = StringToHashTable(Condition, '§', '=', false);
            COSystemLib.Base.ParameterList _ParameterList = new COSystemLib.Base.ParameterList();
            // A key absent from the condition string reads back as null from the Hashtable, so
            // each parameter's value depends on how CNullToInt or CNullToStr treat null.
            _ParameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(_Condition["PageSize"]));
            _ParameterList.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(_Condition["CurrentPage"]));
            _ParameterList.addParameter("@ProjectState", System.Data.SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(_Condition["ProjectState"]));
            _ParameterList.addParameter("@ProjectType", System.Data.SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(_Condition["ProjectType"]));
            _ParameterList.addParameter("@ContractState", System.Data.SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(_Condition["ContractState"]));
            _ParameterList.addParameter("@ProjectName", System.Data.SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(_Condition["ProjectName"]));
            _ParameterList.addParameter("@ProjectNumber", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(_Condition["ProjectNumber"]));
            _ParameterList.addParameter("@OwnerDepartmentID", System.Data.SqlDbType.VarChar, 16, COSystemLib.Base.PublicFuction.CNullToStr(_Condition["OwnerDepartmentID"]));
            _ParameterList.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(_Condition["BeginDate"]));
            _ParameterList.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(_Condition["EndDate"]));
            DataTable d = new DataTable();
            // The procedure fills d, which is returned whether or not rows were found.
            COSystemLib.Base.ReturnCode _Return = COSystemLib.DataSource.RunProc("Project_ProjectForSelect_Search", _ParameterList, d);
            return d;
        }

        /// <summary>
        /// 字符串转化为哈希表
        /// </summary>
        /// <param name="condition_string">The condition_string.</param>
        /// <param name="p_1">The p_1.</param>
        /// <param name="p_2">The p_2.</param>
        /// <param name="need_decode">if set to <c>true</c> [need_decode].</param>
        /// <returns>Hashtable.</returns>
        public static Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] a = new char[] { p_1 };
            char[] b = new char[] { p_2 };
            string[] arr = new string[0];
            var ht = new Hashtable();
            // A null condition_string throws here, and an empty one yields one empty segment that
            // is later skipped.
            arr = condition_string.Split(a);
            for (int i = 0; i < arr.Length; i++)
            {
                // The key is the text before the first '='.
                string c = arr[i].Split(b)[0];
                // The value is only the text between the first and second '=', so "a=b=c" gives
                // "b", and "a" with no '=' gives an empty value.
                string d = arr[i].Split(b).Length > 1 ? arr[i].Split(b)[1] : string.Empty;
                if (need_decode)
                    d = HttpUtility.UrlDecode(d);
                // Empty keys, as from "§§" or a leading '=', are dropped.
                if (c.Length == 0)
                    continue;
                // Hashtable.Add throws ArgumentException on a repeated key such as "a=1§a=2".
                ht.Add(c, d);
            }
            return ht;
        }
    }
}
