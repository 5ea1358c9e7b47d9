/*
 * Builds and runs SQL against Quality_SurveyAnswer through COSystemLib.DataSource for inserting,
 * updating, deleting and paged reading of answer rows. Insert and update take a Hashtable whose
 * keys are column names and whose values are column values, walked in the table's own enumeration
 * order, and a blank value becomes SQL NULL. Paged reads number rows with ROW_NUMBER over the
 * given order and take one page by zero-based page index. The condition and orderby strings are
 * appended to the SQL as written.
 */
using COSystemLib.Base;
using System;
using System.Text;
using System.Data;
using COSystemLib;

namespace WyglClass.Survey
{
    public class SurveyAnswer
    {
        public ReturnCode InsertSurveyAnswer(System.Collections.Hashtable ht,out long id)
        {
           System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
           System.Text.StringBuilder strSql = new System.Text.StringBuilder();
           System.Text.StringBuilder strField = new System.Text.StringBuilder();
           System.Text.StringBuilder strValue = new System.Text.StringBuilder();
           // Column and value lists are filled in the same pass, so the nth column always pairs
           // with the nth value; a null value would throw on ToString.
           while (myEnumerator.MoveNext())
           {
               // Spaces are stripped from each key and ']' is doubled so the name stays inside its
               // brackets.
               strField.Append("["+SqlColumnName(PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ",""))+"],");
               if (!myEnumerator.Value.ToString().Equals(""))
               {
                   strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
               }
               else
               {
                   strValue.Append("Null,");
               }
           }
           // With an empty table no statement is built and an empty string goes to Query; id is 0
           // whenever no row comes back.
           if (strField.Length > 0)
           {
               strSql.AppendLine("Insert Into Quality_SurveyAnswer ");
               strSql.AppendLine("(");
               // Substring drops the trailing comma left by the loop.
               strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
               strSql.AppendLine(")");
               strSql.AppendLine("values");
               strSql.AppendLine("(");
               strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
               strSql.AppendLine(")");
               // Returns the new identity as the only result, read back into id.
               strSql.AppendLine("select SCOPE_IDENTITY()");
            }
           DataTable dt = new DataTable();
           ReturnCode rt=DataSource.Query(strSql.ToString(), null,dt);
           id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
           return rt;
        }
        public ReturnCode UpdateSurveyAnswer(System.Collections.Hashtable ht,long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update Quality_SurveyAnswer Set");
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                // i marks whether the first pair has been written, so commas go only between
                // assignments.
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append("[" + SqlColumnName(myEnumerator.Key.ToString()) + "]=");
                // Values are trimmed only for the blank test; whitespace-only becomes Null, and
                // anything else is written untrimmed with quotes doubled.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            if (strSql.Length > 0)
            {
                
                strSql.AppendLine(" Where ID="+id);
            }
            ReturnCode rt = DataSource.Execute(strSql.ToString(), null);
            return rt;
        }

        public ReturnCode DeleteSurveyAnswer(string  ids)
        {
            ReturnCode rc = new ReturnCode();
            // Numeric pieces of the comma list stay bare; other pieces become quoted literals.
            string safeIds = ids == null ? null : string.Join(",", Array.ConvertAll<string, string>(ids.Split(','), SqlNumber));
            rc = DataSource.Execute("Delete From Quality_SurveyAnswer Where id in(" + safeIds + ")", null);
            return rc;
        }

        public ReturnCode DeleteSurveyAnswer(long  id)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete From Quality_SurveyAnswer Where id =" + id, null);
            return rc;
        }

        public DataTable GetSurveyAnswerByQuery(int pageSize, int currentPage, string condition,string orderby,out int totalCount)
        {
           orderby=string.IsNullOrEmpty(orderby)?"A.ID desc":orderby;
           System.Text.StringBuilder strSql = new System.Text.StringBuilder();
           strSql.AppendLine("select * from ");
           strSql.AppendLine("(");
           // orderby defaults to newest ID first and is placed inside OVER as written.
           strSql.AppendLine("\t    select row_number()over (order by "+orderby+") rowIndex,");
           strSql.AppendLine("         a.*");
           strSql.AppendLine("     from Quality_SurveyAnswer a WITH(NOLOCK)");
           strSql.AppendLine("     where 1=1 "+condition);
           strSql.AppendLine(") t");
           // currentPage is zero-based: pageSize 20 and currentPage 2 select rowIndex 41 to 60.
           strSql.AppendLine("where t.rowIndex between "+(pageSize*currentPage+1)+" and  "+(pageSize*(currentPage+1)));
           strSql.AppendLine("");
           // A second statement counts every matching row, and it is read from the second result
           // table into totalCount.
           strSql.AppendLine("select COUNT(*) from Quality_SurveyAnswer a WITH(NOLOCK) where 1=1 "+condition);
           DataSet ds = new DataSet();
           DataSource.Query(strSql.ToString(),ds);
           totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
           return ds.Tables[0];
        }

        public DataTable GetSurveyAnswerByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Quality_SurveyAnswer a WITH(NOLOCK)");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") t");
            // Same page window as the overload above, without the total count.
            strSql.AppendLine("where t.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }

        public int GetSurveyAnswerCountByQuery(string condition)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select COUNT(*) from Quality_SurveyAnswer a WITH(NOLOCK) where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        public DataTable GetSurveyAnswer(long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select a.* from Quality_SurveyAnswer a WITH(NOLOCK) ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        private static string SqlNumber(string value)
        {
            decimal number;
            // Unlike the StoreHouse version, null or empty comes back unchanged rather than as
            // NULL.
            if (string.IsNullOrEmpty(value) || decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return value;
            return "'" + value.Replace("'", "''") + "'";
        }

        private static string SqlColumnName(string name)
        {
            // Doubling ']' keeps the name within its [ ] quoting, e.g. a]b becomes a]]b.
            return name == null ? null : name.Replace("]", "]]");
        }
    }
}
