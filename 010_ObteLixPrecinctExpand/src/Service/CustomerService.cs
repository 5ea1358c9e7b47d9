/*
 * Stores and reads developer customers and their contacts in SQL Server tables through the
 * DataSource helper, returning ReturnCode results where Code 100 marks success. Save and Delete
 * are the public entry points for customers: Save runs the duplicate-name check and then either
 * inserts or updates, and Delete refuses when other rows still depend on the customer. The two
 * paged GetList-style methods each run a ROW_NUMBER page query and then a separate COUNT query
 * built from the same filters. Contact methods follow the same pattern, and ToNumberList reduces
 * comma-separated id text to plain numbers before it is spliced into IN lists.
 */
namespace ObteLix.PrecinctExpand.Service
{
    using COSystemLib;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using ObteLix.PrecinctExpand.Model;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class CustomerService
    {
        /// <summary>
        /// Joins the table to itself so GroupCustomerName holds the parent group's name, or DBNull
        /// when GroupCustomerID has no match. Returns null unless exactly one row comes back.
        /// CustomerTypeName is not selected here, so the mapper leaves it unset.
        /// </summary>
        public CustomerEntity Get(long id)
        {
            var sql
                = $"SELECT a.*,b.CustomerName as GroupCustomerName FROM ProjectExpand_CustomerInfo a LEFT JOIN  ProjectExpand_CustomerInfo b ON a.GroupCustomerID=b.ID WHERE a.ID=@ID";
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            CustomerEntity entity = null;
            // A missing ID gives zero rows and therefore null, which callers must handle.
            if (dt.Rows.Count == 1)
            {
                entity = ConvertDataRow2Entity(dt.Rows[0]);
            }
            return entity;
        }

        public ReturnCode Save(CustomerEntity entity)
        {
            // The name check runs before any write, so a duplicate name or short name stops both
            // inserts and updates.
            ReturnCode rc = CheckName(entity);
            if (rc.Code != 100)
            {
                return rc;
            }
            // An ID of 0 marks an entity that has not been stored yet. Any other value is treated
            // as an existing row to update.
            if (entity.ID == 0)
            {
                long ID;
                rc = Add(entity, out ID);
                // Add sets ID to 0 when the insert fails, so on failure the entity still reads as
                // unsaved.
                entity.ID = ID;
            }
            else
            {
                rc = Update(entity);
            }
            return rc;
        }

        /// <summary>
        /// Refuses the delete while the customer is the group of other customers, or while any
        /// project references it. Otherwise it removes the customer's contacts and the customer in
        /// one batch.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // The group check comes first, so a group customer that also has projects reports the
            // group message.
            if (!CheckGroupCustomer(id))
            {
                return new ReturnCode() { Code = 0, Summary = "无法删除集团开发商，请先删除该集团下的开发商！" };
            }
            if (!CheckCustomer(id))
            {
                return new ReturnCode() { Code = 0, Summary = "该开发商下已经存在拓展项目！" };
            }
            // Contacts go before the customer row within the same batch, so no contact is left
            // keyed to a removed CustomerID.
            var sql
                = @"
DELETE FROM ProjectExpand_CustomerInfo_Contact WHERE CustomerID=@ID;
DELETE FROM ProjectExpand_CustomerInfo WHERE ID=@ID";
            var p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// Returns a raw DataTable for listing. The inner joins drop any customer whose
        /// CustomerType has no parameter value under type 300501 and any customer whose creator is
        /// missing from System_Users.
        /// </summary>
        public DataTable GetList(string customerName,string customerType)
        {
            var sql
                = @"
SELECT a.*,
       b.ParamValueName as CustomerTypeName,
       c.UserName as CreateUserName,
       d.CustomerName as GroupCustomerName
FROM ProjectExpand_CustomerInfo a 
JOIN System_ParamValue b ON a.CustomerType=b.ParamValue AND b.ParamTypeID='300501'
JOIN System_Users c ON a.CreateUserID=c.UserID
LEFT JOIN ProjectExpand_CustomerInfo d ON a.GroupCustomerID=d.ID
WHERE 1=1
";
            if (!string.IsNullOrEmpty(customerName))
            {
                // The pattern is wrapped in % below, so the name matches anywhere. With
                // customerName "abc", the SQL gets '%abc%'.
                sql += " AND a.CustomerName LIKE @customerName";
            }
            if (!string.IsNullOrEmpty(customerType))
            {
                // ToNumberList keeps only parsed integers, so only digits, minus signs and commas
                // reach the SQL text. Input "1,'2',x" yields "1,2", so the clause becomes IN(1,2).
                sql += " AND a.CustomerType in(" + ToNumberList(customerType) + ")";
            }
            var dt = new DataTable();
            var p = new ParameterList();
            // This parameter is added even when the LIKE clause was not appended. An unused
            // parameter is simply ignored by the query.
            p.addParameter("@customerName", SqlDbType.VarChar, 0, "%" + customerName + "%");
            DataSource.Query(sql, p, dt);
            return dt;
        }

        /// <summary>
        /// begin and end are 1-based inclusive row numbers over ID order. For example, begin 11 and
        /// end 20 return the second page of ten. isGroup of -1 and groupCustomerID of 0 mean "no
        /// filter". count receives the total from a second query.
        /// </summary>
        public List<CustomerEntity> GetList(int begin, int end, string customerName, string customerType,int isGroup,long groupCustomerID,
            out int count)
        {
            var sql
                = $@"
SELECT * FROM (
    SELECT a.*,
           b.ParamValueName as CustomerTypeName,
           c.CustomerName as GroupCustomerName,
           ROW_NUMBER() OVER (ORDER BY a.ID) _rowindex 
    FROM ProjectExpand_CustomerInfo a JOIN System_ParamValue b ON a.CustomerType=b.ParamValue AND b.ParamTypeID='300501'
    LEFT JOIN ProjectExpand_CustomerInfo c ON a.GroupCustomerID=c.ID
    WHERE 1=1
";
            if (!string.IsNullOrEmpty(customerName))
            {
                sql += " AND a.CustomerName LIKE @customerName";
            }
            if (!string.IsNullOrEmpty(customerType))
            {
                sql += " AND a.CustomerType in(" + ToNumberList(customerType) + ")";
            }
            // -1 is the sentinel for "any". Both 0 and 1 filter on IsGroup.
            if (isGroup!=-1)
            {
                sql += $" AND a.IsGroup = @isGroup";
            }
            if (groupCustomerID!=0)
            {
                sql += $" AND a.GroupCustomerID = @GroupCustomerID";
            }
            // The filters sit inside the subquery, so row numbers are assigned after filtering and
            // pages stay contiguous.
            sql += @"
)t WHERE _rowindex BETWEEN @begin AND @end";
            var dt = new DataTable();
            var p = new ParameterList();
            p.addParameter("@begin", SqlDbType.Int, 0, begin);
            p.addParameter("@end", SqlDbType.Int, 0, end);
            p.addParameter("@customerName", SqlDbType.VarChar, 0, "%" + customerName + "%");
            p.addParameter("@isGroup", SqlDbType.Int, 0, isGroup);
            p.addParameter("@GroupCustomerID", SqlDbType.BigInt, 0, groupCustomerID);
            DataSource.Query(sql, p, dt);


            // The count reads only the base table, without the System_ParamValue join the page
            // query uses. It applies the same four optional filters.
            sql
                = @"SELECT COUNT(*) FROM ProjectExpand_CustomerInfo WHERE 1=1";
            if (!string.IsNullOrEmpty(customerName))
            {
                sql += " AND CustomerName LIKE @customerName";
            }
            if (!string.IsNullOrEmpty(customerType))
            {
                sql += " AND CustomerType in(" + ToNumberList(customerType) + ")";
            }
            if (isGroup != -1)
            {
                sql += $" AND IsGroup = @isGroup";
            }
            if (groupCustomerID != 0)
            {
                sql += " AND GroupCustomerID = @GroupCustomerID";
            }
            p = new ParameterList();
            p.addParameter("@customerName", SqlDbType.VarChar, 0, "%" + customerName + "%");
            p.addParameter("@isGroup", SqlDbType.Int, 0, isGroup);
            p.addParameter("@GroupCustomerID", SqlDbType.BigInt, 0, groupCustomerID);
            DataTable dt2 = new DataTable();
            DataSource.Query(sql, p, dt2);
            // COUNT(*) always returns one row, so reading Rows[0] is safe even when nothing
            // matches.
            count = Convert.ToInt32(dt2.Rows[0][0]);



            return (from DataRow row in dt.Rows select ConvertDataRow2Entity(row)).ToList();
        }



        /// <summary>
        /// Returns Code 100 when no other customer shares the name, or the short name when one is
        /// given. Otherwise it returns Code 0 with a message naming the clash. Excluding the
        /// entity's own ID lets an update keep its current names.
        /// </summary>
        private ReturnCode CheckName(CustomerEntity entity)
        {
            var result = new ReturnCode() {Code = 100};
            var sql =
                @"SELECT CustomerName,CustomerSimpleName FROM ProjectExpand_CustomerInfo WHERE ID <> @ID AND (CustomerName=@CustomerName ";
            // An empty short name is not compared. Without this check, every customer with an
            // empty short name would count as a clash.
            if (!string.IsNullOrEmpty(entity.CustomerSimpleName))
            {
                sql += "OR CustomerSimpleName=@CustomerSimpleName";
            }
            sql += ")";
            ParameterList p=new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            p.addParameter("@CustomerName",SqlDbType.VarChar,200,entity.CustomerName);
            p.addParameter("@CustomerSimpleName", SqlDbType.VarChar, 100, entity.CustomerSimpleName);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            // Only the first conflicting row is inspected. If it matches in SQL but neither C#
            // string comparison is equal, Code is 0 and Summary is left unset.
            if (dt.Rows.Count > 0)
            {
                result.Code = 0;
                var _name = dt.Rows[0]["CustomerName"].ToString();
                var _simpleName = dt.Rows[0]["CustomerSimpleName"].ToString();
                if (_name == entity.CustomerName)
                {
                    result.Summary = "开发商名称【" + _name + "】，已经存在！";
                }
                else if (_simpleName == entity.CustomerSimpleName)
                {
                    result.Summary = "开发商简称【" + _simpleName + "】，已经存在！";
                }
            }
            return result;
        }

        /// <summary>
        /// Inserts the row and reads the new identity value back in the same batch. Both the create
        /// and update timestamps come from the server's GETDATE(). id is 0 unless the query reports
        /// Code 100.
        /// </summary>
        private ReturnCode Add(CustomerEntity entity,out long id)
        {
            string sql
                    =
                    @"
INSERT INTO ProjectExpand_CustomerInfo(CustomerName,CustomerType,CustomerSimpleName,RegisteFund,CorporationDelegate,ProvinceID,CityID,DistrictID,UnitAddress,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,GroupCustomerID,IsGroup)
VALUES(@CustomerName,@CustomerType,@CustomerSimpleName,@RegisteFund,@CorporationDelegate,@ProvinceID,@CityID,@DistrictID,@UnitAddress,@Remark,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID,@GroupCustomerID,@IsGroup);
SELECT @@IDENTITY;";
            var p=new ParameterList();
            p.addParameter("@CustomerName", SqlDbType.VarChar, 200, entity.CustomerName);
            p.addParameter("@CustomerType", SqlDbType.Int, 0, entity.CustomerType);
            p.addParameter("@CustomerSimpleName", SqlDbType.VarChar, 100, entity.CustomerSimpleName);
            p.addParameter("@RegisteFund", SqlDbType.Money, 0, entity.RegisteFund);
            p.addParameter("@CorporationDelegate", SqlDbType.VarChar, 100, entity.CorporationDelegate);
            p.addParameter("@ProvinceID", SqlDbType.BigInt, 0, entity.ProvinceID);
            p.addParameter("@CityID", SqlDbType.BigInt, 0, entity.CityID);
            p.addParameter("@DistrictID", SqlDbType.BigInt, 0, entity.DistrictID);
            p.addParameter("@UnitAddress", SqlDbType.VarChar, 1000, entity.UnitAddress);
            p.addParameter("@Remark", SqlDbType.VarChar, 1000, entity.Remark);
            // The creator and the last updater both come from SystemUsers.UserID at insert time.
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            p.addParameter("@GroupCustomerID", SqlDbType.BigInt, 8, entity.GroupCustomerID);
            p.addParameter("@IsGroup", SqlDbType.Int, 0, entity.IsGroup);
            DataTable dt=new DataTable();
           var rc=DataSource.Query(sql, p,dt);
            id = 0;
            if (rc.Code==100)
            {
                // The batch's single result row holds the value from SELECT @@IDENTITY.
                id=Convert.ToInt32(dt.Rows[0][0]);
            }
            return rc;
        }

        private ReturnCode Update(CustomerEntity entity)
        {
            string sql
                    =
                    @"
UPDATE ProjectExpand_CustomerInfo
SET CustomerName        = @CustomerName
   ,CustomerType        = @CustomerType
   ,CustomerSimpleName  = @CustomerSimpleName
   ,RegisteFund         = @RegisteFund
   ,CorporationDelegate = @CorporationDelegate
   ,ProvinceID          = @ProvinceID
   ,CityID              = @CityID
   ,DistrictID          = @DistrictID
   ,UnitAddress         = @UnitAddress
   ,Remark              = @Remark
   ,UpdateDateTime      = GETDATE()
   ,UpdateUserID        = @UpdateUserID
   ,GroupCustomerID     = @GroupCustomerID
   ,IsGroup             = @IsGroup
WHERE ID=@ID";
            var p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            p.addParameter("@CustomerName", SqlDbType.VarChar, 200, entity.CustomerName);
            p.addParameter("@CustomerType", SqlDbType.Int, 0, entity.CustomerType);
            p.addParameter("@CustomerSimpleName", SqlDbType.VarChar, 100, entity.CustomerSimpleName);
            p.addParameter("@RegisteFund", SqlDbType.Money, 0, entity.RegisteFund);
            p.addParameter("@CorporationDelegate", SqlDbType.VarChar, 100, entity.CorporationDelegate);
            p.addParameter("@ProvinceID", SqlDbType.BigInt, 0, entity.ProvinceID);
            p.addParameter("@CityID", SqlDbType.BigInt, 0, entity.CityID);
            p.addParameter("@DistrictID", SqlDbType.BigInt, 0, entity.DistrictID);
            p.addParameter("@UnitAddress", SqlDbType.VarChar, 1000, entity.UnitAddress);
            p.addParameter("@Remark", SqlDbType.VarChar, 1000, entity.Remark);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            p.addParameter("@GroupCustomerID", SqlDbType.BigInt, 8, entity.GroupCustomerID);
            p.addParameter("@IsGroup", SqlDbType.Int, 0, entity.IsGroup);
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// Maps a customer row through the PublicFuction converters. Name and description columns
        /// are read with ToString. The joined display names are copied only when the query selected
        /// them, so each query can use the same mapper.
        /// </summary>
        private CustomerEntity ConvertDataRow2Entity(DataRow row)
        {
            var entity = new CustomerEntity()
            {
                CityID = PublicFuction.CNullToInt64(row["CityID"]),
                CorporationDelegate = row["CorporationDelegate"].ToString(),
                CreateDateTime = PublicFuction.CNullToDate(row["CreateDateTime"]),
                CreateUserID = PublicFuction.CNullToInt64(row["CreateUserID"]),
                CustomerName = row["CustomerName"].ToString(),
                CustomerSimpleName = row["CustomerSimpleName"].ToString(),
                CustomerType = PublicFuction.CNullToInt(row["CustomerType"]),
                DistrictID = PublicFuction.CNullToInt64(row["DistrictID"]),
                ID = PublicFuction.CNullToInt64(row["ID"]),
                ProvinceID = PublicFuction.CNullToInt64(row["ProvinceID"]),
                RegisteFund = Math.Round(PublicFuction.CNullToDec(row["RegisteFund"]), 2),
                Remark = row["Remark"].ToString(),
                UnitAddress = row["UnitAddress"].ToString(),
                UpdateDateTime = PublicFuction.CNullToDate(row["UpdateDateTime"]),
                UpdateUserID = PublicFuction.CNullToInt64(row["UpdateUserID"]),
                GroupCustomerID = PublicFuction.CNullToInt64(row["GroupCustomerID"]),
                IsGroup = PublicFuction.CNullToInt(row["IsGroup"])
            };
            // Get and the DataTable list omit or include these columns differently. Checking
            // Columns.Contains avoids an exception for a column that is absent.
            if (row.Table.Columns.Contains("CustomerTypeName"))
            {
                entity.CustomerTypeName = row["CustomerTypeName"].ToString();
            }
            if (row.Table.Columns.Contains("GroupCustomerName"))
            {
                entity.GroupCustomerName = row["GroupCustomerName"].ToString();
            }
            return entity;
        }

        /// <summary>
        /// Returns true when no project references the customer, meaning the customer may be
        /// deleted.
        /// </summary>
        private bool CheckCustomer(long id)
        {
            var sql = "SELECT 1 WHERE EXISTS(SELECT 1 FROM ProjectExpand_ProjectInfo WHERE  CustomerID=@ID)";
            DataTable dt=new DataTable();
            var p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sql, p, dt);
            return dt.Rows.Count == 0;
        }

        /// <summary>
        /// Returns true when no customer names this ID as its GroupCustomerID.
        /// </summary>
        private bool CheckGroupCustomer(long id)
        {
            var sql = "SELECT 1 WHERE EXISTS(SELECT 1 FROM ProjectExpand_CustomerInfo WHERE GroupCustomerID=@ID)";
            var dt = new DataTable();
            var p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sql, p, dt);
            return dt.Rows.Count == 0;
        }

