/*
 * Provides the sales module's database helpers: permission checks, house locking, payment and
 * workflow status lookups, precinct lists, and parameterised searches. Each one builds a
 * ParameterList and runs SQL or a stored procedure through DataSource. Many methods bind the
 * current user from Session["UserID"], so they need a live HttpContext. The search methods use
 * StringToHashTable to turn a '§'/'=' condition string into named procedure parameters. The two
 * static name properties cache labels read by GetSystemReserveName and GetSystemSmallReserveName,
 * and JudgeIsCanModifyCustomerInfo uses them to word its messages. Many methods catch every
 * exception and return a default, while the stored-procedure searches and
 * JudgeIsCanModifyCustomerInfo let errors propagate.
 */
using System.Collections;
using System.Linq;

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using COSystemLib;
using COSystemLib.Base;
using NSBudgetManage;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Instance methods hold no state of their own, so one instance can serve several calls. The
    /// only shared state is the two static label caches, which are held once per application
    /// domain, not per user or request.
    /// </summary>
    public class Sale
    {
        /// <summary>
        /// Cache behind SystemReserveName. Empty means "not loaded yet", so the getter's next read
        /// goes to the database.
        /// </summary>
        static string _SystemReserveName = string.Empty;
        /// <summary>
        /// 系统配置为“预定”/“认购”
        /// </summary>
        public static string SystemReserveName
        {
            get
            {
                // Loads lazily. An empty cached value, whether never loaded or set to "" through
                // the setter, triggers a new read of the configuration.
                if (string.IsNullOrEmpty(_SystemReserveName))
                {
                    _SystemReserveName = GetSystemReserveName();
                }
                // Any value outside the two accepted labels, such as one assigned through the
                // setter, is replaced with "预定" and stays cached. Callers therefore only ever see
                // "认购" or "预定".
                if (_SystemReserveName != "认购" && _SystemReserveName != "预定")
                {
                    _SystemReserveName = "预定";
                }
                return _SystemReserveName;
            }
            set
            {
                // Overrides the cache for every later caller in the application domain. Setting ""
                // makes the next get reload from the database.
                _SystemReserveName = value;
            }
        }
        /// <summary>
        /// Cache behind SystemSmallReserveName. As with _SystemReserveName, empty means "not loaded
        /// yet".
        /// </summary>
        static string _SystemSmallReserveName = string.Empty;
        /// <summary>
        /// 系统配置为“小订”/“认筹”
        /// </summary>
        public static string SystemSmallReserveName
        {
            get
            {
                // Same lazy load as SystemReserveName, using GetSystemSmallReserveName. An empty
                // value triggers a database read.
                if (string.IsNullOrEmpty(_SystemSmallReserveName))
                {
                    _SystemSmallReserveName = GetSystemSmallReserveName();
                }
                // Anything other than "认筹" or "小订" is replaced with "小订" and cached, so the
                // property only returns one of those two labels.
                if (_SystemSmallReserveName != "认筹" && _SystemSmallReserveName != "小订")
                {
                    _SystemSmallReserveName = "小订";
                }
                return _SystemSmallReserveName;
            }
            set
            {
                _SystemSmallReserveName = value;
            }
        }

        /// <summary>
        ///  把类似如下字符串string_conditon = LocationURL=财务系统§IsPop=0
        /// 条件之间用传入的第一个参数指定分隔符§
        /// 值与条件间用传入的第二个参数指定分隔符=
        /// 转换成hashtable
        /// need_decode:指示value参数为URL模式下使用Request["tt"]得到的参数则为TRUE,普通程序中传入的参数则为FALSE
        /// </summary>
        /// <param name="condition_string"></param>
        /// <param name="p_1"></param>
        /// <param name="p_2"></param>
        /// <param name="need_decode"></param>
        /// <returns></returns>
        public System.Collections.Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Example with p_1 '§' and p_2 '=': "LocationURL=财务系统§IsPop=0" yields {LocationURL:
            // "财务系统", IsPop: "0"}. A null condition_string throws on the Split call.
            char[] chars1 = { p_1 };
            char[] chars2 = { p_2 };
            string[] p = { };
            Hashtable hash = new Hashtable();
            p = condition_string.Split(chars1);
            for (int i = 0; i < p.Length; i++)
            {
                // Empty segments, such as those from a leading, trailing or doubled separator
                // ("a=1§§b=2"), are skipped rather than parsed.
                if (p[i].Length == 0)
                {
                    continue;
                }
                // Every non-empty segment must contain p_2; otherwise Split returns one element and the [1]
                // index throws. Only the text between the first and second p_2 becomes the value,
                // so any value containing p_2 is cut short.
                string name = p[i].Split(chars2)[0];
                string value = p[i].Split(chars2)[1];
                if (need_decode)
                {
                    // Only the value is URL-decoded, not the name. With need_decode true,
                    // "b=x%20y" gives b = "x y", while a name written as "x%20y" stays as is.
                    value = HttpUtility.UrlDecode(value);
                }
                // A segment with an empty name, such as "=5", is dropped. A repeated name makes
                // Hashtable.Add throw ArgumentException, so "a=1§a=2" fails instead of
                // overwriting.
                if (name.Length < 1)
                {
                    //用户输入那样一种情况  cvdf=dfdfdfdf tt=dfdf
                }
                else
                    hash.Add(name, value);
            }
            return hash;
        }

        /// <summary>
        /// Returns "1" (can view) or "0" as a string, as decided by the stored procedure
        /// System_JudgeUserViewRight for the menu, operating user, business user and session user.
        /// </summary>
        public string JudgeUserViewRight(string MenuID, string OpUserID, string BusinessUserID)
        {
            DataTable ViewDT = new DataTable();
            // Defaults to "1", so an empty result set from the procedure grants viewing. Only an
            // exception turns it into "0".
            string _ViewRight = "1";//1:可查看 0:不可查看
            try
            {
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@MenuID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(MenuID));
                _Paras.addParameter("@OpUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(OpUserID));
                _Paras.addParameter("@BusinessUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(BusinessUserID));
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string ProcName = "System_JudgeUserViewRight";
                DataSource.RunProc(ProcName, _Paras, ViewDT);
                if (ViewDT != null && ViewDT.Rows.Count > 0)
                {
                    // Uses the first column of the first row verbatim, so the procedure decides
                    // the exact text returned.
                    _ViewRight = ViewDT.Rows[0][0].ToString();
                }
            }
            catch (Exception Ex)
            {
                // Any failure, including a missing HttpContext or session, denies viewing.
                _ViewRight = "0";
            }
            return _ViewRight;
        }

        /// <summary>
        /// Grants an operation when at least one UI control property with the given PropertyValue
        /// exists on the page (MenuID plus PageName) and belongs to a control that one of the
        /// session user's roles has with IsRight = 1.
        /// </summary>
        public bool JudgeUserOperateRight(string MenuID, string PageName, string PropertyValue)
        {
            DataTable ViewDT = new DataTable();
            bool isRight = false;//是否有该操作的权限
            try
            {
                string sql = @"select a.* from UI_ControlProperty a with(nolock) 
 inner join UI_Controls b with(nolock) on a.ControlID=b.ControlID 
 inner join UI_Page c with(nolock) on c.PageID=b.PageID 
 inner join ui_ControlRoleRights d with(nolock) on b.ControlID = d.ControlID 
 inner join System_RoleUser e with(nolock) on d.RoleID = e.RoleID 
 where c.MenuID=@MenuID 
 And c.PageName=@PageName  
 And e.UserID= @UserID  And d.IsRight=1 
 and a.PropertyValue = @PropertyValue";
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@MenuID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(MenuID));
                _Paras.addParameter("@PageName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(PageName));
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                _Paras.addParameter("@PropertyValue", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(PropertyValue));

                DataSource.Query(sql, _Paras, ViewDT);
                // Existence check only. The row contents are ignored, and one match from any role
                // is enough.
                if (ViewDT != null && ViewDT.Rows.Count > 0)
                {
                    isRight = true;
                }
            }
            catch (Exception Ex)
            {
                // A query or session failure counts as no right, so callers fail closed.
                isRight = false;
            }
            return isRight;
        }

        /// <summary>
        /// 判断用户是否有审核权限
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ModuleName">模块名称，销控/预定/认购/签约，暂时只支持以下的名称，需要对应数据库字段名称</param>
        /// <returns></returns>
        public bool JudgeUserCheckRight(string HouseID, string ModuleName)
        {
            DataTable ViewDT = new DataTable();
            bool isRight = false;//是否有该操作的权限
            try
            {
                string sql = @"select * from Sales_PrecinctUserCheck with(nolock) 
 where PrecinctID in (select dbo.Get_StrArrayStrOfIndex(AncestorID,'|',3) from CRM_HouseInfo with(nolock) where ID = @HouseID) 
 and UserID =  @UserID  
";
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HouseID));
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                DataSource.Query(sql, _Paras, ViewDT);
                // Only the first returned row is read. When the user has no row for that precinct,
                // the result stays false.
                if (ViewDT != null && ViewDT.Rows.Count > 0)
                {
                    // Each pair of synonym labels shares one column: "小订"/"认筹" use
                    // SmallReserveCheck and "预定"/"认购" use ReserveCheck. This lets callers pass
                    // either configured label from SystemSmallReserveName or SystemReserveName.
                    // Any other name returns false.
                    switch (ModuleName)
                    {
                        case "销控":
                            // The flag must render exactly as "1". A DBNull renders as "" and any
                            // other value counts as no right.
                            if (ViewDT.Rows[0]["SaleControlCheck"].ToString() == "1")
                            {
                                isRight = true;
                            }
                            break;
                        case "小订":
                        case "认筹":
                            if (ViewDT.Rows[0]["SmallReserveCheck"].ToString() == "1")
                            {
                                isRight = true;
                            }
                            break;
                        case "预定":
                        case "认购":
                            if (ViewDT.Rows[0]["ReserveCheck"].ToString() == "1")
                            {
                                isRight = true;
                            }
                            break;
                        case "签约":
                            if (ViewDT.Rows[0]["ContractCheck"].ToString() == "1")
                            {
                                isRight = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception Ex)
            {
                isRight = false;
            }
            return isRight;
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrecinctsList()
        {
            DataTable ViewDT = new DataTable();
            try
            {
                string sql = @"select a.ID,a.ResName 
 from Crm_HouseInfo a with(nolock)  
 where  a.ID in (select HouseID from CRM_OperatorHouse with(nolock) where OperatorCode = @UserID) 
 And a.ResKind = 1  
";
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                DataSource.Query(sql, _Paras, ViewDT);
            }
            catch (Exception Ex)
            {
                // On failure it returns null rather than an empty table, so callers must check for
                // null before binding.
                ViewDT = null;
            }
            return ViewDT;
        }

        /// <summary>
        /// 获取所有项目列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllPrecinctsList()
        {
            DataTable ViewDT = new DataTable();
            try
            {
                string sql = @"select a.ID,a.ResName 
 from Crm_HouseInfo a with(nolock)  
 where 1=1 
 And a.ResKind = 1  
";
                DataSource.Query(sql, null, ViewDT);
            }
            catch (Exception Ex)
            {
                ViewDT = null;
            }
            return ViewDT;
        }

        /// <summary>
        /// Narrows the user's assigned precincts by menu rights. A precinct is dropped when the
        /// user holds a role there that lacks MenuID and holds no role there that has it. Example:
        /// roles A (no right) and B (right) on precinct 7 keep precinct 7, while role A alone
        /// removes it. Precincts with no role rows stay in the list.
        /// </summary>
        public DataTable GetPrecinctsList(string MenuID)
        {
            DataTable ViewDT = new DataTable();
            try
            {
                string sql = @"select a.ID,a.ResName 
 from Crm_HouseInfo a with(nolock)  
 where  a.ID in (select HouseID from CRM_OperatorHouse with(nolock) where OperatorCode = @UserID) 
 And a.ResKind = 1  
and ID not in ( 
     select PrecinctID from Sales_UserPrecinctRole with(nolock) where UserID = @UserID 
     and RoleID not in (SELECT RoleID FROM System_RoleRight with(nolock) where MenuID = @MenuID) 
     and PrecinctID not in ( 
         select PrecinctID from Sales_UserPrecinctRole with(nolock) where UserID = @UserID 
         and RoleID in (SELECT RoleID FROM System_RoleRight with(nolock) where MenuID = @MenuID) 
         ) 
) 
";
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                _Paras.addParameter("@MenuID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(MenuID));
                DataSource.Query(sql, _Paras, ViewDT);
            }
            catch (Exception Ex)
            {
                ViewDT = null;
            }
            return ViewDT;
        }

        /// <summary>
        /// 根据房间ID，判断房间是否被锁定
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string JudgeHouseIsLock(string OldHouseID,string HouseID, string SubjectCode,string IsLock)
        {
            string MsgInfo = "";

            try
            {
                ParameterList _Paras = new ParameterList();
                // CNullToInt converts the IDs for BigInt parameters, while CNullToStr is used for
                // @UserID. The procedure receives whatever these helpers produce for blank input.
                _Paras.addParameter("@OldHouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(OldHouseID));//旧房间
                _Paras.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(HouseID));//新房间
                _Paras.addParameter("@SubjectCode", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(SubjectCode));//业务科目
                _Paras.addParameter("@IsLock", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(IsLock));//是否锁定
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string ProcName = "Sales_JudgeHouseIsLock";
                DataTable BizDT = new DataTable();
                DataSource.RunProc(ProcName,_Paras, BizDT);
                if (BizDT != null && BizDT.Rows.Count > 0)
                {
                    MsgInfo = BizDT.Rows[0][0].ToString();
                }
            }
            catch (Exception ex)
            {
                MsgInfo = "";
            }
            return MsgInfo;
        }

        /// <summary>
        /// 解锁当前房间
        /// </summary>
        public void UnLockHouse(string HouseID)
        {
            try
            {
                // An empty ID becomes "0" so the BigInt parameter always gets a numeric string. A
                // null HouseID throws here, and the empty catch swallows it.
                if (HouseID.Length == 0)
                {
                    HouseID = "0";
                }
                string sql = @"update Sales_HouseLock set IsLock = 0 where 
 HouseID = @HouseID And UserID= @UserID  
";
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                DataSource.Execute(sql, _Paras);
            }
            catch (Exception Ex)
            {
            }
        }

        /// <summary>
        /// 认购|签约审核通过之后，不允许再修改
        /// </summary>
        /// <param name="StyleID">类别ID(认购为 2010710;签约为98)</param>
        /// <param name="BusinessCode">业务编码</param>
        /// <returns></returns>
        public string IsGoBPM(string StyleID, string BusinessCode)
        {
            string _isPass = "0";
            try
            {
                DataTable DT = new DataTable();
                string sql = @"select top 1 Status from WF_Business with(nolock) where StyleID = @StyleID and BusinessCode = @BusinessCode";
                DT = new DataTable();
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@StyleID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(StyleID));
                _Paras.addParameter("@BusinessCode", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(BusinessCode));
                DataSource.Query(sql, _Paras, DT);
                if (DT != null && DT.Rows.Count > 0)
                {
                    _isPass = DT.Rows[0]["Status"].ToString(); 
                }
            }
            catch (Exception Ex)
            {
                _isPass = "0";
            }
            return _isPass;
        }

        /// <summary>
        /// 判断项目功能权限--有权限返回true,，无权限返回false
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public bool JudgePrecinctMenuRight(string HouseID, string MenuID)
        {
            // An empty house means no precinct can be resolved, so the check allows access without
            // touching the database or session.
            if (string.IsNullOrEmpty(HouseID))
            {
                return true;
            }
            bool result = true;
            try
            {
                DataTable DT = new DataTable();
                // Same exclusion rule as GetPrecinctsList(MenuID), applied to one precinct. A
                // returned row means the user has roles there, none of which carries MenuID, so
                // access is refused. Here the house's own ID and a trailing '|' are appended to
                // AncestorID before the path lookup, unlike the lookup in JudgeUserCheckRight.
                string sql = @"select 1 from Sales_UserPrecinctRole with(nolock) where UserID = @UserID 
     and RoleID not in (SELECT RoleID FROM System_RoleRight with(nolock) where MenuID = @MenuID) 
     and PrecinctID not in ( 
         select PrecinctID from Sales_UserPrecinctRole with(nolock) where UserID = @UserID 
         and RoleID in (SELECT RoleID FROM System_RoleRight with(nolock) where MenuID = @MenuID) 
         ) 
     and PrecinctID in (select dbo.Get_StrArrayStrOfIndex(AncestorID+CONVERT(varchar,ID)+'|','|',3) from CRM_HouseInfo where ID =@HouseID) 
";
                DT = new DataTable();
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                _Paras.addParameter("@MenuID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(MenuID));
                // HouseID is passed as the raw string, without the CNullTo conversion used
                // elsewhere. Non-numeric text fails in the query and is caught, giving false.
                _Paras.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                DataSource.Query(sql, _Paras, DT);
                if (DT != null && DT.Rows.Count > 0)
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 判断业务单据是否有收款明细--认购|认筹 PaymentType=3:认购合同 PaymentType=2:认购书 PaymentType=1:入会费收据
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public string JudgeIsPayment(string BusinessID,string PaymentType)
        {
            string _IsPayment = "0";
            //PaymentType=3:认购合同 PaymentType=2:认购书 PaymentType=1:认筹书
            try
            {
                DataTable DT = new DataTable();
                string StrComm="";
                // "3" matches ContractID, "2" ReserveID and "1" SmallReserveID. Any other
                // PaymentType leaves StrComm empty, so no query runs and the result is "0".
                switch (PaymentType)
                {
                    case "3":
                        StrComm = "select 1 from Sales_Charge_ChargePayment with(nolock) where ContractID = @BusinessID and IsCanceled = 0  and ChargeType not in ('11','12','13') ";
                        break;
                    case "2":
                        StrComm = "select 1 from Sales_Charge_ChargePayment with(nolock) where ReserveID = @BusinessID and IsCanceled = 0  and ChargeType not in ('11','12','13') ";
                        break;
                    case "1":
                        StrComm = "select 1 from Sales_Charge_ChargePayment with(nolock) where SmallReserveID = @BusinessID and IsCanceled = 0  and ChargeType not in ('11','12','13') ";
                        break;
                }
                if (StrComm != "")
                {
                    DT = new DataTable();
                    ParameterList _Paras = new ParameterList();
                    _Paras.addParameter("@BusinessID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(BusinessID));
                    DataSource.Query(StrComm, _Paras, DT);
                    if (DT != null && DT.Rows.Count > 0)
                    {
                        _IsPayment = "1";
                    }
                }
            }
            catch (Exception Ex)
            {
                _IsPayment = "0";
            }
            return _IsPayment;
        }

        /// <summary>
        /// 判断业务单据是否有非首次收款明细--认购 
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public string JudgeIsPaymentButFirst(string BusinessID)
        {
            string _IsPayment = "0";
            try
            {
                DataTable DT = new DataTable();
                string StrComm = "";
                // The batch first stores one detail ID matching the first-charge rule (type 6 or
                // 3, or type 5 with Periods = 1). If several rows match, the variable keeps the
                // value assigned last. If none match, it stays NULL, and under default ANSI_NULLS
                // the <> test filters out every payment, giving "0".
                StrComm = @"declare @FirstShouldChargeDetailID bigint 
select @FirstShouldChargeDetailID = ID from Sales_Charge_ShouldChargeDetail  with(nolock) 
where ContractID = @BusinessID and (ChargeType = '6' or ChargeType = '3' or (ChargeType = '5' and Periods = 1)) 
 
select 1 from Sales_Charge_ChargePayment with(nolock) where ContractID = @BusinessID and ShouldChargeDetailID <> @FirstShouldChargeDetailID and IsCanceled = 0 and ChargeType not in ('11','12','13') 
";
                
                if (StrComm != "")
                {
                    DT = new DataTable();
                    ParameterList _Paras = new ParameterList();
                    _Paras.addParameter("@BusinessID", SqlDbType.BigInt, 0, PublicFuction.CNullToStr(BusinessID));
                    DataSource.Query(StrComm, _Paras, DT);
                    if (DT != null && DT.Rows.Count > 0)
                    {
                        _IsPayment = "1";
                    }
                }
            }
            catch (Exception Ex)
            {
                _IsPayment = "0";
            }
            return _IsPayment;
        }

        /// <summary>
        /// 判断是否允许编辑客户信息：只有没有明细，并且也没有签约信息的才允许编辑
        /// </summary>
        /// <param name="BusinessID">2签约ID 3认购ID</param>
        /// <param name="BusinessType">3签约 2认购</param>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public string JudgeIsCanModifyCustomerInfo(string BusinessID, string BusinessType,string CustomerID)
        {
            string IsCanModifyResult = "";
            ParameterList _Paras = new ParameterList();
            // No try here: non-numeric BusinessID, BusinessType or CustomerID makes Convert throw
            // FormatException to the caller. A null string converts to 0.
            _Paras.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, Convert.ToInt64(BusinessID));
            _Paras.addParameter("@BusinessType", System.Data.SqlDbType.TinyInt, 0, Convert.ToInt16(BusinessType));
            _Paras.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, Convert.ToInt64(CustomerID));
            _Paras.addParameter("@UserID", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
            ReturnCode _Ret = DataSource.RunProc("Sales_JudgeIsCanModifyCustomerInfo", _Paras);
            // Only codes -1 to -4 have messages. Other negative codes, like zero and positive
            // ones, return "", which callers read as allowed.
            if (_Ret.Code < 0)
            {
                if (_Ret.Code == -1)
                {
                    IsCanModifyResult = "存在签约信息不能修改";
                }
                else if (_Ret.Code == -2)
                {
                    // The wording follows configuration. For example, with SystemReserveName "认购"
                    // the message reads "存在认购信息不能修改".
                    IsCanModifyResult = "存在" + SystemReserveName + "信息不能修改";
                }
                else if (_Ret.Code == -3)
                {
                    IsCanModifyResult = "存在" + SystemSmallReserveName + "信息不能修改";
                }
                else if (_Ret.Code == -4)
                {
                    IsCanModifyResult = "存在收款/退款记录不能修改";
                }
            }
            return IsCanModifyResult;
        }

        /// <summary>
        /// 获取系统中认购/预定的选项
        /// </summary>
        /// <returns></returns>
        public static string GetSystemReserveName()
        {
            string SystemReserveName = "预定";//默认是预定
            try
            {
                DataTable DT = new DataTable();
                string sql = @"select isnull(ParamValue,'') as SystemReserveName from System_ParamValue with(nolock) Where ParamTypeID='25051519' And ParamValueID=1";
                DT = new DataTable();
                DataSource.Query(sql, null, DT);
                if (DT != null && DT.Rows.Count > 0)
                {
                    SystemReserveName = DT.Rows[0]["SystemReserveName"].ToString();
                }
            }
            catch (Exception ex)
            {
                SystemReserveName = "预定";
            }

            // Normalises every outcome: a missing row, an empty value (isnull yields ''), an
            // exception or any unexpected text all become "预定". Only the exact text "认购" survives.
            if (SystemReserveName != "认购")
            {
                SystemReserveName = "预定";
            }
            return SystemReserveName;
        }

        /// <summary>
        /// 获取系统中小订/认筹的选项
        /// </summary>
        /// <returns></returns>
        public static string GetSystemSmallReserveName()
        {
            string SystemReserveName = "小订";//默认是小订
            try
            {
                DataTable DT = new DataTable();
                string sql = @"select isnull(ParamValue,'') as SystemSmallReserveName from System_ParamValue with(nolock) Where ParamTypeID='2505' And ParamValueID='4' ";
                DT = new DataTable();
                DataSource.Query(sql, null, DT);
                if (DT != null && DT.Rows.Count > 0)
                {
                    SystemReserveName = DT.Rows[0]["SystemSmallReserveName"].ToString();
                }
            }
            catch (Exception ex)
            {
                SystemReserveName = "小订";
            }

            // Only the exact text "认筹" is kept. Every other result, including empty and failure,
            // becomes "小订".
            if (SystemReserveName != "认筹")
            {
                SystemReserveName = "小订";
            }
            return SystemReserveName;
        }

        /// <summary>
        /// Runs Sales_RoomPattern_Search for one precinct into a DataSet, so the procedure may
        /// return several result tables. The ReturnCode is ignored and exceptions reach the caller.
        /// </summary>
        public DataSet PrecinctRoomPatternSearch(long PrecinctID)
        {
            ParameterList _Paras = new ParameterList();
            _Paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);//项目ID

            DataSet BizDS = new DataSet();
            ReturnCode _Ret = DataSource.RunProc("Sales_RoomPattern_Search", _Paras, BizDS);
            return BizDS;
        }

        /// <summary>
        /// Parses a URL-encoded "name=value§name=value" condition string into procedure parameters.
        /// Keys missing from the string are read as null and passed through the CNullTo converters.
        /// </summary>
        public DataTable PrecinctStockSearch(string Condition)
        {
            Hashtable PHashtable = new Hashtable();
            PHashtable = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID supplied in the condition string, so results
            // are always scoped to the logged-in user.
            PHashtable["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList _Paras = new ParameterList();
            _Paras.addParameter("@StatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["StatisticsDate"]));//统计日期
            _Paras.addParameter("@GroupAreaIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(PHashtable["GroupAreaIDs"]));//事业部ID
            _Paras.addParameter("@CityIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(PHashtable["CityIDs"]));//城市ID

            _Paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PHashtable["PrecinctID"]));//项目
            _Paras.addParameter("@SearchSource", SqlDbType.Int, 0, PublicFuction.CNullToInt(PHashtable["SearchSource"]));//查询来源

            _Paras.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["BeginDate"]));//开始时间段--查询来源为SearchSource=5
            _Paras.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["EndDate"]));//结束时间段--查询来源为SearchSource=5
            _Paras.addParameter("@SplitMonth", SqlDbType.Int, 0, PublicFuction.CNullToInt(PHashtable["SplitMonth"]));//分割月份--查询来源为SearchSource=5
            // BeginDate, EndDate, SplitMonth and IsButReserve are always sent. The inline notes
            // tie them to SearchSource = 5, and the procedure decides whether to use them.
            _Paras.addParameter("@IsButReserve", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(PHashtable["IsButReserve"]));//是否预定转签约--查询来源为SearchSource=5
           
            _Paras.addParameter("@PrecinctType", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(PHashtable["PrecinctType"]));//项目类型：住宅、非住宅
            _Paras.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(PHashtable["IsToExcel"])); //是否导出Excel
            _Paras.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(PHashtable["UserID"])); //操作员

            DataTable BizDT = new DataTable();
            // The procedure's ReturnCode is not checked. Callers get whatever rows were filled
            // into BizDT, possibly none.
            ReturnCode _Ret = DataSource.RunProc("Sales_PrecinctStock_Search", _Paras, BizDT);
            return BizDT;
        }

        /// <summary>
        /// Same flow as PrecinctStockSearch: parse the condition string, force UserID from the
        /// session, then fill a table from Sales_SalesTask_Search.
        /// </summary>
        public DataTable SalesTaskSearch(string Condition)
        {
            Hashtable PHashtable = new Hashtable();
            PHashtable = StringToHashTable(Condition, '§', '=', true);
            PHashtable["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList _Paras = new ParameterList();
            _Paras.addParameter("@Description", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(PHashtable["Description"]));//任务描述
            _Paras.addParameter("@ProcessName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(PHashtable["ProcessName"]));//当前环节
            _Paras.addParameter("@SerialNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(PHashtable["SerialNum"]));//流水号
            _Paras.addParameter("@State", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(PHashtable["State"]));//状态
            _Paras.addParameter("@BeginCreateAt", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["BeginCreateAt"]));//立项时间(开始)
            _Paras.addParameter("@EndCreateAt", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["EndCreateAt"]));//立项时间(结束)
            _Paras.addParameter("@BeginFinishAt", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["BeginFinishAt"]));//办结时间(开始)
            _Paras.addParameter("@EndFinishAt", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["EndFinishAt"]));//办结时间(结束)

            _Paras.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(PHashtable["IsToExcel"])); //是否导出Excel
            _Paras.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(PHashtable["UserID"])); //操作员

            DataTable BizDT = new DataTable();
            ReturnCode _Ret = DataSource.RunProc("Sales_SalesTask_Search", _Paras, BizDT);
            return BizDT;
        }

        /// <summary>
        /// 总价单申请修改单查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable MinTotalModifyApproveSearch(string Condition)
        {
            Hashtable PHashtable = new Hashtable();
            PHashtable = StringToHashTable(Condition, '§', '=', true);
            PHashtable["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList _Paras = new ParameterList();
            _Paras.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(PHashtable["HouseName"]));//房间名称

            // The condition string uses '∝' between multiple status values. It is converted to
            // commas because '§' and '=' are already taken as separators by StringToHashTable.
            _Paras.addParameter("@ModifyStatus", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(PHashtable["ModifyStatus"]).Replace("∝", ","));//修改状态
            _Paras.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["BeginDate"]));//申请时间(开始)
            _Paras.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(PHashtable["EndDate"]));//申请时间(结束)
            // SearchSource 0 scopes the result by approval rights, as the inline note describes.
            // The procedure interprets the other values.
            _Paras.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(PHashtable["SearchSource"])); //0：按照审核权限，审核人看需要它审核的页面，以外的人看自己申请的
            _Paras.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(PHashtable["UserID"])); //操作员

            DataTable BizDT = new DataTable();
            ReturnCode _Ret = DataSource.RunProc("Sales_MinTotalModifyApprove_Search", _Paras, BizDT);
            return BizDT;
        }

        /// <summary>
        /// 是否存在该年度项目销售员的目标
        /// </summary>
        /// <param name="ConsultantID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="YearValue"></param>
        /// <returns></returns>
        public bool IsExistsConsultantTarget(long ConsultantID, long PrecinctID, int YearValue)
        {
            bool YearTarget = false;
            try
            {
                DataTable DT = new DataTable();
                string sql = @"select 1 from Sales_Target with (nolock) where PrecinctID = @PrecinctID and SaleYear = @YearValue and ConsultantID = @ConsultantID";
                DT = new DataTable();
                ParameterList _Paras = new ParameterList();
                _Paras.addParameter("@ConsultantID", SqlDbType.BigInt, 0, ConsultantID);
                _Paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                _Paras.addParameter("@YearValue", SqlDbType.Int, 0, YearValue);
                DataSource.Query(sql, _Paras, DT);
                if (DT != null && DT.Rows.Count > 0)
                {
                    YearTarget = true;
                }
            }
            catch (Exception Ex)
            {
                YearTarget = false;
            }
            return YearTarget;
        }
    }
}
