/*
 * Represents one image row linked to a project house, with nullable int IDs, text fields and
 * create/update audit fields, and maps reader rows onto it. Init reads each row into a new object
 * by matching lowercased column names against ten cases, one per property. It skips DBNull
 * columns, so their properties stay null. It disposes the reader it receives and returns the
 * objects in row order.
 */
using System;
using System.Collections.Generic;

namespace Zalbevo.Model
{
    /// <summary>
    ///ProjectExpand实体
    /// </summary>
    public class MProjectProductExtImg
    {
        /// <summary>
        /// The fields have no initialisers, but because each is nullable or a string, all of them
        /// start as null.
        /// </summary>
        private System.Nullable<int> _Id;
        /// <summary>
        /// ProjectHouseID is int? here but long? in MProjectProduct, so copying a value from that
        /// class into this one needs an explicit cast.
        /// </summary>
        private System.Nullable<int> _ProjectHouseID;
        private string _Title;
        private string _ImagePath;
        private string _ImageType;
        /// <summary>
        /// The lower-case spelling is also the property's name; Init maps the orderid column to it.
        /// </summary>
        private System.Nullable<int> _orderID;
        private System.Nullable<int> _CreateUserID;
        private System.Nullable<System.DateTime> _CreateDate;
        private System.Nullable<int> _UpdateUserID;
        private System.Nullable<System.DateTime> _UpdateDate;

        #region Public Properties
        public System.Nullable<int> Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public System.Nullable<int> ProjectHouseID
        {
            get { return _ProjectHouseID; }
            set { _ProjectHouseID = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string ImagePath
        {
            get { return _ImagePath; }
            set { _ImagePath = value; }
        }
        public string ImageType
        {
            get { return _ImageType; }
            set { _ImageType = value; }
        }
        public System.Nullable<int> orderID
        {
            get { return _orderID; }
            set { _orderID = value; }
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
        #endregion
        /// <summary>
        /// Follows the same pattern as MProjectProduct.Init: one object per row, DBNull columns
        /// skipped, unknown columns ignored, and the reader disposed on exit. An empty result set
        /// yields an empty list.
        /// </summary>
        public static List<MProjectProductExtImg> Init(System.Data.IDataReader reader)
        {
            List<MProjectProductExtImg> list = new List<MProjectProductExtImg>();
            MProjectProductExtImg obj;
            using (System.Data.IDataReader dr = reader)
            {
                while (reader.Read())
                {
                    obj = new MProjectProductExtImg();

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                            continue;
                        // Because the column name is lowercased, OrderID, orderId and ORDERID all
                        // land in the orderid case.
                        switch (reader.GetName(i).ToLower())
                        {
                            case "id":
                                // Integer columns pass (int)0 as the second argument, so the call
                                // is typed int to match the int? properties.
                                obj.Id = Utility.GetValue(reader["id"], (int)(0));
                                break;
                            case "projecthouseid":
                                obj.ProjectHouseID = Utility.GetValue(reader["projecthouseid"], (int)(0));
                                break;
                            case "title":
                                obj.Title = Utility.GetValue(reader["title"], "");
                                break;
                            case "imagepath":
                                obj.ImagePath = Utility.GetValue(reader["imagepath"], "");
                                break;
                            case "imagetype":
                                obj.ImageType = Utility.GetValue(reader["imagetype"], "");
                                break;
                            case "orderid":
                                obj.orderID = Utility.GetValue(reader["orderid"], (int)(0));
                                break;
                            case "createuserid":
                                obj.CreateUserID = Utility.GetValue(reader["createuserid"], (int)(0));
                                break;
                            case "createdate":
                                // System.DateTime.Now is evaluated each time this case runs and is
                                // only passed as an argument; a DBNull date never gets here, so it
                                // stays null.
                                obj.CreateDate = Utility.GetValue(reader["createdate"], System.DateTime.Now);
                                break;
                            case "updateuserid":
                                obj.UpdateUserID = Utility.GetValue(reader["updateuserid"], (int)(0));
                                break;
                            case "updatedate":
                                obj.UpdateDate = Utility.GetValue(reader["updatedate"], System.DateTime.Now);
                                break;

                        }
                    }
                    // Each row adds exactly one object, even when none of its columns matched, so
                    // the list length equals the number of rows read.
                    list.Add(obj);
                }
            }
            return list;
        }
    }
}