        /// <summary>
        /// Looks up one contact by its own ID. Returns null unless exactly one row is found.
        /// </summary>
        public CustomerContactEntity GetContact(long id)
        {
            string sql = "SELECT * FROM ProjectExpand_CustomerInfo_Contact WHERE ID=@ID";
            ParameterList p=new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataTable dt=new DataTable();
            DataSource.Query(sql, p, dt);
            CustomerContactEntity entity = null;
            if (dt.Rows.Count == 1)
            {
                entity = ConvertDataRow2ContactEntity(dt.Rows[0]);
            }
            return entity;
        }

        /// <summary>
        /// ids is comma-separated text. The query takes no parameters because ToNumberList has
        /// already reduced ids to numbers. Empty or non-numeric input gives IN(NULL), which matches
        /// nothing and returns an empty list.
        /// </summary>
        public List<CustomerContactEntity> GetContactListByIDs(string ids)
        {
            string sql = "SELECT * FROM ProjectExpand_CustomerInfo_Contact WHERE id in(" + ToNumberList(ids) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            List<CustomerContactEntity> result=new List<CustomerContactEntity>();
            foreach (DataRow row in dt.Rows)
            {
                var entity = ConvertDataRow2ContactEntity(row);
                result.Add(entity);
            }
            return result;
        }

