/*
 * Represents one parameter value row, with integer keys, text values and a sort order, and builds
 * a list of them from a data reader. Init reads every row and maps each non-null column by
 * lower-cased name to a property through Utility.GetValue. It disposes the reader when done. All
 * integer properties are plain int, so a null or missing integer column leaves 0.
 */
using System;
using System.Collections.Generic;
using System.Data;  
using System.Data.Common;  
using Zalbevo.DAL; 

namespace Zalbevo.Model
{
    /// <summary>
    /// Unlike MClass, an instance cannot mark an integer as unknown: 0 means a stored 0, a null
    /// column or a column the query did not return.
    /// </summary>
    public class MParamValue
    {
        private int _ID;
        private int _ParamValueID;
        private int _ParamTypeID;
        private string _ParamValueName;
        private string _ParamValue;
        private string _ParamFlagName;
        private int _OrderID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public int ParamValueID
        {
            get { return _ParamValueID; }
            set { _ParamValueID = value; }
        }
        public int ParamTypeID
        {
            get { return _ParamTypeID; }
            set { _ParamTypeID = value; }
        }
        public string ParamValueName
        {
            get { return _ParamValueName; }
            set { _ParamValueName = value; }
        }
        public string ParamValue
        {
            get { return _ParamValue; }
            set { _ParamValue = value; }
        }
        public string ParamFlagName
        {
            get { return _ParamFlagName; }
            set { _ParamFlagName = value; }
        }
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        /// <summary>
        /// Returns one MParamValue per row in reader order, or an empty list when there are no
        /// rows. Example: a row with id 3, a null paramtypeid and no orderid column sets ID from
        /// GetValue on 3. ParamTypeID and OrderID stay 0, and the string properties stay null.
        /// </summary>
        public static List<MParamValue> Init(IDataReader reader)
        {
            List<MParamValue> lstInfo = new List<MParamValue>();
            MParamValue mInfo;
            using (reader)
            {
                while (reader.Read())
                {
                    mInfo = new MParamValue();
                    for (int Idx = 0; Idx < reader.FieldCount; ++Idx)
                    {
                        // Skipping a null column means the int properties keep 0 and the strings
                        // keep null.
                        if (reader.IsDBNull(Idx))
                        {
                            continue;
                        }
                        // id and paramvalueid map to separate properties; matching is on the full
                        // lower-cased name, so one column never fills both.
                        switch (reader.GetName(Idx).ToLower())
                        {
                            case "id":
                            { 
                                mInfo.ID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "paramvalueid":
                            {
                                mInfo.ParamValueID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "paramtypeid":
                            {
                                mInfo.ParamTypeID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                            case "paramvaluename":
                            {
                                mInfo.ParamValueName = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "paramvalue":
                            {
                                mInfo.ParamValue = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "paramflagname":
                            {
                                mInfo.ParamFlagName =  Utility.GetValue(reader[Idx], "");
                                break;
                            }
                            case "orderid":
                            {
                                mInfo.OrderID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        // Other columns are ignored.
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
}
