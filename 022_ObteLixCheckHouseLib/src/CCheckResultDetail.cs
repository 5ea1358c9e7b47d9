/*
 * Reads and writes rows of CheckHouse_CheckResultDetail, one per check class of a check result, by
 * building SQL text and running it through DataSource. Add, Update and Delete change rows, the
 * List methods and LoadCheckResultDetail map query rows into CCheckResultDetailBase objects, and
 * AddAll inserts default rows for the classes of the result's plan template. SetParentResult rolls
 * a detail's result up to its ancestor classes, using GetListByResultID to find rows and GetResult
 * to derive each value. Strings are embedded after SqlText doubles their quotes; only AddAll uses
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib;
using Base = COSystemLib.Base;

namespace ObteLix.CheckHouseLib
{
    public class CCheckResultDetail:CBase
    {
        public CCheckResultDetail()
        {

        }

        /// <summary>
        /// 新增复查单明细
        /// </summary>
        /// <param name="x">实体</param>
        /// <returns></returns>
        public bool Add(CCheckResultDetailBase x, out int ID)
        {
            // ID is set first because an out parameter must be assigned on every path, so callers
            // see 0 whenever false comes back.
            string strSql = "";

            strSql = "insert into CheckHouse_CheckResultDetail(CheckResultID,Result,CheckClassID,InputAssistName,Remark,Position,CreateUserID,CreateDate,UpdateUserID,UpdateDate,Import)";

            // Dates are quoted in DateTime's default string form and Import goes in unquoted as a
            // number; neither passes through SqlText.
            strSql += string.Format(@"values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}',{10})", SqlText(x.CheckResultID), SqlText(x.Result), SqlText(x.CheckClassID),
                                  SqlText(x.InputAssistName), SqlText(x.Remark), SqlText(x.Position), SqlText(x.CreateUserID), x.CreateDate, SqlText(x.UpdateUserID), x.UpdateDate, x.Import);
            // The identity query runs in the same batch, so its one row carries the new row's ID.
            // True needs both a positive return code and that row.
            strSql += " SELECT @@IDENTITY as ID";
            ID = 0;
            DataSet ds = new DataSet();
            Base.ReturnCode result = DataSource.Query(strSql, ds);
            if (result.Code > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ID = int.Parse(ds.Tables[0].Rows[0][0].ToString());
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
        /// 修改复查明细
        /// </summary>
        /// <param name="x">实体</param>
        /// <returns></returns>
        public bool Update(CCheckResultDetailBase x)
        {

            string strSql = "";

            int r = 0;

            strSql = "Update CheckHouse_CheckResultDetail set ";

            // Only these five columns change; Position, Import and the create fields keep their
            // stored values.
            strSql += string.Format(@"Result='{0}',InputAssistName='{1}',Remark='{2}',UpdateUserID='{3}',UpdateDate='{4}' ", SqlText(x.Result), SqlText(x.InputAssistName), SqlText(x.Remark), SqlText(x.UpdateUserID), x.UpdateDate);

            // Rows are matched by result and class, not by row ID, so every row with that pair is
            // updated.
            strSql += " where CheckResultID='" + SqlText(x.CheckResultID) + "' and CheckClassID='" + SqlText(x.CheckClassID) + "'";

            Base.ReturnCode result = DataSource.Execute(strSql, new Base.ParameterList());

            r = result.Code;


            if (r > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除复查单明细
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public bool Delete(string where)
        {
            // The where text is appended verbatim and must bring its own WHERE; an empty string
            // leaves no filter, so the statement covers every row.
            string strSql = "delete from CheckHouse_CheckResultDetail " + where;

            int r;

            Base.ReturnCode result = DataSource.Execute(strSql, new Base.ParameterList());

            r = result.Code;


            if (r > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 根据ID获取复查单明细
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public CCheckResultDetailBase LoadCheckResultDetail(long ID)
        {
            // With no matching row this empty object is returned, never null.
            CCheckResultDetailBase x = new CCheckResultDetailBase();

            // ID comes from the class table (a.ID) and the detail row's own ID goes into DetailID.
            string strSql = "select a.ClassName,a.ID,isnull(b.CheckResultID,0) as CheckResultID,isnull(b.ID,0) as DetailID,isnull(b.Result,-1) as Result,ISNULL(b.InputAssistName,'') as InputAssistName,isnull(b.Remark,'') as Remark,b.CheckClassId ";

            strSql += "     from CheckHouse_CheckClass a ";

            strSql += " inner join CheckHouse_CheckResultDetail b on a.ID = b.CheckClassID  where  b.ID = " + ID.ToString();


            DataSet ds = new DataSet();

            DataSource.Query(strSql, ds);

            DataTable dt = ds.Tables[0];


            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                x = new CCheckResultDetailBase();

                x.ID = dr["ID"].ToString();
                x.CheckResultID = dr["CheckResultID"].ToString();
                x.Result = dr["Result"].ToString();
                x.InputAssistName = dr["InputAssistName"].ToString();
                x.ClassName = dr["ClassName"].ToString();
                x.Remark = dr["Remark"].ToString();
                x.DetailID = dr["DetailID"].ToString();
                x.CheckClassID = dr["CheckClassId"].ToString();
            }

            return x;

        }

       


        /// <summary>
        /// 获取复查单明细列表
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<CCheckResultDetailBase> List(string where,string checkresultId)
        {
            List<CCheckResultDetailBase> entityList = new List<CCheckResultDetailBase>();

            string strSql = @"
select a.AncestorName,a.ClassName,a.ID,a.LayerID,a.Type,isnull(b.CheckResultID,0) as CheckResultID,isnull(b.ID,0) as DetailID,isnull(b.Result,-1) as Result,ISNULL(b.InputAssistName,'') as InputAssistName,isnull(b.Remark,'') as Remark ,b.Import
from CheckHouse_CheckClass a 
join CheckHouse_CheckResultDetail b on a.ID = b.CheckClassID";
            // The caller's text lands right after the join's ON condition and needs a leading
            // space; it may start with AND or WHERE, since the next fragment begins with and. Only
            // leaf classes come back, in OrderStr order.
            strSql += where + " and a.IsLeaf=1 and b.checkresultid = '" + SqlText(checkresultId) + "' order by a.OrderStr   ";

            DataSet ds = new DataSet();

            DataSource.Query(strSql, ds);

            DataTable dt = ds.Tables[0];

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                   
                    CCheckResultDetailBase x = new CCheckResultDetailBase();
                    x.ID = dr["ID"].ToString();
                    x.CheckResultID = dr["CheckResultID"].ToString();
                    x.Result = dr["Result"].ToString();
                    x.InputAssistName = dr["InputAssistName"].ToString();
                    x.ClassName = dr["ClassName"].ToString();
                    x.Remark = dr["Remark"].ToString();
                    x.DetailID = dr["DetailID"].ToString();
                    // int.Parse throws if LayerID or Type is null or not a number.
                    x.ClassLevel = int.Parse(dr["LayerID"].ToString());
                    x.ClassType = int.Parse(dr["Type"].ToString());
                    x.AncestorName = dr["AncestorName"].ToString();
                    x.Import = Base.PublicFuction.CNullToInt(dr["Import"]);

                   

                    entityList.Add(x);
                }
            }

            return entityList;

        }

        /// <summary>
        /// 获取复查单明细列表
        /// </summary>
        /// <param name="checkResultId"></param>
        /// <returns></returns>
        public List<CCheckResultDetailBase> List(long checkResultId)
        {
            List<CCheckResultDetailBase> entityList = new List<CCheckResultDetailBase>();

            // Here ID is the detail row's own ID from rd.*. The left join keeps details without a
            // task contact (DoResult null), and a detail with several task-contact rows appears
            // once per row.
            string strSql = "select rd.*,tc.DoResult from CheckHouse_CheckResultDetail rd left join CheckHouse_TaskContact tc on rd.id=tc.CheckResultDetailID  Where rd.CheckResultID = " + checkResultId.ToString();

            DataSet ds = new DataSet();

            DataSource.Query(strSql, ds);

            DataTable dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {

                CCheckResultDetailBase x = new CCheckResultDetailBase();
                x.ID = dr["ID"].ToString();
                x.CheckResultID = dr["CheckResultID"].ToString();
                x.CheckClassID = dr["CheckClassID"].ToString();
                x.Result = dr["Result"].ToString();
                x.InputAssistName = dr["InputAssistName"].ToString();
                x.Remark = dr["Remark"].ToString();
                x.Position = dr["Position"].ToString();
                x.CreateUserID = dr["CreateUserID"].ToString();
                x.CreateDate = Base.PublicFuction.CNullToDate(dr["CreateDate"].ToString());
                x.UpdateUserID = dr["UpdateUserID"].ToString();
                x.UpdateDate = Base.PublicFuction.CNullToDate(dr["UpdateDate"].ToString());
                x.DoResult = Base.PublicFuction.CNullToStr(dr["DoResult"]);
                x.Import = Base.PublicFuction.CNullToInt(dr["Import"]);
                

                entityList.Add(x);
            }

            return entityList;

        }

        /// <summary>
        /// Recomputes the results of the ancestor classes of the given detail and inserts or
        /// updates their detail rows.
        /// </summary>
        public void SetParentResult(CCheckResultDetailBase  entity)
        {
            CCheckClassBase classEntity = new CCheckClass().LoadCheckClass(Base.PublicFuction.CNullToInt64(entity.CheckClassID));

            string[] ids = classEntity.AncestorID.Split('|');
            // For an AncestorID of |1|5|9|12| the split gives six items (empty, 1, 5, 9, 12,
            // empty); i starts at 3 and stops before 1, so classes 9 then 5 are visited and 12, 1
            // and both empty ends are skipped.
            for (int i = ids.Length - 3; i > 1; i--)
            {
                string classid = ids[i];

                // Deeper ancestors go first, so a higher ancestor's result is derived from rows
                // already rewritten below it.
                List<CCheckResultDetailBase> items = GetListByResultID(" AND CheckClassId='" + SqlText(classid) + "'",entity.CheckResultID);

                if (items.Count == 0)
                {
                    // The passed entity itself is changed and inserted, so the caller's object
                    // keeps the ancestor's class ID and result, and later iterations read this new
                    // Result in GetResult.
                    entity.CheckClassID = classid;
                    entity.Result = GetResult(entity, classid);
                    int id;
                    Add(entity, out id);
                }
                else
                {
                    foreach (CCheckResultDetailBase child in items)
                    {
                        // Each existing row for this ancestor gets the derived result, stamped
                        // with the current user and time.
                        child.Result = GetResult(entity, classid);
                        child.UpdateUserID =  COSystemLib.Ado.SystemUsers.UserID.ToString();
                        child.UpdateDate = DateTime.Now;
                        Update(child);
                    }
                }

                
            }
            

        }


        /// <summary>
        /// Gives "-1" at once when the changed detail is "-1"; otherwise the first descendant row
        /// in OrderStr order whose result is "-1" or "0" decides, and "1" if none is. Example:
        /// descendants 1, 0, -1 in that order give "0"; no descendants give "1".
        /// </summary>
        private string GetResult(CCheckResultDetailBase entity, string classid)
        {

            if (entity.Result == "-1")
            {
                return "-1";
            }
            else
            {
                // Descendants are classes whose AncestorID contains |classid|, excluding the class
                // itself, within the same check result.
                List<CCheckResultDetailBase> items = GetListByResultID(" AND a.ID<>'" + SqlText(classid) + "' AND a.AncestorID like '%|" + SqlText(classid) + "|%'",entity.CheckResultID);

                foreach (CCheckResultDetailBase x in items)
                {
                    if (x.Result == "-1")
                    {
                        return "-1";
                    }
                    else if (x.Result == "0")
                    {
                        return "0";
                    }
                }

                return "1";
            }
        }

        public Base.ReturnCode AddAll(long id){
            // Inserts one row, with Result '1', empty text fields and Import 1, for each class
            // reached through the result's plan detail (matched on plan and house) and its
            // template. The left join with IS NULL skips classes that already have a row, so
            // repeating the call adds only missing ones. The leaf filter follows the SQL comment
            // marker, so non-leaf classes are inserted too.
            string sql = @"
INSERT INTO CheckHouse_CheckResultDetail(CheckResultID,CheckClassId,Result,InputAssistName,Remark,CreateUserID,CreateDate,UpdateUserID,	UpdateDate,Position,Import)
SELECT @ResultID,d.ID,'1','','',@UserID,GETDATE(),@UserID,GETDATE(),'',1
FROM CheckHouse_CheckResult a
JOIN CheckHouse_CheckPlanDetail b ON a.CheckPlanDetailID = CheckPlanID AND a.HouseID = b.HouseID
JOIN CheckHouse_CheckPlanDetail2TemplateDetail c ON b.TemplateID = c.TemplateID
JOIN CheckHouse_CheckClass d ON d.ID = c.CheckClassID
LEFT JOIN CheckHouse_CheckResultDetail e ON d.ID = e.CheckClassId AND a.ID = e.CheckResultID
WHERE a.ID = @ResultID AND e.id IS NULL --AND d.IsLeaf = 1 ";
            Base.ParameterList parameters = new Base.ParameterList();
            parameters.addParameter("@ResultID", System.Data.SqlDbType.BigInt, 8, id);
            // Both user columns take the current SystemUsers.UserID; the ReturnCode goes back to
            // the caller as is.
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            return COSystemLib.DataSource.Execute(sql, parameters);
        }

        private List<CCheckResultDetailBase> GetListByResultID(string where,string checkresultId)
        {
            List<CCheckResultDetailBase> entityList = new List<CCheckResultDetailBase>();

            // The where text is appended to the join's ON clause, so callers pass conditions
            // starting with AND and may use alias a for class columns.
            string strSql = @"
select b.* from CheckHouse_CheckClass a 
join CheckHouse_CheckResultDetail b on a.ID = b.CheckClassID";
            strSql += where + " and b.checkresultid = '" + SqlText(checkresultId) + "' order by a.OrderStr";

            DataSet ds = new DataSet();

            DataSource.Query(strSql, ds);

            DataTable dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {

                CCheckResultDetailBase x = new CCheckResultDetailBase();
                x.ID = dr["ID"].ToString();
                x.CheckResultID = dr["CheckResultID"].ToString();
                x.CheckClassID = dr["CheckClassId"].ToString();
                x.Result = dr["Result"].ToString();
                x.InputAssistName = dr["InputAssistName"].ToString();
                x.Remark = dr["Remark"].ToString();
                x.Import = Base.PublicFuction.CNullToInt(dr["Import"]);
                entityList.Add(x);
            }

            return entityList;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string SqlText(string text)
        {
            // Doubles each single quote for use inside a quoted SQL literal, so O'Neil becomes
            // O''Neil; null becomes an empty string.
            return text == null ? "" : text.Replace("'", "''");
        }
    }
}
