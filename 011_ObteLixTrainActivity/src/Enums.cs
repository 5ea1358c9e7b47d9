/*
 * Groups the int-backed enums used by the training-activity code. Their Chinese member names act
 * directly as display text when a value becomes a string, as StudentEntity does for EMemberType
 * and EMemberFrom. Each enum numbers its members explicitly from 0, and 0 is the default state:
 * unknown, not insured or not checked.
 */
namespace ObteLix.TrainActivity
{
    /// <summary>
    /// Enums is a container class, so each enum is reached through it, as in Enums.EMemberType.
    /// </summary>
    public class Enums
    {
        /// <summary>
        /// 活动状态
        /// </summary>
        public enum EActivityState
        {
            未知 = 0,
            开班前 = 1,
            开班中 = 2,
            开班后 = 3,
            已完结 = 4,
        }

        /// <summary>
        /// 保险类别
        /// </summary>
        public enum EInsuranceState
        {
            未保 = 0,
            已保 = 1,
        }

        /// <summary>
        /// 班级类型
        /// </summary>
        public enum EClassType
        {
            未知 = 0,
            普通班 = 1,
            提高班 = 2,
        }

        /// <summary>
        /// 体检状态
        /// </summary>
        public enum EBodyCheckState
        {
            /// <summary>
            /// The initial and repeat checks each have a pass value and a fail value, giving five
            /// codes from 0 to 4.
            /// </summary>
            未检 = 0,
            初检合格 = 1,
            初检不合格 = 2,
            复检合格 = 3,
            复检不合格 = 4,
        }

        /// <summary>
        /// 报名人类型
        /// </summary>
        public enum EMemberType
        {
            未知 = 0,
            业主 = 1,
            员工 = 2,
            客户 = 3,
        }

        /// <summary>
        /// 报名人来源
        /// </summary>
        public enum EMemberFrom
        {
            未知 = 0,
            房产 = 1,
            物业 = 2,
        }

        /// <summary>
        /// 意向训练时间段
        /// </summary>
        public enum EIntentTimePeroid
        {
            未知 = 0,
            上午 = 1,
            下午 = 2,
            晚上 = 3
        }
    }
}
