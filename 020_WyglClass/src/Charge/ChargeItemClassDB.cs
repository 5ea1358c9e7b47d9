/*
 * Reads and writes rows of Wygl_Charge_ChargeItem_Class, which form a tree through ParentClassID
 * and a delimited AncestorID path. Get and GetByParentID build SQL by concatenating an integer id
 * and return a DataTable, or null on any exception. HasCode counts rows that share a ClassCode,
 * optionally leaving out one ID. Add and edit run parameterized statements and report their
 * outcome through the nested Result. No state is kept between calls, and each method makes its own
 * DataSource call.
 */
namespace WyglClass.Charge
{
    using COSystemLib;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using System;
    using System.Data;

    public class ChargeItemClassDB
    {
        public System.Data.DataTable Get(int id)
        {
            try
            {
                // The self-join reads the parent row's ClassName as parentName. A row whose
                // ParentClassID matches no ID is dropped by the inner join. For example, a
                // top-level class whose ParentClassID is 0, when no row has ID 0, makes this query
                // return nothing.
                string str = "select a.*,b.ClassName as parentName from Wygl_Charge_ChargeItem_Class a inner join Wygl_Charge_ChargeItem_Class b on a.ParentClassID=b.ID where a.ID=" + id;
                DataTable tab = new DataTable();
                DataSource.Query(str, null, tab);
                if ((tab == null) || (tab.Rows.Count == 0))
                {
                    // The fallback reads the row alone and aliases its own ClassName as
                    // parentName, so callers get the same column names either way. If the id does
                    // not exist at all, an empty table is returned.
                    str = "select a.*,a.ClassName as parentName from Wygl_Charge_ChargeItem_Class a where ID=" + id;
                    tab = new DataTable();
                    DataSource.Query(str, null, tab);
                    return tab;
                }
                return tab;
            }
            catch
            {
                // Any exception yields null rather than an empty table, so callers have to test
                // for null before reading rows.
                return null;
            }
        }

        /// <summary>
        /// 验证收费项目编码是否重复
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public int HasCode(string code, string id)
        {
            try
            {
                string str = "";
                ParameterList pars = new ParameterList();
                // A null, empty or "0" id means a new record, so every row with the code counts.
                // Otherwise the record's own row is excluded, so saving it unchanged is not a
                // duplicate. For example, editing ID 5 with code "A01" gives 1 only if some other
                // row holds "A01".
                if (!String.IsNullOrEmpty(id) && id != "0")
                {
                    str = "select Count(*) from Wygl_Charge_ChargeItem_Class  where ID <>@ID and ClassCode=@ClassCode";
                    pars.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                }
                else
                {
                    str = "select Count(*) from Wygl_Charge_ChargeItem_Class  where ClassCode=@ClassCode";
                }
                // A null code is sent as an empty string, so it matches rows whose ClassCode is
                // empty.
                pars.addParameter("@ClassCode", System.Data.SqlDbType.VarChar, 0, code ?? "");
                DataTable tab = new DataTable();
                DataSource.Query(str, pars, tab);
                if ((tab == null) || (tab.Rows.Count == 0))
                {
                    return 0;
                }
                // Count(*) always yields one row. Any count other than "0" becomes 1, so the
                // method returns a flag, not the number of matches.
                if (tab.Rows[0][0].ToString() == "0")
                {
                    return 0;
                }
                return 1;
            }
            catch
            {
                // A query failure returns 0, the same value as "no duplicate".
                return 0;
            }
        }

