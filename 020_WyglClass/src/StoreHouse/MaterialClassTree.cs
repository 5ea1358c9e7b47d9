///*******************************************************************
///
///	文 件 名：MaterialClassTree.cs
///	文件实现描述：物资分类树
///
///*******************************************************************

using System;
using System.Data;
using System.Text;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// In-memory node of the material class tree, filled from one SH_MaterialClass row, with an
    /// ordered list of child nodes.
    /// </summary>
    public class MaterialClassItem
    {
        int id = 0;
        string code;
        string classname;
        int parentID = 0;
        int orderID = 0;
        int layerID = 0;
        string ancestorID;
        string remark;
        /// <summary>
        /// Children in insertion order. load adds them in the query's LayerID, OrderID order.
        /// </summary>
        private ArrayList childs = new ArrayList();

        #region 构造函数
        public MaterialClassItem()
        {
        }

        /// <summary>
        /// Reads the named columns from the row, so the source query must return all of them.
        /// </summary>
        public MaterialClassItem(DataRow dr)
        {
            id = PublicFuction.CNullToInt(dr["ID"]);
            code = PublicFuction.CNullToStr(dr["Code"]);
            classname = PublicFuction.CNullToStr(dr["ClassName"]);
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
            // Builds a full copy of the child array just to test its length.
            get { return (Childs.Length > 0); }
        }
        /// <summary>
        /// 当前物资集的所子
        /// </summary>
        public MaterialClassItem[] Childs
        {
            get
            {
                // Returns a new array on each call, so changes to it do not affect the node's own
                // list.
                MaterialClassItem[] arr = new MaterialClassItem[childs.Count];
                childs.CopyTo(arr);

                return arr;
            }
        }
        /// <summary>
        /// 对当前物资集增加新的子
        /// </summary>
        /// <param name="item"></param>
        public void addChild(MaterialClassItem item)
        {
            // No duplicate check; adding the same node twice lists it twice.
            childs.Add(item);
        }
        /// <summary>
        /// 获取当前物资集的子
        /// </summary>
        /// <param name="id">子nodeID</param>
        /// <returns></returns>
        public MaterialClassItem getChildById(int id)
        {
            // Depth-first search of this node's descendants, not the node itself. It returns the
            // first node whose ID matches, or null.
            MaterialClassItem rslt = null;

            for (int i = 0; i < childs.Count; i++)
            {
                // A direct child is tested first; only if it does not match is its subtree
                // searched.
                if (Childs[i].ID.Equals(id))
                    rslt = Childs[i];
                else if (Childs[i].hasChild)
                {
                    rslt = Childs[i].getChildById(id);
                }

                // Stops at the first hit, so later siblings are not searched.
                if (rslt != null) break;
            }
            return rslt;
        }
        #endregion 构造函数
    }

    /// <summary>
    /// Builds the full material class tree from the database under an empty root node.
    /// </summary>
    public class MaterialClassTree
    {
        /// <summary>
        /// Empty sentinel node with ID 0. Only layer-1 classes are attached to it directly.
        /// </summary>
        private MaterialClassItem root = new MaterialClassItem();

        public MaterialClassTree()
        {
            // Default: every class, with no store filter and no code filter.
            load(0,0,"");
        }

        /// <summary>
        /// 按条件加载节点集
        /// </summary>
        /// <param name="showExist">0 新增/修改/删除  1 物资选择 显示存在物资数量大于0的物资</param>
        public MaterialClassTree(int showExist,long storeHouseID,string materialCode="")
        {
            // showExist 1 limits the tree to classes on the path of a material with positive
            // balance. storeHouseID filters by store when greater than 0. materialCode keeps only
            // the top-level class with that Code.
            load(showExist,storeHouseID,materialCode);
        }

        /// <summary>
        /// 获取根节点
        /// </summary>
        public MaterialClassItem Root
        {
            get { return root; }
        }

        public void load(int showExist,long storeHouseID,string materialCode="")
        {
            // Ordering by LayerID puts every parent before its children, so getChildById can find
            // the parent when a child row arrives.
            string strSql = " select * from SH_MaterialClass   with (nolock) order by LayerID, OrderID";
            if (showExist == 1)
            {
                // GetExistSql keeps the same LayerID, OrderID ordering.
                strSql = GetExistSql(storeHouseID);
            }

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            if (dt != null)
            {
                // load adds to the existing root without clearing it, so calling it again appends
                // another copy of each node.
                if (dt.Rows.Count == 0) return;
                MaterialClassItem currItem = null;
                for (int length = dt.Rows.Count, i = 0; i < length; i++)
                {
                    DataRow dr = dt.Rows[i];
                    currItem = new MaterialClassItem(dr);
                    if (currItem.LayerID == 1)
                    {
                        // With a materialCode, top-level classes with a different Code are
                        // skipped. Their descendants then find no parent below and are dropped
                        // too.
                        if ((!string.IsNullOrEmpty(materialCode) && currItem.Code == materialCode)
                            || string.IsNullOrEmpty(materialCode))
                            root.addChild(currItem);
                    }
                    else
                    {
                        // A row whose parent is not in the tree, because it was filtered out or
                        // has no parent row, is silently left out.
                        MaterialClassItem rslt = root.getChildById(PublicFuction.CNullToInt(dr["ParentID"]));
                        if (rslt != null)
                            rslt.addChild(currItem);
                    }
                }
            }
        }

        /// <summary>
        /// 存在物资的物资台账树型分类
        /// </summary>
        /// <param name="storeHouseID">仓库ID</param>
        /// <returns>SQL查询语句</returns>
        public string GetExistSql(long storeHouseID)
        {
            // Builds a T-SQL batch that returns the class rows on the path of any material with
            // positive balance.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" create table #TempClassID(ClassID bigint) ");
            sql.AppendLine(" create table #TempAncestorID(ID bigint identity,AncestorID varchar(100)) ");
            sql.AppendLine("  create table #TempBalance(LeftAmount decimal(18,2),MaterialID bigint ,StoreHouseID bigint)  ");
            sql.AppendLine(" CREATE NONCLUSTERED INDEX temp_index_TempBalance_LeftAmount_MaterialID ON #TempBalance ([MaterialID],[LeftAmount])  ");
            sql.AppendLine(" insert into #TempBalance(LeftAmount,MaterialID,StoreHouseID) ");
            // Available quantity per material and store is the sum of Amount minus FreezeAmount.
            sql.AppendLine(" SELECT SUM(Amount-FreezeAmount) AS LeftAmount,MaterialID,StoreHouseID ");
            sql.AppendLine("  FROM SH_MaterialBalance ");
            if (storeHouseID > 0)
            {
                // A positive storeHouseID restricts balances to that store. Zero or less counts
                // all stores.
                sql.AppendLine(" WHERE StoreHouseID=" + storeHouseID);
            }
            sql.AppendLine(" GROUP BY MaterialID,StoreHouseID ");
            sql.AppendLine(" insert into #TempAncestorID(AncestorID) ");
            // Builds each qualifying class's full path by appending its own ID, e.g. "|0|5|" +
            // "12|" = "|0|5|12|".
            sql.AppendLine(" Select distinct a.AncestorID+convert(varchar(100),a.ID)+'|' from SH_MaterialClass a ");
            sql.AppendLine(" inner join SH_Material b on a.ID=b.MaterialClassID ");
            sql.AppendLine(" inner join #TempBalance c on b.ID=c.MaterialID and c.LeftAmount>0 ");
            sql.AppendLine(" declare @Count int ");
            sql.AppendLine(" declare @Index int ");
            sql.AppendLine(" select @Count=COUNT(*) from #TempAncestorID ");
            sql.AppendLine(" select @Index=1 ");
            // The identity column numbers the paths 1..@Count, so the loop reads each one by
            // @Index.
            sql.AppendLine(" while (@Index<=@Count) ");
            sql.AppendLine(" begin ");
            sql.AppendLine("     declare @AncestorID varchar(100) ");
            sql.AppendLine("     select @AncestorID=AncestorID from #TempAncestorID where ID=@Index ");
            // Each path is passed with "|" to dbo.f_splitstr, and its F1 values are inserted as
            // class IDs.
            sql.AppendLine("     insert into #TempClassID(ClassID) SELECT F1 FROM dbo.f_splitstr(@AncestorID,'|') ");
            sql.AppendLine("     insert into #TempClassID(ClassID) ");
            // Parents of the collected IDs are also added. Zero entries from the "|0|" prefix are
            // excluded here and in the final select.
            sql.AppendLine("     select ParentID from SH_MaterialClass where ID in(select distinct ClassID from #TempClassID where ClassID <> 0) and ParentID <> 0 ");
            sql.AppendLine("     select @Index=@Index+1 ");
            sql.AppendLine(" end ");
            // Final select in LayerID, OrderID order, as load needs to attach parents before
            // children.
            sql.AppendLine(" select * from SH_MaterialClass where ID in(select distinct ClassID from #TempClassID where ClassID <> 0) ORDER BY LayerID, OrderID ");
            sql.AppendLine(" drop table #TempAncestorID ");
            sql.AppendLine(" drop table #TempClassID ");
            sql.AppendLine(" drop table #TempBalance ");
            return sql.ToString();
        }

        /// <summary>
        /// 按id 获取分类节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MaterialClassItem findById(int id)
        {
            // Searches below the root only. The root's own ID 0 is never returned.
            return root.getChildById(id);
        }

        public MaterialClassItem findParentById(int id)
        {
            // Returns null for unknown IDs and for top-level classes, because ParentID 0 is never
            // matched below the root.
            MaterialClassItem item = root.getChildById(id);
            if (item != null)
                return root.getChildById(item.ParentID);
            else
                return null;
        }
    }
}
