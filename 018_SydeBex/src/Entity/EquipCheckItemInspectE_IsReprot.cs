/*
 * Carries only an inspection result's ID together with its report state, IsReport and ServicesID,
 * using the same names, types and codes as those properties on EquipCheckItemInspectE.
 */
namespace SydeBex.Entity
{
    public class EquipCheckItemInspectE_IsReprot
    {
        private long _ID;
        private long _ServicesID;
        /// <summary>
        /// Defaults to 0, the no-report code, until assigned.
        /// </summary>
        private int _IsReport;

        public long ID
        {
            set
            {
                this._ID = value;
            }
            get
            {
                return this._ID;
            }
        }
        public long ServicesID
        {
            set
            {
                this._ServicesID = value;
            }
            get
            {
                return this._ServicesID;
            }
        }

        /// <summary>
        /// 报事报修状态。0：无报事；1：由巡检产生；2：由保养产生
        /// </summary>
        public int IsReport
        {
            set
            {
                this._IsReport = value;
            }
            get
            {
                return this._IsReport;
            }
        }
    }
}
