/*
 * Checks the base library calls the other parts depend on, each against fixed inputs. They cover
 * converting raw DataRow cells to string, int, long, decimal and DateTime; the encrypted
 * connection string stored in the site's Web.config; the mobile token round trip through Util; and
 * how a job and the precinct route behave when the database cannot be reached. Two tests set the
 * static SysConfig.ConnectionString to port 1 of the local machine with a one-second connect
 * timeout, so every connection fails quickly.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using COSystemLib;
using COSystemLib.Base;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The base library as the parts call it: row cells through PublicFuction, the stored
    /// connection string through Decrypt, the mobile token through Util, a failed database through DataSource.</summary>
    public class COSystemLibTests
    {
        [Fact]
        public void RowCellsConvertAsTheCallersReadThem()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("A", typeof(object));
            // A DBNull cell is what an empty database column gives; it becomes "", 0 and so on
            // instead of throwing.
            dt.Rows.Add(DBNull.Value);
            // The padded text " 42 " still converts to 42, so surrounding spaces are tolerated.
            dt.Rows.Add(" 42 ");
            dt.Rows.Add("120.50");
            dt.Rows.Add("abc");
            dt.Rows.Add("2026-01-02 03:04:05");
            Assert.Equal(string.Empty, PublicFuction.CNullToStr(dt.Rows[0]["A"]));
            Assert.Equal(string.Empty, PublicFuction.CNullToStr(null));
            Assert.Equal(0, PublicFuction.CNullToInt(dt.Rows[0]["A"]));
            Assert.Equal(42, PublicFuction.CNullToInt(dt.Rows[1]["A"]));
            // The decimal text "120.50" gives 120 as an int and 120.50m as a decimal, so integer
            // callers lose the fraction.
            Assert.Equal(120, PublicFuction.CNullToInt(dt.Rows[2]["A"]));
            Assert.Equal(120.50m, PublicFuction.CNullToDec(dt.Rows[2]["A"]));
            // Text that is not a number or a date ("abc") gives the type's empty value, 0 or
            // DateTime.MinValue, rather than an exception.
            Assert.Equal(0L, PublicFuction.CNullToInt64(dt.Rows[3]["A"]));
            Assert.Equal(DateTime.MinValue, PublicFuction.CNullToDate(dt.Rows[3]["A"]));
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), PublicFuction.CNullToDate(dt.Rows[4]["A"]));
        }

        [Fact]
        public void TheStoredConnectionStringIsWhatEncryptMakesAndPointsAtThisMachine()
        {
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(SiteFixture.RepositoryRoot(), "004_ServerDemo", "src", "Web.config"));
            // The stored value is the encrypted form, and Decrypt has to turn it back into a
            // usable connection string.
            string stored = config.SelectSingleNode("//appSettings/add[@key='ConnectionString']/@value").Value;
            string plain = PublicFuction.Decrypt(stored);
            Assert.Contains("Data Source=127.0.0.1", plain);
            Assert.Equal(plain, PublicFuction.Decrypt(PublicFuction.Encrypt(plain)));
            // Encrypt must change the text, and the line above shows Decrypt restores it exactly.
            Assert.NotEqual(plain, PublicFuction.Encrypt(plain));
        }

        [Fact]
        public void TheMobileTokenDecodesToWhatWasEncodedAndAForgedOneToNothing()
        {
            string token = Util.Encode("x,1024,7");
            Assert.Equal("x,1024,7", Util.Decode(token));
            // A string that Encode did not produce decodes to an empty string instead of throwing.
            Assert.Equal(string.Empty, Util.Decode("not-a-token"));
        }

        [Fact]
        public void AFailedConnectionGivesTheCallerCodeMinus999WithTheMessage()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            // Save reaches the database, and the -999 code with a non-empty Summary is how a
            // failed connection comes back to the caller.
            ReturnCode rc = new ServiceLib.RepairManagement.RepairAssignJob().Save("1|2");
            Assert.Equal(-999, rc.Code);
            Assert.False(string.IsNullOrEmpty(rc.Summary));
        }

        [Fact]
        public void AProjectWithoutAFoundRouteLeavesTheProgramOnItsOwnDatabase()
        {
            string main = "Data Source=127.0.0.1,1;Connect Timeout=1";
            SysConfig.ConnectionString = main;
            Assert.False(DBAccessPageUrl.CONN_ROUTE.SetPrecinctConnString("P1"));
            // When no route is found, SetPrecinctConnString returns false and leaves the shared
            // connection string exactly as it was.
            Assert.Equal(main, SysConfig.ConnectionString);
        }
    }
}
