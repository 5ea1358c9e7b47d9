/*
 * Tests OracleHelper against an address with no Oracle listener. Each test sets the static
 * connection string, and every query, command, procedure and array-binding call throws while the
 * connection check answers false. The parameter holders are checked for what they give before and
 * after values are added.
 */
using System;
using System.Data;
using Obtelix.DataAccess.Oracle;
using Oracle.DataAccess.Client;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>015: OracleHelper against the Oracle database whose connection string the program's start sets.</summary>
    public class ObtelixDataAccessOracleTests
    {
        /// <summary>
        /// Port 1 on the local machine, where no listener answers.
        /// </summary>
        private const string Unreachable = "user id=test;password=test;data source=127.0.0.1:1/none;";

        [Fact]
        public void QueryReachesTheDatabaseAndFailsWithoutOne()
        {
            // ConnectionString is static, so each test sets it itself rather than relying on the
            // order the tests run in.
            OracleHelper.ConnectionString = Unreachable;
            Assert.ThrowsAny<Exception>(() => OracleHelper.ExecuteTextDataSet("select 1 from dual"));
            // The connection check reports false instead of throwing like the calls above.
            Assert.False(OracleHelper.IsDatabaseConnected());
        }

        [Fact]
        public void CommandAndProcedureReachTheDatabaseAndFailWithoutOne()
        {
            OracleHelper.ConnectionString = Unreachable;
            Assert.ThrowsAny<Exception>(() => OracleHelper.ExecuteTextNonQuery("update t set a = 1"));
            Assert.ThrowsAny<Exception>(() => OracleHelper.ExecuteProcNonQuery("P_TEST",
                new OracleParameter("TaskID", OracleDbType.Long, 1L, ParameterDirection.Input)));
        }

        [Fact]
        public void ArrayBindingCountsTheValuesGivenAndReachesTheDatabase()
        {
            ArrayBindingParameter ids = new ArrayBindingParameter { ParameterName = "ID", ParameterType = OracleDbType.Int16 };
            Assert.Null(ids.ParameterValueArray);
            // Before any value is added, the array is null and the count is 0.
            Assert.Equal(0, ids.ParameterCount);
            ids.AddParameterValue(1);
            ids.AddParameterValue(2);
            // Values keep the order they were added in, and the count follows: 2 after two adds.
            Assert.Equal(new object[] { 1, 2 }, ids.ParameterValueArray);
            Assert.Equal(2, ids.ParameterCount);
            ids.ClearValue();
            // After ClearValue the array is empty, not null as it was before the first add.
            Assert.Empty(ids.ParameterValueArray);

            OracleHelper.ConnectionString = Unreachable;
            // One value is bound, so the insert has a row to send when it reaches the database.
            ids.AddParameterValue(3);
            Assert.ThrowsAny<Exception>(() => OracleHelper.ExecuteTextArrayBinding("insert into t (id) values (:ID)", ids));
        }

        [Fact]
        public void StatementWithoutParametersHasNoParameterArray()
        {
            SqlTextWrapper wrapper = new SqlTextWrapper { SqlText = "delete from t" };
            // The parameter array stays null until the first AddParameter call.
            Assert.Null(wrapper.ParameterArray);
            wrapper.AddParameter(new OracleParameter("ID", OracleDbType.Varchar2));
            Assert.Single(wrapper.ParameterArray);
        }
    }
}
