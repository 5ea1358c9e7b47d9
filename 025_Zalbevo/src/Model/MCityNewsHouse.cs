/*
 * Holds one set of new-housing sales figures for a region (bookings, deals, average and suggested
 * prices with their unit) plus status, publish and audit fields, and fills a list of these from a
 * data reader. The region is given as four separate string IDs: state, province, city and county.
 * Init maps each column by lower-cased name through Utility.GetValue, with a default matching the
 * field's type. Unlike the land entities, Status here is plain text rather than a StatusType, and
 * the user IDs are long? rather than int.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Zalbevo.Model
{
    public class MCityNewsHouse
    {
        /// <summary>
        /// No field has an initializer, so a fresh instance returns null from every property.
        /// </summary>
        private int? _ID;
        private string _StateID;
        private string _ProvinceID;
        private string _CityID;
        private string _CountyID;
        private int? _Booking;
        private int? _Clinchs;
        /// <summary>
        /// Prices are double. Their unit is not fixed here; it is recorded per row in PriceUnits.
        /// </summary>
        private double? _AveragePrice;
        private double? _SuggestedPrice;
        private string _PriceUnits;
        /// <summary>
        /// Status is raw text, so no enum conversion or validation happens when it is read or
        /// written.
        /// </summary>
        private string _Status;
        private DateTime? _PublishTime;
        private long? _CreateUserID;
        private DateTime? _CreateDate;
        private long? _UpdateUserID;
        private DateTime? _UpdateDate;
        /// <summary>
        /// 表记录唯一标识
        /// </summary>
        public int? ID
        { 
            set{ _ID = value; }
            get{return _ID;}
        }
        /// <summary>
        /// 国家ID
        /// </summary>
        public string StateID
        {
            set { _StateID = value; }
            get { return _StateID; }
        }
        /// <summary>
        /// 省份ID
        /// </summary>
        public string ProvinceID
        {
            set { _ProvinceID = value; }
            get { return _ProvinceID; }
        }
        /// <summary>
        /// 城市ID
        /// </summary>
        public string CityID
        {
            set { _CityID = value; }
            get { return _CityID; }
        }
        /// <summary>
        /// 行政区ID
        /// </summary>
        public string CountyID
        {
            set { _CountyID = value; }
            get { return _CountyID; }
        }
        /// <summary>
        /// 预定套数
        /// </summary>
        public int? Booking
        {
            set { _Booking = value; }
            get { return _Booking; }
        }
        /// <summary>
        /// 成交套数
        /// </summary>
        public int? Clinchs
        {
            set { _Clinchs = value; }
            get { return _Clinchs; }
        }
        /// <summary>
        /// 均价
        /// </summary>
        public double? AveragePrice
        {
            set { _AveragePrice = value; }
            get { return _AveragePrice; }
        }
        /// <summary>
        /// 5日均价
        /// </summary>
        public double? SuggestedPrice
        {
            set { _SuggestedPrice = value; }
            get { return _SuggestedPrice; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string PriceUnits
        {
            set { _PriceUnits = value; }
            get { return _PriceUnits; }
        }
        /// <summary>
        /// 数据状态
        /// </summary>
        public string Status
        {
            set { _Status = value; }
            get { return _Status; }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime? PublishTime
        {
            set { _PublishTime = value; }
            get { return _PublishTime; }
        }
        /// <summary>
        /// 创建人编号
        /// </summary>
        public long? CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        /// <summary>
        /// 修改人编号
        /// </summary>
        public long? UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }

        /// <summary>
        /// Builds one instance per row and returns them in reader order. An empty result gives an
        /// empty list. The reader is wrapped in using, so it is closed on return or on an exception
        /// and cannot be read again by the caller.
        /// </summary>
        public static List<MCityNewsHouse> Init(IDataReader reader)
        {
            List<MCityNewsHouse> listSamples = new List<MCityNewsHouse>();

            using (reader)
            {
                while (reader.Read())
                {
                    MCityNewsHouse data = new MCityNewsHouse();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A DBNull column is skipped and its property stays null. Only non-null
                        // columns reach Utility.GetValue.
                        if (reader.IsDBNull(i)) continue;
                        switch (reader.GetName(i).ToLower())
                        {
                            case "id":
                                data.ID = Utility.GetValue(reader[i], 0);
                                break;
                            case "stateid":
                                data.StateID = Utility.GetValue(reader[i], "");
                                break;
                            case "provinceid":
                                data.ProvinceID = Utility.GetValue(reader[i], "");
                                break;
                            case "cityid":
                                data.CityID = Utility.GetValue(reader[i], "");
                                break;
                            case "countyid":
                                data.CountyID = Utility.GetValue(reader[i], "");
                                break;
                            case "booking":
                                data.Booking = Utility.GetValue(reader[i], 0);
                                break;
                            case "clinchs":
                                data.Clinchs = Utility.GetValue(reader[i], 0);
                                break;
                            case "averageprice":
                                data.AveragePrice = Utility.GetValue(reader[i], 0.0);
                                break;
                            case "suggestedprice":
                                data.SuggestedPrice = Utility.GetValue(reader[i], 0.0);
                                break;
                            case "priceunits":
                                data.PriceUnits = Utility.GetValue(reader[i], "");
                                break;
                            case "status":
                                data.Status = Utility.GetValue(reader[i], "");
                                break;
                            case "publishtime":
                                // DateTime.Now here is only the default argument passed to
                                // Utility.GetValue. A DBNull column never reaches this line, so it
                                // stays null rather than taking the current time.
                                data.PublishTime = Utility.GetValue(reader[i], DateTime.Now);
                                break;
                            case "createuserid":
                                // The user ID columns are passed the int default 0 while their
                                // properties are long?.
                                data.CreateUserID = Utility.GetValue(reader[i], 0);
                                break;
                            case "createdate":
                                data.CreateDate = Utility.GetValue(reader[i], DateTime.Now);
                                break;
                            case "updateuserid":
                                data.UpdateUserID = Utility.GetValue(reader[i], 0);
                                break;
                            case "updatedate":
                                data.UpdateDate = Utility.GetValue(reader[i], DateTime.Now);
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
