/*
 * Plain data holders for the material category tree and for the replies to adding a category or a
 * material. MaterialClass links a category to its parent only through the ParentCode string, with
 * OrderID for position and LayerID for depth. Nothing here checks that the parent exists or that
 * the layer matches it. The two result types pair a generated code with the submission time and a
 * ReturnCode; until filled they hold a null code, DateTime.MinValue and the default ReturnCode.
 */
namespace SydeBex.Entity.StoreHouse
{
    /// <summary>
    /// 添加物料类别
    /// </summary>
    public class MaterialClass
    {
        #region 字段
        // 分类编号
        string _Code;
        // 分类名称
        string _ClassName;
        // 父级分类编号
        string _ParentCode;
        // 排序
        int _OrderID;
        // 层级（1 根节点 2 次根节点 3 终端节点）
        int _LayerID;

        #endregion

        /// <summary>
        /// 分类编号
        /// </summary>
        public string Code
        {
            // Any string is accepted, null included, and the uniqueness of codes is not enforced
            // here.
            set { this._Code = value; }
            get { return this._Code; }
        }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string ClassName
        {
            set { this._ClassName = value; }
            get { return this._ClassName; }
        }

        /// <summary>
        /// 父级分类编号
        /// </summary>
        public string ParentCode
        {
            set { this._ParentCode = value; }
            get { return this._ParentCode; }
        }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID
        {
            set { this._OrderID = value; }
            get { return this._OrderID; }
        }

        /// <summary>
        /// 层级（1 根节点 2 次根节点 3 终端节点）
        /// </summary>
        public int LayerID
        {
            // The setter stores any int, so the 1 to 3 range in the comment above holds only if
            // the code that fills this object keeps it.
            set { this._LayerID = value; }
            get { return this._LayerID; }
        }
    }

    /// <summary>
    /// 物料类别添加提交后返回结果实体
    /// </summary>
    public class MaterialClassAddResultEntity
    {
        #region 字段

        // 生成的物料类别编码
        string _ClassCode;
        // 提交物料分类编码时间
        global::System.DateTime _OpDateTime;

        /// <summary>
        /// Holds the outcome of the submission; ClassCode stays null if it is never assigned, so it
        /// is only meaningful together with this value.
        /// </summary>
        COSystemLib.Base.ReturnCode _Result;

        #endregion

        /// <summary>
        /// 生成的物料类别编码
        /// </summary>
        public string ClassCode
        {
            set { this._ClassCode = value; }
            get { return this._ClassCode; }
        }

        /// <summary>
        /// 提交物料分类编码时间
        /// </summary>
        public global::System.DateTime OpDateTime
        {
            set { this._OpDateTime = value; }
            get { return this._OpDateTime; }
        }
        /// <summary>
        /// 提交结果
        /// </summary>
        public COSystemLib.Base.ReturnCode Result
        {
            set { this._Result = value; }
            get { return this._Result; }
        }



    }

    /// <summary>
    /// 物料添加提交后返回结果实体
    /// </summary>
    public class MaterialAddResultEntity
    {
        #region 字段

        // 生成的物料编码
        string _MaterialCode;
        // 提交物料编码时间
        global::System.DateTime _OpDateTime;

        /// <summary>
        /// Follows the same pattern as the category result: MaterialCode and OpDateTime go with
        /// this outcome value and default to null and DateTime.MinValue.
        /// </summary>
        COSystemLib.Base.ReturnCode _Result;

        #endregion

        /// <summary>
        /// 生成的物料编码
        /// </summary>
        public string MaterialCode
        {
            set { this._MaterialCode = value; }
            get { return this._MaterialCode; }
        }

        /// <summary>
        /// 提交物料编码时间
        /// </summary>
        public global::System.DateTime OpDateTime
        {
            set { this._OpDateTime = value; }
            get { return this._OpDateTime; }
        }
        /// <summary>
        /// 提交结果
        /// </summary>
        public COSystemLib.Base.ReturnCode Result
        {
            set { this._Result = value; }
            get { return this._Result; }
        }
    }
}