        /// <summary>
        /// Returns contacts linked to the clue through ProjectExpand_ExpandClue_Contact.
        /// ContactSexName comes from parameter type 6 via a left join, so a missing lookup still
        /// returns the contact. ContactTypeName is not selected and stays unset.
        /// </summary>
        public List<CustomerContactEntity> GetContactListByClueID(long ClueID)
        {
            string sql = "SELECT a.*,c.ParamValueName AS ContactSexName FROM ProjectExpand_CustomerInfo_Contact a JOIN ProjectExpand_ExpandClue_Contact b on a.ID=b.ContactID LEFT JOIN System_ParamValue c on a.ContactSex=c.ParamValue and c.ParamTypeID='6' WHERE b.ClueID =@ClueID";
            ParameterList p = new ParameterList();
            p.addParameter("@ClueID", SqlDbType.BigInt, 8, ClueID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            List<CustomerContactEntity> result = new List<CustomerContactEntity>();
            foreach (DataRow row in dt.Rows)
            {
                var entity = ConvertDataRow2ContactEntity(row);
                result.Add(entity);
            }
            return result;
        }

        /// <summary>
        /// Inserts when ID is 0 and updates otherwise. Unlike Save, no duplicate check runs.
        /// </summary>
        public ReturnCode SaveContact(CustomerContactEntity entity)
        {
            ReturnCode rc;
            if (entity.ID == 0)
            {
                rc = AddContact(entity);
            }
            else
            {
                rc = UpdateContact(entity);
            }
            return rc;
        }

        /// <summary>
        /// Replaces the clue's contact links as a whole: the batch first deletes every link for the
        /// clue, then inserts one row per id that converts to a nonzero value. For example, "5,0,7"
        /// deletes the old links and inserts links for 5 and 7. Null or empty ids only clears them.
        /// </summary>
        public ReturnCode SaveContactByClue(string ids, long clueid)
        {
            // clueid and each tempID are numeric values, so the concatenated text holds only
            // numbers and fixed SQL.
            string sql = "DELETE FROM ProjectExpand_ExpandClue_Contact WHERE ClueID=" + clueid + ";";
            if (!string.IsNullOrEmpty(ids))
            {
                var idsArray = ids.Split(',');
                foreach (var id in idsArray)
                {
                    var tempID = PublicFuction.CNullToInt64(id);
                    if (tempID != 0)
                    {
                        sql +=
                            "INSERT INTO ProjectExpand_ExpandClue_Contact (ClueID,ContactID) VALUES(" + clueid + "," + tempID + ");"
                            ;
                    }
                }
            }
            // The deletes and inserts are sent as one batch in a single Execute call.
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Blocks deletion while any clue that belongs to a project links this contact, reporting
        /// the first such project name. Otherwise it deletes just the contact row.
        /// </summary>
        public ReturnCode DeleteContact(long id)
        {
            var usetext=CheckContact(id);
            if (!string.IsNullOrEmpty(usetext))
            {
                return new ReturnCode() { Code = 0, Summary = "该联系人已经在拓展项目【"+usetext+"】中使用！" };
            }
            var sql = "DELETE FROM ProjectExpand_CustomerInfo_Contact WHERE ID =@ID";
            var p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// Pages a customer's contacts by ID order, using the same 1-based inclusive begin and end
        /// as the customer list. The optional text is matched against the name, the phone number
        /// and the mobile number.
        /// </summary>
        public List<CustomerContactEntity> GetContactList(int begin, int end, long customerid, string contactName,
            out int count)
        {
            string sql
                = @"
SELECT * FROM (
    SELECT a.*,b.ParamValueName AS ContactSexName,c.ParamValueName AS ContactTypeName,
ROW_NUMBER() OVER (ORDER BY a.ID) _rowindex  
    FROM ProjectExpand_CustomerInfo_Contact a
    LEFT JOIN System_ParamValue b on a.ContactSex=b.ParamValue and b.ParamTypeID='6'
    LEFT JOIN System_ParamValue c on a.ContactType=c.ParamValue and c.ParamTypeID='300506' 
    WHERE CustomerID =@CustomerID";
            if (!string.IsNullOrEmpty(contactName))
            {
                // A single @ContactName pattern serves all three columns, so the search text can
                // be a name or part of a number.
                sql += " AND (ContactName LIKE @ContactName OR PhoneNumber LIKE @ContactName OR	MobilePhoneNumber LIKE @ContactName)";
            }
            // The page window applies after the search filter, so row numbers count only matching
            // contacts.
            sql += " )t WHERE _rowindex BETWEEN @begin AND @end";
            var p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerid);
            p.addParameter("@ContactName", SqlDbType.VarChar, 20, "%" + contactName + "%");
            p.addParameter("@begin", SqlDbType.Int, 0, begin);
            p.addParameter("@end", SqlDbType.Int, 0, end);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);


            // The count is taken over the developer's contacts that match the search text.
            sql
                = @"SELECT COUNT(*) FROM ProjectExpand_CustomerInfo_Contact WHERE CustomerID =@CustomerID";
            if (!string.IsNullOrEmpty(contactName))
            {
                sql += " AND (ContactName LIKE @ContactName OR PhoneNumber LIKE @ContactName OR	MobilePhoneNumber LIKE @ContactName)";
            }
            DataTable dt2 = new DataTable();
            p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerid);
            p.addParameter("@ContactName", SqlDbType.VarChar, 20, "%" + contactName + "%");
            DataSource.Query(sql, p, dt2);
            count = Convert.ToInt32(dt2.Rows[0][0]);
            return (from DataRow row in dt.Rows select ConvertDataRow2ContactEntity(row)).ToList();
        }


        /// <summary>
        /// Inserts a contact under entity.CustomerID with server timestamps. The new ID is not read
        /// back, so the entity's ID stays 0 after the save.
        /// </summary>
        private ReturnCode AddContact(CustomerContactEntity entity)
        {

            string sql
                = @"
INSERT INTO ProjectExpand_CustomerInfo_Contact(CustomerID,ContactName,ContactSex,HeadShip,ContactType,DepartmentName,PhoneNumber,MobilePhoneNumber,Email,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID)
VALUES(@CustomerID,@ContactName,@ContactSex,@HeadShip,@ContactType,@DepartmentName,@PhoneNumber,@MobilePhoneNumber,@Email,@Remark,GETDATE(),@CreateUserID,GETDATE(),@UpdateUserID)";
            var p=new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 8, entity.CustomerID);
            p.addParameter("@ContactName", SqlDbType.VarChar, 100, entity.ContactName);
            p.addParameter("@ContactSex", SqlDbType.Int, 0, entity.ContactSex);
            p.addParameter("@HeadShip", SqlDbType.VarChar, 100, entity.HeadShip);
            p.addParameter("@ContactType", SqlDbType.Int, 0, entity.ContactType);
            p.addParameter("@DepartmentName", SqlDbType.VarChar, 100, entity.DepartmentName);
            p.addParameter("@PhoneNumber", SqlDbType.VarChar, 100, entity.PhoneNumber);
            p.addParameter("@MobilePhoneNumber", SqlDbType.VarChar, 100, entity.MobilePhoneNumber);
            p.addParameter("@Email", SqlDbType.VarChar, 100, entity.Email);
            p.addParameter("@Remark", SqlDbType.VarChar, 1000, entity.Remark);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// Updates the editable fields and the update stamp. CustomerID is not in the SET list, so
        /// a contact cannot move to another customer here, and the creation columns are kept.
        /// </summary>
        private ReturnCode UpdateContact(CustomerContactEntity entity)
        {
            string sql
                = @"
UPDATE ProjectExpand_CustomerInfo_Contact
SET ContactName        = @ContactName,
    ContactSex         = @ContactSex,
    HeadShip           = @HeadShip,
    ContactType        = @ContactType,
    DepartmentName     = @DepartmentName,
    PhoneNumber        = @PhoneNumber,
    MobilePhoneNumber  = @MobilePhoneNumber,
    Email              = @Email,
    Remark             = @Remark,
    UpdateDateTime     = GETDATE(),
    UpdateUserID       = @UpdateUserID
WHERE ID=@ID";
            var p=new ParameterList();
            p.addParameter("@ID", SqlDbType.VarChar, 100, entity.ID);
            p.addParameter("@ContactName", SqlDbType.VarChar, 100, entity.ContactName);
            p.addParameter("@ContactSex", SqlDbType.Int, 0, entity.ContactSex);
            p.addParameter("@HeadShip", SqlDbType.VarChar, 100, entity.HeadShip);
            p.addParameter("@ContactType", SqlDbType.Int, 0, entity.ContactType);
            p.addParameter("@DepartmentName", SqlDbType.VarChar, 100, entity.DepartmentName);
            p.addParameter("@PhoneNumber", SqlDbType.VarChar, 100, entity.PhoneNumber);
            p.addParameter("@MobilePhoneNumber", SqlDbType.VarChar, 100, entity.MobilePhoneNumber);
            p.addParameter("@Email", SqlDbType.VarChar, 100, entity.Email);
            p.addParameter("@Remark", SqlDbType.VarChar, 1000, entity.Remark);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// Maps a contact row the same way the customer mapper does. The sex and type display names
        /// are copied only when the query joined them in.
        /// </summary>
        private CustomerContactEntity ConvertDataRow2ContactEntity(DataRow row)
        {
            var entity = new CustomerContactEntity()
            {
                ContactName = row["ContactName"].ToString(),
                ContactSex = PublicFuction.CNullToInt(row["ContactSex"]),
                ContactType = PublicFuction.CNullToInt(row["ContactType"]),
                CreateDateTime = PublicFuction.CNullToDate(row["CreateDateTime"]),
                CreateUserID = PublicFuction.CNullToInt64(row["CreateUserID"]),
                CustomerID = PublicFuction.CNullToInt64(row["CustomerID"]),
                DepartmentName = row["DepartmentName"].ToString(),
                Email = row["Email"].ToString(),
                HeadShip = row["HeadShip"].ToString(),
                ID = PublicFuction.CNullToInt64(row["ID"]),
                MobilePhoneNumber = row["MobilePhoneNumber"].ToString(),
                PhoneNumber = row["PhoneNumber"].ToString(),
                Remark = row["Remark"].ToString(),
                UpdateDateTime = PublicFuction.CNullToDate(row["UpdateDateTime"]),
                UpdateUserID = PublicFuction.CNullToInt64(row["UpdateUserID"])
            };
            if (row.Table.Columns.Contains("ContactSexName"))
            {
                entity.ContactSexName = row["ContactSexName"].ToString();
            }
            if (row.Table.Columns.Contains("ContactTypeName"))
            {
                entity.ContactTypeName = row["ContactTypeName"].ToString();
            }
            return entity;
        }

        /// <summary>
        /// Returns the name of the first project that has a clue linked to this contact, or an
        /// empty string when there is none. DeleteContact treats any non-empty result as "in use".
        /// </summary>
        private string CheckContact(long id)
        {
            var sql = "SELECT b.ProjectName FROM dbo.ProjectExpand_ExpandClue a JOIN dbo.ProjectExpand_ProjectInfo b ON a.ProjectID=b.ID JOIN ProjectExpand_ExpandClue_Contact c on a.ID=c.ClueID  WHERE c.ContactID = @ID";
            DataTable dt = new DataTable();
            var p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sql, p, dt);
            string result = "";
            if (dt.Rows.Count>0)
            {
                result = dt.Rows[0][0].ToString();
            }
            return result;
        }

        /// <summary>
        /// Turns comma-separated text into a comma-separated list of long values, trimming spaces
        /// and single quotes and dropping anything that does not parse. It returns "NULL" for empty
        /// input or when nothing parses, so the IN clause stays valid SQL and matches no rows.
        /// </summary>
        private static string ToNumberList(string values)
        {
            if (string.IsNullOrEmpty(values))
            {
                return "NULL";
            }
            var numbers = new List<string>();
            foreach (var value in values.Split(','))
            {
                long number;
                // Trimming quotes lets pre-quoted input such as "'3', '4'" yield "3,4".
                if (long.TryParse(value.Trim().Trim('\''), out number))
                {
                    numbers.Add(number.ToString());
                }
            }
            return numbers.Count > 0 ? string.Join(",", numbers) : "NULL";
        }
    }

}
