/*
 * Holds one statistical bulletin record whose fields are all nullable, and builds lists of these
 * records from a database reader. Init walks the reader row by row and creates a fresh object for
 * each row. It copies each non-null column into the property whose name matches the column
 * case-insensitively, so a property stays null when its column is missing from the result set or
 * holds DBNull. Columns with no matching case are ignored, so queries that select only some
 * columns still load. Init disposes the reader itself, so callers cannot reuse it afterwards.
 */
using System;
using System.Collections.Generic;

namespace Zalbevo.Model
{
    public class MStatisticalBulletin
    {
        #region Model
        /// <summary>
        /// Every backing field is nullable and has no initializer, so a new instance starts with
        /// all nulls. Null means the value was never set, not zero or empty.
        /// </summary>
        private int? _BulleinID;
        private string _BulleinCode;
        /// <summary>
        /// The four location IDs are kept as strings, and Init copies them as-is without checking
        /// that they agree with each other.
        /// </summary>
        private string _StateID;
        private string _ProvinceID;
        private string _CityID;
        private string _CountyID;
        private string _TypeID;
        private string _Title;
        private string _Title2;
        private string _Images;
        private string _Author;
        private string _Source;
        private string _Summary;
        private string _FilePath;
        private string _FlashPath;
        private string _ChangeStatus;
        private int? _OrderID;
        private string _Status;
        private int? _Veiws;
        private int? _VeiwUsers;
        private string _Recommend;
        private DateTime? _PublishTime;
        private long? _CreateUserID;
        private DateTime? _CreateDate;
        private long? _UpdateUserID;
        private DateTime? _UpdateDate;
        private string _statisticalType;
        public int? BulleinID
        {
            set { _BulleinID = value; }
            get { return _BulleinID; }
        }
        public string BulleinCode
        {
            set { _BulleinCode = value; }
            get { return _BulleinCode; }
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
        /// 县ID
        /// </summary>
        public string CountyID
        {
            set { _CountyID = value; }
            get { return _CountyID; }
        }
        /// <summary>
        /// 1、速递
        /// 2、经济形势
        /// 3、观点
        /// 4、指数
        /// 5、报告
        /// </summary>
        public string TypeID
        {
            // TypeID is a free string: nothing here restricts it to the listed codes, and Init
            // stores whatever text the column holds.
            set { _TypeID = value; }
            get { return _TypeID; }
        }
        public string Title
        {
            set { _Title = value; }
            get { return _Title; }
        }
        /// <summary>
        /// 副标题
        /// </summary>
        public string Title2
        {
            set { _Title2 = value; }
            get { return _Title2; }
        }
        public string Images
        {
            set { _Images = value; }
            get { return _Images; }
        }
        /// <summary>
        /// 作者
        /// </summary>
        public string Author
        {
            set { _Author = value; }
            get { return _Author; }
        }
        /// <summary>
        /// 来源
        /// </summary>
        public string Source
        {
            set { _Source = value; }
            get { return _Source; }
        }
        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary
        {
            set { _Summary = value; }
            get { return _Summary; }
        }
        /// <summary>
        /// 报告附件地址
        /// </summary>
        public string FilePath
        {
            set { _FilePath = value; }
            get { return _FilePath; }
        }
        /// <summary>
        /// 网站简报URL
        /// </summary>
        public string FlashPath
        {
            set { _FlashPath = value; }
            get { return _FlashPath; }
        }
        /// <summary>
        /// 上升、下降、持平
        /// </summary>
        public string ChangeStatus
        {
            set { _ChangeStatus = value; }
            get { return _ChangeStatus; }
        }
        public int? OrderID
        {
            set { _OrderID = value; }
            get { return _OrderID; }
        }
        /// <summary>
        /// AUDIT           等待审核
        /// REVIEW          完成审核
        /// FLOWED          流程终止
        /// APPROVED        批准新闻
        /// DELETED         删除新闻
        /// UNAPPROVED      拒绝新
        /// </summary>
        public string Status
        {
            // Status is a plain string here rather than an enum, so any text is accepted and the
            // codes listed above are not enforced by this class.
            set { _Status = value; }
            get { return _Status; }
        }
        /// <summary>
        /// 浏览数
        /// </summary>
        public int? Veiws
        {
            // Veiws and VeiwUsers are read through GetValue<int>, and a DBNull count stays null
            // rather than becoming 0.
            set { _Veiws = value; }
            get { return _Veiws; }
        }
        /// <summary>
        /// 浏览用户数
        /// </summary>
        public int? VeiwUsers
        {
            set { _VeiwUsers = value; }
            get { return _VeiwUsers; }
        }
        /// <summary>
        /// 是否推荐
        /// 0   否 
        /// 1   是
        /// </summary>
        public string Recommend
        {
            // Recommend is stored as text; nothing here converts the flag to a number or bool.
            set { _Recommend = value; }
            get { return _Recommend; }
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
        /// 创建人ID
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
        /// 更新人
        /// </summary>
        public long? UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        /// <summary>
        /// 按月、季度
        /// </summary>
        public string statisticalType
        {
            // The property name is lower-case; Init fills it from the "statisticaltype" column.
            set { _statisticalType = value; }
            get { return _statisticalType; }
        }
        #endregion
        /// <summary>
        /// Consumes the whole reader and returns one object per row, in reader order. An empty
        /// result set yields an empty list, not null.
        /// </summary>
        public static List<MStatisticalBulletin> Init(System.Data.IDataReader reader)
        {
            List<MStatisticalBulletin> infos = new List<MStatisticalBulletin>();
            MStatisticalBulletin model;
            // The using block disposes the reader when the loop ends or when an exception escapes,
            // so the caller's reader is closed once this call returns.
            using (reader)
            {
                while (reader.Read())
                {
                    // A new object per row keeps rows independent; reusing one instance would make
                    // every list entry the same object.
                    model = new MStatisticalBulletin();
                    // Columns are visited by index. If two columns' names map to the same case,
                    // that property is set twice and the later column wins.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // DBNull columns are skipped before the switch, so the fallback arguments
                        // passed to GetValue below never apply to database nulls and the property
                        // keeps its initial null.
                        if (reader.IsDBNull(i))
                            continue;
                        // Lower-casing the column name makes the match case-insensitive; for
                        // example, columns named BulleinID and BULLEINID both reach the
                        // "bulleinid" case.
                        switch (reader.GetName(i).ToLower())
                        {
                            case "bulleinid":
                                // The 0 here is only GetValue's fallback argument; the int result
                                // is converted implicitly to int?.
                                model.BulleinID = Utility.GetValue<int>(reader[i], 0);
                                break;
                            case "bulleincode":
                                model.BulleinCode = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "stateid":
                                model.StateID = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "provinceid":
                                model.ProvinceID = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "cityid":
                                model.CityID = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "countyid":
                                model.CountyID = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "typeid":
                                model.TypeID = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "title":
                                model.Title = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "title2":
                                model.Title2 = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "images":
                                model.Images = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "author":
                                model.Author = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "source":
                                model.Source = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "summary":
                                model.Summary = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "filepath":
                                model.FilePath = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "flashpath":
                                model.FlashPath = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "changestatus":
                                model.ChangeStatus = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "orderid":
                                model.OrderID = Utility.GetValue<int>(reader[i], 0);
                                break;
                            case "status":
                                model.Status = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "veiws":
                                model.Veiws = Utility.GetValue<int>(reader[i], 0);
                                break;
                            case "veiwusers":
                                model.VeiwUsers = Utility.GetValue<int>(reader[i], 0);
                                break;
                            case "recommend":
                                model.Recommend = Utility.GetValue<string>(reader[i], "");
                                break;
                            case "publishtime":
                                // DateTime.Now is only the fallback argument to GetValue,
                                // evaluated afresh for each date column of each row.
                                model.PublishTime = Utility.GetValue<DateTime>(reader[i], System.DateTime.Now);
                                break;
                            case "createuserid":
                                // The value is read through GetValue<int> and widened implicitly
                                // to the long? property; UpdateUserID below is read the same way.
                                model.CreateUserID =Utility.GetValue<int>(reader[i], 0);
                                break;
                            case "createdate":
                                model.CreateDate = Utility.GetValue<DateTime>(reader[i], System.DateTime.Now);
                                break;
                            case "updateuserid":
                                model.UpdateUserID = Utility.GetValue<int>(reader[i], 0);
                                break;
                            case "updatedate":
                                model.UpdateDate = Utility.GetValue<DateTime>(reader[i], System.DateTime.Now);
                                break;
                            case "statisticaltype":
                                model.statisticalType = Utility.GetValue<string>(reader[i], "");
                                break;
                        }
                    }
                    // The model is added after all of its columns are read, so a row where every
                    // column was DBNull still yields an all-null object.
                    infos.Add(model);
                }
            }
            return infos;
        }
    }
}
