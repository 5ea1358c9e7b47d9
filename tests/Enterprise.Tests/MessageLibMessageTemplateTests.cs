/*
 * Runs TemplateOperate.Query with a TemplateType parameter against an unreachable database and
 * checks that it returns an empty table instead of throwing.
 */
using System.Data;
using COSystemLib.Base;
using MessageLib.MessageTemplate;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>012: message templates (TemplateOperate).</summary>
    public class MessageLibMessageTemplateTests
    {
        [Fact]
        public void TemplateQueryReachesTheDatabaseAndGivesNoRowsWithoutOne()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TemplateType", SqlDbType.Int, 0, 1);
            DataTable dt = new TemplateOperate().Query(pl);
            Assert.Equal(0, dt.Rows.Count);
        }
    }
}
