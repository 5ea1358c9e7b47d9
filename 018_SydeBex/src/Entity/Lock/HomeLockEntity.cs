/*
 * Holds one lock's card ID and name with its list of local users, as public fields.
 */
using System.Collections.Generic;

namespace SydeBex.Entity.Lock
{
    public class HomeLockEntity
    {
        /// <summary>
        /// 门卡编号
        /// </summary>
        public long TFCardID;

        /// <summary>
        /// 智能门锁名称
        /// </summary>
        public string LockName;

        /// <summary>
        /// Starts null; a list must be assigned before items can be added.
        /// </summary>
        public List<HomeLockLocalUserEntity> LockLocalUserList;
    }
}
