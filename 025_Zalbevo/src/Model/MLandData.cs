/*
 * Represents one row of a land table, with location codes, dates, money and area figures,
 * descriptive text and audit fields, and builds a list of such objects from a data reader. Init
 * walks the reader to its end and creates one MLandData per row. It skips null columns and routes
 * each remaining column by its lower-cased name to the matching property through Utility.GetValue.
 * Every property except isGreentTown is nullable or a string, so it stays null when its column is
 * null or missing; isGreentTown stays 0 instead. The reader is disposed when Init returns.
 */
using System;
using System.Collections.Generic;
using System.Data;  
using System.Data.Common;  

using Zalbevo.DAL; 

namespace Zalbevo.Model
{
    public class MLandData
    {
        private int? _LandID;
        /// <summary>
        /// The state, province, city and county identifiers are strings, so Init copies them as
        /// read, with no numeric conversion or range check.
        /// </summary>
        private string _StateID;
        private string _ProvinceID;
        private string _CityID;
        private string _CountyID;
        private string _LandType;
        private string _LandNo;
        private string _Title;
        /// <summary>
        /// Dates are DateTime?, so a null SignDate, TransferDate or PublishTime column leaves null
        /// rather than a placeholder date.
        /// </summary>
        private DateTime? _SignDate;
        private DateTime? _TransferDate;
        /// <summary>
        /// Money and area figures are double?, so a null column leaves null. Doubles are binary
        /// floating point, so a value such as 0.1 is held as the nearest binary fraction.
        /// </summary>
        private double? _CautionMoney;
        private string _Address;
        private double? _TransferArea;
        private double? _TransferArea2;
        private string _UseType;
        /// <summary>
        /// FAR is held as text, not a number, so the column's content is kept as read and no
        /// arithmetic is done on it here.
        /// </summary>
        private string _FAR;
        private double? _PriceStarting;
        private double? _PriceTransfer;
        private double? _ToPriceStarting;
        private double? _ConstructionArea;
        private string _CompanyName;
        private string _Status;
        private DateTime? _PublishTime;
        private long? _CreateUserID;
        private DateTime? _CreateDate;
        private long? _UpdateUserID;
        private DateTime? _UpdateDate;
        /// <summary>
        /// Unlike the other fields this is a plain int, so an instance starts at 0 and keeps 0 when
        /// the isgreenttown column is null or absent. Such a row cannot be told apart from one
        /// whose column holds 0.
        /// </summary>
        private int _isGreentTown;
        /// <summary>
        /// latlng is kept as a single string; Init does not split or parse it.
        /// </summary>
        private string _latlng;
        public int? LandID
        {
            get { return _LandID; }
            set { _LandID = value; }
        }
        public string StateID
        {
            get { return _StateID; }
            set { _StateID = value; }
        }
        public string ProvinceID
        {
            get { return _ProvinceID; }
            set { _ProvinceID = value; }
        }
        public string CityID
        {
            get { return _CityID; }
            set { _CityID = value; }
        }
        public string CountyID
        {
            get { return _CountyID; }
            set { _CountyID = value; }
        }
        public string LandType
        {
            get { return _LandType; }
            set { _LandType = value; }
        }
        public string LandNo
        {
            get { return _LandNo; }
            set { _LandNo = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public DateTime? SignDate
        {
            get { return _SignDate; }
            set { _SignDate = value; }
        }
        public DateTime? TransferDate
        {
            get { return _TransferDate; }
            set { _TransferDate = value; }
        }
        public double? CautionMoney
        {
            get { return _CautionMoney; }
            set { _CautionMoney = value; }
        }
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        public double? TransferArea
        {
            get { return _TransferArea; }
            set { _TransferArea = value; }
        }
        public double? TransferArea2
        {
            get { return _TransferArea2; }
            set { _TransferArea2 = value; }
        }
        public string UseType
        {
            get { return _UseType; }
            set { _UseType = value; }
        }
        public string FAR
        {
            get { return _FAR; }
            set { _FAR = value; }
        }
        public double? PriceStarting
        {
            get { return _PriceStarting; }
            set { _PriceStarting = value; }
        }
        public double? PriceTransfer
        {
            get { return _PriceTransfer; }
            set { _PriceTransfer = value; }
        }
        public double? ToPriceStarting
        {
            get { return _ToPriceStarting; }
            set { _ToPriceStarting = value; }
        }
        public double? ConstructionArea
        {
            get { return _ConstructionArea; }
            set { _ConstructionArea = value; }
        }
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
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
        public int isGreentTown
        {
            get { return _isGreentTown; }
            set { _isGreentTown = value; }
        }
        public string latlng
        {
            get { return _latlng; }
            set { _latlng = value; }
        }

        /// <summary>
        /// Maps each remaining row to one MLandData in reader order and returns the list, which is
        /// empty when the reader has no rows. Example: a result with only landid and a null
        /// signdate column sets LandID from GetValue on the landid value and leaves SignDate null
        /// because that column is skipped. It also keeps isGreentTown at 0 and leaves every other
        /// property null.
        /// </summary>
        public static List<MLandData> Init(IDataReader reader)
        {
            List<MLandData> lstInfo = new List<MLandData>();
            MLandData mInfo;
            // Disposing the reader here means a caller that passes a command's reader cannot move
            // to further result sets from it after Init.
            using (reader)
            {
                while (reader.Read())
                {
                    mInfo = new MLandData();
                    for (int Idx = 0; Idx < reader.FieldCount; ++Idx)
                    {
                        // Null columns are skipped before any conversion, which is why the
                        // nullable properties stay null and isGreentTown stays 0 for them.
                        if (reader.IsDBNull(Idx))
                        {
                            continue;
                        }
                        // The lower-cased name selects the target property, so case differences
                        // between the query and these labels do not matter. A column whose name
                        // appears twice overwrites the earlier value, and the labels must stay
                        // lower case to be reachable.
                        switch (reader.GetName(Idx).ToLower())
                        {
                        case "landid":
                            { 
                                mInfo.LandID = Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "stateid":
                            {
                                mInfo.StateID = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "provinceid":
                            {
                                mInfo.ProvinceID = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "cityid":
                            {
                                mInfo.CityID = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "countyid":
                            {
                                mInfo.CountyID = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "landtype":
                            {
                                mInfo.LandType = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "landno":
                            {
                                mInfo.LandNo = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "title":
                            {
                                mInfo.Title = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "signdate":
                            {
                                // DateTime.Now is computed as an argument on each call, for
                                // SignDate, TransferDate, PublishTime and the audit dates alike,
                                // regardless of what GetValue returns.
                                mInfo.SignDate = Utility.GetValue(reader[Idx], DateTime.Now);
                                break;
                            }
                        case "transferdate":
                            {
                                mInfo.TransferDate = Utility.GetValue(reader[Idx], DateTime.Now);
                                break;
                            }
                        case "cautionmoney":
                            {
                                // The fallback 0.0 is a double literal, as for every double?
                                // property below; writing 0 instead would pass an int.
                                mInfo.CautionMoney = Utility.GetValue(reader[Idx], 0.0);
                                break;
                            }
                        case "address":
                            {
                                mInfo.Address = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "transferarea":
                            {
                                mInfo.TransferArea = Utility.GetValue(reader[Idx], 0.0);
                                break;
                            }
                        case "transferarea2":
                            {
                                // TransferArea2 is filled from its own column; neither area is
                                // derived from the other here.
                                mInfo.TransferArea2 = Utility.GetValue(reader[Idx],0.0 );
                                break;
                            }
                        case "usetype":
                            {
                                mInfo.UseType = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "far":
                            {
                                // FAR takes a string fallback like the other text columns, so it
                                // follows the same path as Title or Address.
                                mInfo.FAR = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "pricestarting":
                            {
                                mInfo.PriceStarting = Utility.GetValue(reader[Idx], 0.0);
                                break;
                            }
                        case "pricetransfer":
                            {
                                mInfo.PriceTransfer = Utility.GetValue(reader[Idx], 0.0);
                                break;
                            }
                        case "topricestarting":
                            {
                                mInfo.ToPriceStarting = Utility.GetValue(reader[Idx], 0.0);
                                break;
                            }
                        case "constructionarea":
                            {
                                mInfo.ConstructionArea = Utility.GetValue(reader[Idx], 0.0);
                                break;
                            }
                        case "companyname":
                            {
                                mInfo.CompanyName = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "status":
                            {
                                mInfo.Status = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        case "publishtime":
                            {
                                mInfo.PublishTime = Utility.GetValue(reader[Idx], DateTime.Now);
                                break;
                            }
                        case "createuserid":
                            {
                                // The int literal 0 is passed for the long? user IDs; the result
                                // is converted to long? on assignment.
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
                        case "isgreenttown":
                            { 
                                // This assignment runs only for a non-null column, so isGreentTown
                                // remains 0 for rows where the column is null.
                                mInfo.isGreentTown= Utility.GetValue(reader[Idx], 0);
                                break;
                            }
                        case "latlng":
                            {
                                mInfo.latlng = Utility.GetValue(reader[Idx], "");
                                break;
                            }
                        // Any column not listed above is ignored, so a query can return extra
                        // columns without error here.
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
