/*
 * Holds the parsed reply of the building fetch: BuildingResult is the envelope with a string
 * totalCount, an error flag and text, and the DataRows list, and BuildingBody is one building row.
 * Newtonsoft.Json fills both through their public setters, matching JSON names to property names.
 */
using System.Collections.Generic;
using System.Web;

namespace WyglClass.House
{
    /// <summary>
    /// BriviDexInfo.getERP_Building reads only totalCount and DataRows; when DataRows is absent
    /// from the JSON, it stays null.
    /// </summary>
    public class BuildingResult
    {

        private string _totalCount;
        private bool _IsError;
        private string _ErrorInfo;
        private List<BuildingBody> _DataRows;
        /// <summary>
        /// Kept as a string so the service may send it as text or number; it becomes an int only
        /// where the caller converts it.
        /// </summary>
        public string totalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
            }
        }
        public bool IsError
        {
            get
            {
                return _IsError;
            }
            set
            {
                _IsError = value;
            }
        }
        public string ErrorInfo
        {
            get
            {
                return _ErrorInfo;
            }
            set
            {
                _ErrorInfo = value;
            }
        }
        public List<BuildingBody> DataRows
        {
            get
            {
                return _DataRows;
            }
            set
            {
                _DataRows = value;
            }
        }
    }

    public class BuildingBody
    {
        private string _pk_mybuilding;
        private string _pk_myprojectid;
        private string _buildingcode;
        private string _buildingname;
        private string _timestamp;
        /// <summary>
        /// pk_mybuilding and pk_myprojectid are the keys stored by UpdateERP_Building, together
        /// with buildingcode and buildingname; timestamp is deserialized but not sent to that
        /// update.
        /// </summary>
        public string pk_mybuilding
        {
            get
            {
                return _pk_mybuilding;
            }
            set
            {
                _pk_mybuilding = value;
            }
        }
        public string pk_myprojectid
        {
            get
            {
                return _pk_myprojectid;
            }
            set
            {
                _pk_myprojectid = value;
            }
        }
        public string buildingcode
        {
            get
            {
                return _buildingcode;
            }
            set
            {
                _buildingcode = value;
            }
        }
        public string buildingname
        {
            get
            {
                return _buildingname;
            }
            set
            {
                _buildingname = value;
            }
        }
        public string timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }
    }
}
