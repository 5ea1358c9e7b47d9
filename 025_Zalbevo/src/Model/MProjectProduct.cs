/*
 * Holds one project record as a set of nullable fields behind plain get/set properties, and builds
 * a list of such records from a database reader. Init walks the reader's rows and creates one
 * object per row. It fills each object by matching every non-null column's lowercased name against
 * a fixed set of cases. Only the id, projectname and projecthouseid columns are mapped, so every
 * other property stays null after Init. Instances share no state, and Init disposes the reader it
 * is given.
 */
using System;
using System.Collections.Generic;

namespace Zalbevo.Model
{
    public class MProjectProduct
    {
        /// <summary>
        /// Every field starts as null, so null means the value was never set, including by Init
        /// when its column is absent, DBNull or not among the mapped names.
        /// </summary>
        private Nullable<long> _ID = null;
        private string _ProjectName = null;
        private Nullable<long> _ProjectHouseID = null;
        private string _CityName = null;
        private string _District = null;
        private string _ProjectCatagory = null;
        private string _FloorAreaRatio = null;
        private string _GreeningRate = null;
        private string _SalesTelePhone = null;
        private string _SalsAddress = null;
        private string _PropertyAddress = null;
        private string _PropertyCompany = null;
        private string _ProjectIntroduce = null;
        /// <summary>
        /// Most image fields come in pairs of a file ID and a URL string; nothing in this class
        /// keeps the two values of a pair consistent with each other.
        /// </summary>
        private Nullable<long> _ProjectImageFileID = null;
        private string _ProjectImageUrl = null;
        private string _EnvironmentSupporting = null;
        private Nullable<long> _EnvironmentSupportingImageFileID = null;
        private string _EnvironmentSupportingImageUrl = null;
        private string _TrafficSituation = null;
        private string _StructualStyle = null;
        private string _Worth = null;
        private string _Progress = null;
        private string _Weakness = null;
        private string _OtherInformation = null;
        private Nullable<long> _SupportingImageFileID = null;
        private string _SupportingImageUrl = null;
        private Nullable<long> _RenderingsImageFileID = null;
        private string _RenderingsImageUrl = null;
        private Nullable<long> _InsertUserID = null;
        /// <summary>
        /// The insert date is nullable, so an unset date can be told apart from DateTime.MinValue.
        /// </summary>
        private Nullable<DateTime> _InsertDate = null;
        private Nullable<long> _CityID = null;
        private Nullable<long> _ProjectLogoImageFileID = null;
        private string _ProjectLogoImageUrl = null;
        /// <summary>
        /// This image ID has no matching URL field, unlike the other image IDs above.
        /// </summary>
        private Nullable<long> _LayoutChartImageFileID = null;

