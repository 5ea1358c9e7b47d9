/*
 * Holds one row of a region table (ID, code, name, parent code and sort order) and builds a list
 * of these rows from a data reader. ParentAreaCode refers to another region's code, so the flat
 * list Init returns carries enough to rebuild the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Zalbevo.Model
{
    /// <summary>
    /// 实体类MArea 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class MArea
    {
        public MArea()
        { }

        #region Model
        /// <summary>
        /// These fields have no initializers, so a new instance has 0 for the ints and null for the
        /// strings. Init leaves them that way when a column is missing or DBNull.
        /// </summary>
        private int _ID;
        private string _AreaCode;
        private string _AreaName;
        private string _ParentAreaCode;
        private int _OrderID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string AreaCode
        {
            get { return _AreaCode; }
            set { _AreaCode = value; }
        }
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; }
        }
        public string ParentAreaCode
        {
            get { return _ParentAreaCode; }
            set { _ParentAreaCode = value; }
        }
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
        #endregion Model


        /// <summary>
        /// Reads every row and matches columns by lower-cased name, so ID, Id and id all fill ID.
        /// Columns with any other name are ignored. The reader is disposed when reading ends or
        /// throws, so the caller must not use it afterwards. An empty result set gives an empty
        /// list, not null.
        /// </summary>
        public static List<MArea> Init(IDataReader reader)
        {
            List<MArea> listSamples = new List<MArea>();

            using (reader)
            {
                while (reader.Read())
                {
                    MArea data = new MArea();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A DBNull column is skipped, so the property keeps its default instead of
                        // receiving the DBNull value.
                        if (reader.IsDBNull(i)) continue;
                        switch (reader.GetName(i).ToLower())
                        {
                            case "id":
                                data.ID = Utility.GetValue(reader[i], 0);
                                break;
                            case "areacode":
                                data.AreaCode = Utility.GetValue(reader[i], "");
                                break;
                            case "areaname":
                                data.AreaName = Utility.GetValue(reader[i], "");
                                break;
                            case "parentareacode":
                                data.ParentAreaCode = Utility.GetValue(reader[i], "");
                                break;
                            case "orderid":
                                data.OrderID = Utility.GetValue(reader[i], 0);
                                break;
                            default:
                                break;
                        }
                    }
                    listSamples.Add(data);
                }
            }

            return listSamples;
        }
    }
}
