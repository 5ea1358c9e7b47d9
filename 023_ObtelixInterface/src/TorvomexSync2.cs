/*
 * Takes records pushed in by outside systems and writes them into local SQL Server tables. The
 * records are organisations, equipment categories, material categories and materials. It also
 * answers an account, role and resource interface made of request and response classes. Each sync
 * method loops over a list and upserts one row per item through DataSource, gathering error text
 * in an out string; any text at all makes the method return false. Material categories must be
 * synced before materials, because AddMaterial resolves a material's category through the ThirdID
 * that AddMaterialClass stored. The account controllers read and write system_Users_third and
 * answer with resultCode "0" for success or "500" for failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Threading;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Data;
using COSystemLib.Ado;
using COSystemLib;
using Obtelix.DataAccess;
using Newtonsoft.Json;

namespace Obtelix.Interface
{
    /// <summary>
    /// Holds the sync entry points, their nested transfer models and the account interface
    /// controllers. The only instance state is the logger; all database access goes through the
    /// static DataSource helper.
    /// </summary>
    public class TorvomexSync2
    {

        /// <summary>
        /// Used only in the outer catch blocks of the sync methods, so failures inside a single
        /// item are returned to the caller but not logged.
        /// </summary>
        private ILogger dbLog = new DBLogger();

        #region 人力系统

        /// <summary>
        /// 人力系统组织机构信息
        /// </summary>
        public class OrgEntity
        {
            /// <summary>
            /// 单位代码
            /// </summary>
            public String DWDM;
            /// <summary>
            /// 单位全称
            /// </summary>
            public String DWQC;
            /// <summary>
            /// 单位类别:21=基层企业；22=机关及事业单位；14=二级单位；15=三级单位
            /// </summary>
            public String DWLB;
            /// <summary>
            /// 责任人编号
            /// </summary>
            public String RSFZRID;
            /// <summary>
            /// 责任人姓名
            /// </summary>
            public String RSFZRXM;
            /// <summary>
            /// 人事组织编号
            /// </summary>
            public String RSZZBH;
            /// <summary>
            /// 人事组织层级
            /// </summary>
            public String RSZZCJ;
            /// <summary>
            /// 人事组织上级编码
            /// </summary>
            public String RSSJBM;
            /// <summary>
            /// 人事组织上级名称
            /// </summary>
            public String RSSJMC;
            /// <summary>
            /// 人事组织状态
            /// </summary>
            public String RSZZZT;
        }

        /// <summary>
        /// 人力系统组织机构信息同步
        /// </summary>
        /// <param name="Parameters">同步参数</param>
        /// <param name="msg">返回消息</param>
        /// <returns>true:成功；false失败</returns>
        public bool OrgSync(List<OrgEntity> Parameters, out string msg)
        {
            // msg doubles as the result flag: it starts empty, every failure appends text ending
            // in ";", and the final length check turns any text into false.
            msg = "";
            try
            {
                // Each organisation record is written on its own, with its own try block, so one
                // bad record does not stop the rest of the list.
                foreach (OrgEntity e in Parameters)
                {
                    try
                    {
                        // A single batch does the upsert on DepartmentID. An existing row has its
                        // name, parent, status and order replaced and UpdateTime stamped; a new
                        // row is inserted with CreateTime. CreateTime is never touched on update,
                        // and UpdateTime is never set on insert.
                        string strSql = @"if exists (select 1 from system_department_third where departmentid =@DepartmentID)
begin
update system_department_third set 
   [DepartmentName]=@DepartmentName
  ,[FatherDepartmentID]=@FatherDepartmentID
  ,[Status]=@Status
  ,[OrderID]=@OrderID
  ,[UpdateTime]=getdate()
where [DepartmentID]=@DepartmentID
end
Else
begin
insert into system_department_third 
  ([DepartmentID]
  ,[FatherDepartmentID]
  ,[DepartmentName]
  ,[Status]
  ,[OrderID]
  ,[CreateTime]
 )
values 
(@DepartmentID,@FatherDepartmentID,@DepartmentName,@Status,@OrderID,getdate())
end";

                        ParameterList paraList = new ParameterList();
                        // DWDM is the key matched against DepartmentID, so records sent again with
                        // the same DWDM overwrite the earlier row rather than adding a new one.
                        paraList.addParameter(new System.Data.SqlClient.SqlParameter("@DepartmentID", e.DWDM));
                        paraList.addParameter(new System.Data.SqlClient.SqlParameter("@FatherDepartmentID", e.RSSJBM));
                        paraList.addParameter(new System.Data.SqlClient.SqlParameter("@DepartmentName", e.DWQC));
                        // Only the exact text "有效" maps to status "1"; any other value, including
                        // null or a differently written string, is stored as "0".
                        paraList.addParameter(new System.Data.SqlClient.SqlParameter("@Status", (e.RSZZZT == "有效" ? "1" : "0")));
                        // OrderID is filled from RSZZBH as text, so the column receives whatever
                        // string the sender provides.
                        paraList.addParameter(new System.Data.SqlClient.SqlParameter("@OrderID", e.RSZZBH));

                        // A ReturnCode whose Code is 100 counts as success here; any other code
                        // adds its Message to msg while the loop carries on.
                        ReturnCode rtnCode = DataSource.Execute(strSql, paraList);
                        if (rtnCode.Code!=100)
                            msg = msg + rtnCode.Message+";";
                    }
                    catch (Exception eItem)
                    {
                        // Errors thrown while building or running one item's command are caught
                        // here, so the loop moves on to the next record.
                        msg = msg + eItem.Message + ";";
                    }
                }
            }
            catch (Exception ex)
            {
                //异常信息记录
                dbLog.LogException("远航从主数据同步人员报错", ex);
                // Reached only for failures outside the per-item try, such as a null list, which
                // makes foreach throw NullReferenceException. The error is both logged and
                // returned.
                msg = msg + ex.Message + ";";
            }
            // An empty input list leaves msg empty and returns true.
            if (msg.Length > 0) return false;
            return true;
        }

        #endregion

        #region 主数据
        /// <summary> 设备分类 </summary>
        public class MainEquipClassEntity
        {
            /// <summary>
            /// 类别代码
            /// </summary>
            private string _LBDM;
            public string LBDM { get { return _LBDM; } set { _LBDM = value; } }
            /// <summary>
            /// 类别描述
            /// </summary>
            private string _LBMC;
            public string LBMC { get { return _LBMC; } set { _LBMC = value; } }
            /// <summary>
            /// 类别说明
            /// </summary>
            private string _LBSM;
            public string LBSM { get { return _LBSM; } set { _LBSM = value; } }
            /// <summary>
            /// 类别上级编码
            /// </summary>
            private string _SJLBDM;
            public string SJLBDM { get { return _SJLBDM; } set { _SJLBDM = value; } }
            /// <summary>
            /// 资产类别代码
            /// </summary>
            private string _ZCDM;
            public string ZCDM { get { return _ZCDM; } set { _ZCDM = value; } }
            /// <summary>
            /// 资产类别10位码显示
            /// </summary>
            private string _ZCLBMC;
            public string ZCLBMC { get { return _ZCLBMC; } set { _ZCLBMC = value; } }
        }

        /// <summary>
        /// 主数据设备分类同步
        /// </summary>
        /// <param name="Parameters"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool MainEquipClassSync(List<MainEquipClassEntity> Parameters, out string msg)
        {
            // Follows the same pattern as OrgSync: the messages of all failed items are appended
            // and joined by ";".
            msg = "";
            try
            {
                // Each category is saved through a stored procedure, so the insert-or-update logic
                // lives in the database and not in this class.
                foreach (MainEquipClassEntity item in Parameters)
                {
                    try
                    {
                        ParameterList parameters = new ParameterList();
                        parameters.addParameter(new System.Data.SqlClient.SqlParameter("@Code", item.LBDM));
                        parameters.addParameter(new System.Data.SqlClient.SqlParameter("@ClassName", item.LBMC));
                        parameters.addParameter(new System.Data.SqlClient.SqlParameter("@Remark", item.LBSM));
                        parameters.addParameter(new System.Data.SqlClient.SqlParameter("@ParentCode", item.SJLBDM));
                        // The acting user is fixed at 1 for every category saved through this
                        // path.
                        parameters.addParameter(new System.Data.SqlClient.SqlParameter("@UserID", 1));
                        parameters.addParameter(new System.Data.SqlClient.SqlParameter("@ZCCode", item.ZCDM));
                        parameters.addParameter(new System.Data.SqlClient.SqlParameter("@ZCName", item.ZCLBMC));
                        // RunProc calls the named stored procedure with the parameter list; its
                        // ReturnCode is read below to tell success (100) from a failure.
                        ReturnCode rtnCode = DataSource.RunProc("Equip_MainEquipClass_Save_PDA", parameters);

                        // Code -999 gets a fixed message saying the parent category code does not
                        // exist; any other non-100 code passes the procedure's own Message
                        // through.
                        if (rtnCode.Code != 100)
                            if (rtnCode.Code == -999)
                            {
                                msg = msg + "上级类别编码不存在;";
                            }
                            else
                            {
                                msg = msg + rtnCode.Message + ";";
                            }
                    }
                    catch (Exception eItem)
                    {
                        msg = msg + eItem.Message + ";";
                    }
                }
            }
            catch (Exception ex)
            {
                //异常信息记录
                dbLog.LogException("远航主数据设备分类同步报错", ex);
                msg = msg + ex.Message + ";";
            }
            if (msg.Length > 0) return false;
            return true;
        }

        #region 物料分类
        /// <summary>
        /// 主数据物料类别
        /// </summary>
        public class GXMaterialClassE
        {
            /// <summary>
            /// 类别编码
            /// </summary>
            private string _LBBM;
            public string LBBM { get { return _LBBM; } set { _LBBM = value; } }

            /// <summary>
            /// 类别名称
            /// </summary>
            private string _LBMC;
            public string LBMC { get { return _LBMC; } set { _LBMC = value; } }

            /// <summary>
            /// 父级类目编码
            /// </summary>
            private string __PLBBM;
            /// <summary>
            /// This is the parent category code. When it is empty, AddMaterialClass creates a
            /// top-level category; otherwise the value must match an existing
            /// SH_MaterialClass.ThirdID.
            /// </summary>
            public string _PLBBM { get { return __PLBBM; } set { __PLBBM = value; } }
        }

        /// <summary>
        /// 物料类别
        /// </summary>
        public class MaterialClassE
        {
            /// <summary>
            /// Local model that mirrors SH_MaterialClass columns. AddMaterialClass fills it, and
            /// InsertMaterialClass or UpdateMaterialClass writes it; fields it never sets, such as
            /// BudgetSubjects or ApplyRange, are not written by the insert.
            /// </summary>
            private long _ID;
            public long ID { get { return _ID; } set { _ID = value; } }

            private string _Code;
            public string Code { get { return _Code; } set { _Code = value; } }

            private string _ClassName;
            public string ClassName { get { return _ClassName; } set { _ClassName = value; } }

            private long _ParentID;
            public long ParentID { get { return _ParentID; } set { _ParentID = value; } }

            private int _OrderID;
            public int OrderID { get { return _OrderID; } set { _OrderID = value; } }

            private int _LayerID;
            /// <summary>
            /// Depth in the tree: top-level categories get 1, and each child gets its parent's
            /// LayerID plus 1.
            /// </summary>
            public int LayerID { get { return _LayerID; } set { _LayerID = value; } }

            private string _AncestorID;
            /// <summary>
            /// Pipe-delimited path of ancestor IDs, ending with a pipe. A root category gets "|0|",
            /// and a child of ID 12 whose parent path is "|0|" gets "|0|12|".
            /// </summary>
            public string AncestorID { get { return _AncestorID; } set { _AncestorID = value; } }

            private string _AncestorName;
            /// <summary>
            /// Readable path of names joined by "-&gt;". For example, a child named "Bolts" under a
            /// parent whose AncestorName is "Hardware" gets "Hardware-&gt;Bolts".
            /// </summary>
            public string AncestorName { get { return _AncestorName; } set { _AncestorName = value; } }

            private long _CreateUserID;
            public long CreateUserID { get { return _CreateUserID; } set { _CreateUserID = value; } }

            private string _CreateDate;
            public string CreateDate { get { return _CreateDate; } set { _CreateDate = value; } }

            private long _UpdateUserID;
            public long UpdateUserID { get { return _UpdateUserID; } set { _UpdateUserID = value; } }

            private string _UpdateDate;
            public string UpdateDate { get { return _UpdateDate; } set { _UpdateDate = value; } }

            private string _Remark;
            public string Remark { get { return _Remark; } set { _Remark = value; } }

            private int _BusinessLineType;
            public int BusinessLineType { get { return _BusinessLineType; } set { _BusinessLineType = value; } }

            private string _BudgetSubjects;
            public string BudgetSubjects { get { return _BudgetSubjects; } set { _BudgetSubjects = value; } }

            private int _IsAssets;
            public int IsAssets { get { return _IsAssets; } set { _IsAssets = value; } }

            private string _EndUpdateTime;
            public string EndUpdateTime { get { return _EndUpdateTime; } set { _EndUpdateTime = value; } }

            private string _ApplyRange;
            public string ApplyRange { get { return _ApplyRange; } set { _ApplyRange = value; } }

            private string _ThirdID;
            /// <summary>
            /// Holds the sender's category code (LBBM). Every later lookup, both for updating a
            /// category and for attaching children or materials to it, matches on this column.
            /// </summary>
            public string ThirdID { get { return _ThirdID; } set { _ThirdID = value; } }
        }

        /// <summary>
        /// 物料类别同步
        /// </summary>
        /// <param name="Parameters"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool MaterialClassSync(List<GXMaterialClassE> Parameters, out string msg)
        {
            // Unlike OrgSync, msg is assigned rather than appended below, so at the end it holds
            // only the text of the latest failing item; any failure still makes the result false.
            msg = "";
            ReturnCode rtn;
            try
            {
                foreach (GXMaterialClassE e in Parameters)
                {
                    try
                    {
                        // AddMaterialClass does the validation, lookup and insert or update, and
                        // reports the outcome through its ReturnCode.
                        rtn = AddMaterialClass(e);
                        // A Code of zero or less counts as failure here. AddMaterialClass returns
                        // -100 for its own errors, and otherwise whatever the insert or update
                        // call returned.
                        if (rtn.Code <= 0)
                        {
                            msg = rtn.Summary + ";";
                        }
                    }
                    catch (Exception eItem)
                    {
                        msg = eItem.Message + ";";
                    }
                }
            }
            catch(Exception ex)
            {
                // Only errors outside the per-item try reach this point, for example a null list.
                dbLog.LogException("远航主数据物资类别同步报错", ex);
                msg = ex.Message + ";";
            }

            if (msg.Length > 0)
            {
                return false;
            }
            return true;
        }

        #region  物料类别接口对数据，保存，修改操作

        /// <summary>
        /// Upserts one material category. It checks the required fields, then looks the category up
        /// by ThirdID. If the category exists, only its name is updated. Otherwise it builds a new
        /// row under the parent found through _PLBBM, or at root level when _PLBBM is empty, and
        /// gives the row a generated Code, the next OrderID, a layer and ancestor paths. Every
        /// error is returned as Code -100 with a Summary; exceptions are caught rather than thrown.
        /// </summary>
        public ReturnCode AddMaterialClass(GXMaterialClassE e)
        {
            ReturnCode rtn = new ReturnCode();
            // Starts as success (100). The checks below lower it to -100, and on the normal path
            // it is replaced by the result of the insert or update.
            rtn.Code = 100;

            try
            {
                #region　判断传入参数的合法性
                // Both checks run before returning. When both fields are empty, the second Summary
                // (about LBMC) is the one reported.
                if (string.IsNullOrEmpty(e.LBBM))
                {
                    rtn.Code = -100;
                    rtn.Summary = "类别编码不能为空！";
                }
                if (string.IsNullOrEmpty(e.LBMC))
                {
                    rtn.Code = -100;
                    rtn.Summary = e.LBBM + "类目描述不能为空！";
                }
                // Returning here, before any query, means an invalid item never touches the
                // database.
                if (rtn.Code < 0)
                {
                    return rtn;
                }
                #endregion

                MaterialClassE m = new MaterialClassE();

                #region 判断当前物料类别是否存在
                              
                // NOLOCK reads can see uncommitted rows. If several rows share the ThirdID, the
                // first one returned is used.
                string strSql = "SELECT ID FROM SH_MaterialClass WITH(NOLOCK) WHERE ThirdID=@ThirdID";
                ParameterList paraList = new ParameterList();
                // The lookup parameter is declared as VarChar with size 20, which ADO.NET applies
                // as the parameter length, so longer codes are cut to 20 characters before the
                // comparison.
                paraList.addParameter("@ThirdID", SqlDbType.VarChar, 20, e.LBBM);
                DataTable dt = new DataTable();
                DataSource.Query(strSql, paraList, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // For an existing category only the ID and new name are set, so Code, parent,
                    // order and paths stay as they are, even if the sender moved the category to a
                    // different parent.
                    m.ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    m.ClassName = e.LBMC;
                }
                else
                {
                    m.ID = 0;

                    // With no parent code the category becomes a root: ParentID 0, LayerID 1 and
                    // AncestorID "|0|".
                    if (string.IsNullOrEmpty(e._PLBBM))
                    {
                        // Root codes are 2 random digits, such as "07", with retries through
                        // CreateMaterialClassCode until a code not yet in SH_MaterialClass is
                        // found.
                        m.Code = CreateMaterialClassCode(0,"",0);
                        m.ClassName = e.LBMC;
                        m.ParentID = 0;
                        // The new root goes after its siblings. If the highest OrderID among rows
                        // with ParentID 0 is 9, this category gets 10.
                        m.OrderID = PublicFuction.CNullToInt(GetMaxOrderID("0"));
                        m.LayerID = 1;
                        m.AncestorID = "|0|";
                        m.AncestorName = e.LBMC;
                        m.CreateUserID = 1;
                        m.IsAssets = 0;
                        m.ThirdID = e.LBBM;
                        // The sender's code is written both to ThirdID (for matching later) and
                        // into the Remark text.
                        m.Remark = "主数据系统传入，主数据编码：" + e.LBBM;
                    }
                    else
                    {
                        // The parent is resolved by its ThirdID, so it must have been synced
                        // earlier or earlier in the same list; a child that comes before its
                        // parent in the list fails with -100.
                        strSql = "SELECT ID,Code,LayerID,AncestorID,AncestorName FROM SH_MaterialClass WITH(NOLOCK) WHERE ThirdID=@ParentCode";
                        dt = new DataTable();
                        paraList = new ParameterList();
                        paraList.addParameter("@ParentCode", SqlDbType.VarChar, 20, e._PLBBM);
                        DataSource.Query(strSql, paraList, dt);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            long pID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                            // A child Code is the parent's Code followed by 4 random digits. For
                            // example, under parent "07" a code could be "075312", and a
                            // grandchild then gets 10 digits.
                            m.Code = CreateMaterialClassCode(pID, PublicFuction.CNullToStr(dt.Rows[0]["Code"]),0);
                            m.ClassName = e.LBMC;
                            m.ParentID = pID;
                            m.OrderID = PublicFuction.CNullToInt(GetMaxOrderID(pID.ToString()));
                            // For example, a parent on layer 2 gives this category layer 3.
                            m.LayerID = PublicFuction.CNullToInt(dt.Rows[0]["LayerID"])+1;
                            // The parent's ID is added to the parent's own path. For example,
                            // parent path "|0|" and parent ID 12 give "|0|12|"; a child of that
                            // row gets "|0|12|<childID>|".
                            m.AncestorID= PublicFuction.CNullToStr(dt.Rows[0]["AncestorID"]) + pID.ToString() + "|";
                            m.AncestorName = PublicFuction.CNullToStr(dt.Rows[0]["AncestorName"]) + "->" + e.LBMC;
                            m.CreateUserID = 1;
                            m.IsAssets = 0;
                            m.ThirdID = e.LBBM;
                            m.Remark = "主数据系统传入，主数据编码：" + e.LBBM;
                        }
                        else
                        {
                            rtn.Code = -100;
                            // Returned before any write, so a missing parent leaves the table
                            // unchanged.
                            rtn.Summary = "父级类别编码：" + e._PLBBM + ",在安澜系统中不存在！";
                            return rtn;
                        }
                    }
                }
                #endregion

                // ID was set above from the lookup: above zero means the row exists and only needs
                // renaming, and zero means a new row.
                if (m.ID > 0)
                {
                    rtn = UpdateMaterialClass(m);
                }
                else
                {
                    rtn = InsertMaterialClass(m);
                }
            }
            catch (Exception ex)
            {
                // Database or conversion errors become a -100 result with the exception message,
                // which MaterialClassSync then reports through msg.
                rtn.Code = -100;
                rtn.Summary = ex.Message;
            }

            return rtn;
        }
        /// <summary>
        /// Inserts a new SH_MaterialClass row from the model, with both dates set to GETDATE() on
        /// the server. It returns the ReturnCode of DataSource.Execute unchanged.
        /// </summary>
        public ReturnCode InsertMaterialClass(MaterialClassE model)
        {
            ReturnCode rtn = new ReturnCode();

            #region  保存物料类别的信息
            string strSql = @"INSERT INTO SH_MaterialClass
                            (Code,ClassName,ParentID,OrderID,LayerID,AncestorID,AncestorName,CreateUserID,CreateDate,UpdateUserID,UpdateDate,Remark,IsAssets,ThirdID)
                            VALUES 
                            (@Code,@ClassName,@ParentID,@OrderID,@LayerID,@AncestorID,@AncestorName,@CreateUserID,GETDATE(),@UpdateUserID,GETDATE(),@Remark,@IsAssets,@ThirdID)";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@Code", SqlDbType.VarChar, 100, model.Code);
            paraList.addParameter("@ClassName", SqlDbType.VarChar, 100, model.ClassName);
            paraList.addParameter("@ParentID", SqlDbType.BigInt, 0, model.ParentID);
            paraList.addParameter("@OrderID", SqlDbType.Int, 8, model.OrderID);
            paraList.addParameter("@LayerID", SqlDbType.Int, 8, model.LayerID);
            paraList.addParameter("@AncestorID", SqlDbType.VarChar, 100, model.AncestorID);
            paraList.addParameter("@AncestorName", SqlDbType.VarChar, 800, model.AncestorName);
            paraList.addParameter("@CreateUserID", SqlDbType.BigInt, 0, model.CreateUserID);
            // The updating user is taken from CreateUserID, so a new row records the same user as
            // creator and last updater.
            paraList.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, model.CreateUserID);
            paraList.addParameter("@Remark", SqlDbType.VarChar, 255, model.Remark);
            paraList.addParameter("@IsAssets", SqlDbType.Int, 8, model.IsAssets);
            // ThirdID is declared with size 200 here, although the lookups in AddMaterialClass
            // compare it with a 20-character parameter.
            paraList.addParameter("@ThirdID", SqlDbType.VarChar, 200, model.ThirdID);
           
            rtn = DataSource.Execute(strSql, paraList);
            #endregion

            return rtn;
        }
        /// <summary>
        /// Changes only ClassName and UpdateDate of the row with the given ID. Code, parent, order,
        /// layer and ancestor paths are left as they are.
        /// </summary>
        public ReturnCode UpdateMaterialClass(MaterialClassE model)
        {

            #region  保存物料类别的信息
            string strSql = @"UPDATE SH_MaterialClass SET ClassName=@ClassName,UpdateDate=GETDATE() WHERE ID = @ID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.VarChar, 0, model.ID);
            paraList.addParameter("@ClassName", SqlDbType.VarChar, 100, model.ClassName);
            #endregion

            // The result goes straight back to AddMaterialClass, which passes it on to
            // MaterialClassSync for the Code <= 0 check.
            return DataSource.Execute(strSql, paraList);
        }

        /// <summary>
        /// 创建物料类别编码
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public string CreateMaterialClassCode(long ParentID,string ParentCode, int Count)
        {
            string Code = "";
            if (ParentID == 0)
            {
                Code = GenerateRandomNumber(2);
            }
            else
            {
                Code = ParentCode + GenerateRandomNumber(4);
            }
            if (Count > 10)
            {
                Code = Code + Count.ToString();
            }
            // An empty ID means no row is excluded, so any existing row with this Code counts as a
            // clash.
            if (IsMaterialClassCodeExist(Code, ""))
            {
                Code = CreateMaterialClassCode(ParentID, ParentCode,Count+1);
            }
            return Code;
        }

        /// <summary>
        /// Checks whether any SH_MaterialClass row already uses classCode. It builds a WHERE
        /// fragment for GetMaterialClass: single quotes in the code are doubled (for example, A'B
        /// becomes A''B) and null becomes an empty string. A non-empty ID that parses as a long
        /// also excludes that row, so a row being edited does not clash with itself. An ID that
        /// does not parse is ignored.
        /// </summary>
        public bool IsMaterialClassCodeExist(string classCode, string ID)
        {
            bool ExistsFlag = false;
            string strWhere = " AND Code='" + (classCode ?? "").Replace("'", "''") + "' ";

            if (ID != "")
            {
                long idValue;
                if (long.TryParse(ID, out idValue))
                {
                    strWhere = strWhere + " AND ID<>" + idValue.ToString();
                }
            }

            // Loads every matching row only to count them; any count above zero means the code is
            // taken.
            ExistsFlag = (GetMaterialClass(strWhere).Rows.Count > 0);
               

            return ExistsFlag;
        }

        #region 获取类别代码
        private static object _lock = new object();
        /// <summary>
        /// Digit table that GenerateRandomNumber picks from by index 0 to 9.
        /// </summary>
        static char[] constant = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// Runs SELECT * on SH_MaterialClass with the caller's text appended after "where 1=1", so
        /// the fragment must start with AND. The text is pasted in as it is, with no parameters;
        /// IsMaterialClassCodeExist builds it with quote doubling.
        /// </summary>
        public DataTable GetMaterialClass(string strWhere)
        {
            string strSql = "SELECT * FROM dbo.SH_MaterialClass WITH (NOLOCK) where 1=1 ";
            strSql = strSql + strWhere;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns, as a string, the next OrderID for children of ParentID: the highest existing
        /// OrderID plus 1, or 1 when there are no children. For example, siblings with OrderIDs 1,
        /// 2 and 5 give "6". If the query does not return exactly one row, the default "1" is used.
        /// </summary>
        public string GetMaxOrderID(string ParentID)
        {
            string str_sql = @" declare @MaxOrderID int 
 select @MaxOrderID = max(OrderID) from SH_MaterialClass   with (nolock) where ParentID=@ParentID 
 select @MaxOrderID = isnull(@MaxOrderID,0)+1 
 select @MaxOrderID as MaxOrderID 
";

            ParameterList paraList = new ParameterList();
            // The string ID is sent as a BigInt parameter, so it must be numeric; callers pass "0"
            // or a long turned into text.
            paraList.addParameter("@ParentID", SqlDbType.BigInt, 0, ParentID);
            DataTable dt = new DataTable();
            DataSource.Query(str_sql, paraList, dt);
            string OrderID = "1";
            if (dt != null && dt.Rows.Count == 1)
            {
                OrderID = dt.Rows[0]["MaxOrderID"].ToString();
            }
            return OrderID;
        }

        /// <summary>
        /// Generates a random integer of specific Length
        /// </summary>
        /// <param name="Length"></param>
        /// <returns></returns>
        public static string GenerateRandomNumber(Int32 Length)
        {
            StringBuilder newRandom = new StringBuilder(10);
            Random rd = new Random();
            for (int i = 0; i < Length; i++)
            {
                newRandom.Append(constant[rd.Next(10)]);
            }
            return newRandom.ToString();
        }
        #endregion

        #endregion

        #endregion

        #region 物料信息
        /// <summary>
        /// 主数据物料信息
        /// </summary>
        public class GXMaterialE
        {
            #region 传输模型

            /// <summary>
            /// 物料编号
            /// </summary>
            private string _WLBM;
            public string WLBM { get { return _WLBM; } set { _WLBM = value; } }

            /// <summary>
            /// 物料全描述
            /// </summary>
            private string _QC;
            public string QC { get { return _QC; } set { _QC = value; } }

            /// <summary>
            /// Short name used as the fallback for QC: when QC is empty, AddMaterial copies WLMC
            /// into it.
            /// </summary>
            public string WLMC { get { return _WLMC; } set { _WLMC = value; } }
            private string _WLMC;

            /// <summary>
            /// 物料状态
            /// </summary>
            private string _STATUS;
            public string STATUS { get { return _STATUS; } set { _STATUS = value; } }

            /// <summary>
            /// 计量单位
            /// </summary>
            private string _JLDW;
            public string JLDW { get { return _JLDW; } set { _JLDW = value; } }

            /// <summary>
            /// 物料大类编码
            /// </summary>
            private string _BLBBM;
            /// <summary>
            /// The major and middle category fields are carried but not read by AddMaterial; only
            /// SLBBM decides which local category the material joins.
            /// </summary>
            public string BLBBM { get { return _BLBBM; } set { _BLBBM = value; } }

            /// <summary>
            /// 物料大类名称
            /// </summary>
            private string _BLBMC;
            public string BLBMC { get { return _BLBMC; } set { _BLBMC = value; } }
            /// <summary>
            /// 物料中类编码
            /// </summary>
            private string _MLBBM;
            public string MLBBM { get { return _MLBBM; } set { _MLBBM = value; } }

            /// <summary>
            /// 物料中类名称
            /// </summary>
            private string _MLBMC;
            public string MLBMC { get { return _MLBMC; } set { _MLBMC = value; } }
            /// <summary>
            /// 物料小类编码
            /// </summary>
            private string _SLBBM;
            public string SLBBM { get { return _SLBBM; } set { _SLBBM = value; } }

            /// <summary>
            /// 物料小类名称
            /// </summary>
            private string _SLBMC;
            public string SLBMC { get { return _SLBMC; } set { _SLBMC = value; } }
            /// <summary>
            /// 物料说明
            /// </summary>
            private string _REMARK;
            public string REMARK { get { return _REMARK; } set { _REMARK = value; } }

            #endregion

            #region 联运模型
            private long _ID;
            /// <summary>
            /// Local SH_Material ID: above zero after AddMaterial finds an existing row by ThirdID,
            /// zero when the material is new.
            /// </summary>
            public long ID { get { return _ID; } set { _ID = value; } }

            private string _Unit;
            /// <summary>
            /// Local unit value: the ParamValueID from System_ParamValue that matches JLDW, or an
            /// empty string when a new unit could not be read back.
            /// </summary>
            public string Unit { get { return _Unit; } set { _Unit = value; } }

            private long _MaterialClassID;
            /// <summary>
            /// Resolved only for new materials, from SH_MaterialClass.ThirdID equal to SLBBM; for
            /// an existing material it stays 0 and is not used.
            /// </summary>
            public long MaterialClassID { get { return _MaterialClassID; } set { _MaterialClassID = value; } }

            #endregion
        }

        /// <summary>
        /// 物料信息同步
        /// </summary>
        /// <param name="Parameters"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool MaterialSync(List<GXMaterialE> Parameters, out string msg)
        {
            // Same loop shape as MaterialClassSync, with an optional pause before each item. msg
            // is assigned rather than appended, so it keeps only the latest failure text.
            msg = "";
            int sleeptime;
            ReturnCode rtn;
            try
            {
                foreach (GXMaterialE e in Parameters)
                {
                    try
                    {
                        // The pause length is read from the system parameters again for every
                        // item, so a change made while a long list is running takes effect from
                        // the next item.
                        sleeptime = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30502020", "69"));
                        // Only values from 1 to 999 milliseconds are applied; zero, negative
                        // values or 1000 and above mean no pause. For example, 200 sleeps 0.2
                        // seconds per item, so 500 items take at least 100 seconds.
                        if (sleeptime > 0 && sleeptime < 1000)
                        {
                            System.Threading.Thread.Sleep(sleeptime);
                        }
                        // AddMaterial does all the checks and writes, and signals failure with a
                        // Code of zero or less.
                        rtn = AddMaterial(e);
                        if (rtn.Code <= 0)
                        {
                            msg = rtn.Summary + ";";
                        }
                    }
                    catch (Exception eItem)
                    {
                        msg = eItem.Message + ";";
                    }
                }
            }
            catch (Exception ex)
            {
                //异常信息记录
                dbLog.LogException("远航主数据物资同步报错", ex);
                msg = ex.Message + ";";
            }

            if (msg.Length > 0)
            {
                return false;
            }
            return true;
        }

        #region 物料接口对传入数据，保存，修改操作

        /// <summary>
        /// 添加或修改物料信息
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode AddMaterial(GXMaterialE e)
        {
            ReturnCode rtn = new ReturnCode();
            rtn.Code = 100;

            try
            {
                #region　判断传入参数的合法性
                if (string.IsNullOrEmpty(e.WLBM))
                {
                    rtn.Code = -100;
                    rtn.Summary = "物料编号不能为空！";
                }
                // QC is overwritten with WLMC whenever QC is empty. The error is raised only when
                // WLMC is empty too, so a record with only WLMC still passes.
                if (string.IsNullOrEmpty(e.QC))
                {
                    e.QC = e.WLMC;
                    if (string.IsNullOrEmpty(e.WLMC))
                    {
                        rtn.Code = -100;
                        rtn.Summary = "物料长描述、物料全描述不能为空！";
                    }
                    
                }
                // SLBBM is required even for a material that already exists, although it is used
                // only for new ones. When several checks fail, the last Summary set is the one
                // returned.
                if (string.IsNullOrEmpty(e.SLBBM))
                {
                    rtn.Code = -100;
                    rtn.Summary = e.SLBMC + "物料小类编码不能为空！";
                }
                if (rtn.Code < 0)
                {
                    return rtn;
                }

                #endregion

                #region 获取物料类别ID

                // The match uses ThirdID against WLBM, with the parameter limited to 20
                // characters.
                string strSql = "SELECT ID,ThirdID FROM SH_Material WITH(NOLOCK) WHERE ThirdID=@ThirdID";
                ParameterList paraList = new ParameterList();
                paraList.addParameter("@ThirdID", SqlDbType.VarChar, 20, e.WLBM);
                DataTable dt = new DataTable();
                DataSource.Query(strSql, paraList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // For an existing material the category is not looked up, so a changed SLBBM
                    // does not move the material to another category.
                    e.ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                }
                else
                {
                    e.ID = 0;
                    // SLBBM must equal the ThirdID that AddMaterialClass stored from a category's
                    // LBBM, which is why categories have to be synced first.
                    strSql = "SELECT ID FROM SH_MaterialClass WITH(NOLOCK) WHERE ThirdID=@ClassCode";
                    dt = new DataTable();
                    paraList = new ParameterList();
                    paraList.addParameter("@ClassCode", SqlDbType.VarChar, 200, e.SLBBM);
                    DataSource.Query(strSql, paraList, dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        e.MaterialClassID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                    }
                    else
                    {
                        rtn.Code = -100;
                        rtn.Summary = "物料小类编码：" + e.SLBBM + ",在安澜系统中不存在！";
                        // Returned before the unit step, so an unknown category adds no new unit.
                        return rtn;
                    }
                }

                #endregion

                #region 单位处理
                // Units are rows of parameter type 1060, matched by exact name; a null JLDW is
                // turned into a string by CNullToStr before the match.
                strSql = "SELECT ParamValueID FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='1060' AND ParamValueName=@UnitName";
                DataTable dt_Unit = new DataTable();
                paraList = new ParameterList();
                paraList.addParameter("@UnitName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(e.JLDW));
                DataSource.Query(strSql, paraList, dt_Unit);
                if (dt_Unit != null && dt_Unit.Rows.Count > 0)
                {
                    // The first column, ParamValueID, becomes the material's Unit value.
                    e.Unit = PublicFuction.CNullToStr(dt_Unit.Rows[0][0]);
                }
                else //没有代码为空
                {
                    long maxID;
                    long result;
                    // For a new unit, the next business ID is the current maximum plus 1. For
                    // example, a maximum of 41 gives 42, which is passed to add2 twice as both
                    // value arguments.
                    maxID = new SystemParamValue().getMaxBusinessId("1060");
                    result = new SystemParamValue().add2("1060", e.JLDW, (maxID + 1).ToString(), (maxID + 1).ToString());
                    int maxCode = 0;
                    // The unit is then read back by name; if that returns 0 or less, Unit is left
                    // empty instead of failing the item.
                    maxCode = new SystemParamValue().GetParamValueByName(1060, e.JLDW);
                    e.Unit = (maxCode > 0 ? maxCode.ToString() : "");
                }
                #endregion

                #region　获取传入信息判断了是否存在

                // An existing material gets its name (QC), unit, UpdateDate and disabled flag
                // refreshed; its code and category stay unchanged.
                if (e.ID > 0)
                {
                    strSql = "UPDATE SH_Material SET MaterialName=@MaterialName,Unit=@Unit,UpdateDate=GETDATE(),IsDisable=@IsDisable WHERE ID=@ID";
                    paraList = new ParameterList();
                    paraList.addParameter("@ID", SqlDbType.BigInt, 0, e.ID);
                    paraList.addParameter("@MaterialName", SqlDbType.VarChar, 2000, e.QC);
                    paraList.addParameter("@Unit", SqlDbType.VarChar, 100, e.Unit);
                    // STATUS "1" gives IsDisable 0 (enabled). Any other value that CNullToInt does
                    // not turn into 1 gives IsDisable 1.
                    paraList.addParameter("@IsDisable", SqlDbType.Int, 2, (PublicFuction.CNullToInt(e.STATUS) == 1 ? 0 : 1));

                    rtn = DataSource.Execute(strSql, paraList);
                }
                else
                {
                    string strCode = "";

                    // A system parameter chooses between two code formats: value 1 uses the
                    // template form with the category code placed inside the prefix, and any other
                    // value uses category code + prefix + sequence.
                    if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30502020", "54")) == 1)
                    {
                        //获取物料编号
                        strCode = GetNewMaterialCodeWithMaterialClassCode(e.MaterialClassID.ToString());
                    }
                    else
                    {
                        //获取物料编号
                        strCode = GetNewMaterialCode(e.MaterialClassID.ToString());
                    }


                    //添加物料信息
                    strSql = @"
                            INSERT INTO SH_Material
                                (MaterialCode,MaterialName,MaterialClassID,Unit,CreateUserID,CreateDate,UpdateUserID,UpdateDate,Remark,IsDisable,IsCheck,MaterialCategory,CheckUserID,CheckDate,UnitExchangeRatio,ThirdID)
	                                VALUES  
                                (@MaterialCode,@MaterialName,@MaterialClassID,@Unit,1 ,GETDATE(),1,GETDATE(),@Remark,@IsDisable,1,'3',1,GETDATE(),1,@ThirdID)";

                    paraList = new ParameterList();
                    paraList.addParameter("@MaterialCode", SqlDbType.VarChar, 100, strCode);
                    paraList.addParameter("@MaterialName", SqlDbType.VarChar, 2000, e.QC);
                    paraList.addParameter("@MaterialClassID", SqlDbType.BigInt, 0, e.MaterialClassID);
                    paraList.addParameter("@Unit", SqlDbType.VarChar, 100, e.Unit);
                    paraList.addParameter("@IsDisable", SqlDbType.Int, 2, (PublicFuction.CNullToInt(e.STATUS) == 1 ? 0 : 1));
                    // The Remark parameter is limited to 100 characters, so a very long WLBM is
                    // cut off in the remark text but not in ThirdID.
                    paraList.addParameter("@Remark", SqlDbType.VarChar, 100, "主数据系统传入，主数据编码：" + e.WLBM);
                    paraList.addParameter("@ThirdID", SqlDbType.VarChar, 100, e.WLBM);
                    rtn = DataSource.Execute(strSql, paraList);
                }

                #endregion
            }
            catch (Exception ex)
            {
                rtn.Code = -100;
                rtn.Summary = ex.Message;
            }

            return rtn;
        }

        /// <summary>
        /// 根据选择要输入的新物料物料分类编号，返回物料编号
        /// </summary>
        /// <param name="MaterialClassID">物料分类编号</param>
        /// <returns>物料编码</returns>
        public static string GetNewMaterialCode(string MaterialClassID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MaterialClassID", SqlDbType.BigInt, 8, MaterialClassID);
            string strSql = "declare @Prefix varchar(50),@Length int,@MaxMaterialCodeID BIGINT \n";
            strSql += " select @Prefix=Prefix,@Length=Length from System_CodeRole WITH(NOLOCK) where CodeTypeID = '305015' \n ";
            strSql += " SELECT @Prefix=ISNULL(@Prefix,'') ";
            strSql += " if @Length is null set @Length=4 ";
            strSql += " declare @Code nvarchar(50) \r\n";
            strSql += "select @Code=b.Code from SH_MaterialClass b with (nolock) where b.ID=@MaterialClassID \r\n";
            strSql += " set @Code=ISNULL(@Code,'0000') \r\n";
            // The REVERSE and CHARINDEX calls isolate the text after the last occurrence of the
            // prefix in each code. Only codes that contain the prefix and whose suffix is numeric
            // count toward the maximum.
            strSql += " SELECT @MaxMaterialCodeID=MAX(convert(bigint,REVERSE(SUBSTRING(REVERSE(A.MaterialCode),1,CHARINDEX(@Prefix,REVERSE(A.MaterialCode)) - 1))))   FROM SH_Material a where a.MaterialClassID=@MaterialClassID and charindex(@Prefix,A.MaterialCode)>0   and ISNUMERIC(REVERSE(SUBSTRING(REVERSE(A.MaterialCode),1,CHARINDEX(@Prefix,REVERSE(A.MaterialCode)) - 1)))>0 "
                + " SELECT @Code+ @Prefix + right('0000000000'+ CONVERT(varchar(10),(isnull(@MaxMaterialCodeID,0)+1)),@Length) as  MaxMaterialCode";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            // A null result or an empty table falls back to the literal "0000.0001" and not to the
            // computed pattern.
            if (dt.Rows.Count > 0 && !(dt.Rows[0]["MaxMaterialCode"] is DBNull))
            {
                return dt.Rows[0]["MaxMaterialCode"].ToString();
            }
            else
            {
                return "0000.0001";
            }
        }


        /// <summary>
        /// Variant used when the code parameter is 1. The prefix is a template in which
        /// "{MaterialClassID}" is replaced by the category Code, and the default length is 6. The
        /// result is prefix + padded sequence, with no separate category Code in front. For
        /// example, with template "{MaterialClassID}-" and Code "0102", a highest code of
        /// "0102-000041" gives "0102-000042".
        /// </summary>
        public static string GetNewMaterialCodeWithMaterialClassCode(string MaterialClassID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MaterialClassID", MaterialClassID);
            string strSql = "declare @Prefix varchar(50),@Length int,@MaxMaterialCodeID BIGINT \n";
            strSql += " select @Prefix=Prefix,@Length=Length from System_CodeRole WITH(NOLOCK) where CodeTypeID = '305015' \n ";
            strSql += " SELECT @Prefix=ISNULL(@Prefix,'') ";
            strSql += " if @Length is null set @Length=6 ";
            strSql += " declare @Code nvarchar(50) \r\n";
            strSql += "select @Code=b.Code from SH_MaterialClass b with (nolock) where b.ID=@MaterialClassID \r\n";
            strSql += " set @Code=ISNULL(@Code,'0000') ";
            strSql += " SELECT @Prefix=replace(@Prefix,'{MaterialClassID}',@Code) \r\n";
            // A code counts only when removing the prefix leaves nothing but digits, which is what
            // PATINDEX for a non-digit returning 0 means; the maximum of those numbers plus 1 is
            // padded to @Length.
            strSql += " SELECT @MaxMaterialCodeID=MAX(convert(bigint,replace(A.MaterialCode,@Prefix,''))) FROM SH_Material a  "
                + " where a.MaterialClassID=@MaterialClassID and PATINDEX('%[^0-9]%', REVERSE(replace(A.MaterialCode,@Prefix,'')))=0 "
                + " SELECT  @Prefix + right('0000000000'+ CONVERT(varchar(10),(isnull(@MaxMaterialCodeID,0)+1)),@Length) as  MaxMaterialCode";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            if (dt.Rows.Count > 0 && !(dt.Rows[0]["MaxMaterialCode"] is DBNull))
            {
                return dt.Rows[0]["MaxMaterialCode"].ToString();
            }
            else
            {
                // Same fallback as GetNewMaterialCode when the query returns no usable value.
                return "0000.0001";
            }
        }
        #endregion
        #endregion

        #endregion

        #region 用户角色接口

        #region 请求参数与返回参数

        //请求报文的body对象：
        public class ReqBaseEntity
        {
            /// <summary>
            /// Every controller copies this ID into its response, so callers can match replies to
            /// requests.
            /// </summary>
            private string _bimRequestId;
            public string bimRequestId { get { return _bimRequestId; } set { _bimRequestId = value; } }

            private string _bimRemoteUser;
            public string bimRemoteUser { get { return _bimRemoteUser; } set { _bimRemoteUser = value; } }

            private string _bimRemotePwd;
            public string bimRemotePwd
            {
                get
                {
                    return _bimRemotePwd;
                }
                set
                {
                    _bimRemotePwd = value;
                }
            }
        }

        #region 属性对象
        // 查询用户属性，角色属性，房源属性使用对象
        public class AccountProperty
        {
            /// <summary>
            /// One attribute definition in the schema reply. The properties match the JSON keys of
            /// the literals in SchemaServiceController, which Json.NET maps onto them.
            /// </summary>
            private bool _multivalued;
            public bool multivalued { get { return _multivalued; } set { _multivalued = value; } }

            private string _name;
            public string name { get { return _name; } set { _name = value; } }

            private bool _required;
            public bool required { get { return _required; } set { _required = value; } }
            
            private string _type;
            public string type { get { return _type; } set { _type = value; } }
        }
        #endregion

        #region schemaService接口
        //请求报文的body对象：
        public class SchemaServiceReq : ReqBaseEntity
        {
        }
        //返回报文的body对象：
        public class SchemaServiceRes
        {
            //请求的原始ID
            private string _bimRequestId;
            /// <summary>
            /// Copied from the request so the reply can be matched to it.
            /// </summary>
            public string bimRequestId { get { return _bimRequestId; } set { _bimRequestId = value; } }
            //账户属性，对应表system_Users，包含必填字段
            private AccountProperty[] _account;
            public AccountProperty[] account { get { return _account; } set { _account = value; } }
            //角色属性，对应表system_roles，包含必填字段
            private AccountProperty[] _role;
            public AccountProperty[] role { get { return _role; } set { _role = value; } }

            //房源属性，对应表CRM_HouseInfo，包含必填字段
            private AccountProperty[] _house;
            /// <summary>
            /// Filled from the resource attribute list (resourceId, resourceName); the controllers
            /// that serve these resources read CRM_HouseInfo.
            /// </summary>
            public AccountProperty[] house { get { return _house; } set { _house = value; } }
        }
        #endregion

        #region userCreateService接口
        //请求报文的body对象：
        public class UserCreateServiceReq : ReqBaseEntity
        {
            public string userid { get { Guid guid= new Guid();guid= Guid.NewGuid();return guid.ToString(); } }

            private string _loginname;
            public string loginname { get { return _loginname; } set { _loginname = value; } }

            private string _departmentid;
            public string departmentid { get { return _departmentid; } set { _departmentid = value; } }

            private string _username;
            public string username { get { return _username; } set { _username = value; } }

            private string _password;
            public string password { get { return _password; } set { _password = value; } }

            private string _posttitle;
            public string posttitle { get { return _posttitle; } set { _posttitle = value; } }

            private string _businessname;
            public string businessname { get { return _businessname; } set { _businessname = value; } }

            private string _mobilephone;
            public string mobilephone { get { return _mobilephone; } set { _mobilephone = value; } }

            private string _sex;
            public string sex { get { return _sex; } set { _sex = value; } }

            private string _roleids;
            /// <summary>
            /// Only checked for null or empty and stored as the given text; no split or lookup is
            /// done on it.
            /// </summary>
            public string roleids { get { return _roleids; } set { _roleids = value; } }

            private string _managedepartmentids;
            public string managedepartmentids { get { return _managedepartmentids; } set { _managedepartmentids = value; } }

            private string _houseids;
            public string houseids { get { return _houseids; } set { _houseids = value; } }

            private string _userstatus;
            /// <summary>
            /// Must parse as an int when present; it is stored as the text that was sent.
            /// </summary>
            public string userstatus { get { return _userstatus; } set { _userstatus = value; } }
        }
        //返回报文的body对象：
        public class UserCreateServiceRes : ResBaseEntity
        {
            //账号BIMUID
            private string _uid;
            /// <summary>
            /// Set to the new row's identity ID, which later calls send back as bimUid, not the
            /// GUID stored in UserID.
            /// </summary>
            public string uid { get { return _uid; } set { _uid = value; } }
        }
        #endregion

        #region userUpdateService接口
        //请求报文的body对象：
        public class UserUpdateServiceReq : ReqBaseEntity
        {
            //账号BIMUID
            private string _bimUid;
            /// <summary>
            /// Identifies the row by system_Users_third.id; it is required, and an empty value is
            /// rejected before any SQL is built.
            /// </summary>
            public string bimUid { get { return _bimUid; } set { _bimUid = value; } }

            private string _loginname;
            public string loginname { get { return _loginname; } set { _loginname = value; } }

            private string _departmentid;
            public string departmentid { get { return _departmentid; } set { _departmentid = value; } }

            private string _username;
            public string username { get { return _username; } set { _username = value; } }

            private string _password;
            /// <summary>
            /// When present it must be AES-encrypted text; it is decrypted and re-encoded before
            /// storage. Null leaves the stored password unchanged.
            /// </summary>
            public string password { get { return _password; } set { _password = value; } }

            private string _posttitle;
            public string posttitle { get { return _posttitle; } set { _posttitle = value; } }

            private string _businessname;
            public string businessname { get { return _businessname; } set { _businessname = value; } }

            private string _mobilephone;
            public string mobilephone { get { return _mobilephone; } set { _mobilephone = value; } }

            private string _sex;
            public string sex { get { return _sex; } set { _sex = value; } }

            private string _roleids;
            public string roleids { get { return _roleids; } set { _roleids = value; } }

            private string _managedepartmentids;
            public string managedepartmentids { get { return _managedepartmentids; } set { _managedepartmentids = value; } }

            private string _houseids;
            public string houseids { get { return _houseids; } set { _houseids = value; } }

            private string _userstatus;
            public string userstatus { get { return _userstatus; } set { _userstatus = value; } }

        }
        //返回报文的body对象：
        public class UserUpdateServiceRes : ResBaseEntity
        {
        }
        #endregion

        #region queryAllUserIdsService与queryUserByIdService接口
        //请求报文的body对象（queryAllUserIdsService）：
        public class QueryAllUserIdsServiceReq : ReqBaseEntity
        {
        }
        //请求报文的body对象（queryUserByIdService）：
        public class QueryUserByIdServiceReq : ReqBaseEntity
        {
            //账号BIMUID
            private string _bimUid;
            public string bimUid { get { return _bimUid; } set { _bimUid = value; } }
        }
        //返回报文的body对象（queryAllUserIdsService）：
        public class QueryAllUserIdsServiceRes : ResBaseEntity
        {
            //账号集合
            private string[] _userIdList;
            /// <summary>
            /// One entry per row of system_Users_third, holding the row IDs as strings.
            /// </summary>
            public string[] userIdList { get { return _userIdList; } set { _userIdList = value; } }
        }
        //返回报文的body对象（queryUserByIdService）：
        public class QueryUserByIdServiceRes : ResBaseEntity
        {
            //账号
            private AccountEntity _account;
            public AccountEntity account { get { return _account; } set { _account = value; } }
        }
        //账号返回数据
        public class AccountEntity
        {
            //账号BIMUID
            private string _bimUid;
            public string bimUid { get { return _bimUid; } set { _bimUid = value; } }

            private string _loginname;
            public string loginname { get { return _loginname; } set { _loginname = value; } }

            private string _departmentid;
            public string departmentid { get { return _departmentid; } set { _departmentid = value; } }

            private string _username;
            public string username { get { return _username; } set { _username = value; } }

            private string _password;
            /// <summary>
            /// Filled with the stored password decoded and then AES-encrypted again, the reverse of
            /// the create path.
            /// </summary>
            public string password { get { return _password; } set { _password = value; } }

            private string _posttitle;
            public string posttitle { get { return _posttitle; } set { _posttitle = value; } }

            private string _businessname;
            public string businessname { get { return _businessname; } set { _businessname = value; } }

            private string _mobilephone;
            public string mobilephone { get { return _mobilephone; } set { _mobilephone = value; } }

            private string _sex;
            public string sex { get { return _sex; } set { _sex = value; } }

            private string _roleids = string.Empty;
            /// <summary>
            /// The getter wraps the stored text in brackets: "1,2" reads back as "[1,2]", and the
            /// empty default reads back as "[]". A value set to null also reads as "[]".
            /// </summary>
            public string roleids { get { return "[" + _roleids + "]"; } set { _roleids = value; } }

            private string _managedepartmentids = string.Empty;
            public string managedepartmentids { get { return "[" + _managedepartmentids + "]"; } set { _managedepartmentids = value; } }

            private string _houseids = string.Empty;
            public string houseids { get { return "[" + _houseids + "]"; } set { _houseids = value; } }

            private string _userstatus;
            public string userstatus { get { return _userstatus; } set { _userstatus = value; } }
        }
        #endregion

        #region queryAllRoleIdsService与queryRoleByIdService接口
        //请求报文的body对象（queryAllRoleIdsService）：
        public class QueryAllRoleIdsServiceReq : ReqBaseEntity
        {
        }
        //请求报文的body对象（queryRoleByIdService）：
        public class QueryRoleByIdServiceReq : ReqBaseEntity
        {
            //角色ID
            private string _bimRid;
            public string bimRid { get { return _bimRid; } set { _bimRid = value; } }
        }
        //返回报文的body对象（queryAllRoleIdsService）：
        public class QueryAllRoleIdsServiceRes : ResBaseEntity
        {
            //角色ID集合
            private string[] _roleIdList;
            /// <summary>
            /// Holds the roleid values from system_roles as strings.
            /// </summary>
            public string[] roleIdList { get { return _roleIdList; } set { _roleIdList = value; } }
        }
        //返回报文的body对象（queryRoleByIdService）：
        public class QueryRoleByIdServiceRes : ResBaseEntity
        {
            //角色
            private RoleEntity _role;
            public RoleEntity role { get { return _role; } set { _role = value; } }
        }
        //角色返回数据
        public class RoleEntity
        {
            //角色BIMID
            private string _roleId;
            public string roleId { get { return _roleId; } set { _roleId = value; } }
            //角色名称
            private string _roleName;
            public string roleName { get { return _roleName; } set { _roleName = value; } }
        }
        #endregion

        #region queryAllResourceIdsService与queryResourceByIdService接口
        //请求报文的body对象（queryAllResourceIdsService）：
        public class QueryAllResourceIdsServiceReq : ReqBaseEntity
        {
            //资源类型
            private string _resourceType;
            /// <summary>
            /// Only "house" is accepted, in any letter case; anything else gets a 500 reply.
            /// </summary>
            public string resourceType { get { return _resourceType; } set { _resourceType = value; } }
        }
        //请求报文的body对象（queryResourceByIdService）：
        public class QueryResourceByIdServiceReq : ReqBaseEntity
        {
            //资源类型
            private string _resourceType;
            public string resourceType { get { return _resourceType; } set { _resourceType = value; } }

            private string _resourceId;
            public string resourceId { get { return _resourceId; } set { _resourceId = value; } }
        }
        //返回报文的body对象（queryAllResourceIdsService）：
        public class QueryAllResourceIdsServiceRes : ResBaseEntity
        {
            //房源ID集合
            private string[] _resourceIdList;
            /// <summary>
            /// Holds the IDs of CRM_HouseInfo rows with Reskind 1.
            /// </summary>
            public string[] resourceIdList { get { return _resourceIdList; } set { _resourceIdList = value; } }
        }
        //返回报文的body对象（queryResourceByIdService）：
        public class QueryResourceByIdServiceRes : ResBaseEntity
        {
            //房源
            private ResourceEntity _resource;
            public ResourceEntity resource { get { return _resource; } set { _resource = value; } }
        }
        //房源返回数据
        public class ResourceEntity
        {
            //房源BIMID
            private string _resourceId;
            public string resourceId { get { return _resourceId; } set { _resourceId = value; } }

            private string _resourceName;
            public string resourceName { get { return _resourceName; } set { _resourceName = value; } }
        }
        #endregion
        //返回报文的body对象：
        public class ResBaseEntity
        {
            //请求的原始ID
            private string _bimRequestId;
            /// <summary>
            /// Echo of the request ID; the controllers set it right after creating the response.
            /// </summary>
            public string bimRequestId { get { return _bimRequestId; } set { _bimRequestId = value; } }

            private string _resultCode;
            /// <summary>
            /// The controllers here use "0" for success and "500" for any failure, with the reason
            /// in message.
            /// </summary>
            public string resultCode { get { return _resultCode; } set { _resultCode = value; } }

            private string _message;
            public string message { get { return _message; } set { _message = value; } }
           
        }
        #endregion

        #region 接口：schemaService
        /// <summary>
        /// 获取可搜索/查询的字段信息
        /// </summary>
        public SchemaServiceRes SchemaServiceController(SchemaServiceReq req)
        {
            // The response is built only from fixed JSON text below; nothing is read from the
            // database.
            SchemaServiceRes res = new SchemaServiceRes();
            res.bimRequestId = req.bimRequestId;
            /*             {
                            "multivalued": false,
                            "required": true,
                            "type": "String",
                            "name": "account"
                        }, 
            属性分类，对角色、组织和资源的允许属性的定义。可用属性有：
                账户属性、角色属性和组织属性、资源属性 
            属性定义，即属性名称，是否多值，是否必须，类型。 
            当前支持的数据类型有int、float、String和Byte（枚举类型按string类型处理）
            举个用户属性的例子：此属性为账户属性。   */

            #region 账户属性
            string strAccount = @"[
                {""multivalued"": false,""required"": true,""type"": ""String"",""name"": ""loginname""},
                {""multivalued"": false,""required"": true,""type"":""String"",""name"": ""password""},
                {""multivalued"": false,""required"": true,""type"":""String"",""name"": ""username""},
                {""multivalued"": false,""required"": true,""type"":""String"",""name"": ""departmentid""},
                {""multivalued"": false,""required"": false,""type"":""String"",""name"": ""posttitle""},
                {""multivalued"": false,""required"": false,""type"":""String"",""name"": ""businessname""},
                {""multivalued"": false,""required"": false,""type"":""String"",""name"": ""mobilephone""},
                {""multivalued"": false,""required"": false,""type"":""String"",""name"": ""sex""},
                {""multivalued"": true,""required"": true,""type"":""String"",""name"": ""roleids""},
                {""multivalued"": true,""required"": false,""type"":""String"",""name"": ""managedepartmentids""},
                {""multivalued"": true,""required"": false,""type"":""String"",""name"": ""houseids""},
                {""multivalued"": false,""required"":true,""type"":""int"",""name"": ""userstatus""}]";
            #endregion
            #region 角色属性
            // Two required string attributes, matching the RoleEntity properties returned by the
            // role query.
            string strRole = @"[
                {""multivalued"": false,""required"": true,""type"": ""String"",""name"": ""roleId""},
                {""multivalued"": false,""required"":true,""type"":""String"",""name"": ""roleName""}]";
            #endregion
            #region 资源属性
            string strResource = @"[
                {""multivalued"": false,""required"": true,""type"": ""String"",""name"": ""resourceId""},
                {""multivalued"": false,""required"":true,""type"":""String"",""name"": ""resourceName""}]";
            #endregion

            // Json.NET maps the lower-case keys onto the AccountProperty properties by name. A
            // syntax error in these literals would throw here, and nothing in this method catches
            // it.
            res.account = JsonConvert.DeserializeObject<AccountProperty[]>(strAccount);
            res.role = JsonConvert.DeserializeObject<AccountProperty[]>(strRole);
            res.house = JsonConvert.DeserializeObject<AccountProperty[]>(strResource);
            return res;
        }
        #endregion 接口：schemaService

        #region 接口：userCreateService
        /// <summary>
        /// 创建账户
        /// </summary>
        public UserCreateServiceRes UserCreateServiceController(UserCreateServiceReq req)
        {
            UserCreateServiceRes res = new UserCreateServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region 判断必填项
            string msg = string.Empty;
            // The names of the missing fields are gathered with a trailing "、". For example, if
            // loginname and password are missing, msg is "loginname、password、"; Substring removes
            // the last separator, giving "loginname、password".
            if (string.IsNullOrEmpty(req.loginname)) msg += "loginname、";
            if (string.IsNullOrEmpty(req.password)) msg += "password、";
            if (string.IsNullOrEmpty(req.username)) msg += "username、";
            if (string.IsNullOrEmpty(req.departmentid)) msg += "departmentid、";
            if (req.roleids == null || string.IsNullOrEmpty(req.roleids.ToString())) msg += "roleids、";
            if (string.IsNullOrEmpty(req.userstatus)) msg += "userstatus、";
            if (!string.IsNullOrEmpty(msg))
            {
                res.resultCode = "500";
                res.message = "账号必填项" + msg.Substring(0, msg.Length - 1) + "为空";
                return res;

            }
            #endregion
            #region 密码解码是否能够成功
            try
            {
                // The incoming password is AES-decrypted with the fixed key and then passed
                // through Util.Encode before storage. Any exception, such as bad ciphertext, gives
                // "500" before the database is touched.
                req.password = Util.Encode(AES.Decrypt(req.password, "AES_KEY_PLACEHOLDER"));
            }
            catch
            {
                res.resultCode = "500";
                res.message = "密码解码失败";
                return res;
            }
            #endregion
            #region 账号状态是否正确
            // userstatus is already known to be non-empty here. int.Parse throws for text like
            // "abc" and for numbers outside the Int32 range, and both are turned into a 500 reply.
            if (!string.IsNullOrEmpty(req.userstatus))
            {
                try
                {
                    int.Parse(req.userstatus);
                }
                catch
                {
                    res.resultCode = "500";
                    res.message = "账号userstatus不是整数";
                    return res;
                }
            }
            #endregion
            #region 添加账号
            {
                // The batch returns one row in both cases: state 0 with the existing id when the
                // Account already exists, or state 1 with the new identity after the insert. The
                // check and the insert run in the same batch, not inside a transaction.
                string strSql = @"if exists (select 1 from system_Users_third where Account =@Account)
                        begin
                            select 0 as state,id from system_Users_third (nolock) where [Account]=@Account
                        end
                        Else
                        begin
                            insert into system_Users_third
                              (UserID
                              ,[Password]
                              ,[Account]
                              ,[UserName]
                              ,[DepartmentID]
                              ,[posttitle]
                              ,[businessname]
                              ,[mobilephone]
                              ,[sex]
                              ,[roleids]
                              ,[managedepartmentids]
                              ,[houseids]
                              ,[userstatus]
                              ,[CreateTime])
                            values 
                            (@UserID,@Password,@Account,@UserName,@DepartmentID,@posttitle,@businessname,@mobilephone,@sex,@roleids,@managedepartmentids,@houseids,@userstatus,getdate())
                            select 1 as state,@@IDENTITY as id 
                        end";
                ParameterList paraList = new ParameterList();
                // This read of userid creates the GUID stored in UserID; it is not the value
                // returned to the caller.
                paraList.addParameter("@UserID", req.userid);
                paraList.addParameter("@Password", req.password);
                paraList.addParameter("@Account", req.loginname);
                paraList.addParameter("@UserName", req.username);
                paraList.addParameter("@DepartmentID", req.departmentid);
                paraList.addParameter("@posttitle", req.posttitle);
                paraList.addParameter("@businessname", req.businessname);
                paraList.addParameter("@mobilephone", req.mobilephone);
                paraList.addParameter("@sex", req.sex);
                paraList.addParameter("@roleids", req.roleids);
                paraList.addParameter("@managedepartmentids", req.managedepartmentids);
                paraList.addParameter("@houseids", req.houseids);
                paraList.addParameter("@userstatus", req.userstatus);

                DataTable dtResult = new DataTable();
                DataSource.Query(strSql, paraList, dtResult);
                // Column 0 is the state flag and column 1 the id. A state of "0" means the Account
                // already exists, and the existing row is not changed.
                if (dtResult.Rows[0][0].ToString() == "0")
                {
                    res.resultCode = "500";
                    res.message = "用户Account已存在";
                    return res;
                }
                else
                {
                    // On insert, the identity value becomes the account's bimUid for later update
                    // and query calls.
                    res.uid = dtResult.Rows[0][1].ToString();
                    return res;
                }
            }
            #endregion
        }
        #endregion 接口：userCreateService

        #region 接口：userUpdateService
        /// <summary>
        /// 更新账户
        /// </summary>
        public UserUpdateServiceRes UserUpdateServiceController(UserUpdateServiceReq req)
        {
            UserUpdateServiceRes res = new UserUpdateServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region 判断必填项
            string msg = string.Empty;
            if (string.IsNullOrEmpty(req.bimUid))
            {
                res.resultCode = "500";
                res.message = "账号bimUid为空";
                return res;

            }
            #endregion
            #region 密码解码是否能够成功
            // Password decryption runs only for a non-empty value; a null password is left out of
            // the SET list below.
            if (!string.IsNullOrEmpty(req.password))
            {
                try
                {
                    req.password = Util.Encode(AES.Decrypt(req.password, "AES_KEY_PLACEHOLDER"));
                }
                catch
                {
                    res.resultCode = "500";
                    res.message = "密码解码失败";
                    return res;
                }
            }
            #endregion
            #region 账号状态是否正确
            if (!string.IsNullOrEmpty(req.userstatus))
            {
                try
                {
                    int.Parse(req.userstatus);
                }
                catch
                {
                    res.resultCode = "500";
                    res.message = "账号userstatus不是整数";
                    return res;
                }
            }
            #endregion
            #region 更新账户

            // The outer IF EXISTS block wraps everything. The optional loginname check then opens
            // an ELSE BEGIN that is closed further down only if it was opened here.
            string strSql = @"if exists (select 1 from system_Users_third where id =@id)
                        begin 
                        ";
            if (!string.IsNullOrEmpty(req.loginname)){
                // Duplicate check on the new Account, leaving out the row being updated, so
                // sending a user's own current loginname is not treated as a clash.
                strSql+=@"
                            if exists(select 1 from system_Users_third where Account = @Account And id <>@id)
                                begin
                                    select -2
                                end
                            else
                                begin
                                ";
            }
            // UpdateTime is always set, so the SET list is never empty and every optional column
            // can follow with a leading comma.
            strSql += @"update system_Users_third set [UpdateTime]=getdate() ";
            // A null property leaves its column unchanged, while an empty string is written as
            // empty. For example, sending only username and sex updates just those two columns
            // plus UpdateTime.
            if (req.password != null) strSql += ",[Password]=@Password ";
            if (req.loginname != null) strSql += ",[Account]=@Account ";
            if (req.username != null) strSql += ",[UserName]=@UserName ";
            if (req.departmentid != null) strSql += ",[DepartmentID]=@DepartmentID ";
            if (req.posttitle != null) strSql += ",[posttitle]=@posttitle ";
            if (req.businessname != null) strSql += ",[businessname]=@businessname ";
            if (req.mobilephone != null) strSql += ",[mobilephone]=@mobilephone ";
            if (req.sex != null) strSql += ",[sex]=@sex ";
            if (req.roleids != null) strSql += ",[roleids]=@roleids ";
            if (req.managedepartmentids != null) strSql += ",[managedepartmentids]=@managedepartmentids ";
            if (req.houseids != null) strSql += ",[houseids]=@houseids ";
            if (req.userstatus != null) strSql += ",[userstatus]=@userstatus ";
            strSql += @"where [id]=@id;
                                select 1";
            // Closes the ELSE BEGIN opened for the loginname check; it must use the same
            // IsNullOrEmpty condition, or the batch would not parse.
            if (!string.IsNullOrEmpty(req.loginname))
            {
                strSql += @"
                            end";

            }
            strSql += @"
                        end
                        Else
                        begin
                            select -1
                        end";
            // All parameters are added whatever the SET list contains; values not referenced by
            // the batch are simply unused.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@id", req.bimUid);
            paraList.addParameter("@Password", req.password);
            paraList.addParameter("@Account", req.loginname);
            paraList.addParameter("@UserName", req.username);
            paraList.addParameter("@DepartmentID", req.departmentid);
            paraList.addParameter("@posttitle", req.posttitle);
            paraList.addParameter("@businessname", req.businessname);
            paraList.addParameter("@mobilephone", req.mobilephone);
            paraList.addParameter("@sex", req.sex);
            paraList.addParameter("@roleids", req.roleids);
            paraList.addParameter("@managedepartmentids", req.managedepartmentids);
            paraList.addParameter("@houseids", req.houseids);
            paraList.addParameter("@userstatus", req.userstatus);

            DataTable dtResult = new DataTable();
            DataSource.Query(strSql, paraList, dtResult);
            // Only -1 and -2 change the reply; the result 1 keeps the "0"/"success" set at the
            // start.
            if (dtResult.Rows[0][0].ToString() == "-1")
            {
                res.resultCode = "500";
                res.message = "未找到该账户";
            }
            if (dtResult.Rows[0][0].ToString() == "-2")
            {
                res.resultCode = "500";
                res.message = "用户LoginName已存在";
            }
            return res;
            #endregion
        }
        #endregion 接口：userUpdateService

        #region 接口：queryAllUserIdsService
        /// <summary>
        /// 获取账户ID集合
        /// </summary>
        public QueryAllUserIdsServiceRes QueryAllUserIdsServiceController(QueryAllUserIdsServiceReq req)
        {
            QueryAllUserIdsServiceRes res = new QueryAllUserIdsServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region 查询账户ID集合
            string strSql = "select ID From system_Users_third(nolock)";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, new ParameterList(), dt);
            // DataTable.Select() with no filter returns all rows, and column 0 of each row becomes
            // one string in the array.
            res.userIdList = dt.Select().Select(x => x[0].ToString()).ToArray();
            return res;
            #endregion
        }
        #endregion 接口：queryAllUserIdsService

        #region 接口：queryUserByIdService
        /// <summary>
        /// 查询账户
        /// </summary>
        public QueryUserByIdServiceRes QueryUserByIdServiceController(QueryUserByIdServiceReq req)
        {
            QueryUserByIdServiceRes res = new QueryUserByIdServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region bimUid为空
            if (string.IsNullOrEmpty(req.bimUid))
            {
                res.resultCode = "500";
                res.message = "账号bimUid为空";
                return res;
            }
            #endregion
            #region 查询账户
            string strSql = "select * From system_Users_third(nolock) Where ID=@bimUid";

            DataTable dt = new DataTable();
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@bimUid", req.bimUid);
            DataSource.Query(strSql, paraList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                res.account = new AccountEntity
                {
                    bimUid = dt.Rows[0]["id"].ToString(),
                    loginname = dt.Rows[0]["account"].ToString(),
                    departmentid = dt.Rows[0]["departmentid"].ToString(),
                    username = dt.Rows[0]["username"].ToString(),
                    password = AES.Encrypt(Util.Decode(dt.Rows[0]["password"].ToString()), "AES_KEY_PLACEHOLDER"),
                    posttitle = dt.Rows[0]["posttitle"].ToString(),
                    businessname = dt.Rows[0]["businessname"].ToString(),
                    mobilephone = dt.Rows[0]["mobilephone"].ToString(),
                    sex = dt.Rows[0]["sex"].ToString(),
                    roleids = dt.Rows[0]["roleids"].ToString(),
                    managedepartmentids = dt.Rows[0]["managedepartmentids"].ToString(),
                    houseids = dt.Rows[0]["houseids"].ToString(),
                    userstatus = dt.Rows[0]["userstatus"].ToString()
                };
            }
            else
            {
                res.resultCode = "500";
                res.message = "账号不存在";
            }
            return res;
            #endregion
        }
        #endregion 接口：queryUserByIdService


        #region 接口：queryAllRoleIdsService
        /// <summary>
        /// 查询所有角色
        /// </summary>
        public QueryAllRoleIdsServiceRes QueryAllRoleIdsServiceController(QueryAllRoleIdsServiceReq req)
        {
            QueryAllRoleIdsServiceRes res = new QueryAllRoleIdsServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region 查询所有角色
            string strSql = @"select roleid From system_roles(nolock)";
            DataTable dt = new DataTable();
            ParameterList paraList = new ParameterList();
            DataSource.Query(strSql, paraList, dt);
            res.roleIdList = dt.Select().Select(x => x[0].ToString()).ToArray();
            return res;
            #endregion
        }
        #endregion 接口：queryAllRoleIdsService

        #region 接口：queryRoleByIdService
        /// <summary>
        /// 角色查询
        /// </summary>
        public QueryRoleByIdServiceRes QueryRoleByIdServiceController(QueryRoleByIdServiceReq req)
        {
            QueryRoleByIdServiceRes res = new QueryRoleByIdServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region bimRid为空
            if (string.IsNullOrEmpty(req.bimRid))
            {
                res.resultCode = "500";
                res.message = "账号bimRid为空";
                return res;
            }
            #endregion
            #region 查询角色
            string strSql = @"select roleId,roleName From system_roles(nolock) Where roleid=@roleid";
            DataTable dt = new DataTable();
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@roleid", req.bimRid);
            DataSource.Query(strSql, paraList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                res.role = new RoleEntity
                {
                    roleId = dt.Rows[0]["roleId"].ToString(),
                    roleName = dt.Rows[0]["roleName"].ToString()
                };
            }
            else
            {
                res.resultCode = "500";
                res.message = "角色不存在";
            }
            return res;
            #endregion
        }
        #endregion 接口：queryRoleByIdService

        #region 接口：queryAllResourceIdsService
        /// <summary>
        /// 查询资源
        /// </summary>
        public QueryAllResourceIdsServiceRes QueryAllResourceIdsServiceController(QueryAllResourceIdsServiceReq req)
        {
            QueryAllResourceIdsServiceRes res = new QueryAllResourceIdsServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region resourceType为空或resourceType不是house
            if (string.IsNullOrEmpty(req.resourceType)||!req.resourceType.ToLower().Equals("house"))
            {
                res.resultCode = "500";
                res.message = "房产resourceType不存在";
                return res;
            }
            #endregion
            #region 查询所有房产ID
            string strSql = "select id From CRM_HouseInfo(nolock) where Reskind=1";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, new ParameterList(), dt);
            res.resourceIdList = dt.Select().Select(x => x[0].ToString()).ToArray();
            return res;
            #endregion
        }
        #endregion 接口：queryAllResourceIdsService

        #region 接口：queryResourceByIdService
        /// <summary>
        /// 查询资源
        /// </summary>
        public QueryResourceByIdServiceRes QueryResourceByIdServiceController(QueryResourceByIdServiceReq req)
        {
            QueryResourceByIdServiceRes res = new QueryResourceByIdServiceRes();
            res.resultCode = "0";
            res.message = "success";
            res.bimRequestId = req.bimRequestId;
            #region resourceType为空或resourceType不是House
            if (string.IsNullOrEmpty(req.resourceType) || !req.resourceType.ToLower().Equals("house"))
            {
                res.resultCode = "500";
                res.message = "房产resourceType不存在";
                return res;
            }
            #endregion
            #region resourceId为空
            if (string.IsNullOrEmpty(req.resourceId))
            {
                res.resultCode = "500";
                res.message = "房产resourceId为空";
                return res;
            }
            #endregion
            #region 查询房产
            // houseName becomes resourceName; an ID that matches no row gives "500" with the
            // not-found message.
            string strSql = "select id,houseName From CRM_HouseInfo(nolock) Where id=@resourceId";
            DataTable dt = new DataTable();
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@resourceId", req.resourceId);
            DataSource.Query(strSql, paraList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                res.resource = new ResourceEntity
                {
                    resourceId = dt.Rows[0]["id"].ToString(),
                    resourceName = dt.Rows[0]["houseName"].ToString()
                };
            }
            else
            {
                res.resultCode = "500";
                res.message = "房产不存在";
            }
            return res;
            #endregion
        }
        #endregion 接口：queryResourceByIdService
        #endregion
    }
}
