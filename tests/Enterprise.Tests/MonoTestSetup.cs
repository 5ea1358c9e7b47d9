using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestFramework("Enterprise.Tests.MonoTestFramework", "Enterprise.Tests")]

namespace Enterprise.Tests
{
    /// <summary>
    /// Under Mono, the first use of System.Web in a process switches the configuration system to the web
    /// one, which has no site in a test run; from then on appSettings fail. The test framework sets that up
    /// once, before any test, and keeps the test assembly's own App.config.
    /// </summary>
    public class MonoTestFramework : XunitTestFramework
    {
        public MonoTestFramework(IMessageSink messageSink)
            : base(messageSink)
        {
            MonoTestConfig.KeepAssemblyConfig();
        }
    }

    internal static class MonoTestConfig
    {
        private static readonly object gate = new object();
        private static bool done;

        internal static void KeepAssemblyConfig()
        {
            lock (gate)
            {
                if (!done)
                {
                    Keep();
                    done = true;
                }
            }
        }

        private static void Keep()
        {
            // System.Web's own settings (pages, client IDs) are read for a site folder: give it one.
            if (AppDomain.CurrentDomain.GetData(".appPath") == null)
            {
                string dir = Path.Combine(Path.GetTempPath(), "enterprise-tests-site");
                Directory.CreateDirectory(dir);
                AppDomain.CurrentDomain.SetData(".appPath", dir + Path.DirectorySeparatorChar);
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
            }
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            // The tests run in the test host's own domain (xunit.runner.json), since Mono on arm64 could crash unloading a
            // test domain after the run: give that domain the test assembly's folder and App.config.
            string assembly = typeof(MonoTestConfig).Assembly.Location;
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = Path.GetDirectoryName(assembly) + Path.DirectorySeparatorChar;
            setup.ConfigurationFile = assembly + ".config";
            configSystem.SetValue(null, Activator.CreateInstance(configSystem.FieldType.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            object clientConfig = configSystem == null ? null : configSystem.GetValue(null);
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            HttpContext.Current = null;
            if (clientConfig != null && clientConfig.GetType().Name == "ClientConfigurationSystem")
            {
                configSystem.SetValue(null, clientConfig);
            }
        }
    }
}
