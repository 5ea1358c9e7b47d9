/*
 * Holds an in-memory tree of house nodes built from data rows. Nodes are created from rows and
 * linked with addChild, and getChildById searches the subtree below a node for one with a given
 * ID.
 */
using System;
using System.Collections;
using System.Data;
using COSystemLib.Base;

namespace WyglClass.House
{
    /// <summary>
    /// A node of the house tree an operator may see (CRM_HouseInfo): precincts (ResKind "1") hang
    /// under the root, every other house under its parent.
    /// </summary>
    public class HouseItem
    {
        /// <summary>
        /// Children are kept in the order they were added, and the list itself is never exposed.
        /// </summary>
        private ArrayList childs = new ArrayList();

        public HouseItem()
        {
        }

        /// <summary>
        /// The row must carry each of these ten columns.
        /// </summary>
        public HouseItem(DataRow dr)
        {
            ID = PublicFuction.CNullToInt64(dr["ID"]);
            ResID = PublicFuction.CNullToStr(dr["ResID"]);
            ResName = PublicFuction.CNullToStr(dr["ResName"]);
            ResKind = PublicFuction.CNullToStr(dr["ResKind"]);
            AncestorID = PublicFuction.CNullToStr(dr["AncestorID"]);
            ResIcon = PublicFuction.CNullToStr(dr["ResIcon"]);
            OrderID = PublicFuction.CNullToInt(dr["OrderID"]);
            ResComment = PublicFuction.CNullToStr(dr["ResComment"]);
            ParentID = PublicFuction.CNullToInt64(dr["ParentID"]);
            RoomStatus = PublicFuction.CNullToStr(dr["RoomStatus"]);
        }

        public long ID { get; set; }
        public string ResID { get; set; }
        public string ResName { get; set; }
        public string ResKind { get; set; }
        public string AncestorID { get; set; }
        public string ResIcon { get; set; }
        public int OrderID { get; set; }
        public string ResComment { get; set; }
        public long ParentID { get; set; }
        public string RoomStatus { get; set; }

        public bool hasChild
        {
            get { return childs.Count > 0; }
        }

        public HouseItem[] Childs
        {
            get
            {
                // Returns a copy, so changing the array does not change the tree; children are
                // added only through addChild.
                HouseItem[] arr = new HouseItem[childs.Count];
                childs.CopyTo(arr);
                return arr;
            }
        }

        public void addChild(HouseItem item)
        {
            childs.Add(item);
        }

        /// <summary>The node with this ID anywhere below this one, or null.</summary>
        public HouseItem getChildById(long id)
        {
            // Searches depth-first in insertion order and returns the first match, and never
            // compares this node's own ID. Example: for root > A(1) > B(2), root.getChildById(2)
            // checks A, recurses into A and finds B.
            HouseItem rslt = null;
            foreach (HouseItem child in childs)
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
                    // Stops at the first hit; without the break, a later sibling's failed subtree
                    // search would reset rslt to null.
                    break;
                }
            }
            return rslt;
        }
    }
}
