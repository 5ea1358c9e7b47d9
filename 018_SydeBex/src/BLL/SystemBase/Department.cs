/*
 * Wraps SystemDepartment queries and turns the resulting rows into department entity lists. It
 * also defines DepartmentHE, which pairs a department with its houses. ParentId and Action must be
 * set before GetByParentId, which passes both on with an empty third argument.
 * HouseForDepartGetList expects a two-table DataSet: the first table gives the departments, and
 * each department's houses are the rows of the second table whose FatherDepartmentID equals that
 * department's ID.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;

using SydeBex.Entity;
using SydeBex.Entity.System;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// BLL :系统部门服务
    /// </summary>
    public class Department
    {

        private string _parentId;

        /// <summary> 父部门ID </summary>
        public string ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        private string _action;

        /// <summary> 指定获取方法 </summary>
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// 获取指定父部门ID的子部门对象
        /// </summary>
        /// <returns></returns>
        public NSList<DepartmentE> GetByParentId()
        {
            SystemDepartment ado = new SystemDepartment();
            DataTable dt = ado.QueryByParentId(ParentId, Action, "");
            return new NSList<DepartmentE>(dt);
        }

        /// <summary>
        /// 获取所有的部门对象
        /// </summary>
        /// <returns></returns>
        public NSList<DepartmentE> GetAllDepartment()
        {
            SystemDepartment ado = new SystemDepartment();
            DataTable dt = ado.Query(null);
            return new NSList<DepartmentE>(dt);
        }

        /// <summary>
        /// 查询房间所属部门和房间列表
        /// </summary>
        /// <returns></returns>
        public List<DepartmentHE> HouseForDepartGetList(string parentID)
        {
            SystemDepartment ado = new SystemDepartment();
            DataSet ds = ado.HouseForDepartGetList(parentID);
            // Table 0 holds the departments and table 1 the houses. Indexing Tables[1] throws if
            // the procedure returns only one table.
            List<DepartmentHE> departmentList = ConvertHelper<DepartmentHE>.FillModel(ds.Tables[0]);
            foreach (var item in departmentList)
            {
                // DataTable.Select filters table 1 in memory; for a department with ID 12 the
                // filter expression is FatherDepartmentID=12. This is one scan of table 1 per
                // department. A department with no matching house rows gets its list from an empty
                // row array.
                DataRow[] dr = ds.Tables[1].Select("FatherDepartmentID=" + item.ID);
                item.House = ConvertHelper<HouseE>.FillModel(dr);//数据
            }
            return departmentList;
        }

        /// <summary>
        /// 查询房间所属部门和房间列表
        /// </summary>
        /// <returns></returns>
        public NSList<DepartmentE> HouseForParentDepartGetList()
        {
            SystemDepartment ado = new SystemDepartment();
            DataTable dt = ado.HouseForParentDepartGetList();
            return new NSList<DepartmentE>(dt);
        }
    }

    /// <summary>
    /// Department entity filled by ConvertHelper from table 0 of HouseForDepartGetList. Its ID is
    /// the key that house rows in table 1 refer to through FatherDepartmentID.
    /// </summary>
    public class DepartmentHE : NSEntityBase
    {
        private long _ID;

        /// <summary>属性描述:ID</summary>
        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        private string _departmentID;

        /// <summary>属性描述:片区ID</summary>
        public string DepartmentID
        {
            get
            {
                return _departmentID;
            }
            set
            {
                _departmentID = value;
            }
        }

        private string _departmentName;

        /// <summary>属性描述:片区名称</summary>
        public string DepartmentName
        {
            get
            {
                return _departmentName;
            }
            set
            {
                _departmentName = value;
            }
        }

        private int _layer;

        /// <summary>属性描述:层级</summary>
        public int Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
            }
        }

        private string _fatherDepartmentID;

        /// <summary>属性描述:父部门ID</summary>
        public string FatherDepartmentID
        {
            get
            {
                return _fatherDepartmentID;
            }
            set
            {
                _fatherDepartmentID = value;
            }
        }

        private string _ancestorName;

        /// <summary>属性描述:祖先数据名称</summary>
        public string AncestorName
        {
            get
            {
                return _ancestorName;
            }
            set
            {
                _ancestorName = value;
            }
        }

        /// <summary>
        /// HasChild holds the raw flag as an int. BHasChild treats only 1 as true, so 0 or any
        /// other value, such as 2, reads as false.
        /// </summary>
        private int _hasChild;

        /// <summary>属性描述:是否存在子节点</summary>
        public int HasChild
        {
            get
            {
                return _hasChild;
            }
            set
            {
                _hasChild = value;
            }
        }

        /// <summary> 是否存在子节点 </summary>
        public bool BHasChild
        {
            get
            {
                return _hasChild == 1;
            }
        }

        private int _status;

        /// <summary>属性描述:排序标志</summary>
        public int Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        //关联房间
        private List<HouseE> _house;
        /// <summary>
        /// 关联的房间数据
        /// </summary>
        public List<HouseE> House
        {
            // Set by HouseForDepartGetList from the matching rows of table 1, not from the
            // department row itself, so it stays null on entities loaded any other way.
            get
            {
                return _house;
            }

            set
            {
                _house = value;
            }
        }

    }   
}
