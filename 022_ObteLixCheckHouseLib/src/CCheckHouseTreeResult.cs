/*
 * Holds one check-class node and a list of child results of the same type, so a whole tree nests
 * recursively. The list stays null until assigned.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

using COSystemLib.Base;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 配置树形结构返回结果
    /// </summary>
    public class CCheckHouseTreeResult
    {
        /// <summary>
        /// 树形结构的中间节点信息
        /// </summary>
        private CCheckClassBase _node;

        /// <summary>
        /// 子节点集合,递归结构，自身引用
        /// </summary>
        private List<CCheckHouseTreeResult> _nodeList;


        public CCheckClassBase Node
        {
            get { return _node; }
            set { _node = value; }
        }


        public List<CCheckHouseTreeResult> NodeList
        {
            get { return _nodeList; }
            set { _nodeList = value; }
        }
    }
}
