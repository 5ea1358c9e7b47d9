/*
 * Holds a notice category as two plain string properties, an ID and a name, on top of
 * NSEntityBase. Neither setter checks its value.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.Mobile.Index
{
    public class MatterNewsKindE : NSEntityBase
    {
        private string _kindId;
        /// <summary>
        /// 通知分类ID
        /// </summary>
        public string KindId
        {
            get { return _kindId; }
            set { _kindId = value; }
        }

        private string _kindName;
        /// <summary>
        /// 分类名称
        /// </summary>
        public string KindName
        {
            get { return _kindName; }
            set { _kindName = value; }
        }
    }
}
