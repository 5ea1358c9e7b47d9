using System.Collections;
using System.Data;

namespace WyglClass.Equip
{
    /// <summary>
    /// A node of an equipment class tree: layer-1 rows hang under the root, every other row under
    /// its parent.
    /// </summary>
    public class Item
    {
        private ArrayList childs = new ArrayList();

        public Item()
        {
        }

        public Item(DataRow dr)
        {
            ID = COSystemLib.Base.PublicFuction.CNullToInt(dr["ID"]);
            ParentID = COSystemLib.Base.PublicFuction.CNullToInt(dr["ParentID"]);
            LayerID = COSystemLib.Base.PublicFuction.CNullToInt(dr["LayerID"]);
        }

        public int ID { get; set; }
        public int ParentID { get; set; }
        public int LayerID { get; set; }

        public bool hasChild
        {
            get { return childs.Count > 0; }
        }

        public Item[] Childs
        {
            get
            {
                Item[] arr = new Item[childs.Count];
                childs.CopyTo(arr);
                return arr;
            }
        }

        public void addChild(Item item)
        {
            childs.Add(item);
        }

        /// <summary>The node with this ID anywhere below this one, or null.</summary>
        public Item getChildById(int id)
        {
            Item rslt = null;
            foreach (Item child in childs)
            {
                if (child.ID == id)
                {
                    rslt = child;
                }
                else if (child.hasChild)
                {
                    rslt = child.getChildById(id);
                }
                if (rslt != null)
                {
                    break;
                }
            }
            return rslt;
        }
    }
}
