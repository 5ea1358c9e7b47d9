/*
 * Keeps a table of survey questions assigned to precinct and service type pairs, in
 * SR_FeedbackSurvey. query returns a joined listing and can take an extra filter from the caller.
 * Insert replaces assignments: it first deletes every row for the given precincts and service
 * types, then inserts each combination from three comma-separated lists. Delete removes rows by a
 * comma-separated ID list. Both Insert and Delete build their IN lists through AddInParameters.
 */
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;

using System;



namespace ServiceLib
{ 
    ///<summary>
	/// FeedbackSurvey
	///</summary>
	public class FeedbackSurvey:COSystemLib.BusinessBase
	{
		
		
		/// <summary>
		/// Binds the business base to the SR_FeedbackSurvey table.
		/// </summary>
		public FeedbackSurvey():base("SR_FeedbackSurvey")
		{
			
		}

        public DataTable query(string Condition)
        {
            // "Where 1=1" lets a filter be appended as-is, so Condition must begin with a
            // connector such as " And ...".
            string sql = @"Select F.*,U.UserName as CreateUserName,S.ServiceTypeName,H.ResName as PrecinctName,I.QuestionName 
from SR_FeedbackSurvey F  WITH(NOLOCK) 
Left Join System_Users U  WITH(NOLOCK) On F.CreateUserID=U.UserID 
Left Join CRM_InvestQuestion I  WITH(NOLOCK) On I.ID=F.InvestQuestionID 
Left Join CRM_HouseInfo H  WITH(NOLOCK) On H.ID=F.PrecinctID 
Left Join SR_ServiceType S  WITH(NOLOCK) On S.ServiceTypeID=F.ServiceTypeID 
Where 1=1 
";
            if (Condition != null && !(Condition.Equals("")))
            {
                sql += Condition;
                
            }
            // Rows are ordered by service type, descending, whether or not a filter was added.
            sql += " Order By F.ServiceTypeID Desc \n";
            DataTable table = new DataTable();
            // The ReturnCode from Query is discarded, so the caller gets only whatever rows were
            // filled into the table.
            COSystemLib.DataSource.Query(sql, null, table);
            return table;      
        }

        /// <summary>
        /// Example: PrecinctID "1,2", ServiceTypeID "5", InvestQuestionID "7,8,9" deletes all rows
        /// for precincts 1 and 2 under type 5, then inserts 2×1×3 = 6 rows.
        /// </summary>
        public void Insert(string PrecinctID, string ServiceTypeID, string InvestQuestionID, long CreateUserID)
        {
            // One timestamp, formatted with the current culture, is shared by every row inserted
            // in this call.
            string time = System.DateTime.Now.ToString();
            //先删除
            ParameterList para = new ParameterList();
            // The delete is keyed only on precinct and service type, so existing questions for
            // those pairs are removed even if they are absent from InvestQuestionID; an empty list
            // becomes IN (NULL) and matches nothing.
            string sql = "delete from SR_FeedbackSurvey where PrecinctID in (" + AddInParameters(para, "PrecinctID", PrecinctID) + ") and ServiceTypeID in (" + AddInParameters(para, "ServiceTypeID", ServiceTypeID) + ")";
            COSystemLib.DataSource.Execute(sql, para);

            string[] strarr = PrecinctID.Split(',');
            string[] strarr_ServiceTypeID = ServiceTypeID.Split(',');
            string[] strarr_InvestQuestionID = InvestQuestionID.Split(',');
            //依次插入
            for (int i = 0; i < strarr.Length ; i++)
            {
                for (int j = 0; j < strarr_ServiceTypeID.Length; j++)
                 {
                     for (int k = 0; k < strarr_InvestQuestionID.Length; k++)
                     {
                         // CreateUserID and the shared time go into the SQL text as quoted
                         // literals, while the three IDs are bound as VarChar parameters.
                         sql = @" begin 
 insert into SR_FeedbackSurvey(PrecinctID,ServiceTypeID,InvestQuestionID,CreateUserID,CreateTime) 
 values(@PrecinctID,@ServiceTypeID,@InvestQuestionID,'" + CreateUserID + "','"+time+"') \n end \n";

                         // A fresh list is used for each insert because every iteration reuses the
                         // same three parameter names.
                         ParameterList insertPara = new ParameterList();
                         insertPara.addParameter("@PrecinctID", SqlDbType.VarChar, 0, strarr[i]);
                         insertPara.addParameter("@ServiceTypeID", SqlDbType.VarChar, 0, strarr_ServiceTypeID[j]);
                         insertPara.addParameter("@InvestQuestionID", SqlDbType.VarChar, 0, strarr_InvestQuestionID[k]);
                         COSystemLib.DataSource.Execute(sql, insertPara);
                     }
                 }
            }
        }

        public void Delete(string ID)
        {
            ParameterList para = new ParameterList();
            string sql = "delete from SR_FeedbackSurvey where ID in (" + AddInParameters(para, "ID", ID) + ")";

            COSystemLib.DataSource.Execute(sql, para);
        }

        /// <summary>
        /// The two IDs are longs concatenated into the SQL text; the user join uses BackUserID
        /// rather than CreateUserID.
        /// </summary>
        public DataTable Find(long PrecinctID, long ServiceTypeID)
        {
            string sql = @"select A.*,U.UserName From SR_FeedbackSurvey A 
 Left Join System_Users U On A.BackUserID=U.UserID 
 where A.PrecinctID=" + PrecinctID + " and A.ServiceTypeID=" + ServiceTypeID +" \n";
            DataTable table = new DataTable();
            COSystemLib.DataSource.Query(sql, null, table);
            return table;
        }

        private static string AddInParameters(ParameterList para, string prefix, string values)
        {
            if (string.IsNullOrEmpty(values))
                return "NULL";
            string[] arr = values.Split(',');
            string[] names = new string[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                names[i] = "@" + prefix + i;
                para.addParameter(names[i], SqlDbType.VarChar, 0, arr[i]);
            }
            return string.Join(",", names);
        }
    }
}
