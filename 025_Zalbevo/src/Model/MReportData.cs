/*
 * Represents one report record with a class, title, publishing year, season and month, a status,
 * detail text, a unit and audit fields, and builds a list of such records from a database reader.
 * Init loops over the rows and creates an object per row. Each non-null column whose lowercased
 * name matches one of thirteen cases is assigned to its property; other columns are ignored. Every
 * property is a plain nullable or string holder, so anything Init does not fill stays null. The
 * reader passed to Init is disposed before Init returns.
 */
using System;
using System.Collections.Generic;

namespace Zalbevo.Model
{
    /// <summary>
    ///MReportData实体
    /// </summary>
    public class MReportData
    {
        private System.Nullable<int> _Id;
        /// <summary>
        /// Holds the value of the class column; C# accepts Class as a member name because only the
        /// lower-case keyword is reserved.
        /// </summary>
        private string _Class;
        private string _Title;
        /// <summary>
        /// Year, season and month are separate nullable ints with no range checks. A row can
        /// therefore carry any combination, for example a year and season 3 with no month.
        /// </summary>
        private System.Nullable<int> _PublishYear;
        private System.Nullable<int> _publishSeason;
        private System.Nullable<int> _PublishMonth;
        private string _Status;
        private System.Nullable<int> _CreateUserID;
        private System.Nullable<System.DateTime> _CreateDate;
        private System.Nullable<int> _UpdateUserID;
        private System.Nullable<System.DateTime> _UpdateDate;
        /// <summary>
        /// Init maps the reportdetail and unit columns onto these two fields; this class puts no
        /// length limit on either.
        /// </summary>
        private string _reportDetail;
        private string _unit;

        #region Public Properties
        public System.Nullable<int> Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string Class
        {
            get { return _Class; }
            set { _Class = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public System.Nullable<int> PublishYear
        {
            get { return _PublishYear; }
            set { _PublishYear = value; }
        }
        public System.Nullable<int> publishSeason
        {
            get { return _publishSeason; }
            set { _publishSeason = value; }
        }
        public System.Nullable<int> PublishMonth
        {
            get { return _PublishMonth; }
            set { _PublishMonth = value; }
        }
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        public System.Nullable<int> CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        public System.Nullable<System.DateTime> CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        public System.Nullable<int> UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        public System.Nullable<System.DateTime> UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        public string reportDetail
        {
            get { return _reportDetail; }
            set { _reportDetail = value; }
        }
        public string unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        #endregion
        /// <summary>
        /// Returns one MReportData per row, in the reader's order; an empty result set returns an
        /// empty list. A DBNull column leaves its property null rather than zero or empty.
        /// </summary>
        public static List<MReportData> Init(System.Data.IDataReader reader)
        {
            List<MReportData> list = new List<MReportData>();
            MReportData obj;
            // The using block disposes the caller's reader when the loop ends or throws, so the
            // reader must not be reused after this call.
            using (System.Data.IDataReader dr = reader)
            {
                while (reader.Read())
                {
                    obj = new MReportData();

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                            continue;
                        // Column names are lowercased before matching, which is why all the cases
                        // are lower-case. For example, a column named PublishSeason reaches the
                        // publishseason case and sets publishSeason.
                        switch (reader.GetName(i).ToLower())
                        {
                            case "id":
                                // The value is re-read by column name instead of by index i, with
                                // (int)0 as the second argument so the call is typed int.
                                obj.Id = Utility.GetValue(reader["id"], (int)(0));
                                break;

                            case "class":
                                obj.Class = Utility.GetValue(reader["class"], "");
                                break;
                            case "title":
                                obj.Title = Utility.GetValue(reader["title"], "");
                                break;
                            case "publishyear":
                                obj.PublishYear = Utility.GetValue(reader["publishyear"], (int)(0));
                                break;
                            case "publishseason":
                                obj.publishSeason = Utility.GetValue(reader["publishseason"], (int)(0));
                                break;
                            case "publishmonth":
                                obj.PublishMonth = Utility.GetValue(reader["publishmonth"], (int)(0));
                                break;
                            case "status":
                                obj.Status = Utility.GetValue(reader["status"], "");
                                break;

                            case "reportdetail":
                                // Text columns such as reportdetail pass an empty string as the
                                // second argument to Utility.GetValue.
                                obj.reportDetail = Utility.GetValue(reader["reportdetail"], "");
                                break;

                            case "createuserid":
                                obj.CreateUserID = Utility.GetValue(reader["createuserid"], (int)(0));
                                break;
                            case "createdate":
                                // DateTime.Now is read afresh each time this case runs, but only
                                // as an argument: DBNull dates are skipped before the switch, so
                                // they stay null.
                                obj.CreateDate = Utility.GetValue(reader["createdate"], System.DateTime.Now);
                                break;
                            case "updateuserid":
                                obj.UpdateUserID = Utility.GetValue(reader["updateuserid"], (int)(0));
                                break;
                            case "updatedate":
                                obj.UpdateDate = Utility.GetValue(reader["updatedate"], System.DateTime.Now);
                                break;
                            case "unit":
                                obj.unit = Utility.GetValue(reader["unit"], "");
                                break;

                        }
                    }
                    // The object is added whether or not any column matched, so the list length
                    // equals the number of rows read.
                    list.Add(obj);
                }
            }
            return list;
        }
    }
}
