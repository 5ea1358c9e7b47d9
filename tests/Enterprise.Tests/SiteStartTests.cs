/*
 * Starts the site once through run.sh and asks its pages over HTTP. SiteFixture picks free
 * loopback ports and launches bash run.sh from the folder holding Enterprise.sln. It then polls
 * the HelloWorld web method until it answers or about two minutes pass. The collection definition
 * shares that one process with every class in the "site" collection, and Dispose sends it SIGTERM.
 * Request is the one HTTP path for the fixture and the tests, and it returns the bodies of error
 * responses too, so a test can assert on an error page as well as on a success.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The site started once the way the README does (run.sh, built already by test.sh).</summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// Static, so it is chosen once per test process; Root is built from it, and run.sh gets
        /// the same value as PORT.
        /// </summary>
        private static readonly int Port = FreePort();
        public static readonly string Root = "http://127.0.0.1:" + Port + "/";

        /// <summary>A loopback port nobody listens on now, so that runs side by side do not meet.</summary>
        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port; it is read after Start, and stopping the
            // listener frees it again for run.sh.
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
        private readonly Process server;

        public SiteFixture()
        {
            ProcessStartInfo start = new ProcessStartInfo("bash", "run.sh")
            {
                WorkingDirectory = RepositoryRoot(),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // run.sh gets NO_BUILD=1 and, in PORT and FASTCGI_PORT, two ports that were free when
            // this fixture picked them.
            start.EnvironmentVariables["NO_BUILD"] = "1";
            start.EnvironmentVariables["PORT"] = Port.ToString();
            start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            server = Process.Start(start);
            // Both redirected streams are read asynchronously and thrown away; reading them keeps
            // the child from stalling once a pipe buffer fills.
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            // Makes up to 60 tries two seconds apart. A refused connection raises WebException
            // with no response, and it is swallowed. If the site never answers, the constructor
            // still returns and the tests fail on their own requests.
            for (int i = 0; i < 60; i++)
            {
                try
                {
                    if (Request("ServerDemo/DataReceive.asmx/HelloWorld", "").Contains("Hello World"))
                    {
                        return;
                    }
                }
                catch (WebException)
                {
                }
                Thread.Sleep(2000);
            }
        }

        public static string RepositoryRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test output folder to the first directory holding Enterprise.sln;
            // if none holds it, dir ends as null and reading FullName throws.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Enterprise.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        /// <summary>GET where body is null, else a form POST; the answer's content type and bytes, error pages included.</summary>
        public static byte[] Request(string path, string body, out string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Root + path);
            request.Timeout = 60000;
            // A null body means GET. Any other body, even the empty string, means a form POST, so
            // Request(path, "") posts an empty form.
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = ex.Response;
            }
            using (response)
            using (MemoryStream copy = new MemoryStream())
            {
                // The raw header goes back with its parameters, such as a charset, still attached.
                contentType = response.ContentType;
                response.GetResponseStream().CopyTo(copy);
                return copy.ToArray();
            }
        }

        public static string Request(string path, string body)
        {
            string contentType;
            return Encoding.UTF8.GetString(Request(path, body, out contentType));
        }

        public void Dispose()
        {
            // Sends SIGTERM to the bash process through kill, then waits up to 20 seconds for it
            // to exit.
            Process.Start("kill", "-TERM " + server.Id).WaitForExit();
            server.WaitForExit(20000);
        }
    }

    /// <summary>
    /// xUnit creates one SiteFixture for this collection before its tests run and disposes it after
    /// the last one.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>The start itself and the pages of 004_ServerDemo, asked through the running site.</summary>
    [Collection("site")]
    public class SiteStartTests
    {
        [Fact]
        public void TheStartCommandServesTheProgramsWebServices()
        {
            Assert.Contains("Hello World", SiteFixture.Request("ServerDemo/DataReceive.asmx/HelloWorld", ""));
        }

        [Fact]
        public void DataReceiveAnswersEachReceiptWithItsDealStateWhenTheDatabaseFails()
        {
            string detail = "<detail><NOTECODE>N-1</NOTECODE><APPLYORGCODE>A</APPLYORGCODE><DEPTCODE>D</DEPTCODE>"
                + "<OURBANKACCOUNTNUMBER>1</OURBANKACCOUNTNUMBER><OPPBANKACCOUNTNUMBER>2</OPPBANKACCOUNTNUMBER>"
                + "<OPPBANKACCOUNTNAME>O'Brien</OPPBANKACCOUNTNAME><PAYDATE>2026-01-01</PAYDATE><OURAMOUNT>10</OURAMOUNT>"
                + "<OFFICEPURPOSE>P</OFFICEPURPOSE><EXTFIELD8>8</EXTFIELD8></detail>";
            // The web method's text comes back XML-escaped inside the response, so it is
            // HTML-decoded before the search.
            string answer = WebUtility.HtmlDecode(SiteFixture.Request("ServerDemo/DataReceive.asmx/ReceiptReceive",
                "xmlData=" + Uri.EscapeDataString("<root>" + detail + "</root>")));
            // The receipt is answered with its NOTECODE followed by DEALSTATE E when the database
            // cannot be reached.
            Assert.Contains("<detail><NOTECODE>N-1</NOTECODE><DEALSTATE>E</DEALSTATE>", answer);
        }

        [Fact]
        public void ImageShowDrawsItsErrorPictureForAFileThatIsMissing()
        {
            string contentType;
            byte[] picture = SiteFixture.Request("ServerDemo/ImageShow.aspx?FileName=missing.jpg&URL=missing.jpg", null, out contentType);
            // Split drops any parameter after ';', and the type must match in its exact casing.
            Assert.Equal("image/Jpeg", contentType.Split(';')[0]);
            // FF D8 is the JPEG start-of-image marker, so the body is a JPEG picture even though
            // the file does not exist.
            Assert.Equal(0xFF, picture[0]);
            Assert.Equal(0xD8, picture[1]);
        }

        [Fact]
        public void MyPubKeyRefusesARequestWithoutType()
        {
            // A null body makes this a GET, and no type parameter is sent.
            Assert.StartsWith("111111请求参数不正确", SiteFixture.Request("ServerDemo/mypubkey.aspx", null));
        }
    }
}
