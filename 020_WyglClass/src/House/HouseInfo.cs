/*
 * Reads and updates a property hierarchy kept in CRM_HouseInfo, where each node carries an ID, a
 * ParentID, a ResKind level code and an AncestorID path such as |0|12|34| that lists its
 * ancestors. Most methods build SQL text or stored-procedure parameters, run them through
 * COSystemLib.DataSource and return DataTables, strings or ReturnCodes. Many of them limit results
 * to houses granted to the current user in CRM_OperatorHouse, taking that user from the web
 * session or from SystemUsers. Static helpers turn room-status flag strings into icons, labels and
 * colours. Changes such as StopRoom, UniteRoom and DelHouse call ClearHouseCache, so the NSCache
 * lists filled by LoadMultiParentNodes and LoadChildNodes are rebuilt on the next read.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Base;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Text;

namespace WyglClass.House
{
    /// <summary>
    /// Instances carry little state of their own. Session is set only by the session constructor
    /// and is read by GetGrantedHouses and the two grant-condition builders. root is filled only by
    /// the (UserID, AncestorID) constructor. Most other methods read HttpContext.Current.Session or
    /// SystemUsers.UserID directly, so they need a live request but not any particular constructor.
    /// </summary>
    public class HouseInfo
    {
        /// <summary>
        /// Used only by ClearHouseCache, to record the cache failures it swallows.
        /// </summary>
        COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();

        /// <summary>
        /// Null unless the HttpSessionState constructor was used. The grant helpers index into it,
        /// so calling them on an instance built another way throws NullReferenceException.
        /// </summary>
        System.Web.SessionState.HttpSessionState Session;

        /// <summary>
        /// Synthetic top node of the tree that load builds. Precinct rows hang directly below it,
        /// and deeper rows find their parent through it by ID.
        /// </summary>
        private HouseItem root = new HouseItem();

        /// <summary>
        /// Colour lookup tables shared by every instance and every request. Each one is read from
        /// system parameters on first use and then kept for the life of the application domain, so
        /// later edits to those parameters only show after a restart.
        /// </summary>
        private static DataTable _RoomStatusColor;
        private static DataTable _RentStatusColor;
        private static DataTable _ChargeStatusColor;
        private static DataTable _ServiceStatusColor;

        public HouseInfo()
        { }

        /// <summary>
        /// Backs GetRoomStatusColor. GetColor looks up rows by ParamValueID and returns their
        /// ParamValue as the colour text.
        /// </summary>
        public static DataTable RoomStatusColor
        {
            get
            {
                // A null field means the table is not loaded yet; once it is assigned, later reads
                // skip the query.
                if (_RoomStatusColor != null)
                    return _RoomStatusColor;

                _RoomStatusColor = new COSystemLib.Ado.SystemParamValue().queryParam(30150516);
                return _RoomStatusColor;
            }
        }

        /// <summary>
        /// Backs GetRoomRentStatusColor, which looks rows up by IDs 1 to 4.
        /// </summary>
        public static DataTable RentStatusColor
        {
            get
            {
                if (_RentStatusColor != null)
                    return _RentStatusColor;

                _RentStatusColor = new COSystemLib.Ado.SystemParamValue().queryParam(30150518);
                return _RentStatusColor;
            }
        }

        /// <summary>
        /// Backs GetRoomChargeStatusColor, which looks rows up by IDs 1 and 2.
        /// </summary>
        public static DataTable ChargeStatusColor
        {
            get
            {
                if (_ChargeStatusColor != null)
                    return _ChargeStatusColor;

                _ChargeStatusColor = new COSystemLib.Ado.SystemParamValue().queryParam(30150519);
                return _ChargeStatusColor;
            }
        }

        /// <summary>
        /// Backs GetRoomServiceStatusColor, which looks rows up by IDs 1 and 2.
        /// </summary>
        public static DataTable ServiceStatusColor
        {
            get
            {
                if (_ServiceStatusColor != null)
                    return _ServiceStatusColor;

                _ServiceStatusColor = new COSystemLib.Ado.SystemParamValue().queryParam(30150517);
                return _ServiceStatusColor;
            }
        }

        /// <summary>
        /// Returns four '#'-separated fields: ResID, HouseName, and the CustomerID and CustomerName
        /// of the house's active sale. For house 101 named A-1 with no active sale it yields
        /// 101#A-1##, because the isnull calls turn absent customers into empty strings. An unknown
        /// ID, or any exception, yields 101###, so callers can always split the result into four
        /// parts.
        /// </summary>
        public string findinfo(long ResID, string AncestorID)
        {
            string info = "";

            try
            {
                string sql = "select * from CRM_HouseInfo WITH(NOLOCK) where id=" + COSystemLib.Base.PublicFuction.CNullToStr(ResID);

                DataTable dataTable = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dataTable);

                if (dataTable.Rows.Count > 0)
                {
                    info = COSystemLib.Base.PublicFuction.CNullToStr(ResID) + "#";
                    info += COSystemLib.Base.PublicFuction.CNullToStr(dataTable.Rows[0]["HouseName"]);

                    // The left joins keep the house row even when it has no sale, and only sales
                    // with TenementStatus '1' are joined. couDT therefore has at least one row
                    // here; when there are several such sales, only the first row is used.
                    string SQL = " select isnull(b.CustomerID,'') CustomerID,isnull(c.CustomerName,'') CustomerName from CRM_HouseInfo a WITH(NOLOCK)" +
                        " left join Wygl_Tenement_Sales b WITH(NOLOCK) on a.ID=b.HouseID and b.TenementStatus = '1'" +
                        " left join Wygl_Tenement_CustomerInfo c WITH(NOLOCK) on b.CustomerID=c.ID" +
                        " where a.ID=" + COSystemLib.Base.PublicFuction.CNullToStr(ResID);

                    DataTable couDT = new DataTable();
                    COSystemLib.DataSource.Query(SQL, null, couDT);

                    info = info + "#" + COSystemLib.Base.PublicFuction.CNullToStr(couDT.Rows[0]["CustomerID"])
                        + "#" + COSystemLib.Base.PublicFuction.CNullToStr(couDT.Rows[0]["CustomerName"]);
                    return info;
                }
                else
                {
                    return COSystemLib.Base.PublicFuction.CNullToStr(ResID) + "###";
                }
            }
            catch
            {
                return COSystemLib.Base.PublicFuction.CNullToStr(ResID) + "###";
            }

        }

        /// <summary> 递归获取子房产节点
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable getChildHouseList(long HouseID)
        {
            ReturnCode returnCode = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {

                // Passes the house ID and the session user to House_House_HouseViewMain and
                // returns its result set. Session["UserID"] must be set, otherwise ToString throws
                // before the procedure runs and the catch turns that into a plain Exception.
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                COSystemLib.DataSource.RunProc("House_House_HouseViewMain", paras, dt);
                paras.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception err)
            {
                // Callers receive a plain Exception that holds only the caught exception's
                // message, without its type or stack trace.
                throw new Exception(err.Message);
            }
            return dt;
        }

        /// <summary> 递归获取子房产节点
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable getChildHouseList(Hashtable ht)
        {
            ReturnCode returnCode = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                ParameterList paras = new ParameterList();
                // Each hashtable entry becomes a VarChar(2000) parameter named by its key. Keys
                // must therefore already carry the @ prefix and match the parameters of
                // House_House_ChildHouse. Values are sent as text whatever their type, and a null
                // value throws on ToString.
                IDictionaryEnumerator enHashtable = ht.GetEnumerator();
                while (enHashtable.MoveNext())
                {
                    paras.addParameter(enHashtable.Key.ToString(), SqlDbType.VarChar, 2000, enHashtable.Value.ToString());
                }
                // The session user is always added last, after the caller's entries.
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                COSystemLib.DataSource.RunProc("House_House_ChildHouse", paras, dt);
                paras.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return dt;
        }

        /// <summary>
        /// 查询房产信息带范围
        /// </summary>
        /// <param name="Condition">
        /// 形如 and b.OperatorCode = '1' and a.ResKind = '1'
        /// </param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            string sql;

            // Users whose session UserName is anything other than admin only see houses linked to
            // them. The admin user, or a session without a UserName, sees every house.
            if (HttpContext.Current.Session["UserName"] != null && !HttpContext.Current.Session["UserName"].ToString().Equals("admin"))
            {
                // isnull gives houses without a CRM_RoomInfo row the ten-character flag string
                // 0000000000, which the Substring-based status helpers rely on.
                sql = @"select a.ID,a.ResName,a.HouseName,a.ResKind,a.AncestorID,a.ResIcon,a.OrderID,isnull(b.RoomStatus,'0000000000') RoomStatus from CRM_HouseInfo a WITH(NOLOCK)
 left join CRM_RoomInfo b WITH(NOLOCK) on a.ID=b.HouseID
";
                // A house matches a grant row when it is an ancestor of the granted house, the
                // granted house itself, or one of its descendants. If house 34 is granted under
                // path |0|12|, house 12 matches by the first test and house 56, with path
                // |0|12|34|, matches by the third.
                sql += " left join CRM_OperatorHouse o WITH(NOLOCK) " +
                " on o.AncestorID like '%|' + convert(varchar(20),a.id) + '|%' " +
                " or (a.id=o.HouseID) " +
                " or a.AncestorID like + '%|' + convert(varchar(20),o.HouseID) + '|%' " +
                " where o.OperatorCode = '" + PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"].ToString()) + "' " +
                " ";
            }
            else
            {
                sql = @"select a.ID,a.ResName,a.HouseName,a.ResKind,a.AncestorID,a.ResIcon,a.OrderID,isnull(b.RoomStatus,'0000000000') RoomStatus from CRM_HouseInfo a WITH(NOLOCK)
 left join CRM_RoomInfo b WITH(NOLOCK) on a.ID=b.HouseID
";
                // 'where 1=1' lets Condition start with 'and' in both branches.
                sql += "  where 1=1 \n";
            }
            if (!String.IsNullOrEmpty(Condition))
            {
                // Condition is inserted as SQL text and must end before the ORDER BY that is added
                // next.
                sql += Condition;
            }

            sql += " Order by a.OrderID ";

            DataTable oDataTable = new DataTable();
            COSystemLib.DataSource.Query(sql, null, oDataTable);
            return oDataTable;
        }

        /// <summary>
        /// Renders one checkbox per house-kind parameter row into the placeholder as literal HTML.
        /// All boxes are named HouseKind, so the form posts the checked ParamValueIDs together;
        /// checkedAll decides whether they start checked.
        /// </summary>
        public void BindHouseKind(PlaceHolder ph, bool checkedAll)
        {

            DataTable oDataTable = new DataTable();
            string sql = " Select * From System_ParamValue WITH(NOLOCK) Where ParamTypeID=1035 \n ";
            COSystemLib.DataSource.Query(sql, null, oDataTable);
            if (oDataTable != null)
            {
                for (int i = 0; i < oDataTable.Rows.Count; i++)
                {
                    // The id HouseKind_<ParamValueID> ties each label to its box, so clicking the
                    // label toggles the box.
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"HouseKind\" " + (checkedAll ? "checked" : "") + " value=\"" + oDataTable.Rows[i]["ParamValueID"].ToString() + "\" id=\"HouseKind_" + oDataTable.Rows[i]["ParamValueID"].ToString() + "\"><Label for=\"HouseKind_" + oDataTable.Rows[i]["ParamValueID"].ToString() + "\">" + oDataTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }

        }

        /// <summary>
        /// Shorthand that renders every box already checked.
        /// </summary>
        public void BindHouseKind(PlaceHolder ph)
        {
            BindHouseKind(ph, true);
        }

        /// <summary>
        /// Works like BindHouseKind but for house types. Boxes are valued by ParamValue rather than
        /// ParamValueID, and they are preceded by select-all and clear-all links.
        /// </summary>
        public void BindHouseType(PlaceHolder ph, bool checkedAll)
        {
            DataTable oDataTable = new DataTable();
            string sql = " Select * From System_ParamValue WITH(NOLOCK) Where ParamTypeID='1019' order by ParamValueID \n ";
            COSystemLib.DataSource.Query(sql, null, oDataTable);
            if (oDataTable != null)
            {
                // Defines page-global selectAll and disSelectAll functions that set checked on
                // every element with the given name. BindRoomStatusName emits the same two
                // functions, so putting both on one page just redefines them identically.
                string SelectAllStr = "<script language=\"javascript\">" +
                    "  function selectAll(name){" +
                    "var objs = document.getElementsByName(name);" +
                    "	for(var i=0; i<objs.length; i++)" +
                    "{" +
                    "objs[i].checked = true;" +
                    "}" +
                "}" +
                "function disSelectAll(name){" +
                "var objs = document.getElementsByName(name);" +
                "for(var i=0; i<objs.length; i++)" +
                "{" +
                "objs[i].checked = false;" +
                "}" +
                "}" +
                "</script>";
                ph.Controls.Add(new LiteralControl(SelectAllStr));
                // The links pass the checkbox name HouseType, which matches the name attribute of
                // the boxes below.
                ph.Controls.Add(new LiteralControl("&nbsp;<a href='javascript:selectAll(\"HouseType\")'><u>全选</u></a>&nbsp;&nbsp;"
                                + "<a href='javascript:disSelectAll(\"HouseType\")'><u>全不选</u></a><br>"));
                for (int i = 0; i < oDataTable.Rows.Count; i++)
                {
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"HouseType\"  " + (checkedAll ? "checked" : "") + " value=\"" + oDataTable.Rows[i]["ParamValue"].ToString() + "\" id=\"HouseType_" + oDataTable.Rows[i]["ParamValue"].ToString() + "\"><Label for=\"HouseType_" + oDataTable.Rows[i]["ParamValue"].ToString() + "\">" + oDataTable.Rows[i]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }

        public void BindHouseType(PlaceHolder ph)
        {
            BindHouseType(ph, true);
        }

        /// <summary>
        /// Renders room-status checkboxes from the distinct paramFlag values. A new line starts
        /// whenever the tens digit of the flag changes, so the flags are grouped by their tens.
        /// </summary>
        public void BindRoomStatusName(PlaceHolder ph, bool checkedAll)
        {
            DataTable oDataTable = new DataTable();
            // paramFlag must parse as an int, because int.Parse below throws otherwise. Ordering
            // by it is what keeps each tens group together.
            string sql = " Select distinct paramFlag,ParamFlagName From System_ParamValue WITH(NOLOCK) Where ParamTypeID=90100635 order by paramFlag \n ";
            COSystemLib.DataSource.Query(sql, null, oDataTable);
            if (oDataTable != null)
            {
                string SelectAllStr = "<script language=\"javascript\">" +
                    "  function selectAll(name){" +
                    "var objs = document.getElementsByName(name);" +
                    "	for(var i=0; i<objs.length; i++)" +
                    "{" +
                    "objs[i].checked = true;" +
                    "}" +
                "}" +
                "function disSelectAll(name){" +
                "var objs = document.getElementsByName(name);" +
                "for(var i=0; i<objs.length; i++)" +
                "{" +
                "objs[i].checked = false;" +
                "}" +
                "}" +
                "</script>";
                ph.Controls.Add(new LiteralControl(SelectAllStr));
                ph.Controls.Add(new LiteralControl("&nbsp;<a href='javascript:selectAll(\"RoomStatusName\")'><u>全选</u></a>&nbsp;&nbsp;"
                                + "<a href='javascript:disSelectAll(\"RoomStatusName\")'><u>全不选</u></a><br>"));
                // _PreIndex starts at 0, so the first flag gets a line break unless it is below
                // 10.
                int _PreIndex = 0;
                int _ThisIndex = 0;
                for (int i = 0; i < oDataTable.Rows.Count; i++)
                {
                    _ThisIndex = int.Parse(oDataTable.Rows[i]["paramFlag"].ToString());
                    // Integer division compares the tens digits. For flags 11, 12 and 21: flag 11
                    // breaks (1 against 0), flag 12 stays on the same line (1 against 1), and flag
                    // 21 breaks again (2 against 1).
                    if (_ThisIndex / 10 != _PreIndex / 10)
                    {
                        ph.Controls.Add(new LiteralControl(
                            "<BR/><input type=\"checkbox\" class=\"CheckBox\" name=\"RoomStatusName\" "
                            + (checkedAll ? "checked" : "")
                            + " value=\""
                            + oDataTable.Rows[i]["paramFlag"].ToString()
                            + "\" id=\"paramFlag_"
                            + oDataTable.Rows[i]["paramFlag"].ToString()
                            + "\"><Label for=\"RoomStatusName_"
                            + oDataTable.Rows[i]["paramFlag"].ToString() + "\">"
                            + oDataTable.Rows[i]["ParamFlagName"].ToString()
                            + "</Label>"));
                    }
                    else
                    {
                        ph.Controls.Add(new LiteralControl(
                            "<input type=\"checkbox\" class=\"CheckBox\" name=\"RoomStatusName\" "
                            + (checkedAll ? "checked" : "")
                            + " value=\""
                            + oDataTable.Rows[i]["paramFlag"].ToString()
                            + "\" id=\"paramFlag_"
                            + oDataTable.Rows[i]["paramFlag"].ToString()
                            + "\"><Label for=\"RoomStatusName_"
                            + oDataTable.Rows[i]["paramFlag"].ToString() + "\">"
                            + oDataTable.Rows[i]["ParamFlagName"].ToString()
                            + "</Label>"));
                    }
                    // Remembers this flag so the next row is compared against it.
                    _PreIndex = _ThisIndex;
                }
            }
        }

        public void BindRoomStatusName(PlaceHolder ph)
        {
            BindRoomStatusName(ph, true);
        }

        /// <summary>
        /// Builds the tree under Root straight away from the houses the given user may see along
        /// the given ancestor path.
        /// </summary>
        public HouseInfo(string UserID, string AncestorID)
        {
            load(UserID, AncestorID);
        }

        /// <summary>
        /// Keeps the session for the grant helpers; root stays an empty HouseItem.
        /// </summary>
        public HouseInfo(System.Web.SessionState.HttpSessionState Session)
        {
            this.Session = Session;
        }

        /// <summary>
        /// Turns the flat rows from findall into a tree. Precinct rows (ResKind "1") are added to
        /// root. Every other row is added under the node that root.getChildById returns for its
        /// ParentID, so that parent must already be in the tree when the row is reached.
        /// </summary>
        private void load(string UserID, string AncestorID)
        {

            // findall sorts by ResKind and then by ID, which is the order the parent lookup below
            // depends on.
            DataTable oDataTable = findall(UserID, AncestorID);

            HouseItem item = null;
            if (oDataTable == null)
                return;

            for (int i = 0; i < oDataTable.Rows.Count; i++)
            {
                DataRow dr = oDataTable.Rows[i];
                item = new HouseItem(dr);

                if (item.ResKind.Equals("1"))
                {
                    root.addChild(item);
                }
                else
                {
                    root.getChildById(COSystemLib.Base.PublicFuction.CNullToInt64(dr["ParentID"])).addChild(item);
                }

            }

        }


        public HouseItem Root
        {
            get { return root; }
        }

        /// <summary>
        /// Selects the houses the user may see that either sit directly under the path AncestorID
        /// or lie on that path. For AncestorID |0|12| this returns the children of house 12, plus
        /// house 12 itself because |0|12| contains |12|.
        /// </summary>
        private DataTable findall(string UserID, string AncestorID)
        {

            // DISTINCT is needed because one house can match several grant rows through the three
            // OR'd join tests. User '1' passes the OperatorCode test for any grant row, but the
            // inner join still requires at least one grant row to exist.
            string sql =
            " select distinct a.ID,a.ResID,a.ResName,a.ResKind,a.AncestorID,a.ResIcon,a.OrderID,a.ResComment, \n " +
            " a.ResIcon,a.ParentID,isnull(c.RoomStatus,'0000000000') RoomStatus \n " +
            " from CRM_HouseInfo a WITH(NOLOCK) \n " +
            " inner join CRM_OperatorHouse b WITH(NOLOCK) \n " +
            " on b.AncestorID like '%|'+convert(varchar(20),a.id)+'|%' \n " +
            " or (a.id=b.HouseID) \n " +
            " or a.AncestorID like +'%|'+convert(varchar(20),b.HouseID)+'|%' \n " +
            " left join CRM_RoomInfo c WITH(NOLOCK) on a.ID=c.HouseID \n " +
            " where (b.OperatorCode = @UserID or @UserID='1') and (a.AncestorID=@AncestorID or @AncestorID like '%|'+convert(varchar(20),a.ID)+'|%') \n " +
            " order by a.ResKind,a.ID,a.OrderID ";

            // UserID is sent as VarChar(50) because the query compares it with the text '1' as
            // well as with OperatorCode.
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(UserID));
            paras.addParameter("@AncestorID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(AncestorID));

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, dt);
            return dt;
        }

        //根据当前操作员,查询出其可访问的小区信息集
        public DataTable getRootHouse()
        {
            string sql = string.Empty;

            // Returns top-level houses (ParentID 0) granted directly to SystemUsers.UserID, with
            // the precinct logo when one exists. DISTINCT collapses repeats caused by duplicate
            // grant or logo rows.
            sql = @" SELECT DISTINCT a.*,p.Logo FROM dbo.CRM_HouseInfo a WITH(NOLOCK)
 JOIN dbo.CRM_OperatorHouse b WITH(NOLOCK) ON a.ID = b.HouseID
LEFT JOIN dbo.Wygl_Res_Precinct p WITH(NOLOCK) ON a.ID=p.HouseID
WHERE b.OperatorCode ='" + COSystemLib.Ado.SystemUsers.UserID + @"'
AND a.ParentID=0
ORDER BY a.OrderID,a.ID ";

            DataTable oDataTableHouseName = new DataTable();
            COSystemLib.DataSource.Query(sql, null, oDataTableHouseName);
            return oDataTableHouseName;
        }

        //根据当前操作员,查询出其可访问的小区信息集
        public DataTable GetPrecinctByUserID()
        {
            string sql = string.Empty;
            // Returns non-deleted precincts (a null IsDelete counts as 0) granted directly to
            // SystemUsers.UserID, in OrderID order, with their pinyin and py columns.
            sql = @" select ID,ResName,pinyin,py from CRM_HouseInfo WITH(NOLOCK) where reskind = '1' and ISNULL(IsDelete,0)=0 and id in (select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode =" + COSystemLib.Ado.SystemUsers.UserID + " ) order by orderid ";

            DataTable oDataTable = new DataTable();
            COSystemLib.DataSource.Query(sql, null, oDataTable);
            return oDataTable;
        }

        //根据当前操作员,查询出其可访问的小区信息集(新接口需求)
        public DataTable GetAllPrecinctByUserID()
        {
            #region 判断是否是多数据库接口

            // Multi-database mode needs two things: UsingDBAccess set to 1 in the application
            // settings, and at least one row of the given parameter type. Either one alone leaves
            // isObteLix false.
            bool isObteLix = false;
            int dBAccess = PublicFuction.CNullToInt(System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"]);
            string sqlAccess = string.Empty;
            DataTable dtApi = new DataTable();

            // COUNT always returns one row, so Rows[0] below exists even when no parameters are
            // configured.
            sqlAccess = " SELECT COUNT(1) FROM dbo.System_ParamValue WITH(nolock) WHERE ParamTypeID = '90100585' ";
            COSystemLib.DataSource.Query(sqlAccess, null, dtApi);
            if (dBAccess == 1 && PublicFuction.CNullToInt(dtApi.Rows[0][0]) != 0)
            {
                isObteLix = true;
            }
            #endregion

            string sql = string.Empty;

            // Gives the same precinct list as GetPrecinctByUserID, but for the session user rather
            // than SystemUsers.UserID.
            sql = @" select ID,ResName,pinyin,py from CRM_HouseInfo WITH(NOLOCK) where reskind = '1' and ISNULL(IsDelete,0)=0 and id in (select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode =" + HttpContext.Current.Session["UserID"].ToString() + " ) order by orderid ";

            DataTable oDataTable = new DataTable();
            if (isObteLix)
            {
                // In multi-database mode the overload that takes isObteLix is used. Its result
                // must carry an ObteLix_DbId column, because the copy loop reads it.
                COSystemLib.DataSource.Query(sql, null, oDataTable, isObteLix);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, null, oDataTable);
            }
            // Clone copies only the schema, so the ID column can still be retyped to string before
            // any row is added.
            DataTable dtVal = oDataTable.Clone();
            dtVal.Columns["ID"].DataType = typeof(System.String);
            foreach (DataRow item in oDataTable.Rows)
            {
                DataRow dr = dtVal.NewRow();
                if (isObteLix)
                {
                    // Joins the house ID with its database ID, so house 12 from database 3 becomes
                    // "12_3" and equal IDs from different databases stay distinct.
                    dr["ID"] = item["ID"] + "_" + item["ObteLix_DbId"];
                    dr["ObteLix_DbId"] = item["ObteLix_DbId"];
                }
                else
                {
                    // In single-database mode the ID is copied unchanged, only stored as text.
                    dr["ID"] = item["ID"];
                }
                dr["ResName"] = item["ResName"];
                dr["pinyin"] = item["pinyin"];
                dr["py"] = item["py"];
                dtVal.Rows.Add(dr);
            }
            return dtVal;
        }


        //根据所选择的HouseID绑定小区
        public void BindPrecinict(HtmlSelect ddlTmp, string PrecinctID)
        {
            // Lists every non-deleted precinct, not only those granted to the user.
            string sql = "select ID,ResName from CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and ISNULL(IsDelete,0)=0 ";
            DataTable oDataTablePrecinic = new DataTable();
            COSystemLib.DataSource.Query(sql, null, oDataTablePrecinic);
            for (int i = 0; i < oDataTablePrecinic.Rows.Count; i++)
            {
                string _ID = oDataTablePrecinic.Rows[i]["ID"].ToString();
                string _ResName = oDataTablePrecinic.Rows[i]["ResName"].ToString();

                ddlTmp.Items.Add(new System.Web.UI.WebControls.ListItem(_ResName, _ID));

            }
            // The placeholder with value 0 is added after the precincts, so it appears last in the
            // list.
            System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem("---请选择---", "0");
            ddlTmp.Items.Add(li);

            // A known PrecinctID selects its item, an unknown one selects nothing, and an empty
            // one selects the placeholder.
            if (!string.IsNullOrEmpty(PrecinctID))
            {
                System.Web.UI.WebControls.ListItem item = ddlTmp.Items.FindByValue(PrecinctID);
                if (item != null) item.Selected = true;
            }
            else
                li.Selected = true;
        }

        /// <summary>
        /// 根据所选择的HouseID绑定小区
        /// </summary>
        /// <param name="ddlTmp"></param>
        /// <param name="PrecinctID"></param>
        public void BindPrecinict(System.Web.UI.WebControls.ListControl ddlTmp, string PrecinctID)
        {
            // Uses the same precinct query as the HtmlSelect overload.
            string sql = "select ID,ResName from CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and ISNULL(IsDelete,0)=0 ";
            DataTable oDataTablePrecinic = new DataTable();
            COSystemLib.DataSource.Query(sql, null, oDataTablePrecinic);
            for (int i = 0; i < oDataTablePrecinic.Rows.Count; i++)
            {
                string _ID = oDataTablePrecinic.Rows[i]["ID"].ToString();
                string _ResName = oDataTablePrecinic.Rows[i]["ResName"].ToString();
                ddlTmp.Items.Add(new ListItem(_ResName, _ID));
            }

            // Only a DropDownList gets the placeholder and a selection; for any other ListControl
            // type PrecinctID is ignored. ClearSelection runs first so that at most one item ends
            // up selected.
            if (ddlTmp is DropDownList)
            {
                ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                ddlTmp.ClearSelection();
                ListItem item = ddlTmp.Items.FindByValue(PrecinctID);
                if (item != null) item.Selected = true;
            }
        }

        //拆分房间
        public string SplitRoom(string ResID, string ResName, decimal ChargeArea, int BelongFloor, string RoomDetailID, string HouseType,
            string HelpInput, string SelfID, string RoomName)
        {
            ReturnCode returnCode = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                // Sends the new room's fields, together with the current SystemUsers user, to
                // House_House_SplitRoom. Returns the MaxID column of the first result row as text.
                ParameterList paras = new ParameterList();
                paras.addParameter("@ResID", SqlDbType.VarChar, 20, ResID);
                paras.addParameter("@ResName", SqlDbType.VarChar, 100, ResName);
                paras.addParameter("@ChargeArea", SqlDbType.Decimal, 0, ChargeArea);
                // BelongFloor arrives as an int but is sent as VarChar(20).
                paras.addParameter("@BelongFloor", SqlDbType.VarChar, 20, BelongFloor);
                // CStrToInt64 converts the text IDs before they are sent as BigInt.
                paras.addParameter("@RoomDetailID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(RoomDetailID));
                paras.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType);
                paras.addParameter("@HelpInput", SqlDbType.VarChar, 50, HelpInput);
                paras.addParameter("@SelfID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(SelfID));
                paras.addParameter("@RoomName", SqlDbType.VarChar, 100, RoomName);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                COSystemLib.DataSource.RunProc("House_House_SplitRoom", paras, dt);
                paras.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
                // If the procedure returns no rows, Rows[0] throws and the catch rethrows only the
                // message.
                return dt.Rows[0]["MaxID"].ToString();
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        //停用房间
        public void StopRoom(string SelfID)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                // Stops the room through House_House_StopRoom. Any negative ReturnCode counts as
                // failure and is raised as an Exception with the default message.
                ParameterList paras = new ParameterList();
                paras.addParameter("@SelfID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(SelfID));
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                returnCode = COSystemLib.DataSource.RunProc("House_House_StopRoom", paras);
                paras.clareParameters();
                if (returnCode.Code < 0)
                {
                    throw new Exception();
                }

                // The cache is cleared only after the stop has succeeded, using the room's own
                // kind and ID. For kinds above 1 this clears every child-node list of the
                // partition. The precinct lists are cleared as well only when SelfID's own path is
                // |0| or cannot be found.
                int _ResKind = GetHouseResKind(PublicFuction.CNullToInt(SelfID));
                ClearHouseCache(_ResKind, PublicFuction.CNullToInt(SelfID));
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        //修改仪表(添加分割)
        public void UpdateMeter(string ID, string ResID, string Position)
        {
            ReturnCode returnCode = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                ParameterList paras = new ParameterList();
                // ID and ResID are text here but are declared as BigInt, leaving the conversion to
                // the parameter layer. This change clears no cache entries.
                paras.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                paras.addParameter("@ResID", SqlDbType.BigInt, 0, ResID);
                paras.addParameter("@Position", SqlDbType.VarChar, 100, Position);
                COSystemLib.DataSource.RunProc("House_House_SplitMeter", paras, dt);
                paras.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        //合并房间
        public void UniteRoom(string UpdateFlag, string SelfID, long ParentID)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // UpdateFlag is passed on as text of up to 1000 characters, for
                // House_House_UniteRoom to interpret.
                paras.addParameter("@UpdateFlag", SqlDbType.VarChar, 1000, UpdateFlag);
                paras.addParameter("@SelfID", SqlDbType.BigInt, 0, SelfID);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                returnCode = COSystemLib.DataSource.RunProc("House_House_UniteRoom", paras);
                // A negative code is raised with the procedure's message, so the caller sees the
                // reason.
                if (returnCode.Code < 0)
                {
                    throw new Exception(returnCode.Message);
                }
                // Here ParentID supplies both the kind that selects the ClearHouseCache branch and
                // the path that decides whether the precinct lists are cleared too.
                int _ResKind = GetHouseResKind(PublicFuction.CNullToInt(ParentID));
                ClearHouseCache(_ResKind, PublicFuction.CNullToInt(ParentID));
                paras.clareParameters();
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }


        //查询统计小区下层级存储过程
        public DataTable PrecinctSum(string PrecinctID)
        {
            //查询统计小区下层级存储过程
            string strUserID = HttpContext.Current.Session["UserID"].ToString();
            ReturnCode rtc = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                // Sends the precinct and the session user, both as VarChar(20), to
                // House_House_PrecinctSum. Session["UserID"] must be set, otherwise ToString
                // throws first.
                ParameterList paras = new ParameterList();
                paras.addParameter("@PrecinctID", SqlDbType.VarChar, 20, PrecinctID);
                paras.addParameter("@UserID", SqlDbType.VarChar, 20, strUserID);
                rtc = COSystemLib.DataSource.RunProc("House_House_PrecinctSum", paras, dt);
                paras.clareParameters();
                // Only codes below -99 count as failure. Any other code, including small negative
                // ones, returns whatever dt holds.
                if (rtc.Code < -99)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 查询统计小区下层级存储过程 （房产与房间）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="IsVirtual">是否含虚拟房间，0代表不含虚拟房间，1代表含虚拟房间查询</param>
        /// <returns></returns>
        public DataSet PrecinctSum2(string PrecinctID, string IsVirtual)
        {
            //查询统计小区下层级存储过程
            string strUserID = HttpContext.Current.Session["UserID"].ToString();
            ReturnCode rtc = new ReturnCode();
            DataSet dt = new DataSet();
            try
            {
                // IsVirtual is a comma-separated list that becomes an SQL IN list: "0,1" turns
                // into and isnull(a.IsVirtual,'0') in ('0','1'), with a null flag counted as '0'.
                // An empty IsVirtual sends an empty condition.
                string strCondition = "";
                if (!string.IsNullOrEmpty(IsVirtual))
                {
                    strCondition += " and isnull(a.IsVirtual,'0') in ('" + IsVirtual.Replace(",", "','") + "')";
                }

                ParameterList paras = new ParameterList();
                paras.addParameter("@PrecinctID", SqlDbType.VarChar, 20, PrecinctID);
                // The condition is handed to House_House_PrecinctSumNew as text in a VarChar(200)
                // parameter.
                paras.addParameter("@Condition", SqlDbType.VarChar, 200, strCondition);
                paras.addParameter("@UserID", SqlDbType.VarChar, 20, strUserID);
                // Results are loaded into a DataSet, so the procedure may return more than one
                // table.
                rtc = COSystemLib.DataSource.RunProc("House_House_PrecinctSumNew", paras, dt);
                paras.clareParameters();
                if (rtc.Code < -99)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        public DataTable getHouseInfo(string HouseID)
        {
            // Joins in the room details and the house-kind name. The kind join matches parameter
            // rows whose ParamValue equals B.HouseKind.
            string sql =
            " Select a.*,B.*,C.ParamValueName as HouseKindName From Crm_HouseInfo A WITH(NOLOCK) " +
            " Left Join Crm_RoomInfo B WITH(NOLOCK) On A.ID=B.HouseID \n " +
            " Left Join system_ParamValue C WITH(NOLOCK) On c.ParamTypeID ='1035'and  C.ParamValue=B.HouseKind \n";

            // User "1" sees any house. Other users get the grant join, and its WHERE on
            // x.OperatorCode drops rows with no matching grant, so the left join behaves like an
            // inner one.
            if (HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql += " Where 1=1 \n";
            }
            else
            {
                sql += " Left Join CRM_OperatorHouse x WITH(NOLOCK) " +
                " on x.AncestorID like '%|'+convert(varchar(20),a.id)+'|%' " +
                " or (a.id=x.HouseID) " +
                " or a.AncestorID like +'%|'+convert(varchar(20),x.HouseID)+'|%' " +
                " where x.OperatorCode = '" + HttpContext.Current.Session["UserID"].ToString() + "' " +
                "";
            }

            // Both branches end in a WHERE clause, so the ID test can always be added with And.
            sql += " And A.ID=@HouseID";

            ParameterList paras = new ParameterList();
            paras.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, dt);
            return dt;
        }

        public DataTable QueryHouseCustomer(long HouseID)
        {
            // The long HouseID is written into a T-SQL variable, so the later @HouseID test needs
            // no parameter list.
            string sql =
            " Declare @HouseID bigint \n " +
            " Set @HouseID=" + HouseID + " \n " +
            " Select A.* ,A.ID as HouseID,C.ID As CustomerID,C.CustomerName,I.HomePhone,I.MobilePhone From Crm_HouseInfo A WITH(NOLOCK) " +
            @"Left join Wygl_Tenement_Sales s WITH(NOLOCK) on a.ID =s.HouseID and TenementStatus='1' 
 Left join Wygl_Tenement_CustomerInfo C WITH(NOLOCK) on C.ID =s.CustomerID
 Left join Wygl_Tenement_IndividualInfo I WITH(NOLOCK) on C.ID=I.CustomerID
 Where 1=1";
            sql += " And A.ID=@HouseID";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            // HomePhone and MobilePhone are passed through CustomerInfo.DecryptPhone before the
            // table is returned.
            return new WyglClass.Tenement.CustomerInfo().DecryptPhone(dt, new string[] { "HomePhone", "MobilePhone" });
        }

        #region 图标

        /// <summary>
        /// 通过资源类型来获取图标
        /// </summary>
        /// <param name="ResKind">资源类型</param>
        /// <returns></returns>
        public string GetIconByResKind(string ResKind)
        {
            // This is a relative path three folders up, so the returned URL only resolves from
            // pages at that depth.
            string icon = "../../../images/CrmManagement/MemberManagement/house/";

            string iconUrl = string.Empty;
            // Kinds 1 to 5 each get their own image. Everything else gets other.gif, including
            // kinds 10 and 11, which GetIconSale treats as building and unit. A null ResKind
            // throws here.
            if (ResKind.Equals("1"))
            {
                iconUrl = icon + "precinct.gif";
            }
            else if (ResKind.Equals("2"))
            {
                iconUrl = icon + "blocking.gif";
            }
            else if (ResKind.Equals("3"))
            {
                iconUrl = icon + "building.gif";
            }
            else if (ResKind.Equals("4"))
            {
                iconUrl = icon + "floor.gif";
            }
            else if (ResKind.Equals("5"))
            {
                iconUrl = icon + "room.gif";
            }
            else
            {
                iconUrl = icon + "other.gif";
            }

            return iconUrl;
        }

        /// <summary>
        /// 房产销售界面中使用
        /// </summary>
        /// <param name="ResKind"></param>
        /// <param name="HouseStatus"></param>
        /// <returns></returns>
        public static string GetIconSale(string ResKind, string HouseStatus)
        {
            // Returns a file name only; the folder is left to the caller.
            string RoomStatusUrl = "other.gif";

            switch (ResKind)
            {
                case "1"://小区
                    RoomStatusUrl = "precinct.gif";
                    break;
                case "2"://组团
                    RoomStatusUrl = "blocking.gif";
                    break;
                case "3": case "10"://大楼
                    RoomStatusUrl = "building.gif";
                    break;
                case "4": case "11": //单元
                    RoomStatusUrl = "floor.gif";
                    break;
                case "5": case "6": case "7": case "8": case "9": case "13": //房间
                    // RoomStatus is a flag string read by position and must be at least seven
                    // characters long, which the 0000000000 default in the queries satisfies.
                    // Position 6 wins over all others and leaves the switch at once. The rest are
                    // tested in the order 5, 4, 3, 2 (value "2"), 1, 0. For 0001100000, positions
                    // 6 and 5 are 0 and position 4 is 1, so sale4.gif is returned.
                    if (HouseStatus.Substring(6, 1) == "1")  //己预留
                    {
                        RoomStatusUrl = "sale6.gif";
                        break;
                    }
                    if (HouseStatus.Substring(5, 1) == "1")  //停用
                    {
                        RoomStatusUrl = "sale5.gif";
                    }
                    else if (HouseStatus.Substring(4, 1) == "1")  //租出
                    {
                        RoomStatusUrl = "sale4.gif";
                    }
                    else if (HouseStatus.Substring(3, 1) == "1")
                    {
                        RoomStatusUrl = "sale3.gif";
                    }
                    else if (HouseStatus.Substring(2, 1) == "2")
                    {
                        RoomStatusUrl = "sale2.gif";
                    }
                    else if (HouseStatus.Substring(1, 1) == "1")
                    {
                        RoomStatusUrl = "sale1.gif";
                    }
                    else if (HouseStatus.Substring(0, 1) == "1")
                    {
                        RoomStatusUrl = "sale0.gif";
                    }
                    else if (HouseStatus.Substring(0, 1) == "0")
                    {
                        // Both remaining branches return room1.gif, so an unset first flag and any
                        // unexpected character look the same.
                        RoomStatusUrl = "room1.gif";
                    }
                    else
                    {
                        RoomStatusUrl = "room1.gif";
                    }
                    break;
                default:
                    RoomStatusUrl = "other.gif";
                    break;
            }
            return RoomStatusUrl;
        }

        public static string GetIcon(string ResKind, string RoomStatus)
        {
            // Uses the same level mapping as GetIconSale but a different room priority.
            string RoomStatusUrl = "other.gif";
            switch (ResKind)
            {
                case "1"://小区
                    RoomStatusUrl = "precinct.gif";
                    break;
                case "2"://组团
                    RoomStatusUrl = "blocking.gif";
                    break;
                case "3": case "10": //大楼
                    RoomStatusUrl = "building.gif";
                    break;
                case "4": case "11": //单元
                    RoomStatusUrl = "floor.gif";
                    break;
                case "5": case "6": case "7": case "8": case "9": case "13": //房间
                    // A 1 at position 5 always wins. After that the order is 2, 4, 3, 1, 0. For
                    // 0011100000, position 2 is 1, so room7.gif is returned even though positions
                    // 3 and 4 are also set. The string needs at least six characters.
                    if (RoomStatus.Substring(5, 1) == "1")  //停用
                    {
                        RoomStatusUrl = "room8.gif";
                        break;
                    }
                    if (RoomStatus.Substring(2, 1) == "1")
                    {
                        RoomStatusUrl = "room7.gif";
                    }
                    else if (RoomStatus.Substring(4, 1) == "1")
                    {
                        RoomStatusUrl = "room6.gif";
                    }
                    else if (RoomStatus.Substring(3, 1) == "1")
                    {
                        RoomStatusUrl = "room5.gif";
                    }
                    else if (RoomStatus.Substring(1, 1) == "1")
                    {
                        RoomStatusUrl = "room3.gif";
                    }
                    else if (RoomStatus.Substring(0, 1) == "1")
                    {
                        RoomStatusUrl = "room2.gif";
                    }
                    else if (RoomStatus.Substring(0, 1) == "0")
                    {
                        RoomStatusUrl = "room1.gif";
                    }
                    else
                    {
                        // A first flag that is neither 0 nor 1 falls back to room5.gif.
                        RoomStatusUrl = "room5.gif";
                    }
                    break;
                default:
                    RoomStatusUrl = "other.gif";
                    break;
            }
            return RoomStatusUrl;
        }

        #endregion

        #region 用于显示

        public static string GetRoomName(string ResKind)
        {
            string RoomName = "未知";
            // Kinds without a case, such as 12 or 14, keep the default label.
            switch (ResKind)
            {
                case "1"://小区
                    RoomName = "小区";
                    break;
                case "2"://组团
                    RoomName = "组团";
                    break;
                case "3":
                    RoomName = "大楼";
                    break;
                case "10":
                    RoomName = "停车场";
                    break;
                case "4":
                    RoomName = "单元";
                    break;
                case "11":
                    RoomName = "车区";
                    break;
                case "5":
                    RoomName = "房间";
                    break;
                case "6":
                    RoomName = "别墅";
                    break;
                case "7":
                    RoomName = "排屋";
                    break;
                case "8":
                    RoomName = "储藏室";
                    break;
                case "9":
                    RoomName = "车位";
                    break;
                case "13":
                    RoomName = "自行车库";
                    break;
                case "15":
                    RoomName = "卫星收视";
                    break;
            }
            return RoomName;
        }

        /// <summary>
        /// Picks one label by testing flag positions in a fixed order: 5, 2 (value 1), 4, 3, 2
        /// (value 2), 1, 0 (value 1), 0 (value 0). For the default 0000000000 every test fails
        /// until the last one, which returns the label for a 0 in position 0. GetRoomStatusColor
        /// follows the same order, so each label has a matching colour ID.
        /// </summary>
        public static string GetStatusName(string RoomStatus)
        {
            string StatusName = "入住";

            if (RoomStatus.Substring(5, 1) == "1")
            {
                StatusName = "停用";
            }
            else if (RoomStatus.Substring(2, 1) == "1")
            {
                StatusName = "装修中";
            }
            else if (RoomStatus.Substring(4, 1) == "1")
            {
                StatusName = "出租";
            }
            else if (RoomStatus.Substring(3, 1) == "1")
            {
                StatusName = "入住";
            }
            else if (RoomStatus.Substring(2, 1) == "2")
            {
                StatusName = "装修完未入住";
            }
            else if (RoomStatus.Substring(1, 1) == "1")
            {
                StatusName = "空关";
            }
            else if (RoomStatus.Substring(0, 1) == "1")
            {
                StatusName = "未领";
            }
            else if (RoomStatus.Substring(0, 1) == "0")
            {
                StatusName = "空置";
            }
            else
            {
                StatusName = "入住";
            }
            return StatusName;
        }

        /// <summary>
        /// Finds the first row whose ParamValueID equals ID and returns its ParamValue; with no
        /// match the colour is black (#000000). The filter is built as text, so ID must be an int,
        /// as it is here.
        /// </summary>
        private static string GetColor(DataTable dt, int ID)
        {
            string color = "#000000";
            DataRow[] drs = dt.Select("ParamValueID=" + ID);
            if (drs.Length > 0)
                color = drs[0]["ParamValue"].ToString();

            return color;
        }

        public static string GetRoomStatusColor(string RoomStatus)
        {
            // The branches use colour IDs 1 to 8 in the same order as GetStatusName's labels. The
            // final fallback uses ID 4, the branch whose label is the same as GetStatusName's
            // fallback label.
            string RoomStatusColor = "#138507";
            if (RoomStatus.Substring(5, 1) == "1")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 1);
            }
            else if (RoomStatus.Substring(2, 1) == "1")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 2);
            }
            else if (RoomStatus.Substring(4, 1) == "1")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 3);
            }
            else if (RoomStatus.Substring(3, 1) == "1")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 4);
            }
            else if (RoomStatus.Substring(2, 1) == "2")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 5);
            }
            else if (RoomStatus.Substring(1, 1) == "1")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 6);
            }
            else if (RoomStatus.Substring(0, 1) == "1")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 7);
            }
            else if (RoomStatus.Substring(0, 1) == "0")
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 8);
            }
            else
            {
                RoomStatusColor = GetColor(HouseInfo.RoomStatusColor, 4);
            }
            return RoomStatusColor;
        }

        public static string GetRoomRentStatusName(string RentStatus)
        {
            // Codes 0 to 3 have their own labels. Any other code, including 4, gets the same label
            // as 0.
            string StatusName = "不可租";
            switch (RentStatus)
            {
                case "0":
                    StatusName = "待租";
                    break;
                case "1":
                    StatusName = "不可租";
                    break;
                case "2":
                    StatusName = "已租";
                    break;
                case "3":
                    StatusName = "待审核";
                    break;
                default: StatusName = "待租"; break;
            }
            return StatusName;
        }

        public static string GetRoomRentStatusColor(string RentStatus)
        {
            // Codes 0 to 3 map to colour IDs 1 to 4 in RentStatusColor; other codes keep the fixed
            // default colour.
            string StatusColor = "#e4265c";
            switch (RentStatus)
            {
                case "0":
                    StatusColor = GetColor(RentStatusColor, 1);
                    break;
                case "1":
                    StatusColor = GetColor(RentStatusColor, 2);
                    break;
                case "2":
                    StatusColor = GetColor(RentStatusColor, 3);
                    break;
                case "3":
                    StatusColor = GetColor(RentStatusColor, 4);
                    break;
                default: StatusColor = "#e4265c"; break;
            }
            return StatusColor;
        }

        public static string GetRoomChargeStatusColor(string Status)
        {
            // Code 0 uses colour ID 2 and code 1 uses ID 1; any other code keeps the fixed default
            // colour.
            string _StatusColor = "#e4265c";
            switch (Status)
            {
                case "0":
                    _StatusColor = GetColor(ChargeStatusColor, 2);
                    break;
                case "1":
                    _StatusColor = GetColor(ChargeStatusColor, 1);
                    break;
                default: _StatusColor = "#e4265c"; break;
            }
            return _StatusColor;
        }

        public static string GetRoomServiceStatusColor(string Status)
        {
            // Uses the same crossed mapping as the charge colours: code 0 goes to ID 2 and code 1
            // to ID 1.
            string _StatusColor = "#e4265c";
            switch (Status)
            {
                case "0":
                    _StatusColor = GetColor(ServiceStatusColor, 2);
                    break;
                case "1":
                    _StatusColor = GetColor(ServiceStatusColor, 1);
                    break;
                default: _StatusColor = "#e4265c"; break;
            }
            return _StatusColor;
        }

        #endregion

        #region 是否重名
        /// <summary>
        /// For a precinct (ResKind "1"), returns the string "false" when a non-deleted top-level
        /// precinct already has this name, and otherwise the name itself. For other kinds no
        /// duplicate test is made. The result is then the parent's HouseName, "-&gt;", and ResName,
        /// so parent "Block 3" with ResName "101" gives "Block 3-&gt;101".
        /// </summary>
        public string GetHouseName(string ResKind, string ParentID, string ResName)
        {
            string codeName = string.Empty;
            if (ResKind == "1")
            {
                string strName = "select ResName from CRM_HouseInfo WITH(NOLOCK) where ParentID=0 and ResKind='1' and ResName=@ResName AND ISNULL(IsDelete,0)=0 ";
                ParameterList paras = new ParameterList();
                paras.addParameter("@ResName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ResName));
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(strName, paras, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    codeName = "false";
                }
                else
                {
                    codeName = ResName;
                }
            }
            else
            {
                string strName = "select HouseName from CRM_HouseInfo WITH(NOLOCK) where ID=@ParentID";
                ParameterList paras = new ParameterList();
                paras.addParameter("@ParentID", SqlDbType.VarChar, 50, ParentID);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(strName, paras, dt);
                // Rows[0] throws when ParentID matches no house.
                codeName = dt.Rows[0]["HouseName"].ToString() + "->" + ResName;
            }
            return codeName;
        }
        #endregion

        #region 获取小区归属部门

        /// <summary>
        /// 根据PAncestorID小区名获得所属的分公司信息，并通过分公司信息获得相关信息
        /// </summary>
        /// <param name="pAncestorID"></param>
        /// <returns></returns>
        public string GetDepartment(string pAncestorID)
        {
            string codeName = string.Empty;
            string strDepartmentID = string.Empty;
            string strBranchCompanyId = string.Empty;
            string strBranchCompanysub = string.Empty;
            long iParentID = 0;

            // The precinct ID is the third piece of the path. "|0|12|34|".Split('|') gives "",
            // "0", "12", "34", "", so strs[2] is 12. Paths with fewer than three pieces leave
            // iParentID at 0.
            string[] strs = pAncestorID.Split('|');
            if (strs.Length > 2)
            {
                iParentID = PublicFuction.CNullToInt64(strs[2]);
            }
            // Only a non-deleted top-level precinct can match.
            string strName = "select DepartmentID,BranchCompanyId,NewDepartmentID from CRM_HouseInfo WITH(NOLOCK) where ParentID=0 and ResKind='1' and id='" + iParentID + "' AND ISNULL(IsDelete,0)=0 ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strName, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                strDepartmentID = dt.Rows[0][0].ToString();
                strBranchCompanyId = dt.Rows[0][1].ToString();
                strBranchCompanysub = dt.Rows[0][2].ToString();
            }
            // Fields are joined with "$" in the order DepartmentID, BranchCompanyId,
            // NewDepartmentID. With no match the result is "$$".
            codeName = strDepartmentID + "$" + strBranchCompanyId + "$" + strBranchCompanysub;
            return codeName;
        }
        #endregion

        #region 获取子类的数量
        public string GetHouseName(string ID)
        {
            // First stores the house's own AncestorID, then selects the house and every house
            // whose ID appears in that path.
            string sql =
            " declare @AncestorID varchar(100) \n " +
            " select @AncestorID = AncestorID from CRM_HouseInfo WITH(NOLOCK) where ID=@ID \n " +
            " select * from CRM_HouseInfo WITH(NOLOCK) where ID=@ID or @AncestorID like '%|'+convert(varchar(20),ID)+'|%' order by ID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, dt);

            string ResName = "";
            // Names are joined without a separator in ascending ID order, so houses 12, 34 and 56
            // named A, B and C give "ABC".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ResName += COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ResName"]);
            }
            return ResName;
        }

        //获取房产名称
        public string GetHouseName(int ID)
        {
            // Returns an empty string when the ID has no row.
            string strHouseName = " Select Top 1 HouseName From Crm_HouseInfo WITH(NOLOCK) Where ID =" + ID.ToString() + " ";
            DataTable oDataTable = new DataTable();
            COSystemLib.DataSource.Query(strHouseName, null, oDataTable);
            string RoomHouseName = string.Empty;
            if (oDataTable.Rows.Count > 0)
            {
                RoomHouseName = oDataTable.Rows[0][0].ToString();
            }
            return RoomHouseName;
        }

        //房产创建日期
        public string GetHouseCreateDate(int ID)
        {
            // Returns CompleteDate as DataRow ToString formats it, so the text follows the server
            // culture; the result is empty when there is no row.
            string strHouseCreateDate = " Select Top 1 CompleteDate From Crm_HouseInfo WITH(NOLOCK) Where ID =" + ID.ToString() + " ";
            DataTable oDataTable = new DataTable();
            COSystemLib.DataSource.Query(strHouseCreateDate, null, oDataTable);
            string HouseCreateDate = string.Empty;
            if (oDataTable.Rows.Count > 0)
            {
                HouseCreateDate = oDataTable.Rows[0][0].ToString();
            }
            return HouseCreateDate;
        }

        //获取房产名称列表
        public string GetHouseNameList(string ID)
        {
            string strHouseName = string.Empty;
            if (!string.IsNullOrEmpty(ID))
            {
                // ID is a comma-separated list of IDs placed inside IN (...).
                string sql = " Select HouseName From Crm_HouseInfo WITH(NOLOCK) Where ID in (" + ID + ") ";
                DataTable oDataTable = new DataTable();
                COSystemLib.DataSource.Query(sql, null, oDataTable);
                for (int i = 0; i < oDataTable.Rows.Count; i++)
                {
                    strHouseName = strHouseName + PublicFuction.CNullToStr(oDataTable.Rows[i]["HouseName"]) + ",";
                }
                // Drops the trailing comma. The names come in whatever order the database returns
                // them.
                if (strHouseName != "")
                {
                    strHouseName = strHouseName.Substring(0, strHouseName.Length - 1);
                }
            }
            return strHouseName;

        }

        #endregion

        /// <summary>
        /// 根据 AncestorID 获取全路径名称
        /// </summary>
        /// <param name="AncestorID"></param>
        /// <returns></returns>
        public string GetResName(string AncestorID)
        {
            string ResKind = string.Empty;
            // Turns the path into an IN list: |0|12|34| becomes ,0,12,34, and then 0,12,34 once
            // the outer commas are trimmed. Dashes are accepted as separators too.
            AncestorID = AncestorID.Replace("|", ",").Replace("-", ",");
            if (AncestorID.StartsWith(","))
            {
                AncestorID = AncestorID.Substring(1);
            }
            if (AncestorID.EndsWith(","))
            {
                AncestorID = AncestorID.Substring(0, AncestorID.Length - 1);
            }
            string sql = "select ResName from CRM_HouseInfo WITH(NOLOCK) where ID in (" + AncestorID + ") order by ID";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            // Names are joined with "->" in ascending ID order, and removing the last two
            // characters strips the trailing arrow, so names A and B give "A->B". An ID with no
            // row, such as 0, adds nothing.
            foreach (DataRow dr in dt.Rows)
            {

                ResKind = ResKind + dr[0].ToString() + "->";
            }
            if (ResKind.Length > 0)
            {
                ResKind = ResKind.Substring(0, ResKind.Length - 2);
            }
            return ResKind;
        }

        /// <summary>
        /// 返回此房产对应的DB上的ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public long GetIDInSubDB(long id)
        {
            // Returns SubHouseID when it is non-zero and the given id otherwise; -1 means the
            // house was not found.
            string sql = "select SubHouseID from CRM_HouseInfo WITH(NOLOCK) where ID=" + id;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                long subID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["SubHouseID"]);
                return subID == 0 ? id : subID;
            }
            return -1;
        }

        /// <summary>
        /// 返回此房产所在的DB
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public long GetSubDBID(long id)
        {
            // Returns the DBID of the house, or -1 when the house is not found.
            string sql = "select DBID from CRM_HouseInfo WITH(NOLOCK) where ID=" + id;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["DBID"]);
            }
            return -1;
        }

        public string GetPrecinctShortName(long precinctID)
        {
            // Returns an empty string when the precinct has no row.
            string sql = "select HouseShortName from CRM_HouseInfo WITH(NOLOCK) where ID =" + precinctID;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            string shortName = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                shortName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseShortName"]);
            }
            return shortName;
        }

        public bool IsRoom(string ResKind)
        {
            bool isRoom = false;
            // Only kinds 5 to 9 count as rooms. Kind 13, which the icon and batch-update code
            // group with rooms, returns false here.
            if (ResKind == "5" || ResKind == "6" || ResKind == "7" || ResKind == "8" || ResKind == "9")
            {
                isRoom = true;
            }
            return isRoom;
        }

        /// <summary>
        /// 将顶级资源绑定到大类控件中。
        /// </summary>
        /// <param name="ddlTmp">System.Web.UI.WebControls.ListControl</param>
        /// <param name="General">
        /// 要选中的默认值,为null或""时,不进行设置.
        /// </param>
        public void BandRootHouseForHtml(System.Web.UI.WebControls.ListControl ddlTmp, string General)
        {

            // Binding errors are swallowed so the page still renders. The selection step below
            // then works on whatever items the control already holds.
            try
            {
                DataTable dt = getRootHouse();

                // The text comes from ResName and the values from ID of the houses that
                // getRootHouse returns.
                ddlTmp.DataMember = "CRM_HouseInfo";
                ddlTmp.DataSource = dt;
                ddlTmp.DataTextField = "ResName";
                ddlTmp.DataValueField = "ID";

                ddlTmp.DataBind();

                // A DropDownList gets the placeholder 0 appended and selected, so without General
                // it shows the placeholder.
                if (ddlTmp is DropDownList)
                {
                    ddlTmp.Items.Add(new System.Web.UI.WebControls.ListItem("---请选择---", "0"));
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
            catch
            {
            }

            // A matching General value replaces any earlier selection; an unmatched one leaves the
            // selection as it was.
            if (General != null && General != "")
            {
                ListItem li = ddlTmp.Items.FindByValue(General);
                if (li != null)
                {
                    ddlTmp.ClearSelection();
                    li.Selected = true;
                }
            }

        }

        /// <summary>
        /// 获取计费面积
        /// </summary>
        /// <param name="RoomDetailID"></param>
        /// <returns></returns>
        public string GetChargeArea(string RoomDetailID)
        {
            // RoomDetailID is sent as text and compared against the ID column.
            string sql = " select * from CRM_RoomDetail WITH(NOLOCK) where ID=@RoomDetailID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@RoomDetailID", SqlDbType.VarChar, 50, RoomDetailID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, dt);
            string ResKind = "0.00";
            // Returns "0.00" unless exactly one row is found with a non-empty ChargeArea.
            if (dt != null && dt.Rows.Count == 1)
            {
                if (dt.Rows[0]["ChargeArea"].ToString() != "")
                {
                    ResKind = dt.Rows[0]["ChargeArea"].ToString();
                }
            }
            return ResKind;
        }

        public string GetMaxOrderID(string ParentID)
        {
            // Finds the next OrderID under ParentID. If ParentID's own parent is a building
            // (ResKind 3), the maximum is taken over every room under any child of that building,
            // so OrderIDs stay unique across the building. For example, if units 7 and 8 of one
            // building hold rooms numbered up to 12 and 20, adding under unit 7 returns 21.
            // Otherwise @BuildingID stays null and only ParentID's direct children count; with no
            // children the result is 1.
            string sql = " declare @MaxOrderID int,@BuildingID bigint " +
                " select @BuildingID = b.ID from CRM_HouseInfo a WITH(NOLOCK) join CRM_HouseInfo b WITH(NOLOCK) on a.ParentID=b.ID " +
                " where b.ResKind='3' and a.ID= @ParentID --大楼不能有重复的房间OrderID \n" +
                " select @MaxOrderID = max(OrderID) from CRM_HouseInfo WITH(NOLOCK) where ParentID=@ParentID" +
                " Or ParentID IN(select ID from CRM_HouseInfo WITH(NOLOCK) where parentID=@BuildingID)" +
                " select @MaxOrderID = isnull(@MaxOrderID,0)+1 " +
                " select @MaxOrderID as MaxOrderID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParentID", SqlDbType.VarChar, 50, ParentID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, dt);
            string MaxOrderID = "1";
            // Falls back to "1" if the query does not return exactly one row.
            if (dt != null && dt.Rows.Count == 1)
            {
                MaxOrderID = dt.Rows[0]["MaxOrderID"].ToString();
            }
            return MaxOrderID;
        }

        /// <summary>
        /// 获取最大序号
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public DataTable GetMaxOrderID(long ParentID)
        {
            DataTable dt = new DataTable();
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParentID", SqlDbType.BigInt, 8, ParentID);
            // Returns the result table of CRM_HouseInfo_GetMaxOrderID unchanged.
            DataSource.RunProc("CRM_HouseInfo_GetMaxOrderID", paras, dt);
            return dt;
        }

        public ReturnCode CanDelHouse(long HouseID)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                ParameterList paras = new ParameterList();
                // @ErrMsg must stay the first parameter, because the message is read back by
                // position with getParameter(0).
                paras.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
                paras.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                returnCode = COSystemLib.DataSource.RunProc("House_House_CanDel", paras);
                // Summary is set to "true" when Code is 0, to the procedure's own message for
                // codes at or below -9010, and to the fixed text from ReturnMessage for any other
                // code.
                if (returnCode.Code == 0)
                {
                    returnCode.Summary = "true";
                }
                else if (returnCode.Code <= -9010)
                {
                    returnCode.Summary = paras.getParameter(0).Value.ToString();
                }
                else
                {
                    returnCode.Summary = ReturnMessage(returnCode.Code);
                }
                paras.clareParameters();
                return returnCode;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 删除房产，并清除缓存
        /// </summary>
        /// <returns></returns>
        public ReturnCode DelHouse(Int32 reskind, long houseID, long parentID, out DataTable dtAncestor)
        {
            // Deletes through House_House_DeleteHouse as the current SystemUsers user.
            ParameterList paras = new ParameterList();
            paras.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rtnCode = new ReturnCode();
            rtnCode = COSystemLib.DataSource.RunProc("House_House_DeleteHouse", paras, dt);
            // dtAncestor receives the procedure's table whether or not the delete succeeded.
            dtAncestor = dt;
            // Only a positive code clears the cache, using the caller's kind and parent ID.
            if (rtnCode.Code > 0)
            {
                ClearHouseCache(reskind, parentID);
            }
            return rtnCode;
        }
        public string ReturnMessage(int Code)
        {
            // Codes -1 to -11 name the kind of record that blocks deletion, 0 gives "true", and
            // any other code gives a generic refusal.
            string strMessage = "true";
            switch (Code)
            {
                case 0:
                    strMessage = "true";
                    break;
                case -1:
                    strMessage = "该房产已存在验收计划，不能删除！";
                    break;
                case -2:
                    strMessage = "该房产已登记业主，不能删除！";
                    break;
                case -3:
                    strMessage = "该房产已存在入伙记录，不能删除！";
                    break;
                case -4:
                    strMessage = "该房产已存在入住记录，不能删除！";
                    break;
                case -5:
                    strMessage = "该房产已存在装修记录，不能删除！";
                    break;
                case -6:
                    strMessage = "该房产已存在出租记录，不能删除！";
                    break;
                case -7:
                    strMessage = "该房产已登记车辆，不能删除！";
                    break;
                case -8:
                    strMessage = "该房产已登记仪表，不能删除！";
                    break;
                case -9:
                    strMessage = "该房产已存在抄表记录，不能删除！";
                    break;
                case -10:
                    strMessage = "该房产已存在费用记录，不能删除！";
                    break;
                case -11:
                    strMessage = "该房产已存在缴款记录，不能删除！";
                    break;
                default:
                    strMessage = "该房产暂时不能删除！";
                    break;
            }
            return strMessage;
        }

        /// <summary>
        /// 是否同小区
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="otherHouseID"></param>
        /// <returns></returns>
        public bool IsSamePrecinct(string houseID, string otherHouseID)
        {
            DataTable dt = new DataTable();
            // Each side builds its path without the leading '|' and appends its own ID, so
            // |0|12|34| and house 56 give 0|12|34|56. The query then compares element 2 of the two
            // paths as returned by dbo.Get_StrArrayStrOfIndex. The method returns true only when
            // exactly one row comes back.
            string sql = " select 1 from CRM_HouseInfo a WITH(NOLOCK),CRM_HouseInfo b WITH(NOLOCK) where a.ID= @HouseID" +
                " and  b.ID=@OtherHouseID" +
                " and  dbo.Get_StrArrayStrOfIndex(substring(a.AncestorID,2,len(a.AncestorID)-1)+convert(varchar(10),a.ID),'|',2) " +
                " =dbo.Get_StrArrayStrOfIndex(substring(b.AncestorID,2,len(b.AncestorID)-1)+convert(varchar(10),b.ID),'|',2) \n";
            ParameterList paras = new ParameterList();
            paras.addParameter("@HouseID", SqlDbType.VarChar, 50, houseID);
            paras.addParameter("@OtherHouseID", SqlDbType.VarChar, 50, otherHouseID);
            DataSource.Query(sql, paras, dt);
            return dt.Rows.Count == 1;
        }

        /// <summary>
        /// 是否已经出售
        /// </summary>
        /// <param name="HouseID">房产ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public bool IsSale(string HouseID, string CustomerID)
        {
            bool isSale = false;
            DataTable dt = new DataTable();
            try
            {
                // Returns true when exactly one active sale (TenementStatus '1') of the house
                // belongs to another customer. Any exception also returns true.
                string sql = " select 1 from Wygl_Tenement_Sales WITH(NOLOCK) where HouseID=@HouseID and TenementStatus='1' and CustomerID<>@CustomerID \n";
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
                paras.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
                DataSource.Query(sql, paras, dt);
                if (dt.Rows.Count == 1)
                {
                    isSale = true;
                }
                return isSale;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// 是否已经出租
        /// </summary>
        /// <param name="HouseID">房产ID</param>
        /// <param name="RentCustomerID">客户ID</param>
        /// <returns></returns>
        public bool IsRent(string HouseID, string RentCustomerID)
        {
            bool isRent = false;
            DataTable dt = new DataTable();
            try
            {
                // Checks Wygl_Tenement_RentMaster rows with IsCeased '1' for another renter, using
                // the same exactly-one-row rule and the same true-on-exception as IsSale.
                string sql = " select 1 from Wygl_Tenement_RentMaster WITH(NOLOCK) where HouseID=@HouseID and IsCeased='1' and RentCustomerID<>@RentCustomerID \n";
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
                paras.addParameter("@RentCustomerID", SqlDbType.VarChar, 50, RentCustomerID);
                DataSource.Query(sql, paras, dt);
                if (dt.Rows.Count == 1)
                {
                    isRent = true;
                }
                return isRent;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// 获取房间对应的小区房间ID
        /// </summary>
        /// <param name="RoomID"></param> 
        /// <returns></returns>
        public long GetRootHouse(string RoomID)
        {
            // Walks upward from the room. Each recursive step replaces the current ID with its
            // parent and carries the grandparent as ParentID, until a row with ParentID 0 appears;
            // that row is the top-level house. Room 56 under 34 under 12 (ParentID 0) gives 12,
            // and a house that is already top-level returns itself. Lay only counts the steps down
            // from 5.
            string Sql = @";with  tmp as(
	                            select ID,ParentID,5 Lay from CRM_HouseInfo WITH(NOLOCK) where ID=@RoomID
	                            union all
	                            select a.ParentID as ID ,c.ParentID,Lay-1 as Lay
	                            from CRM_HouseInfo a WITH(NOLOCK) 
		                        join tmp b on a.ID=b.ID
		                        join CRM_HouseInfo c WITH(NOLOCK) on C.ID=a.ParentID
	                            where isnull(a.ParentID,0)>0	
                            )
                            select * from  tmp where ParentID=0 ";

            ParameterList paras = new ParameterList();
            paras.addParameter("@RoomID", SqlDbType.VarChar, 50, RoomID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, paras, dt);
            if (dt.Rows.Count == 0)
            {
                // Returns 0 when the room was not found.
                return 0;
            }
            return COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
        }

        /// <summary>
        /// 获取房间对应的小区房间ID
        /// </summary>
        /// <param name="RoomID"></param> 
        /// <returns>如果全部有效，则返回所有符合有效房产ID，以,分隔符;如果有一个小区无效，则返回0</returns>
        public string GetRootHouses(string RoomID)
        {
            // Does the same walk as GetRootHouse for every ID in the list. ToIdList first rewrites
            // the list as whole numbers before it is placed in the SQL.
            string Sql = @";with  tmp as(
	                            select ID,ParentID,5 Lay from CRM_HouseInfo WITH(NOLOCK) where ID in(" + ToIdList(RoomID) + @")
	                            union all
	                            select a.ParentID as ID ,c.ParentID,Lay-1 as Lay
	                            from CRM_HouseInfo a WITH(NOLOCK) 
		                        join tmp b on a.ID=b.ID
		                        join CRM_HouseInfo c WITH(NOLOCK) on C.ID=a.ParentID
	                            where isnull(a.ParentID,0)>0	
                            )
                            select * from  tmp where ParentID=0 ";

            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            if (dt == null || dt.Rows.Count == 0)
            {
                // Returns "0" only when no top-level house is found at all.
                return "0";
            }
            string result = "";
            foreach (DataRow dr in dt.Rows)
            {
                // IDs are joined with commas and not de-duplicated, so two rooms of precinct 12
                // give "12,12". Substring drops the leading comma.
                result = result + "," + dr["ID"].ToString();
            }
            result = result.Substring(1, result.Length - 1);
            return result;
        }

        private static string ToIdList(string ids)
        {
            // Splits on commas, trims each piece and round-trips it through CStrToInt64, so " 5,
            // 7" becomes "5,7". A null list is treated as an empty string.
            return string.Join(",", (ids ?? string.Empty).Split(',').Select(s => PublicFuction.CStrToInt64(s.Trim()).ToString()).ToArray());
        }

        /// <summary>
        /// 筛选了数据，以供在界面通过直接点上或下一条记录
        /// </summary>
        /// <param name="HouseID"></param> 
        public void selectHouseID(string HouseID, string Condition, out string PreHouseID, out string NextHouseID)
        {
            string strSql = string.Empty;
            // User "1" navigates over all rooms; other users only over rooms matched by the grant
            // join.
            if (HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql = " select a.HouseID from CRM_RoomInfo a WITH(NOLOCK) \n " +
                " inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n " +
                " where 1=1 \n";
            }
            else
            {
                strSql = " select a.HouseID from CRM_RoomInfo a WITH(NOLOCK) \n " +
                " inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n " +
                " inner join CRM_OperatorHouse c WITH(NOLOCK) on \n " +
                " c.AncestorID like '%|'+convert(varchar(20),b.id)+'|%' " +
                " or (b.id=c.HouseID) " +
                " or b.AncestorID like +'%|'+convert(varchar(20),c.HouseID)+'|%' " +
                " where 1=1 \n";
                strSql += " and c.OperatorCode = '" + HttpContext.Current.Session["UserID"].ToString() + "'";
            }

            // Condition is appended as SQL text and must not be null, since its Length is read.
            if (Condition.Length > 0)
            {
                strSql += Condition + " \n";
            }
            // OrderStr and then ID fix the navigation order.
            strSql += " order by b.OrderStr,b.ID \n";

            DataTable dt = new DataTable();
            try
            {
                DataSource.Query(strSql, null, dt);
                // With a single row, both neighbours are the house itself.
                if (dt.Rows.Count == 1)
                {
                    PreHouseID = HouseID;
                    NextHouseID = HouseID;
                }
                else
                {
                    // At the first row the previous house is the house itself, and at the last row
                    // the next house is the house itself. For rows 5, 9, 14 and HouseID "9", the
                    // search below gives previous "5" and next "14".
                    if (dt.Rows[0]["HouseID"].ToString() == HouseID)
                    {
                        PreHouseID = HouseID;
                        NextHouseID = dt.Rows[1]["HouseID"].ToString();
                    }
                    else if (dt.Rows[dt.Rows.Count - 1]["HouseID"].ToString() == HouseID)
                    {
                        PreHouseID = dt.Rows[dt.Rows.Count - 2]["HouseID"].ToString();
                        NextHouseID = HouseID;
                    }
                    else
                    {
                        int rightIndex = 0;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i]["HouseID"].ToString() == HouseID)
                            {
                                rightIndex = i;
                                break;
                            }
                        }
                        PreHouseID = dt.Rows[rightIndex - 1]["HouseID"].ToString();
                        NextHouseID = dt.Rows[rightIndex + 1]["HouseID"].ToString();
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取资源全路径，不含小区
        /// 如小区的某个地方，传入地方的ID号，返回 栋->单元->房间 这样的数据。
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetAncestorID(string HouseID)
        {
            // Strips the first three characters of the path and appends the house's own ID. Path
            // |0|12|34| (length 9) becomes 12|34|, and then 12|34|56 for house 56. A top-level
            // house with path |0| yields just its own ID.
            string AncestorID = string.Empty;
            string sql = "select substring(AncestorID,4,len(AncestorID)-2) + convert(varchar(20),ID) AncestorID from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, dt);
            if (dt.Rows.Count > 0)
            {
                AncestorID = dt.Rows[0][0].ToString();
            }
            return AncestorID;

        }

        /// <summary>
        /// 获取上级房产
        /// </summary>
        /// <param name="HouseID">房产ID</param>
        /// <returns></returns>
        public string FindFatherID(string HouseID)
        {
            string sql = " select ParentID from CRM_HouseInfo WITH(NOLOCK) where ID= @HouseID";
            DataTable dt = new DataTable();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
                DataSource.Query(sql, paras, dt);
                // An unknown house makes Rows[0] throw, and that comes back as an empty string.
                return dt.Rows[0]["ParentID"].ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

        /*查找当前房吸纳有效账单客户*/
        //账单客户是业主或者是租客
        public string FindChargeCustomer(string HouseID)
        {
            // Collects active renters (IsCeased '1') and active owners (TenementStatus '1') of the
            // house and returns the first CustomerID among the combined rows. Returns "-1" when
            // there are none or the query fails.
            string sql = " select RentCustomerID as CustomerID from Wygl_Tenement_RentMaster WITH(NOLOCK) where IsCeased='1' and HouseID=@HouseID \n" +
                " union all \n" +
                " select CustomerID from Wygl_Tenement_Sales WITH(NOLOCK) where TenementStatus='1' and HouseID=@HouseID \n";
            DataTable dt = new DataTable();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
                DataSource.Query(sql, paras, dt);
                return dt.Rows[0]["CustomerID"].ToString();
            }
            catch (Exception)
            {
                return "-1";
            }
        }

        /// <summary>
        /// 递归获取HouseID的子孙HouseID
        /// </summary>
        /// <param name="HouseID"></param>
        private void recursionHouseID(int HouseID, ArrayList GrantedHouses)
        {
            // Adds the house once, then recurses into each child found by ParentID, so the list
            // ends up holding the house and all its descendants in depth-first order. Each node
            // costs one query.
            if (GrantedHouses.IndexOf(HouseID) == -1)
            {
                GrantedHouses.Add(HouseID);
            }

            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query("select ID from CRM_HouseInfo WITH(NOLOCK) where ParentID = " + HouseID, null, dtResult);
            if (dtResult.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                int ParentID = COSystemLib.Base.PublicFuction.CStrToInt(dtResult.Rows[i]["ID"].ToString());
                recursionHouseID(ParentID, GrantedHouses);
            }
        }

        /// <summary>
        /// 获取当前操作员对应的具体权限范围内的所有房产数据构成的数组。
        /// </summary>
        /// <returns></returns>
        public ArrayList GetGrantedHouses()
        {
            ArrayList GrantedHouses = new ArrayList();
            PublicFrame pf = new PublicFrame(Session);
            // A super operator gets an empty list; other users get one path per grant row.
            if (!pf.IsSuperOperator())
            {
                string strUserID = PublicFuction.CNullToStr(Session["userId"]).Trim();
                // Each grant becomes its full path with a trailing pipe, so AncestorID |0|12| with
                // HouseID 34 gives |0|12|34|.
                string sql = "select AncestorID + Convert(varchar(8),HouseID) + '|' ResID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode = '" + strUserID + "'";
                DataTable dtHouse = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dtHouse);
                for (int i = 0; i < dtHouse.Rows.Count; i++)
                {
                    string ResID = dtHouse.Rows[i][0].ToString();
                    // A leading |0 is removed, so |0|12|34| becomes |12|34|.
                    if (ResID.StartsWith("|0"))
                    { ResID = ResID.Replace("|0", string.Empty); }

                    GrantedHouses.Add(ResID);
                }
            }

            return GrantedHouses;
        }

        /// <summary>
        /// 构造查询房产记录的授权查询条件。
        /// </summary>
        /// <returns></returns>
        public string GetGrantedRoomsQueryCondition()
        {
            // The condition is cached in the session under a key that includes the user ID. It is
            // built once, and later calls in the same session reuse it unchanged.
            string sessionKey = "GrantedRoomsQueryCondition" + Session["UserID"].ToString();
            string GrantedRoomsQueryCondition = string.Empty;

            object sessionValue = Session[sessionKey];
            if (sessionValue != null)
            {
                GrantedRoomsQueryCondition = sessionValue.ToString();
                return GrantedRoomsQueryCondition;
            }

            ArrayList GrantedHouses = GetGrantedHouses();
            foreach (string str in GrantedHouses)
            {
                // Each granted path becomes a prefix LIKE on y.AncestorID + y.ID + '|', so the
                // caller's SQL must have a table aliased y. Two paths A and B give one test like
                // 'A%' and one like 'B%', joined by or.
                GrantedRoomsQueryCondition = GrantedRoomsQueryCondition + "y.AncestorID + convert(varchar(20),y.ID) + '|' like '" + str + "%' or ";
            }

            // Removes the trailing " or ". With no grants the condition is empty, and that empty
            // string is cached too.
            if (GrantedRoomsQueryCondition.Length > 0)
                GrantedRoomsQueryCondition = GrantedRoomsQueryCondition.Substring(0, GrantedRoomsQueryCondition.Length - 4);

            Session[sessionKey] = GrantedRoomsQueryCondition;

            return GrantedRoomsQueryCondition;
        }

        /// <summary>
        /// 以平级房产构造查询条件。
        /// </summary>
        /// <param name="HouseInfos"></param>
        /// <returns></returns>
        public string GetGrantedHouseString(string HouseInfos)
        {
            string strHouse = string.Empty;

            // With explicit houses, '-' in each comma-separated entry is turned into '|' and the
            // entry becomes a prefix LIKE on y.AncestorID + x.HouseID + '|', so -0-12- becomes
            // like '|0|12|%'. The clauses are OR'd inside a single and ( ... ) group.
            if (HouseInfos != null && HouseInfos.Length > 0)
            {
                strHouse += " and ( ";
                HouseInfos = HouseInfos.Replace("-", "|");
                string[] houses = HouseInfos.Split(',');

                for (int i = 0; i < houses.Length; i++)
                {
                    strHouse += " (y.AncestorID + convert(varchar(10),x.HouseID) + '|' like '" + houses[i] + "%') ";

                    if (i != houses.Length - 1)
                        strHouse += " or ";
                }
                strHouse += " )\r\n";
            }
            else
            {
                // Without explicit houses, super operators get no restriction. Other users keep
                // rows with an empty x.HouseID plus rows inside their granted paths; if they have
                // no grants, only rows with an empty x.HouseID remain.
                PublicFrame pf = new PublicFrame(Session);
                if (!pf.IsSuperOperator())
                {
                    string GrantedRooms = GetGrantedRoomsQueryCondition();
                    if (GrantedRooms.Length > 0)
                        strHouse = strHouse + " and ((isnull(x.HouseID,'') <> '' and (" + GrantedRooms + ")) or (isnull(x.HouseID,'') = ''))\r\n";
                    else
                        strHouse = strHouse + " and (isnull(x.HouseID,'') = '')\r\n";
                }
            }

            return strHouse;
        }

        /// <summary>
        /// 对下层资源进行批修改
        /// </summary>
        public void BatchUpdate(string SelfID, string isBelongFloor, string BelongFloor,
            string isRoomDetailID, string RoomDetailID,
            string isHouseType, string HouseType,
            string isChargeArea, string ChargeArea,
            string HelpInput, string isHelpInput,
            string isResComment, string ResComment)
        {
            // Forwards with isResKind and isHouseKind set to "0", so this overload never changes
            // the kind or the house kind.
            BatchUpdate(SelfID, isBelongFloor, BelongFloor, "0", "", isRoomDetailID, RoomDetailID, isHouseType, HouseType, isChargeArea, ChargeArea, HelpInput, isHelpInput, isResComment, ResComment, "0", "");
        }

        /// <summary>
        /// 对下层资源进行批修改
        /// </summary>
        public void BatchUpdate(string SelfID, string isBelongFloor, string BelongFloor, string isResKind, string ResKind,
            string isRoomDetailID, string RoomDetailID,
            string isHouseType, string HouseType,
            string isChargeArea, string ChargeArea,
            string HelpInput, string isHelpInput,
            string isResComment, string ResComment, string isHouseKind, string HouseKind)
        {
            ParameterList paras = new ParameterList();
            // Each flag equal to "1" adds one assignment and its parameter; any other value leaves
            // that column alone.
            string sql = " update CRM_RoomInfo set \n";
            if (isBelongFloor == "1")
            {
                sql += " BelongFloor=@BelongFloor,";
                paras.addParameter("@BelongFloor", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(BelongFloor));
            }
            if (isRoomDetailID == "1")
            {
                sql += " RoomDetailID=@RoomDetailID,";
                paras.addParameter("@RoomDetailID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(RoomDetailID));
            }
            if (isHouseType == "1")
            {
                sql += " HouseType=@HouseType,";
                paras.addParameter("@HouseType", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HouseType));
            }
            if (isHouseKind == "1")
            {
                sql += " HouseKind=@HouseKind,";
                paras.addParameter("@HouseKind", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(HouseKind));
            }


            if (isChargeArea == "1")
            {
                sql += " ChargeArea=@ChargeArea,";
                paras.addParameter("@ChargeArea", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ChargeArea));
            }
            if (isHelpInput == "1")
            {
                sql += " HelpInput=@HelpInput,";
                paras.addParameter("@HelpInput", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(HelpInput));
            }
            // Removes the last comma. With no flags set the statement would be incomplete, which
            // is why it only runs when at least one flag is set.
            sql = sql.Substring(0, sql.Length - 1);
            // Targets the room rows of every house whose path contains |SelfID|, that is, all
            // descendants of SelfID but not SelfID itself.
            sql = sql + "\n from CRM_RoomInfo a \n " +
                " inner join CRM_HouseInfo b on a.HouseID=b.ID \n " +
                " where b.AncestorID like '%|' + @SelfID + '|%' \n";
            paras.addParameter("@SelfID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(SelfID));

            ParameterList paras2 = new ParameterList();
            string sql2 = " update CRM_HouseInfo set ";
            if (isResKind == "1")
            {
                sql2 = sql2 + " ResKind=@ResKind,";
                paras2.addParameter("@ResKind", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ResKind));
            }
            if (isResComment == "1")
            {
                sql2 = sql2 + " ResComment=@ResComment,";
                paras2.addParameter("@ResComment", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(ResComment));
            }
            sql2 = sql2.Substring(0, sql2.Length - 1);
            // The house-level update touches only room kinds 5 to 9 and 13 that lie below SelfID
            // and are not the parent of any house.
            sql2 = sql2 + " where ResKind in ('5','6','7','8','9','13')  and ID NOT IN(SELECT parentid FROM CRM_HouseInfo) AND AncestorID like '%|' + @SelfID + '|%' ";
            paras2.addParameter("@SelfID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(SelfID));

            try
            {
                // The two statements run one after the other without a shared transaction. If the
                // room update fails, the house update that already ran stays applied.
                if (isResComment == "1" || isResKind == "1")
                {
                    COSystemLib.DataSource.Execute(sql2, paras2);
                }
                if (isBelongFloor == "1" || isRoomDetailID == "1" || isHouseType == "1" || isHouseKind == "1" || isChargeArea == "1" || isHelpInput == "1")
                {
                    COSystemLib.DataSource.Execute(sql, paras);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        public DataTable GetHouseList(string AncestorID, string Condition)
        {
            // A null or empty AncestorID becomes "0". Since every path starts with |0|, that
            // selects every house that has a room row.
            AncestorID = string.IsNullOrEmpty(AncestorID) ? "0" : AncestorID;

            StringBuilder sql = new StringBuilder();

            // RentStatusName is computed in SQL with the same labels GetRoomRentStatusName uses,
            // plus one for code 4.
            sql.AppendLine("select distinct A.ID,A.HouseName,A.OrderStr,case B.RentStatus when 0 then '待租' when 1 then '不可租' when 2 then '已租' when 3 then '待审核' when 4 then '预留' end as RentStatusName");
            sql.AppendLine(" ,B.HouseId ,B.RentStatus,B.FloorSpace,B.ChargeArea ,J.ParamFlagName as roomStatusName ");
            sql.AppendLine(" ,D.ParamValueName as HouseKindName  ,e.ParamValueName as housetypeName,h.RoomDetailName,G.CustomerName as Owner,F.CustomerID as OwnerID,b.PrecinctID");

            sql.AppendLine(" from Crm_HouseInfo A WITH(NOLOCK) ");
            // The inner join keeps only houses that have a CRM_RoomInfo row.
            sql.AppendLine("     Join Crm_RoomInfo B WITH(NOLOCK) On A.ID=B.HouseID ");

            sql.AppendLine("     left join System_ParamValue D WITH(NOLOCK) On B.housetype= D.ParamValueID and D.ParamTypeID in ('1019')");

            sql.AppendLine("     left join System_ParamValue E WITH(NOLOCK) on B.HouseKind = E.ParamValueID and E.ParamTypeID in ('1035')");

            sql.AppendLine("     left Join Wygl_Tenement_Sales F WITH(NOLOCK) on A.ID = F.HouseID AND f.TenementStatus = 1");
            sql.AppendLine("     left join Wygl_Tenement_CustomerInfo G WITH(NOLOCK) on F.CustomerID = G.ID ");
            sql.AppendLine("     Left join CRM_RoomDetail H WITH(NOLOCK) on B.RoomDetailId=H.ID");
            sql.AppendLine("     left join System_ParamValue J WITH(NOLOCK) ON B.RoomStatus = J.ParamValue and J.ParamTypeID='90100635'");

            sql.AppendLine("where ");
            // Matches the given house and every house below it.
            sql.AppendLine("       (   A.AncestorID like '%|' + @AncestorID + '|%'  or A.ID=@AncestorID )");
            // Condition follows the WHERE test on its own line and must start with and or or.
            sql.AppendLine(Condition);
            sql.AppendLine("order by  A.OrderStr");
            sql.AppendLine("");

            ParameterList paras = new ParameterList();
            paras.addParameter("@AncestorID", SqlDbType.VarChar, 50, AncestorID);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), paras, dt);

            return dt;
        }


        public DataTable GetHouseItemList(string AncestorID, string Condition)
        {

            StringBuilder sql = new StringBuilder();

            sql.AppendLine("SELECT A.ID,A.HouseName,B.SubConnConfigID,C.ParamValueName as url FROM Crm_HouseInfo AS A WITH(NOLOCK)  ");
            sql.AppendLine("LEFT JOIN Wygl_System_SubPrecinctConfig AS B WITH(NOLOCK) ON A.ID=B.PrecinctID  ");
            // Each top-level house gets its sub-connection config and the matching URL parameter.
            // A house with no config is matched against ParamValue 0.
            sql.AppendLine("LEFT JOIN System_ParamValue AS C WITH(NOLOCK) ON ParamTypeID='35050519' and C.ParamValue=ISNULL(B.SubConnConfigID,0)  ");
            sql.AppendLine("WHERE A.AncestorID='|0|' ");
            sql.AppendLine(Condition);
            sql.AppendLine("order by  A.OrderStr");
            sql.AppendLine("");

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }
        /// <summary>
        /// 获取归属部门名称
        /// </summary>
        /// <param name="AncestorID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable GetHouseDepartmentName(string AncestorID, string Condition)
        {

            StringBuilder sql = new StringBuilder();

            sql.AppendLine("SELECT A.ID,A.HouseName,B.DepartmentName,C.ParamValue as url FROM Crm_HouseInfo AS A WITH(NOLOCK)     ");
            sql.AppendLine("LEFT JOIN System_Department AS B WITH(NOLOCK) ON A.DepartmentID=B.ID   ");
            // This join filters only by parameter type, so every top-level house row repeats once
            // per parameter row of that type.
            sql.AppendLine("LEFT JOIN System_ParamValue AS C WITH(NOLOCK) ON ParamTypeID='35050525'  ");
            sql.AppendLine("WHERE A.AncestorID='|0|' ");
            sql.AppendLine(Condition);
            sql.AppendLine("order by  A.OrderStr");
            sql.AppendLine("");

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        public DataTable GetHouseList(string Condition)
        {
            // Same as GetHouseList with path "0", which covers every house that has a room row.
            return GetHouseList("0", Condition);
        }

        public ReturnCode UpdateRoomRentStatus(string HouseIds, string RentStatus)
        {
            // An empty ID list does nothing and returns a default ReturnCode.
            if (string.IsNullOrEmpty(HouseIds))
            {
                ReturnCode returnCode = new ReturnCode();
                return returnCode;
            }

            // Normalises the list so only whole numbers reach the IN clauses below.
            HouseIds = ToIdList(HouseIds);

            StringBuilder sql = new StringBuilder();

            // ChangeContent is set only for statuses 0, 1 and 4; for any other value it stays NULL
            // in the log row.
            sql.AppendLine("declare  @NewRentStatus int ,  @ChangeContent nvarchar(255)");
            sql.AppendLine("set @NewRentStatus=@RentStatus");
            sql.AppendLine("if(@NewRentStatus=0)	set @ChangeContent='待租房源'");
            sql.AppendLine("else if(@NewRentStatus=1)	set @ChangeContent='不可租房源'");
            sql.AppendLine("else if(@NewRentStatus=4)	set @ChangeContent='预留房源'");
            sql.AppendLine("begin transaction");

            sql.AppendLine("     insert into Wygl_Rent_RoomRentStatusChangeDetail ");
            sql.AppendLine("             (HouseId,OrgRentStatus,NewRentStatus,ChangeContent,OperatorUserID,OperatorDate,PrevOperatorDate)");
            // Logs one row per room. The old status is the room's current RentStatus, or the last
            // logged new status when that is null. PrevOperatorDate is the time of the house's
            // latest log entry, or now when there is none.
            sql.AppendLine("     select distinct a.houseId,isnull( a.rentstatus,b.NewRentStatus),@NewRentStatus,@ChangeContent,");
            // The session user ID is written into the SQL text as the operator.
            sql.AppendLine(HttpContext.Current.Session["UserID"].ToString() + ",Getdate(),isnull(b.OperatorDate,Getdate()) ");
            sql.AppendLine("         from Crm_roomInfo a	WITH(NOLOCK) ");
            sql.AppendLine("         left join Wygl_Rent_RoomRentStatusChangeDetail b WITH(NOLOCK) on a.houseId=b.houseId");
            // The latest log row for each house is the one with the highest id.
            sql.AppendLine("             and  b.id in( ");
            sql.AppendLine("                     select max(id) from Wygl_Rent_RoomRentStatusChangeDetail WITH(NOLOCK) group by houseID having HouseId in (" + HouseIds + ")");
            sql.AppendLine("                         )");

            sql.AppendLine("     where a.HouseId in(" + HouseIds + ")");
            // @@Error is checked after the insert and again after the update, and each check rolls
            // back on failure.
            sql.AppendLine("     if @@Error<>0  begin   rollback transaction  end");

            // The status change itself applies to every listed room, after the history rows have
            // been written.
            sql.AppendLine("     update Crm_RoomInfo Set RentStatus=@NewRentStatus	where HouseId in(" + HouseIds + ")");
            sql.AppendLine("     if @@Error<>0  begin   rollback transaction  end ");
            sql.AppendLine("commit transaction");

            ParameterList paras = new ParameterList();
            // @RentStatus is sent as text and converted when it is assigned to the int variable.
            paras.addParameter("@RentStatus", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(RentStatus));

            return DataSource.Execute(sql.ToString(), paras);
        }

        /// <summary>
        /// 出租率统计
        /// </summary>
        /// <param name="HouseID">批量的HouseID号,用逗号分隔。</param>
        /// <param name="statDate"></param>
        /// <returns></returns>
        public DataTable GetRentRate(string HouseID, DateTime statDate)
        {
            ParameterList parameter = new ParameterList();
            // HouseID is a comma-separated list of at most 800 characters, passed to Rent_RentRate
            // together with the statistics date.
            parameter.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);
            parameter.addParameter("@StatDate", SqlDbType.DateTime, 8, statDate);

            DataTable dt = new DataTable();
            DataSource.RunProc("Rent_RentRate", parameter, dt);
            return dt;
        }

        /// <summary>
        /// 按计数日期，返回每一个日期的出租情况和业绩统计；
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public DataTable GetRentHouseSummary(string HouseID, DateTime BeginDate, DateTime endDate)
        {
            ParameterList parameter = new ParameterList();
            // Uses the same house-list format as GetRentRate, with a date range for
            // Rent_RentHouseSummary.
            parameter.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);
            parameter.addParameter("@BeginDate", SqlDbType.DateTime, 8, BeginDate);
            parameter.addParameter("@EndDate", SqlDbType.DateTime, 8, endDate);

            DataTable dt = new DataTable();
            DataSource.RunProc("Rent_RentHouseSummary", parameter, dt);
            return dt;
        }

        /// <summary>
        /// 房间类型
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetRoomDetail(string condition)
        {
            string sql = "select ID, RoomDetailName, ChargeArea from CRM_RoomDetail WITH(NOLOCK) where 1=1 ";
            // condition is appended as SQL text after where 1=1, so it should start with and.
            sql += condition;

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取还可用于续租的房间
        /// </summary>
        /// <param name="ownerCustomerID"></param>
        /// <returns></returns>
        public DataTable QueryHouses(string ownerCustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // Combines two sources with UNION, which also removes exact duplicates. The first
                // is houses the customer owns (TenementStatus '1', TableFlag '0'); the second is
                // houses they rent (IsCeased '1', TableFlag '1', with empty FromDate and ToDate).
                // Both require rentStatus 0 on the room row.
                string sql = " select a.HouseID,b.HouseName,a.ContractID,a.ContractDate,a.FromDate,a.ToDate,'0' TableFlag from Wygl_Tenement_Sales a WITH(NOLOCK) \n " +
                    " left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n " +
                    " left join CRM_RoomInfo c WITH(NOLOCK) on b.ID=c.HouseID \n " +
                    " where a.CustomerID=@CustomerID and a.TenementStatus='1' and c.rentStatus=0 \n " +
                    " union \n" +
                    " select a.HouseID,b.HouseName,a.ContractID,a.BeginDate ContractDate,'' FromDate,'' ToDate,'1' TableFlag from Wygl_Tenement_RentMaster a WITH(NOLOCK) \n " +
                    " left join  CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n " +
                    " left join CRM_RoomInfo c WITH(NOLOCK) on b.ID=c.HouseID \n " +
                    " where a.RentCustomerID=@CustomerID and a.IsCeased='1' and c.rentStatus=0 \n ";
                ParameterList paras = new ParameterList();
                paras.addParameter("@CustomerID", SqlDbType.VarChar, 50, ownerCustomerID);
                ReturnCode returnCode = DataSource.Query(sql, paras, dt);
                // A null table is raised with the query's message.
                if (dt == null)
                {
                    throw new Exception(returnCode.Message);
                }
                return dt;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 房产出租状态
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public bool CanRent(string houseID)
        {
            string sqlIsRented = "select RentStatus from Crm_RoomInfo WITH(NOLOCK) where HouseID =@houseid";
            ParameterList paras = new ParameterList();
            paras.addParameter("@houseid", SqlDbType.VarChar, 50, houseID);
            DataTable dtIsRented = new DataTable();
            // The parameter name @houseid is declared in lower case, so it still matches after the
            // whole statement is lower-cased.
            DataSource.Query(sqlIsRented.ToLower(), paras, dtIsRented);
            if (dtIsRented.Rows.Count > 0)
            {
                // Returns true only when RentStatus is 0; a house without a room row returns
                // false.
                return dtIsRented.Rows[0][0].ToString() == "0";
            }
            return false;
        }

        public bool CanRent(string houseID, string contractID)
        {
            // Returns true when the house is already in this contract, or when its room is free to
            // rent (RentStatus 0).
            string sqlIsRented = @"if exists(select 1 from Wygl_Rent_RentContractHouse WITH(NOLOCK) where houseID=@houseid and ContractID=@contractid)
   select 1 
else 
 select 1 from Crm_RoomInfo WITH(NOLOCK) where houseID=@houseid" + " and RentStatus=0  \n";
            ParameterList paras = new ParameterList();
            paras.addParameter("@houseid", SqlDbType.VarChar, 50, houseID);
            paras.addParameter("@contractid", SqlDbType.VarChar, 50, contractID);
            DataTable dtIsRented = new DataTable();
            DataSource.Query(sqlIsRented.ToLower(), paras, dtIsRented);
            return dtIsRented.Rows.Count > 0;
        }

        /// <summary>
        /// 房产大数据下载功能
        /// </summary>
        /// <param name="parentHouseID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public System.Data.DataTable HouseInfoDownLoad(long parentHouseID, long userID)
        {
            ParameterList paras = new ParameterList();
            // Runs Crm_HouseInfoDownLoad for the house subtree and user, and returns its table.
            paras.addParameter("@ParentHouseID", SqlDbType.BigInt, 8, parentHouseID);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.RunProc("Crm_HouseInfoDownLoad", paras, dt);
            return dt;
        }

        /// <summary>
        /// 根据小区名获得小区的拼音首字母
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="precinctName"></param>
        /// <returns></returns>
        public string GetPrecinctPY(long precinctID, string precinctName)
        {
            string py = "";
            string sql = "";
            ParameterList paras = new ParameterList();
            DataTable dt = new DataTable();
            // A positive precinctID reads the stored py column. A ReturnCode of 100 is what counts
            // as success here, and no row gives an empty string.
            if (precinctID > 0)
            {
                sql = "select * from CRM_HouseInfo WITH(NOLOCK) where ID=@PrecinctID";
                paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
                if (DataSource.Query(sql, paras, dt).Code == 100 && dt != null && dt.Rows.Count > 0)
                {
                    py = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["py"]);
                }
                return py;
            }
            else
            {
                // Otherwise the initials are computed from the name by dbo.fun_getPY. precinctName
                // must not be null, since its Length sizes the parameter.
                sql = " select dbo.fun_getPY(@PrecinctName) as py ";
                paras.addParameter("@PrecinctName", SqlDbType.NVarChar, precinctName.Length + 1, precinctName);
                if (DataSource.Query(sql, paras, dt).Code == 100)
                {
                    py = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["py"]);
                }
                return py;
            }
        }

        /// <summary>
        /// 根据UserID Get OperatorHouse
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable GetOperatorHouse(long userID)
        {
            ParameterList paras = new ParameterList();
            // Returns the CRM_OperatorHouse_GetByUserID result for the given user.
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_OperatorHouse_GetByUserID", paras, dt);
            return dt;
        }

        /// <summary>
        /// 根据当前操作员 Get Precinct
        /// </summary>
        /// <returns></returns>
        public DataTable GetHouseByUserOperator()
        {
            // Returns the IDs of precincts granted directly to the current SystemUsers user;
            // DISTINCT removes repeated grants.
            string sql = @"SELECT DISTINCT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) JOIN CRM_OperatorHouse b WITH(NOLOCK) ON ResKind = '1' and a.ID = b.HouseID and b.OperatorCode=@UserID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            return dt;
        }

        public NSList<CustomerHouseE> SearchTopCustomerHouse(int KeywordType, string Keyword, long PrecinctID)
        {
            NSList<CustomerHouseE> result;
            // KeywordType 1 searches customer names, 2 searches mobile phones, and any other value
            // searches house names.
            if (KeywordType == 1)
            {
                result = SearchTopCustomerHouseByCustomerName(Keyword, PrecinctID);
            }
            else if (KeywordType == 2)
            {
                result = SearchTopCustomerHouseByMobilePhone(Keyword, PrecinctID);
            }
            else//房间
            {
                result = SearchTopCustomerHouseByHouseName(Keyword, PrecinctID);
            }
            return result;
        }

        /// <summary>
        /// 按房间号搜索匹配的记录
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchTopCustomerHouseByHouseName(string Keyword, long PrecinctID)
        {
            // First looks for up to five owner-house pairs in the precinct whose HouseName or
            // HelpInput contains the keyword. Houses without a sale record cannot appear in this
            // part.
            string sql = " SELECT "
                + "  top 5 ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName "
                + " FROM CRM_HouseInfo hi WITH(NOLOCK) "
                + " ,dbo.CRM_RoomInfo ri WITH(NOLOCK) "
                + " ,dbo.Wygl_Tenement_Sales ts WITH(NOLOCK) "
                + " ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) "
                + " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID "
                + " WHERE hi.ID=ts.HouseID "
                + " AND ts.CustomerID = ci.ID AND ri.HouseID=hi.ID AND ri.PrecinctID=" + PrecinctID
                + " AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";

            ParameterList paras = new ParameterList();
            paras.addParameter("@Keyword", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Keyword));
            DataTable CustomerDt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, CustomerDt);
            // Stays null when nothing matched, which tells the fill step below to start a new
            // list.
            NSList<CustomerHouseE> oDataTable = null;
            if (CustomerDt.Rows.Count > 0)
            {
                oDataTable = new NSList<CustomerHouseE>(CustomerDt);
            }
            //如果前面没找到5个，则从房间查找
            if (oDataTable == null || oDataTable.Count < 5)
            {
                // Fills the remaining slots out of five with matching houses that have empty
                // customer fields, so three earlier hits ask for top 2 here. Houses already
                // returned above can appear again.
                sql = " SELECT top " + (5 - (oDataTable == null ? 0 : oDataTable.Count))
                                    + " hi.HouseName,hi.ID AS HouseID,'' AS MobilePhone ,'' as CustomerName "
                                    + " FROM CRM_HouseInfo hi WITH(NOLOCK) "
                                    + " ,dbo.CRM_RoomInfo ri WITH(NOLOCK) "
                                    + " WHERE ri.HouseID=hi.ID  AND ri.PrecinctID=" + PrecinctID
                                    + " AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";
                ParameterList paras2 = new ParameterList();
                paras2.addParameter("@Keyword", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Keyword));
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, paras2, dt);

                NSList<CustomerHouseE> customerNewOne = new NSList<CustomerHouseE>(dt);

                // The fill step always runs when the first query found nothing, so the method
                // never returns null.
                if (oDataTable == null)
                {
                    oDataTable = customerNewOne;
                }
                else
                {
                    oDataTable.AddRange(customerNewOne);
                }
            }

            return oDataTable;
        }

        /// <summary>
        /// 按手机号查找相匹配的记录
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchTopCustomerHouseByMobilePhone(string Keyword, long PrecinctID)
        {
            // Looks for up to five owner-house pairs whose mobile phone starts with the keyword
            // and whose house path starts with |0| followed by PrecinctID.
            string sql = " SELECT top 5 "
                + " ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName "
                + " FROM CRM_HouseInfo hi WITH(NOLOCK) "
                + " ,dbo.Wygl_Tenement_Sales ts WITH(NOLOCK) "
                + " ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) "
                + " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID "
                + " WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + "%' "
                + " AND ts.CustomerID = ci.ID AND ii.MobilePhone LIKE @Keyword + '%'";

            ParameterList paras = new ParameterList();
            paras.addParameter("@Keyword", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Keyword));
            DataTable CustomerDt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, CustomerDt);
            NSList<CustomerHouseE> oDataTable = null;
            if (CustomerDt.Rows.Count > 0)
            {
                oDataTable = new NSList<CustomerHouseE>(CustomerDt);
            }
            //如果前面没找到5个，则从手机号查找
            if (oDataTable == null || oDataTable.Count < 5)
            {
                // Tops up the list with customers of the precinct whose phone starts with the
                // keyword. These rows have HouseID 0 and an empty HouseName, since no house is
                // attached.
                sql = "SELECT top " + (5 - (oDataTable == null ? 0 : oDataTable.Count))
                      + " ci.CustomerName,ii.MobilePhone,0 as HouseID,'' as HouseName "
                      + "FROM dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) "
                      + " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID "
                      + " WHERE ii.MobilePhone LIKE @Keyword + '%' AND ci.PrecinctID =" + PrecinctID;
                ParameterList paras2 = new ParameterList();
                paras2.addParameter("@Keyword", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Keyword));
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, paras2, dt);

                NSList<CustomerHouseE> customerNewOne = new NSList<CustomerHouseE>(dt);

                if (oDataTable == null)
                {
                    oDataTable = customerNewOne;
                }
                else
                {
                    oDataTable.AddRange(customerNewOne);
                }
            }

            return oDataTable;
        }


        /// <summary>
        /// 按客户名搜索匹配的记录
        /// </summary>
        /// <param name="Keyword"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchTopCustomerHouseByCustomerName(string Keyword, long PrecinctID)
        {
            // Looks for up to five owner-house pairs in the precinct whose customer name contains
            // the keyword.
            string sql = " SELECT "
                + "  top 5  ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName "
                + " FROM CRM_HouseInfo hi WITH(NOLOCK) "
                + " ,dbo.Wygl_Tenement_Sales ts WITH(NOLOCK) "
                + " ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) "
                + " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID "
                + " WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + "%' "
                + " AND ts.CustomerID = ci.ID AND CustomerName LIKE '%' + @Keyword + '%'";

            ParameterList paras = new ParameterList();
            paras.addParameter("@Keyword", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Keyword));
            DataTable CustomerDt = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, CustomerDt);
            NSList<CustomerHouseE> oDataTable = null;
            if (CustomerDt.Rows.Count > 0)
            {
                oDataTable = new NSList<CustomerHouseE>(CustomerDt);
            }
            //如果前面没找到5个，则从房间查找
            if (oDataTable == null || oDataTable.Count < 5)
            {
                // Tops up the list with matching customers of the precinct. The join on hi.ID =
                // ci.PrecinctID makes HouseID and HouseName those of the precinct itself.
                sql = "SELECT top " + (5 - (oDataTable == null ? 0 : oDataTable.Count))
                      + "  ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName "
                      + "FROM  CRM_HouseInfo hi WITH(NOLOCK) "
                      + " ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK) "
                      + " LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID "
                      + " where hi.ID=ci.PrecinctID and ci.PrecinctID=" + PrecinctID + " and CustomerName LIKE '%' + @Keyword + '%'";
                ParameterList paras2 = new ParameterList();
                paras2.addParameter("@Keyword", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Keyword));
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, paras2, dt);

                NSList<CustomerHouseE> customerNewOne = new NSList<CustomerHouseE>(dt);

                if (oDataTable == null)
                {
                    oDataTable = customerNewOne;
                }
                else
                {
                    oDataTable.AddRange(customerNewOne);
                }
            }

            return oDataTable;
        }

        public long QueryByPrecinctName(string precinctName)
        {
            // Returns the first precinct with exactly this name, or 0 when none exists.
            string sql = "SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ResKind = 1 AND ResName = @ResName";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResName", SqlDbType.VarChar, 100, precinctName);
            DataSource.Query(sql, pl, dt);
            long id = 0;
            if (dt.Rows.Count > 0)
            {
                id = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            return id;
        }

        /// <summary>
        /// 获取房间对应的小区房间归属部门DepartmentID
        /// </summary>
        /// <param name="RoomID"></param>
        /// <returns></returns>
        public string GetRootHouseDepartmentID(string RoomID)
        {
            // Takes the top-level house from element 2 of the room's path plus its own ID, built
            // as in IsSamePrecinct. It then reads that house's DepartmentID and returns the
            // DepartmentID column of the matching System_Department row. Returns "0" when any step
            // finds nothing.
            string Sql = @"select DepartmentID from system_Department with(nolock) where ID in (select DepartmentID from CRM_HouseInfo WITH(NOLOCK) 
                        where ID =(select dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2)
                         from CRM_HouseInfo WITH(NOLOCK) where ID =@RoomID) ) ";
            ParameterList paras = new ParameterList();
            paras.addParameter("@RoomID", SqlDbType.VarChar, 50, RoomID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, paras, dt);
            if (dt.Rows.Count == 0)
            {
                return "0";
            }
            else
                return dt.Rows[0]["DepartmentID"].ToString();
        }

        /// <summary>
        /// 查询房间所属小区id
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public string GetPrecinctIDbyRoomID(string roomid)
        {
            // Reads PrecinctID straight from the room row; returns "-1" when the room has no row.
            string sql = "select PrecinctID from CRM_RoomInfo WITH(NOLOCK) where HouseID=@RoomID";
            ParameterList paras = new ParameterList();
            paras.addParameter("@RoomID", SqlDbType.VarChar, 50, roomid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paras, dt);
            if (dt.Rows.Count == 0)
            {
                return "-1";
            }
            else
                return COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]);
        }

        //查询日志记录
        public DataTable QueryHouseInfoLog(string Condition)
        {
            // Returns log rows with their house name and creating user. Condition is appended
            // after WHERE 1=1 and may add its own ORDER BY.
            string sql = @"SELECT A.*,B.HouseName,U.UserName 
                            FROM Crm_HouseInfoLog A WITH(NOLOCK) 
                            LEFT JOIN dbo.CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID
                            LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.CreateUserID = U.UserID
                            WHERE 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            DataTable oDataTable = new DataTable();
            COSystemLib.DataSource.Query(sql, null, oDataTable);
            return oDataTable;
        }

        //查询日志记录
        public DataTable QueryHouseInfoLog(string Condition, long houseID)
        {
            StringBuilder sql = new StringBuilder();

            // For a positive houseID, a recursive CTE collects the house and every descendant. The
            // leading semicolon ends any earlier statement, as a CTE requires.
            if (houseID > 0)
            {
                sql.AppendLine(";WITH cte AS(");
                sql.AppendLine(@"SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + houseID);
                sql.AppendLine("UNION ALL");
                sql.AppendLine(@"SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) ");
                sql.AppendLine(@"INNER JOIN cte b ON a.ParentID=b.ID) 
");
            }

            sql.AppendLine(@"SELECT DISTINCT A.*,B.HouseName,U.UserName FROM Crm_HouseInfoLog A WITH(NOLOCK) ");
            if (houseID > 0)
            {
                // A log row belongs to the subtree when its HouseID or its DestHouseID is in it.
                // DISTINCT removes the double match when both are.
                sql.AppendLine(@"INNER JOIN cte c ON a.HouseID=c.ID OR a.DestHouseID=c.ID");
            }
            sql.AppendLine(@"LEFT JOIN dbo.CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID");
            sql.AppendLine(@"LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.CreateUserID = U.UserID");
            sql.AppendLine("WHERE 1=1 ");
            if (!String.IsNullOrEmpty(Condition))
            {
                sql.AppendLine(Condition);
            }
            // Newest log entries come first.
            sql.AppendLine("ORDER BY a.ID DESC");

            DataTable oDataTable = new DataTable();
            COSystemLib.DataSource.Query(sql.ToString(), null, oDataTable);
            return oDataTable;
        }

        /// <summary>
        /// 房产事件日志，分页
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="totalCount"></param>
        /// <param name="Condition"></param>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public DataTable QueryHouseInfoLog(int pageSize, int currentPage, out int totalCount, string Condition, long houseID)
        {
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlHouses = new StringBuilder();
            // Stays 0 when houseID is not positive.
            totalCount = 0;

            DataSet dsResult = new DataSet();

            if (houseID > 0)
            {
                sqlHouses.AppendLine(";WITH cte AS(");
                sqlHouses.AppendLine(@"SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK)  where  a.ID=" + houseID);
                sqlHouses.AppendLine("UNION ALL");
                sqlHouses.AppendLine(@"SELECT c.ID FROM dbo.CRM_HouseInfo c WITH(NOLOCK) ");
                sqlHouses.AppendLine(@"INNER JOIN cte d ON c.ParentID=d.ID) 
");

                // Selects log IDs matched by HouseID or by DestHouseID, with UNION removing IDs
                // matched both ways. The text closes the derived table t, joins back the full log
                // row, house and user, and then applies Condition, so the page and the count are
                // filtered alike.
                string sqlInfo = @"
                        SELECT a.ID
                        FROM Crm_HouseInfoLog A WITH(NOLOCK)
                        INNER JOIN cte c ON a.HouseID=c.ID 
                        union
                        SELECT a.ID
                        FROM Crm_HouseInfoLog A WITH(NOLOCK)
                        INNER JOIN cte c ON  a.DestHouseID=c.ID
                    ) t
                    left join Crm_HouseInfoLog a with(nolock) on a.id=t.id 
                    LEFT JOIN dbo.CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID
                    LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.CreateUserID = U.UserID
                    where 1=1 " + Condition + @"
                ";

                sql.AppendLine(sqlHouses.ToString());
                sql.AppendLine("SELECT * FROM (");
                // Rows are numbered newest first.
                sql.AppendLine(@"SELECT row_number() over (order by a.ID desc) rowIndex, A.Remark,A.CreateDateTime,B.HouseName,U.UserName FROM (");
                sql.AppendLine(sqlInfo);
                sql.AppendLine(@") info ");
                // currentPage counts from 0, so pageSize 20 with currentPage 2 selects rows 41 to
                // 60.
                sql.AppendLine(@" where info.rowIndex between " + (pageSize * (currentPage) + 1) + @" and  " + (pageSize * (currentPage + 1)));

                // The count runs as a second statement in the same batch and must repeat the CTE,
                // which only lasts for one statement. Its result becomes the second table.
                sql.AppendLine(sqlHouses.ToString());
                sql.AppendLine(" select COUNT(1) from (");
                sql.AppendLine(sqlInfo);
                COSystemLib.DataSource.Query(sql.ToString(), dsResult);
                // Tables[0] is the page and Tables[1] holds the total.
                totalCount = PublicFuction.CNullToInt(dsResult.Tables[1].Rows[0][0]);
                return dsResult.Tables[0];
            }
            else
            {

                return new DataTable();
            }
        }

        /// <summary>
        /// 获取有小区的分公司
        /// </summary>
        /// <returns></returns>
        public DataTable GetDepartmentByUserID()
        {
            // Returns departments that own at least one precinct granted directly to the current
            // SystemUsers user.
            string sql = @" select distinct d.ID,d.DepartmentName from CRM_HouseInfo h WITH(NOLOCK) inner join System_Department d WITH(NOLOCK) on h.DepartmentID=d.ID " +
                " where h.reskind = 1 and h.id in ( select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode =" + COSystemLib.Ado.SystemUsers.UserID + " ) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        #region 新房产优化
        /// <summary>
        /// 加载特定层级的房产信息/只加小区时会包括全局节点
        /// </summary>
        /// <param name="resKind"></param>
        /// <param name="queryLevel"></param>
        /// <returns></returns>
        public NSList<HouseInfoQueryCache> LoadMultiParentNodes(int resKind, int queryLevel, int StopFlag = 0)
        {
            // The cache key includes the database partition from GetDBID, which reads
            // System_Configs on every call.
            string dbKey = "DB_" + GetDBID();
            // The key holds only the partition and the user, not resKind, queryLevel or StopFlag.
            // Every argument set therefore shares one cached list per user and partition.
            string CacheKey = COSystemLib.Tools.NSCache.CacheKey.KeyRule.GenKey(COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.HouseInfoTree,
                COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.All, dbKey, COSystemLib.Ado.SystemUsers.UserID.ToString());
            NSList<HouseInfoQueryCache> result = COSystemLib.Tools.NSCache.CacheManage.GetList<HouseInfoQueryCache>(CacheKey);
            // An empty list counts as a miss, so an empty result is queried again on every call.
            if (result == null || result.Count == 0)
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@Level", SqlDbType.Int, 0, queryLevel);
                paras.addParameter("@ResKind", SqlDbType.Int, 0, resKind);
                paras.addParameter("@StopFlag", SqlDbType.Int, 0, StopFlag);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                DataTable dt = new DataTable();
                ReturnCode rtc = COSystemLib.DataSource.RunProc("House_GetHouseByLevel", paras, dt);
                // A negative code is raised with its Summary, and nothing is cached.
                if (rtc.Code < 0)
                {
                    throw new Exception(rtc.Summary);
                }
                result = new NSList<HouseInfoQueryCache>(dt);
                COSystemLib.Tools.NSCache.CacheManage.AddList<HouseInfoQueryCache>(CacheKey, result);
                return result;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// 加载子节点信息，
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public NSList<HouseInfoQueryCache> LoadChildNodes(long parentID, Int32 reskind)
        {
            string dbKey = "DB_" + GetDBID();
            // The key names the path of the child level, so parent 34 with AncestorID |0|12| gives
            // |0|12|34|.
            string ancestorID = GetCacheAncestorID(parentID) + parentID + "|";
            string CacheKey = COSystemLib.Tools.NSCache.CacheKey.KeyRule.GenKey(COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.HouseInfoTree,
                COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.Child, dbKey, COSystemLib.Ado.SystemUsers.UserID.ToString(), ancestorID);
            NSList<HouseInfoQueryCache> result = COSystemLib.Tools.NSCache.CacheManage.GetList<HouseInfoQueryCache>(CacheKey);

            // The hidden-room setting is read from the runtime cache on every call but is not part
            // of the key, and neither is reskind. The first cached answer for this parent and user
            // is reused whatever either of them is.
            string isShowHiddenRoom = PublicFuction.CNullToStr(System.Web.HttpRuntime.Cache.Get("IsShowHiddenRoom"));
            if (result == null || result.Count == 0)
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@ParentID", SqlDbType.BigInt, 0, parentID);
                paras.addParameter("@ResKind", SqlDbType.Int, 0, reskind);
                paras.addParameter("@IsHiddenStr", SqlDbType.VarChar, 10, isShowHiddenRoom);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                DataTable dt = new DataTable();
                ReturnCode rtc = COSystemLib.DataSource.RunProc("House_GetChildHouse", paras, dt);
                if (rtc.Code < 0)
                {
                    throw new Exception(rtc.Summary);
                }
                // The list is cached only after a successful call.
                result = new NSList<HouseInfoQueryCache>(dt);
                COSystemLib.Tools.NSCache.CacheManage.AddList<HouseInfoQueryCache>(CacheKey, result);
                return result;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// 获取当前节点展开所需要的信息
        /// </summary>
        /// <param name="houseId"></param>
        /// <returns></returns>
        public DataTable GetHouseParentRouteInfo(string houseId)
        {
            // Builds one ID per row, from the top-level house down to houseId itself, for
            // expanding the tree to that node. For house 56 with path |0|12|34|, the rows are 12,
            // 34 and 56.
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            DataRow dr = dt.NewRow();
            // long.Parse throws for a non-numeric houseId.
            long houseID = long.Parse(houseId);
            string ancestorID = GetCacheAncestorID(houseID);
            // Removing |0| and splitting on | leaves an empty piece at the end, which the loop
            // skips.
            string temp = ancestorID.Replace("|0|", "");
            string[] idRoute = temp.Split('|');
            for (int i = 0; i < idRoute.Length; i++)
            {
                if (!string.IsNullOrEmpty(idRoute[i]))
                {
                    dr = dt.NewRow();
                    dr["ID"] = idRoute[i];
                    dt.Rows.Add(dr);
                }
            }
            dr = dt.NewRow();
            dr["ID"] = houseId;
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// 根据资源类型和父级id删除缓存
        /// </summary>
        /// <param name="reskind"></param>
        /// <param name="parentID"></param>
        public void ClearHouseCache(int reskind, long parentID)
        {
            // userID 0 clears the entries of all users.
            ClearHouseCache(reskind, parentID, 0);
        }

        /// <summary>
        /// 按资源类型和父级id，用户id删除特定的缓存
        /// </summary>
        /// <param name="reskind"></param>
        /// <param name="parentID"></param>
        /// <param name="userID"></param>
        public void ClearHouseCache(int reskind, long parentID, long userID)
        {
            string key = string.Empty;
            try
            {
                string dbKey = "DB_" + GetDBID();
                System.Collections.Generic.List<string> cacheKeyList = new System.Collections.Generic.List<string>();
                string tempCacheKey = string.Empty;
                // Kind 1 clears the precinct-level lists (the All keys), either for the whole
                // partition or for one user.
                if (reskind == 1)
                {
                    if (userID == 0)
                    {
                        key = COSystemLib.Tools.NSCache.CacheKey.KeyRule.GenKey(COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.HouseInfoTree,
                                COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.All, dbKey);
                    }
                    else
                    {
                        key = COSystemLib.Tools.NSCache.CacheKey.KeyRule.GenKey(COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.HouseInfoTree,
                                COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.All, dbKey, userID.ToString());
                    }
                }
                else if (reskind > 1)
                {
                    // For lower levels, the precinct lists are also cleared when the parent sits
                    // directly under the root (path |0|) or cannot be found.
                    string ansId = GetCacheAncestorID(parentID);
                    if (ansId == "|0|" || ansId == "")
                    {
                        ClearHouseCache(1, 0);
                    }
                    // The child-list key is built without an ancestor path, so parentID itself
                    // only decides whether the precinct lists are cleared as well.
                    if (userID == 0)
                    {
                        key = COSystemLib.Tools.NSCache.CacheKey.KeyRule.GenKey(COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.HouseInfoTree,
                        COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.Child, dbKey);
                    }
                    else
                    {
                        key = COSystemLib.Tools.NSCache.CacheKey.KeyRule.GenKey(COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.HouseInfoTree,
                        COSystemLib.Tools.NSCache.CacheKey.SystemCacheKey.Child, dbKey, userID.ToString());
                    }
                }
                cacheKeyList.Add(key);
                COSystemLib.Tools.NSCache.CacheManage.DeleteLike(cacheKeyList);

            }
            catch (Exception err)
            {
                // Failures are logged with the key and not rethrown, so the data change that
                // triggered the clear still succeeds.
                dbLog.LogException("删除缓存发生异常,key=" + key, err);
            }
        }

        public Int32 GetHouseResKind(long houseID)
        {
            string sql = "select ResKind from CRM_HouseInfo WITH(NOLOCK) where ID =" + houseID;
            DataTable oDataTable = new DataTable();
            DataSource.Query(sql, null, oDataTable);
            // An unknown ID reports kind 1, which makes cache clearing fall back to the precinct
            // lists.
            Int32 result = 1;//默认小区 
            if (oDataTable != null && oDataTable.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(oDataTable.Rows[0]["ResKind"]);
            }

            return result;
        }

        /// <summary>
        /// 根据房产Id获取AncestorID
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public string GetCacheAncestorID(long houseID)
        {
            // Returns an empty string when the house is not found.
            string ancestorID = string.Empty;
            string sql = "SELECT AncestorID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + houseID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                ancestorID = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return ancestorID;
        }

        /// <summary>
        /// 获取房产数据库
        /// </summary>
        /// <returns></returns>
        private long GetDBID()
        {
            string sql = "SELECT * FROM System_Configs WITH(NOLOCK) ";
            long db = 1;
            DataTable oDataTable = new DataTable();
            DataSource.Query(sql, null, oDataTable);
            if (oDataTable.Rows.Count > 0)
            {
                // Uses the first row's DBPartitionID, or 1 when System_Configs is empty.
                db = PublicFuction.CNullToInt64(oDataTable.Rows[0]["DBPartitionID"]);
            }

            return db;
        }
        #endregion

        /// <summary>
        /// 根据房产ID获取房产名称
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetHouseNameByHouseID(long HouseID)
        {
            // Returns an empty string when the ID has no row.
            string sql = @"SELECT HouseName FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + HouseID;
            string result = "";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return result;
        }

        //获取有小区的分公司
        public DataTable getComList()
        {
            string sql = string.Empty;
            // Returns every department that dbo.F_GetFengZiDepartmentID gives for some precinct,
            // ignoring the user's grants. GROUP BY removes repeats, and d.ID>0 drops precincts
            // without one.
            sql = " SELECT d.DepartmentName AS FatherDepartment, \n " +
            " d.id AS FatherDepartmentID, \n " +
            " d.OrderStr \n " +
            " FROM crm_houseinfo h WITH(NOLOCK) \n " +
            " LEFT JOIN dbo.System_Department d WITH(NOLOCK) ON d.ID=[dbo].[F_GetFengZiDepartmentID](h.ID,1) \n " +
            " where h.ResKind =1 and d.ID>0 \n " +
            " group by d.DepartmentName,d.id,d.OrderStr \n " +
            " order by d.OrderStr \n";
            DataTable oDataTableHouseName = new DataTable();
            COSystemLib.DataSource.Query(sql, null, oDataTableHouseName);
            return oDataTableHouseName;
        }

        //根据当前操作员,查询出其可访问的小区信息集
        public DataTable getRootHouseForCom(string ComID)
        {
            string sql = string.Empty;
            // Returns precincts granted directly to the session user whose F_GetFengZiDepartmentID
            // result equals ComID.
            sql = " SELECT h.HouseName ResName,h.ID,h.OrderID \n " +
            " FROM crm_houseinfo h WITH(NOLOCK)  \n " +
            " inner join CRM_OperatorHouse b WITH(NOLOCK) On h.ID=b.HouseID \n " +
            " left join System_Department d with(nolock) on h.DepartmentID=d.ID \n " +
            " where  b.OperatorCode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "' \n " +
            " AND [dbo].[F_GetFengZiDepartmentID](h.ID,1)= @ComID AND h.ResKind =1 \n " +
            " order by h.OrderID,h.ID ";
            ParameterList paras = new ParameterList();
            paras.addParameter("@ComID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ComID));
            DataTable oDataTableHouseName = new DataTable();
            COSystemLib.DataSource.Query(sql, paras, oDataTableHouseName);
            return oDataTableHouseName;
        }

        public ReturnCode add(string HouseID, string Remark, string CreateUserID)
        {
            ReturnCode result = new ReturnCode();
            // Appends a log entry stamped with the database server's time.
            string sql = @"Insert Into Crm_HouseInfoLog (HouseID,Remark,CreateUserID,CreateDateTime) values (@HouseID,@Remark,@CreateUserID,getdate())";

            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark);
                pl.addParameter("@CreateUserID", SqlDbType.VarChar, 0, CreateUserID);
                return COSystemLib.DataSource.Execute(sql, pl);
            }
            catch (Exception ex)
            {
                // Errors come back as Code -999 with the message in Summary, instead of being
                // thrown.
                result.Summary = ex.Message;
                result.Code = -999;
                return result;
            }
        }

        #region 设施与合同信息
        /// <summary>
        /// 添加基础设施
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public long InsertInfrastructure(Hashtable ht)
        {
            // Inserts one infrastructure row per call and returns its new ID, or -1 when no
            // identity was produced.
            StringBuilder strInsert = new StringBuilder();
            strInsert.AppendLine("declare @ID bigint");
            strInsert.AppendLine("    Insert Into Wygl_Res_Infrastructure(");
            strInsert.AppendLine("HouseID,ProjectAddress,KFProjectName,TotalFamilyCount,JZArea,DSArea,SJArea,QTPTArea,");
            strInsert.AppendLine("ZRBuildingCount,SFArea,JFType,ZDArea,GreenArea,DXArea,WYYHArea,RJRate,DYBuildingCount,");
            strInsert.AppendLine("WYFWFPrice,HealthyCount,ChildPlayCount,OverCarFee,UnderCarFee,OtherCarFee,DCZZCount,GCCount1,GCCount2,");
            strInsert.AppendLine("DJBSCount,LPBSCount,DDBSCount,SPCount,JSFCount,SWYCCount,HWYCCount,SWQCCount,ETLYCount,");
            strInsert.AppendLine("KFBCount,UnderCarArea,JDCarCount,JxCarCount,FJDCarCount,UnderCarMaintainFee,SRRate,AnnualIncome,ResidenceServiceFee,");
            strInsert.AppendLine("ShopServiceFee,MotorCar,NoMotorCar,ClubServiceFee,OverCarMaintainFee,SecurityCount,CleanCount,GreenCount,RepairCount,");
            strInsert.AppendLine("WeakRepairCount,StrongRepairCount,ElevatorRepairCount,FireRepairCount,AirRepairCount,RushPipeCount,SwimPoolCount,ParkSpaceCount,WaterCleanCount,");
            strInsert.AppendLine("WallCleanCount,VerticalCount,SightseeCount,HandrailCount,HighSubstationCount,HighRoomCount,LowRoomCount,WaterPumpCount,WaterTankCount,");
            strInsert.AppendLine("CollectCount,HighpoleCount,LawnCount,LandscapeCount,GateCount,GarageCount,ElectronicCount,InfraredCount,GateControlCount,");
            strInsert.AppendLine("LobbyControlCount,ElevatorControlCount,GarageControlCount,GunMonitorCount,HemisphereCount,YuntaiCount,HardDisk,FaceDetection,SmartCard,");
            strInsert.AppendLine("QRcode,Passwords,AirMainframe,FanUnit,PositiveFan,SuctionFan,Fountain,Nozzle,LiftPump,");
            strInsert.AppendLine("StrongWell,WeakWell,PipeDrillin,FirePump,FireZone,FireCurtain,SmokeDetector,ManualAlarm,WaterSpray,");
            strInsert.AppendLine("OuthyDrant,FireFight,FireBox,FireExte,SafeExitlamp,Emergelight,MiniFireStation,CreatUser,CreatDate,");
            strInsert.AppendLine("UpdateUser,UpdateDate");
            strInsert.AppendLine(") values(");

            ParameterList paras = new ParameterList();
            #region values
            // Values are positional: the i-th entry fills the i-th column listed above, so a new
            // column needs its value at the same index. Decimal fields go through CNullToDec and
            // back to text, and every value is sent as VarChar for the server to convert.
            string[] values = new string[] {
                PublicFuction.CNullToStr(ht["HouseID"]), PublicFuction.CNullToStr(ht["SS_xmdz"]),
                PublicFuction.CNullToStr(ht["SS_kfsmc"]), PublicFuction.CNullToStr(ht["SS_zhs"]),
                PublicFuction.CNullToDec(ht["SS_jzmj"]).ToString(), PublicFuction.CNullToDec(ht["SS_dsmj"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_sjmj"]).ToString(), PublicFuction.CNullToDec(ht["SS_qtptmj"]).ToString(),
                PublicFuction.CNullToStr(ht["SS_zrds"]), PublicFuction.CNullToDec(ht["SS_sfmj"]).ToString(),
                PublicFuction.CNullToStr(ht["SS_jffs"]), PublicFuction.CNullToDec(ht["SS_zdmj"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_lhmj"]).ToString(), PublicFuction.CNullToDec(ht["SS_dxmj"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_wyyfmj"]).ToString(), PublicFuction.CNullToDec(ht["SS_rjl"]).ToString(),
                PublicFuction.CNullToStr(ht["SS_dyds"]),
                PublicFuction.CNullToStr(ht["SS_wyfwfdj"]), PublicFuction.CNullToStr(ht["SS_jsss"]),
                PublicFuction.CNullToStr(ht["SS_etylss"]), PublicFuction.CNullToDec(ht["SS_dmzlf"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_dxzlf"]).ToString(), PublicFuction.CNullToDec(ht["SS_jyxsr"]).ToString(),
                PublicFuction.CNullToStr(ht["SS_dczzhs"]), PublicFuction.CNullToStr(ht["SS_gczzhs1"]),
                PublicFuction.CNullToStr(ht["SS_gczzhs2"]),
                PublicFuction.CNullToStr(ht["SS_djbs"]), PublicFuction.CNullToStr(ht["SS_lpbs"]),
                PublicFuction.CNullToStr(ht["SS_ddbs"]), PublicFuction.CNullToStr(ht["SS_sphs"]),
                PublicFuction.CNullToStr(ht["SS_jsfhs"]), PublicFuction.CNullToStr(ht["SS_swychs"]),
                PublicFuction.CNullToStr(ht["SS_hwychs"]), PublicFuction.CNullToStr(ht["SS_swqchs"]),
                PublicFuction.CNullToStr(ht["SS_etlyhs"]),
                PublicFuction.CNullToStr(ht["SS_kfbhs"]), PublicFuction.CNullToDec(ht["SS_dxckmj"]).ToString(),
                PublicFuction.CNullToStr(ht["SS_dxjdcw"]), PublicFuction.CNullToStr(ht["SS_dxjxcw"]),
                PublicFuction.CNullToStr(ht["SS_fdxdxcw"]), PublicFuction.CNullToDec(ht["SS_cwwhfdj"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_jyxsrbl"]).ToString(), PublicFuction.CNullToDec(ht["SS_bhnsr"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_zzwyfwf"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_spwyfwf"]).ToString(), PublicFuction.CNullToDec(ht["SS_dmjdcw"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_dmfjdcw"]).ToString(), PublicFuction.CNullToDec(ht["SS_hswyfwf"]).ToString(),
                PublicFuction.CNullToDec(ht["SS_dmcwwhf"]).ToString(), PublicFuction.CNullToStr(ht["SS_bas"]),
                PublicFuction.CNullToStr(ht["SS_bjs"]), PublicFuction.CNullToStr(ht["SS_lhs"]),
                PublicFuction.CNullToStr(ht["SS_wbwxs"]),
                PublicFuction.CNullToStr(ht["SS_rdwbs"]), PublicFuction.CNullToStr(ht["SS_qdwbs"]),
                PublicFuction.CNullToStr(ht["SS_dtwbs"]), PublicFuction.CNullToStr(ht["SS_xfwbs"]),
                PublicFuction.CNullToStr(ht["SS_ktwbs"]), PublicFuction.CNullToStr(ht["SS_gdsts"]),
                PublicFuction.CNullToStr(ht["SS_ycwbs"]), PublicFuction.CNullToStr(ht["SS_jxcwwbs"]),
                PublicFuction.CNullToStr(ht["SS_sxqxs"]),
                PublicFuction.CNullToStr(ht["SS_wqqxs"]), PublicFuction.CNullToStr(ht["SS_sjczdts"]),
                PublicFuction.CNullToStr(ht["SS_sjggdts"]), PublicFuction.CNullToStr(ht["SS_sjfsdts"]),
                PublicFuction.CNullToStr(ht["SS_gpdgybdzs"]), PublicFuction.CNullToStr(ht["SS_gpdgypdzs"]),
                PublicFuction.CNullToStr(ht["SS_gpddypdzs"]), PublicFuction.CNullToStr(ht["SS_gpssbs"]),
                PublicFuction.CNullToStr(ht["SS_gpssxs"]),
                PublicFuction.CNullToStr(ht["SS_gpsjsjs"]), PublicFuction.CNullToStr(ht["SS_zmggds"]),
                PublicFuction.CNullToStr(ht["SS_zmcpds"]), PublicFuction.CNullToStr(ht["SS_zmjgds"]),
                PublicFuction.CNullToStr(ht["SS_dzdms"]), PublicFuction.CNullToStr(ht["SS_dzzks"]),
                PublicFuction.CNullToStr(ht["SS_zjdzwls"]), PublicFuction.CNullToStr(ht["SS_zjhwdss"]),
                PublicFuction.CNullToStr(ht["SS_mjdms"]),
                PublicFuction.CNullToStr(ht["SS_mjdts"]), PublicFuction.CNullToStr(ht["SS_mjdtmjs"]),
                PublicFuction.CNullToStr(ht["SS_mjckmjs"]), PublicFuction.CNullToStr(ht["SS_jsqss"]),
                PublicFuction.CNullToStr(ht["SS_jsbqs"]), PublicFuction.CNullToStr(ht["SS_jsyts"]),
                PublicFuction.CNullToDec(ht["SS_jsyprls"]).ToString(), PublicFuction.CNullToStr(ht["SS_mjlbsbs"]),
                PublicFuction.CNullToStr(ht["SS_mjznks"]),
                PublicFuction.CNullToStr(ht["SS_mjewms"]), PublicFuction.CNullToStr(ht["SS_mjmms"]),
                PublicFuction.CNullToStr(ht["SS_mtktzjs"]), PublicFuction.CNullToStr(ht["SS_mtfjpgs"]),
                PublicFuction.CNullToStr(ht["SS_mtzyfjs"]), PublicFuction.CNullToStr(ht["SS_mtfyfjs"]),
                PublicFuction.CNullToStr(ht["SS_sjdlpqs"]), PublicFuction.CNullToStr(ht["SS_sjdlpts"]),
                PublicFuction.CNullToStr(ht["SS_sjdltsbs"]),
                PublicFuction.CNullToStr(ht["SS_lcsbqdjs"]), PublicFuction.CNullToStr(ht["SS_lcsbrdjs"]),
                PublicFuction.CNullToStr(ht["SS_lcsbgnjs"]), PublicFuction.CNullToStr(ht["SS_xfxfbs"]),
                PublicFuction.CNullToStr(ht["SS_xffffqs"]), PublicFuction.CNullToStr(ht["SS_xfffjls"]),
                PublicFuction.CNullToStr(ht["SS_xfywtcqs"]), PublicFuction.CNullToStr(ht["SS_xfsdbjqs"]),
                PublicFuction.CNullToStr(ht["SS_xfspts"]),
                PublicFuction.CNullToStr(ht["SS_xfhwxhss"]), PublicFuction.CNullToStr(ht["SS_xfxfjhqs"]),
                PublicFuction.CNullToStr(ht["SS_xfxfxs"]), PublicFuction.CNullToStr(ht["SS_xfxfqs"]),
                PublicFuction.CNullToStr(ht["SS_xfaqckds"]), PublicFuction.CNullToStr(ht["SS_xfyjzmds"]),
                PublicFuction.CNullToStr(ht["SS_xfwxxfzs"]), PublicFuction.CNullToStr(ht["CreatUser"]),
                PublicFuction.CNullToStr(ht["CreatDate"]),
                PublicFuction.CNullToStr(ht["UpdateUser"]), PublicFuction.CNullToStr(ht["UpdateDate"])
            };
            // Writes @Value0, @Value1, ... into the VALUES list and registers one parameter for
            // each.
            AppendValueParameters(strInsert, paras, values);
            #endregion
            strInsert.AppendLine(" )");
            // SCOPE_IDENTITY returns the identity created by this insert in this scope.
            strInsert.AppendLine("    Select @ID=SCOPE_IDENTITY()");
            strInsert.AppendLine(" Select isnull(@ID,-1) ");
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strInsert.ToString(), paras, dt);
            // Reads the single value produced by the last SELECT.
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        private static string AddSqlValue(ParameterList paras, string name, string value)
        {
            // Registers the value as a VarChar parameter and returns its name, so the name can be
            // spliced into the SQL text while the statement is built.
            paras.addParameter(name, SqlDbType.VarChar, 0, value);
            return name;
        }

        private static void AppendValueParameters(StringBuilder sql, ParameterList paras, string[] values)
        {
            // Three values produce "@Value0,@Value1,@Value2" followed by a line break.
            for (int i = 0; i < values.Length; i++)
            {
                string name = AddSqlValue(paras, "@Value" + i, values[i]);
                sql.Append(i == 0 ? name : "," + name);
            }
            sql.AppendLine();
        }
        /// <summary>
        /// 编辑基础设施
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        public void EditInfrastructure(Hashtable ht, String ID)
        {
            try
            {
                ParameterList paras = new ParameterList();
                // Text and count fields are sent as parameters. Area, fee and fire-equipment
                // fields are converted with CNullToDec or CNullToInt and written into the SQL
                // text, some inside quotes. Entries read with ht[...].ToString() must exist in ht,
                // otherwise a NullReferenceException is raised before the update runs.
                string strUpdateProperty = " update Wygl_Res_Infrastructure set \r\n"
                    + " ProjectAddress= " + AddSqlValue(paras, "@ProjectAddress", PublicFuction.CNullToStr(ht["SS_xmdz"])) + "\r\n"
                    + " ,KFProjectName= " + AddSqlValue(paras, "@KFProjectName", PublicFuction.CNullToStr(ht["SS_kfsmc"]))
                    + " ,TotalFamilyCount= " + AddSqlValue(paras, "@TotalFamilyCount", PublicFuction.CNullToStr(ht["SS_zhs"])) + "\r\n"
                    + " ,JZArea= " + PublicFuction.CNullToDec(ht["SS_jzmj"].ToString()) + "\r\n"
                    + " ,DSArea= " + PublicFuction.CNullToDec(ht["SS_dsmj"].ToString()) + "\r\n"
                    + " ,SJArea= " + PublicFuction.CNullToDec(ht["SS_sjmj"].ToString()) + "\r\n"
                    + " ,QTPTArea= " + PublicFuction.CNullToDec(ht["SS_qtptmj"].ToString()) + "\r\n"
                    + " ,ZRBuildingCount= " + AddSqlValue(paras, "@ZRBuildingCount", PublicFuction.CNullToStr(ht["SS_zrds"])) + "\r\n"
                    + " ,SFArea= '" + PublicFuction.CNullToDec(ht["SS_sfmj"].ToString()) + "'\r\n"
                    + " ,JFType= '" + PublicFuction.CNullToInt(ht["SS_jffs"].ToString()) + "'\r\n"
                    + " ,ZDArea= " + PublicFuction.CNullToDec(ht["SS_zdmj"].ToString()) + "\r\n"
                    + " ,GreenArea= " + PublicFuction.CNullToDec(ht["SS_lhmj"].ToString()) + "\r\n"
                    + " ,DXArea= " + PublicFuction.CNullToDec(ht["SS_dxmj"].ToString()) + "\r\n"
                    + " ,WYYHArea= " + PublicFuction.CNullToDec(ht["SS_wyyfmj"].ToString()) + "\r\n"
                    + " ,RJRate= " + PublicFuction.CNullToDec(ht["SS_rjl"].ToString()) + "\r\n"
                    + " ,DYBuildingCount= " + AddSqlValue(paras, "@DYBuildingCount", PublicFuction.CNullToStr(ht["SS_dyds"].ToString())) + "\r\n"
                    + " ,WYFWFPrice= " + AddSqlValue(paras, "@WYFWFPrice", PublicFuction.CNullToStr(ht["SS_wyfwfdj"].ToString())) + "\r\n"
                    + " ,HealthyCount= " + AddSqlValue(paras, "@HealthyCount", PublicFuction.CNullToStr(ht["SS_jsss"].ToString())) + "\r\n"
                    + " ,ChildPlayCount= " + AddSqlValue(paras, "@ChildPlayCount", PublicFuction.CNullToStr(ht["SS_etylss"].ToString())) + "\r\n"
                    + " ,OverCarFee= " + PublicFuction.CNullToDec(ht["SS_dmzlf"].ToString()) + "\r\n"
                    + " ,UnderCarFee= '" + PublicFuction.CNullToDec(ht["SS_dxzlf"]) + "'"
                    + " ,OtherCarFee= " + PublicFuction.CNullToDec(ht["SS_jyxsr"].ToString()) + "\r\n"
                    + " ,DCZZCount= " + AddSqlValue(paras, "@DCZZCount", PublicFuction.CNullToStr(ht["SS_dczzhs"])) + "\r\n"
                    + " ,GCCount1= " + AddSqlValue(paras, "@GCCount1", PublicFuction.CNullToStr(ht["SS_gczzhs1"].ToString())) + "\r\n"
                    + " ,GCCount2= " + AddSqlValue(paras, "@GCCount2", PublicFuction.CNullToStr(ht["SS_gczzhs2"].ToString())) + "\r\n"
                    + " ,DJBSCount= " + AddSqlValue(paras, "@DJBSCount", PublicFuction.CNullToStr(ht["SS_djbs"].ToString())) + "\r\n"
                    + " ,LPBSCount= " + AddSqlValue(paras, "@LPBSCount", PublicFuction.CNullToStr(ht["SS_lpbs"].ToString()))
                    + " ,DDBSCount= " + AddSqlValue(paras, "@DDBSCount", PublicFuction.CNullToStr(ht["SS_ddbs"]))
                    + " ,SPCount= " + AddSqlValue(paras, "@SPCount", PublicFuction.CNullToStr(ht["SS_sphs"]))
                    + " ,JSFCount= " + AddSqlValue(paras, "@JSFCount", PublicFuction.CNullToStr(ht["SS_jsfhs"]))
                    + " ,SWYCCount= " + AddSqlValue(paras, "@SWYCCount", PublicFuction.CNullToStr(ht["SS_swychs"]))
                    + " ,HWYCCount= " + AddSqlValue(paras, "@HWYCCount", PublicFuction.CNullToStr(ht["SS_hwychs"]))
                    + " ,SWQCCount= " + AddSqlValue(paras, "@SWQCCount", PublicFuction.CNullToStr(ht["SS_swqchs"]))
                    + " ,ETLYCount= " + AddSqlValue(paras, "@ETLYCount", PublicFuction.CNullToStr(ht["SS_etlyhs"].ToString()))
                    + " ,KFBCount=" + AddSqlValue(paras, "@KFBCount", PublicFuction.CNullToStr(ht["SS_kfbhs"].ToString()))
                    + " ,UnderCarArea= '" + PublicFuction.CNullToDec(ht["SS_dxckmj"].ToString()) + "'"
                    + " ,JDCarCount= " + AddSqlValue(paras, "@JDCarCount", PublicFuction.CNullToStr(ht["SS_dxjdcw"].ToString()))
                    + " ,JxCarCount= " + AddSqlValue(paras, "@JxCarCount", PublicFuction.CNullToStr(ht["SS_dxjxcw"].ToString()))
                    + " ,FJDCarCount= " + AddSqlValue(paras, "@FJDCarCount", PublicFuction.CNullToStr(ht["SS_fdxdxcw"].ToString()))
                    + " ,UnderCarMaintainFee= " + PublicFuction.CNullToDec(ht["SS_cwwhfdj"].ToString())
                    + " ,SRRate= " + PublicFuction.CNullToDec(ht["SS_jyxsrbl"].ToString())
                    + " ,AnnualIncome= " + PublicFuction.CNullToDec(ht["SS_bhnsr"].ToString())
                    + " ,ResidenceServiceFee= '" + PublicFuction.CNullToDec(ht["SS_zzwyfwf"]) + "'"
                    + " ,ShopServiceFee= " + PublicFuction.CNullToDec(ht["SS_spwyfwf"].ToString()) + "\r\n"
                    + " ,MotorCar= " + AddSqlValue(paras, "@MotorCar", PublicFuction.CNullToStr(ht["SS_dmjdcw"]))
                    + " ,NoMotorCar= " + AddSqlValue(paras, "@NoMotorCar", PublicFuction.CNullToStr(ht["SS_dmfjdcw"].ToString())) + "\r\n"
                    + " ,ClubServiceFee= '" + PublicFuction.CNullToDec(ht["SS_hswyfwf"]) + "'"
                    + " ,OverCarMaintainFee= " + PublicFuction.CNullToDec(ht["SS_dmcwwhf"].ToString()) + "\r\n"
                    + " ,SecurityCount= " + AddSqlValue(paras, "@SecurityCount", PublicFuction.CNullToStr(ht["SS_bas"])) + "\r\n"
                    + " ,CleanCount= " + AddSqlValue(paras, "@CleanCount", PublicFuction.CNullToStr(ht["SS_bjs"])) + "\r\n"
                    + " ,GreenCount= " + AddSqlValue(paras, "@GreenCount", PublicFuction.CNullToStr(ht["SS_lhs"])) + "\r\n"
                    + " ,RepairCount= " + AddSqlValue(paras, "@RepairCount", PublicFuction.CNullToStr(ht["SS_wbwxs"])) + "\r\n"
                    + " ,WeakRepairCount= " + AddSqlValue(paras, "@WeakRepairCount", PublicFuction.CNullToStr(ht["SS_rdwbs"])) + "\r\n"
                    + " ,StrongRepairCount= " + AddSqlValue(paras, "@StrongRepairCount", PublicFuction.CNullToStr(ht["SS_qdwbs"])) + "\r\n"
                    + " ,ElevatorRepairCount= " + AddSqlValue(paras, "@ElevatorRepairCount", PublicFuction.CNullToStr(ht["SS_dtwbs"])) + "\r\n"
                    + " ,FireRepairCount= " + AddSqlValue(paras, "@FireRepairCount", PublicFuction.CNullToStr(ht["SS_xfwbs"])) + "\r\n"
                    + " ,AirRepairCount= " + AddSqlValue(paras, "@AirRepairCount", PublicFuction.CNullToStr(ht["SS_ktwbs"])) + "\r\n"
                    + " ,RushPipeCount= " + AddSqlValue(paras, "@RushPipeCount", PublicFuction.CNullToStr(ht["SS_gdsts"])) + "\r\n"
                    + " ,SwimPoolCount= " + AddSqlValue(paras, "@SwimPoolCount", PublicFuction.CNullToStr(ht["SS_ycwbs"])) + "\r\n"
                    + " ,ParkSpaceCount= " + AddSqlValue(paras, "@ParkSpaceCount", PublicFuction.CNullToStr(ht["SS_jxcwwbs"])) + "\r\n"
                    + " ,WaterCleanCount= " + AddSqlValue(paras, "@WaterCleanCount", PublicFuction.CNullToStr(ht["SS_sxqxs"])) + "\r\n"
                    + " ,WallCleanCount= " + AddSqlValue(paras, "@WallCleanCount", PublicFuction.CNullToStr(ht["SS_wqqxs"])) + "\r\n"
                    + " ,VerticalCount= " + AddSqlValue(paras, "@VerticalCount", PublicFuction.CNullToStr(ht["SS_sjczdts"])) + "\r\n"
                    + " ,SightseeCount= " + AddSqlValue(paras, "@SightseeCount", PublicFuction.CNullToStr(ht["SS_sjggdts"])) + " \r\n"
                    + " ,HandrailCount=" + AddSqlValue(paras, "@HandrailCount", PublicFuction.CNullToStr(ht["SS_sjfsdts"])) + " \r\n"
                    + " ,HighSubstationCount=" + AddSqlValue(paras, "@HighSubstationCount", PublicFuction.CNullToStr(ht["SS_gpdgybdzs"])) + " \r\n"
                    + " ,HighRoomCount=" + AddSqlValue(paras, "@HighRoomCount", PublicFuction.CNullToStr(ht["SS_gpdgypdzs"].ToString())) + " \r\n"
                    + " ,LowRoomCount=" + AddSqlValue(paras, "@LowRoomCount", PublicFuction.CNullToStr(ht["SS_gpddypdzs"].ToString())) + " \r\n"
                    + " ,WaterPumpCount=" + AddSqlValue(paras, "@WaterPumpCount", PublicFuction.CNullToStr(ht["SS_gpssbs"].ToString())) + " \r\n"
                    + " ,WaterTankCount=" + AddSqlValue(paras, "@WaterTankCount", PublicFuction.CNullToStr(ht["SS_gpssxs"])) + " \r\n"
                    + " ,CollectCount=" + AddSqlValue(paras, "@CollectCount", PublicFuction.CNullToStr(ht["SS_gpsjsjs"])) + " \r\n"
                    + " ,HighpoleCount=" + AddSqlValue(paras, "@HighpoleCount", PublicFuction.CNullToStr(ht["SS_zmggds"])) + " \r\n"
                    + " ,LawnCount=" + AddSqlValue(paras, "@LawnCount", PublicFuction.CNullToStr(ht["SS_zmcpds"])) + " \r\n"
                    + " ,LandscapeCount=" + AddSqlValue(paras, "@LandscapeCount", PublicFuction.CNullToStr(ht["SS_zmjgds"])) + " \r\n"
                    + " ,GateCount=" + AddSqlValue(paras, "@GateCount", PublicFuction.CNullToStr(ht["SS_dzdms"])) + " \r\n"
                    + " ,GarageCount=" + AddSqlValue(paras, "@GarageCount", PublicFuction.CNullToStr(ht["SS_dzzks"])) + " \r\n"
                    + " ,ElectronicCount=" + AddSqlValue(paras, "@ElectronicCount", PublicFuction.CNullToStr(ht["SS_zjdzwls"])) + " \r\n"
                    + " ,InfraredCount=" + AddSqlValue(paras, "@InfraredCount", PublicFuction.CNullToStr(ht["SS_zjhwdss"])) + " \r\n"
                    + " ,GateControlCount=" + AddSqlValue(paras, "@GateControlCount", PublicFuction.CNullToStr(ht["SS_mjdms"])) + " \r\n"
                    + " ,LobbyControlCount=" + AddSqlValue(paras, "@LobbyControlCount", PublicFuction.CNullToStr(ht["SS_mjdts"])) + " \r\n"
                    + " ,ElevatorControlCount=" + AddSqlValue(paras, "@ElevatorControlCount", PublicFuction.CNullToStr(ht["SS_mjdtmjs"])) + " \r\n"
                    + " ,GarageControlCount=" + AddSqlValue(paras, "@GarageControlCount", PublicFuction.CNullToStr(ht["SS_mjckmjs"])) + " \r\n"
                    + " ,GunMonitorCount=" + AddSqlValue(paras, "@GunMonitorCount", PublicFuction.CNullToStr(ht["SS_jsqss"])) + " \r\n"
                    + " ,HemisphereCount=" + AddSqlValue(paras, "@HemisphereCount", PublicFuction.CNullToStr(ht["SS_jsbqs"])) + " \r\n"
                    + " ,YuntaiCount=" + AddSqlValue(paras, "@YuntaiCount", PublicFuction.CNullToStr(ht["SS_jsyts"])) + " \r\n"
                    + " ,HardDisk='" + PublicFuction.CNullToDec(ht["SS_jsyprls"]) + "' \r\n"
                    + " ,FaceDetection=" + AddSqlValue(paras, "@FaceDetection", PublicFuction.CNullToStr(ht["SS_mjlbsbs"])) + " \r\n"
                    + " ,SmartCard=" + AddSqlValue(paras, "@SmartCard", PublicFuction.CNullToStr(ht["SS_mjznks"])) + " \r\n"
                    + " ,QRcode= " + AddSqlValue(paras, "@QRcode", PublicFuction.CNullToStr(ht["SS_mjewms"].ToString())) + "\r\n"
                    + " ,Passwords=" + AddSqlValue(paras, "@Passwords", PublicFuction.CNullToStr(ht["SS_mjmms"])) + " \r\n"
                    + " ,AirMainframe=" + AddSqlValue(paras, "@AirMainframe", PublicFuction.CNullToStr(ht["SS_mtktzjs"])) + " \r\n"
                    + " ,FanUnit=" + AddSqlValue(paras, "@FanUnit", PublicFuction.CNullToStr(ht["SS_mtfjpgs"])) + " \r\n"
                    + " ,PositiveFan=" + AddSqlValue(paras, "@PositiveFan", PublicFuction.CNullToStr(ht["SS_mtzyfjs"])) + " \r\n"
                    + " ,SuctionFan=" + AddSqlValue(paras, "@SuctionFan", PublicFuction.CNullToStr(ht["SS_mtfyfjs"])) + " \r\n"
                    + " ,Fountain=" + AddSqlValue(paras, "@Fountain", PublicFuction.CNullToStr(ht["SS_sjdlpqs"])) + " \r\n"
                    + " ,Nozzle=" + AddSqlValue(paras, "@Nozzle", PublicFuction.CNullToStr(ht["SS_sjdlpts"].ToString())) + "\r\n"
                    + " ,LiftPump=" + AddSqlValue(paras, "@LiftPump", PublicFuction.CNullToStr(ht["SS_sjdltsbs"].ToString())) + "\r\n"
                    + " ,StrongWell=" + AddSqlValue(paras, "@StrongWell", PublicFuction.CNullToStr(ht["SS_lcsbqdjs"])) + " \r\n"
                    + " ,WeakWell=" + AddSqlValue(paras, "@WeakWell", PublicFuction.CNullToStr(ht["SS_lcsbrdjs"])) + " \r\n"
                    + " ,PipeDrillin=" + AddSqlValue(paras, "@PipeDrillin", PublicFuction.CNullToStr(ht["SS_lcsbgnjs"].ToString())) + "\r\n"
                    + " ,FirePump=" + PublicFuction.CNullToInt(ht["SS_xfxfbs"]) + "\r\n"
                    + " ,FireZone=" + PublicFuction.CNullToInt(ht["SS_xffffqs"]) + "\r\n"
                    + " ,FireCurtain=" + PublicFuction.CNullToInt(ht["SS_xfffjls"]) + "\r\n"
                    + " ,SmokeDetector=" + PublicFuction.CNullToInt(ht["SS_xfywtcqs"]) + "\r\n"
                    + " ,ManualAlarm=" + PublicFuction.CNullToInt(ht["SS_xfsdbjqs"]) + "\r\n"
                    + " ,WaterSpray=" + PublicFuction.CNullToInt(ht["SS_xfspts"]) + "\r\n"
                    + " ,OuthyDrant=" + PublicFuction.CNullToInt(ht["SS_xfhwxhss"]) + "\r\n"
                    + " ,FireFight=" + PublicFuction.CNullToInt(ht["SS_xfxfjhqs"]) + "\r\n"
                    + " ,FireBox=" + PublicFuction.CNullToInt(ht["SS_xfxfxs"]) + "\r\n"
                    + " ,FireExte=" + PublicFuction.CNullToInt(ht["SS_xfxfqs"]) + "\r\n"
                    + " ,SafeExitlamp=" + PublicFuction.CNullToInt(ht["SS_xfaqckds"]) + "\r\n"
                    + " ,Emergelight=" + PublicFuction.CNullToInt(ht["SS_xfyjzmds"]) + "\r\n"
                    + " ,MiniFireStation=" + AddSqlValue(paras, "@MiniFireStation", PublicFuction.CNullToStr(ht["SS_xfwxxfzs"])) + " \r\n"
                    + " ,UpdateUser='" + COSystemLib.Ado.SystemUsers.UserID
                    + "' \r\n ,UpdateDate='" + DateTime.Now.ToString()
                    + "' \r\n where ID = @ID";
                // The row is chosen by @ID, which is added last. UpdateUser and UpdateDate above
                // are written as text from SystemUsers.UserID and DateTime.Now, in the server's
                // culture format.
                paras.addParameter("@ID", SqlDbType.VarChar, 50, ID);


                ReturnCode rcode = COSystemLib.DataSource.Execute(strUpdateProperty, paras);
                // Negative codes are raised with the execution message.
                if (rcode.Code < 0)
                {
                    throw new Exception(rcode.Message);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 删除基础设施
        /// </summary>
        /// <param name="ID"></param>
        public void DelInfrastructure(String ID)
        {
            try
            {
                // Deletes the infrastructure row with this ID.
                string strUpdateContract = " delete from  Wygl_Res_Infrastructure where ID= @ID";
                ParameterList paras = new ParameterList();
                paras.addParameter("@ID", SqlDbType.VarChar, 50, ID);

                ReturnCode rcode = COSystemLib.DataSource.Execute(strUpdateContract, paras);
                if (rcode.Code < 0)
                {
                    throw new Exception(rcode.Message);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 添加设施信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public long InsertInformation(Hashtable ht)
        {
            StringBuilder strInsert = new StringBuilder();
            strInsert.AppendLine("declare @ID bigint");
            strInsert.AppendLine("    Insert Into Wygl_Res_ProjectInformation(");
            strInsert.AppendLine("HouseID,TakenHouseholds,CheckedInHouseholds,NozzleArea,AfforestedArea,OnParkingSpacesNum,UnParkingSpacesNum,NumEnterprisesSettled,");
            strInsert.AppendLine("WRoadCleaningArea,JRoadCleaningArea,WLandscapingArea,JLandscapingArea,MaintenanceArea,OperationArea,ProductionCapacity,ActualGeneration,CUnit,CUnit1");
            strInsert.AppendLine(") values(");
            ParameterList paras = new ParameterList();
            #region values
            // Eighteen values, in the same order as the eighteen columns above.
            string[] values = new string[] {
                PublicFuction.CNullToStr(ht["HouseID"]),
                PublicFuction.CNullToStr(ht["Con_TakenHouseholds"]),
                PublicFuction.CNullToStr(ht["Con_CheckedInHouseholds"]),
                PublicFuction.CNullToStr(ht["Con_NozzleArea"]),
                PublicFuction.CNullToStr(ht["Con_AfforestedArea"]),
                PublicFuction.CNullToStr(ht["Con_OnParkingSpacesNum"]),
                PublicFuction.CNullToStr(ht["Con_UnParkingSpacesNum"]),
                PublicFuction.CNullToStr(ht["Con_NumEnterprisesSettled"]),
                PublicFuction.CNullToStr(ht["Con_WRoadCleaningArea"]),
                PublicFuction.CNullToStr(ht["Con_JRoadCleaningArea"]),
                PublicFuction.CNullToStr(ht["Con_WLandscapingArea"]),
                PublicFuction.CNullToStr(ht["Con_JLandscapingArea"]),
                PublicFuction.CNullToStr(ht["Con_MaintenanceArea"]),
                PublicFuction.CNullToStr(ht["Con_OperationArea"]),
                PublicFuction.CNullToStr(ht["Con_ProductionCapacity"]),
                PublicFuction.CNullToStr(ht["Con_ActualGeneration"]),
                PublicFuction.CNullToStr(ht["Con_Unit"]),
                PublicFuction.CNullToStr(ht["Con_Unit1"])
            };
            AppendValueParameters(strInsert, paras, values);
            #endregion
            strInsert.AppendLine(" )");
            strInsert.AppendLine("    Select @ID=SCOPE_IDENTITY()");
            strInsert.AppendLine(" Select isnull(@ID,-1) ");
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strInsert.ToString(), paras, dt);
            return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }
        /// <summary>
        /// 编辑设施信息
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        public void EditInformation(Hashtable ht, String ID)
        {
            try
            {
                ParameterList paras = new ParameterList();
                // Every field goes through a parameter here. Only UpdateTime is written into the
                // text, from DateTime.Now in the server culture.
                string strUpdateProperty = " update Wygl_Res_ProjectInformation set \r\n"
                    + " TakenHouseholds= " + AddSqlValue(paras, "@TakenHouseholds", PublicFuction.CNullToStr(ht["Con_TakenHouseholds"])) + "\r\n"
                    + " ,CheckedInHouseholds= " + AddSqlValue(paras, "@CheckedInHouseholds", PublicFuction.CNullToStr(ht["Con_CheckedInHouseholds"])) + "\r\n"
                    + " ,NozzleArea= " + AddSqlValue(paras, "@NozzleArea", PublicFuction.CNullToStr(ht["Con_NozzleArea"])) + "\r\n"
                    + " ,AfforestedArea= " + AddSqlValue(paras, "@AfforestedArea", PublicFuction.CNullToStr(ht["Con_AfforestedArea"])) + "\r\n"
                    + " ,OnParkingSpacesNum= " + AddSqlValue(paras, "@OnParkingSpacesNum", PublicFuction.CNullToStr(ht["Con_OnParkingSpacesNum"])) + "\r\n"
                    + " ,UnParkingSpacesNum= " + AddSqlValue(paras, "@UnParkingSpacesNum", PublicFuction.CNullToStr(ht["Con_UnParkingSpacesNum"])) + "\r\n"
                    + " ,NumEnterprisesSettled= " + AddSqlValue(paras, "@NumEnterprisesSettled", PublicFuction.CNullToStr(ht["Con_NumEnterprisesSettled"])) + "\r\n"
                    + " ,WRoadCleaningArea= " + AddSqlValue(paras, "@WRoadCleaningArea", PublicFuction.CNullToStr(ht["Con_WRoadCleaningArea"])) + "\r\n"
                    + " ,JRoadCleaningArea= " + AddSqlValue(paras, "@JRoadCleaningArea", PublicFuction.CNullToStr(ht["Con_JRoadCleaningArea"])) + "\r\n"
                    + " ,WLandscapingArea= " + AddSqlValue(paras, "@WLandscapingArea", PublicFuction.CNullToStr(ht["Con_WLandscapingArea"])) + "\r\n"
                    + " ,JLandscapingArea= " + AddSqlValue(paras, "@JLandscapingArea", PublicFuction.CNullToStr(ht["Con_JLandscapingArea"])) + "\r\n"
                    + " ,MaintenanceArea= " + AddSqlValue(paras, "@MaintenanceArea", PublicFuction.CNullToStr(ht["Con_MaintenanceArea"])) + "\r\n"
                    + " ,OperationArea= " + AddSqlValue(paras, "@OperationArea", PublicFuction.CNullToStr(ht["Con_OperationArea"])) + "\r\n"
                    + " ,ProductionCapacity= " + AddSqlValue(paras, "@ProductionCapacity", PublicFuction.CNullToStr(ht["Con_ProductionCapacity"])) + "\r\n"
                    + " ,ActualGeneration= " + AddSqlValue(paras, "@ActualGeneration", PublicFuction.CNullToStr(ht["Con_ActualGeneration"])) + "\r\n"
                    + " ,CUnit= " + AddSqlValue(paras, "@CUnit", PublicFuction.CNullToStr(ht["Con_Unit"])) + "\r\n"
                    + " ,CUnit1= " + AddSqlValue(paras, "@CUnit1", PublicFuction.CNullToStr(ht["Con_Unit1"])) + "\r\n"
                    + " ,UpdateTime='" + DateTime.Now.ToString()
                    + "' \r\n where ID = @ID";
                paras.addParameter("@ID", SqlDbType.VarChar, 50, ID);
                ReturnCode rcode = COSystemLib.DataSource.Execute(strUpdateProperty, paras);
                if (rcode.Code < 0)
                {
                    throw new Exception(rcode.Message);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 修改合同信息
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="HouseID"></param>
        /// <param name="myDictionary"></param>
        public void EditContract(Hashtable ht, String HouseID, Dictionary<String, String> myDictionary)
        {
            try
            {
                // All contract rows of the house are deleted first and then rebuilt from
                // myDictionary, one insert per key. These steps share no transaction, so a failing
                // insert leaves only the rows inserted before it.
                DelContract(HouseID);
                foreach (string pkey in myDictionary.Keys)
                {
                    // Equivalent to myDictionary[pkey]. This value, used as ControlNum, selects
                    // the ht entries that belong to one contract.
                    string _Varieties = myDictionary.FirstOrDefault(q => q.Key == pkey).Value;
                    // The key must have at least three '_'-separated parts, and the third is
                    // DetalNum. For key a_b_3 with value 7, ContractNo comes from
                    // ht["CInfo_ContractNo_7"], the installment from ht["a_b_3"], and
                    // TakeoverStatus from ht["CInfo_TakeoverStatus_3_CI7"].
                    string[] myDictionaryValue = pkey.ToString().Split("_".ToCharArray());
                    // A fresh parameter list is created for each row, because every insert reuses
                    // the same parameter names.
                    ParameterList paras = new ParameterList();
                    string strInsertContract = "  Insert Into Wygl_Res_ContractInformation("
                                   + " HouseID,ControlNum,DetalNum,ContractNo,ContractName,ContracArea,ContractInstallment,"
                                   + "TakeoverStatus"
                                   + " ) values( \r\n "
                                   + AddSqlValue(paras, "@HouseID", PublicFuction.CNullToStr(HouseID)) + "\r\n"
                                   + ", " + AddSqlValue(paras, "@ControlNum", PublicFuction.CNullToStr(_Varieties)) + "\r\n"
                                   + ", " + AddSqlValue(paras, "@DetalNum", myDictionaryValue[2]) + "\r\n"
                                   + "," + AddSqlValue(paras, "@ContractNo", PublicFuction.CNullToStr(ht["CInfo_ContractNo_" + _Varieties])) + "\r\n"
                                   + "," + AddSqlValue(paras, "@ContractName", PublicFuction.CNullToStr(ht["CInfo_ContractName_" + _Varieties])) + "\r\n"
                                   + "," + AddSqlValue(paras, "@ContracArea", PublicFuction.CNullToStr(ht["CInfo_ContracArea_" + _Varieties])) + "\r\n"
                                   + ", " + AddSqlValue(paras, "@ContractInstallment", PublicFuction.CNullToStr(ht[pkey])) + "\r\n"
                                   + "," + AddSqlValue(paras, "@TakeoverStatus", PublicFuction.CNullToStr(ht["CInfo_TakeoverStatus_" + myDictionaryValue[2] + "_CI" + _Varieties])) + "\r\n"
                                   + ") \r\n";


                    ReturnCode rcode = COSystemLib.DataSource.Execute(strInsertContract, paras);
                    if (rcode.Code < 0)
                    {
                        throw new Exception(rcode.Message);
                    }
                }

            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 删除合同信息
        /// </summary>
        /// <param name="HouseID"></param>
        public void DelContract(String HouseID)
        {
            try
            {
                // Removes every contract row of the house.
                string strUpdateContract = " delete from  Wygl_Res_ContractInformation where HouseID= @HouseID";
                ParameterList paras = new ParameterList();
                paras.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);

                ReturnCode rcode = COSystemLib.DataSource.Execute(strUpdateContract, paras);
                if (rcode.Code < 0)
                {
                    throw new Exception(rcode.Message);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        #endregion
    }
}
