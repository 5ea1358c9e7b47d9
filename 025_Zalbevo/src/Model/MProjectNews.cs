/*
 * Represents one news row carrying project and class identifiers, titles, text, author data,
 * ordering, a view counter, flags and audit fields, and builds a list of them from a data reader.
 * Init reads each row into a new MProjectNews and skips null columns. It routes the rest by
 * lower-cased name through Utility.GetValue and disposes the reader at the end. Every property is
 * nullable or a string, so a null or missing column leaves null.
 */
using System;
using System.Collections.Generic;
using System.Data;  
using System.Data.Common;  

using Zalbevo.DAL; 

namespace Zalbevo.Model
{
    /// <summary>
    /// ClassID here is int?, the same type as MClass.ClassID, so the two compare without
    /// conversion.
    /// </summary>
    public class MProjectNews
    {
        private int? _NewsID;
        private int? _ProjectID;
        private int? _ClassID;
        private string _Title;
        private string _Title2;
        /// <summary>
        /// Images is a single string; Init stores the column as read and does not split it into
        /// separate entries.
        /// </summary>
        private string _Images;
        private string _Author;
        private string _Source;
        private string _Summary;
        /// <summary>
        /// Details and Summary come from separate columns; neither is derived from the other here.
        /// </summary>
        private string _Details;
        /// <summary>
        /// OrderID is double? here, unlike the int? OrderID of MClass, so ordering values between
        /// whole numbers can be held.
        /// </summary>
        private double? _OrderID;
        private string _Status;
        /// <summary>
        /// Veiws is int? and is only read here; nothing in this class increments it.
        /// </summary>
        private int? _Veiws;
        private string _Recommend;
        private DateTime? _PublishTime;
        private long? _CreateUserID;
        private DateTime? _CreateDate;
        private long? _UpdateUserID;
        private DateTime? _UpdateDate;
        public int? NewsID
        {
            get { return _NewsID; }
            set { _NewsID = value; }
        }
        public int? ProjectID
        {
            get { return _ProjectID; }
            set { _ProjectID = value; }
        }
        public int? ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Title2
        {
            get { return _Title2; }
            set { _Title2 = value; }
        }
        public string Images
        {
            get { return _Images; }
            set { _Images = value; }
        }
        public string Author
        {
            get { return _Author; }
            set { _Author = value; }
        }
        public string Source
        {
            get { return _Source; }
            set { _Source = value; }
        }
        public string Summary
        {
            get { return _Summary; }
            set { _Summary = value; }
        }
        public string Details
        {
            get { return _Details; }
            set { _Details = value; }
        }
        public double? OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        public int? Veiws
        {
            get { return _Veiws; }
            set { _Veiws = value; }
        }
        public string Recommend
        {
            get { return _Recommend; }
            set { _Recommend = value; }
        }
        public DateTime? PublishTime
        {
            get { return _PublishTime; }
            set { _PublishTime = value; }
        }
        public long? CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        public DateTime? CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        public long? UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        public DateTime? UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>
        /// Returns one MProjectNews per row in reader order, or an empty list when there are no
        /// rows. Example: a row with newsid 7, a null summary and no details column sets NewsID
        /// from GetValue on 7. Summary and Details stay null, as does every other absent property.
        /// </summary>
        public static List<MProjectNews> Init(IDataReader reader) 
        {
            List<MProjectNews> lstInfo = new List<MProjectNews>();
            MProjectNews mInfo;
            // The using block disposes the reader even if GetValue throws partway through a row,
            // and the partly built list is then lost with the exception.
            using (reader)
            {
                while (reader.Read())
                {
                    mInfo = new MProjectNews();
                    for (int Idx = 0; Idx < reader.FieldCount; ++Idx)
                    {
                        // A null column is skipped, so GetValue is called only with non-null
                        // values.
                        if (reader.IsDBNull(Idx))
                        {
                            continue;
                        }
                        // The switch matches lower-cased names, so every case label must be lower
                        // case to be reachable; a column named twice overwrites the earlier value.
                        switch (reader.GetName(Idx).ToLower())
                        {
                        case "newsid":
                            { 
                                // The int literal 0 is passed for the int? keys; the result
                                // becomes int? on assignment.
                                mInfo.NewsID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "projectid":
                            {
                                mInfo.ProjectID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "classid":
                            {
                                mInfo.ClassID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "title":
                            {
                                mInfo.Title = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "title2":
                            {
                                mInfo.Title2 = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "images":
                            {
                                mInfo.Images = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "author":
                            {
                                mInfo.Author = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "source":
                            {
                                mInfo.Source = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "summary":
                            {
                                mInfo.Summary = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "details":
                            {
                                mInfo.Details = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "orderid":
                            {
                                // The fallback here is the double literal 0d, matching the double?
                                // property, so fractional values are kept.
                                mInfo.OrderID = Utility.GetValue(reader[Idx], 0d);
                                break;
                            }
                        case "status":
                            {
                                mInfo.Status = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "veiws":
                            {
                                mInfo.Veiws = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "recommend":
                            {
                                mInfo.Recommend = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "publishtime":
                            {
                                // DateTime.Now is evaluated on every call for PublishTime and the
                                // audit dates, once per non-null date column per row.
                                mInfo.PublishTime = Utility.GetValue(reader[Idx], DateTime.Now);
                                break;
                            }
                        case "createuserid":
                            {
                                // The long? user IDs get the int fallback 0; the result is widened
                                // to long? on assignment.
                                mInfo.CreateUserID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "createdate":
                            {
                                mInfo.CreateDate = Utility.GetValue(reader[Idx], DateTime.Now);
                                break;
                            }
                        case "updateuserid":
                            {
                                mInfo.UpdateUserID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "updatedate":
                            {
                                mInfo.UpdateDate = Utility.GetValue(reader[Idx], DateTime.Now);
                                break;
                            }
                        // Unlisted columns fall through here and are ignored.
                        default:
                            break;
                        }
                    }
                    lstInfo.Add(mInfo);
                }
            }
            // The returned list holds complete objects, and the reader has already been disposed
            // at this point.
            return lstInfo;
        }
    }
}
