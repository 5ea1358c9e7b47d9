/*
 * Runs customer (owner) lookups against the property-management database and returns the rows as
 * DataTables. QueryCustomer turns a '§'-separated list of key=value pairs into a Hashtable and
 * builds one dynamic SQL batch from it: temp tables for department scope and house-name matches,
 * masked or raw contact columns, joins that depend on OrderStr, and AND-ed filters whose values go
 * through a ParameterList. The other methods pass search, paging and user values to stored
 * procedures and read the row total from the first cell of the second result table. Most of them
 * run DecryptPhone on the first table before returning it, and two overloads can send the
 * procedure to a partition database instead of the default connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.XPath;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 客户档案类
    /// </summary>
    public partial class CustomerInfo
    {
        /// <summary>
        /// 查询客户接口类
        /// </summary>
        /// <param name="Condition">查询条件字符串</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="OrderStr">排序方式</param>
        /// <returns>查询结果</returns>
        public DataTable QueryCustomer(string Condition, string UserID, string OrderStr)
        {
            // Any exception inside the block, including the one thrown for a negative ReturnCode,
            // is caught and rethrown as a plain Exception that carries only the message text.
            try
            {
                string tmpCondition = Condition;
                // Condition holds pairs separated by '§', each written key=value. The loop stops
                // one short of the split length, so the final segment is ignored and input is
                // expected to end with '§'. For example, "txtCustomerName=abc§CblStatus=1,2§"
                // splits into three parts, the last one empty, and yields two entries. Each
                // counted segment needs an '='. A value that itself contains '=' keeps only the
                // text before the second '='.
                string[] tmpParam = tmpCondition.Split('§');
                Hashtable hsCondition = new Hashtable();
                for (int i = 0; i < tmpParam.Length - 1; i++)
                {
                    string[] paramItem = tmpParam[i].Split('=');
                    // When a key repeats, the first value is kept and later ones are silently
                    // skipped.
                    if (!hsCondition.Contains(paramItem[0]))
                    {
                        hsCondition.Add(paramItem[0], paramItem[1]);
                    }
                }

                #region 增加管理处权限控制
                // Both strings stay empty unless department scoping applies. SelectDepart is
                // appended at the filter stage only in the same case that fills #TempDepartment.
                string InsertDepart = string.Empty;
                string SelectDepart = string.Empty;
                // User "1" skips department scoping completely. So does a department value of "0"
                // or an empty string, and then every department is visible.
                if (UserID != "1")
                {
                    string depart = getManagerDepart(UserID).Trim();
                    if (!depart.Equals("0") && !depart.Equals(""))
                    {
                        // The comma-separated department list is split into rows by dbo.f_splitstr
                        // and loaded into the temp table. The table is created at the start of
                        // PostStr, before this insert runs in the same batch.
                        InsertDepart = @" insert into #TempDepartment(DepartmentID)
                                    SELECT F1 FROM dbo.f_splitstr('" + depart + "',',')";
                        // A customer passes if its department row's DepartmentID is in the user's
                        // list, or if its own DepartMentID equals -1, whatever departments the
                        // user has.
                        SelectDepart = " and ( b.DepartmentID in (select DepartmentID from #TempDepartment) or a.DepartMentID = -1 ) ";
                    }
                }
                #endregion

                #region 增加业主名称查询

                string HouseMaintain = string.Empty;
                string HouseName = PublicFuction.CNullToStr(hsCondition["txtHouseName"]);
                if (!string.IsNullOrEmpty(HouseName))
                {
                    // #TempHouseID is created by SELECT INTO only when a house name is given. The
                    // join at the house-name branch reads it, so both must stay guarded by the
                    // same HouseName test. @HouseName is bound later with surrounding '%' and
                    // matched against three name columns.
                    HouseMaintain = "Select ID into #TempHouseID From Crm_HouseInfo y with(nolock) Where ResID like @HouseName"
                    + " Or ResName like @HouseName"
                    + " Or HouseName like @HouseName";
                }

                #endregion
                // #TempDepartment is created in every batch, even when nothing is inserted.
                // DISTINCT collapses the duplicate rows that the relation joins can produce for
                // one customer. KindName maps CustomerKind '1' to individual and every other value
                // to enterprise. Gender maps '1' and '0' and gives '' for anything else.
                string PostStr = "Create table #TempDepartment(DepartmentID varchar(1000)) \r\n" + InsertDepart + " \r\n" + HouseMaintain + " \r\n" + "select distinct A.*,\n case a.CustomerKind when '1' then '个人客户' else '企业客户' end KindName, \n case d.Gender when '1' then '男' when '0' then '女' else  '' end Gender, \n";
                // This check uses the logged-in SystemUsers.UserID, not the UserID argument.
                // Whether that user holds a role right on the given menu decides which column set
                // follows.
                string shuju = @"select * from System_RoleRight sr with(nolock) 
                                        inner join System_RoleUser su with(nolock) on sr.RoleID=su.RoleID  
                                        where sr.MenuID='30250000' and su.UserID=" + COSystemLib.Ado.SystemUsers.UserID;
                DataTable dt = new System.Data.DataTable();
                COSystemLib.DataSource.Query(shuju, null, dt);


                // At least one matching role-right row selects the masked expressions. Zero rows
                // selects the raw values.
                if (dt.Rows.Count > 0)
                {
                    // Individuals (CustomerKind '1') take their ID number and phones from the
                    // individual table. Every other kind takes its licence, link phone and fax
                    // from the group table. Empty and NULL values skip masking and are returned
                    // unchanged, except that a NULL part of the joined LinkPhone becomes ''.
                    PostStr += @" Case 
		When A.CustomerKind='1' Then (case when len(D.IDNumber)>0 then dbo.f_convertstr(D.IDNumber,3,3,'********') else D.IDNumber end) 
 Else (case when len(C.Licence)>0 then dbo.f_convertstr(C.Licence,3,3,'********') else C.Licence end) End As IDNumber ,
 case a.CustomerKind when '1' then (case when len(d.MobilePhone)>0 then dbo.f_convertstr(d.MobilePhone,5,2,'****') else d.MobilePhone end) 
		else '' 
 end  As MobilePhone,
 case a.CustomerKind when '1' then ((case when len(d.MobilePhone)>0 then dbo.f_convertstr(d.MobilePhone,5,2,'****')else IsNull(d.MobilePhone,'') end)+' '+(case when len(d.WorkPhone)>0 then dbo.f_convertstr(d.WorkPhone,3,2,'****')else IsNull(d.WorkPhone,'') end)+' '+(case when len(d.HomePhone)>0 then dbo.f_convertstr(d.HomePhone,3,2,'****')else IsNull(d.HomePhone,'') end)) 
		else ((case when len(c.LinkPhone)>0 then dbo.f_convertstr(c.LinkPhone,5,2,'****')else IsNull(c.LinkPhone,'') end)+''+(case when len(C.linkFax)>0 then dbo.f_convertstr(C.linkFax,3,2,'****')else IsNull(C.linkFax,'') end)) 
 end  As LinkPhone,
";
                }
                else
                {
                    // Raw values, with NULL parts turned into '' before joining. Individuals get
                    // three phones joined by single spaces; enterprises get LinkPhone and fax with
                    // no separator. Example: mobile '138', work NULL and home '66' give '138  66',
                    // with two spaces.
                    PostStr += @" Case 
		When A.CustomerKind='1' Then D.IDNumber 
 Else C.Licence End As IDNumber ,
 case a.CustomerKind when '1' then IsNull(d.MobilePhone,'') 
		else '' 
 end  As MobilePhone,
 case a.CustomerKind when '1' then IsNull(d.MobilePhone,'')+' '+IsNull(d.WorkPhone,'')+' '+IsNull(d.HomePhone,'') 
		else IsNull(c.LinkPhone,'')+''+IsNull(C.linkFax,'') 
 end  As LinkPhone,
";
                }


                // Y is whichever Crm_HouseInfo join the OrderStr test picks below. Convert style
                // 120 cut to varchar(10) gives the birthday as yyyy-mm-dd.
                PostStr += @" Y.HouseName ,Y.ResKind,convert(varchar(10), d.Birthday,120) Birthday 
";
                if (!OrderStr.Equals(""))//打印并且排序
                {
                    // These columns refer to aliases w, z, x and y.OrderStr. Those are joined only
                    // in the non-empty OrderStr branch below, so the two OrderStr tests must
                    // change together. Style 112 renders dates as yyyymmdd.
                    PostStr += @",  
 convert(varchar(12),w.MoveInDate, 112)as ResideDate,--入住时间 
 convert(varchar(12),z.MoveInDate, 112)as JoinDate,--入伙时间 
 convert(varchar(12),x.BeginDate, 112)as RentBeginDate, --承租时间 
 y.OrderStr 
";
                }

                // The relation, cus and ind joins bring in related customers and their individual
                // records. These are what the related-name and related-phone filters at the end
                // test against.
                PostStr += @" from Wygl_Tenement_CustomerInfo a with(nolock)  
 left join System_Department b with(nolock)   on a.DepartmentID=b.ID 
 left join Wygl_Tenement_GroupInfo c with(nolock)   on a.ID=c.CustomerID 
 left join Wygl_Tenement_IndividualInfo d with(nolock)   on a.ID=d.CustomerID 
 left join CRM_CustomerRelation relation with(nolock)   on a.CustomerID=relation.CustomerID 
 left join Wygl_Tenement_CustomerInfo cus with(nolock)   on relation.AnotherCustomerID=cus.CustomerID 
 left join Wygl_Tenement_IndividualInfo ind with(nolock)   on cus.ID=ind.CustomerID 
";
                // With no OrderStr, the house comes straight from a.HouseID. Otherwise it is
                // reached through a sales row whose TenementStatus is '1'.
                if (OrderStr.Equals(""))//不按顺序排
                {
                    PostStr += @" Left Join Crm_HouseInfo y with(nolock)   On A.HouseID=Y.ID 
";

                }
                else//按顺序排
                {
                    PostStr += @" left join Wygl_Tenement_Sales s with(nolock)   on a.ID =s.CustomerID and TenementStatus='1'  
	Left Join Crm_HouseInfo y with(nolock)   On s.HouseID=Y.ID 
 left join Wygl_Tenement_ResidentMaster w with(nolock) on y.ID=w.HouseID and a.ID= w.CustomerID and w.IsMoveOut='0' 
 left join Wygl_Tenement_MoveInMaster z with(nolock) on y.ID=z.HouseID and a.ID= z.CustomerID and z.MoveInFlag='0' 
 left join Wygl_Tenement_RentMaster x with(nolock) on y.ID=x.HouseID and a.ID= x.RentCustomerID and x.IsCeased=1  
";
                }

                // When txtHouseID is present it takes priority over txtHouseName. Only one
                // restricting join is added, although #TempHouseID is still created when a name
                // was also given.
                int houseID = PublicFuction.CNullToInt(hsCondition["txtHouseID"]);
                if (!PublicFuction.CNullToStr(hsCondition["txtHouseID"]).Equals(""))
                {
                    // The UNION combines customers linked to any ID from dbo.F_House_GetChildrenID
                    // by a sale or by a rent record, and removes duplicate IDs. The inner join on
                    // dd therefore keeps each customer's rows without multiplying them. houseID is
                    // concatenated as a number.
                    PostStr += @" inner join ( 
                                Select A.ID From Wygl_Tenement_CustomerInfo A with(nolock)
                                Left Join Wygl_Tenement_Sales S with(nolock) On A.ID=S.CustomerID
                                Inner join dbo.F_House_GetChildrenID(" + houseID + @") hh on hh.ID=s.HouseID
                                union
                                Select A.ID From Wygl_Tenement_CustomerInfo A with(nolock)
                                Inner Join Wygl_Tenement_RentMaster R with(nolock) On A.ID=R.RentCustomerID
                                Inner join dbo.F_House_GetChildrenID(" + houseID + @") hh on hh.ID=R.HouseID
                            ) dd on dd.ID=a.ID";
                }
                else if (!string.IsNullOrEmpty(HouseName))
                {
                    // Same shape as the house-ID join, but matched against the IDs collected in
                    // #TempHouseID.
                    PostStr += @" inner join ( 
                            Select A.ID From Wygl_Tenement_CustomerInfo A with(nolock)
                            Left Join Wygl_Tenement_Sales S with(nolock) On A.ID=S.CustomerID
                            inner join #TempHouseID hh on hh.ID=s.HouseID
                            union
                            Select A.ID From Wygl_Tenement_CustomerInfo A with(nolock)
                            Left Join Wygl_Tenement_RentMaster R with(nolock) On A.ID=R.RentCustomerID
                            inner join #TempHouseID hh on hh.ID=R.HouseID
                            ) dd2 on dd2.ID=a.ID";
                }

                // The constant true condition lets every following filter start with " and",
                // whichever of them apply.
                PostStr += @" where 1=1 
";

                // Parameters are collected next to the text they belong to. Each condition block
                // runs at most once, so no parameter name is added twice.
                ParameterList plist = new ParameterList();

                if (!string.IsNullOrEmpty(HouseName))
                {
                    // Wrapping the value in '%' makes LIKE a contains-match. For example, "A1"
                    // becomes "%A1%". Any '%' or '_' the user types also acts as a wildcard.
                    plist.addParameter("@HouseName", SqlDbType.NVarChar, 500, "%" + HouseName + "%");
                }

                #region 组装条件
                // Customer ID is an exact match. The name, login and nickname filters below are
                // contains-matches.
                if (PublicFuction.CNullToStr(hsCondition["txtCustomerID"]) != "")
                {
                    PostStr += " and a.CustomerID=@CustomerID";
                    plist.addParameter("@CustomerID", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(hsCondition["txtCustomerID"]));
                }
                // An empty value or "0" means no department filter. Otherwise the comma list is
                // split on the server and compared with the department row's DepartmentID.
                if (PublicFuction.CNullToStr(hsCondition["hidDepartmentID"]) != "" && PublicFuction.CNullToStr(hsCondition["hidDepartmentID"]) != "0")
                {
                    PostStr += " and b.DepartmentID IN (SELECT F1 FROM dbo.f_splitstr(@DepartmentIDs,','))";
                    plist.addParameter("@DepartmentIDs", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(hsCondition["hidDepartmentID"]));
                }

                if (PublicFuction.CNullToStr(hsCondition["txtCustomerName"]) != "")
                {
                    PostStr += " and a.CustomerName like @CustomerName";
                    plist.addParameter("@CustomerName", SqlDbType.NVarChar, 500, "%" + PublicFuction.CNullToStr(hsCondition["txtCustomerName"]) + "%");
                }
                if (PublicFuction.CNullToStr(hsCondition["txtLogName"]) != "")
                {
                    PostStr += " and a.LogName like @LogName";
                    plist.addParameter("@LogName", SqlDbType.NVarChar, 500, "%" + PublicFuction.CNullToStr(hsCondition["txtLogName"]) + "%");
                }
                if (PublicFuction.CNullToStr(hsCondition["txtNickName"]) != "")
                {
                    PostStr += " and a.NickName like @NickName";
                    plist.addParameter("@NickName", SqlDbType.NVarChar, 500, "%" + PublicFuction.CNullToStr(hsCondition["txtNickName"]) + "%");
                }
                // Kind and status accept comma-separated lists that dbo.f_splitstr expands into IN
                // sets.
                if (PublicFuction.CNullToStr(hsCondition["CblCustomerKind"]) != "")
                {
                    PostStr += " and a.CustomerKind in (SELECT F1 FROM dbo.f_splitstr(@CustomerKind,','))";
                    plist.addParameter("@CustomerKind", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(hsCondition["CblCustomerKind"]));
                }
                if (hsCondition.ContainsKey("CblStatus") && PublicFuction.CNullToStr(hsCondition["CblStatus"]) != "")
                {
                    PostStr += " and a.CustomerStatus in (SELECT F1 FROM dbo.f_splitstr(@CustomerStatus,','))";
                    plist.addParameter("@CustomerStatus", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(hsCondition["CblStatus"]));
                }

                #region 联系方式：电话，传真
                if (PublicFuction.CNullToStr(hsCondition["txtPhone"]) != "")
                {
                    string phone = PublicFuction.CNullToStr(hsCondition["txtPhone"]);

                    // One @Phone value is tested against five phone and fax columns and D.Pas.
                    // IsNull makes a missing column compare as an empty string.
                    PostStr += @" And ( 
 Isnull(D.WorkPhone,'') like @Phone 
 Or Isnull(D.HomePhone,'') like @Phone 
 Or Isnull(D.MobilePhone,'') like @Phone 
 Or Isnull(C.LinkPhone,'' )like @Phone 
 Or Isnull(C.LinkFax,'') like @Phone 
 Or Isnull(D.Pas,'') like @Phone 
 ) 
";
                    plist.addParameter("@Phone", SqlDbType.VarChar, 500, "%" + phone + "%");
                }

                #endregion

                // CustomerType is read as a position flag string: each digit 1 to 6 found anywhere
                // in the selection checks whether that character position is '1'. The checks are
                // OR-ed inside one parenthesis. For example, "2,5" yields And (
                // Substring(a.CustomerType,2,1)='1' OR Substring(a.CustomerType,5,1)='1' ).
                if (PublicFuction.CNullToStr(hsCondition["CblCustomerType"]) != "")
                {
                    string customerType = "";
                    if (!(PublicFuction.CNullToStr(hsCondition["CblCustomerType"]).IndexOf("1") < 0))
                    {
                        customerType += " And ( Substring(a.CustomerType,1,1)='1' ";
                    }
                    if (!(PublicFuction.CNullToStr(hsCondition["CblCustomerType"]).IndexOf("2") < 0))
                    {
                        customerType += customerType.Equals("") ? " And ( " : " OR ";
                        customerType += " Substring(a.CustomerType,2,1)='1' ";
                    }
                    if (!(PublicFuction.CNullToStr(hsCondition["CblCustomerType"]).IndexOf("3") < 0))
                    {
                        customerType += customerType.Equals("") ? " And ( " : " OR ";
                        customerType += " Substring(a.CustomerType,3,1)='1' ";
                    }
                    if (!(PublicFuction.CNullToStr(hsCondition["CblCustomerType"]).IndexOf("4") < 0))
                    {
                        customerType += customerType.Equals("") ? " And ( " : " OR ";
                        customerType += " Substring(a.CustomerType,4,1)='1' ";
                    }
                    if (!(PublicFuction.CNullToStr(hsCondition["CblCustomerType"]).IndexOf("5") < 0))
                    {
                        customerType += customerType.Equals("") ? " And ( " : " OR ";
                        customerType += " Substring(a.CustomerType,5,1)='1' ";
                    }
                    if (!(PublicFuction.CNullToStr(hsCondition["CblCustomerType"]).IndexOf("6") < 0))
                    {
                        customerType += customerType.Equals("") ? " And ( " : " OR ";
                        customerType += " Substring(a.CustomerType,6,1)='1' ";
                    }

                    PostStr += customerType + " ) \n";
                }


                // Card number is a contains-match, like the other text filters.
                if (PublicFuction.CNullToStr(hsCondition["txtCardNumber"]) != "")
                {
                    PostStr = PostStr + " and a.CardNumber like @CardNumber";
                    plist.addParameter("@CardNumber", SqlDbType.VarChar, 500, "%" + PublicFuction.CNullToStr(hsCondition["txtCardNumber"]) + "%");
                }

                #region 加入管理处权限控制
                // The department scope condition is appended only for users other than "1".
                // SelectDepart is non-empty only when #TempDepartment was filled.
                if (UserID != "1")
                {
                    if (!SelectDepart.Equals("0") && !SelectDepart.Equals(""))
                    {
                        PostStr += SelectDepart;
                    }

                }
                #endregion

                //汽车模糊查询
                if (!PublicFuction.CNullToStr(hsCondition["txtCarNumber"]).Equals(""))
                {
                    string carNo = PublicFuction.CNullToStr(hsCondition["txtCarNumber"]);
                    // The IN subquery keeps a customer once if any of its vehicle records matches
                    // the text in any of the four columns, however many records match.
                    PostStr += @" and a.ID IN ( Select CustomerID From Wygl_Tenement_AutoRecord WITH(NOLOCK) 
 Where SiteID like @CarNumber 
 Or AutoID like @CarNumber 
 Or AutoBodyID like @CarNumber 
 Or AutoMotorID like @CarNumber 
 ) 
";
                    plist.addParameter("@CarNumber", SqlDbType.NVarChar, 500, "%" + carNo + "%");
                }


                //增加关联人姓名
                if (PublicFuction.CNullToStr(hsCondition["txtRelationCustomer"]) != "")
                {
                    string fullName = PublicFuction.CNullToStr(hsCondition["txtRelationCustomer"]);
                    // A customer passes when at least one related customer's name matches. Rows
                    // for its non-matching relations are dropped.
                    PostStr += @" and cus.CustomerName like @RelationCustomer 
";
                    plist.addParameter("@RelationCustomer", SqlDbType.NVarChar, 500, "%" + fullName + "%");
                }

                //增加关联人联系方式
                if (PublicFuction.CNullToStr(hsCondition["txtRelationCustomerPhone"]) != "")
                {
                    string fullName = PublicFuction.CNullToStr(hsCondition["txtRelationCustomerPhone"]);
                    // Unlike the main phone filter, these columns are not wrapped in IsNull. A
                    // NULL related phone never matches.
                    PostStr += @" and (ind.WorkPhone like @RelationPhone 
 OR ind.HomePhone like @RelationPhone OR ind.MobilePhone like @RelationPhone 
 OR ind.Pas like @RelationPhone) 
";
                    plist.addParameter("@RelationPhone", SqlDbType.VarChar, 500, "%" + fullName + "%");
                }
                #endregion

                // An empty OrderStr sorts newest ID first, and "print" sorts by the house's
                // OrderStr. Any other non-empty value adds the extra columns but no ORDER BY, so
                // row order is left to SQL Server.
                if (OrderStr.Equals(""))
                {
                    PostStr += @" order by a.ID desc";
                }
                else//打印 按组团栋座房间升序
                {
                    if (OrderStr.Equals("print"))
                    {
                        PostStr += @" order by y.OrderStr asc";
                    }
                }

                DataTable dt1 = new DataTable();
                // The temp-table creation, inserts and select run as one batch, so the temp tables
                // exist for the select that reads them. A negative Code is turned into an
                // exception carrying the ReturnCode message.
                ReturnCode rt = DataSource.Query(PostStr, plist, dt1);
                if (rt.Code < 0)
                {
                    throw new Exception(rt.Message);
                }
                return dt1;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Keys that are missing or empty are not sent at all. Phone and search text are each
        /// passed twice, once raw and once as their PublicFuction.Encrypt form. Total stays 0
        /// unless the second result table is present.
        /// </summary>
        public DataTable CallCenterQuery(Hashtable ht, out int Total)
        {
            Total = 0;

            DataSet ds = new DataSet();
            ParameterList plist = new ParameterList();

            if (ht["Phone"] != null && !string.IsNullOrEmpty(ht["Phone"].ToString()))
            {
                plist.addParameter("@Phone", SqlDbType.VarChar, 50, ht["Phone"].ToString());
                plist.addParameter("@EnPhone", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.Encrypt(ht["Phone"].ToString()));
            }

            if (ht["txtPhone"] != null && !string.IsNullOrEmpty(ht["txtPhone"].ToString()))
            {
                // The search text is unescaped before it is bound, so the procedure gets the plain
                // text rather than the escaped form.
                string txtPhone = PublicFunction.unescape(ht["txtPhone"].ToString());
                plist.addParameter("@Search", SqlDbType.VarChar, 500, txtPhone);
                plist.addParameter("@EnSearch", SqlDbType.VarChar, 500, COSystemLib.Base.PublicFuction.Encrypt(txtPhone));
            }

            if (ht["CustomerID"] != null && !string.IsNullOrEmpty(ht["CustomerID"].ToString()))
            {
                plist.addParameter("@CustomerID", SqlDbType.BigInt, 0, ht["CustomerID"].ToString());
            }

            // Paging values and the logged-in user are sent in every case. Missing paging keys go
            // through CNullToInt.
            plist.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["PageSize"]));
            plist.addParameter("@CurrentPage", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CurrentPage"]));
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            COSystemLib.DataSource.RunProc("Tenement_Customer_Find_ForCallCenter", plist, ds);

            plist.clareParameters();

            // The total is read from the first cell of the first row of the second result table.
            // The first table is returned without DecryptPhone, unlike the precinct queries.
            if (ds.Tables[1] != null)
            {
                Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }


            return ds.Tables[0];

        }

        /// <summary>
        /// Convenience overload that drops the total.
        /// </summary>
        public DataTable CallCenterQuery(Hashtable ht)
        {
            int total = 0;
            return this.CallCenterQuery(ht, out total);
        }
        /// <summary>
        /// Delegates to the QueryCustomer overload that outputs a total, discards that total, and
        /// rethrows errors with only their message.
        /// </summary>
        public DataTable QueryCustomer(string Condition)
        {
            try
            {
                int total = 0;
                return QueryCustomer(Condition, out total);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// A null Keyword is sent as an empty string. UserID is read from the web session, so a
        /// session UserID must be set. Phones in the returned page are decrypted by DecryptPhone
        /// before the table is returned.
        /// </summary>
        public DataTable QueryHouseOwnerInPrecinct(string Keyword, long HouseID, long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            Total = 0;

            DataSet ds = new DataSet();
            ParameterList plist = new ParameterList();

            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            plist.addParameter("@Search", SqlDbType.VarChar, 500, Keyword == null ? "" : Keyword);
            plist.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            plist.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

            COSystemLib.DataSource.RunProc("Tenement_Customer_Query", plist, ds);

            plist.clareParameters();

            if (ds.Tables[1] != null)
            {
                Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            DecryptPhone(ds.Tables[0]);
            return ds.Tables[0];

        }

        /// <summary>
        /// 根据小区分区ID,查询该分区内业主信息
        /// </summary>
        /// <param name="UsingDBAccess">是否启用分区数据库链路</param>
        /// <param name="DBID">分区数据库编号</param>
        public DataTable QueryHouseOwnerInPrecinct(string Keyword, long HouseID, long PrecinctID, int PageSize, int CurrentPage, int UsingDBAccess, string DBID, out int Total)
        {
            // Same parameters as the overload above, but the procedure can run on a partition
            // database.
            Total = 0;

            DataSet ds = new DataSet();
            ParameterList plist = new ParameterList();

            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            plist.addParameter("@Search", SqlDbType.VarChar, 500, Keyword == null ? "" : Keyword);
            plist.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            plist.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

            ReturnCode rt = new ReturnCode();
            // The default connection is used when routing is turned off or DBID converts to 0.
            // Only a positive DBID looks up a partition connection string, and a lookup that
            // returns empty throws.
            if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)//不启用分区数据库链接
            {
                rt = COSystemLib.DataSource.RunProc("Tenement_Customer_Query", plist, ds);
            }
            else//启用分区数据库链接
            {
                string connStr = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)//非总部服务器数据库
                {
                    connStr = SubConnStringRouteByDBID(DBID);
                    if (connStr == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }

                // The routed connection string is stored encrypted and is decrypted here before
                // the SqlConnection is built. The procedure then runs on that connection.
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(connStr));

                rt = COSystemLib.DataSource.RunProc(conn, "Tenement_Customer_Query", plist, ds);
            }

            plist.clareParameters();

            if (ds.Tables[1] != null)
            {
                Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            DecryptPhone(ds.Tables[0]);

            return ds.Tables[0];

        }
        /// <summary>
        /// 根据客户ID查询客户信息
        /// </summary>
        public DataTable GetByCustomerID(long customerID)
        {
            // Phones are decrypted only when the procedure's ReturnCode is non-negative. On
            // failure the table is returned as filled, which may mean empty.
            ParameterList wheres = new ParameterList();

            wheres.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 8, customerID);

            DataTable dtResult = new DataTable();

            ReturnCode returnCode = COSystemLib.DataSource.RunProc("Wygl_Tenement_CustomerInfo_PDAGetByCustomerID", wheres, dtResult);

            if (returnCode.Code >= 0)
            {
                DecryptPhone(dtResult);
            }
            return dtResult;
        }

        /// <summary>
        /// 查询业主历史查看列表
        /// </summary>
        public DataSet QueryHistoryView(long precinctID, long userID, int PageSize, int CurrentPage)
        {
            // Paging values are sent as BigInt here. The whole DataSet is returned, so callers
            // read rows from Tables[0] and the total from Tables[1].
            ParameterList wheres = new ParameterList();

            wheres.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            wheres.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            wheres.addParameter("@PageSize", SqlDbType.BigInt, 8, PageSize);
            wheres.addParameter("@CurrentPage", SqlDbType.BigInt, 8, CurrentPage);

            DataSet dsResult = new DataSet();

            ReturnCode returnCode = COSystemLib.DataSource.RunProc("Tenement_Customer_QueryHistoryView", wheres, dsResult);

            // Decryption runs only on success with exactly two result tables.
            if (returnCode.Code >= 0 && dsResult.Tables.Count == 2)
            {
                DecryptPhone(dsResult.Tables[0]);
            }

            return dsResult;
        }

        /// <summary>
        /// 根据小区分区ID,查询该分区内欠费业主信息
        /// </summary>
        public DataTable QueryUnPaidChargeHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            // The total is read and phones are decrypted only when the procedure succeeds and
            // returns exactly two tables. Tables[0] is returned in either case.
            Total = 0;

            DataSet ds = new DataSet();
            ParameterList plist = new ParameterList();

            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            plist.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            plist.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

            ReturnCode rt = COSystemLib.DataSource.RunProc("Tenement_Customer_QueryUnPaidCharge", plist, ds);

            plist.clareParameters();

            if (rt.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);

                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }

            return ds.Tables[0];
        }

        /// <summary>
        /// 根据小区分区ID,查询该分区内欠费业主信息
        /// </summary>
        public DataTable QueryUnPaidChargeHouseOwner(string Keyword, long PrecinctID, long HouseID, int PageSize, int CurrentPage, out int Total)
        {
            // Unlike the shorter overload, a missing session UserID is sent as "0" instead of
            // being dereferenced. Keyword and HouseID pass through CNullToStr and CNullToInt64.
            Total = 0;

            DataSet ds = new DataSet();
            ParameterList plist = new ParameterList();

            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
            plist.addParameter("@Search", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(Keyword));
            plist.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            plist.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "0");

            ReturnCode rt = COSystemLib.DataSource.RunProc("Tenement_Customer_QueryUnPaidCharge", plist, ds);

            plist.clareParameters();

            if (rt.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);

                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }

            return ds.Tables[0];
        }

        /// <summary>
        /// 根据小区分区ID,查询该分区内欠费业主信息
        /// </summary>
        /// <param name="UsingDBAccess">是否启用分区数据库链路</param>
        /// <param name="DBID">分区数据库编号</param>
        public DataTable QueryUnPaidChargeHouseOwner(string Keyword, long PrecinctID, long HouseID, int PageSize, int CurrentPage, int UsingDBAccess, string DBID, out int Total)
        {
            // Uses the same default-or-partition routing as the precinct owner query, then applies
            // the same two-table check before decrypting and reading the total.
            Total = 0;

            DataSet ds = new DataSet();
            ParameterList plist = new ParameterList();

            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
            plist.addParameter("@Search", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(Keyword));
            plist.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            plist.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

            ReturnCode rt = new ReturnCode();
            if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)//不启用分区数据库链接
            {
                rt = COSystemLib.DataSource.RunProc("Tenement_Customer_QueryUnPaidCharge", plist, ds);
            }
            else//启用分区数据库链接
            {
                string connStr = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)//非总部服务器数据库
                {
                    connStr = SubConnStringRouteByDBID(DBID);
                    if (connStr == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }

                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(connStr));

                rt = COSystemLib.DataSource.RunProc(conn, "Tenement_Customer_QueryUnPaidCharge", plist, ds);
            }

            plist.clareParameters();

            if (rt.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);

                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }

            return ds.Tables[0];
        }

        /// <summary>
        /// 保修定位查询客户
        /// </summary>
        public DataTable QueryComplaintedHouseOwner(long PrecinctID, int PageSize, int CurrentPage, out int Total)
        {
            // Runs Tenement_Customer_QueryHasServices with a fixed StyleCatalog of "8". Results
            // are handled like the unpaid-charge query: decrypt and read the total only when two
            // tables come back.
            Total = 0;

            DataSet ds = new DataSet();
            ParameterList plist = new ParameterList();

            plist.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            plist.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            plist.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            plist.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
            plist.addParameter("@StyleCatalog", SqlDbType.VarChar, 10, "8");

            ReturnCode rt = COSystemLib.DataSource.RunProc("Tenement_Customer_QueryHasServices", plist, ds);

            plist.clareParameters();

            if (rt.Code >= 0 && ds.Tables.Count == 2)
            {
                DecryptPhone(ds.Tables[0]);

                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }

            return ds.Tables[0];
        }
    }
}
