/*
 * Reads and writes a tree of check classes held in CheckHouse_CheckClass. Each row carries path
 * strings: AncestorID ("|0|" then every ancestor's ID and its own, each followed by "|"),
 * AncestorName (names joined by "|") and OrderStr (one five-digit padded OrderID per level). Add
 * builds these paths from the parent loaded through LoadCheckClass. Update rewrites them for the
 * node and its subtree by swapping the old prefix for the new one, and Delete(long) removes a
 * subtree by matching the ID inside AncestorID. Reads map rows through DataRow2Entity, and
 * ordering, AddOne and paging are handled by stored procedures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Data.SqlClient;
using System.Data;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// 检查类型类
    /// </summary>
	public class CCheckClass :CBase
	{
      
        
        /// <summary>
        /// 增加检查类型
        /// </summary>
        /// <param name="x">检查类型对象</param>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public bool Add(CCheckClassBase x,out long ID)
        {
            //排序号字符串
            string ParentOrderStr = "|";
            // A root's path starts at the virtual node 0. The new row's own ID is appended by the
            // SQL below once the identity is known.
            string AncestorID = "|0|";
            string AncestorName = "|";



            // Starts as a root at layer 1 and is raised only if a real parent is found.
            x.LayerID = 1;
            CCheckClassBase ParentEntity = new CCheckClassBase();
            // With ParentID 0 or less, ParentEntity stays a fresh object whose ID is 0, so the
            // node is treated as a root. LoadCheckClass also returns ID 0 when the parent row is
            // missing.
            if(x.ParentID>0)
            {
                ParentEntity = LoadCheckClass(x.ParentID);
            }

            // Example: parent AncestorID "|0|7|", OrderStr "|00002|", AncestorName "|Fire|",
            // LayerID 1, and a child with OrderID 3 named "Exits". The child gets LayerID 2,
            // OrderStr "|00002|00003|" and AncestorName "|Fire|Exits|", and after the insert with
            // ID 12 its AncestorID becomes "|0|7|12|".
            if (ParentEntity.ID != 0)
            {
                ParentOrderStr = ParentEntity.OrderStr;
                x.LayerID = ParentEntity.LayerID + 1;
                AncestorID = ParentEntity.AncestorID;
                AncestorName = ParentEntity.AncestorName;
                
            }
            x.AncestorName = AncestorName + x.ClassName+"|";
            x.AncestorID = AncestorID;
            // PadLeft gives every level a fixed five-character width, so that ordering by OrderStr
            // as text lists parents before their children. For example, "|00002|" sorts before
            // "|00002|00001|", which sorts before "|00003|". PadLeft does not truncate, so an
            // OrderID above 99999 makes its segment longer than five characters.
            x.OrderStr = ParentOrderStr + x.OrderID.ToString().PadLeft(5, '0') + "|";
            ParameterList pl = new ParameterList();
       
            pl.addParameter("ClassName", SqlDbType.VarChar, 0, x.ClassName);
            pl.addParameter("Type", SqlDbType.Int, 0, x.Type);
            pl.addParameter("ParentID", SqlDbType.BigInt, 0, x.ParentID);
            pl.addParameter("LayerID", SqlDbType.Int, 0, x.LayerID);
            pl.addParameter("OrderID", SqlDbType.Int, 0, x.OrderID);
            pl.addParameter("OrderStr", SqlDbType.VarChar, 0, x.OrderStr);
            pl.addParameter("AncestorID", SqlDbType.VarChar, 0, x.AncestorID);
            pl.addParameter("AncestorName", SqlDbType.VarChar, 0, x.AncestorName);
            pl.addParameter("CheckDesc", SqlDbType.VarChar, 0, x.CheckDesc);
            pl.addParameter("Description", SqlDbType.VarChar, 0, x.Description);
            pl.addParameter("Remark", SqlDbType.VarChar, 0, x.Remark);
            // The creator is taken from SystemUsers.UserID, not from x.CreateUserID. The SQL
            // writes the same value into both CreateUserID and UpdateUserID.
            pl.addParameter("CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("CompanyType", SqlDbType.VarChar, 0, x.CompanyType);
            pl.addParameter("Positions", SqlDbType.VarChar, 0, x.Positions);
            // One batch inserts the row, reads its new identity, appends that ID and "|" to
            // AncestorID, marks the parent as not a leaf and returns the ID. A ParentID of 0 names
            // no existing row, so that update changes nothing for a root.
            string sql = @"
INSERT  INTO CheckHouse_CheckClass
        ( [ClassName] ,				
          [Type] ,					
          [ParentID] ,				
          [LayerID] ,				
          [OrderID] ,				
          [OrderStr] ,				
          [AncestorID] ,			
          [AncestorName] ,			
          [CheckDesc] ,				
          [Description] ,			
          [Remark] ,				
          [CreateUserID] ,
          [UpdateUserID] ,
          [CompanyType] ,
          [Positions]
		)
VALUES  ( @ClassName ,
          @Type ,
          @ParentID ,
          @LayerID ,
          @OrderID ,
          @OrderStr ,
          @AncestorID ,
          @AncestorName ,
          @CheckDesc ,
          @Description ,
          @Remark ,
          @CreateUserID ,
          @CreateUserID ,
          @CompanyType ,
          @Positions
		);

DECLARE @id AS BIGINT
SET @id=@@IDENTITY
UPDATE CheckHouse_CheckClass SET [AncestorID]=AncestorID+CAST(@id AS VARCHAR(10))+'|' WHERE   ID = @id
UPDATE CheckHouse_CheckClass SET IsLeaf=0 WHERE ID=@ParentID 
SELECT @id
";
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pl, dt);
            // ID comes from the single cell produced by SELECT @id. It is read before the return
            // code is checked, and success means the data layer reported code 100.
            ID = Convert.ToInt64( dt.Rows[0][0]);
            return (rc.Code == 100);


        }

        /// <summary>
        /// 修改检查类型
        /// </summary>
        /// <param name="x">检查类型对象</param>
        /// <returns>是否成功</returns>
        public bool Update(CCheckClassBase x)
        {

            // Loads the stored row to get the old AncestorName and OrderStr, which the SQL uses as
            // prefixes to replace in the descendants.
            CCheckClassBase model = LoadCheckClass(x.ID);

            // Replaces the last name in the path. For example, "|Fire|Exits|" becomes
            // "|Fire|Exits", then "|Fire", then "|Fire|Doors|". For a root, "|Exits|" becomes
            // "|Exits" and then an empty string, because the last '|' is at index 0, so the result
            // is "|Doors|".
            string ancestorName = model.AncestorName.TrimEnd('|');
            ancestorName = ancestorName.Substring(0, ancestorName.LastIndexOf('|'));
            ancestorName = ancestorName + "|" + x.ClassName + "|"; 

            x.AncestorName = ancestorName;

            ParameterList pl = new ParameterList();
            pl.addParameter("ClassName", SqlDbType.VarChar, 0, x.ClassName);
            pl.addParameter("Type", SqlDbType.Int, 0, x.Type);
            pl.addParameter("ID", SqlDbType.BigInt, 0, x.ID);
            pl.addParameter("CheckDesc", SqlDbType.VarChar, 0, x.CheckDesc);
            pl.addParameter("Description", SqlDbType.VarChar, 0, x.Description);
            pl.addParameter("Remark", SqlDbType.VarChar, 0, x.Remark);
            pl.addParameter("UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("CompanyType", SqlDbType.VarChar, 0, x.CompanyType);
            pl.addParameter("Positions", SqlDbType.VarChar, 0, x.Positions);
            pl.addParameter("OrderID", SqlDbType.Int, 0, x.OrderID);
            pl.addParameter("AncestorName", SqlDbType.NVarChar, 0, x.AncestorName);
            // Only the node's own segment is built here, such as "00004|". The SQL keeps the
            // parent part of the stored OrderStr and appends this segment.
            string orderStr = x.OrderID.ToString().PadLeft(5, '0') + "|";
            pl.addParameter("orderStr", SqlDbType.VarChar, 0, orderStr);
            pl.addParameter("oldOrderStr", SqlDbType.VarChar, 0, model.OrderStr);
            pl.addParameter("oldAncestorName", SqlDbType.NVarChar, 0, model.AncestorName);
 
            // SQL Server's SUBSTRING from position 0 with length LEN-5 returns LEN-6 characters,
            // which drops the last six-character segment. For example, "|00002|00003|" (13
            // characters) becomes "|00002|" + "00004|". The second UPDATE must run after the first
            // because it reads the node's new OrderStr through p. A descendant such as
            // "|00002|00003|00001|" keeps everything after the old 13-character prefix and becomes
            // "|00002|00004|00001|". Since AncestorID ends in "|", the LIKE prefix for node 12
            // does not match node 123.
            string sql = @"
            UPDATE  CheckHouse_CheckClass
            SET     [ClassName] = @ClassName ,
                    [Type] = @Type ,
                    [CheckDesc] = @CheckDesc ,
                    [Description] = @Description ,
                    [Remark] = @Remark ,
                    [UpdateUserID] = @UpdateUserID ,
                    [UpdateDate] = GETDATE() ,
                    [CompanyType] = @CompanyType ,
                    [Positions] = @Positions,
                    [OrderID] = @OrderID,
                    [OrderStr] = SUBSTRING(OrderStr, 0, LEN(OrderStr) - 5) + @orderStr,
                    [AncestorName]=@AncestorName
            WHERE   ID = @ID

            UPDATE  c
            SET     c.[OrderStr] = p.OrderStr + SUBSTRING(c.OrderStr, LEN(@oldOrderStr) + 1, LEN(c.OrderStr)),
                    c.[AncestorName] = @AncestorName + SUBSTRING(c.AncestorName, LEN(@oldAncestorName) + 1, LEN(c.AncestorName))
            FROM    CheckHouse_CheckClass c
                    JOIN CheckHouse_CheckClass p ON p.ID = @ID
            WHERE   c.AncestorID LIKE p.AncestorID + '%'
                    AND c.ID <> @ID";
            // Success means the data layer reported code 100.
            ReturnCode rc = DataSource.Execute(sql, pl);
            return (rc.Code == 100);

        }


        /// <summary>
        /// 删除检查类型
        /// </summary>
        /// <param name="ClassID">检查类型ID</param>
        /// <returns>是否成功</returns>
        public bool Delete(long ClassID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("ID", SqlDbType.BigInt, 8, ClassID);

            // The parent ID is read before the delete so the parent's leaf flag can be reset
            // afterwards. Every row whose AncestorID contains "|ID|" is removed, which covers the
            // node itself and its whole subtree. The pipes on both sides keep ID 12 from matching
            // 112 or 123. The parent becomes a leaf again only if it has no children left.
            string sql = @"
	DECLARE @ParentID BIGINT	
	SELECT @ParentID = ParentID FROM dbo.CheckHouse_CheckClass WHERE ID=@ID
	BEGIN TRAN
	    Delete From CheckHouse_CheckClass Where AncestorID like '%|' + CONVERT(varchar(100),@ID) + '|%'	
	    IF NOT EXISTS(SELECT 1FROM dbo.CheckHouse_CheckClass WHERE ParentID=@parentID)
	    BEGIN
		    UPDATE dbo.CheckHouse_CheckClass SET isLeaf=1 WHERE id=@ParentID
	    END		
	COMMIT TRAN";

            ReturnCode rc = DataSource.Execute(sql, pl);
            return (rc.Code == 100);
        }

        /// <summary>
        /// 调整检查类型顺序
        /// </summary>
        /// <param name="SID">被调整的检查类型ID</param>
        /// <param name="DID">要被调整的检查类型的所在位置</param>
        /// <param name="UpdateUserID">操作人</param>
        /// <returns>是否成功</returns>
        public bool ChangeOrder(long SID, long DID, long UpdateUserID)
        {
            // The actual moving of SID to DID's position is done inside the
            // CheckHouse_CheckClass_ChangeOrder stored procedure, which also receives the operator
            // ID.
            ParameterList pl = new ParameterList();
            pl.addParameter("SID", SqlDbType.BigInt, 8, SID);
            pl.addParameter("DID", SqlDbType.BigInt, 8, DID);
            pl.addParameter("UpdateUserID", SqlDbType.BigInt, 8, UpdateUserID);

            bool bRet = false;
            ReturnCode rc = DataSource.RunProc("CheckHouse_CheckClass_ChangeOrder", pl);
            bRet = true;


            return bRet;
        }

        /// <summary>
        /// 根据类型是否可删除
        /// </summary>
        /// <param name="ClassID"></param>
        /// <returns>引用该检查类型的记录数，0 代表可以删除</returns>
        public long IsCanDelete(long ClassID)
        {
            // Counts the rows of a full outer join between plans that use the class and the
            // distinct (plan detail, class) pairs from check results that use it. A count of 0
            // means nothing refers to the class. ClassID is a long, so only digits are
            // concatenated into the SQL.
            CCheckClassBase x = new CCheckClassBase();
            string strSql = "";
            strSql += "select isnull(p.CheckClassID,0) as ID,isnull(c.CheckClassID,0) as CheckClassID  from [CheckHouse_CheckPlan] p FULL OUTER join (SELECT distinct  a.[CheckPlanDetailID] as CheckPlanID ,b.CheckClassId ";
            strSql += " FROM [CheckHouse_CheckResult] a inner join [CheckHouse_CheckResultDetail] b on a.ID=b.CheckResultID ";
            strSql += " where b.CheckClassId=" + ClassID.ToString() + ") c on p.ID=c.CheckPlanID ";
            strSql += " where p.CheckClassID = " + ClassID.ToString() + " or c.CheckClassID=" + ClassID.ToString();
            DataSet ds = new DataSet();

            DataSource.Query(strSql, ds);
            DataTable dt = ds.Tables[0];
            return dt.Rows.Count;

        }

        /// <summary>
        /// 增加一条检查类型
        /// </summary>
        /// <param name="x">检查类型对象</param>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public bool AddOne(CCheckClassBase x, out long ID)
        {
            // Unlike Add, this passes x.CreateUserID, sends no OrderID or path fields, and leaves
            // tree bookkeeping to the CheckHouse_CheckClass_AddOne procedure. The new ID comes
            // back through the output parameter _ID.
            SqlParameter _ClassName = new SqlParameter("ClassName", SqlDbType.VarChar);
            _ClassName.Value = x.ClassName;

            SqlParameter _Type = new SqlParameter("Type", SqlDbType.Int);
            _Type.Value = x.Type;

            SqlParameter _ParentID = new SqlParameter("ParentID", SqlDbType.BigInt);
            _ParentID.Value = x.ParentID;



            SqlParameter _CheckDesc = new SqlParameter("CheckDesc", SqlDbType.VarChar);
            _CheckDesc.Value = x.CheckDesc;

            SqlParameter _Description = new SqlParameter("Description", SqlDbType.VarChar);
            _Description.Value = x.Description;

            SqlParameter _Remark = new SqlParameter("Remark", SqlDbType.VarChar);
            _Remark.Value = x.Remark;

            SqlParameter _CreateUserID = new SqlParameter("CreateUserID", SqlDbType.BigInt);
            _CreateUserID.Value = x.CreateUserID;

            SqlParameter _ID = new SqlParameter("ID", SqlDbType.BigInt);
            _ID.Direction = ParameterDirection.Output;
            SqlParameter _CompanyType = new SqlParameter("CompanyType", SqlDbType.VarChar);
            _CompanyType.Value = x.CompanyType;
            ParameterList pl = new ParameterList();

            pl.addParameter(_ClassName);
            pl.addParameter(_Type);
            pl.addParameter(_ParentID);

            pl.addParameter(_CheckDesc);
            pl.addParameter(_Description);
            pl.addParameter(_Remark);
            pl.addParameter(_CreateUserID);

            pl.addParameter(_ID);
            pl.addParameter(_CompanyType);

            bool bRet = false;
            ReturnCode rc = DataSource.RunProc("CheckHouse_CheckClass_AddOne", pl);

            // This procedure path treats code 0 as success, whereas the SQL-text methods in this
            // class test for 100.
            if (rc.Code == 0)
            {
                // The output parameter's value is only filled after RunProc has completed, so it
                // is read here and not before the call.
                ID = PublicFuction.CNullToInt64(_ID.Value.ToString());
                bRet = true;
            }
            else
            {
                ID = 0;
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// 根据检查类型的树结构确认排序字符串
        /// </summary>
        /// <returns></returns>
        public bool UpdateOrder()
        {
            // Asks the CheckHouse_CheckClass_UpdateOrder procedure, with no parameters, to rebuild
            // the ordering strings across the tree. Code 0 means success.
            ParameterList pl = new ParameterList();
            ReturnCode rc = DataSource.RunProc("CheckHouse_CheckClass_UpdateOrder", pl);
            return rc.Code == 0;
        }

        /// <summary>
        /// 删除检查类型
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns>是否成功</returns>
        public bool Delete(string where)
        {
            // The where text is appended as it stands, so it must include the WHERE keyword. An
            // empty string deletes every row. Unlike Delete(long), no subtree or leaf flags are
            // maintained, and success here is any code above 0.
            string sql = "delete from CheckHouse_CheckClass " + where;
            ReturnCode rc = DataSource.Execute(sql, new ParameterList());
            return (rc.Code > 0);

        }


        /// <summary>
        /// 增加检查类型
        /// </summary>
        /// <param name="x">检查类型对象</param>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public bool Add(CCheckClassBase x, out int ID)
        {
 

            // Delegates to the long overload and casts the new ID to int. ID is 0 when the insert
            // reports failure.
            long id=0;
            bool flag = Add(x, out id);
            if (flag)
            {
                ID =(int) id;
            }
            else
            {
                ID = 0;
            }
            return flag ;



        }


        /// <summary>
        /// 加载检查类型
        /// </summary>
        /// <param name="ID">检查类型ID</param>
        /// <returns>检查类型对象</returns>
        public CCheckClassBase LoadCheckClass(long ID)
        {
            // ID is a long, so only digits enter the SQL. When no row matches, the result is a new
            // entity whose ID is 0, which Add relies on to treat a node as a root.
            string sql = "SELECT  * from CheckHouse_CheckClass  Where ID = " + ID;
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            CCheckClassBase x = new CCheckClassBase();
            if (ds.Tables[0].Rows.Count > 0)
            {
                x = DataRow2Entity(ds.Tables[0].Rows[0]);
            }
            return x;

        }

        /// <summary>
        /// 根据条件查询检查类型
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public List<CCheckClassBase> List(string where)
        {
            // The where text is appended as it stands and may carry WHERE or ORDER BY clauses. An
            // empty string returns every row.
            string sql = @"SELECT  * from CheckHouse_CheckClass   " + where;

            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            List<CCheckClassBase> lst = new List<CCheckClassBase>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                lst.Add(DataRow2Entity(row));
            }
            return lst;

        }

        /// <summary>
        /// 根据录入模板ID获取大类型和当前模板对应的检查项目的实例
        /// </summary>
        /// <param name="TemplateID"></param>
        /// <returns></returns>
        public List<CCheckClassBase> GetListByTemplateID(long TemplateID)
        {
            // Joins two sets: the classes linked to this template through
            // CheckHouse_CheckPlanDetail2TemplateDetail, and the single class whose ID equals one
            // CheckTemplateID (TOP 1) from the same table. UNION removes rows that appear in both.
            string sql = string.Format(@"
SELECT  a.* from CheckHouse_CheckClass a JOIN CheckHouse_CheckPlanDetail2TemplateDetail b ON a.id=b.CheckClassID AND TemplateID={0}
UNION
SELECT  a.* from CheckHouse_CheckClass a WHERE ID=(SELECT TOP 1 CheckTemplateID from CheckHouse_CheckPlanDetail2TemplateDetail WHERE TemplateID={0})", TemplateID);
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            List<CCheckClassBase> lst = new List<CCheckClassBase>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                lst.Add(DataRow2Entity(row));
            }
            return lst;
        }

        public List<CCheckClassBase> ListByUserOperator(long UserID)
        {
            List<CCheckClassBase> lst = new List<CCheckClassBase>();

           // Finds the check classes of plans whose precinct is among the houses listed for this
           // operator code. It then returns each class whose AncestorID begins with "|0|id|",
           // meaning that class and all its descendants, but only when the plan's class is a
           // top-level node. Ordering by OrderStr returns the rows in tree order.
           string sql = string.Format(@"SELECT c.* FROM dbo.CheckHouse_CheckClass c inner JOIN  
(SELECT DISTINCT checkclassid from checkHouse_CheckPlan  where precinctid in (select HouseID from CRM_OperatorHouse where operatorcode = {0})) d 
ON  c.AncestorID LIKE '|0|'+CONVERT(VARCHAR,d.checkclassid)+'|%' ORDER BY c.OrderStr", UserID.ToString());
           DataSet ds = new DataSet();
           DataSource.Query(sql, ds);
 
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                lst.Add(DataRow2Entity(row));
            }
            return lst;
        }

        /// <summary>
        /// 根据条件查询检查类型
        /// </summary>
        /// <param name="pageSize">行数</param>
        /// <param name="currentPage">页数</param>
        /// <param name="where">条件</param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<CCheckClassBase> List(int pageSize, int currentPage, string where,out int totalCount)
        {
            List<CCheckClassBase> lst = new List<CCheckClassBase>();
            totalCount = 0;
            // The full query text is passed to SP_Tol_PageData, which selects the requested page.
            // Its rowcount output parameter supplies totalCount.
            string sqlStr = @"SELECT  * from CheckHouse_CheckClass  " + where;
            SqlParameter _SqlStr = new SqlParameter("sqlstr", SqlDbType.NVarChar);
            _SqlStr.Value = sqlStr;

            SqlParameter _CurrentPage = new SqlParameter("currentpage", SqlDbType.Int);
            _CurrentPage.Value = currentPage;

            SqlParameter _PageSize = new SqlParameter("pagesize", SqlDbType.Int);
            _PageSize.Value = pageSize;

            SqlParameter _RowCount = new SqlParameter("rowcount", SqlDbType.Int);
            _RowCount.Direction = ParameterDirection.Output;

            ParameterList pl = new ParameterList();
            pl.addParameter(_SqlStr);
            pl.addParameter(_CurrentPage);
            pl.addParameter(_PageSize);
            pl.addParameter(_RowCount);


            DataSet ds = new DataSet();

            DataSource.RunProc("[SP_Tol_PageData]", pl, ds);
            // The page rows are read from the second result set, so the procedure must return at
            // least two tables.
            DataTable dt = ds.Tables[1];
            totalCount = PublicFuction.CNullToInt(_RowCount.Value.ToString());
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow Row in dt.Rows)
                {

                    lst.Add(DataRow2Entity(Row));
                }
            }
            return lst;

        }

        /// <summary>
        /// 将数据行转换为检查类型实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private CCheckClassBase DataRow2Entity(DataRow row)
        {
            // Numeric columns go through the PublicFuction converters. CreateDate and UpdateDate
            // are parsed from the cell's text, so those columns must hold a value DateTime.Parse
            // accepts. IsParent is not filled from the row.
            return new CCheckClassBase()
            {
                ID = PublicFuction.CNullToInt64(row["ID"]),
                ClassName = row["ClassName"].ToString(),
                Type = PublicFuction.CNullToInt(row["Type"]),
                ClassType = PublicFuction.CNullToInt(row["ClassType"]),
                ParentID = PublicFuction.CNullToInt64(row["ParentID"]),
                LayerID = PublicFuction.CNullToInt(row["LayerID"]),
                OrderID = PublicFuction.CNullToInt(row["OrderID"]),
                OrderStr = row["OrderStr"].ToString(),
                AncestorID = row["AncestorID"].ToString(),
                AncestorName = row["AncestorName"].ToString(),
                CheckDesc = row["CheckDesc"].ToString(),
                Description = row["Description"].ToString(),
                Remark = row["Remark"].ToString(),
                CreateUserID = PublicFuction.CNullToInt64(row["CreateUserID"]),
                CreateDate = DateTime.Parse(row["CreateDate"].ToString()),
                UpdateUserID = PublicFuction.CNullToInt64(row["UpdateUserID"]),
                UpdateDate = DateTime.Parse(row["UpdateDate"].ToString()),
                IsLeaf = PublicFuction.CNullToInt(row["IsLeaf"]),
                Positions = row["Positions"].ToString(),
                  CompanyType=row["CompanyType"].ToString () 
            };
        }

	}
}
