// Stand-in for the BPM engine's client library (namespace BPM.Client): the connection to the BPM server.
// The server is the one the appSetting BPMServerName names (127.0.0.1 here), at the port of CnnData; each
// call is sent as one line of JSON and answered by one line of JSON. No BPM server runs here, so Open
// fails as a client of an unreachable server does, with a BPMException.
using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BPM.Client
{
    public class BPMConnection
    {
        private TcpClient client;
        private StreamReader reader;
        private StreamWriter writer;
        private CnnData data;

        public void Open(CnnData cnnData)
        {
            string server = ConfigurationManager.AppSettings["BPMServerName"];
            int port = cnnData.Port;
            try
            {
                client = new TcpClient();
                client.Connect(server, port);
            }
            catch (Exception ex)
            {
                Close();
                throw new BPMException("BPM服务器" + server + ":" + port + "无法连接:" + ex.Message, ex);
            }
            NetworkStream stream = client.GetStream();
            reader = new StreamReader(stream, Encoding.UTF8);
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            data = cnnData;
            Call("Open", new JObject { ["DataSource"] = cnnData.DataSource, ["Password"] = cnnData.Password });
        }

        public void Close()
        {
            if (client != null)
            {
                client.Close();
            }
            client = null;
            reader = null;
            writer = null;
        }

        /// <summary>The open steps waiting for the connection's account.</summary>
        public BPMTaskListCollection GetMyTaskList()
        {
            return Call("GetMyTaskList", new JObject()).ToObject<BPMTaskListCollection>();
        }

        /// <summary>Sends one action with its arguments for the connection's account; the server's answer.</summary>
        internal JToken Call(string action, JObject args)
        {
            if (writer == null)
            {
                throw new BPMException("BPM连接未打开");
            }
            args["Action"] = action;
            args["Account"] = data.Account;
            writer.WriteLine(args.ToString(Formatting.None));
            string line = reader.ReadLine();
            if (line == null)
            {
                throw new BPMException("BPM服务器已断开");
            }
            JObject answer = JObject.Parse(line);
            if (answer["Error"] != null)
            {
                throw new BPMException((string)answer["Error"]);
            }
            return answer["Result"];
        }
    }
}
