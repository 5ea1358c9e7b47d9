/*
 * Reads and writes auxiliary input entries, and their links to check classes, in SQL Server
 * through the DataSource inherited from CBase. Each read builds a SQL string, fills a DataSet and
 * maps each row of the first table into a CCheckClassInputAssistBase object. Most writes pack
 * object fields into SqlParameter objects and run a named stored procedure, and a return code of 0
 * counts as success. AddAssistBySql and UpdateIsLeaf run plain SQL text instead. The class keeps
 * no state of its own, so calls are independent apart from the rows they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using COSystemLib.Base;
using COSystemLib;

namespace ObteLix.CheckHouseLib
{
    public class CCheckClassInputAssist:CBase
    {
        public CCheckClassInputAssist()
        { 
        }

        /// <summary>
        /// 列出指定父节点下的辅助录入
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public List<CCheckClassInputAssistBase> List(string Where)
        { 
            List<CCheckClassInputAssistBase> ret = new List<CCheckClassInputAssistBase>();
            // Where is pasted as written between the view name and the ORDER BY. It must be empty
            // or a full clause that starts with the where keyword, for example "where ParentID =
            // 5". Rows come back sorted by the view's OrederID column.
            string sql = "select * from viewCheckHouse_InputAssist " + Where + " order by OrederID asc ";
            DataSet ds=new DataSet();
            DataSource.Query(sql,ds);
            DataTable dt=ds.Tables[0];
            // With no rows the loop is skipped, and the method returns an empty list, not null.
            if(dt.Rows.Count>0)
            { 
                CCheckClassInputAssistBase it;
                foreach(DataRow dr in dt.Rows)
                {
                    it = new CCheckClassInputAssistBase();
                    // Each id column goes through ToString and then long.Parse, so a NULL column
                    // becomes an empty string and throws FormatException instead of giving 0.
                    it.ID = long.Parse(dr["ID"].ToString());
                    it.Content = dr["Content"].ToString();
                    it.Remark = dr["Remark"].ToString();
                    it.ParentID = long.Parse(dr["ParentID"].ToString());
                    it.CheckClassID = long.Parse(dr["CheckClassID"].ToString());
                    it.ClassParentId = long.Parse(dr["ClassParentId"].ToString());
                    it.InputAssistID = long.Parse(dr["InputAssistID"].ToString());
                    it.CheckClassInputAssistID = long.Parse(dr["CheckClassInputAssistID"].ToString());
                    ret.Add(it);
                }
            }
            return ret;
        }


        /// <summary>
        /// 列表显示所有辅助录入信息
        /// </summary>
        /// <returns></returns>
        public List<CCheckClassInputAssistBase> ListAll(string where)
        {
            List<CCheckClassInputAssistBase> ret = new List<CCheckClassInputAssistBase>();
            // Unlike List, this reads the base table rather than the view and sorts by ID. Only
            // ID, Content, Remark and ParentID are filled, and the class and link ids stay 0.
            string sql = "select * from CheckHouse_InputAssist   " + where + " order by ID asc";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                CCheckClassInputAssistBase it;
                foreach (DataRow dr in dt.Rows)
                {
                    it = new CCheckClassInputAssistBase();
                    it.ID = long.Parse(dr["ID"].ToString());
                    it.Content = dr["Content"].ToString();
                    it.Remark = dr["Remark"].ToString();
                    it.ParentID = long.Parse(dr["ParentID"].ToString());
                    ret.Add(it);
                }
            }
            return ret;
        }


        public List<CCheckClassInputAssistBase> ListAll()
        {
            // An empty filter leaves the statement unfiltered, so every row of the table is
            // returned.
            string where = "";
            return ListAll(where);
        }

        /// <summary>
        /// 加载辅助录入信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public CCheckClassInputAssistBase LoadCheckClassInputAssist(long ID)
        {
            // The method starts from a default object, so when no row has this ID the caller gets
            // ID 0 and null strings rather than null.
            CCheckClassInputAssistBase ret = new CCheckClassInputAssistBase();
            // ID is a long, so only its decimal digits are inserted into the statement.
            string sql = "select * from viewCheckHouse_InputAssist  Where ID = " + ID.ToString() ;
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read. InputAssistID and CheckClassInputAssistID are not
                // filled here and keep 0.
                DataRow dr = dt.Rows[0];
                ret.ID = long.Parse(dr["ID"].ToString());
                ret.Content = dr["Content"].ToString();
                ret.Remark = dr["Remark"].ToString();
                ret.ParentID = long.Parse(dr["ParentID"].ToString());
                ret.CheckClassID = long.Parse(dr["CheckClassID"].ToString());
                ret.ClassParentId = long.Parse(dr["ClassParentId"].ToString());
            }
            return ret;
        }

        /// <summary>
        /// 新增辅助录入
        /// </summary>
        /// <param name="x"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Add(CCheckClassInputAssistBase x, out long ID)
        {
            // ParentID, Content and CreateUserID are sent as inputs. The fourth parameter is
            // output only and receives the new row's id.
            ParameterList pl = new ParameterList();
            SqlParameter pParentID = new SqlParameter("ParentID", SqlDbType.BigInt);
            pParentID.Value = x.ParentID;
            SqlParameter pContent = new SqlParameter("Content", SqlDbType.VarChar);
            pContent.Value = x.Content;
            SqlParameter pCreateUserID = new SqlParameter("CreateUserID", SqlDbType.BigInt);
            pCreateUserID.Value = x.CreateUserID;

            //返回值 出参
            SqlParameter pID = new SqlParameter("ID", SqlDbType.BigInt);
            pID.Direction = ParameterDirection.Output;

            pl.addParameter(pParentID);
            pl.addParameter(pContent);
            pl.addParameter(pCreateUserID);
            pl.addParameter(pID);


            // RunProc fills pID.Value during the call, so the output is read only after it
            // returns.
            ReturnCode rc = DataSource.RunProc("CheckHouse_InputAssist_Add", pl);

            bool ret = false;
            // Code 0 means success. On any other code ID is set to 0, because an out parameter
            // must be assigned on every path.
            if (rc.Code == 0)
            {
                ID = long.Parse(pID.Value.ToString());
                ret = true;
            }
            else
            {
                ID = 0;
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// 新增一条辅助录入
        /// </summary>
        /// <param name="x"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool AddOne(CCheckClassInputAssistBase x, out long ID)
        {
            // Parameters and result handling match Add; only the procedure differs,
            // CheckHouse_InputAssist_AddOne.
            ParameterList pl = new ParameterList();
            SqlParameter pParentID = new SqlParameter("ParentID", SqlDbType.BigInt);
            pParentID.Value = x.ParentID;
            SqlParameter pContent = new SqlParameter("Content", SqlDbType.VarChar);
            pContent.Value = x.Content;
            SqlParameter pCreateUserID = new SqlParameter("CreateUserID", SqlDbType.BigInt);
            pCreateUserID.Value = x.CreateUserID;

            //返回值 出参
            SqlParameter pID = new SqlParameter("ID", SqlDbType.BigInt);
            pID.Direction = ParameterDirection.Output;

            pl.addParameter(pParentID);
            pl.addParameter(pContent);
            pl.addParameter(pCreateUserID);
            pl.addParameter(pID);


            ReturnCode rc = DataSource.RunProc("CheckHouse_InputAssist_AddOne", pl);

            bool ret = false;
            if (rc.Code == 0)
            {
                ID = long.Parse(pID.Value.ToString());
                ret = true;
            }
            else
            {
                ID = 0;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 更新排序号
        /// </summary>
        /// <returns></returns>
        public bool UpdateOrder()
        {
            // No row is chosen from here: the procedure gets an empty parameter list, and the
            // method returns true only when its code is 0.
            ParameterList pl = new ParameterList();
            
            ReturnCode rc = DataSource.RunProc("CheckHouse_InputAssist_UpdateRemark", pl);
            bool ret = false;
            if (rc.Code == 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// 通过SQL创建一条辅助录入记录
        /// </summary>
        /// <param name="ID">返回新增的ID</param>
        /// <param name="parentID"></param>
        /// <param name="content"></param>
        /// <param name="createUserID"></param>
        /// <returns></returns>
        public bool AddAssistBySql(out long ID, long parentID, string content,long createUserID)
        {
            // Each single quote in content is doubled so the text stays inside the quoted literal;
            // for example, it's becomes it''s. A null content stays null, and string.Format writes
            // it as an empty string.
            string safeContent = content == null ? null : content.Replace("'", "''");
            String sql = "insert into [CheckHouse_InputAssist](ParentID,Content,Remark,CreateUserID,CreateDate,UpdateUserID,UpdateDate)";
            // Remark gets the literal '', both dates take the current local time as text in the
            // current culture's format, and the creator is also recorded as the updater.
            sql += string.Format("values({0},'{1}',{2},{3},'{4}',{5},'{6}')",
                parentID.ToString(), safeContent, "''", createUserID.ToString(),  DateTime.Now.ToString(),createUserID.ToString(),DateTime.Now.ToString());
            // The trailing SELECT returns the new identity in the same batch, so it is the first
            // cell of the first table.
            sql += " SELECT @@IDENTITY as ID";
            //RETURN ID
            ID = 0;
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sql, ds);
            // For this Query call, success is a positive code, unlike the RunProc methods, which
            // test for 0.
            if (rc.Code > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ID = System.Int32.Parse(ds.Tables[0].Rows[0][0].ToString());
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        


        /// <summary>
        /// 建立栏目与辅助录入之间的关系
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public bool AddClassAssist(CCheckClassInputAssistBase x)
        {
            // Links a check class to an entry. The order parameter is spelled OrederID, the same
            // spelling as the column List sorts by.
            ParameterList pl = new ParameterList();
            SqlParameter pCheckClassID = new SqlParameter("CheckClassID", SqlDbType.BigInt);
            pCheckClassID.Value = x.CheckClassID;
            SqlParameter pInputAssistID = new SqlParameter("InputAssistID", SqlDbType.BigInt);
            pInputAssistID.Value = x.InputAssistID;
            SqlParameter pOrderID = new SqlParameter("OrederID", SqlDbType.Int);
            pOrderID.Value = x.OrderID;
            // The size is declared as 20, so a longer Remark is cut to 20 characters when sent.
            SqlParameter pRemark = new SqlParameter("Remark", SqlDbType.VarChar,20);
            pRemark.Value = x.Remark;
            SqlParameter pCreateUserID = new SqlParameter("CreateUserID", SqlDbType.BigInt);
            pCreateUserID.Value = x.CreateUserID;


            pl.addParameter(pCheckClassID);
            pl.addParameter(pInputAssistID);
            pl.addParameter(pOrderID);
            pl.addParameter(pRemark);
            pl.addParameter(pCreateUserID);

            // No id comes back from this call; AddClassAssistOne returns the new link's id.
            ReturnCode rc = DataSource.RunProc("CheckHouse_CheckClassInputAssist_Add", pl);

            bool ret = false;
            if (rc.Code == 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// 建立栏目与辅助录入之间的关系，返回ID
        /// </summary>
        /// <param name="x"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool AddClassAssistOne(CCheckClassInputAssistBase x,out long ID)
        {
            // Takes the same inputs as AddClassAssist plus an output ID that the procedure fills.
            // ID is 0 whenever the code is not 0.
            ParameterList pl = new ParameterList();
            SqlParameter pCheckClassID = new SqlParameter("CheckClassID", SqlDbType.BigInt);
            pCheckClassID.Value = x.CheckClassID;
            SqlParameter pInputAssistID = new SqlParameter("InputAssistID", SqlDbType.BigInt);
            pInputAssistID.Value = x.InputAssistID;
            SqlParameter pOrderID = new SqlParameter("OrederID", SqlDbType.Int);
            pOrderID.Value = x.OrderID;
            SqlParameter pRemark = new SqlParameter("Remark", SqlDbType.VarChar, 20);
            pRemark.Value = x.Remark;
            SqlParameter pCreateUserID = new SqlParameter("CreateUserID", SqlDbType.BigInt);
            pCreateUserID.Value = x.CreateUserID;

            //返回值 出参
            SqlParameter pID = new SqlParameter("ID", SqlDbType.BigInt);
            pID.Direction = ParameterDirection.Output;


            pl.addParameter(pCheckClassID);
            pl.addParameter(pInputAssistID);
            pl.addParameter(pOrderID);
            pl.addParameter(pRemark);
            pl.addParameter(pCreateUserID);
            pl.addParameter(pID);

            ReturnCode rc = DataSource.RunProc("CheckHouse_CheckClassInputAssist_AddOne", pl);

            bool ret = false;
            if (rc.Code == 0)
            {
                ID = long.Parse(pID.Value.ToString());
                ret = true;
            }
            else
            {
                ID = 0;
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// 更新栏目与辅助录入之间的关系的排序号
        /// </summary>
        /// <returns></returns>
        public bool UpdateClassAssistOrder()
        {
            // Like UpdateOrder, this runs its procedure with an empty parameter list and reports
            // success only on code 0.
            ParameterList pl = new ParameterList();

            ReturnCode rc = DataSource.RunProc("CheckHouse_CheckClassInputAssist_UpdateOrder", pl);

            bool ret = false;
            if (rc.Code == 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// 编辑辅助录入信息
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public bool Update(CCheckClassInputAssistBase x)
        {
            // Only Content is sent for change here; ParentID and Remark are left out.
            ParameterList pl = new ParameterList();
            SqlParameter pID = new SqlParameter("ID", SqlDbType.BigInt);
            pID.Value = x.ID;
            SqlParameter pContent = new SqlParameter("Content", SqlDbType.VarChar);
            pContent.Value = x.Content;
            SqlParameter pUpdateUserID = new SqlParameter("UpdateUserID", SqlDbType.BigInt);
            // The updater id is read from CreateUserID, so callers must put the editing user's id
            // in that property.
            pUpdateUserID.Value = x.CreateUserID;


            pl.addParameter(pID);
            pl.addParameter(pContent);
            pl.addParameter(pUpdateUserID);

            ReturnCode rc = DataSource.RunProc("CheckHouse_InputAssist_Update", pl);

            bool ret = false;
            if (rc.Code == 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }



        /// <summary>
        /// 删除辅助录入信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Delete(long ID)
        { 
            // Returns true only when the procedure's code is 0; whether an ID with no row counts
            // as success is left to the procedure.
            ParameterList pl = new ParameterList();
            SqlParameter pWhere = new SqlParameter("ID", SqlDbType.BigInt );
            pWhere.Value = ID;
            pl.addParameter(pWhere);

            ReturnCode rc = DataSource.RunProc("CheckHouse_InputAssist_Delete", pl);

            bool ret = false;
            if (rc.Code == 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;        
        }

        /// <summary>
        /// 删除栏目与辅助录入之间的关系
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool DeleteClassAssist(long ID)
        {
            // Same shape as Delete, but the ID goes to CheckHouse_CheckClassInputAssist_Delete.
            ParameterList pl = new ParameterList();
            SqlParameter pWhere = new SqlParameter("ID", SqlDbType.BigInt);
            pWhere.Value = ID;
            pl.addParameter(pWhere);

            ReturnCode rc = DataSource.RunProc("CheckHouse_CheckClassInputAssist_Delete", pl);

            bool ret = false;
            if (rc.Code == 0)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;        
        }

        /// <summary>
        /// 更新ISLEAF
        /// </summary>
        public ReturnCode UpdateIsLeaf()
        {
            // Sets IsLeaf to 0 on every check class that has at least one row whose ParentID is
            // its ID. For example, if class 4 has a child with ParentID 4, class 4 gets IsLeaf 0.
            // The statement never sets the flag to 1.
            string sql = @"UPDATE a SET a.IsLeaf=0 
                     FROM CheckHouse_CheckClass a 
                     WHERE EXISTS(SELECT 1FROM CheckHouse_CheckClass b WHERE b.ParentID=a.ID )";
            // The ReturnCode from Execute is passed back as is, so the caller must test for
            // success.
            ReturnCode rc = DataSource.Execute(sql);
            return rc;
        }


    }
}
