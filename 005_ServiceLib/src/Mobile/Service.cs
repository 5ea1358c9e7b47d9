using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ServiceLib.Mobile
{
    /// <summary>The service requests as the mobile app works them.</summary>
    public class Service
    {
        /// <summary>
        /// Binds to FileID the files the current user uploaded that are not bound yet (FileID 0 or
        /// less) and whose URL holds the folder given.
        /// </summary>
        public ReturnCode SetFileID(long FileID, string Folder)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Folder", SqlDbType.VarChar, 200, Folder);
            return DataSource.Execute("Update System_File With(ROWLOCK) Set FileID=@FileID Where CreateUserID=@UserID And URL Like '%'+@Folder+'%' And FileID<=0", pl);
        }

        /// <summary>
        /// Files a service request from the app (SR_Services, through ServiceLib.Service.add): the entity's
        /// customer, contact, type, level, text and dates; what the entity does not carry is left empty.
        /// </summary>
        public long CreateService(ServiceLib.Entity.ServiceEntity s)
        {
            return new ServiceLib.Service().add(s.PrecinctID, s.CustomerID.ToString(), s.CustomerTypeID, s.CustomerName, s.CustomerRoomID.ToString(),
                s.CustomerRoomName, s.ContactName, s.ContactPhone, s.ContactAddress, "", "",
                s.ServiceTypeID, s.ServiceLevel.ToString(), s.Sources, s.Title, s.Content, s.AppointDate, s.ExpectedDate,
                s.ReceptionDate, (int)s.ReceptionUserID, 0, "", "", 0, "",
                "", System.DateTime.Now, (int)s.CreateUserID, s.Remark, s.HouseType.ToString(), "",
                s.FlowID.ToString(), "", "", "", "", s.IsWarranty, 0);
        }
    }
}
