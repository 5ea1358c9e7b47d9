using System;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 枚举：收费项目类型
    /// </summary>
    public enum EChargeItemKind
    {
        /// <summary>
        /// All = 0 stands for no filter; General and Delegate follow as 1 and 2.
        /// </summary>
        All = 0,
        /// <summary>
        /// 问题、报修费用
        /// </summary>
        General,
        /// <summary>
        /// 委托费用
        /// </summary>
        Delegate
    }

    
}
