/*
 * Represents one row of a class table as an object whose properties are all nullable, and builds a
 * list of such objects from a data reader. Init reads the reader to its end and creates a fresh
 * MClass for each row. For each non-null column it matches the lower-cased column name to a
 * property and stores what Utility.GetValue returns. Columns that are null, absent or unrecognised
 * leave their property null. Init disposes the reader, so the caller hands it over and cannot read
 * from it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;  
using System.Data.Common;  
using Zalbevo.DAL; 


namespace Zalbevo.Model
{
#region MClass
    /// <summary>
    /// Because every field starts as null, a built instance lets callers tell a column that was
    /// null or not selected apart from one that held 0 or a string. Init relies on that by skipping
    /// such columns.
    /// </summary>
    public class MClass
    {
        private int? _ClassID;
        private string _ClassCode;
        private string _ClassName;
        /// <summary>
        /// ParentID is long? while ClassID is int?, so comparing a ParentID with a ClassID value
        /// lifts the int? to long?.
        /// </summary>
        private long? _ParentID;
        private int? _LayerID;
        private int? _OrderID;
        private string _AncestorID;
        private string _AncestorName;
        private string _Remark;
        private string _Status;
        private long? _CreateUserID;
        private DateTime? _CreateDate;
        private long? _UpdateUserID;
        private DateTime? _UpdateDate;
        public int? ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }
        public string ClassCode
        {
            get { return _ClassCode; }
            set { _ClassCode = value; }
        }
        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; }
        }
        public long? ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }
        public int? LayerID
        {
            get { return _LayerID; }
            set { _LayerID = value; }
        }
        public int? OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
        public string AncestorID
        {
            get { return _AncestorID; }
            set { _AncestorID = value; }
        }
        public string AncestorName
        {
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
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
            set { _UpdateUserID= value; }
        }
        public DateTime? UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>
        /// Maps every remaining row to one MClass in reader order; a reader with no rows yields an
        /// empty list, not null. Matching is by column name, not position, so a query may return
        /// any subset of these columns in any order. Example: a result with only classid and a null
        /// parentid column sets ClassID from GetValue on the classid value, leaves ParentID null
        /// because that column is skipped, and leaves every other property null.
        /// </summary>
        public static List<MClass> Init(IDataReader reader)
        {
            List<MClass> lstInfo = new List<MClass>();
            MClass mInfo;
            // The list is complete before this block ends, so the returned objects do not depend
            // on the reader, which is closed for the caller as well.
            using (reader)
            {
                while (reader.Read())
                {
                   mInfo = new MClass();
                   for (int Idx = 0; Idx < reader.FieldCount; ++Idx)
                    {
                        // Skipping nulls here means GetValue is never called with DBNull, and the
                        // property keeps its initial null rather than a fallback.
                        if (reader.IsDBNull(Idx))
                        {
                            continue;
                        }
                        // Lower-casing makes the match case-insensitive, so ClassID, CLASSID and
                        // classid reach the same case; ToLower follows the current culture. If two
                        // columns share a name, the later one overwrites the earlier value.
                        switch (reader.GetName(Idx).ToLower())
                        {
                            case "classid":
                            { 
                                mInfo.ClassID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "classcode":
                            {
                                mInfo.ClassCode = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "classname":
                            {
                                mInfo.ClassName = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "parentid":
                            {
                                // The int literal 0 is passed although ParentID is long?; the
                                // result is converted to long? on assignment, as for the two user
                                // IDs below.
                                mInfo.ParentID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "layerid":
                            {
                                mInfo.LayerID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "orderid":
                            {
                                mInfo.OrderID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "ancestorid":
                            {
                                mInfo.AncestorID = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "ancestorname":
                            {
                                mInfo.AncestorName = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "remark":
                            {
                                mInfo.Remark = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "status":
                            {
                                mInfo.Status = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "createuserid":
                            {
                                mInfo.CreateUserID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "createdate":
                            {
                                // DateTime.Now is evaluated as an argument on every call, once per
                                // non-null date column per row, regardless of what GetValue
                                // returns.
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
                        // Columns with any other name are ignored, so extra columns in a query
                        // raise no error here.
                        default:
                            break;
                      }
                    }
                    lstInfo.Add(mInfo);
                }
            }
            return lstInfo;
        }
    }
#endregion
}
