/*
 * Checks that RequestESBInderface answers an empty string when the shared connection string points
 * at a closed port. The progress fields are filled in only so that the call has a full report to
 * work with.
 */
using COSystemLib.Base;
using ObteLix.ESBClient;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>002: progress reports to the enterprise service bus (Interface).</summary>
    public class ObteLixESBClientTests
    {
        [Fact]
        public void ProgressIsNotSentWhileTheBusIsNotSwitchedOn()
        {
            SysConfig.ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=1";
            ESBProgress progress = new ESBProgress { NWCode = "1001", ID = "42", WorkStatus = WorkStatus.待处理, KindID = KindID.投诉, Remark = "r" };
            Assert.Equal("", new Interface().RequestESBInderface(progress));
        }
    }
}
