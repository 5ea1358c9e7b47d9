/*
 * Holds the shapes of workflow callback payloads for three forms: asset add, low-value consumable
 * add and asset scrap. Each wrapper pairs the shared M_Task with a BoData holder.
 * RequestDataAction turns M_Task's event type and action name into an action code. The BoData
 * holder's one property carries that form's business entity, which RequestDataAction stamps and
 * hands back.
 */
namespace SydeBex.Entity.StoreHouse.Hotent
{
    /// <summary>
    /// 宏天工作流业务实体
    /// </summary>
    public class HotentEntity
    {

        #region 表单 资产入库申请 Asset

        /// <summary>
        /// 单条工作流任务基本信息
        /// </summary>
        public class M_Task
        {
            /// <summary>
            /// 业务流程中止、退回、结束步骤
            /// </summary>
            public string eventType { get; set; }

            /// <summary>
            /// 业务流程的实例ID
            /// </summary>
            public string instId { get; set; }

            /// <summary>
            /// 业务流程的Task
            /// </summary>
            public string taskId { get; set; }

            /// <summary>
            /// 业务流程的步骤操作
            /// </summary>
            public string actionName { get; set; }
        }


        /// <summary>
        /// 新增资产申请
        /// </summary>
        public class AssetAddE
        {
            /// <summary>
            /// RequestDataAction calls ToLower on Task.eventType and Task.actionName, so a payload
            /// missing either of them throws there.
            /// </summary>
            public M_Task Task { get; set; }
            public M_BoData_AssetAdd BoData { get; set; }
        }
        public class M_BoData_AssetAdd
        {
            /// <summary>
            /// RequestDataAction returns this very object through its ref parameter, after writing
            /// the instance ID, task ID and action code into it.
            /// </summary>
            public WyglClass.StoreHouse.Model.BPMAssetAddEntity swzcsg { get; set; }

        }

        #endregion

        //表单   低值易耗
        public class DZYHAssetAddE
        {
            public M_Task Task { get; set; }
            public M_BoData_DZYHAssetAddE BoData { get; set; }
        }
        public class M_BoData_DZYHAssetAddE
        {
            public WyglClass.StoreHouse.Model.BPMDZYHAssetAddEntity wzsglcdzyhl { get; set; }

        }



        #region 表单 资产报废申请

        public class AssetBFE
        {
            public M_Task Task { get; set; }
            public M_BoData_AssetBFE BoData { get; set; }
        }
        public class M_BoData_AssetBFE
        {
            public WyglClass.StoreHouse.Model.BPMAssetBFEntity assetBFEntity { get; set; }
        }
        #endregion


    }
}
