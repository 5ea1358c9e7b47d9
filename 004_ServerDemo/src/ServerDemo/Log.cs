/*
 * Appends one timestamped line to log/1.txt under the site root, using the system default
 * encoding. It needs a current HttpContext to map the path.
 */
using System;
using System.IO;
using System.Text;
using System.Web;

namespace ServerDemo
{
    public class Log
    {

        public void writeLog(string content)
        {

            string path2 = System.Web.HttpContext.Current.Server.MapPath("~/log/1.txt");
            FileStream fs = new FileStream(path2, FileMode.Append);
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);
            sw.WriteLine("'" + DateTime.Now.ToString() + "--" + content);
            sw.Close();
            fs.Close();
        }

    }

}
