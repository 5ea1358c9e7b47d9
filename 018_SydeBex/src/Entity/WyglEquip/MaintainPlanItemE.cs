/*
 * Child records of a maintenance plan: item and material rows for reading, plus slimmer _Save
 * variants for writing back. MaintainPlanE and MaintainPlanE_Save hold these as lists. Each
 * property passes straight through to a private field with no validation.
 */
namespace SydeBex.Entity.WyglEquip
{
    /// <summary>
    /// Links to its plan through MaintainPlanID. ItemOrderID is only a stored int, and no list is
    /// sorted by it here.
    /// </summary>
    public class MaintainPlanItemE
    {
        /// <summary>
        /// 保养计划项目ID
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 关联维保计划ID
        /// </summary>
        private long _MaintainPlanID;
        public long MaintainPlanID
        {
            get { return _MaintainPlanID; }
            set { _MaintainPlanID = value; }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        private string _ItemName;
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }

        /// <summary>
        /// 排序ID
        /// </summary>
        private int _ItemOrderID;
        public int ItemOrderID
        {
            get { return _ItemOrderID; }
            set { _ItemOrderID = value; }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        private int _IsChecked;
        /// <summary>
        /// Any int is accepted here; this class does not limit the value to 0 or 1.
        /// </summary>
        public int IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        /// <summary>
        /// 完成人
        /// </summary>
        private long _ProjectCompletor;
        /// <summary>
        /// The completer ID and completer name are separate fields, and setting one does not update
        /// the other.
        /// </summary>
        public long ProjectCompletor
        {
            get { return _ProjectCompletor; }
            set { _ProjectCompletor = value; }
        }

        /// <summary>
        /// 完成人
        /// </summary>
        private string _ProjectCompletorName;
        public string ProjectCompletorName
        {
            get { return _ProjectCompletorName; }
            set { _ProjectCompletorName = value; }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        private string _ProjectCompletTime;
        /// <summary>
        /// The completion time is kept as a string, so no date format is parsed or checked here.
        /// </summary>
        public string ProjectCompletTime
        {
            get { return _ProjectCompletTime; }
            set { _ProjectCompletTime = value; }
        }
    }

    /// <summary>
    /// MaterialAmount and MaterialBalance are independent decimals, and the balance is not computed
    /// from the amount here.
    /// </summary>
    public class MaintainPlanMaterialE
    {
        /// <summary>
        /// 耗材ID
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 保养计划ID
        /// </summary>
        private long _MaintainPlanID;
        public long MaintainPlanID
        {
            get { return _MaintainPlanID; }
            set { _MaintainPlanID = value; }
        }

        /// <summary>
        /// 材料ID
        /// </summary>
        private long _MaterialID;
        public long MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }

        /// <summary>
        /// 材料名称
        /// </summary>
        private string _MaterialName;
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }

        /// <summary>
        /// 数量
        /// </summary>
        private decimal _MaterialAmount;
        public decimal MaterialAmount
        {
            get { return _MaterialAmount; }
            set { _MaterialAmount = value; }
        }

        /// <summary>
        /// 结余数量
        /// </summary>
        private decimal _MaterialBalance;
        public decimal MaterialBalance
        {
            get { return _MaterialBalance; }
            set { _MaterialBalance = value; }
        }
    }

    /// <summary>
    /// Has no plan ID of its own. Among the types shown, its link to a plan is the
    /// MaintainPlanE_Save whose ItemList holds it.
    /// </summary>
    public class MaintainPlanItemE_Save
    {
        /// <summary>
        /// 保养计划项目ID
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 是否完成 0或1
        /// </summary>
        private int _IsChecked;
        /// <summary>
        /// The int type accepts any value; nothing here enforces the 0 or 1 stated in the existing
        /// comment.
        /// </summary>
        public int IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        /// <summary>
        /// 完成人
        /// </summary>
        private long _ProjectCompletor;
        public long ProjectCompletor
        {
            get { return _ProjectCompletor; }
            set { _ProjectCompletor = value; }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        private string _ProjectCompletTime;
        /// <summary>
        /// The completion time is held as text and is passed along without any date parsing.
        /// </summary>
        public string ProjectCompletTime
        {
            get { return _ProjectCompletTime; }
            set { _ProjectCompletTime = value; }
        }
    }

    /// <summary>
    /// Matches MaintainPlanMaterialE except that it has no MaterialName, so only IDs and quantities
    /// are carried for a save.
    /// </summary>
    public class MaintainPlanMaterialE_Save
    {
        /// <summary>
        /// 耗材ID
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 保养计划ID
        /// </summary>
        private long _MaintainPlanID;
        public long MaintainPlanID
        {
            get { return _MaintainPlanID; }
            set { _MaintainPlanID = value; }
        }

        /// <summary>
        /// 材料ID
        /// </summary>
        private long _MaterialID;
        public long MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }

        /// <summary>
        /// 数量
        /// </summary>
        private decimal _MaterialAmount;
        public decimal MaterialAmount
        {
            get { return _MaterialAmount; }
            set { _MaterialAmount = value; }
        }

        /// <summary>
        /// 结余数量
        /// </summary>
        private decimal _MaterialBalance;
        /// <summary>
        /// The balance is stored as given and is not derived from MaterialAmount.
        /// </summary>
        public decimal MaterialBalance
        {
            get { return _MaterialBalance; }
            set { _MaterialBalance = value; }
        }
    }
}
