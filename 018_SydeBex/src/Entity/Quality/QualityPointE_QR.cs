/*
 * Describes one point with its ID, name, address, type, status, owning precinct and a list of
 * check items, each value in a private field behind a plain get/set property. The type is kept
 * both as a long ID and as a display name, and the precinct likewise, with nothing here keeping
 * either pair consistent. Unset strings and the item list are null, and unset IDs are 0.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    public class QualityPointE_QR
    {
        private long _PointID;
        /// <summary>
        /// 点位ID
        /// </summary>
        public long PointID
        {
            get
            {
                return _PointID;
            }
            set
            {
                _PointID = value;
            }
        }

        /// <summary>
        /// Name and address are free text with no length or format check; both are null when never
        /// set.
        /// </summary>
        private string _PointName;
        public string PointName
        {
            get
            {
                return _PointName;
            }
            set
            {
                _PointName = value;
            }
        }

        private string _PointAddr;
        public string PointAddr
        {
            get
            {
                return _PointAddr;
            }
            set
            {
                _PointAddr = value;
            }
        }

        private long _PointType;
        public long PointType
        {
            get
            {
                return _PointType;
            }
            set
            {
                _PointType = value;
            }
        }

        private string _PointTypeName;
        public string PointTypeName
        {
            get
            {
                return _PointTypeName;
            }
            set
            {
                _PointTypeName = value;
            }
        }

        /// <summary>
        /// Status is a string rather than a numeric code, so any text is accepted and no set of
        /// allowed values is checked.
        /// </summary>
        private string _PointStatus;
        public string PointStatus
        {
            get
            {
                return _PointStatus;
            }
            set
            {
                _PointStatus = value;
            }
        }

        private long _PrecinctID;
        /// <summary>
        /// 所属项目ID
        /// </summary>
        public long PrecinctID
        {
            get
            {
                return _PrecinctID;
            }
            set
            {
                _PrecinctID = value;
            }
        }

        private string _PrecinctName;
        public string PrecinctName
        {
            get
            {
                return _PrecinctName;
            }
            set
            {
                _PrecinctName = value;
            }
        }
        /// <summary>
        /// Null until assigned, so code iterating the check items must test for null first; each
        /// element is a QualityPointItemE_QR.
        /// </summary>
        private List<QualityPointItemE_QR> _QualityPointItemList;
        /// <summary>
        /// 检查项目
        /// </summary>
        public List<QualityPointItemE_QR> QualityPointItemList
        {
            get
            {
                return _QualityPointItemList;
            }
            set
            {
                _QualityPointItemList = value;
            }
        }
    }
}
