/*
 * Describes push settings: HomePushTypeEntity groups HomePushInfoEntity items under one push type,
 * and HomeSetIsPushEntity adds an item number and flag to the members it inherits from
 * HomeQueryIsPushEntity.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace SydeBex.Entity.Lock
{
    public class HomePushTypeEntity
    {
        public Byte PushType;
        public String PushTypeName;
        /// <summary>
        /// A public field that is null until a list is assigned.
        /// </summary>
        public List<HomePushInfoEntity> PushInfoList;
    }
    public class HomePushInfoEntity
    {
        public Int64 TFCardID;
        public String LockName;
        public Int32 PushInfoNo;
        public String PushInfoName;
        /// <summary>
        /// IsPush is a byte, so any value from 0 to 255 can be stored; nothing here limits it to
        /// two values.
        /// </summary>
        public Byte IsPush;
    }
    public class HomeSetIsPushEntity:HomeQueryIsPushEntity
    {
        private Int32 _pushinfoNo;
        public Int32 PushInfoNo
        {
            get { return _pushinfoNo; }
            set { _pushinfoNo = value; }
        }

        private Byte _ispush;
        public Byte IsPush
        {
            get { return _ispush; }
            set { _ispush = value; }
        }
    }
}
