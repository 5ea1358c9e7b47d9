/*
 * Plain property containers with no logic: a record of one device check item's inspection and
 * recheck, plus two small shapes that repeat some of its fields (ID with ClientID, and ID with
 * ServicesID and IsReport).
 */
using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// Unset properties keep language defaults: every long is 0, every DateTime is
    /// DateTime.MinValue and every string is null, so an unset date cannot be told from a real one
    /// without a separate check.
    /// </summary>
    public class BuildCheckItemInspectE
    {
        public long ID { get; set; }
        public long ClientID { get; set; }
        public long BuildID { get; set; }
        public long CheckItemID { get; set; }
        public int ItemResult { get; set; }
        public string ItemRemark { get; set; }
        public long FileID { get; set; }
        public long OpUserID { get; set; }
        public DateTime OpDate { get; set; }
        public long CreateUserID { get; set; }
        public DateTime CreateDate { get; set; }
        public long UpdateUserID { get; set; }
        public DateTime UpdateDate { get; set; }
        public long InspectPlanID { get; set; }
        public long HouseID { get; set; }
        public long RecheckFileID { get; set; }
        public string RecheckRemark { get; set; }
        public long RecheckUserID { get; set; }
        /// <summary>
        /// ItemValue and ItemStrValue are independent; nothing here ties either to InputType or
        /// checks ItemValue against MinValue and MaxValue.
        /// </summary>
        public decimal ItemValue { get; set; }
        public string ItemStrValue { get; set; }
        public int RecheckStatus { get; set; }
        public DateTime RecheckDate { get; set; }
        public int IsReport { get; set; }

        public long ServicesID { get; set; }

        public long ServerID { get; set; }

        /// <summary>
        /// 检查项目名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 检查项目描述
        /// </summary>
        public string ItemContent { get; set; }

        /// <summary>
        /// 输入类型;1数字；2手填
        /// </summary>
        public int InputType { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public decimal MinValue { get; set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public decimal MaxValue { get; set; }

        /// <summary>
        /// 值单位
        /// </summary>
        public string ValueUnit { get; set; }
    }


    public class BuildInspectID
    {
        public long ID { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long ClientID { get; set; }
    }

    /// <summary>
    /// 设备检查结果提交实体
    /// </summary>
    public class BuildCheckItemInspectE_IsReprot
    {
        /// <summary>
        /// These fields share names and types with the matching properties of
        /// BuildCheckItemInspectE, so values can be copied across one to one.
        /// </summary>
        public long ID { get; set; }

        public long ServicesID { get; set; }

        public int IsReport { get; set; }
    }
}
