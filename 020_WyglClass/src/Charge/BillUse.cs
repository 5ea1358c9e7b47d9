/*
 * Records what happens to each issued bill row in Bill_BillUsed and its detail rows: filling a
 * bill in, resetting it, checking and unchecking, destroying, renumbering, hanging and cancelling,
 * plus read-only lookups and report lists. Most methods build SQL text or a ParameterList, hand it
 * to DataSource.Execute, Query or RunProc, and turn a negative ReturnCode.Code into an Exception.
 * IsBusinessClosed guards DoDestroy, DoChange, HangBill and UnCheckBill, and ToIdList normalises
 * comma-separated IDs before they are spliced into IN lists. The DoCancel overloads form a chain:
 * the four-argument one chooses between a background Task tagged with an order number from
 * GuidTo16String and a direct call, and the six-argument one picks its stored procedure by whether
 * that order number is empty. No state is kept between calls.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.UI;
using COSystemLib.Base;

namespace WyglClass.Charge 
{
    /// <summary>
    /// Has no fields, so each method depends only on its arguments, the database and, in DoReUse
    /// and BillUsedQuery, the current system user or session.
    /// </summary>
    public class BillUse
    {
       
        public BillUse()
        {
        }


        /// <summary>
        /// 发票领用/使用
        /// </summary>
        /// <param name="RowID"></param>
        /// <returns></returns>
        public void DoUse(string UsedDate, string BillTitle, string TotalBalance, string Remark, string itemInfo, string DealuserID, string RowID)
        {          
            // Builds one batch holding the header update plus one insert per item, so the single
            // Execute call below writes the header and every detail row together.
            ParameterList param = new ParameterList();
            param.addParameter("@BillTitle", SqlDbType.VarChar, 4000, BillTitle);
            param.addParameter("@UsedDate", SqlDbType.VarChar, 50, UsedDate);
            param.addParameter("@BillFund", SqlDbType.VarChar, 50, TotalBalance);
            param.addParameter("@Remark", SqlDbType.VarChar, 4000, Remark);
            // DealuserID and RowID arrive as strings and are declared as Int and BigInt here.
            param.addParameter("@DealUserID", SqlDbType.Int, 0, DealuserID);
            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            //更新收据主表
            string sSql = "update Bill_BillUsed set BillTitle = @BillTitle, UsedDate = @UsedDate, BillFund = @BillFund, Remark = @Remark, IsUsed = 1, DealUserID = @DealUserID, OpDate = getDate() where ID = @RowID\r\n";

            // itemInfo holds items separated by '§', and each item holds fields separated by '￡'
            // in the order content, amount, price, fund. For example "Rent￡1￡100￡100§Water￡2￡5￡10"
            // gives two items.
            string[] aryItemInfo = itemInfo.Split('§');
            int index = 0;
            // Each item must split into at least four fields, or ary[1], ary[2] or ary[3] throws
            // IndexOutOfRangeException before the batch is executed. An empty itemInfo still
            // yields one empty item and so throws in the same way.
            foreach (string strItemInfo in aryItemInfo)
            {
                string[] ary = strItemInfo.Split('￡');
                // The item index is appended to every parameter name so that several inserts can
                // share one ParameterList. Item 0 uses @Content0 and @ItemFund0, item 1 uses
                // @Content1 and @ItemFund1, and so on. Every insert reuses @RowID as BillUsedID.
                sSql += "insert into Bill_BillUsedDetail (BillUsedID, Content, Amount, Price, BillFund) values (@RowID, @Content" + index + ", @Amount" + index + ", @Price" + index + ", @ItemFund" + index + ")\r\n";
                param.addParameter("@Content" + index, SqlDbType.VarChar, 4000, ary[0]);
                param.addParameter("@Amount" + index, SqlDbType.Decimal, 0, ary[1]);
                param.addParameter("@Price" + index, SqlDbType.Decimal, 0, ary[2]);
                param.addParameter("@ItemFund" + index, SqlDbType.Decimal, 0, ary[3]);
                // The index only moves forward after all four parameters of the current item have
                // been added, which keeps the names in the insert text and in the list aligned.
                index++;
            }

            //执行
            ReturnCode Returncode = DataSource.Execute(sSql, param);

            // A negative Code is reported as an Exception carrying the database summary text. Zero
            // or positive codes count as success.
            if (Returncode.Code < 0)
            {
                throw new Exception(Returncode.Summary);
            }
          

        }

        /// <summary>
        /// 发票领用重做
        /// </summary>
        /// <param name="RowID"></param>
        /// <returns></returns>
        public void DoReUse(string RowID)
        {
            // Before the bill is reset, this checks whether the current system user may re-enable
            // it. The answer is a one-row result whose first column must be non-zero.
            string Sql = string.Empty;
            ParameterList param = new ParameterList();
            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            // The script looks up the bill's BillType, then the DZReceiptType of that type's
            // serial rule. When that value is 1, it reads TypeValue (defaulting to '0') from the
            // role values of the current user's roles for TypeID 85. For any other value it simply
            // returns 1, so the check passes.
            Sql = "DECLARE @BillType VARCHAR(10)='' \n" +
                "DECLARE @DZReceiptType INT=0 \n" +
                "SELECT @BillType=BillType from Bill_BillUsed WITH(nolock) WHERE ID = @RowID \n" +
                "SELECT @DZReceiptType=DZReceiptType FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE BillType=@BillType \n" +
                "IF(@DZReceiptType=1) \n" +
                "BEGIN \n" +
                "--是否有电子发票启用权限  \n" +
                "SELECT  ISNULL(TypeValue,'0') AS TypeValue FROM    dbo.System_RoleSpecialValue a WITH(nolock) LEFT JOIN System_RoleUser b WITH(nolock) ON a.RoleID = b.RoleID WHERE   b.UserID = " + COSystemLib.Ado.SystemUsers.UserID + " AND TypeID = 85 \n" +
                "END \n" +
                "ELSE \n" +
                "BEGIN \n" +
                "SELECT 1 AS TypeValue \n" +
                "end ";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, param, dt);
            // Only the first row's first column is tested, so if the user has several roles,
            // whichever row comes back first decides. If the role query returns no row at all,
            // dt.Rows[0] throws before the permission message is reached.
            if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                throw new Exception("没有电子收据启用的权限，不能启用!");
            }
            //更新收据主表
            ParameterList param2 = new ParameterList();
            param2.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            // Clears every usage, check, change, destroy and day-closing field and sets IsUsed and
            // IsCheck to 0, returning the bill to its unused state. The same batch then deletes
            // its detail rows, so DoUse can later insert a new set.
            string sSql = "update Bill_BillUsed set BillTitle = '', UsedDate = NULL, BillFund = 0, CheckUserID = NULL, CheckDate = NULL,"+
                "OpDate = NULL, DealUserID = NULL, Remark = '', CustomerID = NULL, HouseList = "+
                "'',IsChange = 0,ChangeDate=null,ChangeUserID=null,IsDestroy = 0,IsDayClosing=0,DestroyDate = NULL, IsUsed = 0,IsCheck=0 " + 
                "Where ID = @RowID;delete from Bill_BillUsedDetail where BillUsedID = @RowID\r\n";

            // The update and delete go out as one batch in one Execute call.
            ReturnCode Returncode = DataSource.Execute(sSql, param2);
            
            if (Returncode.Code < 0)
            {
                throw new Exception(Returncode.Summary);
            }

        }

        /// <summary>
        /// 发票核销
        /// </summary>
        /// <returns></returns>
        public void DoCheck(string UsedDate, string BillTitle, string TotalBalance, string Remark, string itemInfo, string CheckUserID, string RowID)
        {

            // Only RowID and CheckUserID are passed on. The account book, voucher number and check
            // date are sent as empty strings to the five-argument CheckBill, which also maps its
            // failure codes to messages.
            CheckBill(RowID, string.Empty, CheckUserID, "", "");
        }

        /// <summary>
        /// 发票作废
        /// </summary>
        /// <returns></returns>
        public void DoDestroy(string UsedDate, string BillTitle, string TotalBalance, string Remark, string itemInfo, string DestroyUserID, string RowID)
        {
            // Destroying is refused when any business row linked to the bill has been closed.
            if (IsBusinessClosed(RowID))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }

            ParameterList param = new ParameterList();
            param.addParameter("@Remark", SqlDbType.VarChar, 4000, Remark);
            // DestroyUserID is declared as VarChar here, while other methods pass user IDs as Int.
            param.addParameter("@DestroyUserID", SqlDbType.VarChar, 50, DestroyUserID);
            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            // A destroyed bill ends with IsUsed = 0 and IsDestroy = 1. The destroy date is the
            // server time, and BatchDestoryId is set to the constant 1.
            string sSql = "update Bill_BillUsed set Remark = @Remark, IsUsed = 0, IsDestroy = 1, DestroyDate = getDate(), DestroyUserID = @DestroyUserID,BatchDestoryId=1 where ID = @RowID\r\n";
            //执行
            ReturnCode Returncode = DataSource.Execute(sSql, param);
            if (Returncode.Code < 0)
            {
                throw new Exception(Returncode.Summary);
            }
        }

        /// <summary>
        /// 批量核销
        /// </summary>
        /// <returns></returns>
        public void DoBatchCheck(string CheckUserID, string BillDetailID)
        {
            // Checks every used bill of one BillInfoDetail row at once, then refreshes that row's
            // checked counter.
            ParameterList param = new ParameterList();
            param.addParameter("@CheckUserID", SqlDbType.Int, 0, CheckUserID);
            param.addParameter("@BillDetailID", SqlDbType.BigInt, 0, BillDetailID);
            
            // The "and IsUsed = 1" filter leaves unused or destroyed bills unchecked. Bills that
            // were already checked get a new CheckUserID and CheckDate.
            string sSql = "update Bill_BillUsed set IsUsed = 1, IsCheck = 1, CheckUserID = @CheckUserID, CheckDate = getDate() where BillDetailID = @BillDetailID and IsUsed = 1\r\n";
            // The counter is recounted from scratch rather than incremented, and this statement
            // must follow the update so the new checks are included. For example, if 5 bills of
            // the detail are used and 3 were already checked, all 5 become checked and CheckedNum
            // becomes 5.
            sSql += "update Bill_BillInfoDetail set CheckedNum = (select count(*) from Bill_BillUsed where BillDetailID = @BillDetailID and IsUsed = 1 and IsCheck = 1) where ID = @BillDetailID\r\n";
            //执行

            ReturnCode Returncode = DataSource.Execute(sSql, param);//修改数据
            if (Returncode.Code < 0)
            {
                throw new Exception(Returncode.Summary);
            }


        }


        /// <summary>
        /// Checks several bills by ID and also marks their linked payment rows as checked. The
        /// payment updates are generated by SQL and run one by one afterwards.
        /// </summary>
        public  void BatchCheck(string CheckUserID, string ID)
        {
            string Sql = "";
            string[] ArrayID;
            // ToIdList turns the list into plain integers, for example " 12, 015" into "12,15",
            // and throws FormatException on any piece that is not a number. Only digits and
            // separators therefore reach the IN list and the per-ID selects.
            ID = ToIdList(ID);
            // CheckUserID is parsed the same way, because it is spliced into both the generated
            // statements and the bill update.
            CheckUserID = long.Parse(CheckUserID.Trim()).ToString();
            ArrayID = ID.Split(',');
            for (int i = 0; i < ArrayID.Length; i++)
            {
                //最后一张的时候消掉Union
                Sql = Sql + "select  'update ' + a.TableName + ' set isCheck = 1 , CheckDate = getdate() ,CheckUserID = "+ CheckUserID +" from "
                    + " ' + a.TableName + ' where id ='" + "+ convert(varchar(20),a.BusinessID ) as ExecSql \n"
                +" from Bill_BillDetailBusiness a  \n"
                +" inner join Bill_BillUsedDetail b on a.billdetailid = b.id \n"
                +" inner join Bill_BillUsed c on c.id = b.billusedid \n"
                +" where a.TableName='Wygl_Charge_ChargePayment' and  c.id = "+ ArrayID[i] +" \n";
                // Union is placed only between pieces, never after the last one, so two IDs give
                // "select … Union select …".
                if(i != (ArrayID.Length-1))
                Sql += " Union \n";              
            }
            // This update in the same batch checks the bill rows themselves, but only those
            // already marked used.
            Sql =Sql +"update Bill_BillUsed set IsUsed = 1, IsCheck = 1, CheckUserID = " + CheckUserID + ", CheckDate = getDate() where ID in( " + ID + ") and IsUsed = 1\r\n";
            // Recomputes CheckedNum for every BillInfoDetail row, not just the ones touched here.
            // The left join gives 0 to detail rows that have no used and checked bills.
            Sql += "update Bill_BillInfoDetail set CheckedNum =  isnull(b.checkedcount,0) from Bill_BillInfoDetail a \n" +
                    " left join  \n" +
                   "  (select billdetailid,count(*) checkedcount from Bill_BillUsed where  IsUsed = 1  \n" +
                   " and IsCheck = 1 group by billdetailid) b on a.id = b.billdetailid \n";

            DataTable Dt = new DataTable();
            // Query is used instead of Execute so that the ExecSql rows from the leading selects
            // come back in Dt while the trailing updates run in the same batch. No parameters are
            // passed, because all values are already in the text.
            ReturnCode Returncode = DataSource.Query(Sql, null, Dt);
            if (Returncode.Code < 0)
            {
                throw new Exception(Returncode.Summary);
            }

            if (Dt != null)
            {                
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    // Each generated statement runs in its own Execute call after the batch, so
                    // payment rows are changed only after the bill rows have been checked.
                    ReturnCode code = DataSource.Execute(Dt.Rows[i]["ExecSql"].ToString());
                }
            }


        }

        /// <summary>
        /// Mirrors BatchCheck: it unchecks bills and their linked payment rows, resetting
        /// CheckUserID to 0 and CheckDate to null.
        /// </summary>
        public void BatchUnCheck(string CheckUserID, string ID)
        {
            string Sql = "";
            string[] ArrayID;
            // The list is normalised as in BatchCheck. CheckUserID plays no part in the SQL built
            // here.
            ID = ToIdList(ID);
            ArrayID = ID.Split(',');
            for (int i = 0; i < ArrayID.Length; i++)
            {
                //最后一张的时候消掉Union
                Sql = Sql + "select   'update ' + a.TableName + ' set isCheck = 0 , CheckDate = null ,CheckUserID = 0 from "
                    + " ' + a.TableName + ' where id ='" + "+ convert(varchar(20),a.BusinessID ) as ExecSql \n"    
                +" from Bill_BillDetailBusiness a  \n"
                +" inner join Bill_BillUsedDetail b on a.billdetailid = b.id \n"
                +" inner join Bill_BillUsed c on c.id = b.billusedid \n"
                +" where a.TableName='Wygl_Charge_ChargePayment'  and c.IsCheck = 1 and  c.id = " + ArrayID[i] + " \n";
                if (i != (ArrayID.Length - 1))
                    Sql += " Union \n";
            }
            // Only used bills that are currently checked are reset. IsUsed is written back as 1.
            Sql = Sql + "update Bill_BillUsed set IsUsed = 1, IsCheck = 0, CheckUserID = 0 , CheckDate = NULL  where ID in( " + ID + ") and IsUsed = 1 and IsCheck = 1 \r\n";
            // The counter refresh covers every BillInfoDetail row, as in BatchCheck.
            Sql += "update Bill_BillInfoDetail set CheckedNum = isnull(b.checkedcount,0) from Bill_BillInfoDetail a \n" +
                    " left join  \n" +
                   "  (select billdetailid,count(*) checkedcount from Bill_BillUsed where  IsUsed = 1  \n" +
                   " and IsCheck = 1 group by billdetailid) b on a.id = b.billdetailid \n";

            DataTable Dt = new DataTable();
            ReturnCode Returncode = DataSource.Query(Sql, null, Dt);
            if (Returncode.Code < 0)
            {
                throw new Exception(Returncode.Summary);
            }

            if (Dt != null)
            {
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    // The generated uncheck statements run one per call, after the batch has
                    // already unchecked the bill rows.
                    ReturnCode code = DataSource.Execute(Dt.Rows[i]["ExecSql"].ToString());
                }
            }


        }

        /// <summary>
        /// 发票使用查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable BillUsedQuery(string strWhere,int HouseID)
        {
            // Lists used bills that belong to customers linked to houses in scope, together with
            // customer, house, bill type and user names. A HouseID of 0 or below means no house
            // filter.
            string Sql = string.Empty;
            //查询权限
            if (HouseID < 0)
            {
                // A negative HouseID is treated as 0, which skips both house filters below.
                HouseID = 0;
            }
            Sql += " Declare @HouseID varchar(200) \n";
            Sql += " Set @HouseID='" + HouseID + "' \n";
            Sql += " Declare @UserID BigInt \n";
            // The session's UserID is read with ToString, so a missing session value throws
            // NullReferenceException before any query is sent.
            Sql += " Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n";
            Sql += " select b.CustomerName,d.Housename,g.ParamValueName BillTypeName,IsCheckName = case IsCheck when 0 then '否' when 1 then '是' end, \n";
            Sql += " h.UserName DealUserName,i.UserName CheckUserName, \n";
            Sql += " a.* from Bill_BillUsed a  with (nolock)  \n";
            Sql += " inner join Wygl_Tenement_CustomerInfo b  with (nolock) on a.CustomerID = b.ID \n";
            // The derived table c is the union of customers from sales records and from rent
            // masters, each joined to their house so that the same house rules apply to both.
            Sql += " inner join ( \n";
            Sql += " \t\tselect CustomerID from Wygl_Tenement_Sales  a  with (nolock)  \n";
            Sql += "     inner join CRM_HouseInfo b  with (nolock) on a.HouseID = b.ID ";
            if (HouseID > 0)
            {
                // Matches any house at or below HouseID along its ancestor path. For a house with
                // ID 9 and an AncestorID such as "|1|5|", the built path is "|1|5|9|", which
                // matches '%|5|%' when HouseID is 5. The fragment begins with "and", so it extends
                // the ON clause and must stay before the join and WHERE added next.
                Sql += " \t and (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' )  \n";
            }
            // The session user "1" skips the operator-house restriction; every other user only
            // sees houses tied to their own operator entries.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                   // An operator entry qualifies when the bill's house lies on the path of the
                   // operator's house, or the operator's house lies on the bill house's path. So
                   // operators see houses both above and below their own.
                   Sql+=" Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%'  \n";
                   Sql+="  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";   
                   Sql+=" where  x.operatorcode = @UserID \n";
            }
            
            Sql += " \t\tUnion  \n";
            Sql += " \t\tselect RentCustomerID from Wygl_Tenement_RentMaster a with (nolock)  \n";
            Sql += "     inner join CRM_HouseInfo b  with (nolock) on a.HouseID = b.ID ";
            if (HouseID > 0)
            {
                // Same path match as the sales half of the union, applied to the rent master's
                // house.
                Sql += " \t\tand (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' )  \n";
            }
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                Sql += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%'  \n";
                Sql += "  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";
                Sql += " where  x.operatorcode = @UserID \n";
            }
            Sql += " ) c on a.CustomerID = c.CustomerID \n";
            // Here b is the customer alias of the outer query, so d is the house joined through
            // the customer's HouseID, not through the sales or rent house.
            Sql += " inner join CRM_HouseInfo d  with (nolock) on d.ID = b.HouseID  \n";
            Sql += " inner join Bill_BillInfoDetail e  with (nolock) on a.BillDetailID = e.ID \n";            
            Sql += " left  join System_ParamValue g  with (nolock) on g.ParamTypeID = '30350005' and g.ParamValue = e.BillType \n";
            Sql += " left  join System_Users h  with (nolock) on h.UserID = a.DealUserID \n";
            Sql += " left  join System_Users i  with (nolock) on i.UserID = a.CheckUserID \n";            
            // Only used bills with a customer are listed. strWhere is appended raw after this
            // WHERE, so it must begin with its own "and" and be complete SQL.
            Sql += " where a.IsUsed = 1 and a.CustomerID > 0 \n";
            if ((strWhere != null) && !strWhere.Equals(""))
            {
                Sql += strWhere;
            }
            // Rows are ordered by bill type, then bill number.
            Sql += " Order By  e.BillType,a.BillNum ";
            DataTable dt = new DataTable();
            // The table is returned as filled. It is empty when nothing matches.
            DataSource.Query(Sql,null,dt);

            return dt;
        }


        /// <summary>
        /// 发票换号
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="BillNo"></param>
        /// <returns></returns>
        public void DoChange(string RowID, string BillNo,string BillType)
        {
            // Renumbering is refused once linked business has been closed.
            if (IsBusinessClosed(RowID))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }

            ReturnCode Returncode = new ReturnCode();
            try
            {
                ParameterList param = new ParameterList();
                // RowID is converted to Int64 before being passed to Charge_Calc_ChangeBillNo
                // together with the new number and bill type.
                param.addParameter("@BillUsedID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(RowID));
                param.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNo);
                param.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                Returncode = DataSource.RunProc("Charge_Calc_ChangeBillNo", param);
                // The list is cleared right after the call; nothing reads it afterwards.
                param.clareParameters();                
                if (Returncode.Code < 0)
                {
                    // For a negative code this throws an Exception without its own message. The
                    // catch below rethrows it as a new Exception carrying only that default
                    // message, and the database summary is not included.
                    throw new Exception();
                }

            }
            catch (Exception ex)
            {
                // Any exception from the block is replaced by a new Exception with the same
                // message, so the caller sees a plain Exception whatever the original type was.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        ///  冲销
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public void DoCancel(string RowID, string BillNum, string UserID)
        {
            // Without a flag, cancellation uses BillFlag "1".
            this.DoCancel(RowID, BillNum, UserID, "1");
        }

        /// <summary>
        /// 票据冲销
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public void DoCancel(string RowID, string BillNum, string UserID, string BillFlag)
        { 
            //针对大批量发票冲销 转后台服务
            int taskCount = 0;
            // The system parameter sets a detail-row threshold for moving cancellation to a
            // background task. Values below 100 leave taskCount at 0, which turns the background
            // path off.
            int options = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("303534097","1"));
            if (options >= 100)
            {
                taskCount = options;
            }
            int processCount = 0;

            // Only when a threshold is set does this count the bill's detail rows.
            if (taskCount != 0)
            {
                DataTable dt = new DataTable();
                ParameterList param = new ParameterList();
                param.addParameter("@RowID", SqlDbType.VarChar, 100, RowID);
                // One row per detail line is selected, so the row count equals the number of
                // detail lines.
                string Sql = " select 1 FROM Bill_billUsedDetail with (nolock)  where billUsedID=@RowID  ";
                DataSource.Query(Sql, param, dt);
                if (dt.Rows.Count > 0)
                {
                    // Below the threshold processCount stays 0. At or above it, processCount takes
                    // the count. For example, with a threshold of 150, a bill with 200 detail
                    // lines goes to the background and one with 80 does not.
                    if (dt.Rows.Count < taskCount)
                    {
                        processCount = 0;
                    }
                    else
                    {
                        processCount = dt.Rows.Count;
                    }
                }
            }
            if (processCount > 0)
            {
                // The order number ties the background run to its Wygl_Charge_ChargeMQueue row,
                // which the six-argument overload updates.
                string OrderNo = GuidTo16String();
                // The task is started and not awaited. A non-empty OrderNo makes the inner
                // overload take the task procedure path.
                Task service = Task.Factory.StartNew(() => DoCancel(RowID, BillNum, UserID, BillFlag, "", OrderNo));
                // The caller always gets this exception on the background path, even though the
                // task keeps running, so callers treat it as a notice rather than a failure of the
                // cancellation.
                throw new Exception("大批量数据已进入后台处理，请稍后查看");
            }
            else
            {
                // The direct call leaves OrderNo at its default "", which selects the older
                // procedure and its full error mapping.
                DoCancel(RowID, BillNum, UserID, BillFlag, "");
            }
        }

        /// <summary>
        /// 票据冲销
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public void DoCancel(string RowID, string BillNum, string UserID, string BillFlag,string BillCode,string OrderNo="")
        {
            // Performs the actual cancellation. Parameters are added only when they have a value,
            // so the procedures can tell a bill identified by number from one identified by row
            // ID.
            ReturnCode returncode = new ReturnCode();
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();

            // BillNum and RowID are read through Length, so both must be non-null strings; an
            // empty one is left out of the call.
            if (BillNum.Length > 0)
            {
                param.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
            }
            if (RowID.Length > 0)
            {
                param.addParameter("@BillUsedID", SqlDbType.BigInt, 0, RowID);

            }
            if (!string.IsNullOrEmpty(BillCode))
            {
                param.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            }
            param.addParameter("@BillFlag", SqlDbType.VarChar, 20, BillFlag);
            param.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            // @OrderNo is always sent, even when empty.
            param.addParameter("@OrderNo",SqlDbType.VarChar,100,OrderNo);            
            // A non-empty OrderNo means this call came from the background task, so the
            // queue-aware procedure is used.
            if (OrderNo != "")
            {
                returncode = DataSource.RunProc("Charge_Calc_CancelByBillTask", param, dt); //新版本冲销

                // On failure, known codes are turned into a reason text that is written to the
                // queue row's Remark. For -562 it throws at once, without writing the remark. An
                // unknown code leaves the reason empty.
                if (returncode.Code < 0)
                {
                    //2019年12月20号 新增OrderNo 串讲M队列
                    string OrderNo2 = "";
                    if (returncode.Code == -565)
                    {
                        OrderNo2 = "没有冲销启用发票的权限！";
                    } else if  (returncode.Code == -570)
                    {
                        OrderNo2 = "没有冲销废弃发票的权限！";
                    }
                    else if (returncode.Code == -999)
                    {
                        OrderNo2 = "该笔业务通过移动缴款，无法冲销！";
                    }
                    else if (returncode.Code == -555)
                    {
                        OrderNo2 = "该记录有红冲记录且已更换收费对象，不允许冲销！";
                    } 
                    else if (returncode.Code == -562)
                    {
                        throw new Exception("您的账号没有冲销他人票据的权限！");
                    }
                    // After recording the reason, the method does not throw; it carries on to the
                    // row handling below with whatever dt holds.
                    ParameterList param2 = new ParameterList();
                    param2.addParameter("@Remark", SqlDbType.VarChar, 100, "冲销失败,失败原因:" + OrderNo2);
                    param2.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
                    string Sql2 = " update Wygl_Charge_ChargeMQueue set Remark=@Remark where OrderNo=@OrderNo  ";
                    DataSource.Execute(Sql2, param2);
                }

                //返回值多于0时 且部分缴款已经转移
                if (dt.Rows.Count > 0)
                {
                    int tRow = 0;
                    for (tRow = 0; tRow < dt.Rows.Count; tRow++)
                    {
                        ParameterList param3 = new ParameterList();
                        param3.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
                        string Sql3 = " update Wygl_Charge_ChargeMQueue set CompletedNumber=CompletedNumber+1,UpdateTime=GETDATE() where OrderNo=@OrderNo";
                        DataSource.Execute(Sql3, param3);
                        // Payment rows are cancelled with @ByBill = 1, prepayment rows through the
                        // second prepayment procedure, and deposit rows through the deposit
                        // procedure. Rows from any other table are counted but not cancelled here.
                        if (PublicFuction.CNullToStr(dt.Rows[tRow]["TableName"]) == "Wygl_Charge_ChargePayment")
                        {
                            ParameterList PL = new ParameterList();
                            PL.addParameter("@PaymentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dt.Rows[tRow]["BusinessID"]));
                            PL.addParameter("@BillFlag", SqlDbType.VarChar, 100, BillFlag);
                            PL.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                            PL.addParameter("@ByBill", SqlDbType.Int, 0, 1);
                            // Return codes of these per-row procedures are not inspected, so one
                            // failing row does not stop the loop.
                            DataSource.RunProc("Charge_Calc_ChargePaymentCancel", PL, new DataTable());
                        }
                        else if (PublicFuction.CNullToStr(dt.Rows[tRow]["TableName"]) == "Wygl_Charge_PrePaymentDetail")
                        {
                            ParameterList PL = new ParameterList();
                            PL.addParameter("@RowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dt.Rows[tRow]["BusinessID"]));
                            PL.addParameter("@BillFlag", SqlDbType.VarChar, 100, BillFlag);
                            PL.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                            DataSource.RunProc("Charge_Calc_ChargePrePaymentCancel2", PL, new DataTable());
                        }
                        else if (PublicFuction.CNullToStr(dt.Rows[tRow]["TableName"]) == "Wygl_Charge_ChargeDepositDetail")
                        {
                            ParameterList PL = new ParameterList();
                            PL.addParameter("@RowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dt.Rows[tRow]["BusinessID"]));
                            PL.addParameter("@BillFlag", SqlDbType.VarChar, 100, BillFlag);
                            PL.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                            DataSource.RunProc("Charge_Calc_ChargeDepositCancel", PL, new DataTable());
                        }
                    }
                    // Runs only when at least one row came back. It refreshes enter-account and
                    // day-closing state for the bill and clears its print and upload fields, but
                    // only if the bill is now unused. It also marks the queue row finished with
                    // Status 2 and CompletedNumber set to TotalNumber.
                    ParameterList param4 = new ParameterList();
                    param4.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
                    param4.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
                    string execsql = " exec Charge_Bill_UpdateEnterAccount "
                                + " @BillUsedID = @RowID "
                                + " exec Charge_Bill_UpdateIsDayClosing "
                                + " @BillUsedID = @RowID "
                                + " update Bill_BillUsed set BillJPGUrl='',BillPDFUrl='',IsUpload=0,IsPrinted=0,IsDayClosing=0,PrintNum=0 "
                                + " where ID=@RowID and IsUsed=0 "
                                + " update Wygl_Charge_ChargeMQueue set CompletedNumber=TotalNumber,[Status]=2,UpdateTime=GETDATE() where OrderNo=@OrderNo";
                    DataSource.Execute(execsql, param4);
                }
            }
            else
            {
                // Without an order number the older procedure runs synchronously, and every
                // failure ends in an exception.
                returncode = DataSource.RunProc("Charge_Calc_CancelByBill", param, dt);  //老版本冲销
                // Each known negative code maps to a message, -4 and -22 share one, and -3 and -23
                // share another. For -11 and any unlisted code the procedure's own summary is
                // used.
                if (returncode.Code < 0)
                {
                    //2019年12月20号 新增OrderNo 串讲M队列
                    string OrderNo2 = "";
                    if (returncode.Code == -565)
                    {
                        OrderNo2 = "没有冲销启用发票的权限！";
                    } else if  (returncode.Code == -570)
                    {
                        OrderNo2 = "没有冲销废弃发票的权限！";
                    }
                    else if (returncode.Code == -4 || returncode.Code == -22)
                    {
                        OrderNo2 = "已交账不允许冲销！";
                    }
                    else if (returncode.Code == -3 || returncode.Code == -23)
                    {
                        OrderNo2 = "已核销不允许冲销！";
                    }
                    else if (returncode.Code == -5)
                    {
                        OrderNo2 = "必须先冲销其后的缴款记录才能对冲正进行冲销！";
                    }
                    else if (returncode.Code == -6)
                    {
                        OrderNo2 = "必须先冲销销账记录才能进行挂账冲销！";
                    }
                    else if (returncode.Code == -7)
                    {
                        OrderNo2 = "冲销的减免金额必须小于或等于对应的应收款的总减免金额！";
                    }
                    else if (returncode.Code == -8)
                    {
                        OrderNo2 = "对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！";
                    }
                    else if (returncode.Code == -9)
                    {
                        OrderNo2 = "冲销退款红冲后，退款金额会大于缴款金额，不允许冲销！";
                    }
                    else if (returncode.Code == -10)
                    {
                        OrderNo2 = "必须先冲销其对应的退款业务才能进行销账冲销！";
                    } 
                    else if (returncode.Code == -11)
                    {
                        OrderNo2 = returncode.Summary;
                    }
                    else if (returncode.Code == -12)
                    {
                        OrderNo2 = "冲销此笔流水将导致预收款余额为负！";
                    }
                    else if (returncode.Code == -13)
                    {
                        OrderNo2 = "对应业务已核销或交账！";
                    }
                    else if (returncode.Code == -14)
                    {
                        OrderNo2 = "对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！";
                    }
                    else if (returncode.Code == -20)
                    {
                        OrderNo2 = "该票据已产生报税单，不允许冲销！";
                    }
                    else if (returncode.Code == -24)
                    {
                        OrderNo2 = "这笔业务存在后续操作，无法冲销！";
                    }
                    else if (returncode.Code == -101)
                    {
                        OrderNo2 = "冲销红冲后，缴款金额会大于应收金额，不允许冲销，请到应收款调整模块调整相应的减免金额再冲销！";
                    }
                    else if (returncode.Code == -102)
                    {
                        OrderNo2 = "必须先冲销违约金然后才能冲销本金！";
                    }
                    else if (returncode.Code == -999)
                    {
                        OrderNo2 = "该笔业务通过移动缴款，无法冲销！";
                    }
                    else if (returncode.Code == -555)
                    {
                        OrderNo2 = "该记录有红冲记录且已更换收费对象，不允许冲销！";
                    }
                    else if (returncode.Code == -556)
                    {
                        OrderNo2 = "该应收款已经被拆分，不允许冲销！";
                    }
                    else if (returncode.Code == -558)
                    {
                        OrderNo2 = "该明细已传输NC收款单，不允许冲销！";
                    }
                    else if (returncode.Code == -559)
                    {
                        OrderNo2 = "该应收款已红冲，不允许冲销，请先删除负数应收款再做红冲！";
                    }
                    else if (returncode.Code == -81)
                    {
                        OrderNo2 = "对应业务后有押金收入、押金退款、押金转出，必须先冲销后面的！";
                    }
                    else if (returncode.Code == -562)
                    {
                        // -562 and -557 throw straight away, so they are not written to the
                        // operation log below.
                        throw new Exception("您的账号没有冲销他人票据的权限！");
                    }
                    else if (returncode.Code == -557)
                    {
                        throw new Exception("该明细有减免金额尚未审核，不允许冲销！");
                    }
                    else
                    {
                        OrderNo2 = returncode.Summary;
                    }
                    if (OrderNo != "")
                    {
                        //2019年12月20号 新增OrderNo 串讲M队列
                        ParameterList param2 = new ParameterList();
                        param2.addParameter("@Remark", SqlDbType.VarChar, 100, "冲销失败,失败原因:" + OrderNo2);
                        param2.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
                        string Sql2 = " update Wygl_Charge_ChargeMQueue set Remark=@Remark where OrderNo=@OrderNo  ";
                        DataSource.Execute(Sql2, param2);
                    }
                    //冲销失败记录日志
                    SystemOperationLog Systemlog = new SystemOperationLog();
                    Systemlog.add("冲销失败,失败原因:" + OrderNo2 + ",发票编号:" + RowID);
                    throw new Exception(OrderNo2);
                }
                else
                {
                    //返回值多于0时 且部分缴款已经转移
                    if (dt.Rows.Count > 0)
                    {
                        int tRow = 0;
                        for (tRow = 0; tRow < dt.Rows.Count; tRow++)
                        {
                            long LngPayID = PublicFuction.CNullToInt64(dt.Rows[tRow][0]);
                            new PaymentInfo().MemPointChange(LngPayID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 生成GUID
        /// </summary>
        /// <returns></returns>
        private static string GuidTo16String()
        {
            // Multiplies byte value + 1 over all 16 bytes of a new GUID. The product wraps around
            // in a long under unchecked arithmetic, and the current tick count is subtracted.
            // Because each factor is between 1 and 256, the product is never zero before wrapping.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // The difference is formatted as lower-case hex without a prefix, so a negative result
            // prints as its 16-digit two's-complement form.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 规范化逗号分隔的ID列表
        /// </summary>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Splits on commas, trims each piece, and parses it as long. For example " 7 ,0012,3"
            // becomes "7,12,3". An empty input or an empty piece, as in "7,,3", makes long.Parse
            // throw FormatException.
            string[] ary = ids.Split(',');
            for (int i = 0; i < ary.Length; i++)
            {
                ary[i] = long.Parse(ary[i].Trim()).ToString();
            }
            return string.Join(",", ary);
        }

        /// <summary>
        /// 票据挂账
        /// </summary>
        public void HangBill(string RowIDArray, string UserID)
        {
            // The whole list is checked for closed business first. The same string is then sent as
            // the single BigInt @RowID.
            if (IsBusinessClosed(RowIDArray))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }
            ParameterList param = new ParameterList();

            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowIDArray);
            param.addParameter("@UserID", SqlDbType.Int, 0, UserID);

            ReturnCode returncode = DataSource.RunProc("Charge_Calc_BillHang", param);

            if (returncode.Code < 0)
            {
                throw new Exception(returncode.Summary);
            }
        }

        /// <summary>
        /// 是否已结账
        /// </summary>
        /// <returns></returns>
        public bool IsBusinessClosed(string RowIDArray)
        {
            // Returns true when any business row linked to any of the bills has a closing flag.
            bool value = false;
            RowIDArray = ToIdList(RowIDArray);

            // Collects every business row linked through the bills' detail rows. A business row
            // matches at most one of the four joins because each join requires its own TableName;
            // the others give null, which isnull turns into 0. The sum is therefore that row's own
            // IsClosing. For example, a payment row with IsClosing 1 yields 1 + 0 + 0 + 0 = 1.
            string sql = @"select isnull(b.IsClosing, 0) + isnull(c.IsClosing,0) + isnull(d.IsClosing,0) + isnull(e.IsClosing,0) IsClosing from (
    select TableName, BusinessID from Bill_BillDetailBusiness  with (nolock) where BillDetailID in (
        select ID from Bill_BillUsedDetail  with (nolock) where BillUsedID in (" + RowIDArray + @")
    )
) a
left join Wygl_Charge_ChargePayment b  with (nolock) on a.TableName = 'Wygl_Charge_ChargePayment' and b.ID = a.BusinessID
left join Wygl_Charge_PrePaymentDetail c  with (nolock) on a.TableName = 'Wygl_Charge_PrePaymentDetail' and c.ID = a.BusinessID
left join Wygl_Charge_ChargeDepositDetail d  with (nolock) on a.TableName = 'Wygl_Charge_ChargeDepositDetail' and d.ID = a.BusinessID
left join Card_CustomerCardDetail e  with (nolock) on a.TableName = 'Card_CustomerCardDetail' and e.ID = a.BusinessID";
            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sql,null,dt);

            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }

            // Bills without linked business return no rows and count as not closed.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (int.Parse(row["IsClosing"].ToString()) > 0)
                    {
                        value = true;
                    }
                }
            }

            return value;
        }


        /// <summary>
        ///  是否已生成日结单
        /// </summary>
        /// <returns></returns>
        public bool IsBusinessDayClosed(string RowIDArray)
        {
            // Starts from true and returns false as soon as one linked business row has a
            // day-closing flag of 0. Bills with no linked rows count as day-closed.
            int AlterPrint = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10000000", "76"));
            bool value = true;
            RowIDArray = ToIdList(RowIDArray);

            // isnull(…, 1) makes an unmatched join count as closed. Cancelled business rows fail
            // their join condition, so they also count as closed and cannot block the result.
            string sql = "select isnull(b.IsDayClosing,1) IsDayClosing1, isnull(c.IsDayClosing,1) IsDayClosing2, isnull(d.IsDayClosing,1) IsDayClosing3, isnull(e.IsDayClosing,1) IsDayClosing4 from (\r\n    select TableName, BusinessID from Bill_BillDetailBusiness WITH(NOLOCK) where BillDetailID in (\r\n        select ID from Bill_BillUsedDetail WITH(NOLOCK)  where BillUsedID in (" + RowIDArray + ")\r\n    )\r\n) a\r\nleft join Wygl_Charge_ChargePayment b WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargePayment' and b.ID = a.BusinessID and b.IsCanceled = 0  \r\nleft join Wygl_Charge_PrePaymentDetail c WITH(NOLOCK) on a.TableName = 'Wygl_Charge_PrePaymentDetail' and c.ID = a.BusinessID and isnull(c.IsCanceled,0) = 0 \r\nleft join Wygl_Charge_ChargeDepositDetail d WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargeDepositDetail' and d.ID = a.BusinessID and isnull(d.IsCanceled,0) = 0 \r\nleft join Card_CustomerCardDetail e WITH(NOLOCK) on a.TableName = 'Card_CustomerCardDetail' and e.ID = a.BusinessID and isnull(e.IsCanceled,0) = 0 ";
            // When the system parameter is 0, the alternative query also treats rows with
            // SubjectCode '300135' as closed by leaving them out of every join.
            if (AlterPrint == 0)
            {
                   sql = "select isnull(b.IsDayClosing,1) IsDayClosing1, isnull(c.IsDayClosing,1) IsDayClosing2, isnull(d.IsDayClosing,1) IsDayClosing3, isnull(e.IsDayClosing,1) IsDayClosing4 from (\r\n    select TableName, BusinessID from Bill_BillDetailBusiness WITH(NOLOCK) where BillDetailID in (\r\n        select ID from Bill_BillUsedDetail WITH(NOLOCK) where BillUsedID in (" + RowIDArray + ")\r\n    )\r\n) a\r\nleft join Wygl_Charge_ChargePayment b WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargePayment' and b.ID = a.BusinessID and b.IsCanceled = 0  AND b.SubjectCode <> '300135' \r\nleft join Wygl_Charge_PrePaymentDetail c WITH(NOLOCK) on a.TableName = 'Wygl_Charge_PrePaymentDetail' and c.ID = a.BusinessID and isnull(c.IsCanceled,0) = 0 AND c.SubjectCode <> '300135' \r\nleft join Wygl_Charge_ChargeDepositDetail d WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargeDepositDetail' and d.ID = a.BusinessID and isnull(d.IsCanceled,0) = 0 AND d.SubjectCode <> '300135' \r\nleft join Card_CustomerCardDetail e WITH(NOLOCK) on a.TableName = 'Card_CustomerCardDetail' and e.ID = a.BusinessID and isnull(e.IsCanceled,0) = 0 AND e.SubjectCode <> '300135' ";
            }
            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sql, null, dt);

            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }
            if (dt.Rows.Count > 0)
            {

                foreach (DataRow row in dt.Rows)
                {
                    int a = int.Parse(row["IsDayClosing1"].ToString());
                    int b = int.Parse(row["IsDayClosing2"].ToString());
                    int c = int.Parse(row["IsDayClosing3"].ToString());
                    int d = int.Parse(row["IsDayClosing4"].ToString());
                    // One zero in any of the four columns is enough. For example, a row of 1, 0,
                    // 1, 1 makes the result false and stops the loop.
                    if (a == 0 || b == 0 || c == 0 || d == 0)
                    {
                        value = false;
                        break;
                    }
                }
            }

            return value;
        }



        /// <summary>
        /// 是否票据挂账
        /// </summary>
        /// <returns></returns>
        public bool IsBillHang(string RowID)
        {
            // True when the bill has at least one uncancelled, linked payment row whose
            // IsEnterAccount is still 0.
            bool value = false;

            ParameterList param = new ParameterList();
            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            // The script returns a single row containing 1 or 0, so the check below only has to
            // read the first cell.
            string sql = "if exists (select 1 from Wygl_Charge_ChargePayment with (nolock) where isnull(IsCanceled,0) = 0 and IsEnterAccount = 0 and ID in (\r\nselect BusinessID from Bill_BillDetailBusiness with (nolock) where TableName = 'Wygl_Charge_ChargePayment' and BillDetailID in (select ID from Bill_BillUsedDetail  with (nolock) where BillUsedID = @RowID)))\r\nselect 1 else select 0";
            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sql,param,dt);

            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Equals("1"))
                {
                    value = true;
                }
            }

            return value;
        }


        /// <summary>
        /// 银行进账单
        /// </summary>
        public DataTable GetBillAccountBook(string RowID, string UserID)
        {
            ParameterList param = new ParameterList();

            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            param.addParameter("@UserID", SqlDbType.Int, 0, UserID);

            DataTable dt = new DataTable();
            // Returns the procedure's result table for the bill and user. A negative code throws
            // with the summary.
            ReturnCode returncode = DataSource.RunProc("Charge_Calc_GetBillAccoutBook", param, dt);

            if (returncode.Code < 0)
            {
                if (returncode.Code < 0)
                {
                    throw new Exception(returncode.Summary);
                }
            }
            return dt;
        }


        /// <summary>
        /// 开始核销
        /// </summary>
        public void CheckBill(string RowIDArray, string PrecinctIDAccountBook, string UserID, string VoucherNum, string CheckDate)
        {
            // Starts checking through Charge_Calc_BillCheck. RowIDArray is sent as the BigInt
            // @RowID, and the date is sent as text.
            ParameterList param = new ParameterList();

            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowIDArray);
            param.addParameter("@PrecinctIDAccountBook", SqlDbType.VarChar, 500, PrecinctIDAccountBook);
            param.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            param.addParameter("@VoucherNum", SqlDbType.VarChar, 200, VoucherNum);
            param.addParameter("@CheckDate", SqlDbType.VarChar, 100, CheckDate);

            ReturnCode returncode = DataSource.RunProc("Charge_Calc_BillCheck", param);

            if (returncode.Code < 0)
            {
                // -4026 and -4027 get their own messages, and any other negative code throws with
                // the procedure summary. The first if throws, so the missing else before the
                // second if does not change the outcome.
                if (returncode.Code == -4026)
                    throw new Exception("挂账未销账的数据不允许票据核销!");
                if (returncode.Code == -4027)
                    throw new Exception("明细数据未交账不允许票据核销!");
                else
                    throw new Exception(returncode.Summary);

            }


        }
        public void CheckBill(string RowIDArray, string PrecinctIDAccountBook, string UserID, string VoucherNum, string CheckDate, string SpecialRemark)
        {
            ParameterList param = new ParameterList();

            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowIDArray);
            param.addParameter("@PrecinctIDAccountBook", SqlDbType.VarChar, 500, PrecinctIDAccountBook);
            param.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            param.addParameter("@VoucherNum", SqlDbType.VarChar, 200, VoucherNum);
            param.addParameter("@CheckDate", SqlDbType.VarChar, 100, CheckDate);
            param.addParameter("@SpecialRemark", SqlDbType.VarChar, 100, SpecialRemark);
            ReturnCode returncode = DataSource.RunProc("Charge_Calc_BillCheck", param);

            if (returncode.Code < 0)
            {
                if (returncode.Code == -4026)
                    throw new Exception("挂账未销账的数据不允许票据核销!");
                if (returncode.Code == -4027)
                    throw new Exception("明细数据未交账不允许票据核销!");
                else
                    throw new Exception(returncode.Summary);

            }


        }


        /// <summary>
        /// 开始反核销
        /// </summary>
        public void UnCheckBill(string RowIDArray, string UserID)
        {
            // Unchecking is refused once linked business has been closed.
            if (IsBusinessClosed(RowIDArray))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }
            ParameterList param = new ParameterList();

            param.addParameter("@RowID", SqlDbType.BigInt, 0, RowIDArray);
            param.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            // Each uncheck run gets its own batch ID from GuidTo16String.
            param.addParameter("@BatchID", SqlDbType.VarChar, 100, GuidTo16String());

            ReturnCode returncode = DataSource.RunProc("Charge_Calc_BillUnCheck", param);

            // The specific codes -2 and -3 are tested before the general negative check so that
            // they get their own messages.
            if (returncode.Code == -2)
            {
                throw new Exception("存在销账记录，不允许反销号！请冲销销账记录再来反销号！");
            }

            if (returncode.Code == -3)
            {
                throw new Exception("存在凭证记录，不允许反销号！请删除凭证记录后再来反销号！");
            }
            if (returncode.Code < 0)
            {
                throw new Exception(returncode.Summary);
            }
        }


        /// <summary>
        /// 取得单张发票总金额
        /// </summary>
        public string GetBillFund(string BillNo)
        {
            // Returns the bill's total as text, or "0.00" when no bill has that number. If several
            // bills share the number, the first row returned is used.
            string value = "0.00";

            ParameterList param = new ParameterList();
            param.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNo);
            string sql = "select billfund from bill_billused with (nolock) where billnum =@BillNum";


            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sql,param,dt);

            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }

            if (dt.Rows.Count > 0)
            {
                // The text comes from the database value's ToString, so its format follows the
                // column type rather than the "0.00" default.
                value = dt.Rows[0][0].ToString();
            }

            return value;
        }

        /// <summary>
        /// 取得单张发票总金额
        /// </summary>
        public string GetBillFund(string BillNo,string BillType)
        {
            // Narrows the lookup to number and type. A missing bill still yields "0.00".
            string value = "0.00";

            ParameterList param = new ParameterList();
            param.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNo);
            param.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            string sql = @"select billfund from bill_billused with (nolock) WHERE BillNum =@BillNum AND BillType = @BillType";


            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sql, param, dt);

            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }

            if (dt.Rows.Count > 0)
            {
                value = dt.Rows[0][0].ToString();
            }

            return value;
        }
        /// <summary>
        /// 取得单张发票总金额
        /// </summary>
        public string GetBillFund(string BillNo, string BillType,string BillCode)
        {
            // Narrows the lookup further by bill code. It returns the first match, or "0.00".
            string value = "0.00";

            ParameterList param = new ParameterList();
            param.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNo);
            param.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            param.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            string sql = @"select billfund from bill_billused with (nolock) WHERE BillNum =@BillNum AND BillType = @BillType AND BillCode = @BillCode";


            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sql, param, dt);

            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }

            if (dt.Rows.Count > 0)
            {
                value = dt.Rows[0][0].ToString();
            }

            return value;
        }

        /// <summary>
        /// 获取发票负责人
        /// </summary>
        /// <param name="BillNo"></param>
        /// <param name="BillType"></param>
        /// <param name="BillCode"></param>
        /// <returns></returns>
        public DataTable GetDealUser(string BillNo, string BillType, string BillCode)
        {
            // Returns the responsible user for a bill. UserID is 0 when the bill has none, and
            // UserName is null when no matching user exists. No row comes back when the bill is
            // not found.
            ParameterList param = new ParameterList();
            param.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNo);
            param.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            param.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
            string sql = @"select ISNULL(a.DealUserID,0) UserID,b.UserName  from Bill_BillUsed a left join System_Users b with(nolock) on a.DealUserID=b.UserID WHERE BillNum =@BillNum AND BillType = @BillType AND BillCode = @BillCode";


            DataTable dt = new DataTable();
            ReturnCode rt = DataSource.Query(sql, param, dt);

            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }

            return dt;
        }


        /// <summary>
        /// 票据打印-票据对应的收费类型拼接
        /// </summary>
        /// <returns></returns>
        public string GetSquareTypeList(long billUsedId, int isChange)
        {
            // Sums detail amounts per charge type across the four business tables linked to a
            // bill, with one UNION ALL branch per table. The first three branches skip SubjectCode
            // '300140'. Results are grouped by type name and ordered by the type's OrderId.
            string sql = @"SELECT t.ParamValueName,t.OrderId,SUM(BillFund) AS BillFund  FROM (
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c with (nolock)  ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_ChargePayment'
	                        LEFT JOIN Wygl_Charge_ChargePayment d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID and d.SubjectCode!='300140'
	                        UNION ALL
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c  with (nolock) ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_PrePaymentDetail'
	                        LEFT JOIN dbo.Wygl_Charge_PrePaymentDetail d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID and d.SubjectCode!='300140'
	                        UNION ALL
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c  with (nolock) ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_ChargeDepositDetail'
	                        LEFT JOIN dbo.Wygl_Charge_ChargeDepositDetail d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID and d.SubjectCode!='300140'
	                        UNION ALL
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c  with (nolock) ON c.BillDetailID = b.ID AND c.TableName = 'Card_CustomerCardDetail'
	                        LEFT JOIN dbo.Card_CustomerCardDetail d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID
                        ) t
                        GROUP BY t.ParamValueName,t.OrderId
                        ORDER BY t.OrderId";
            if (isChange == 1)
            {
                // For a changed bill, the bills it was changed into are read instead. Replace is
                // case-sensitive, and all four branches use exactly "WHERE a.ID = @BillUsedID", so
                // every branch is rewritten; a branch written differently would keep reading the
                // original bill.
                sql = sql.Replace("WHERE a.ID = @BillUsedID", "where a.ID in (select ToBillUsedId from Bill_BillUsedChangeDetail  with (nolock) where  FromBillUsedId = @BillUsedID)");
            }

            ParameterList param = new ParameterList();
            param.addParameter("@BillUsedID", SqlDbType.BigInt, 0, billUsedId);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);

            string result = string.Empty;

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Builds "name:amount;" per row, for example "Rent:100.00;Water:20.00;". A
                    // null name or amount turns into whatever CNullToStr returns.
                    result += PublicFuction.CNullToStr(dt.Rows[i]["ParamValueName"]) + ":" + PublicFuction.CNullToStr(dt.Rows[i]["BillFund"]) + ";";
                }
            }

            // The trailing ';' is removed only when something was added. An empty result stays "".
            if (result.Length > 0)
            {
                result = result.Substring(0, result.Length - 1);
            }

            return result;
        }

        /// <summary>
        /// 新的发票冲销机制
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="UserID"></param>
        /// <param name="BillFlag"></param>
        /// <param name="Remark"></param>
        public void DoCancelNew(string RowID, string UserID, string BillFlag, string Remark)
        {
            // Calls Charge_Calc_CancelByBill synchronously with a Remark and without BillNum or
            // BillCode. Every negative code throws.
            ParameterList param = new ParameterList();

            // RowID must be non-null. An empty RowID leaves @BillUsedID out of the call.
            if (RowID.Length > 0)
            {
                param.addParameter("@BillUsedID", SqlDbType.BigInt, 0, RowID);

            }
            param.addParameter("@BillFlag", SqlDbType.VarChar, 20, BillFlag);
            param.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            param.addParameter("@Remark", SqlDbType.VarChar, 200, Remark);

            ReturnCode returncode = DataSource.RunProc("Charge_Calc_CancelByBill", param);
            if (returncode.Code < 0)
            {
                // Each known code throws its own message, checked in order. Codes handled in
                // DoCancel but not here, such as -22, -23 or -558, fall through to the procedure
                // summary at the end.
                if (returncode.Code == -4)
                {
                    throw new Exception("已交账不允许冲销！");
                }
                if (returncode.Code == -3)
                {
                    throw new Exception("已核销不允许冲销！");
                }
                if (returncode.Code == -5)
                {
                    throw new Exception("必须先冲销其后的缴款记录才能对冲正进行冲销！");
                }
                if (returncode.Code == -6)
                {
                    throw new Exception("必须先冲销销账记录才能进行挂账冲销！");
                }
                if (returncode.Code == -7)
                {
                    throw new Exception("冲销的减免金额必须小于或等于对应的应收款的总减免金额！");
                }
                if (returncode.Code == -8)
                {
                    throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
                }
                if (returncode.Code == -9)
                {
                    throw new Exception("冲销退款红冲后，退款金额会大于缴款金额，不允许冲销！");
                }
                if (returncode.Code == -10)
                {
                    throw new Exception("必须先冲销其对应的退款业务才能进行销账冲销！");
                }
                if (returncode.Code == -11)
                {
                    throw new Exception(returncode.Summary);
                }
                if (returncode.Code == -12)
                {
                    throw new Exception("冲销此笔流水将导致预收款余额为负！");
                }
                if (returncode.Code == -13)
                {
                    throw new Exception("对应业务已核销或交账！");
                }
                if (returncode.Code == -14)
                {
                    throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
                }
                if (returncode.Code == -20)
                {
                    throw new Exception("该票据已产生报税单，不允许冲销！");
                }
                if (returncode.Code == -24)
                {
                    throw new Exception("这笔业务存在后续操作，无法冲销！");
                }
                if (returncode.Code == -101)
                {
                    throw new Exception("冲销红冲后，缴款金额会大于应收金额，不允许冲销，请到应收款调整模块调整相应的减免金额再冲销！");
                }
                if (returncode.Code == -102)
                {
                    throw new Exception("必须先冲销违约金然后才能冲销本金！");
                }
                if (returncode.Code == -999)
                {
                    throw new Exception("该笔业务通过移动缴款，无法冲销！");
                }
                if (returncode.Code == -555)
                {
                    throw new Exception("该记录有红冲记录且已更换收费对象，不允许冲销！");
                }
                if (returncode.Code == -556)
                {
                    throw new Exception("该应收款已经被拆分，不允许冲销！");
                }
                throw new Exception(returncode.Summary);
            }
        }

        /// <summary>
        /// 票据使用相关记录
        /// </summary>
        /// <returns></returns>
        public List<Charge.Entity.BillUsedDailyReportEntity> GetBillUsedRecord(string condition,string houseId)
        {
            // Builds one report row per bill, charge type and lateness flag from the bills'
            // payment, prepayment and deposit links.
            List<Charge.Entity.BillUsedDailyReportEntity> dataList = new List<Charge.Entity.BillUsedDailyReportEntity>();
            StringBuilder strSql = new StringBuilder();
            ParameterList param = new ParameterList();
            //权限
            if (!string.IsNullOrEmpty(houseId))
            {
                // With a house filter, #House is filled with the chosen houses and all their
                // descendants. The recursive CTE starts from the IDs that dbo.f_splitstr returns
                // from the comma list and follows ParentID downward.
                strSql.Append(" create table #House(HouseID	bigint); ");
                strSql.Append(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr(@HouseID,','))  ");
                param.addParameter("@HouseID", SqlDbType.VarChar, 8000, houseId);
                strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                strSql.Append(" insert #House select ID from cte;       ");
            }
            
            //收费日期
            StringBuilder sql1 = new StringBuilder();
            sql1.Append(" SELECT DISTINCT d.SquareTypeID,p1.ParamValueName AS SquareTypeName,a.BillType,p2.ParamValueName AS BillTypeName,SUM(b.BillFund) AS BillFund ,a.BillNum,a.IsUsed,a.IsDestroy, ");
            // IsLate is 0 when the bill's used date falls on the same day as the payment's
            // RealDoDate, and 1 otherwise, including when either date is null.
            sql1.Append(" CASE WHEN (CONVERT(DATE, a.UsedDate, 120) = CONVERT(DATE, d.RealDoDate, 120)) THEN 0 ELSE 1 END AS IsLate FROM Bill_BillUsed a WITH ( NOLOCK ) ");
            sql1.Append(" LEFT JOIN Bill_BillUsedDetail b WITH ( NOLOCK ) ON a.ID = b.BillUsedID ");
            sql1.Append(" LEFT JOIN System_ParamValue p2  WITH ( NOLOCK ) ON p2.ParamValue = a.BillType AND p2.ParamTypeID = 30350005 ");
            //后台日期
            StringBuilder sql2 = new StringBuilder();
            sql2.Append(" SELECT DISTINCT d.SquareTypeID,p1.ParamValueName AS SquareTypeName,a.BillType,p2.ParamValueName AS BillTypeName,SUM(b.BillFund) AS BillFund ,a.BillNum,a.IsUsed,a.IsDestroy, ");
            // The prepayment and deposit branches compare against OperatorDate instead of
            // RealDoDate.
            sql2.Append(" CASE WHEN (CONVERT(DATE, a.UsedDate, 120) = CONVERT(DATE, d.OperatorDate, 120)) THEN 0 ELSE 1 END AS IsLate FROM Bill_BillUsed a WITH ( NOLOCK ) ");
            sql2.Append(" LEFT JOIN Bill_BillUsedDetail b WITH ( NOLOCK ) ON a.ID = b.BillUsedID ");
            sql2.Append(" LEFT JOIN System_ParamValue p2  WITH ( NOLOCK ) ON p2.ParamValue = a.BillType AND p2.ParamTypeID = 30350005 ");
            if (!string.IsNullOrEmpty(houseId))
            {
                // The house join uses b.HouseID, so it must come after the detail join already in
                // both builders. Each builder gets it before being copied into strSql.
                sql1.Append("   inner JOIN #House cte on cte.HouseID = b.HouseID                                                           ");
                sql2.Append("   inner JOIN #House cte on cte.HouseID = b.HouseID                                                           ");
            }
            strSql.Append(sql1);
            strSql.Append(" INNER JOIN Bill_BillDetailBusiness c WITH ( NOLOCK ) ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_ChargePayment' ");
            strSql.Append(" LEFT JOIN Wygl_Charge_ChargePayment d WITH ( NOLOCK ) ON d.ID = c.BusinessID ");
            strSql.Append(" LEFT JOIN System_ParamValue p1 WITH ( NOLOCK ) ON p1.ParamValue = d.SquareTypeID AND p1.ParamTypeID = 30350002 ");
            // condition is placed after "WHERE 1=1" in each of the three branches, so it must
            // start with "and" and use the aliases a, b, c, d, p1 and p2 that all three share.
            strSql.AppendFormat(" WHERE 1=1 {0} GROUP BY d.SquareTypeID ,p1.ParamValueName,a.BillType ,p2.ParamValueName,a.BillNum ,a.IsUsed ,a.IsDestroy,CASE WHEN (CONVERT(DATE, a.UsedDate, 120) = CONVERT(DATE, d.RealDoDate, 120)) THEN 0 ELSE 1 END ", condition);
            strSql.Append(" UNION ALL ");
            strSql.Append(sql2);
            strSql.Append(" INNER JOIN Bill_BillDetailBusiness c WITH ( NOLOCK ) ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_PrepaymentDetail' ");
            strSql.Append(" LEFT JOIN Wygl_Charge_PrepaymentDetail d WITH ( NOLOCK ) ON d.ID = c.BusinessID ");
            strSql.Append(" LEFT JOIN System_ParamValue p1 WITH ( NOLOCK ) ON p1.ParamValue = d.SquareTypeID AND p1.ParamTypeID = 30350002 ");
            strSql.AppendFormat(" WHERE 1=1 {0} GROUP BY d.SquareTypeID ,p1.ParamValueName,a.BillType ,p2.ParamValueName,a.BillNum ,a.IsUsed ,a.IsDestroy,CASE WHEN (CONVERT(DATE, a.UsedDate, 120) = CONVERT(DATE, d.OperatorDate, 120)) THEN 0 ELSE 1 END ", condition);
            strSql.Append(" UNION ALL ");
            // sql2 is appended a second time for deposits; it is not changed after the house join,
            // so both copies are identical.
            strSql.Append(sql2);
            strSql.Append(" INNER JOIN Bill_BillDetailBusiness c WITH ( NOLOCK ) ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_ChargeDepositDetail' ");
            strSql.Append(" LEFT JOIN Wygl_Charge_ChargeDepositDetail d WITH ( NOLOCK ) ON d.ID = c.BusinessID ");
            strSql.Append(" LEFT JOIN System_ParamValue p1 WITH ( NOLOCK ) ON p1.ParamValue = d.SquareTypeID AND p1.ParamTypeID = 30350002 ");
            strSql.AppendFormat(" WHERE 1=1 {0} GROUP BY d.SquareTypeID ,p1.ParamValueName,a.BillType ,p2.ParamValueName,a.BillNum ,a.IsUsed ,a.IsDestroy,CASE WHEN (CONVERT(DATE, a.UsedDate, 120) = CONVERT(DATE, d.OperatorDate, 120)) THEN 0 ELSE 1 END ", condition);
            if (!string.IsNullOrEmpty(houseId))
            {
                // The temp table is dropped in the same batch once all three selects have run.
                strSql.Append("   drop table #House;                                                                                          "); 
            }
            

            DataTable dt = new DataTable();
            ReturnCode returncode = DataSource.Query(strSql.ToString(), param, dt);

            if (returncode.Code < 0)
            {
                throw new Exception(returncode.Summary);
            }

            // Each column is read through ToString before conversion, so a database null reaches
            // the converters as an empty string.
            foreach (DataRow row in dt.Rows)
            {
                Charge.Entity.BillUsedDailyReportEntity entity = new Charge.Entity.BillUsedDailyReportEntity();
                entity.SquareTypeID = PublicFuction.CNullToInt(row["SquareTypeID"].ToString());
                entity.SquareTypeName = PublicFuction.CNullToStr(row["SquareTypeName"].ToString());
                entity.BillType = PublicFuction.CNullToInt(row["BillType"].ToString());
                entity.BillTypeName = PublicFuction.CNullToStr(row["BillTypeName"].ToString());
                entity.BillFund = PublicFuction.CNullToDec(row["BillFund"].ToString());
                entity.BillNum = PublicFuction.CNullToStr(row["BillNum"].ToString());
                entity.IsUsed = PublicFuction.CNullToInt(row["IsUsed"].ToString());
                entity.IsDestroy = PublicFuction.CNullToInt(row["IsDestroy"].ToString());
                entity.IsLate = PublicFuction.CNullToInt(row["IsLate"].ToString());

                dataList.Add(entity);
            }

            return dataList;
        }

        /// <summary>
        /// 票据相关记录
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="houseId"></param>
        /// <returns></returns>
        public List<Charge.Entity.BillUsedDailyReportEntity> GetBillRecord(string condition, string houseId, bool notUse)
        {
            List<Charge.Entity.BillUsedDailyReportEntity> dataList = new List<Charge.Entity.BillUsedDailyReportEntity>();
            StringBuilder strSql = new StringBuilder();
            ParameterList param = new ParameterList();
            // notUse lists bills drawn in the house's precinct instead of those linked through
            // business rows, and reports BillFund as 0.
            if (notUse)
            {
                strSql.Append(" DECLARE @PrecinctID VARCHAR(50);");
                // Builds the house path from AncestorID without its first character plus the house
                // ID; for AncestorID "|1|5|" and ID 9 that gives "1|5|9". It then takes the
                // element at index 2 as the precinct. If the house is not found, @PrecinctID stays
                // null and no bill matches.
                strSql.Append(" SELECT @PrecinctID = dbo.Get_StrArrayStrOfIndex(SUBSTRING(AncestorID, 2,LEN(AncestorID) - 1) + CONVERT(VARCHAR(10), ID),'|', 2) ");
                strSql.Append(" FROM CRM_HouseInfo WHERE ID = @HouseID; ");
                param.addParameter("@HouseID", SqlDbType.VarChar, 8000, houseId);

                strSql.Append(" SELECT DISTINCT a.BillType,p2.ParamValueName AS BillTypeName,0 AS BillFund,a.BillNum,a.IsUsed,a.IsDestroy, ");
                // IsReplace is 1 when the bill appears as the source of a number change, and 0
                // otherwise.
                strSql.Append(" CASE WHEN ISNULL(rep.FromBillUsedID,0) = 0 THEN 0 ELSE 1 END AS IsReplace FROM Bill_BillUsed a WITH (NOLOCK) ");
                strSql.Append(" INNER JOIN Bill_BillDraw b WITH (NOLOCK) ON a.DrawID=b.ID ");
                strSql.Append(" LEFT JOIN System_ParamValue p2 WITH ( NOLOCK ) ON p2.ParamValue = a.BillType AND p2.ParamTypeID = 30350005 ");
                strSql.Append(" LEFT JOIN (SELECT FromBillUsedID,ToBillUsedID,UserID,convert(varchar(10),OperateDate,120) OperateDate from Bill_BillUsedChangeDetail ");
                strSql.Append(" GROUP by FromBillUsedID,ToBillUsedID,UserID,OperateDate ) rep ON rep.FromBillUsedID = a.ID ");
                // condition follows the precinct filter here, so it must begin with "and".
                strSql.AppendFormat(" WHERE b.PrecinctID = @PrecinctID {0} ", condition);
                strSql.Append(" GROUP BY a.BillType,p2.ParamValueName,a.BillNum,a.IsUsed,a.IsDestroy,CASE WHEN ISNULL(rep.FromBillUsedID,0) = 0 THEN 0 ELSE 1 END; ");
            }
            else
            {
                if (!string.IsNullOrEmpty(houseId))
                {
                    // Same #House setup as GetBillUsedRecord: the listed houses and all
                    // descendants.
                    strSql.Append(" create table #House(HouseID	bigint); ");
                    strSql.Append(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr(@HouseID,','))  ");
                    param.addParameter("@HouseID", SqlDbType.VarChar, 8000, houseId);
                    strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                    strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                    strSql.Append(" insert #House select ID from cte;       ");
                }
                //收费日期
                StringBuilder sql1 = new StringBuilder();
                sql1.Append(" SELECT DISTINCT a.BillType,p2.ParamValueName AS BillTypeName,SUM(b.BillFund) AS BillFund ,a.BillNum,a.IsUsed,a.IsDestroy, ");
                sql1.Append(" CASE WHEN ISNULL(rep.FromBillUsedID,0) = 0 THEN 0 ELSE 1 END AS IsReplace ");
                sql1.Append(" FROM Bill_BillUsed a WITH ( NOLOCK ) ");
                //票据使用
                sql1.Append(" LEFT JOIN Bill_BillUsedDetail b WITH ( NOLOCK ) ON a.ID = b.BillUsedID ");
                sql1.Append(" LEFT JOIN System_ParamValue p2  WITH ( NOLOCK ) ON p2.ParamValue = a.BillType AND p2.ParamTypeID = 30350005 ");
                sql1.Append(" LEFT JOIN (SELECT FromBillUsedID,ToBillUsedID,UserID,convert(varchar(10),OperateDate,120) OperateDate from Bill_BillUsedChangeDetail ");
                sql1.Append(" GROUP by FromBillUsedID,ToBillUsedID,UserID,OperateDate ) rep ON rep.FromBillUsedID = a.ID ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    // The house join follows the change-detail join and references b, the detail
                    // alias.
                    sql1.Append("   inner JOIN #House cte on cte.HouseID = b.HouseID                                                           ");
                }
                strSql.Append(sql1);

                // In this branch condition is appended straight after the joins with no WHERE of
                // its own, so the caller must supply the WHERE clause, unlike the notUse branch.
                strSql.Append(condition);
                strSql.Append(" GROUP BY a.BillType ,p2.ParamValueName,a.BillNum ,a.IsUsed ,a.IsDestroy,CASE WHEN ISNULL(rep.FromBillUsedID,0) = 0 THEN 0 ELSE 1 END; ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   drop table #House;                                                                                          ");
                }
            }

            DataTable dt = new DataTable();
            ReturnCode returncode = DataSource.Query(strSql.ToString(), param, dt);

            if (returncode.Code < 0)
            {
                throw new Exception(returncode.Summary);
            }

            // Rows map to entities without charge-type fields, and IsReplace is filled in place of
            // IsLate.
            foreach (DataRow row in dt.Rows)
            {
                Charge.Entity.BillUsedDailyReportEntity entity = new Charge.Entity.BillUsedDailyReportEntity();
                entity.BillType = PublicFuction.CNullToInt(row["BillType"].ToString());
                entity.BillTypeName = PublicFuction.CNullToStr(row["BillTypeName"].ToString());
                entity.BillFund = PublicFuction.CNullToDec(row["BillFund"].ToString());
                entity.BillNum = PublicFuction.CNullToStr(row["BillNum"].ToString());
                entity.IsUsed = PublicFuction.CNullToInt(row["IsUsed"].ToString());
                entity.IsDestroy = PublicFuction.CNullToInt(row["IsDestroy"].ToString());
                entity.IsReplace = PublicFuction.CNullToInt(row["IsReplace"].ToString());

                dataList.Add(entity);
            }

            return dataList;
        }
    }
}
