using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 交接班集成
    /// </summary>
    public class ChangingGuardE
    {
        /// <summary>
        /// 交班ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 交班日期
        /// </summary>
        public string ChangingDate { get; set; }

        /// <summary>
        /// 交班金额
        /// </summary>
        public decimal ChangingAmount { get; set; }

        /// <summary>
        /// 交班次数
        /// </summary>
        public int ChangingTimes { get; set; }

        /// <summary>
        /// 订单数量
        /// </summary>
        public int OrderCount { get; set; }

        /// <summary>
        /// 是否最后一次
        /// </summary>
        public int IsLast { get; set; }

        /// <summary>
        /// 交班人ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string CreateDate { get; set; }

        /// <summary>
        /// 最后修改日期
        /// </summary>
        public string UpdateDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// This list and ChargePaidList are null until they are assigned, so check them before
        /// summing.
        /// </summary>
        public List<ChargeOrderE> OrderList { get; set; }
        /// <summary>
        /// 付款金额分类
        /// </summary>
        public List<ChargePaidEntity> ChargePaidList { get; set; }


    }
    

    /// <summary>
    /// 请求参数实体
    /// </summary>
    public class ChangingGuardE_Req
    {
        /// <summary>
        /// 交班ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 交班日期
        /// </summary>
        public string ChangingDate { get; set; }

        /// <summary>
        /// 交班时间(1-11点；2-18点)
        /// </summary>
        public int ChargeMinute { get; set; }

        /// <summary>
        /// 是否统计
        /// </summary>
        public int IsCount { get; set; }

        /// <summary>
        /// 是否使用数据库存储
        /// </summary>
        public int UsingDBAccess { get; set; }

        /// <summary>
        /// 数据库ID
        /// </summary>
        public string DBID { get; set; }
    }

    /// <summary>
    /// 模块收款金额统计
    /// </summary>
    public class ChangingGuardE_QW
    {
        /// <summary>
        /// 付款类型ID
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// 付款类型
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal ChargePaid { get; set; }

    }

    /// <summary>
    /// 模块收款金额统计入参
    /// </summary>
    public class ChangingGuardE_QW_Req
    {
        /// <summary>
        /// 交班日期
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 付款分类id
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// 是否统计
        /// </summary>
        public int IsCount { get; set; }

        /// <summary>
        /// 是否使用数据库存储
        /// </summary>
        public int UsingDBAccess { get; set; }

        /// <summary>
        /// 数据库ID
        /// </summary>
        public string DBID { get; set; }
    }
}
