using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Starts the site the way the README does (run.sh) and asks it for a page over HTTP.</summary>
    public class SiteStartTests
    {
        private static string RepositoryRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Enterprise.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        private static string Post(string url, string body, string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            request.Timeout = 60000;
            byte[] data = System.Text.Encoding.UTF8.GetBytes(body);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        [Fact]
        public void TheStartCommandServesTheProgramsPages()
        {
            string root = RepositoryRoot();
            ProcessStartInfo start = new ProcessStartInfo("bash", "run.sh")
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["NO_BUILD"] = "1";
            start.EnvironmentVariables["PORT"] = "18181";
            start.EnvironmentVariables["FASTCGI_PORT"] = "19191";
            Process server = Process.Start(start);
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            try
            {
                string answer = null;
                for (int i = 0; i < 60 && answer == null; i++)
                {
                    try
                    {
                        answer = Post("http://127.0.0.1:18181/ServerDemo/DataReceive.asmx/HelloWorld", "", "application/x-www-form-urlencoded");
                    }
                    catch (WebException)
                    {
                        Thread.Sleep(2000);
                    }
                }
                Assert.Contains("Hello World", answer);
            }
            finally
            {
                Process.Start("kill", "-TERM " + server.Id).WaitForExit();
                server.WaitForExit(20000);
            }
        }
    }
}
