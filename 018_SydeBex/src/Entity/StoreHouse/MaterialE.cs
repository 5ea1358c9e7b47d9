/*
 * Holds a material record together with the name and code of its category and the name of an
 * ancestor category, so a material can be shown with its category text from this one object.
 * MaterialE_GetByClassID bundles a category ID with a ShowKind value. Its comment gives 0 as
 * hiding disabled materials and 1 as showing them. All members are plain settable properties with
 * no checks.
 */
namespace SydeBex.Entity.StoreHouse
{
    /// <summary>
    /// 物料信息
    /// </summary>
    public class MaterialE
    {
        #region 字段

        // ID
        long _ID;
        // 物料分类ID
        long _MaterialClassID;
        //物料编码
        string _MaterialCode;
        //物料名称
        string _MaterialName;
        //单位
        string _UnitName;
        //父级分类名称
        string _AncestorClassName;
        //物料分类名称
        string _ClassName;
        //物料分类编号
        string _ClassCode;
        //物料规格
        string _Spec;
        //是否禁用
        string _IsDisable;

        #endregion

        /// <summary>
        /// 物料ID
        /// </summary>
        public long ID
        {
            set { this._ID = value; }
            get { return this._ID; }
        }
        /// <summary>
        /// 物料分类ID
        /// </summary>
        public long MaterialClassID
        {
            // Stored apart from ClassCode and ClassName, and nothing here keeps the three in step,
            // so whoever fills a MaterialE must set them together.
            set { this._MaterialClassID = value; }
            get { return this._MaterialClassID; }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string MaterialCode
        {
            set { this._MaterialCode = value; }
            get { return this._MaterialCode; }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            set { this._MaterialName = value; }
            get { return this._MaterialName; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            set { this._UnitName = value; }
            get { return this._UnitName; }
        }
        /// <summary>
        /// 父级分类名称
        /// </summary>
        public string AncestorClassName
        {
            set { this._AncestorClassName = value; }
            get { return this._AncestorClassName; }
        }
        /// <summary>
        /// 物料分类名称
        /// </summary>
        public string ClassName
        {
            set { this._ClassName = value; }
            get { return this._ClassName; }
        }
        /// <summary>
        /// 物料分类编码
        /// </summary>
        public string ClassCode
        {
            set { this._ClassCode = value; }
            get { return this._ClassCode; }
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            set { this._Spec = value; }
            get { return this._Spec; }
        }
        /// <summary>
        /// 是否禁用(字符类型)
        /// </summary>
        public string IsDisable
        {
            // A string rather than a bool, so the disabled state is text to compare, not a flag;
            // this class defines none of its values.
            set { this._IsDisable = value; }
            get { return this._IsDisable; }
        }

    }

    public class MaterialE_GetByClassID
    {
        #region 字段

        // 物料分类ID
        long _MaterialClassID;
        // 显示方式 0 禁用不显示 1 禁用显示
        int _ShowKind;

        #endregion
        /// <summary>
        /// 物料分类ID
        /// </summary>
        public long MaterialClassID
        {
            set { this._MaterialClassID = value; }
            get { return this._MaterialClassID; }
        }

        /// <summary>
        /// 显示方式 0 禁用不显示 1 禁用显示
        /// </summary>
        public int ShowKind
        {
            // Any int is stored; only 0 and 1 carry a meaning in the comment above.
            set { this._ShowKind = value; }
            get { return this._ShowKind; }
        }
    }
}
