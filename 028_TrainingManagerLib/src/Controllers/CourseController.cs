/*
 * Regenerates document preview links for courses whose HtmlUrl contains ".pdf".
 * CreateCoursePreView loads two server addresses from system parameters into static fields. For
 * each course, it checks the stored preview link with VertifyPreViewUrl. If the link is missing or
 * does not return 200, it checks the source file, asks the preview server for a new link through
 * CreatePreViewUrl and writes any non-empty result to TR_Course. CreatePreViewUrl reads
 * PreViewServer, so CreateCoursePreView must have set it first.
 */
using System;
using System.Linq;
using System.Net;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Newtonsoft.Json;

namespace TrainingManagerLib.Controllers
{
    //预览路径生成
    public class CourseController
    {
        /// <summary>
        /// Shared by all methods. Every message, including successful updates, goes through
        /// LogException with a new Exception whose fixed text is the second argument.
        /// </summary>
        private static ILogger dbLog = new DBLogger();//创建记录日志
        /// <summary>
        /// Both fields start empty and are filled only by CreateCoursePreView. Because they are
        /// static, every call and thread sees the same values.
        /// </summary>
        private static string PreViewServer = string.Empty;//服务器地址
        private static string LocationServer = string.Empty;//文件服务器地址
        //生成课程文档预览
        public static void CreateCoursePreView()
        {
            PreViewServer = new SystemParamValue().getParamValue("9010050005", "3");
            LocationServer= new SystemParamValue().getParamValue("9010050005", "1");
            DataTable Table;
            String Sql;
            Int32 IsWork;
            Sql = "select ID, HtmlUrl, PreViewUrl from TR_Course(nolock) Where HtmlUrl like '%.pdf%'";
            Table = new DataTable();
            DataSource.Query(Sql, null, Table);
            foreach (DataRow Row in Table.Rows)
            {
                // IsWork holds VertifyPreViewUrl's codes: 1 for a 200 reply, otherwise 0, -1 or
                // -2. An empty stored link counts as 0 without sending any request.
                IsWork = 1;
                String PreUrl = Row["PreViewUrl"].ToString();
                //先对预览地址进行尝试访问
                if (String.IsNullOrEmpty(PreUrl))
                {
                    IsWork =0;
                }
                else
                {
                    IsWork = VertifyPreViewUrl(PreUrl);
                }
                if (IsWork != 1)
                {
                    //如果预览地址无效或访问失败,生成一个新的路径
                    String HtmlUrl = Row["HtmlUrl"].ToString();
                    if (!HtmlUrl.Contains(":"))
                    {
                        HtmlUrl = LocationServer + HtmlUrl;
                    }
                    IsWork = VertifyPreViewUrl(HtmlUrl);
                    if (IsWork == 1)
                    {
                        PreUrl = CreatePreViewUrl(HtmlUrl);
                        // CreatePreViewUrl returns String.Empty on every failure, so only a
                        // returned link reaches the update.
                        if (PreUrl != null && PreUrl.Length > 0)
                        {
                            //更新数据库中对应预览地址
                            Sql = "update TR_Course set PreViewUrl=@PreViewUrl where ID=@ID";
                            ParameterList Pl = new ParameterList();
                            Pl.addParameter("@PreViewUrl", SqlDbType.VarChar, 8000, PreUrl);
                            Pl.addParameter("@ID", SqlDbType.BigInt, 0, Row["ID"]);
                            DataTable Tab = new DataTable();
                            DataSource.Query(Sql, Pl, Tab);
                            dbLog.LogException("更新预览地址：" + PreUrl, new Exception("生成预览路径"));
                        }
                    }
                    else
                    {
                        dbLog.LogException("文件地址：" + HtmlUrl+",不存在！", new Exception("生成预览路径"));

                    }
                }
            }
        }

        //验证预览地址是否有效
        public static int VertifyPreViewUrl(String PreViewUrl)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(PreViewUrl);
                // A HEAD request with a 5000 ms timeout checks the address without downloading the
                // body. A reply other than 200 that raises no exception returns 0.
                webRequest.Method = "HEAD";
                webRequest.Timeout = 5000;
                using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return 1;
                    }
                    return 0;
                }
            }
            catch (WebException ex)
            {
                // -1 means the server answered with an error status, which is logged. -2 means no
                // response at all, such as a timeout or a failed connection. Only WebException is
                // caught here.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                //读取详细错误代码
                if (response != null)
                {
                    dbLog.LogException("访问：" + PreViewUrl + ";错误信息：" + response.StatusCode, new Exception("生成预览路径"));
                    return -1;
                }
                dbLog.LogException("访问：" + PreViewUrl + ";错误信息：" + ex.Message, new Exception("生成预览路径"));

                return -2;
            }
        }

        //生成预览地址
        public static String CreatePreViewUrl(String HtmlUrl)
        {
            String Result = String.Empty;
            try
            {
                // HtmlUrl is appended unchanged as the downloadUrl value. The first element of the
                // reply's Data array is taken as the preview link.
                String PreView = PreViewServer + "/onlinefile?convertType=14&downloadUrl=" + HtmlUrl;
                String Json = COSystemLib.Base.DoHttpGet.HttpGet(PreView, "");
                if (!String.IsNullOrEmpty(Json))
                {
                    ResponseModel 返回实体 = JsonConvert.DeserializeObject<ResponseModel>(Json);
                    //解析返回值
                    if (返回实体.Data != null && 返回实体.Data.Length > 0)
                    {
                        Result = 返回实体.Data[0];
                        dbLog.LogException("访问：" + PreView + ";返回：" + Result, new Exception("生成预览路径"));

                    }
                    else
                    {
                        dbLog.LogException("访问：" + PreView + ";返回内容为空！", new Exception("生成预览路径"));
                    }
                }
                else
                {
                    dbLog.LogException("访问：" + PreView + ";返回为空响应", new Exception("生成预览路径"));

                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("访问：" + HtmlUrl + ";返回失败:"+ex.Message, new Exception("生成预览路径"));
            }
            return Result;
        }

        //响应数据实体
        public class ResponseModel
        {
            /// <summary>
            /// 响应码
            /// </summary>
            public int Result { get; set; }

            /// <summary>
            /// 响应数据
            /// </summary>
            public string[] Data { get; set; }

            /// <summary>
            /// 响应消息
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// 数据对象类型
            /// </summary>
            public int Type { get; set; }
        }
    }
}