        /// <summary>
        /// 收费项目分类表新增
        /// </summary>
        /// <param name="ClassCode"></param>
        /// <param name="ClassName"></param>
        /// <param name="ParentClassID"></param>
        /// <param name="LayerID"></param>
        /// <param name="OrderID"></param>
        /// <param name="AncestorID"></param>
        /// <param name="Remark"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="dtnow"></param>
        /// <returns></returns>
        public Result Add(string ClassCode, string ClassName, string ParentClassID, string LayerID, string OrderID, string AncestorID, string Remark, int UpdateUserID, DateTime dtnow)
        {
            // Res starts false, so every path through the catch returns false with Message set.
            Result result = new Result();
            result.Res = false;
            DataTable tab;
            string sql;
            try
            {
                tab = new DataTable();

                // The batch inserts the row and then reads back the identity value it created for
                // the new row. It appends "|ID|" to the AncestorID the caller passed in, so the stored
                // path ends with the row's own ID. For example, "|1|" becomes "|1||7|" for ID 7.
                sql = @"INSERT INTO [dbo].[Wygl_Charge_ChargeItem_Class]
           ([ClassCode]
           ,[ClassName]
           ,[ParentClassID]
           ,[LayerID]
           ,[OrderID]
           ,[AncestorID]
           ,[Remark]
           ,[UpdateUserID]
           ,[UpdateTime])
     VALUES
           (@ClassCode
           ,@ClassName
           ,@ParentClassID
           ,@LayerID
           ,@OrderID
           ,@AncestorID
           ,@Remark
           ,@UpdateUserID
           ,@UpdateTime);
           declare @mID int
           set @mID = SCOPE_IDENTITY()
           update Wygl_Charge_ChargeItem_Class set AncestorID=AncestorID+'|'+  CONVERT(nvarchar(200),@mID)+'|' where ID=@mID";

                ParameterList pars = new ParameterList();
                pars.addParameter("@ClassCode", System.Data.SqlDbType.VarChar, 0, ClassCode ?? "");
                pars.addParameter("@ClassName", System.Data.SqlDbType.VarChar, 0, ClassName ?? "");
                // ParentClassID, LayerID and OrderID arrive as strings for Int parameters. Any
                // exception thrown while adding parameters or executing lands in the catch and is
                // returned as Result.Message.
                pars.addParameter("@ParentClassID", System.Data.SqlDbType.Int, 0, ParentClassID);
                pars.addParameter("@LayerID", System.Data.SqlDbType.Int, 0, LayerID);
                pars.addParameter("@OrderID", System.Data.SqlDbType.Int, 0, OrderID);
                // A null AncestorID is stored as "", so the follow-up update in the batch leaves
                // just "|7|" for a new row with ID 7.
                pars.addParameter("@AncestorID", System.Data.SqlDbType.VarChar, 0, AncestorID ?? "");
                pars.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, Remark ?? "");
                pars.addParameter("@UpdateUserID", System.Data.SqlDbType.Int, 0, UpdateUserID);
                // UpdateTime comes from the caller's dtnow, not from the database clock.
                pars.addParameter("@UpdateTime", System.Data.SqlDbType.DateTime, 0, dtnow);

                // Res becomes true whenever Execute returns without throwing; its return value is
                // not inspected.
                DataSource.Execute(sql, pars);
                result.Res = true;
                return result;
            }
            catch (Exception e)
            {

                result.Message = e.Message;
                return result;
            }
        }

        /// <summary>
        /// 修改收费项目分类表
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ClassCode"></param>
        /// <param name="ClassName"></param>
        /// <param name="ParentClassID"></param>
        /// <param name="OrderID"></param>
        /// <param name="Remark"></param>
        /// <param name="layerID"></param>
        /// <param name="AncestorID"></param>
        /// <returns></returns>
        public Result edit(int id,string ClassCode, string ClassName, string ParentClassID, string OrderID, string Remark,string layerID,string AncestorID)
        {
            Result result = new Result();
            result.Res = false;
            DataTable tab;
            string sql;
            try
            {
                tab = new DataTable();

                // AncestorID is written exactly as passed, with no |ID| suffix added as in Add,
                // and only the row with @ID changes. Child rows keep their old ancestor paths, and
                // UpdateUserID and UpdateTime are left untouched.
                sql = @"update Wygl_Charge_ChargeItem_Class set ClassCode=@ClassCode,
             ClassName=@ClassName,
             ParentClassID=@ParentClassID,
             OrderID=@OrderID,
             Remark=@Remark,
             LayerID=@LayerID,
             AncestorID=@AncestorID
             where ID=@ID";

                ParameterList pars = new ParameterList();
                pars.addParameter("@ClassCode", System.Data.SqlDbType.VarChar, 0, ClassCode ?? "");
                pars.addParameter("@ClassName", System.Data.SqlDbType.VarChar, 0, ClassName ?? "");
                pars.addParameter("@ParentClassID", System.Data.SqlDbType.Int, 0, ParentClassID);
                pars.addParameter("@OrderID", System.Data.SqlDbType.Int, 0, OrderID);
                pars.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, Remark ?? "");
                pars.addParameter("@LayerID", System.Data.SqlDbType.Int, 0, layerID);
                pars.addParameter("@AncestorID", System.Data.SqlDbType.VarChar, 0, AncestorID ?? "");
                pars.addParameter("@ID", System.Data.SqlDbType.Int, 0, id);
                DataSource.Execute(sql, pars);
                result.Res = true;
                return result;
            }
            catch (Exception e)
            {

                result.Message = e.Message;
                return result;
            }
        }
        public DataTable GetByParentID(int id)
        {


            try
            {
                // Returns the direct children of class id, each with its parent's name. If no row
                // has ID id, the inner join yields an empty table; a query error yields null.
                string str = "select a.*,b.ClassName as parentName from Wygl_Charge_ChargeItem_Class a inner join Wygl_Charge_ChargeItem_Class b on a.ParentClassID=b.ID where a.ParentClassID=" + id;
                DataTable tab = new DataTable();
                DataSource.Query(str, null, tab);
                return tab;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Outcome of Add and edit. Res is true on success, and Message is set only when an
        /// exception was caught; otherwise it stays null.
        /// </summary>
        public class Result
        {
            private bool res;
            private string message;


            public bool Res
            {
                get
                {
                    return res;
                }
                set
                {
                    res = value;
                }
            }

            public string Message
            {
                get { return message; }
                set { message = value; }
            }
        }
    }
}
