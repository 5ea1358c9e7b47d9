using System;
using System.Net;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The pages, services and handlers of 004_ServerDemo, asked through the running site.</summary>
    [Collection("site")]
    public class ServerDemoTests
    {
        [Fact]
        public void ShowFillsTheLoginRequestAndTheCallbackAddress()
        {
            string page = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/Show.aspx", null));
            Assert.Contains("\"NWCode\":\"1\"", page);
            Assert.Contains("/serverdemo/getuicallback.aspx", page);
        }

        [Fact]
        public void BPMServiceHandsAReworkToTheProcesssHandlerWhichReachesItsDatabase()
        {
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/Rework",
                "json=" + Uri.EscapeDataString("{\"ProcessName\":\"V10减免流程\",\"Incident\":\"7\"}")));
            Assert.Contains("TaskID查询失败", answer);
        }

        [Fact]
        public void BPMServiceAnswersThatNoHandlerTakesAnUnknownProcess()
        {
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/ApproveClose",
                "json=" + Uri.EscapeDataString("{\"ProcessName\":\"无此流程\",\"Incident\":\"7\"}")));
            Assert.Contains("未找到流程“无此流程”的处理类", answer);
        }

        [Fact]
        public void BPMServiceRefusesAJsonItCannotRead()
        {
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/BPMService.asmx/CreateResult", "json=not-json"));
            Assert.Contains("请求报文格式不正确", answer);
        }
    }
}
