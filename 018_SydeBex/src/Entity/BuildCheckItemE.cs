/*
 * Holds one community patrol check item. ID, ItemName and ItemKind use explicit backing fields,
 * while the class ID, the standard text and the inspection result fields are auto-properties. Of
 * the two constructors, one leaves everything at defaults and the other sets only the three
 * backing fields.
 */
namespace SydeBex.Entity
{
	/// <summary>
	/// 小区巡查项实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class BuildCheckItemE
	{
		public BuildCheckItemE()
		{}
		#region Model
		private long _ID;
		private string _ItemName;
		private long _ItemKind;

		/// <summary>
		/// ID
		/// </summary>
		public long ID
		{
			set{ _ID=value;}
			get{return _ID;}
		}
	    /// <summary>
	    /// 美观巡查ID
	    /// </summary>
	    public long BuildClassID { get; set; }

	    /// <summary>
		/// 巡查项
		/// </summary>
		public string ItemName
		{
			set{ _ItemName=value;}
			get{return _ItemName;}
		}
	    /// <summary>
	    /// 标准
	    /// </summary>
	    public string ItemContent { get; set; }

	    /// <summary>
		/// 巡查项分类
		/// </summary>
		public long ItemKind
		{
			set{ _ItemKind=value;}
			get{return _ItemKind;}
		}
        /// <summary>
        /// These auto-properties record an item's outcome within an inspection. The two flag-like
        /// fields are short values, so they are not limited to 0 and 1.
        /// </summary>
        public long InspectID { get; set; }
        public short IsServerID { get; set; }
        public short ItemResult { get; set; }
        public string ItemRemark { get; set; }
        public string FileNames { get; set; }
		#endregion Model

        /// <summary>
        /// This constructor sets only ID, ItemName and ItemKind. BuildClassID, InspectID and the
        /// result fields stay at 0 or null until they are assigned.
        /// </summary>
        public BuildCheckItemE(long id, string name, long kindID)
        {
            _ID = id;
            _ItemName = name;
            _ItemKind = kindID;
        }
	}
}
