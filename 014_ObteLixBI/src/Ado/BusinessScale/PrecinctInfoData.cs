/*
 * Holds one PrecinctInfoEntity per manage state, filled by QueryByCondition from the cube rows. A
 * state that had no row keeps a null slot, so readers need to check each property before use.
 */
namespace ObteLix.BI.Ado.BusinessScale
{
    public class PrecinctInfoData
    {
        /// <summary>
        /// These start null and change only through the setters below.
        /// </summary>
        private PrecinctInfoEntity _managePrecinctInfoEntity;
        private PrecinctInfoEntity _waitForManagePrecinctInfoEntity;
        private PrecinctInfoEntity _exitPrecinctInfoEntity;

        /// <summary>
        /// 经营小区
        /// </summary>
        public PrecinctInfoEntity ManagePrecinctInfoEntity
        {
            get { return _managePrecinctInfoEntity; }
            set { _managePrecinctInfoEntity = value; }
        }

        /// <summary>
        /// 未获取经营小区
        /// </summary>
        public PrecinctInfoEntity WaitForManagePrecinctInfoEntity
        {
            get { return _waitForManagePrecinctInfoEntity; }
            set { _waitForManagePrecinctInfoEntity = value; }
        }

        /// <summary>
        /// 退出小区
        /// </summary>
        public PrecinctInfoEntity ExitPrecinctInfoEntity
        {
            get { return _exitPrecinctInfoEntity; }
            set { _exitPrecinctInfoEntity = value; }
        }
    }
}