        /// <summary>
        /// Properties pass values straight through with no validation, and null may be assigned to
        /// every one of them.
        /// </summary>
        public Nullable<long> ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string ProjectName
        {
            get { return _ProjectName; }
            set { _ProjectName = value; }
        }
        public Nullable<long> ProjectHouseID
        {
            get { return _ProjectHouseID; }
            set { _ProjectHouseID = value; }
        }
        public string CityName
        {
            get { return _CityName; }
            set { _CityName = value; }
        }
        public string District
        {
            get { return _District; }
            set { _District = value; }
        }
        public string ProjectCatagory
        {
            get { return _ProjectCatagory; }
            set { _ProjectCatagory = value; }
        }
        public string FloorAreaRatio
        {
            get { return _FloorAreaRatio; }
            set { _FloorAreaRatio = value; }
        }
        public string GreeningRate
        {
            get { return _GreeningRate; }
            set { _GreeningRate = value; }
        }
        public string SalesTelePhone
        {
            get { return _SalesTelePhone; }
            set { _SalesTelePhone = value; }
        }
        public string SalsAddress
        {
            get { return _SalsAddress; }
            set { _SalsAddress = value; }
        }
        public string PropertyAddress
        {
            get { return _PropertyAddress; }
            set { _PropertyAddress = value; }
        }
        public string PropertyCompany
        {
            get { return _PropertyCompany; }
            set { _PropertyCompany = value; }
        }
        public string ProjectIntroduce
        {
            get { return _ProjectIntroduce; }
            set { _ProjectIntroduce = value; }
        }
        public Nullable<long> ProjectImageFileID
        {
            get { return _ProjectImageFileID; }
            set { _ProjectImageFileID = value; }
        }
        public string ProjectImageUrl
        {
            get { return _ProjectImageUrl; }
            set { _ProjectImageUrl = value; }
        }
        public string EnvironmentSupporting
        {
            get { return _EnvironmentSupporting; }
            set { _EnvironmentSupporting = value; }
        }
        /// <summary>
        /// long? and Nullable&lt;long&gt; are the same type, so the mixed spellings among these
        /// properties make no difference to callers.
        /// </summary>
        public long? EnvironmentSupportingImageFileID
        {
            get { return _EnvironmentSupportingImageFileID; }
            set { _EnvironmentSupportingImageFileID = value; }
        }
        public string EnvironmentSupportingImageUrl
        {
            get { return _EnvironmentSupportingImageUrl; }
            set { _EnvironmentSupportingImageUrl = value; }
        }
        public string TrafficSituation
        {
            get { return _TrafficSituation; }
            set { _TrafficSituation = value; }
        }
        public string StructualStyle
        {
            get { return _StructualStyle; }
            set { _StructualStyle = value; }
        }
        public string Worth
        {
            get { return _Worth; }
            set { _Worth = value; }
        }
        public string Progress
        {
            get { return _Progress; }
            set { _Progress = value; }
        }
        public string Weakness
        {
            get { return _Weakness; }
            set { _Weakness = value; }
        }
        public string OtherInformation
        {
            get { return _OtherInformation; }
            set { _OtherInformation = value; }
        }
        public long? SupportingImageFileID
        {
            get { return _SupportingImageFileID; }
            set { _SupportingImageFileID = value; }
        }
        public string SupportingImageUrl
        {
            get { return _SupportingImageUrl; }
            set { _SupportingImageUrl = value; }
        }
        public long? RenderingsImageFileID
        {
            get { return _RenderingsImageFileID; }
            set { _RenderingsImageFileID = value; }
        }
        public string RenderingsImageUrl
        {
            get { return _RenderingsImageUrl; }
            set { _RenderingsImageUrl = value; }
        }
        public long? InsertUserID
        {
            get { return _InsertUserID; }
            set { _InsertUserID = value; }
        }
        public DateTime? InsertDate
        {
            get { return _InsertDate; }
            set { _InsertDate = value; }
        }
        public long? CityID
        {
            get { return _CityID; }
            set { _CityID = value; }
        }
        public long? ProjectLogoImageFileID
        {
            get { return _ProjectLogoImageFileID; }
            set { _ProjectLogoImageFileID = value; }
        }
        public string ProjectLogoImageUrl
        {
            get { return _ProjectLogoImageUrl; }
            set { _ProjectLogoImageUrl = value; }
        }
        public long? LayoutChartImageFileID
        {
            get { return _LayoutChartImageFileID; }
            set { _LayoutChartImageFileID = value; }
        }

        /// <summary>
        /// Builds one MProjectProduct per row of the reader and returns them in row order; an empty
        /// result set gives an empty list. The reader is disposed when the method returns or
        /// throws, so the caller must not use it afterwards.
        /// </summary>
        public static List<MProjectProduct> Init(System.Data.IDataReader reader)
        {
            List<MProjectProduct> list = new List<MProjectProduct>();
            MProjectProduct obj;
            // dr only exists so that the using block disposes the caller's reader; the loop itself
            // reads through reader.
            using (System.Data.IDataReader dr = reader)
            {
                // Read advances one row per pass, and each pass starts a fresh object, so no value
                // carries over from one row to the next.
                while (reader.Read())
                {
                    obj = new MProjectProduct();

                    // Columns are visited by index and each is mapped on its own, so the column
                    // order in the query does not matter.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Null columns are skipped before any conversion, so the matching property
                        // stays null and Utility.GetValue is only called for non-null values.
                        if (reader.IsDBNull(i))
                            continue;
                        // Lowercasing makes the match case-insensitive: ProjectHouseID and
                        // PROJECTHOUSEID both reach the projecthouseid case. Names that match no
                        // case fall through the switch and are ignored.
                        switch (reader.GetName(i).ToLower())
                        {
                            case "id":
                                // The value is fetched again by column name rather than by index
                                // i. The (long) cast makes the second argument a long, matching
                                // the property's long? type.
                                obj.ID = Utility.GetValue(reader["id"], (long)(0));
                                break;
                            case "projectname":
                                // Text columns pass an empty string as the second argument.
                                obj.ProjectName = Utility.GetValue(reader["projectname"], "");
                                break;
                            case "projecthouseid":
                                // Only these three columns are handled. For example, a row with id
                                // 7, projectname and cityname fills ID and ProjectName but leaves
                                // CityName null.
                                obj.ProjectHouseID = Utility.GetValue(reader["projecthouseid"], (long)(0));
                                break;

                        }
                    }
                    // The object is added even when none of its columns matched, so each row read
                    // yields exactly one entry.
                    list.Add(obj);
                }
            }
            return list;
        }
    }
}
