/*
 * Reads and writes the material class tree. Reads go through the stored procedure
 * Wygl_SH_MaterialClass_PDA or direct queries on SH_MaterialClass. GetAllMaterialClassByID walks
 * the tree with a recursive CTE and returns a class and all its descendants as a comma list. Save
 * and the AddMaterialClass overloads send class records one at a time to
 * MaterialClassInterface_AddOrEdit. Save stops at the first negative return code, while the list
 * overload of AddMaterialClass sends every item and collects a result for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SydeBex.Entity.StorageEntity;
using System.Data;
using COSystemLib;
using System.Xml.Serialization;
using COSystemLib.Base;
using SydeBex.Entity.StoreHouse;
using MaterialClass = SydeBex.Entity.StoreHouse.MaterialClass;


namespace SydeBex.BLL.StorageBll
{
    public class MaterialClassBll
    {

        /// <summary>
        /// 获取物料分类列表
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public List<MaterialClassE> GetMaterialClassList(Int64 parentID, string code)
        {
            DataSet ds = GetMaterialType(parentID, code);
                // Only the first result table is mapped; any further tables are ignored.
                return  ConvertHelper<MaterialClassE>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 获取物料分类列表
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public DataSet GetMaterialType(Int64 parentID, string code)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParentID", SqlDbType.BigInt, 6, parentID);
            paras.addParameter("@Code", SqlDbType.NVarChar, 50, code);
            DataSet ds = new DataSet();
            ReturnCode re = DataSource.RunProc("Wygl_SH_MaterialClass_PDA", paras, ds);
            return ds;
        }

        /// <summary>
        /// 获取物料分类列表
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public List<MaterialClassE> GetByQuery(Int64 parentID)
        {
            // Unlike GetMaterialType, this sends only @ParentID and no @Code.
            ParameterList paras = new ParameterList();
            // The parent ID is passed under the @ParentID name of the same procedure.
            paras.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            DataSet ds = new DataSet();
            ReturnCode re = DataSource.RunProc("Wygl_SH_MaterialClass_PDA", paras, ds);
            return ConvertHelper<MaterialClassE>.FillModel(ds.Tables[0]);

        }

        /// <summary>
        /// 获取物料分类
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        private DataTable GetMaterialClass(Int64 parentID)
        {
            // Returns the direct children of one parent, ordered by OrderID. parentID is a long,
            // so it is formatted straight into the SQL.
            string sqlStr = string.Format("select * from SH_MaterialClass with (nolock) WHERE ParentID={0} ORDER BY OrderID", parentID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, dt);
            
            return dt;
        }

        /// <summary>
        /// 通过ID 获取所有相关物料分类
        /// </summary>
        /// <param name="classId"></param>
        /// <returns></returns>
        public string GetAllMaterialClassByID(Int64 classId)
        {
            string iDs = string.Empty;
            StringBuilder sb = new StringBuilder();
            // The CTE starts at the given class and keeps adding rows whose ParentID is already in
            // temp, which collects the whole subtree. SQL Server's default limit of 100 recursion
            // levels applies. FOR XML PATH('') joins the IDs as ",1,5,9", and STUFF removes the
            // leading comma. No ORDER BY is given, so the order is not guaranteed.
            sb.Append(" ;WITH temp AS ( ");
            sb.AppendFormat(" SELECT ID FROM SH_MaterialClass WITH (NOLOCK) WHERE ID={0} ", classId);
            sb.Append(" UNION ALL  ");
            sb.Append(" SELECT c.ID FROM SH_MaterialClass c,temp t WHERE c.ParentID=t.ID) ");
            sb.Append(" SELECT IDs= STUFF((SELECT ','+ CAST(ID AS VARCHAR(50)) FROM temp FOR XML PATH('')),1,1,'')  ");

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), dt);
            // An unknown ID gives a NULL IDs value, which ToString turns into an empty string.
            if (dt.Rows.Count > 0)
            {
                iDs = dt.Rows[0]["IDs"].ToString();
            }
            return iDs;
        }
        /// <summary>
        /// 下载物料分类到物业
        /// </summary>
        /// <param name="lst"></param>
        public COSystemLib.Base.ReturnCode Save(Int64 userID, List<MaterialClass> lst)
        {
            COSystemLib.Base.ReturnCode rs = new COSystemLib.Base.ReturnCode();
            // Because Code starts at 1, an empty list returns success. Otherwise the last
            // procedure result is returned.
            rs.Code = 1;//默认成功

            foreach (MaterialClass item in lst)
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@Code", SqlDbType.VarChar, 100, item.Code);
                paras.addParameter("@ClassName", SqlDbType.VarChar, 100, item.ClassName);
                paras.addParameter("@ParentCode", SqlDbType.VarChar, 100, item.ParentCode);
                paras.addParameter("@OrderID", SqlDbType.BigInt, 8, item.OrderID);
                paras.addParameter("@LayerID", SqlDbType.BigInt, 8, item.LayerID);
                paras.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

                rs= DataSource.RunProc("MaterialClassInterface_AddOrEdit", paras);

                // A negative code stops the loop. Earlier items stay written and later ones are
                // not sent.
                if (rs.Code < 0)
                {
                    return rs;
                }

            }

            return rs;
        }


        #region 调用存储过程接口
        /// <summary>
        /// 物料分类接口
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public List<MaterialClassAddResultEntity> AddMaterialClass(List<MaterialClass> lst)
        {
            List<MaterialClassAddResultEntity> response = new List<MaterialClassAddResultEntity>();
            // Every class is sent even after a failure, and results keep the input order.
            for (int i = 0; i < lst.Count; i++)
            {
                MaterialClassAddResultEntity rs_response = AddMaterialClass(lst[i]);
                response.Add(rs_response);
            }

            return response;
        }

        /// <summary>
        /// 物料分类接口
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public MaterialClassAddResultEntity AddMaterialClass(MaterialClass item)
        {
            COSystemLib.Base.ReturnCode rs_response = AddMaterialClassFoCode(item);
            MaterialClassAddResultEntity response = new MaterialClassAddResultEntity();
            response.Result = rs_response;
            response.ClassCode = item.Code;
            // Records when this item was processed, alongside its class code and procedure result.
            response.OpDateTime = DateTime.Now;
            return response;
        }
        public COSystemLib.Base.ReturnCode AddMaterialClassFoCode(MaterialClass item)
        {
            COSystemLib.Base.ReturnCode response = new COSystemLib.Base.ReturnCode();
            response.Code = 100;
            ParameterList paras = new ParameterList();
            paras.addParameter("@Code", SqlDbType.VarChar, 100, item.Code);
            paras.addParameter("@ClassName", SqlDbType.VarChar, 100, item.ClassName);
            paras.addParameter("@ParentCode", SqlDbType.VarChar, 100, item.ParentCode);
            paras.addParameter("@OrderID", SqlDbType.BigInt, 8, item.OrderID);
            paras.addParameter("@LayerID", SqlDbType.BigInt, 8, item.LayerID);
            // The user ID is fixed at 1 here, whereas Save passes the caller's user ID.
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, 1);

            response = DataSource.RunProc("MaterialClassInterface_AddOrEdit", paras);

            return response;
        }

        #endregion

    }
}
