using System;
using System.Collections.Generic;

namespace COSystemLib.Tools
{
    /// <summary>A node of a tree that is built from a flat list by ID and parent ID (PID).</summary>
    public class TreeNode
    {
        public TreeNode()
        {
            Children = new List<TreeNode>();
        }

        public string ID { get; set; }

        public string PID { get; set; }

        public List<TreeNode> Children { get; set; }

        /// <summary>
        /// Links the nodes into trees: each node goes under the node whose ID is its PID, in list
        /// order; the nodes isRoot accepts are the roots returned.
        /// </summary>
        public static List<TreeNode> GetTree(List<TreeNode> nodes, Func<TreeNode, bool> isRoot)
        {
            Dictionary<string, TreeNode> byId = new Dictionary<string, TreeNode>();
            foreach (TreeNode node in nodes)
            {
                if (node.ID != null && !byId.ContainsKey(node.ID))
                {
                    byId.Add(node.ID, node);
                }
            }
            List<TreeNode> roots = new List<TreeNode>();
            foreach (TreeNode node in nodes)
            {
                TreeNode parent;
                if (isRoot(node))
                {
                    roots.Add(node);
                }
                else if (node.PID != null && byId.TryGetValue(node.PID, out parent) && parent != node)
                {
                    parent.Children.Add(node);
                }
            }
            return roots;
        }
    }
}
