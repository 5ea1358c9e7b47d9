/*
 * Business-layer access to user records for a mobile client: reads go through stored procedures or
 * inline SQL via DataSource, and FillModel maps the first result table onto UserE objects. Profile
 * edits become a Hashtable of column names to values, which Ado.SystemUsers.upInfo writes. When a
 * system parameter is "1", upCheckInfo instead stages them as pending HR_CheckUserInfo rows. The
 * verification-code methods save a random code through a procedure and then send it by SMS, and
 * ResetPassword checks that code. There is no shared state; the current user comes from the static
 * Ado.SystemUsers.UserID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Configuration;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// Holds no fields, so each call is independent of earlier calls on the same instance; every
    /// method creates the ADO helpers it needs.
    /// </summary>
    public class SystemUsers
    {

        /// <summary>
        /// 获取所有用户
        /// </summary>
        /// <returns></returns>
        public NSList<Entity.System.UserE> GetAllUsers()
        {
            // Passes a null filter; upCheckInfo passes an " AND A.UserID=..." clause to the same
            // Query method, so null adds no restriction at this layer.
            COSystemLib.Ado.SystemUsers sysUser = new COSystemLib.Ado.SystemUsers();
            DataTable dt = sysUser.Query(null);
            // Unlike the other readers, wraps the DataTable directly in an NSList instead of
            // mapping it through ConvertHelper.FillModel into a List.
            return new NSList<Entity.System.UserE>(dt);
        }
        /// <summary>
        /// 通过部门ID获取用户信息
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<Entity.System.UserE> GetByDeptID(Entity.System.UserE_GetByDeptID e)
        {
            // Department, display kind and paging values go to the procedure unchanged, so any
            // page arithmetic happens inside System_Users_GetByDeptID_PDA.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 16, e.DepartmentID);
            parameter.addParameter("@ShowKind", System.Data.SqlDbType.TinyInt, 8, e.ShowKind);
            parameter.addParameter("@PageSize", System.Data.SqlDbType.Int, 8, e.PageSize);
            parameter.addParameter("@PageIndex", System.Data.SqlDbType.Int, 8, e.PageIndex);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_GetByDeptID_PDA", parameter, ds);
            // Only the first table of the DataSet is mapped; FillModel sets UserE properties from
            // matching columns of each row.
            List<Entity.System.UserE> l = COSystemLib.Common.ConvertHelper<Entity.System.UserE>.FillModel(ds.Tables[0]);
            return l;
        }
        /// <summary>
        /// 联系人通过部门ID获取用户信息(除过自己和以上部门人员)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<Entity.System.UserE> GetContactByDeptID(Entity.System.UserE_GetByDeptID e, long userID)
        {
            // Same four parameters as GetByDeptID plus the caller-supplied userID, which the
            // procedure receives so it can leave out the people named in the summary.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 16, e.DepartmentID);
            parameter.addParameter("@ShowKind", System.Data.SqlDbType.TinyInt, 8, e.ShowKind);
            parameter.addParameter("@PageSize", System.Data.SqlDbType.Int, 8, e.PageSize);
            parameter.addParameter("@PageIndex", System.Data.SqlDbType.Int, 8, e.PageIndex);
            parameter.addParameter("@UserID", System.Data.SqlDbType.Int, 8, userID);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_GetContactByDeptID_PDA", parameter, ds);
            List<Entity.System.UserE> l = COSystemLib.Common.ConvertHelper<Entity.System.UserE>.FillModel(ds.Tables[0]);
            return l;
        }
        /// <summary>
        /// 下级通过部门ID获取用户信息(除过自己部门人员)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<Entity.System.UserE> GetUnderlingByDeptID(Entity.System.UserE_GetByDeptID e, long userID)
        {
            // Parameter set identical to GetContactByDeptID; only the procedure name differs, so
            // the exclusion rule lives in the database.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 16, e.DepartmentID);
            parameter.addParameter("@ShowKind", System.Data.SqlDbType.TinyInt, 8, e.ShowKind);
            parameter.addParameter("@PageSize", System.Data.SqlDbType.Int, 8, e.PageSize);
            parameter.addParameter("@PageIndex", System.Data.SqlDbType.Int, 8, e.PageIndex);
            parameter.addParameter("@UserID", System.Data.SqlDbType.Int, 8, userID);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_GetUnderlingByDeptID_PDA", parameter, ds);
            List<Entity.System.UserE> l = COSystemLib.Common.ConvertHelper<Entity.System.UserE>.FillModel(ds.Tables[0]);
            return l;
        }
        /// <summary>
        /// 通过项目ID获取用户信息
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<Entity.System.UserE> GetByHouseID(Entity.System.UserE_GetByHouseID e)
        {
            // HouseID is converted to a long before concatenation, so the inline SQL receives only
            // a number.
            long id = PublicFuction.CNullToInt64(e.HouseID);
            string sql = @"Select DepartmentID From CRM_HouseInfo(nolock) Where ID = " + id;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // An unknown house gives null, not an empty list, so callers must check for null
            // before iterating.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            ParameterList parameter = new ParameterList();
            // The first column of the first row is the house's DepartmentID, so a house lookup
            // reduces to the same department procedure GetByDeptID calls.
            parameter.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 16, dt.Rows[0][0]);
            parameter.addParameter("@ShowKind", System.Data.SqlDbType.TinyInt, 8, e.ShowKind);
            parameter.addParameter("@PageSize", System.Data.SqlDbType.Int, 8, e.PageSize);
            parameter.addParameter("@PageIndex", System.Data.SqlDbType.Int, 8, e.PageIndex);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_GetByDeptID_PDA", parameter, ds);
            List<Entity.System.UserE> l = COSystemLib.Common.ConvertHelper<Entity.System.UserE>.FillModel(ds.Tables[0]);
            return l;
        }
        /// <summary>
        /// 获取用户信息(根据ID)
        /// </summary>
        /// <returns></returns>
        public List<Entity.System.UserE> GetByUserID(Entity.System.UserE_GetByUserID e)
        {
            ParameterList parameter = new ParameterList();
            // The user ID is sent as a VarChar of length 16, not as an integer type.
            parameter.addParameter("@UserID", System.Data.SqlDbType.VarChar, 16, e.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_GetByUserID_PDA", parameter, ds);
            // Read once before the loop; when it is "1", each user's NewPhotoUrl is copied from
            // PhotoUrl. UploadPhoto tests the same parameter key to choose between PhotoID and
            // NewPhotoID.
            string s = new COSystemLib.Ado.SystemParamValue().getParamValue("1040051502", "1").ToString();
            List<Entity.System.UserE> l = COSystemLib.Common.ConvertHelper<Entity.System.UserE>.FillModel(ds.Tables[0]);
            // Appending "" turns a missing AppSettings key (null) into an empty prefix, so URLs
            // then stay relative instead of throwing.
            string photoPrex = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] + "";
            foreach (Entity.System.UserE item in l)
            {
                if (!string.IsNullOrEmpty(item.HeadPicUrl))
                {
                    // Backslashes become forward slashes after the prefix P:
                    // "Upload\HeadPic\12.jpg" becomes P + "Upload/HeadPic/12.jpg". Empty paths are
                    // left untouched and get no prefix.
                    item.HeadPicUrl = photoPrex + item.HeadPicUrl.Replace("\\", "/");
                }
                // Read inside the loop, once per user, and gives the same value for each user in
                // the list.
                item.ParamValue = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("10109015", "3"));
                if (s == "1")
                {
                    item.NewPhotoUrl = item.PhotoUrl;
                }
            }
            return l;
        }
        /// <summary>
        /// 查询通讯录用户或工作台管理用户
        /// </summary>
        /// <returns></returns>
        public List<Entity.System.UserE> GetByUserName(Entity.System.UserE e)
        {
            ParameterList parameter = new ParameterList();
            // The user ID comes from the static current user, not from the entity, so results
            // depend on who is logged in.
            parameter.addParameter("@UserName", System.Data.SqlDbType.VarChar, 16, e.UserName);
            parameter.addParameter("@UserID", System.Data.SqlDbType.Int, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_GetByUserName_PDA", parameter, ds);
            List<Entity.System.UserE> l = COSystemLib.Common.ConvertHelper<Entity.System.UserE>.FillModel(ds.Tables[0]);
            return l;
        }
        /// <summary>
        /// 联系人限制查询用户
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<Entity.System.UserE> GetContactByUserName(Entity.System.UserE e)
        {
            ParameterList parameter = new ParameterList();
            // Same inputs as GetByUserName; only the procedure differs, and it applies the contact
            // restrictions.
            parameter.addParameter("@UserName", System.Data.SqlDbType.VarChar, 16, e.UserName);
            parameter.addParameter("@UserID", System.Data.SqlDbType.Int, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_GetContactByUserName_PDA", parameter, ds);
            List<Entity.System.UserE> l = COSystemLib.Common.ConvertHelper<Entity.System.UserE>.FillModel(ds.Tables[0]);
            return l;
        }

        /// <summary>
        /// 查询小区所在城市信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrecinctCityInfo(long id)
        {
            // CityID and CityName come from f when its LayerID is below 3. Otherwise they come
            // from g, whose ID is item 4 of the '|'-separated string built from f's AncestorID
            // plus f's own ID. ISNULL turns missing joins into 0 or '', and id is a long, so the
            // concatenated SQL holds only digits.
            string sql = @"
            select case when f.LayerID < 3 then ISNULL(f.ID,0) else ISNULL(g.ID,0) end as CityID,case when f.LayerID < 3 then ISNULL(f.CityName,'') else ISNULL(g.CityName,'') end as CityName ,isnull(pp.ProjectImageUrl,'') as PrecinctPicUrl,isnull(pp.Baidu_LatLng,'') as Baidu_LatLng from
            Knowledge_ProjectProduct pp  
            left join Sales_ProjectCity f on f.ID = isnull(pp.CityID,0)  
            left join Sales_ProjectCity g on g.ID = dbo.Get_StrArrayStrOfIndex(f.AncestorID + convert(varchar,f.ID) + '|','|',4)
            where pp.ProjectHouseID = " + id.ToString() + " ";
            DataTable dt = new DataTable();
            // Returns an empty table when no product row matches; GetUserDefaultPrecinct checks
            // Rows.Count before reading.
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Resolves the user's default precinct, first from the Default_Precinct user setting and
        /// then from the user's precincts. PrecinctID encodes the result: a positive ID, -1 for no
        /// precinct, or 0 when several precincts exist and none is set. Name, city, picture and
        /// coordinates are filled only for a positive ID.
        /// </summary>
        public  Entity.System.PrecinctE GetUserDefaultPrecinct()
        {
            // A stored value of 0 sends control to the fallback below, which looks at the
            // precincts linked to the current user.
            long ID = PublicFuction.CNullToInt64(new SystemUserSetting().Get("Default_Precinct"));
            string PrecinctName = "";
            DataTable dt;
            if (ID == 0)
            {
                dt = new WyglClass.House.HouseInfo().GetPrecinctByUserID();
                // Three outcomes: no rows gives -1, exactly one row gives that row's ID, and two
                // or more leave ID at 0. This keeps "several" distinct from "none".
                if (dt.Rows.Count == 0)
                {
                    ID = -1;
                }
                else if (dt.Rows.Count == 1)
                {
                    ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                }
            }

            long CityID = 0;
            string CityName = "";
            string PicUrl= "";
            string Baidu_LatLng="";
            // Both 0 and -1 skip the lookups, so the result then carries an empty name, city and
            // picture and CityID 0.
            if (ID > 0)
            {
                // ID is a long narrowed through int.Parse, so an ID above int.MaxValue throws
                // OverflowException here.
                PrecinctName =new WyglClass.House.HouseInfo().GetHouseName(int.Parse(ID.ToString()));
                string photoPrex = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] + "";
                DataTable dtCity = GetPrecinctCityInfo(ID);
                if (dtCity != null && dtCity.Rows.Count > 0)
                {
                    CityID = PublicFuction.CNullToInt64(dtCity.Rows[0]["CityID"]);
                    CityName = PublicFuction.CNullToStr(dtCity.Rows[0]["CityName"]);
                    // Only a non-empty picture path gets the IpadPicAddress prefix, with the same
                    // slash conversion used for head pictures in GetByUserID.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dtCity.Rows[0]["PrecinctPicUrl"])))
                    {
                        PicUrl = photoPrex + PublicFuction.CNullToStr(dtCity.Rows[0]["PrecinctPicUrl"]).Replace("\\", "/");
                    }
                    Baidu_LatLng = PublicFuction.CNullToStr(dtCity.Rows[0]["Baidu_LatLng"]);

                }
            }

            // Any city name containing "杭州" is shortened to exactly that, so "杭州市" becomes "杭州".
            // An empty CityName does not match and stays empty.
            if (CityName.IndexOf("杭州") >= 0)
            {
                CityName = "杭州";
            }

            // PrecinctID keeps the 0 and -1 signals from above, so callers can tell the three
            // outcomes apart.
            Entity.System.PrecinctE precinct = new Entity.System.PrecinctE() { PrecinctID = ID, PrecinctName = PrecinctName, CityID = CityID, CityName = CityName, PrecinctPicUrl = PicUrl,Baidu_LatLng=Baidu_LatLng };
            return precinct;
        }
       
        /// <summary>
        /// 更新用户详细信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdateUserInfo(Entity.System.UserE entity)
        {
            // Writes all eight keys on every call, whatever their values, so null properties on
            // the entity are passed to upInfo as null values too.
            Hashtable ht = new Hashtable();
            ht["MobilePhone"] = entity.MobilePhone;
            ht["Birthday"] = entity.Birthday;
            ht["Workdate"] = entity.Workdate;
            ht["JoinWorkDate"] = entity.JoinWorkDate;
            ht["QQ"] = entity.QQ;
            ht["Wechat"] = entity.Wechat;
            ht["EduLevel"] = entity.EduLevel;
            ht["Blood"] = entity.Blood;
            // upInfo's integer result becomes ReturnCode.Code unchanged; UploadHeadPic and
            // UploadPhoto treat 100 from the same call as success.
            int rs = new COSystemLib.Ado.SystemUsers().upInfo(ht, entity.UserID.ToString());
            ReturnCode rc = new ReturnCode() { Code = rs };
            return rc;
        }
        /// <summary>
        /// 更新用户详细信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdateUserInfo2(Entity.System.UserE entity)
        {
            Hashtable ht = new Hashtable();
            // UpdateType selects the columns. 0 writes mobile, birthday, office phone, email and
            // sex; 1 to 5 write one of those each; 6 writes the signature. Any other value leaves
            // ht empty, and upInfo is still called with it.
            switch (entity.UpdateType)
            {
                case 0:
                    ht["MobilePhone"] = entity.MobilePhone;
                    ht["Birthday"] = entity.Birthday;
                    ht["OfficePhone"] = entity.OfficePhone;
                    ht["Email"] = entity.Email;
                    ht["Sex"] = entity.Sex;
                    break;
                case 1:
                    ht["MobilePhone"] = entity.MobilePhone;
                    break;
                case 2:
                    ht["Sex"] = entity.Sex;
                    break;
                case 3:
                    ht["Birthday"] = entity.Birthday;
                    break;
                case 4:
                    ht["Email"] = entity.Email;
                    break;
                case 5:
                    ht["OfficePhone"] = entity.OfficePhone;
                    break;
                case 6://签名
                    ht["Asign"] = entity.Asign;
                    break;
            }
            int rs = new COSystemLib.Ado.SystemUsers().upInfo(ht, entity.UserID.ToString());
            ReturnCode rc = new ReturnCode() { Code = rs };
            return rc;
        }
        /// <summary>
        /// 是否开启审批
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdateUserInfo3(Entity.System.UserE entity)
        {
            Hashtable ht = new Hashtable();
            // Same column selection as UpdateUserInfo2; what differs is where the values are
            // written.
            switch (entity.UpdateType)
            {
                case 0:
                    ht["MobilePhone"] = entity.MobilePhone;
                    ht["Birthday"] = entity.Birthday;
                    ht["OfficePhone"] = entity.OfficePhone;
                    ht["Email"] = entity.Email;
                    ht["Sex"] = entity.Sex;
                    break;
                case 1:
                    ht["MobilePhone"] = entity.MobilePhone;
                    break;
                case 2:
                    ht["Sex"] = entity.Sex;
                    break;
                case 3:
                    ht["Birthday"] = entity.Birthday;
                    break;
                case 4:
                    ht["Email"] = entity.Email;
                    break;
                case 5:
                    ht["OfficePhone"] = entity.OfficePhone;
                    break;
                case 6://签名
                    ht["Asign"] = entity.Asign;
                    break;
            }
            // rs stays 0 only if neither branch assigns it, which cannot happen, because both
            // branches below set it.
            int rs = 0;
            // When this parameter is "1", changes are staged in HR_CheckUserInfo through
            // upCheckInfo instead of being written to the user directly.
            if (new SystemParamValue().getParamValue("1040052601", "1").Equals("1"))
            {
                rs = upCheckInfo(ht, entity.UserID.ToString());
                // upCheckInfo ignores Asign, so a signature change (UpdateType 6) is also written
                // directly. In that case ht holds only Asign, so only the signature is updated,
                // and its result replaces upCheckInfo's code in rs.
                if (ht["Asign"] != null)
                {
                    Hashtable newTable = new Hashtable();
                    newTable.Add("Asign", ht["Asign"].ToString());
                    rs = new COSystemLib.Ado.SystemUsers().upInfo(ht, entity.UserID.ToString());
                }
            }
            else
            {
                // With staging off, behaviour matches UpdateUserInfo2.
                rs = new COSystemLib.Ado.SystemUsers().upInfo(ht, entity.UserID.ToString());
            }

           
            ReturnCode rc = new ReturnCode() { Code = rs };
            return rc;
        }

        /// <summary>
        /// Stages profile changes in HR_CheckUserInfo. If the user has a row with CheckStatus 1,
        /// that row's New* columns are updated for the keys present in ht. Otherwise a row is
        /// inserted that copies the user's current values into the Now* and New* columns, with ht's
        /// values overriding the New* side. Only MobilePhone, Birthday, OfficePhone, Email and Sex
        /// are read from ht.
        /// </summary>
        public int upCheckInfo(Hashtable ht,string UserID)
        {

            ReturnCode rc = new ReturnCode();
            // Preset to 100, the value upInfo callers here compare with, so paths that execute
            // nothing (no recognised keys, or no such user) return 100.
            rc.Code = 100;
            // The newest row with CheckStatus 1 is picked, and inserts also use status 1. Repeated
            // edits therefore accumulate in one pending row instead of adding new rows.
            string sql = "select top 1 * from HR_CheckUserInfo WITH(NOLOCK) where UserID = @UserID and CheckStatus = 1 order by ID desc";
            ParameterList queryParameter = new ParameterList();
            queryParameter.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, queryParameter, dt);
            if(dt.Rows.Count>0)
            {
                string CheckID = dt.Rows[0]["ID"].ToString();
                sql = "UPDATE HR_CheckUserInfo SET \n";
                ParameterList updateParameter = new ParameterList();
                // The first column added is preceded by a space, and later ones by a comma. Mobile
                // and sex give "SET \n NewMobilePhone=@NewMobilePhone\n,NewSex=@NewSex\n WHERE
                // ID=@CheckID".
                string separator = " ";

                // The Hashtable indexer returns null for absent keys, so a key that is missing and
                // a key whose value is null are both skipped.
                if (ht["MobilePhone"] != null)
                {
                    sql += separator + "NewMobilePhone=@NewMobilePhone\n";
                    separator = ",";
                    updateParameter.addParameter("@NewMobilePhone", System.Data.SqlDbType.VarChar, 100, ht["MobilePhone"].ToString());
                }
                if (ht["Birthday"] != null)
                {
                    sql += separator + "NewBirthday=@NewBirthday\n";
                    separator = ",";
                    updateParameter.addParameter("@NewBirthday", System.Data.SqlDbType.VarChar, 100, ht["Birthday"].ToString());
                }
                if (ht["OfficePhone"] != null)
                {
                    sql += separator + "NewOfficePhone=@NewOfficePhone\n";
                    separator = ",";
                    updateParameter.addParameter("@NewOfficePhone", System.Data.SqlDbType.VarChar, 100, ht["OfficePhone"].ToString());
                }
                if (ht["Email"] != null)
                {
                    sql += separator + "NewEmail=@NewEmail\n";
                    separator = ",";
                    updateParameter.addParameter("@NewEmail", System.Data.SqlDbType.VarChar, 100, ht["Email"].ToString());
                }
                if (ht["Sex"] != null)
                {
                    sql += separator + "NewSex=@NewSex\n";
                    separator = ",";
                    updateParameter.addParameter("@NewSex", System.Data.SqlDbType.VarChar, 100, ht["Sex"].ToString());
                }
               
                sql += " WHERE ID=@CheckID \n";
                updateParameter.addParameter("@CheckID", System.Data.SqlDbType.VarChar, 50, CheckID);

                // separator is still " " only when no column was added. The statement would then
                // be "SET WHERE ...", so it is not executed and 100 is returned.
                if (separator == ",")
                {
                    rc = DataSource.Execute(sql, updateParameter);
                }
            }
            else
            {
                // The user ID is normalised through CNullToInt64 before being quoted into the
                // filter, so only a number reaches the clause.
                DataTable dtUser = new COSystemLib.Ado.SystemUsers().Query(" AND A.UserID='" + PublicFuction.CNullToInt64(UserID) + "'");
                // If the user is not found, nothing is inserted and the preset 100 is returned.
                if (dtUser.Rows.Count>0)
                {
                    // Columns come in Now/New pairs. Fields not editable here bind one parameter
                    // to both sides, so they start equal. CheckStatus 1 lets a later call's SELECT
                    // above find this row.
                    sql = @"INSERT INTO HR_CheckUserInfo(Checkstatus,AncestorName,Createtime,Userid,Username,Departmentid,
                            Departmentname,Nownation,Newnation,NowMarried,NewMarried,Nowedulevel,Newedulevel,Nowdegree,Newdegree,
                            Noweducationtype,Neweducationtype,Nowschool,Newschool,Nowspeciality,Newspeciality,Nowisveteran,
                            NewIsVeteran,Nowhomeplace,NewhomePlace,Nowstate,NewState,Nowcity,NewCity,Nowcounty,NewCounty,
                            Nowhomeaddresscode,NewHomeAddressCode,NowPolicePhone,NewPolicePhone,NownowPlaceAddress,NewnowPlaceAddress,
                            NownowPlaceAddressCode,NewnowPlaceAddressCode,NowMobilePhone,NewMobilePhone,NowMobileCutty,NewMobileCutty,
                            NowCompanyPhone,NewCompanyPhone,NowCompanycutty,NewCompanycutty,NowOfficePhone,NewOfficePhone,NowHomePhone,
                            NewHomePhone,NowOtherPhone,NewOtherPhone,NowIDcardFileID,NewIDcardFileID,
                            NowResidenceType,NewResidenceType,NowPolity,Newpolity,NowPhotoID,NewPhotoID,NowFertilityPlanning,NewFertilityPlanning,
                            NowIsClub,NewIsClub,NowUrgencyContractPer,NewUrgencyContractPer,NowUrgencyContractPhone,NewUrgencyContractPhone,
                            NowEmail,NewEmail,NowHeight,NewHeight,NowWeight,NewWeight,NowSex,NewSex,NowBirthday,NewBirthday
                            ) ";
                    sql += @"VALUES(1,@AncestorName,GETDATE(),@UserID,@Username,@DepartmentID,@Departmentname,
                            @nation,@nation,@Married,@Married,@edulevel,@edulevel,@degree,@degree,@educationtype,@educationtype,
                            @school,@school,@speciality,@speciality,@isveteran,@isveteran,@homeplace,@homeplace,@state,@state,
                            @city,@city,@county,@county,@homeaddresscode,@homeaddresscode,@PolicePhone,@PolicePhone,
                            @nowPlaceAddress,@nowPlaceAddress,@nowPlaceAddressCode,@nowPlaceAddressCode,@NowMobilePhone,
                            @NewMobilePhone,@MobileCutty,@MobileCutty,@CompanyPhone,@CompanyPhone,@Companycutty,@Companycutty,
                            @NowOfficePhone,@NewOfficePhone,@HomePhone,@HomePhone,@OtherPhone,@OtherPhone,
                            @IDcardFileID,@IDcardFileID,@ResidenceType,@ResidenceType,@Polity,@Polity,
                            @PhotoID,@PhotoID,@FertilityPlanning,@FertilityPlanning,@IsClub,@IsClub,@UrgencyContractPer,
                            @UrgencyContractPer,@UrgencyContractPhone,@UrgencyContractPhone,@NowEmail,@NewEmail,@Height,@Height,
                            @Weight,@Weight,@NowSex,@NewSex,@NowBirthday,@NewBirthday
                            ) ";

                   

                    ParameterList parameter = new ParameterList();
                    // The Now* values are a snapshot of the user's current row. ToString turns
                    // DBNull into "", so null columns are stored as empty strings; IDcardFileID
                    // and PhotoID go through CNullToInt64 instead.
                    parameter.addParameter("@AncestorName", System.Data.SqlDbType.VarChar, 1000, dtUser.Rows[0]["AncestorName"].ToString());
                    parameter.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
                    parameter.addParameter("@Username", System.Data.SqlDbType.VarChar, 200, dtUser.Rows[0]["Username"].ToString());
                    parameter.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 16, dtUser.Rows[0]["DepartmentID"].ToString());
                    parameter.addParameter("@Departmentname", System.Data.SqlDbType.VarChar, 200, dtUser.Rows[0]["Departmentname"].ToString());
                    parameter.addParameter("@nation", System.Data.SqlDbType.VarChar, 2, dtUser.Rows[0]["nation"].ToString());
                    parameter.addParameter("@Married", System.Data.SqlDbType.VarChar, 2, dtUser.Rows[0]["Married"].ToString());
                    parameter.addParameter("@edulevel", System.Data.SqlDbType.VarChar, 2, dtUser.Rows[0]["edulevel"].ToString());
                    parameter.addParameter("@degree", System.Data.SqlDbType.Int, 0, dtUser.Rows[0]["degree"].ToString());
                    parameter.addParameter("@educationtype", System.Data.SqlDbType.Int, 0, dtUser.Rows[0]["educationtype"].ToString());
                    parameter.addParameter("@school", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["school"].ToString());
                    parameter.addParameter("@speciality", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["speciality"].ToString());
                    parameter.addParameter("@isveteran", System.Data.SqlDbType.VarChar, 2, dtUser.Rows[0]["isveteran"].ToString());
                    parameter.addParameter("@homeplace", System.Data.SqlDbType.VarChar, 200, dtUser.Rows[0]["homeplace"].ToString());
                    parameter.addParameter("@state", System.Data.SqlDbType.VarChar, 20, dtUser.Rows[0]["state"].ToString());
                    parameter.addParameter("@city", System.Data.SqlDbType.VarChar, 20, dtUser.Rows[0]["city"].ToString());
                    parameter.addParameter("@county", System.Data.SqlDbType.VarChar, 20, dtUser.Rows[0]["county"].ToString());
                    parameter.addParameter("@homeaddresscode", System.Data.SqlDbType.VarChar, 20, dtUser.Rows[0]["homeaddresscode"].ToString());
                    parameter.addParameter("@PolicePhone", System.Data.SqlDbType.VarChar, 20, dtUser.Rows[0]["PolicePhone"].ToString());
                    parameter.addParameter("@nowPlaceAddress", System.Data.SqlDbType.VarChar, 100, dtUser.Rows[0]["nowPlaceAddress"].ToString());
                    parameter.addParameter("@nowPlaceAddressCode", System.Data.SqlDbType.VarChar, 10, dtUser.Rows[0]["nowPlaceAddressCode"].ToString());
                    parameter.addParameter("@NowMobilePhone", System.Data.SqlDbType.VarChar, 100, dtUser.Rows[0]["MobilePhone"].ToString());
                    parameter.addParameter("@MobileCutty", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["MobileCutty"].ToString());
                    parameter.addParameter("@CompanyPhone", System.Data.SqlDbType.VarChar, 100, dtUser.Rows[0]["CompanyPhone"].ToString());
                    parameter.addParameter("@Companycutty", System.Data.SqlDbType.VarChar, 400, dtUser.Rows[0]["Companycutty"].ToString());
                    parameter.addParameter("@NowOfficePhone", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["OfficePhone"].ToString());
                    parameter.addParameter("@HomePhone", System.Data.SqlDbType.VarChar, 100, dtUser.Rows[0]["HomePhone"].ToString());
                    parameter.addParameter("@OtherPhone", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["OtherPhone"].ToString());
                    parameter.addParameter("@IDcardFileID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtUser.Rows[0]["IDcardFileID"].ToString()));
                    parameter.addParameter("@ResidenceType", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["ResidenceType"].ToString());
                    parameter.addParameter("@Polity", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["Polity"].ToString());
                    parameter.addParameter("@PhotoID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtUser.Rows[0]["PhotoID"].ToString()));
                    parameter.addParameter("@FertilityPlanning", System.Data.SqlDbType.Int, 0, dtUser.Rows[0]["FertilityPlanning"].ToString());
                    parameter.addParameter("@IsClub", System.Data.SqlDbType.Int, 0, dtUser.Rows[0]["IsClub"].ToString());
                    parameter.addParameter("@UrgencyContractPer", System.Data.SqlDbType.VarChar, 25, dtUser.Rows[0]["UrgencyContractPer"].ToString());
                    parameter.addParameter("@UrgencyContractPhone", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["UrgencyContractPhone"].ToString());
                    parameter.addParameter("@NowEmail", System.Data.SqlDbType.VarChar, 50, dtUser.Rows[0]["Email"].ToString());
                    parameter.addParameter("@Height", System.Data.SqlDbType.VarChar, 10, dtUser.Rows[0]["Height"].ToString());
                    parameter.addParameter("@Weight", System.Data.SqlDbType.VarChar, 10, dtUser.Rows[0]["Weight"].ToString());
                    parameter.addParameter("@NowSex", System.Data.SqlDbType.VarChar, 2, dtUser.Rows[0]["Sex"].ToString());
                    parameter.addParameter("@NowBirthday", System.Data.SqlDbType.VarChar, 100, dtUser.Rows[0]["Birthday"].ToString());
                    // Each New* value defaults to the current value and is replaced only when ht
                    // supplies one. UpdateType 1 with mobile M sets NewMobilePhone to M, and the
                    // other four New* values equal their Now* values.
                    string MobilePhone = dtUser.Rows[0]["MobilePhone"].ToString(); ;
                    if (ht["MobilePhone"] != null)
                    {
                        MobilePhone = ht["MobilePhone"].ToString();
                    }
                    string OfficePhone = dtUser.Rows[0]["OfficePhone"].ToString(); ;
                    if (ht["OfficePhone"] != null)
                    {
                        OfficePhone = ht["OfficePhone"].ToString();
                    }
                    string Email = dtUser.Rows[0]["Email"].ToString(); ;
                    if (ht["Email"] != null)
                    {
                        Email = ht["Email"].ToString();
                    }
                    string Sex = dtUser.Rows[0]["Sex"].ToString(); ;
                    if (ht["Sex"] != null)
                    {
                        Sex = ht["Sex"].ToString();
                    }
                    string Birthday = dtUser.Rows[0]["Birthday"].ToString(); ;
                    if (ht["Birthday"] != null)
                    {
                        Birthday = ht["Birthday"].ToString();
                    }

                    parameter.addParameter("@NewMobilePhone", System.Data.SqlDbType.VarChar, 100, MobilePhone);
                    parameter.addParameter("@NewOfficePhone", System.Data.SqlDbType.VarChar, 100, OfficePhone);
                    parameter.addParameter("@NewEmail", System.Data.SqlDbType.VarChar, 100, Email);
                    parameter.addParameter("@NewSex", System.Data.SqlDbType.VarChar, 100, Sex);
                    parameter.addParameter("@NewBirthday", System.Data.SqlDbType.VarChar, 100, Birthday);

                     // rc now holds Execute's result, replacing the preset 100.
                     rc = DataSource.Execute(sql, parameter);
                }

            }
            return rc.Code;
        }
        /// <summary>
        /// 修改用户头像
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public Entity.System.UploadFileResultEntity UploadHeadPic(long UserID)
        {
            // Gets a new file ID from SystemFile.getFileId and stores it as HeadPicID before any
            // file is sent. The caller receives that ID with BusinessFlag 2 and the upload folder.
            Hashtable ht = new Hashtable();
            long FileID = new COSystemLib.Ado.SystemFile().getFileId();
            ht["HeadPicID"] = FileID;
            int rs = new COSystemLib.Ado.SystemUsers().upInfo(ht, UserID.ToString());
            // Only 100 counts as success; any other upInfo result throws, and the ID is then not
            // returned.
            if (rs == 100)
            {
                return new Entity.System.UploadFileResultEntity() { FileID = FileID, BusinessFlag = 2, FilePath = "Upload/HeadPic/" };
            }
            else
            {
                throw new System.Exception("上传头像失败！");
            }
        }
        /// <summary>
        /// 修改用户照片
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public Entity.System.UploadFileResultEntity UploadPhoto(long UserID)
        {
            // With parameter 1040051502 set to "1", the user's existing PhotoID is reused and
            // nothing is written. Only when it is 0 is a new ID stored in PhotoID. Otherwise a new
            // ID always goes to NewPhotoID, leaving PhotoID as it was. GetByUserID copies PhotoUrl
            // to NewPhotoUrl under the same parameter.
            Hashtable ht = new Hashtable();
            long FileID=0;
            // Preset to 100 so that the reuse path, which writes nothing, still counts as success
            // below.
            int rs = 100;
            if (new SystemParamValue().getParamValue("1040051502", "1").Equals("1"))
            {
                // If findUser returns no row, FileID stays 0 and a new ID is written, the same as
                // for a user without a photo.
                DataTable dt = new COSystemLib.Ado.SystemUsers().findUser(UserID.ToString());
                if(dt.Rows.Count>0)
                {
                    FileID = PublicFuction.CNullToInt64(dt.Rows[0]["PhotoID"]);
                }
                if (FileID == 0)
                {
                    FileID = new COSystemLib.Ado.SystemFile().getFileId();
                    ht["PhotoID"] = FileID;
                    // The timestamp is written together with the new ID in the same upInfo call.
                    ht["LastUpdateDateTime"] = DateTime.Now;
                     rs = new COSystemLib.Ado.SystemUsers().upInfo(ht, UserID.ToString());
                }
            }
            else
            {
                FileID = new COSystemLib.Ado.SystemFile().getFileId();
                ht["NewPhotoID"] = FileID;
                ht["LastUpdateDateTime"] = DateTime.Now;
                rs = new COSystemLib.Ado.SystemUsers().upInfo(ht, UserID.ToString());
            }
            if (rs == 100)
            {
                // Returns the same BusinessFlag and folder as UploadHeadPic, so both uploads go to
                // one location.
                return new Entity.System.UploadFileResultEntity() { FileID = FileID, BusinessFlag = 2, FilePath = "Upload/HeadPic/" };
            }
            else
            {
                throw new System.Exception("上传头像失败！");
            }
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns></returns>
        public DataTable GetVerifyCode(Entity.System.UserE_GetMobilePhone queryEntity)
        {
            // A six-digit numeric code from CreateRandomPwd; it is saved before any SMS is sent.
            string MessageCode = CreateRandomPwd(6);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            parameter.addParameter("@SMSCode", System.Data.SqlDbType.VarChar, 10, MessageCode);

            DataTable t = new DataTable();
            // A positive Code means the procedure accepted the code. Otherwise its first result
            // cell is thrown as the message, and an empty message is used when there is no row.
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_VerifyCode_Save_PDA", parameter, t);
            if (rc.Code > 0)
            {
                //发送短信验证码
                string strContent = new COSystemLib.Ado.SystemParamValue().getParamValue("20000000", "1");
                // The template is formatted with {0} as the phone and {1} as the code; a
                // placeholder index of 2 or higher makes string.Format throw FormatException.
                string Message = string.Format(strContent, queryEntity.MobilePhone, MessageCode);
                string userKey = new COSystemLib.Ado.SystemParamValue().getParamValue("20000000", "10");
                // The JSON is built by hand, so quotes in the code would break it; it contains
                // digits only, so no escaping is needed. It is sent with the userKey parameter to
                // PrepareToSend.
                string model = "{\"MessageCode\":\"" + MessageCode + "\"}";
                SystemSendMobile psm = new COSystemLib.Ado.SystemSendMobile();
                rc = psm.PrepareToSend(queryEntity.MobilePhone, Message, userKey, model);
                // Only a negative send result fails. The procedure's table is returned, not the
                // code.
                if (rc.Code < 0)
                {
                    throw new System.Exception("发送验证码失败");
                }
            }
            else
            {
                string message = string.Empty;
                if (t != null && t.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(t.Rows[0][0]);
                }
                throw new System.Exception(message);
            }
            return t;
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns></returns>
        public string GetCustomerVerifyCode(Entity.System.UserE_GetMobilePhone queryEntity, string paramValueID)
        {
            // Differs from GetVerifyCode in three ways: the caller picks the template key,
            // PrepareToSend gets empty userKey and model, and the code itself is returned to the
            // caller.
            string MessageCode = CreateRandomPwd(6);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            parameter.addParameter("@SMSCode", System.Data.SqlDbType.VarChar, 10, MessageCode);

            DataTable t = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_VerifyCode_Save_PDA", parameter, t);
            if (rc.Code > 0)
            {
                //发送短信验证码
                string strContent = new COSystemLib.Ado.SystemParamValue().getParamValue("20000000", paramValueID);
                string Message = string.Format(strContent, queryEntity.MobilePhone, MessageCode);
                COSystemLib.Ado.SystemSendMobile psm = new COSystemLib.Ado.SystemSendMobile();
                rc = psm.PrepareToSend(queryEntity.MobilePhone, Message, "", "");
                if (rc.Code < 0)
                {
                    throw new System.Exception("发送验证码失败");
                }
            }
            else
            {
                string message = string.Empty;
                if (t != null && t.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(t.Rows[0][0]);
                }
                throw new System.Exception(message);
            }
            return MessageCode;
        }

        /// <summary>
        /// 获取验证码(主服务器)：验证码存在给定连接的库中，短信同 GetCustomerVerifyCode
        /// </summary>
        /// <returns></returns>
        public string GetCustomerVerifyCodeZhu(Entity.System.UserE_GetMobilePhone queryEntity, string paramValueID, System.Data.SqlClient.SqlConnection con)
        {
            string MessageCode = CreateRandomPwd(6);
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            parameter.addParameter("@SMSCode", System.Data.SqlDbType.VarChar, 10, MessageCode);

            DataTable t = new DataTable();
            // The code is saved through the supplied connection. The SMS template below is still
            // read through SystemParamValue, which does its own data access.
            ReturnCode rc = COSystemLib.DataSource.RunProc(con, "System_VerifyCode_Save_PDA", parameter, t);
            if (rc.Code <= 0)
            {
                // Fails on Code of 0 or below, like the else branches above. With no result row it
                // falls back to rc.Summary instead of an empty message.
                throw new System.Exception(t.Rows.Count > 0 ? PublicFuction.CNullToStr(t.Rows[0][0]) : rc.Summary);
            }
            // The template is read only after the code is saved, so a missing template throws
            // after the code has already been stored.
            string Message = string.Format(new COSystemLib.Ado.SystemParamValue().getParamValue("20000000", paramValueID), queryEntity.MobilePhone, MessageCode);
            if (new COSystemLib.Ado.SystemSendMobile().PrepareToSend(queryEntity.MobilePhone, Message, "", "").Code < 0)
            {
                throw new System.Exception("发送验证码失败");
            }
            return MessageCode;
        }

        /// <summary>
        /// 当前用户ID
        /// </summary>
        public static long UserID
        {
            // Exposes the same static current-user ID that GetByUserName and GetContactByUserName
            // send as @UserID.
            get { return COSystemLib.Ado.SystemUsers.UserID; }
        }
        //生成验证码
        private string CreateRandomPwd(int length)
        {
            // Each digit takes four bytes from the cryptographic generator, read as a UInt32,
            // modulo 10; 1234567893 gives '3'. A length of 0 returns an empty string.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            char[] r = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            using (System.Security.Cryptography.RNGCryptoServiceProvider rd = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    rd.GetBytes(buffer);
                    sb.Append(r[BitConverter.ToUInt32(buffer, 0) % 10]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 验证验证码并重置密码
        /// </summary>
        /// <returns></returns>
        public DataTable ResetPassword(Entity.System.UserE_GetMobilePhone queryEntity)
        {
            ParameterList parameter = new ParameterList();
            // The new password goes through CNullToStr, so null becomes a string, and is then
            // encoded by Util.Encode before the procedure sees it. The procedure receives the
            // phone, the SMS code and the encoded password together.
            string NewPassword = COSystemLib.Util.Encode(COSystemLib.Base.PublicFuction.CNullToStr(queryEntity.NewPassword));
            parameter.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            parameter.addParameter("@SMSCode", System.Data.SqlDbType.VarChar, 20, queryEntity.SMSCode);
            parameter.addParameter("@Password", System.Data.SqlDbType.VarChar, 50, NewPassword);

            DataTable t = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_Users_ResetPassword_PDA", parameter, t);
            // Only a negative Code fails here, so 0 returns the table normally. The
            // verification-code methods treat 0 as failure.
            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (t != null && t.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(t.Rows[0][0]);
                }
                throw new System.Exception(message);
            }
            return t;
        }
    }
}
