using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ServiceLib
{
    /// <summary>
    /// The look-ups the app's service requests make before saving: the project, house, customer,
    /// level and number of a request.
    /// </summary>
    public partial class Service
    {
        /// <summary>A look-up by one parameter.</summary>
        private static DataTable LookupTable(string sql, string name, SqlDbType type, int size, object value)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter(name, type, size, value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>The project (CRM_HouseInfo, ResKind 1) of that short name or that ID: columns ID, HouseName, ...</summary>
        public DataTable GetPrecinctIDByShortNameOrId(string ShortName, string PrecinctID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ShortName));
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From CRM_HouseInfo A WITH(NOLOCK) Where A.ResKind='1' And ((@ShortName<>'' And A.HouseShortName=@ShortName) Or A.ID=@ID)", pl, dt);
            return dt;
        }

        /// <summary>The levels of a style catalog (SR_ServiceLevel), in the order of LevelID.</summary>
        public DataTable GetServiceLevelByStyleID(string StyleID)
        {
            return LookupTable("SELECT * From SR_ServiceLevel WITH(NOLOCK) Where StyleID=@StyleID Order By LevelID", "@StyleID", SqlDbType.VarChar, 10, StyleID);
        }

        public DataTable GetServiceLevelByStyleID(int StyleID)
        {
            return GetServiceLevelByStyleID(StyleID.ToString());
        }

        /// <summary>The number (ServicesID) of a service request; empty where there is none.</summary>
        public string GetServicesIDByID(long BusinessID)
        {
            DataTable dt = LookupTable("Select ServicesID From SR_Services WITH(NOLOCK) Where ID=@ID", "@ID", SqlDbType.BigInt, 0, BusinessID);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]) : string.Empty;
        }

        /// <summary>The customer of a house (Wygl_Tenement_Sales with Wygl_Tenement_CustomerInfo): columns CustomerID, CustomerName.</summary>
        public DataTable GetCustomerIDByHouseId(long HouseID)
        {
            return LookupTable("Select Top 1 S.CustomerID, C.CustomerName From Wygl_Tenement_Sales S WITH(NOLOCK) Inner Join Wygl_Tenement_CustomerInfo C WITH(NOLOCK) On Convert(varchar, C.ID) = S.CustomerID Where S.HouseID=@HouseID", "@HouseID", SqlDbType.BigInt, 0, HouseID);
        }

        /// <summary>The room of that short name with its project (CRM_HouseInfo, CRM_RoomInfo): columns PrecinctID, HouseID, HouseName.</summary>
        public DataTable getPrecinctIDbyShortName(string HouseShortName)
        {
            return LookupTable("Select R.PrecinctID, H.ID As HouseID, H.HouseName From CRM_HouseInfo H WITH(NOLOCK) Inner Join CRM_RoomInfo R WITH(NOLOCK) On R.HouseID = H.ID Where H.HouseShortName=@ShortName", "@ShortName", SqlDbType.VarChar, 200, HouseShortName);
        }

        /// <summary>The house of that ID when it bears that name (CRM_HouseInfo); no row where the name is not its own.</summary>
        public DataTable GetHouseByName(string HouseName, long HouseID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From CRM_HouseInfo A WITH(NOLOCK) Where A.ID=@ID And (A.HouseName=@HouseName Or A.ResName=@HouseName)", pl, dt);
            return dt;
        }

        /// <summary>A house (CRM_HouseInfo) with its ancestors (project, building, unit, ...): columns ID, ResKind, ResName, HouseName.</summary>
        public DataTable GetHouseInfoById(long HouseID)
        {
            return LookupTable("Select A.ID, A.ResKind, A.ResName, A.HouseName From CRM_HouseInfo A WITH(NOLOCK) Inner Join CRM_HouseInfo H WITH(NOLOCK) On H.ID=@ID "
                + "And (A.ID=H.ID Or H.AncestorID Like '%|'+Convert(varchar(20),A.ID)+'|%') Order By A.ResKind", "@ID", SqlDbType.BigInt, 0, HouseID);
        }

        /// <summary>A service type (SR_ServiceType) with its AncestorName ("A->B->C").</summary>
        public DataTable GetServiceTypeById(int ServiceTypeID)
        {
            return LookupTable("Select A.* From SR_ServiceType A WITH(NOLOCK) Where A.ServiceTypeID=@ServiceTypeID", "@ServiceTypeID", SqlDbType.Int, 0, ServiceTypeID);
        }

        /// <summary>
        /// A service request (SR_Services) as it is passed on to the real-estate system: ServicesID, UserName (the receiving
        /// user's login), ContactName, MobilePhone (the customer's), Content, ServiceLevel, Resname (the room), BelongFloor,
        /// ContactPhone, HouseName (the project's) and CustomerRoomID.
        /// </summary>
        public DataTable GetSrTransferById(long ID)
        {
            return LookupTable("Select S.ServicesID, RU.Account As UserName, S.ContactName, C.MobilePhone, S.Content, S.ServiceLevel, H.ResName As Resname, "
                + "R.BelongFloor, S.ContactPhone, P.HouseName, S.CustomerRoomID From SR_Services S WITH(NOLOCK) "
                + "Left Join System_Users RU WITH(NOLOCK) On S.ReceptionUserID=RU.UserID "
                + "Left Join Wygl_Tenement_CustomerInfo C WITH(NOLOCK) On Convert(varchar, C.ID)=S.CustomerID "
                + "Left Join CRM_HouseInfo H WITH(NOLOCK) On H.ID=S.CustomerRoomID "
                + "Left Join CRM_RoomInfo R WITH(NOLOCK) On R.HouseID=H.ID "
                + "Left Join CRM_HouseInfo P WITH(NOLOCK) On P.ID=S.PrecinctID Where S.ID=@ID", "@ID", SqlDbType.BigInt, 0, ID);
        }
    }
}
