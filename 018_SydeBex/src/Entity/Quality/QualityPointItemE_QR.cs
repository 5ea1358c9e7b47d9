/*
 * Holds one check item: a long item ID and two strings for the standard and its display name, each
 * stored as set without checks.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityPointItemE_QR
    {
        /// <summary>
        /// 0 when never assigned; nothing here checks that it names an existing item.
        /// </summary>
        private long _ItemID;
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long ItemID
        {
            get
            {
                return _ItemID;
            }
            set
            {
                _ItemID = value;
            }
        }

        private string _CheckStandardName;
        /// <summary>
        /// 属性值
        /// </summary>
        public string CheckStandardName
        {
            get
            {
                return _CheckStandardName;
            }
            set
            {
                _CheckStandardName = value;
            }
        }

        /// <summary>
        /// Plain string, null until assigned, so display code must handle a missing name.
        /// </summary>
        private string _AncestorName;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string AncestorName
        {
            get
            {
                return _AncestorName;
            }
            set
            {
                _AncestorName = value;
            }
        }
    }
}
