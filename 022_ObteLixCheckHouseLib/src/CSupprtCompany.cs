/*
 * Reads and writes supplier rows in the CheckHouse_SupprtCompany table and maps them to
 * CSupprtCompanyBase objects. Each method builds one SQL string and runs it through the inherited
 * Query or Execute. The read methods copy the same columns from each row, and PrecinctID and Type
 * fall back to 0 when they do not parse. Text fields go through SqlText before they are placed in
 * quoted literals, while the where arguments are appended as given. Add returns the new identity
 * through its out parameter, and the paged List returns a total count alongside one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using static COSystemLib.DataSource;
namespace ObteLix.CheckHouseLib
{
    public class CSupprtCompany : CBase
    {
        /// <summary>
        /// 初始化调用
        /// </summary>
        public CSupprtCompany()
        {
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a '...' literal: it's becomes
        /// it''s. A null input returns null, which string.Format writes as an empty string, so a
        /// null Name is stored as ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 加载供应商
        /// <summary>
        /// 加载供应商
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns>CSupprtCompanyBase</returns>
        public CSupprtCompanyBase LoadSupprtCompany(long ID)
        {
            // m is returned even when no row matches, so the caller gets an object with ID 0, null
            // strings and DateTime.MinValue dates rather than null.
            CSupprtCompanyBase m = new CSupprtCompanyBase();
            string strSQL = "select * from CheckHouse_SupprtCompany  Where ID = " + ID;
            DataSet ds = new DataSet();
            Query(strSQL, ds);
            DataTable dt = ds.Tables[0];            //取记录
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                m.ID = long.Parse(dr["ID"].ToString());                         //ID
                m.Name = dr["Name"].ToString();                                 //承包商名称
                m.LinkMan = dr["LinkMan"].ToString();                           //联系人
                m.LinkTel = dr["LinkTel"].ToString();                           //联系电话
                m.Address = dr["Address"].ToString();                           //地址
                // These parses have no guard, so a NULL creator, updater or date in the row throws
                // instead of defaulting.
                m.CreateUserID = long.Parse(dr["CreateUserID"].ToString());     //创建人
                m.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());     //创建时间
                m.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());     //修改人
                m.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());     //修改时间
                // PrecinctName is stored as its own column, not looked up from PrecinctID; Add and
                // Update write both from the caller's object.
                m.PrecinctName = dr["PrecinctName"].ToString();                 //项目名称
                try
                {
                    m.PrecinctID = long.Parse(dr["PrecinctID"].ToString());     //项目ID
                }
                catch
                {
                    m.PrecinctID = 0;
                }
                try
                {
                    // byte.Parse also fails for values above 255 or below 0, and the catch stores
                    // 0 for those cases as well as for NULL.
                    m.Type = byte.Parse(dr["Type"].ToString());                     //供应商类型
                }
                catch { m.Type = 0; }
            }
            return m;
        }
        #endregion

        #region 取量房供应商
        /// <summary>
        /// 取量房供应商
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns>供应商列表</returns>
        public List<CSupprtCompanyBase> List(string where)
        {
            List<CSupprtCompanyBase> SupprtCompanys = new List<CSupprtCompanyBase>();
            // where must be empty or a full clause that starts with its keyword, such as "where
            // PrecinctID=3 order by Name"; an empty string returns every supplier.
            string strSQL = "select * from CheckHouse_SupprtCompany " + where;

            DataSet ds = new DataSet();
            Query(strSQL, ds);
            DataTable dt = ds.Tables[0];     //取记录
           
            if (dt.Rows.Count > 0)
            {
                CSupprtCompanyBase SupprtCompany;
                foreach (DataRow dr in dt.Rows)
                {
                // Each row is mapped the same way as in LoadSupprtCompany, so the same NULL and
                // parse rules apply.
                SupprtCompany = new CSupprtCompanyBase();

                SupprtCompany.ID = long.Parse(dr["ID"].ToString());                         //ID
                SupprtCompany.Name = dr["Name"].ToString();                                 //承包商名称
                SupprtCompany.LinkMan = dr["LinkMan"].ToString();                           //联系人
                SupprtCompany.LinkTel = dr["LinkTel"].ToString();                           //联系电话
                SupprtCompany.Address = dr["Address"].ToString();                           //地址
                SupprtCompany.CreateUserID = long.Parse(dr["CreateUserID"].ToString());     //创建人
                SupprtCompany.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());     //创建时间
                SupprtCompany.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());     //修改人
                SupprtCompany.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());     //修改时间
                SupprtCompany.PrecinctName = dr["PrecinctName"].ToString();                 //项目名称
                try
                {
                SupprtCompany.PrecinctID = long.Parse(dr["PrecinctID"].ToString());     //项目ID
                }
                catch
                {
                    SupprtCompany.PrecinctID = 0;
                }
                try
                {
                    SupprtCompany.Type = byte.Parse(dr["Type"].ToString());                     //供应商类型
                }
                catch { SupprtCompany.Type = 0; }
                SupprtCompanys.Add(SupprtCompany);
            }
           }
            return SupprtCompanys;
        }
        #endregion

        #region 添加量房供应商
        /// <summary>
        /// 添加量房供应商
        /// </summary>
        /// <param name="x">CSupprtCompanyBase</param>
        /// <returns>true/false</returns>
        public bool Add(CSupprtCompanyBase x, out int ID)
        {
            string strSQL = "";
            // ID is set to 0 before the query runs, so every failure path leaves it at 0.
            ID = 0;
            // ID is not listed, so the table supplies it. The trailing SELECT @@IDENTITY runs in
            // the same batch and returns that generated value as the first column of the result.
            strSQL = "insert into CheckHouse_SupprtCompany(Name,LinkMan,LinkTel,Address,CreateUserID,CreateDate,UpdateUserID,UpdateDate,PrecinctName,PrecinctID,Type)";
            // Text fields pass through SqlText and are quoted. The user IDs and dates are also
            // quoted, in their default string form, while PrecinctID and Type are inserted as bare
            // numbers.
            strSQL += string.Format("values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}',{9},{10})", SqlText(x.Name), SqlText(x.LinkMan), SqlText(x.LinkTel), SqlText(x.Address), x.CreateUserID, x.CreateDate, x.UpdateUserID, x.UpdateDate, SqlText(x.PrecinctName), x.PrecinctID, x.Type);
            strSQL += " SELECT @@IDENTITY as ID";

            DataSet ds = new DataSet();
            ReturnCode RC = Query(strSQL, ds);
            // A positive return code is treated as success, but the method returns true only if
            // the identity row also came back.
            if (RC.Code > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The identity is parsed as an int to fit the out parameter, while the other
                    // methods read ID as a long.
                    ID = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                    return true;
                }
                else return false;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 修改量房供应商
        /// <summary>
        /// 修改量房供应商
        /// </summary>
        /// <param name="x">CSupprtCompanyBase</param>
        /// <returns>true/false</returns>
        public bool Update(CSupprtCompanyBase x)
        {
            string strSQL = "";
            int RT = 0;
            // CreateUserID and CreateDate are left out, so an update keeps the original creator
            // and creation time; the row is chosen by x.ID alone.
            strSQL = "Update CheckHouse_SupprtCompany set ";
            strSQL += string.Format("Name='{0}',LinkMan='{1}',LinkTel='{2}',Address='{3}',UpdateUserID='{4}',UpdateDate='{5}',PrecinctName='{6}',PrecinctID={7},Type={8} ", SqlText(x.Name), SqlText(x.LinkMan), SqlText(x.LinkTel), SqlText(x.Address), x.UpdateUserID, x.UpdateDate, SqlText(x.PrecinctName), x.PrecinctID, x.Type);
            strSQL += " where ID=" + x.ID;

            // Execute gets an empty ParameterList because every value is already written into the
            // SQL text.
            ReturnCode RC = Execute(strSQL, new ParameterList());
            RT = RC.Code;
            if (RT > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region 删除量房供应商
        /// <summary>
        /// 删除量房供应商
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns>true/false</returns>
        public bool Delete(string where)
        {
            // where is appended as given: an empty string deletes every supplier, and a clause
            // such as "where ID=12" deletes one.
            string strSQL = "delete from CheckHouse_SupprtCompany " + where;
            ReturnCode RC = Execute(strSQL, new ParameterList());
            if (RC.Code > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 分页查询供应商信息
        /// <summary>
        /// 分页查询供应商信息
        /// </summary>
        /// <param name="pageSize">数据条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="where">查询条件</param>
        /// <param name="totalCount">出参：记录总数</param>
        /// <returns></returns>
        public List<CSupprtCompanyBase> List(int pageSize, int currentPage, string where, out int totalCount)
        {
            List<CSupprtCompanyBase> SupprtCompanys = new List<CSupprtCompanyBase>();
            totalCount = 0;
            string strSQL = "select * from CheckHouse_SupprtCompany " + where;
            System.Data.DataTable dt;
            // The paging overload of Query fills dt with the requested page and sets totalCount.
            // The row mapping below matches the unpaged List.
            Query(strSQL, currentPage, pageSize, out dt, out totalCount);
            if (dt.Rows.Count > 0)
            {
                CSupprtCompanyBase SupprtCompany;
                foreach (DataRow dr in dt.Rows)
                {
                    SupprtCompany = new CSupprtCompanyBase();

                    SupprtCompany.ID = long.Parse(dr["ID"].ToString());                         //ID
                    SupprtCompany.Name = dr["Name"].ToString();                                 //承包商名称
                    SupprtCompany.LinkMan = dr["LinkMan"].ToString();                           //联系人
                    SupprtCompany.LinkTel = dr["LinkTel"].ToString();                           //联系电话
                    SupprtCompany.Address = dr["Address"].ToString();                           //地址
                    SupprtCompany.CreateUserID = long.Parse(dr["CreateUserID"].ToString());     //创建人
                    SupprtCompany.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());     //创建时间
                    SupprtCompany.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());     //修改人
                    SupprtCompany.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());     //修改时间
                    SupprtCompany.PrecinctName = dr["PrecinctName"].ToString();                 //项目名称
                    try
                    {
                        SupprtCompany.PrecinctID = long.Parse(dr["PrecinctID"].ToString());     //项目ID
                    }
                    catch
                    {
                        SupprtCompany.PrecinctID = 0;
                    }
                    try
                    {
                        SupprtCompany.Type = byte.Parse(dr["Type"].ToString());                     //供应商类型
                    }
                    catch { SupprtCompany.Type = 0; }
                    SupprtCompanys.Add(SupprtCompany);
                }
            }
            return SupprtCompanys;
        }
        #endregion
        #region 供应商下拉
        /// <summary>
        /// Builds options for a selection list from the same table, with where appended as in List.
        /// </summary>
        public List<CParamBase> DropDownList(string where)
        {
            List<CParamBase> CParamBases = new List<CParamBase>();
            string strSQL = "select * from CheckHouse_SupprtCompany " + where;

            DataSet ds = new DataSet();
            Query(strSQL, ds);
            DataTable dt = ds.Tables[0];     //取记录
            CParamBase CPB;
            // Name becomes the display text and ID, as a string, becomes the value; when there are
            // no rows, the result is an empty list.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CPB = new CParamBase();
                CPB.ParamName = dt.Rows[i]["Name"].ToString();
                CPB.ParamValue = dt.Rows[i]["ID"].ToString();
                CParamBases.Add(CPB);
            }
            return CParamBases;
        }
        #endregion
    }

    /// <summary>
    /// Holds one supplier row as copied by CSupprtCompany; Type holds the code that
    /// CCommon.GetCompanyType turns into a label.
    /// </summary>
    public class CSupprtCompanyBase
    {
        private long id;

        public long ID
        {
            get { return id; }
            set { id = value; }
        }
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// As a byte, Type ranges from 0 to 255; any read that cannot parse as a byte stores 0.
        /// </summary>
        private byte type;

        public byte Type
        {
            get { return type; }
            set { type = value; }
        }
        private string linkMan;

        public string LinkMan
        {
            get { return linkMan; }
            set { linkMan = value; }
        }
        private string linkTel;

        public string LinkTel
        {
            get { return linkTel; }
            set { linkTel = value; }
        }
        private string address;

        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        private long createUserID;

        public long CreateUserID
        {
            get { return createUserID; }
            set { createUserID = value; }
        }
        private DateTime createDate;

        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
        private long updateUserID;

        public long UpdateUserID
        {
            get { return updateUserID; }
            set { updateUserID = value; }
        }
        private DateTime updateDate;

        public DateTime UpdateDate
        {
            get { return updateDate; }
            set { updateDate = value; }
        }
        private string precinctName;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }
        private long precinctID;
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
    }

}
