/*
 * Stores and reads customer family records for the tenement module. Each method builds a T-SQL
 * batch as text, runs it through DataSource.Query or DataSource.Execute, and returns a DataTable,
 * a string or a ReturnCode. The write methods update several tables in one batch:
 * Wygl_Tenement_CustomerFamily, the CustomerFamilyID and IsHouseHold columns of
 * Wygl_Tenement_CustomerInfo, homephone in Wygl_Tenement_IndividualInfo, and rows of
 * CRM_CustomerRelation. Hashtable values, ids and query fragments are spliced into the SQL text,
 * while the home phone and customer codes are passed as ParameterList parameters. Most writes read
 * the user from Session["UserID"], so they need a current HTTP session.
 */
using System.Data;
using COSystemLib.Base;
using System.Text;
using COSystemLib;
using System.Collections;
using System;
using Ado = COSystemLib.Ado;

namespace WyglClass.Tenement
{
    public class CustomerFamily 
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht">Hashtable传参</param>
        /// <returns>操作结果</returns>
        public ReturnCode Insert(Hashtable ht,out long id,string homephone)
        {
            // One pass over the Hashtable fills both builders, so column i in a always lines up
            // with value i in b, whatever order the Hashtable yields. Every value must be non-null
            // because ToString is called on each one.
            IDictionaryEnumerator idic = ht.GetEnumerator();
            StringBuilder insertString = new StringBuilder();
            StringBuilder a = new StringBuilder();
            StringBuilder b = new StringBuilder();
            while (idic.MoveNext())
            {
                // The key goes through PublicFuction.CStrToSqlStr, loses its spaces and is wrapped
                // in brackets. The trailing comma is cut off when the statement is assembled.
                a.Append("[" + PublicFuction.CStrToSqlStr(idic.Key.ToString()).Replace(" ", "") + "],");
                // Only an exactly empty string becomes SQL Null here. Unlike Update, the value is
                // not trimmed first, so a value of spaces is stored as a quoted string.
                if (!idic.Value.ToString().Equals(""))
                {
                    b.Append("'" + PublicFuction.CStrToSqlStr(idic.Value.ToString()) + "',");
                }
                else
                {
                    b.Append("Null,");
                }
            }
           
            // With an empty Hashtable nothing is appended, and the empty text is still passed to
            // DataSource.Query. id then falls back to 0 when the table has no rows.
            if (a.Length > 0)
            {
                insertString.AppendLine("declare @id bigint,@customerID bigint,@customerCode varchar(50)");
                insertString.AppendLine("Insert into Wygl_Tenement_CustomerFamily ");
                insertString.AppendLine("(");
                insertString.AppendLine(a.ToString().Substring(0, a.ToString().Length - 1));
                insertString.AppendLine(")");
                insertString.AppendLine("values");
                insertString.AppendLine("(");
                insertString.AppendLine(b.ToString().Substring(0, b.ToString().Length - 1));
                insertString.AppendLine(")");
                // SCOPE_IDENTITY returns the identity produced by the insert in this batch, so @id
                // is the new family row.
                insertString.AppendLine("select @id=SCOPE_IDENTITY()");
                // Joins the new family row's customerID to CustomerInfo.ID to find the household
                // head. Its internal ID goes into @customerID and its code into @customerCode.
                insertString.AppendLine("select @customerID=b.id,@customerCode = b.CustomerID from Wygl_Tenement_CustomerFamily a with(nolock) join Wygl_Tenement_CustomerInfo b with(nolock) on a.customerID=b.ID where a.id=@id");
                // Points the head at the new family and sets IsHouseHold to 1, stamping the
                // session user. If no CustomerInfo row matched, @customerID is NULL and this
                // update and the next change no rows.
                insertString.AppendLine("update Wygl_Tenement_CustomerInfo set CustomerFamilyID=@id,UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",IsHouseHold =1 where id=@customerID");  
                insertString.AppendLine("update Wygl_Tenement_IndividualInfo set homephone =@HomePhone where customerID=@customerID" );
                insertString.AppendLine("");
                // The closing select returns the new id as the batch's result set, which is read
                // into the out parameter below.
                insertString.AppendLine("select @id");
            }

            ParameterList param = new ParameterList();
            // A null homephone is sent as an empty string, so the head's stored home phone is
            // overwritten with empty text rather than left as it was.
            param.addParameter("@HomePhone", System.Data.SqlDbType.NVarChar, 0, homephone ?? string.Empty);

            DataTable dt = new DataTable();
            ReturnCode result= DataSource.Query(insertString.ToString(), param,dt);
            // Reads the first cell through CNullToInt64, or 0 for an empty table. id is assigned
            // whatever ReturnCode says, which satisfies the out parameter on every path.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return result;
        }


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht">Hashtable传参</param>
        /// <param name="id">内部编码</param>
        /// <returns>操作结果</returns>
        public ReturnCode Update(Hashtable ht, long id, string homephone)
        {
            StringBuilder updateString = new StringBuilder();
            IDictionaryEnumerator myen = ht.GetEnumerator();
            updateString.AppendLine("Update Wygl_Tenement_CustomerFamily Set");
            // count marks whether a pair has been written. The first pass only raises it to 2, and
            // every later pass adds a comma first. For example {Remark:"x", Sex:"1"} gives
            // "[Remark]='x',[Sex]='1'", in Hashtable order.
            int count = 1;
            while (myen.MoveNext())
            {
                if (count > 1)
                {
                    updateString.Append(",");
                }
                else
                {
                    count += 1;
                }
                
                // Doubling "]" keeps the key inside its brackets. Unlike Insert, this method does
                // not call CStrToSqlStr.
                updateString.Append("[" + myen.Key.ToString().Replace("]", "]]") + "]=");
                // Whitespace-only values count as empty and become Null. Other values keep their
                // spaces and have single quotes doubled.
                if (!myen.Value.ToString().Trim().Equals(""))
                {
                    updateString.Append("'" + myen.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    updateString.Append("Null");
                }
            }

            // The length is never zero here because the Update header was appended above. The
            // follow-up statements are therefore added on every call.
            if (updateString.Length > 0)
            {
                // The where clause follows the last pair directly. id is a long, so only digits
                // are inserted.
                updateString.AppendLine(" where ID=" + id);
                updateString.AppendLine("declare @id bigint,@customerID bigint,@customerCode varchar(50)");
                updateString.AppendLine("select @id=" + id);
                updateString.AppendLine("select @customerID=b.id,@customerCode = b.CustomerID from Wygl_Tenement_CustomerFamily a with(nolock) join Wygl_Tenement_CustomerInfo b with(nolock) on a.customerID=b.ID where a.id=@id");
                // Re-points the head at this family. Unlike Insert, IsHouseHold is not touched.
                updateString.AppendLine("update Wygl_Tenement_CustomerInfo set CustomerFamilyID=@id,UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " where id=@customerID");               
                updateString.AppendLine("DECLARE @AnotherCustomerID VARCHAR(100) ");
                // Reads the head's relation rows that belong to no family or to this family. If
                // several match, only one AnotherCustomerID ends up in the variable. If none
                // match, it stays NULL and the next update changes nothing.
                updateString.AppendLine("SELECT @AnotherCustomerID=AnotherCustomerID from CRM_CustomerRelation with(nolock) where CustomerID=@customerCode AND (CustomerFamilyID IS NULL OR CustomerFamilyID=@id)");
                // The related customer joins this family only if it has no family yet, meaning
                // CustomerFamilyID is NULL or 0. A customer already in another family keeps that
                // family.
                updateString.AppendLine("UPDATE Wygl_Tenement_CustomerInfo set CustomerFamilyID=@id ,UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " WHERE CustomerID=@AnotherCustomerID AND ISNULL(CustomerFamilyID,0)=0");            
                updateString.AppendLine("update Wygl_Tenement_IndividualInfo set homephone =@HomePhone where customerID=@customerID");
            }

            ParameterList param = new ParameterList();
            param.addParameter("@HomePhone", System.Data.SqlDbType.NVarChar, 0, homephone ?? string.Empty);
            
            // Execute returns only the status. The family id is already known, so no result set is
            // read.
            ReturnCode result = DataSource.Execute(updateString.ToString(), param);
            return result;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="ids">主键ID（多个ID逗号隔开）</param>
        /// <returns>操作结果</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode result = new ReturnCode();
            // Only comma-separated parts that parse as long are kept, e.g. "3, x,7" becomes "3,7".
            // That is the only text that reaches the SQL.
            string idList = ToIdList(ids);
            StringBuilder codestring = new StringBuilder();
            // Customers are unlinked with CustomerFamilyID 0, not NULL, before the family rows are
            // deleted. Unlike Delete(long), this batch leaves IsHouseHold and CRM_CustomerRelation
            // unchanged.
            codestring.AppendLine("Update Wygl_Tenement_CustomerInfo set CustomerFamilyID=0,UpdateUserID="+System.Web.HttpContext.Current.Session["UserID"].ToString()+" where CustomerFamilyID in (" + idList + ")");               
            codestring.AppendLine("Delete from Wygl_Tenement_CustomerFamily where id in(" + idList + ")");          

            result = DataSource.Execute(codestring.ToString(), null);
            return result;
        }

        /// <summary>
        /// Splits on commas, trims each part, keeps the parts that parse as long and rejoins them
        /// without spaces. A null input gives an empty string, duplicates are kept, and "12,
        /// ,abc,-4" yields "12,-4".
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder list = new StringBuilder();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    // The comma is only written between numbers, so the result never needs
                    // trimming.
                    if (list.Length > 0)
                    {
                        list.Append(",");
                    }
                    list.Append(value);
                }
            }
            return list.ToString();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键ID</param>
        /// <returns>操作结果</returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode result = new ReturnCode();
            StringBuilder codestring = new StringBuilder();
            codestring.AppendLine("declare @customerCode varchar(50)");
            // The head's customer code is captured first. The relation delete at the end needs it,
            // and this join through the family row would find nothing once that row is deleted.
            codestring.AppendLine("select @customerCode=a.customerID from Wygl_Tenement_CustomerInfo a with(nolock) join Wygl_Tenement_CustomerFamily b with(nolock) on a.ID=b.customerID where b.id=" + id);
            // Every member pointing at this family is reset to family 0 and loses the
            // household-head flag.
            codestring.AppendLine("Update Wygl_Tenement_CustomerInfo set CustomerFamilyID=0,IsHouseHold=0,UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " where CustomerFamilyID = " + id);               
            codestring.AppendLine("Delete from Wygl_Tenement_CustomerFamily where id =" + id);           
            // Removes the head's relations in both directions, but only those with no family or
            // with this family. Relations tied to other families stay.
            codestring.AppendLine("delete from CRM_CustomerRelation where (CustomerID=@customerCode or AnotherCustomerID=@customerCode) and (CustomerFamilyID IS NULL OR CustomerFamilyID="+id+")");
            result = DataSource.Execute(codestring.ToString(), null);
            return result;
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="currentPage">当前页面</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="totalCount">总数据量</param>
        public System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no orderby, rows are sorted newest first. orderby and condition are raw SQL
            // over alias a, and condition follows "where 1=1", so it must begin with AND, e.g. "
            // and a.CustomerID=5".
            orderby = String.IsNullOrEmpty(orderby) == true ? "A.ID desc" : orderby;
            System.Data.DataSet ds = new DataSet();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendLine("select * from ");
            sbQuery.AppendLine("(");
            // row_number numbers the filtered rows from 1 in the requested order, and the outer
            // query pages on that number.
            sbQuery.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbQuery.AppendLine("         a.*");
            sbQuery.AppendLine("     from Wygl_Tenement_CustomerFamily a with(nolock)");
            sbQuery.AppendLine("     where 1=1 " + condition);
            sbQuery.AppendLine(") mail");           

            // currentPage is zero-based. With pageSize 20, page 0 returns rows 1 to 20 and page 2
            // returns rows 41 to 60.
            sbQuery.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sbQuery.AppendLine("");
            // The second result set counts every row matching condition, ignoring paging, so ds
            // holds two tables.
            sbQuery.AppendLine("select COUNT(*) from Wygl_Tenement_CustomerFamily a with(nolock) where 1=1 "+condition);
            DataSource.Query(sbQuery.ToString(), ds);

            // Tables[1] holds the total count and Tables[0] holds the page rows.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// Returns every column of the family row with this Id, or an empty table when there is
        /// none.
        /// </summary>
        public System.Data.DataTable Get(long id)
        {
            System.Data.DataTable dt = new DataTable();
            DataSource.Query("select * from Wygl_Tenement_CustomerFamily a with(nolock) where Id=" + id, null,dt);
            return dt;
        }

        /// <summary>
        /// 获取家人信息
        /// </summary>
        /// <param name="customerID">客户ID</param>
        /// <returns>家人信息</returns>
        public System.Data.DataTable GetFamilyMember(long customerID)
        {
            StringBuilder constring = new StringBuilder();
            constring.AppendLine("declare @CustomerID bigint,@CustomerCode varchar(50),@CustomerFamilyID BIGINT");
            // Loads the customer's internal ID, customer code and current family ID. All three
            // parts of the UNION filter on these variables.
            constring.AppendLine("select @CustomerID=ID,@CustomerCode=CustomerID,@CustomerFamilyID=CustomerFamilyID from Wygl_Tenement_CustomerInfo with(nolock) where ID= " + customerID);
            // The constant id tags each part. 1 is the customer, 2 is relations in the customer's
            // family or with no family, and 3 is relations with another family or none. A relation
            // with no CustomerFamilyID meets both the 2 and the 3 condition, and because the tags
            // differ, UNION does not merge those two rows.
            constring.AppendLine("select  distinct 2 as id,b.CustomerName,a.CustomerID,a.AnotherCustomerID,a.BetweenRelation, b.ID as RealID,b.CustomerKind,c.RelationName ,");
            // Joins the mobile, work and home phones with spaces, with missing ones as empty text.
            // For example, mobile A, no work phone and home B give "A  B".
            constring.AppendLine("     IsNull(d.MobilePhone,'')+' '+IsNull(d.WorkPhone,'')+' '+IsNull(d.HomePhone,'') as LinkPhone,");
            // A null or 1900-01-01 birthday shows as empty. Otherwise style 120 cut to 10
            // characters gives yyyy-mm-dd.
            constring.AppendLine("     case when ISNULL(d.Birthday,'1900-01-01')='1900-01-01' then '' else CONVERT(varchar(10), d.Birthday ,120) end as Birthday,d.WorkUnit,d.LivingCity,d.Address,");
            // IsAge60 maps '1' and '0' to the yes and no labels, and any other value to empty.
            constring.AppendLine("     e.DutyID,f.ParamValueName as DutyName, case when d.IsAge60='1' then '是' when d.IsAge60='0' then '否' else '' end IsAge60,case when isnull(a.IsOwner,'0')=0 or (a.IsOwner=1 and a.CustomerFamilyID<>@CustomerFamilyID) then '否' else '是' end as IsOwner"); //家庭确认，如果不是当前家庭的户主则直接显示为否，业务方需求
            constring.AppendLine(" ,a.CustomerFamilyID,d.LinkMan,d.HurryPhone,case when a.IsOwnerSj=0 then '否' else '是' end IsOwnerSj" );
            // HouseLists holds comma-separated house IDs. dbo.f_splitstr's f1 values are matched
            // to CRM_HouseInfo, the names are joined with commas by FOR XML PATH, and STUFF
            // removes the leading comma.
            constring.AppendLine(" ,(stuff((SELECT ',' + CONVERT(VARCHAR(500), b.HouseName) FROM CRM_HouseInfo b with(nolock) WHERE b.ID in(select f1 from dbo.f_splitstr(a.HouseLists,',')) FOR XML PATH ('')),1,1,'')) as HouseLists" );
            constring.AppendLine(",ch.HouseName");
            constring.AppendLine("from CRM_CustomerRelation a with(nolock)");
            constring.AppendLine("	    left join Wygl_Tenement_CustomerInfo b with(nolock) on a.AnotherCustomerID = b.CustomerID");
            constring.AppendLine("     left join CRM_CustomerRelationSet c with(nolock) on a.BetweenRelation = c.ID");
            constring.AppendLine("     left join Wygl_Tenement_IndividualInfo d with(nolock) on b.id = d.customerid ");
            constring.AppendLine("     left join CRM_CustomerInvestigate e with(nolock) on a.AnotherCustomerID= e.CustomerID ");
            // DutyName is looked up in System_ParamValue under a fixed ParamTypeID.
            constring.AppendLine("     left join System_ParamValue f with(nolock) on e.DutyID=f.ParamValueID and f.ParamTypeID='1031' ");
            constring.AppendLine("     left join Crm_HouseInfo ch with(nolock) on ch.ID=a.HouseID ");
            constring.AppendLine("where a.CustomerID = @CustomerCode AND (a.CustomerFamilyID=@CustomerFamilyID OR a.CustomerFamilyID IS NULL)");
            constring.AppendLine("");
            constring.AppendLine("union");
            constring.AppendLine("");
            // The customer's own row has NULL relation columns, a fixed relation label and an
            // empty IsOwner. Its three trailing empty strings stand in for IsOwnerSj, HouseLists
            // and HouseName so the UNION column counts match.
            constring.AppendLine("select  distinct 1 as id,b.CustomerName,null,null,null,b.ID,b.CustomerKind,  '户主本人' RelationName,");
            constring.AppendLine("     IsNull(d.MobilePhone,'')+' '+IsNull(d.WorkPhone,'')+' '+IsNull(d.HomePhone,'') as LinkPhone,");
            constring.AppendLine("     case when ISNULL(d.Birthday,'1900-01-01')='1900-01-01' then '' else CONVERT(varchar(10), d.Birthday ,120) end as Birthday,d.WorkUnit,d.LivingCity,d.Address,e.DutyID,f.ParamValueName as DutyName, case when d.IsAge60='1' then '是' when d.IsAge60='0' then '否' else '' end IsAge60,'' as IsOwner ");
            constring.AppendLine(" ,@CustomerFamilyID as CustomerFamilyID,d.LinkMan,d.HurryPhone,'','',''" );
            constring.AppendLine("from Wygl_Tenement_CustomerInfo b with(nolock)");
            constring.AppendLine("     left join Wygl_Tenement_IndividualInfo d with(nolock) on b.id = d.customerid ");
            constring.AppendLine("     left join CRM_CustomerInvestigate e with(nolock) on b.CustomerID= e.CustomerID ");
            constring.AppendLine("     left join System_ParamValue f with(nolock) on e.DutyID=f.ParamValueID and f.ParamTypeID='1031' ");
            constring.AppendLine("where b.ID=@CustomerID");
            constring.AppendLine("union");
            constring.AppendLine("select  distinct 3 as id,b.CustomerName,a.CustomerID,a.AnotherCustomerID,a.BetweenRelation, b.ID as RealID,b.CustomerKind,c.RelationName ,");
            constring.AppendLine("     IsNull(d.MobilePhone,'')+' '+IsNull(d.WorkPhone,'')+' '+IsNull(d.HomePhone,'') as LinkPhone,");
            constring.AppendLine("     case when ISNULL(d.Birthday,'1900-01-01')='1900-01-01' then '' else CONVERT(varchar(10), d.Birthday ,120) end as Birthday,d.WorkUnit,d.LivingCity,d.Address,");
            constring.AppendLine("     e.DutyID,f.ParamValueName as DutyName, case when d.IsAge60='1' then '是' when d.IsAge60='0' then '否' else '' end IsAge60,case when isnull(a.IsOwner,'0')=0 or (a.IsOwner=1 and a.CustomerFamilyID<>@CustomerFamilyID) then '否' else '是' end as IsOwner"); //家庭确认，如果不是当前家庭的户主则直接显示为否，业务方需求
            constring.AppendLine(" ,a.CustomerFamilyID,d.LinkMan,d.HurryPhone,case when a.IsOwnerSj=0 then '否' else '是' end IsOwnerSj" );
            constring.AppendLine(" ,(stuff((SELECT ',' + CONVERT(VARCHAR(500), b.HouseName) FROM CRM_HouseInfo b with(nolock) WHERE b.ID in(select f1 from dbo.f_splitstr(a.HouseLists,',')) FOR XML PATH ('')),1,1,'')) as HouseLists" );
            constring.AppendLine(",ch.HouseName");
            constring.AppendLine("from CRM_CustomerRelation a with(nolock)");
            constring.AppendLine("	    left join Wygl_Tenement_CustomerInfo b with(nolock) on a.AnotherCustomerID = b.CustomerID");
            constring.AppendLine("     left join CRM_CustomerRelationSet c with(nolock) on a.BetweenRelation = c.ID");
            constring.AppendLine("     left join Wygl_Tenement_IndividualInfo d with(nolock) on b.id = d.customerid ");
            constring.AppendLine("     left join CRM_CustomerInvestigate e with(nolock) on a.AnotherCustomerID= e.CustomerID ");
            constring.AppendLine("     left join System_ParamValue f with(nolock) on e.DutyID=f.ParamValueID and f.ParamTypeID='1031' ");
            constring.AppendLine("     left join Crm_HouseInfo ch with(nolock) on ch.ID=a.HouseID ");
            constring.AppendLine("where a.CustomerID = @CustomerCode AND (a.CustomerFamilyID<>@CustomerFamilyID OR a.CustomerFamilyID IS NULL)");

            System.Data.DataTable dt = new DataTable();
            DataSource.Query(constring.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 根据客户获取家庭信息
        /// </summary>
        /// <param name="customerID">客户ID</param>
        /// <returns>家庭信息</returns>
        public System.Data.DataTable GetFamilyInfo(long customerID)
        {
            StringBuilder constring = new StringBuilder();
            constring.AppendLine(" declare @saleID bigint ");
            // Picks the highest Sales ID for the customer with TenementStatus '1' and IsMainHouse
            // 1. With no such sale @saleID stays NULL and HouseName comes back NULL.
            constring.AppendLine(" select  @saleID=MAX(ID)  from  Wygl_Tenement_Sales m where m.TenementStatus='1' AND m.IsMainHouse=1 and  CustomerID= " + customerID );
            // Returns the family the customer belongs to, through b and the where clause. c is the
            // family head only while the head still points at this family, and HomeAddress and
            // HomePhone come from the head's individual record.
            constring.AppendLine("select a.*,b.customerName,c.customerName as FamilyOwner, (select HouseName from CRM_HouseInfo  with(nolock) where ID=(select HouseID from Wygl_Tenement_Sales with(nolock) where ID=@saleID )) HouseName,e.Address HomeAddress,e.HomePhone  from Wygl_Tenement_CustomerFamily a with(nolock) ");
            constring.AppendLine("     left join Wygl_Tenement_CustomerInfo b with(nolock) on a.Id=b.CustomerFamilyID --本人");
            constring.AppendLine("     left join Wygl_Tenement_CustomerInfo c with(nolock) on a.CustomerID=c.ID and a.Id=c.CustomerFamilyID --家庭的户主");
            constring.AppendLine("     left join Wygl_Tenement_IndividualInfo e with(nolock) on e.CustomerID=c.ID ");
            constring.AppendLine("where b.id=" + customerID);
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(constring.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 解除家庭关系，双方都写入家庭ID为0
        /// </summary>
        /// <returns>操作结果</returns>
        public ReturnCode DeleteRelation(string customerCode, string anotherCustomerCode, long familyID)
        {
            StringBuilder constring = new StringBuilder();
            // Relation IDs in both directions are written to Wygl_Tenement_DeleteLog with
            // BusinessFlag 1 before the deletes. Run afterwards, these selects would find nothing.
            // This log uses Ado.SystemUsers.UserID, while the update below uses the session user.
            constring.AppendLine("INSERT INTO Wygl_Tenement_DeleteLog(BusinessFlag,CustomerRelation,UpdateDate,UpdateUserID)");
            constring.AppendLine("select 1,ID,getdate()," + Ado.SystemUsers.UserID + " from CRM_CustomerRelation with(nolock) where customerID=@CustomerCode and anotherCustomerID=@AnotherCustomerCode and (CustomerFamilyID=" + familyID+ " OR CustomerFamilyID IS NULL)");
            constring.AppendLine("INSERT INTO Wygl_Tenement_DeleteLog(BusinessFlag,CustomerRelation,UpdateDate,UpdateUserID)");
            constring.AppendLine("select 1,ID,getdate()," + Ado.SystemUsers.UserID + " from CRM_CustomerRelation with(nolock) where customerID=@AnotherCustomerCode and anotherCustomerID=@CustomerCode and (CustomerFamilyID=" + familyID + " OR CustomerFamilyID IS NULL)");
            constring.AppendLine("delete from CRM_CustomerRelation where customerID=@CustomerCode and anotherCustomerID=@AnotherCustomerCode and (CustomerFamilyID=" + familyID + " OR CustomerFamilyID IS NULL) ");
            constring.AppendLine("delete from CRM_CustomerRelation where customerID=@AnotherCustomerCode and anotherCustomerID=@CustomerCode and (CustomerFamilyID=" + familyID + " OR CustomerFamilyID IS NULL) ");
            // Only the other customer is unlinked, and only while it still belongs to familyID.
            // The CustomerFamilyID of customerCode is not changed by this batch.
            constring.AppendLine("update Wygl_Tenement_CustomerInfo set CustomerFamilyID=0,UpdateUserID="+System.Web.HttpContext.Current.Session["UserID"].ToString()+" where CustomerID=@AnotherCustomerCode and CustomerFamilyID=" + familyID);

            ParameterList param = new ParameterList();
            // Both codes go in as NVarChar parameters, and a null code is sent as an empty string.
            param.addParameter("@CustomerCode", System.Data.SqlDbType.NVarChar, 0, customerCode ?? string.Empty);
            param.addParameter("@AnotherCustomerCode", System.Data.SqlDbType.NVarChar, 0, anotherCustomerCode ?? string.Empty);

            return  DataSource.Execute(constring.ToString(), param);
        }

        /// <summary>
        /// 根据客户ID获取客户姓名
        /// </summary>
        /// <param name="customerID">客户ID</param>
        /// <returns>客户姓名</returns>
        public string GetCustomerName(long customerID)
        {
            // Looks the customer up by internal ID. No row gives an empty string, and a NULL name
            // is converted by CNullToStr.
            StringBuilder constring = new StringBuilder();
            constring.AppendLine(" select a.customerName from  Wygl_Tenement_CustomerInfo a with(nolock) ");
            constring.AppendLine(" where a.id=" + customerID);
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(constring.ToString(), null, dt);

            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 根据客户ID获取项目的RESID
        /// </summary>
        /// <param name="customerID">客户ID</param>
        /// <returns>项目的RESID</returns>
        public string GetCustomerResName(long customerID)
        {
            StringBuilder constring = new StringBuilder();
            constring.AppendLine(" declare @saleID bigint  ");
            // Uses the same latest main-house sale as GetFamilyInfo. Its house leads to the
            // PrecinctID row, whose ResID is returned, and no matching sale returns an empty
            // string.
            constring.AppendLine("  select  @saleID=MAX(ID)  from  Wygl_Tenement_Sales m where m.TenementStatus='1' AND m.IsMainHouse=1 and  CustomerID= " + customerID);
            constring.AppendLine(" select ResID from CRM_HouseInfo  with(nolock) where ID =( select PrecinctID from CRM_HouseInfo  with(nolock) where ID=(select HouseID from Wygl_Tenement_Sales with(nolock) where ID=@saleID ))  ");
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(constring.ToString(), null, dt);

            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 检查是否存在
        /// </summary>
        /// <param name="customerID">客户ID</param>
        /// <returns>操作结果</returns>
        public string IsExsis(long customerID)
        {
            // Returns as text the id of a family whose customerID equals the given ID, or an empty
            // string when none exists. If several families match, the first row returned is used,
            // with no order given.
            string isExsis = "";
            StringBuilder constring = new StringBuilder();
            constring.AppendLine(" select id from Wygl_Tenement_CustomerFamily with(nolock)");
            constring.AppendLine(" where customerID=" + customerID);
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(constring.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                isExsis =PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return isExsis;
        }
    }
}
