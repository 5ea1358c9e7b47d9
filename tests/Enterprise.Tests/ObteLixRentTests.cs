/*
 * Runs the rent jobs against an unreachable database. Each job parses a condition string into keys
 * and reads the ones it needs. A missing key throws, and a failed connection comes back as message
 * text or as a table with no rows.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using ObteLix.Rent;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>016_ObteLixRent: its jobs against a database that cannot be reached; conditions are Key∝Value items joined by §.</summary>
    public class ObteLixRentTests
    {
        /// <summary>
        /// Reset before every test, because xUnit builds a new instance for each one.
        /// </summary>
        public ObteLixRentTests()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
        }

        /// <summary>
        /// Each key gets an empty value. For example, Condition("A", "B") gives "A∝§B∝", which is
        /// enough for a job to find every key it reads.
        /// </summary>
        private static string Condition(params string[] keys)
        {
            List<string> items = new List<string>();
            foreach (string key in keys)
            {
                items.Add(key + "∝");
            }
            return string.Join("§", items.ToArray());
        }

        [Fact]
        public void AddAgency_FailedConnection_GivesTheMessageNotANumber()
        {
            // All fifteen keys that AddAgency reads are given. With the connection failed, the
            // answer is non-empty text that does not parse as a number.
            string result = new Agency().AddAgency(Condition("CompanyName", "GroupKind", "RegisteFund", "OperationRange", "ArtificialPerson", "RegisteAddress", "Licence", "LinkMan", "LinkPhone", "LinkFax", "PostCode", "MailAddress", "ManageUserName", "ManageUserPhone", "Remark"));

            long number;
            Assert.False(string.IsNullOrEmpty(result));
            Assert.False(long.TryParse(result, out number));
        }

        [Fact]
        public void AddAgency_MissingKey_Throws()
        {
            // With only CompanyName present, reading the next key from the parsed condition throws
            // KeyNotFoundException. So every key a job reads must be in the string.
            Assert.Throws<KeyNotFoundException>(() => new Agency().AddAgency(Condition("CompanyName")));
        }

        [Fact]
        public void AddIntention_FailedConnection_GivesTheMessage()
        {
            string result = new Intention().AddIntention(Condition("Address", "AreaIDIDS", "AreaNames", "BusinessUserID", "CountF", "CountT", "CountW", "CountY", "Direction", "DistrictIDS", "DistrictNames", "FloorFrom", "FloorTo", "HomePhone", "HouseAddress", "HouseIDNumber", "HouseType", "IDNumber", "IDType", "IntentionRemark", "MobilePhone", "OwnerID", "OwnerName", "PriceFrom", "PriceTo", "Remark", "SquareFrom", "SquareTo"));

            Assert.False(string.IsNullOrEmpty(result));
        }

        [Fact]
        public void LeaseContracts_FailedConnection_GiveNoRows()
        {
            // The failed query still returns a table, since Rows is read without a null error, and
            // that table holds no rows.
            Assert.Equal(0, new LeaseContract().GetLeaseContract(Condition("AgencyName", "BeginEndRentDate", "BeginStartRentDate", "ContractCategory", "ContractEndDate", "ContractNumber", "ContractStartDate", "ContractStatus", "CurHouseID", "EndEndRentDate", "EndStartRentDate", "HouseName", "IsCanceled", "IsRelet", "IsSubmitCheck", "OwnerName", "TenantName")).Rows.Count);
        }

        [Fact]
        public void BusinessProcess_FailedConnection_GivesNoRows()
        {
            Assert.Equal(0, new BusinessProcess().Query(Condition("MainTitle", "OpUserName", "BeginOpDate", "EndOpDate", "IsSubmitCheck", "IsCanceled")).Rows.Count);
        }

        [Fact]
        public void BusinessProcess_EmptyCondition_Throws()
        {
            // An empty condition yields nothing to look keys up in, and the query throws
            // NullReferenceException before it reaches the database.
            Assert.Throws<NullReferenceException>(() => new BusinessProcess().Query(""));
        }
    }
}
