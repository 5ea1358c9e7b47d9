/*
 * Builds a tree of Item objects from DataTable rows under an empty placeholder root, then finds
 * items and their parents by id through the root's getChildById. Rows must arrive parent-first,
 * since each child is attached to an already-loaded parent.
 */
using System.Data;
using System.Data.SqlClient;

namespace WyglClass.Equip
{
    public class Tree
    {
        /// <summary>
        /// Placeholder node built from no row; its direct children are the layer-1 items.
        /// </summary>
        private Item root = new Item();

        public Tree()
        { }

        public Tree(DataTable dt)
        {
            load(dt);
        }

        public Item Root
        {
            get
            {
                return this.root;
            }
        }

        /// <summary>
        /// 通过数据表加载对象树
        /// </summary>
        public void load(DataTable dt)
        {
            Item item = null;
            if (dt.Rows.Count == 0) return;

            int count = dt.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                DataRow row = dt.Rows[i];
                item = new Item(row);
                if (item.LayerID == 1)
                {
                    root.addChild(item);
                }
                else
                {
                    // The parent is looked up by the row's ParentID among items added so far.
                    root.getChildById(COSystemLib.Base.PublicFuction.CNullToInt(row["ParentID"])).addChild(item);
                }
            }
        }

        public Item findById(int id)
        {
            return root.getChildById(id);
        }

        public Item findParentById(int id)
        {
            // Returns null when the id itself is absent; otherwise it looks up the item's
            // ParentID.
            Item tempItem = root.getChildById(id);
            if (tempItem != null)
                return root.getChildById(tempItem.ParentID);
            else
                return null;
        }
    }

}
