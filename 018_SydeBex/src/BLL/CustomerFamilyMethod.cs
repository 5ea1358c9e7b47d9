/*
 * Serves owner, family and room lookups for customers of houses. CustomerOwnerFamily is both the
 * request for GetRespData and the row model filled from the family procedure. CustomerIDPrecinctID
 * and HouseCustomerGetListRequest are requests for the other two entry points, and the remaining
 * classes are row models. Each public ResponseData method checks its input and calls a data method
 * that runs a stored procedure or a built query through DataSource. It then maps the DataTable
 * with ConvertHelper.FillModel and copies the rows into Record. GetRespData also runs one room
 * query per returned customer and attaches the rooms as HouseList.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
namespace SydeBex.BLL
{
    /// <summary>
    /// Used both ways: the caller fills CustomerID, HouseID, LastUpdateDateTime, PageSize and
    /// PageIndex as query input, and GetRespData gets new instances built from result rows, then
    /// sets HouseList on each of them.
    /// </summary>
    public class CustomerOwnerFamily
    {
        /// <summary>
        /// 所属房间编号列表
        /// </summary>
        private string _HouseID;
        /// <summary>
        /// 客户编号
        /// </summary>
        private string _CustomerID;
        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _CustomerFamilyName;
        private string _LinkMan;
        private string _HurryPhone;
        private long _FamilyCustomerID;
        private string _FamilyIDTypeName;
        private string _FamilyCustomerName;
        private string _FamilyIDNumber;
        private string _FamilyMobilePhone;
        private string _FamilyCustomerTypeName;
        /// <summary>
        /// Kept as text; GetOwnerCustomerFamilys rejects the request with code -2 unless
        /// DateTime.TryParse accepts it.
        /// </summary>
        private string _LastUpdateDateTime;
        private int _CustomerStatus;
        private string _RoomStatus;
        private string _RoomStatusName;

        private string _HouseStatus;
        /// <summary>
        /// Not filled from the family query; GetRespData sets it from GetOwnerHouse for each
        /// customer.
        /// </summary>
        private List<CustomerOwnerHouse> _HouseList;
        /// <summary>
        /// Paging inputs for the family procedure, which receives them as VarChar parameters.
        /// </summary>
        private int _PageSize;
        private int _PageIndex;
        /// <summary>
        /// 所属房间编号列表
        /// </summary>
        public string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 客户编号
        /// </summary>
        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerFamilyName
        {
            get { return _CustomerFamilyName; }
            set { _CustomerFamilyName = value; }
        }

        public string LinkMan
        {
            get { return _LinkMan; }
            set { _LinkMan = value; }
        }

        public string HurryPhone
        {
            get { return _HurryPhone; }
            set { _HurryPhone = value; }
        }

        public long FamilyCustomerID
        {
            get { return _FamilyCustomerID; }
            set { _FamilyCustomerID = value; }
        }

        public string FamilyIDTypeName
        {
            get { return _FamilyIDTypeName; }
            set { _FamilyIDTypeName = value; }
        }

        public string FamilyCustomerName
        {
            get { return _FamilyCustomerName; }
            set { _FamilyCustomerName = value; }
        }

        public string FamilyIDNumber
        {
            get { return _FamilyIDNumber; }
            set { _FamilyIDNumber = value; }
        }

        public string FamilyMobilePhone
        {
            get { return _FamilyMobilePhone; }
            set { _FamilyMobilePhone = value; }
        }

        public string FamilyCustomerTypeName
        {
            get { return _FamilyCustomerTypeName; }
            set { _FamilyCustomerTypeName = value; }
        }

        public string LastUpdateDateTime
        {
            get { return _LastUpdateDateTime; }
            set { _LastUpdateDateTime = value; }
        }

        public int CustomerStatus
        {
            get { return _CustomerStatus; }
            set { _CustomerStatus = value; }
        }

        public string RoomStatus
        {
            get { return _RoomStatus; }
            set { _RoomStatus = value; }
        }

        public string RoomStatusName
        {
            get { return _RoomStatusName; }
            set { _RoomStatusName = value; }
        }
        public string HouseStatus
        {
            get { return _HouseStatus; }
            set { _HouseStatus = value; }
        }
        public List<CustomerOwnerHouse> HouseList
        {
            get { return _HouseList; }
            set { _HouseList = value; }
        }

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
    }


    /// <summary>
    /// HouseCustomerGetList请求实体
    /// </summary>
    public class HouseCustomerGetListRequest
    {
        /// <summary>
        /// Input for HouseCustomerGetList: houseID is required there, and the page values reach the
        /// procedure as Int parameters.
        /// </summary>
        private string _houseID;
        private int _pageSize;
        private int _pageIndex;

        public string houseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        public int pageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        public int pageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
    }

    /// <summary>
    /// 请求实体
    /// </summary>
    public class CustomerIDPrecinctID
    {

        /// <summary>
        /// Either field may hold a comma-separated list; GetOwnerHouse turns each item into its own
        /// SQL parameter.
        /// </summary>
        private string _CustomerID;
        private string _PrecinctID;
        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        public string PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
    }


    /// <summary>
    /// HouseCustomerGetList响应实体
    /// </summary>
    public class HouseCustomerGetListResponse
    {
        /// <summary>
        /// Filled from the rows of Wygl_Tenement_CustomerInfo_GetHouseCustomers; its property names
        /// are lower-case, like those of the request class.
        /// </summary>
        private string _houseID;
        private string _houseName;
        private string _customerID;
        private string _customerName;
        private string _mobilePhone;
        private string _customerType;

        public string houseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        public string houseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }

        public string customerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }

        public string customerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }

        public string mobilePhone
        {
            get { return _mobilePhone; }
            set { _mobilePhone = value; }
        }

        public string customerType
        {
            get { return _customerType; }
            set { _customerType = value; }
        }

    }

    /// <summary>
    /// 客户所有所关联的房间信息
    /// </summary>
    public class CustomerPrecinctResponse
    {
        /// <summary>
        /// Receives rows from GetOwnerHouse; of the selected columns, only HouseName and HouseID
        /// have properties here.
        /// </summary>
        private string _houseName;
        private string _houseID;
        public string HouseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }
        public string HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

    }

    public class CustomerOwnerHouse
    {
        /// <summary>
        /// Row model for GetOwnerHouse results with numeric IDs, while CustomerPrecinctResponse
        /// holds string IDs from the same query; HouseName has no property here.
        /// </summary>
        private long _PrecinctID;
        private long _HouseID;
        private string _HouseShortName;

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public string HouseShortName
        {
            get { return _HouseShortName; }
            set { _HouseShortName = value; }
        }
    }

    /// <summary>
    /// The methods share no fields; each builds and clears its own ParameterList.
    /// </summary>
    public class CustomerFamilyMethod
    {
        /// <summary>
        /// 获取客户列表(返回Response类)
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData GetRespData(CustomerOwnerFamily o)
        {
            ResponseData respData = new ResponseData();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";
            try
            {

                // A negative code comes either from the local date check (-2) or from the
                // procedure; its Summary goes into the message and the method returns before any
                // mapping.
                ReturnCode code = new ReturnCode();
                DataTable dt = GetOwnerCustomerFamilys(o, out code);
                if (code.Code < 0)
                {
                    respData.NWRespCode = "4000";
                    respData.NWErrMsg = "处理失败：" + code.Summary;
                    return respData;
                }
                List<CustomerOwnerFamily> result = ConvertHelper<CustomerOwnerFamily>.FillModel(dt);
                if (result != null && result.Count > 0)
                {
                    // Record is only created when rows map; with no rows it stays as ResponseData
                    // was constructed, and RecordCount is not set.
                    respData.Record = new List<object>();
                    foreach (CustomerOwnerFamily tmp in result)
                    {
                        // One extra room query runs per customer, so 20 customers mean 21 queries
                        // in all; tmp.CustomerID is passed as-is, so a null or empty value adds no
                        // customer filter.
                        List<CustomerOwnerHouse> houseList = ConvertHelper<CustomerOwnerHouse>.FillModel(GetOwnerHouse(tmp.CustomerID));
                        tmp.HouseList = houseList;
                        respData.Record.Add(tmp);
                    }
                    respData.RecordCount = result.Count;
                }
            }
            catch (Exception ex)
            {
                respData.NWRespCode = "4000";
                // This path adds the exception message, while the negative-code path adds the
                // ReturnCode Summary.
                respData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return respData;

        }

        /// <summary>
        /// 获取客户列表
        /// </summary>
        /// <param name="o"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DataTable GetOwnerCustomerFamilys(CustomerOwnerFamily o, out ReturnCode code)
        {
            // The out parameter is assigned first so that every return path yields a ReturnCode.
            code = new ReturnCode();
            DataTable dt = new DataTable();
            ParameterList parameterList = new ParameterList();
            DateTime t1;
            // Text that TryParse rejects ends the call with code -2 and an empty table, and no
            // procedure runs.
            if (!DateTime.TryParse(PublicFuction.CNullToStr(o.LastUpdateDateTime), out t1))
            {
                code.Code = -2;
                code.Summary = "LastUpdateDateTime字段时间格式不正确！";
                return dt;
            }
            parameterList.addParameter("@CustomerID", SqlDbType.VarChar, 0, o.CustomerID);
            parameterList.addParameter("@HouseID", SqlDbType.VarChar, 0, o.HouseID);
            // The parsed value is sent back as text through t1.ToString(), so the procedure gets
            // the current culture's format of the time, not the caller's original string.
            parameterList.addParameter("@LastUpdateDateTime", SqlDbType.VarChar, 0, t1.ToString());
            parameterList.addParameter("@PageSize", SqlDbType.VarChar, 0, PublicFuction.CNullToInt(o.PageSize));
            parameterList.addParameter("@PageIndex", SqlDbType.VarChar, 0, PublicFuction.CNullToInt(o.PageIndex));

            // code is replaced by the procedure's result here, so the ReturnCode created at the
            // start only survives on the date-check path.
            code = DataSource.RunProc("Wygl_Tenement_CustomerInfo_GetFamilys", parameterList, dt);
            parameterList.clareParameters();
            // A -1 from the procedure gets the Summary that CustomerID and HouseID may not both be
            // empty; other codes keep their own Summary.
            if (code.Code == -1)
            {
                code.Summary = "CustomerID和HouseID不得同时为空";
            }
            return dt;
        }

        /// <summary>
        /// 获取客户房间关联信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public DataTable GetOwnerHouse(string CustomerID, string PrecinctID = "")
        {
            // Where gathers optional filters, each starting with " and" because it is appended
            // after the fixed "WHERE TenementStatus=1"; with both inputs empty, the query returns
            // every row with that status.
            string Where = "";
            ParameterList parameterList = new ParameterList();
            if (!string.IsNullOrEmpty(CustomerID))
            {
                // Example: CustomerID "12, 34" adds @CustomerID0="12" and @CustomerID1="34" and
                // the clause " and CustomerID in(@CustomerID0,@CustomerID1)"; the values travel as
                // parameters, and only the generated names enter the SQL text.
                Where = Where + " and CustomerID in(" + AddInParameters("@CustomerID", CustomerID, parameterList) + ")";
            }
            if (!string.IsNullOrEmpty(PrecinctID))
            {
                // PrecinctID defaults to empty, so the calls from GetRespData filter by customer
                // only; this filter checks the room table's PrecinctID.
                Where = Where + " and ri.PrecinctID in(" + AddInParameters("@PrecinctID", PrecinctID, parameterList) + ")";
            }
            // House details come through a LEFT JOIN, so a sale row with no CRM_HouseInfo match
            // still returns with null PrecinctID, HouseShortName and HouseName. The inner join to
            // CRM_RoomInfo drops sales whose house has no room row and repeats a sale once for
            // each matching room row.
            string strSql = "select hi.PrecinctID,a.HouseID,hi.HouseShortName,hi.HouseName from Wygl_Tenement_Sales a with(nolock)	\r\n                                    LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock) ON a.HouseID = hi.ID \r\n                                    inner join dbo.CRM_RoomInfo ri with(nolock) on ri.HouseID=a.HouseID\r\n                                    WHERE TenementStatus=1 " + Where;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, parameterList, dt);
            parameterList.clareParameters();
            return dt;
        }

        /// <summary>
        /// Splits values on commas and registers each trimmed item as the prefix plus its index,
        /// returning the names joined by commas for an IN list. An empty item, as in "1,,2", still
        /// becomes a parameter with an empty value. A value without commas yields one name ending
        /// in 0.
        /// </summary>
        private static string AddInParameters(string prefix, string values, ParameterList parameterList)
        {
            string[] parts = values.Split(',');
            List<string> names = new List<string>();
            for (int i = 0; i < parts.Length; i++)
            {
                string name = prefix + i;
                parameterList.addParameter(name, SqlDbType.VarChar, 0, parts[i].Trim());
                names.Add(name);
            }
            return string.Join(",", names.ToArray());
        }

        /// <summary>
        /// 客户归属关系
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData HouseOwnerGetList(CustomerIDPrecinctID o)
        {
            ResponseData respData = new ResponseData();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";
            try
            {

                // Only CustomerID is required; an empty PrecinctID just leaves out the precinct
                // filter inside GetOwnerHouse.
                if (string.IsNullOrEmpty(o.CustomerID))
                {
                    respData.NWRespCode = "4000";
                    respData.NWErrMsg = "处理失败,客户编号不能为空！";
                    return respData;
                }


                DataTable dt = GetOwnerHouse(o.CustomerID, o.PrecinctID);
                List<CustomerPrecinctResponse> result = ConvertHelper<CustomerPrecinctResponse>.FillModel(dt);
                if (result != null && result.Count > 0)
                {
                    respData.Record = new List<object>();
                    foreach (CustomerPrecinctResponse tmp in result)
                    {
                        respData.Record.Add(tmp);
                    }
                    respData.RecordCount = result.Count;
                }

            }
            catch (Exception ex)
            {
                respData.NWRespCode = "4000";
                respData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return respData;
        }

        #region HouseCustomerGetList
        /// <summary>
        /// HouseCustomerGetList方法
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData HouseCustomerGetList(HouseCustomerGetListRequest o)
        {
            ResponseData respData = new ResponseData();
            respData.NWRespCode = "0000";
            respData.NWErrMsg = "处理成功！";
            try
            {
                // An empty houseID ends the call with 4000 before any database access.
                if (string.IsNullOrEmpty(o.houseID))
                {
                    respData.NWRespCode = "4000";
                    respData.NWErrMsg = "处理失败,房间编号不能为空！";
                    return respData;
                }
                DataTable dt = GetHouseCustomerListMethod(o);
                List<HouseCustomerGetListResponse> result = ConvertHelper<HouseCustomerGetListResponse>.FillModel(dt);
                if (result != null && result.Count > 0)
                {
                    respData.Record = new List<object>();
                    foreach (HouseCustomerGetListResponse tmp in result)
                    {
                        respData.Record.Add(tmp);
                    }
                    respData.RecordCount = result.Count;
                }

            }
            catch (Exception ex)
            {
                respData.NWRespCode = "4000";
                respData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return respData;
        }

        /// <summary>
        /// HouseCustomerGetList
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public DataTable GetHouseCustomerListMethod(HouseCustomerGetListRequest o)
        {
            DataTable dt = new DataTable();

            ParameterList parameterList = new ParameterList();
            // houseID is passed unchanged; no comma splitting happens here, unlike in
            // GetOwnerHouse.
            parameterList.addParameter("@HouseID", SqlDbType.VarChar, 0, o.houseID);
            // Paging values are typed Int here, while GetOwnerCustomerFamilys sends its paging as
            // VarChar.
            parameterList.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.pageSize));
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.pageIndex));

            // A negative return code from the procedure is raised as an exception, so the caller
            // reports it as a failure.
            ReturnCode code = DataSource.RunProc("Wygl_Tenement_CustomerInfo_GetHouseCustomers", parameterList, dt);
            // Parameters are cleared right after the run and before the code is checked, so they
            // are cleared on both outcomes.
            parameterList.clareParameters();
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            return dt;
        }
        #endregion
    }
}
