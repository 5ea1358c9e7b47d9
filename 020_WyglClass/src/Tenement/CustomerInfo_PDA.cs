/*
 * Loads the customer-information audit records submitted from phone-side sources and applies audit
 * or save decisions to them through stored procedures. CustomerInfo_PhoneEntity is a plain
 * property bag. CustomerInfo_Phone fills it from DataRows through ConvertEntity, either as one
 * record from Get or as a page of records from the paged stored procedure behind GetByQuery. The
 * GetBy* methods return raw DataTables of house, family, car and description rows, and the
 * audit-table queries among them label each row as original, added or deleted. Audit, AuditList,
 * Save and DescribeSave pass a decision or serialized lists to stored procedures and return the
 * ReturnCode or result table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Web;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Wygl_Tenement_CustomerInfo_PDAData 的获取数据Entity
    /// </summary>
    public class CustomerInfo_PhoneEntity
    {
        /// <summary>
        /// ConvertEntity uses this constructor and then sets properties one by one, so any field it
        /// skips keeps its default, for example DateTime.MinValue for an empty date.
        /// </summary>
        public CustomerInfo_PhoneEntity()
        {

        }

        /// <summary>
        /// Sets the twelve audit-related fields. CreateDate and the extended profile properties
        /// (Gender, Birthday, addresses, LinkMan and the rest) are not set here and keep their
        /// defaults until assigned.
        /// </summary>
        public CustomerInfo_PhoneEntity(long customerAuditID,long customerID, string customerName, string mobilePhone, string iDNumber, long auditer, string auditerName,  int auditState, string auditStateName,  DateTime auditDate, int source, string houseName)
        {
            _CustomerAuditID = customerAuditID;
            _CustomerID = customerID;
            _CustomerName = customerName;
            _MobilePhone = mobilePhone;
            _IDNumber = iDNumber;
            _Auditer = auditer;
            _AuditerName = auditerName;
            _AuditState = auditState;
            _AuditDate = auditDate;
            _AuditStateName = auditStateName;
            _Source = source;
            _HouseName = houseName;
        }
        /// <summary>
        /// These backing fields hold the constructor values. _CreateDate is declared with them but
        /// can only be set through its property.
        /// </summary>
        private long _CustomerAuditID;
        private long _CustomerID;
        private string _CustomerName;
        private string _MobilePhone;
        private string _IDNumber;
        private long _Auditer;
        private string _AuditerName;
        private DateTime _AuditDate;
        private int _AuditState;
        private string _AuditStateName;
        private int _Source;
        private string _HouseName;
        private DateTime _CreateDate;
        private string _Gender;
        public string Gender
        {
            get { return _Gender; }
            set { _Gender = value; }
        }
        private string _GenderName;
        public string GenderName
        {
            get { return _GenderName; }
            set { _GenderName = value; }
        }
        /// <summary>
        /// Nullable, so a missing birthday can be null instead of DateTime.MinValue. ConvertEntity
        /// does not set it, so it stays null for entities built there.
        /// </summary>
        private Nullable<DateTime> _Birthday;
        public Nullable<DateTime> Birthday
        {
            get { return _Birthday; }
            set { _Birthday = value; }
        }
        private string _Nationality;
        public string Nationality
        {
            get { return _Nationality; }
            set { _Nationality = value; }
        }
        private string _EthnicGroup;
        public string EthnicGroup
        {
            get { return _EthnicGroup; }
            set { _EthnicGroup = value; }
        }
        private string _NativePlace;
        public string NativePlace
        {
            get { return _NativePlace; }
            set { _NativePlace = value; }
        }
        private string _IsMarriage;
        public string IsMarriage
        {
            get { return _IsMarriage; }
            set { _IsMarriage = value; }
        }
        /// <summary>
        /// Kept as the raw numeric code. The readable education name comes back only as a column
        /// (EduLevelName) in the DataTable from GetByQuery(string), not on this entity.
        /// </summary>
        private int _EduLevel;
        public int EduLevel
        {
            get { return _EduLevel; }
            set { _EduLevel = value; }
        }
        private string _IDType;
        public string IDType
        {
            get { return _IDType; }
            set { _IDType = value; }
        }
        private string _FamilyProvinceCity;
        public string FamilyProvinceCity
        {
            get { return _FamilyProvinceCity; }
            set { _FamilyProvinceCity = value; }
        }
        private string _ResidencePlace;
        public string ResidencePlace
        {
            get { return _ResidencePlace; }
            set { _ResidencePlace = value; }
        }
        private string _AddressProvinceCity;
        public string AddressProvinceCity
        {
            get { return _AddressProvinceCity; }
            set { _AddressProvinceCity = value; }
        }
        private string _Address;
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        private string _LinkMan;
        public string LinkMan
        {
            get { return _LinkMan; }
            set { _LinkMan = value; }
        }
        private long _ItemID;
        public long ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        private string _HurryPhone;
        public string HurryPhone
        {
            get { return _HurryPhone; }
            set { _HurryPhone = value; }
        }
        public long CustomerAuditID
        {
            set { _CustomerAuditID = value; }
            get { return _CustomerAuditID; }
        }

        public long CustomerID
        {
            set { _CustomerID = value; }
            get { return _CustomerID; }
        }

        public string CustomerName
        {
            set { _CustomerName = value; }
            get { return _CustomerName; }
        }

        public string MobilePhone
        {
            set { _MobilePhone = value; }
            get { return _MobilePhone; }
        }

        public string IDNumber
        {
            set { _IDNumber = value; }
            get { return _IDNumber; }
        }

        public long Auditer
        {
            set { _Auditer = value; }
            get { return _Auditer; }
        }

        public string AuditerName
        {
            set { _AuditerName = value; }
            get { return _AuditerName; }
        }

        public int AuditState
        {
            set { _AuditState = value; }
            get { return _AuditState; }
        }

        public string AuditStateName
        {
            set { _AuditStateName = value; }
            get { return _AuditStateName; }
        }

        /// <summary>
        /// Not nullable. When the source column is empty, ConvertEntity leaves it at
        /// DateTime.MinValue, and that value is what marks a missing audit date.
        /// </summary>
        public DateTime AuditDate
        {
            set { _AuditDate = value; }
            get { return _AuditDate; }
        }



        /// <summary>
        /// Set only through this property. ConvertEntity fills it when the CreateDate column is
        /// non-empty.
        /// </summary>
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }

        /// <summary>
        /// 来源(0:APP,1:小程序,2:PDA)
        /// </summary>
        public int Source
        {
            set { _Source = value; }
            get { return _Source; }
        }
        /// <summary>
        /// 所属房号
        /// </summary>
        public string HouseName
        {
            set { _HouseName = value; }
            get { return _HouseName; }
        }

    }
	
    /// <summary>
    /// Wygl_Tenement_CustomerInfo_PDAData 的获取数据BLL
    /// </summary>
    public class CustomerInfo_Phone
    {
        /// <summary>
        /// Takes row zero of the table from Get, so the id must exist. With no matching row,
        /// Rows[0] throws instead of returning null.
        /// </summary>
        public CustomerInfo_PhoneEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// The private overload runs the paged procedure and sets totalCount from its second result
        /// table. Each page row is then mapped by ConvertEntity, so the procedure must return every
        /// column that method reads, or the column indexer throws.
        /// </summary>
        public  List<CustomerInfo_PhoneEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby,out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby,out totalCount);
            List<CustomerInfo_PhoneEntity> list = new System.Collections.Generic.List<CustomerInfo_PhoneEntity>();
            CustomerInfo_PhoneEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public ReturnCode Audit(long ID, long userID, int type,string source)
        {
            // The source is compared as text. "2" selects the ...Auditnew procedure and "1"
            // selects the ..._lm procedure. Any other value, including null, "0" or " 2" with a
            // space, keeps this default procedure.
            string procedure = "Wygl_Tenement_CustomerInfo_Phone_Audit";
            if (source == "2")
            {
                procedure = "Wygl_Tenement_CustomerInfo_Phone_Auditnew";
            }else if (source == "1")
            {
                procedure = "Wygl_Tenement_CustomerInfo_Phone_Audit_lm";
            }
            ParameterList list = new ParameterList();
            list.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            list.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            // The meaning of type is decided entirely by the chosen procedure. The same three
            // parameters go to every procedure variant, so each must accept @ID, @UserID and
            // @Type.
            list.addParameter("@Type", System.Data.SqlDbType.Int, 8, type);
            // The ReturnCode from the procedure is returned as is. No error-message parameter is
            // read back here.
            ReturnCode res = COSystemLib.DataSource.RunProc(procedure, list);
            return res;
        }
        /// <summary>
        /// 批量审核
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable AuditList(string ids, long userID)
        {
            // The procedure's result rows land in dt. The ReturnCode is not inspected, so callers
            // can judge the batch only from the returned table's contents.
            DataTable dt = new DataTable();
            ParameterList list = new ParameterList();
            // All IDs travel as one comma-joined VarChar value of size 300. The procedure parses
            // this list, so a batch must fit in that size.
            list.addParameter("@ids", System.Data.SqlDbType.VarChar, 300, ids);
            list.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_CustomerInfo_Phone_AuditList", list,dt);
            return dt;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode Save(long ID, long userID, string customerInfo, string houseList, string familyList, string carList, string warehouseList,string describeList)
        {
            // The customer record and each child list arrive as pre-serialized strings whose
            // format is agreed with the Wygl_Tenement_CustomerInfo_Phone_Save procedure. This
            // method only sizes and forwards them: 500 for the customer, 4000 for each list and
            // 8000 for descriptions.
            ParameterList list = new ParameterList();
            list.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            list.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            list.addParameter("@CustomerInfo", System.Data.SqlDbType.NVarChar, 500, customerInfo);
            list.addParameter("@HouseList", System.Data.SqlDbType.NVarChar, 4000, houseList);
            list.addParameter("@FamilyList", System.Data.SqlDbType.NVarChar, 4000, familyList);
            list.addParameter("@CarList", System.Data.SqlDbType.NVarChar, 4000, carList);
            list.addParameter("@WarehouseList", System.Data.SqlDbType.NVarChar, 4000, warehouseList);
            list.addParameter("@DescribeList", System.Data.SqlDbType.NVarChar, 8000, describeList);
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_CustomerInfo_Phone_Save", list);
            return res;
        }

        /// <summary>
        /// 保存家庭描述(用户自己保存)
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="userID"></param>
        /// <param name="describeList"></param>
        /// <returns></returns>
        public ReturnCode DescribeSave( long customerID, long userID, string describeList)
        {
            // Unlike Save, this is keyed by the customer ID rather than an audit record ID, and it
            // sends only the description list.
            ParameterList list = new ParameterList();
            list.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 8, customerID);
            list.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            list.addParameter("@DescribeList", System.Data.SqlDbType.NVarChar, 8000, describeList);
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_CustomerInfo_Describe_Save", list);
            return res;
        }

        /// <summary>
        /// Reads audit rows and resolves each coded column to a readable name through LEFT JOINs.
        /// An audit row whose code has no match is still returned, with NULL for that name. Rows
        /// come back newest first by CustomerAuditID.
        /// </summary>
        public DataTable GetByQuery(string condition)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.AppendLine("SELECT t1.*,t2.ParamValueName NationalityName, t3.ParamValueName EthnicGroupName,t4.ParamValueName IsMarriageName, ");
            strSQL.AppendLine("t5.ParamValueName EduLevelName,t6.ParamValueName IDTypeName,t7.HouseName as itemName,");
            strSQL.AppendLine("t8.ParamValueName WorkUnitPropertyName,t9.ParamValueName VocationName,t10.ParamValueName as WorkUnitScaleName,t11.ParamValueName as DutyName,");
            // A Gender of 0 or 1 maps to the female or male label. Any other value, including
            // NULL, gives an empty string.
            strSQL.AppendLine("CASE t1.Gender WHEN 0 THEN '女' WHEN 1 THEN '男' ELSE '' END AS GenderName ");
            strSQL.AppendLine("FROM Wygl_Tenement_CustomerInfoAudit AS t1 WITH(NOLOCK) ");
            // Each System_ParamValue join is filtered by its own ParamTypeID, so the one table can
            // be joined many times without one lookup's values matching another's.
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t2 WITH(NOLOCK) ON t1.Nationality=t2.ParamValue AND t2.ParamTypeID = '45' ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t3 WITH(NOLOCK) ON t1.EthnicGroup=t3.ParamValue AND t3.ParamTypeID = '10400502' ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t4 WITH(NOLOCK) ON t1.IsMarriage=t4.ParamValue AND t4.ParamTypeID = '7' ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t5 WITH(NOLOCK) ON t1.EduLevel=t5.ParamValue AND t5.ParamTypeID = '30250201' ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t6 WITH(NOLOCK) ON t1.IDType=t6.ParamValue AND t6.ParamTypeID = '1003' ");
            // itemName is the house name matched on the audit row's ItemID. It is NULL when ItemID
            // matches no house.
            strSQL.AppendLine("LEFT JOIN  CRM_HouseInfo AS t7 WITH(NOLOCK) ON t1.ItemID=t7.ID ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t8 WITH(NOLOCK) ON t1.WorkUnitPropertyID=t8.ParamValue AND t8.ParamTypeID = '1024' ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t9 WITH(NOLOCK) ON t1.VocationID=t9.ParamValue AND t9.ParamTypeID = '1013' ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t10 WITH(NOLOCK) ON t1.WorkUnitScaleID=t10.ParamValue AND t10.ParamTypeID = '1010' ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t11 WITH(NOLOCK) ON t1.DutyID=t11.ParamValue AND t11.ParamTypeID = '1031' ");
            // The condition is appended raw after "where 1=1", so it must be empty or begin with
            // AND, for example " and t1.CustomerID=12".
            strSQL.AppendLine("where 1=1 " + condition);
            strSQL.AppendLine("order by t1.CustomerAuditID desc ");
            strSQL.AppendLine("");
            DataSet ds = new DataSet();
            // Query fills the DataSet, and only its first table is returned.
            COSystemLib.DataSource.Query(strSQL.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Reads the audited house rows of one HouseType. When HouseID is 0 the name comes from the
        /// audit row itself, otherwise from CRM_HouseInfo.
        /// </summary>
        public DataTable GetByHouse(string condition,int type)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.AppendLine("SELECT case when t1.HouseID=0 then t1.HouseName else t2.HouseName end as HouseName,t1.HouseID,t1.Flag ");
            // FlagName turns Flag into a label: 1 means deleted data, 2 means new data, and
            // anything else, including NULL, means original data. The other audit queries below
            // use the same mapping.
            strSQL.AppendLine(",case t1.Flag when 1 then '删除数据' when 2 then '新增数据' else '原数据' end FlagName FROM Wygl_Tenement_HouseAudit AS t1 WITH(NOLOCK) ");
            strSQL.AppendLine("LEFT JOIN  dbo.CRM_HouseInfo AS t2 WITH(NOLOCK) ON t1.HouseID=t2.ID ");
            // type is written into the SQL as a quoted literal compared with HouseType, for
            // example t1.HouseType='1'. The caller's condition follows and needs a leading AND.
            strSQL.AppendLine("where 1=1 and t1.HouseType='"+type+"'  " + condition);
            strSQL.AppendLine("order by t1.id asc ");
            strSQL.AppendLine("");
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSQL.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Reads audited family members with their relation name from CRM_CustomerRelationSet.
        /// IsAge60 0 or 1 maps to the no or yes label. Birthday is formatted with CONVERT style 23
        /// (yyyy-mm-dd), and a NULL birthday or NULL IDNumber becomes an empty string.
        /// </summary>
        public DataTable GetByFamily(string condition)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.AppendLine("SELECT t1.CustomerFamilyName,t2.RelationName AS BetweenRelationName,t1.LinkPhone,t1.Gender,t1.BetweenRelation,t1.Flag,case t1.Flag when 1 then '删除数据' when 2 then '新增数据' else '原数据' end FlagName,  ");
            strSQL.AppendLine("CASE t1.Gender WHEN 0 THEN '女' WHEN 1 THEN '男' ELSE '' END AS GenderName,t1.IsAge60,CASE t1.IsAge60 WHEN 0 THEN '否' WHEN 1 THEN '是' ELSE '' END AS IsAge60Name, CASE WHEN ISNULL(t1.Birthday,'')='' THEN '' ELSE CONVERT(VARCHAR(120),t1.Birthday,23) END Birthday,t1.FamilyID,isnull(t1.IDNumber,'') IDNumber ");
            strSQL.AppendLine("FROM Wygl_Tenement_FamilyAudit AS t1 WITH(NOLOCK) ");
            strSQL.AppendLine("LEFT JOIN  CRM_CustomerRelationSet AS t2 WITH(NOLOCK) ON t1.BetweenRelation=t2.ID ");
            strSQL.AppendLine("where 1=1 " + condition);
            strSQL.AppendLine("order by t1.id asc ");
            strSQL.AppendLine("");
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSQL.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Reads audited cars. When ParkingSpaceID is 0 the name comes from the audit row,
        /// otherwise from CRM_HouseInfo matched on the parking space ID. The colour code is
        /// resolved to a name through System_ParamValue.
        /// </summary>
        public DataTable GetByCar(string condition)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.AppendLine("SELECT case when t1.ParkingSpaceID=0 then t1.HouseName else t3.HouseName end as HouseName,t2.ParamValueName AS AutoColorName, ");
            strSQL.AppendLine("t1.CarBrand,t1.CarSeries,t1.AutoID,t1.AutoColorID,t1.ParkingSpaceID,t1.Flag,case t1.Flag when 1 then '删除数据' when 2 then '新增数据' else '原数据' end FlagName,t1.CarFlag,t1.CarID  ");
            strSQL.AppendLine("FROM Wygl_Tenement_CarAudit AS t1 WITH(NOLOCK) ");
            strSQL.AppendLine("LEFT JOIN  System_ParamValue AS t2 WITH(NOLOCK) ON t1.AutoColorID=t2.ParamValue AND t2.ParamTypeID = '30250000' ");
            strSQL.AppendLine("LEFT JOIN CRM_HouseInfo AS t3 WITH(NOLOCK) ON t3.ID=t1.ParkingSpaceID ");
            strSQL.AppendLine("where 1=1 " + condition);
            strSQL.AppendLine("order by t1.id asc ");
            strSQL.AppendLine("");
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSQL.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Reads audited family descriptions with their Flag label and the author. CreateDate comes
        /// back as a yyyy-mm-dd string, not a date.
        /// </summary>
        public DataTable GetByDescribe(string condition)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.AppendLine("SELECT t1.FileID,t1.Describe, ");
            strSQL.AppendLine("t1.Flag,case t1.Flag when 1 then '删除数据' when 2 then '新增数据' else '原数据' end FlagName,t1.UserName,t1.UserID,CONVERT(VARCHAR(100),t1.CreateDate,23) CreateDate ");
            strSQL.AppendLine("FROM Wygl_Tenement_DescribeAudit AS t1 WITH(NOLOCK) ");
            strSQL.AppendLine("where 1=1 " + condition);
            strSQL.AppendLine("order by t1.id asc ");
            strSQL.AppendLine("");
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSQL.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Reads Wygl_Tenement_Describe instead of the audit table, so its rows carry no Flag, only
        /// FileID and Describe.
        /// </summary>
        public DataTable GetByDescribeForCustomer(string condition)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.AppendLine(" SELECT t1.FileID,t1.Describe ");
            strSQL.AppendLine(" FROM Wygl_Tenement_Describe AS t1 WITH(NOLOCK) ");
            strSQL.AppendLine(" where 1=1 " + condition);
            strSQL.AppendLine(" order by t1.id asc ");
            strSQL.AppendLine("");
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSQL.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Joins System_Users twice, for the operator and for the auditor, giving OpUserName and
        /// AuditUserName. The long id is written directly into the WHERE clause.
        /// </summary>
        private DataTable Get(long id)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.AppendLine("select a.*,a5.UserName as OpUserName,a7.UserName as AuditUserName from Wygl_Tenement_CustomerInfo_PDA a ");
            strSQL.AppendLine("          left join System_Users a5 on a.OpUserID=a5.UserID ");
            strSQL.AppendLine("          left join System_Users a7 on a.AuditUserID=a7.UserID ");
            strSQL.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// String columns use ToString, so a DBNull value becomes an empty string. CustomerAuditID,
        /// AuditState and Source use Parse instead, so an empty or DBNull value there throws
        /// FormatException. A missing column name throws at the indexer.
        /// </summary>
        private CustomerInfo_PhoneEntity ConvertEntity(DataRow dr)
        {
            CustomerInfo_PhoneEntity entity = new CustomerInfo_PhoneEntity();
            entity.CustomerName=dr["CustomerName"].ToString();
            entity.MobilePhone = dr["MobilePhone"].ToString();
            entity.IDNumber = dr["IDNumber"].ToString();
            entity.Gender = dr["Gender"].ToString();
            entity.GenderName = dr["GenderName"].ToString();
            entity.LinkMan = dr["LinkMan"].ToString();
            entity.HurryPhone = dr["HurryPhone"].ToString();
            entity.AuditStateName = dr["AuditStateName"].ToString();
            entity.AuditerName = dr["AuditerName"].ToString();
            entity.CustomerAuditID= long.Parse(dr["CustomerAuditID"].ToString());
            entity.AuditState = int.Parse(dr["AuditState"].ToString());
            // Dates are parsed only when the text is non-empty. Otherwise they stay
            // DateTime.MinValue. DateTime.Parse reads the text under the current culture.
            if (dr["AuditDate"].ToString()!="")
            {
                entity.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            if (dr["CreateDate"].ToString()!="")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            entity.Source = int.Parse(dr["Source"].ToString());
            entity.HouseName = dr["HouseName"].ToString();
            return entity;
        }

        /// <summary>
        /// The procedure must return two result sets: the page rows first, and the total match
        /// count in the first cell of the second. A size of -1 sends the condition as
        /// NVarChar(max).
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            list.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            list.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, condition);
            list.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_CustomerInfo_Phone_GetByQuery", list, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            DataTable dt = ds.Tables[0];
            return dt;
        }
        /// <summary>
        /// Same call as the public path, but the total count is discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery( pageSize,  currentPage,  condition,  orderby,out totalCount);
        }
        /// <summary>
        /// Gets the count from a separate procedure and reads the first cell of its first result
        /// table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, condition);
            DataSet ds = new DataSet();
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_CustomerInfo_PDA_GetByQueryCount", list, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

    }
}
