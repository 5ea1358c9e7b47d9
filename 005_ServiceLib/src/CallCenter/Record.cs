using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace ServiceLib.CallCenter
{
    /// <summary>The call-centre records (Crm_Record) that service requests are made from.</summary>
    public class Record
    {
        /// <summary>
        /// Tells the ESB that the record has a new state (the work status of its service request),
        /// when the ESB link is on (System_ParamValue 10000100 = 1): posts the record's ID and
        /// state as JSON to the setting ESBUrl. Gives the answer, or an empty string when the link
        /// is off or the record is not found.
        /// </summary>
        public string ESBInterFace(int WorkStatus, long RecordID)
        {
            if (new SystemParamValue().getParamValue("10000100", "1") != "1")
            {
                return string.Empty;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, RecordID);
            DataTable dt = new DataTable();
            DataSource.Query("Select ID, ServiceID From Crm_Record WITH(NOLOCK) Where ID=@ID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            string body = JsonConvert.SerializeObject(new { ID = RecordID.ToString(), ServiceID = PublicFuction.CNullToStr(dt.Rows[0]["ServiceID"]), WorkStatus = WorkStatus });
            return DoHttpPost.DoPostJson(body, ConfigurationManager.AppSettings["ESBUrl"] ?? "http://127.0.0.1/");
        }

        /// <summary>The record of that ID (Crm_Record), all columns.</summary>
        public DataTable Get(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            DataSource.Query("Select A.* From Crm_Record A WITH(NOLOCK) Where A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>Sets the columns the table names (column, value) on the record of that ID.</summary>
        public ReturnCode Save(Hashtable ht, long ID)
        {
            ParameterList pl = new ParameterList();
            List<string> sets = new List<string>();
            foreach (DictionaryEntry de in ht)
            {
                string name = "@P" + sets.Count;
                sets.Add("[" + de.Key.ToString().Replace("]", "]]") + "]=" + name);
                pl.addParameter(name, SqlDbType.NVarChar, -1, de.Value == null ? null : de.Value.ToString());
            }
            if (sets.Count == 0)
            {
                return new ReturnCode(0, string.Empty);
            }
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return DataSource.Execute("Update Crm_Record Set " + string.Join(",", sets.ToArray()) + " Where ID=@ID", pl);
        }

        /// <summary>Adds a record with the columns the table names (column, value); ID is the new record's, 0 where none was added.</summary>
        public ReturnCode Add(Hashtable ht, out long ID)
        {
            ParameterList pl = new ParameterList();
            List<string> columns = new List<string>();
            List<string> names = new List<string>();
            foreach (DictionaryEntry de in ht)
            {
                string name = "@P" + names.Count;
                columns.Add("[" + de.Key.ToString().Replace("]", "]]") + "]");
                names.Add(name);
                pl.addParameter(name, SqlDbType.NVarChar, -1, de.Value == null ? null : de.Value.ToString());
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("Insert Into Crm_Record (" + string.Join(",", columns.ToArray()) + ") Values (" + string.Join(",", names.ToArray()) + ") Select Convert(bigint, SCOPE_IDENTITY()) As ID", pl, dt);
            ID = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["ID"]) : 0;
            return rc;
        }

        /// <summary>
        /// Adds a customer of a house as 020's CustomerInfo does (Wygl_Tenement_CustomerInfo, its code
        /// its own ID; Wygl_Tenement_IndividualInfo, the phone encrypted where setting 30250008 asks)
        /// and relates him (CRM_CustomerRelation, BetweenRelation) to the house's owner (Wygl_Tenement_Sales).
        /// </summary>
        public ReturnCode AddCustomer(ServiceLib.Entity.CustomerEntity entity)
        {
            DataTable encrypt = new SystemParamValue().findByType("30250008");
            string phone = PublicFuction.CNullToStr(entity.MobilePhone);
            if (encrypt.Rows.Count > 0 && PublicFuction.CNullToStr(encrypt.Rows[0]["ParamValue"]) == "1" && phone != "")
            {
                phone = PublicFuction.Encrypt(phone);
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(entity.CustomerName));
            pl.addParameter("@CustomerType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(entity.CustomerType));
            pl.addParameter("@Gender", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(entity.Gender));
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 200, phone);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, PublicFuction.CNullToStr(entity.Remark));
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, entity.HouseID);
            pl.addParameter("@RelationID", SqlDbType.Int, 0, entity.RelationID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute("Set Xact_Abort On \nBegin Transaction \nDeclare @ID bigint \n"
                + "Insert Into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,CustomerType,WhoInput,UpdateUserID) Values('0',@CustomerName,1,@CustomerType,@UserID,@UserID) \n"
                + "Select @ID=SCOPE_IDENTITY() \n"
                + "Update Wygl_Tenement_CustomerInfo Set CustomerID=@ID Where ID=@ID \n"
                + "Insert Into Wygl_Tenement_IndividualInfo(CustomerID,Gender,MobilePhone,Remark) Values(@ID,@Gender,@MobilePhone,@Remark) \n"
                + "Insert Into CRM_CustomerRelation(CustomerID,AnotherCustomerID,BetweenRelation,HouseID) "
                + "Select Top 1 c.CustomerID,Convert(varchar(36),@ID),@RelationID,@HouseID From Wygl_Tenement_Sales s WITH(NOLOCK) "
                + "Inner Join Wygl_Tenement_CustomerInfo c WITH(NOLOCK) On c.ID=s.CustomerID Where s.HouseID=@HouseID And s.TenementStatus=1 \n"
                + "Commit Transaction", pl);
        }
    }
}
