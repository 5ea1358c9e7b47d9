///*******************************************************************
///
///	文 件 名：MaterialCostCheckClassTree.cs
///	文件实现描述：物资成本项目分类树
///
///*******************************************************************

using System;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// Tree node for a cost check item category, built from one SH_MaterialCostCheckItemClass row,
    /// with child nodes kept in insertion order.
    /// </summary>
    public class MaterialCostCheckClassItem
    {
        int id = 0;
        string code;
        string classname;
        /// <summary>
        /// Only category type with a FullClassName column; the constructor requires it in the row.
        /// </summary>
        string fullclassname;
        int parentID = 0;
        int orderID = 0;
        int layerID = 0;
        string ancestorID;
        string remark;
        private ArrayList childs = new ArrayList();

        #region 构造函数
        public MaterialCostCheckClassItem()
        {
        }

        /// <summary>
        /// Reads the named columns, so the source query must return each of them.
        /// </summary>
        public MaterialCostCheckClassItem(DataRow dr)
        {
            id = PublicFuction.CNullToInt(dr["ID"]);
            code = PublicFuction.CNullToStr(dr["Code"]);
            classname = PublicFuction.CNullToStr(dr["ClassName"]);
            fullclassname = PublicFuction.CNullToStr(dr["FullClassName"]);
            parentID = PublicFuction.CNullToInt(dr["ParentID"]);
            layerID = PublicFuction.CNullToInt(dr["LayerID"]);
            orderID = PublicFuction.CNullToInt(dr["OrderID"]);
            ancestorID = PublicFuction.CNullToStr(dr["AncestorID"]);
            remark = PublicFuction.CNullToStr(dr["Remark"]);
        }

        /// <summary>
        /// id
        /// </summary>
        public int ID
        {
            get { return id; }
        }
        /// <summary>
        /// code
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        /// <summary>
        /// classname
        /// </summary>
        public string ClassName
        {
            get { return classname; }
            set { classname = value; }
        }

        /// <summary>
        /// 完全的类名
        /// </summary>
        public string FullClassName
        {
            get { return fullclassname; }
            set { fullclassname = value; }
        }
        /// <summary>
        /// parentID
        /// </summary>
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }
        /// <summary>
        /// layerID
        /// </summary>
        public int LayerID
        {
            get { return layerID; }
            set { layerID = value; }
        }
        /// <summary>
        /// orderID
        /// </summary>
        public int OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
        /// <summary>
        /// ancestorID
        /// </summary>
        public string AncestorID
        {
            get { return ancestorID; }
            set { ancestorID = value; }
        }
        /// <summary>
        /// remark
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        /// <summary>
        /// 判断当前无资源集是否有子
        /// </summary>
        public bool hasChild
        {
            get { return (Childs.Length > 0); }
        }
        /// <summary>
        /// 当前物资集的所子
        /// </summary>
        public MaterialCostCheckClassItem[] Childs
        {
            get
            {
                // Each access copies the child list into a new array.
                MaterialCostCheckClassItem[] arr = new MaterialCostCheckClassItem[childs.Count];
                childs.CopyTo(arr);

                return arr;
            }
        }
        /// <summary>
        /// 对当前物资集增加新的子
        /// </summary>
        /// <param name="item"></param>
        public void addChild(MaterialCostCheckClassItem item)
        {
            childs.Add(item);
        }
        /// <summary>
        /// 获取当前物资集的子
        /// </summary>
        /// <param name="id">子nodeID</param>
        /// <returns></returns>
        public MaterialCostCheckClassItem getChildById(int id)
        {
            // Depth-first search of descendants only, returning the first match or null.
            MaterialCostCheckClassItem rslt = null;

            for (int i = 0; i < childs.Count; i++)
            {
                if (Childs[i].ID.Equals(id))
                    rslt = Childs[i];
                else if (Childs[i].hasChild)
                {
                    rslt = Childs[i].getChildById(id);
                }

                if (rslt != null) break;
            }
            return rslt;
        }
        #endregion 构造函数
    }

    public class MaterialCostCheckClassTree
    {
        /// <summary>
        /// Empty sentinel node whose direct children are the layer-1 categories.
        /// </summary>
        private MaterialCostCheckClassItem root = new MaterialCostCheckClassItem();

        public MaterialCostCheckClassTree()
        {
            // The constructor loads every category once. A further load call appends duplicates,
            // because root is not cleared.
            load();
        }


        /// <summary>
        /// 获取根节点
        /// </summary>
        public MaterialCostCheckClassItem Root
        {
            get { return root; }
        }

        /// <summary>
        /// 加载全部分类信息
        /// </summary>
        public void load()
        {
            // LayerID ordering guarantees parents are attached before their children.
            string strSql = " Select * from SH_MaterialCostCheckItemClass   with (nolock)  ORDER BY LayerID, OrderID";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            MaterialCostCheckClassItem currItem = null;
            // An empty table leaves the root without children.
            if (dt.Rows.Count == 0) return;
            for (int length = dt.Rows.Count, i = 0; i < length; i++)
            {
                DataRow dr = dt.Rows[i];
                currItem = new MaterialCostCheckClassItem(dr);
                // Layer-1 rows hang directly on the sentinel root.
                if (currItem.LayerID == 1)
                {
                    root.addChild(currItem);
                }
                else
                {
                    // Every deeper row must have its parent already in the tree. If getChildById
                    // returns null, the addChild call throws NullReferenceException.
                    root.getChildById(PublicFuction.CNullToInt(dr["ParentID"])).addChild(currItem);
                }
            }
        }

        /// <summary>
        /// 按id 获取分类节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MaterialCostCheckClassItem findById(int id)
        {
            return root.getChildById(id);
        }

        public MaterialCostCheckClassItem findParentById(int id)
        {
            // Null for unknown IDs and for top-level categories, since ParentID 0 is never matched
            // below the root.
            MaterialCostCheckClassItem item = root.getChildById(id);
            if (item != null)
                return root.getChildById(item.ParentID);
            else
                return null;
        }
    }
}
