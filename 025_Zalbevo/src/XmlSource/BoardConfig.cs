/*
 * Loads board settings from ProjectExpand/config/BoardConfig.config under the site root and offers
 * lookups over them. GetBoardList parses every item element under the root node into a
 * BoardConfigInfo and caches the finished list under the key boardconfiglist. Later calls return
 * the cached list. Each lookup has one overload that searches a list the caller passes in and one
 * that searches GetBoardList. All of them compare trimmed, lower-cased text and return the first
 * match.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Zalbevo.Model;
using Zalbevo.Common;
//项目拓展模块
namespace Zalbevo.XmlSource {
    /// <summary>
    /// 版块配置文件源
    /// </summary>
    public class BoardConfig {
        /// <summary>
        /// 取得版块配置列表
        /// </summary>
        public static List<BoardConfigInfo> GetBoardList {
            get {
                List<BoardConfigInfo> list = new List<BoardConfigInfo>();
                //查询是否有缓存
                if (DoCache.GetCache("boardconfiglist") != null) return (List<BoardConfigInfo>)DoCache.GetCache("boardconfiglist");

                // Any exception, such as an item that lacks one of the attributes read below, ends
                // parsing without a message; the items read so far are returned and, because
                // SetCache is skipped, the file is read again on the next call.
                try {
                    string filepath = Utils.GetMapPath(DoRequest.GetRootPath + "/ProjectExpand/config/BoardConfig.config");
                    // When Utils.FileIsBegin rejects the path, an empty list is returned and
                    // nothing is cached, so this check repeats on every call.
                    if (Utils.FileIsBegin(filepath)) {
                        //读取版块配置文件
                        XmlDataDocument dom = new XmlDataDocument();
                        // With no resolver, any external DTDs and entities the file refers to are
                        // not fetched while it loads.
                        dom.XmlResolver = null;
                        dom.Load(filepath);
                        XmlNode root = dom.SelectSingleNode("root");
                        XmlNodeList nodelist = root.SelectNodes("item");
                        if (nodelist == null) return list;//没有选取节点则返回
                        for (int i = 0; i < nodelist.Count; i++) {
                            BoardConfigInfo cinfo = new BoardConfigInfo();
                            cinfo.Name = nodelist[i].Attributes["name"].Value;
                            cinfo.Key = nodelist[i].Attributes["key"].Value;
                            cinfo.Value = nodelist[i].Attributes["value"].Value;
                            cinfo.Boardid = nodelist[i].Attributes["boardid"].Value;

                            cinfo.Pagesize = Utils.StrToInt(nodelist[i].Attributes["pagesize"].Value);
                            cinfo.Datediff = Utils.StrToInt(nodelist[i].Attributes["datediff"].Value);
                            cinfo.Orderby = nodelist[i].Attributes["orderby"].Value;
                            // Only "asc", in any letter case, gives Asc; any other value becomes
                            // Desc.
                            string ordertype = nodelist[i].Attributes["orderway"].Value;
                            if (ordertype != null && ordertype.ToLower().Equals("asc")) cinfo.Orderway = OrderType.Asc;
                            else cinfo.Orderway = OrderType.Desc;
                            cinfo.Recommendway = nodelist[i].Attributes["recommendway"].Value;
                            cinfo.Description = nodelist[i].Attributes["description"].Value;
                            //加到列表中
                            list.Add(cinfo);
                        }
                        // The list is cached only after the whole file has been parsed, and no
                        // lifetime is passed here.
                        DoCache.SetCache("boardconfiglist", list);
                    }
                } catch (Exception) {
                }
                return list;
            }
        }
        /// <summary>
        /// 根据KEY查询版块对象，不区分大小写
        /// </summary>
        /// <param name="list">版块列表</param>
        /// <param name="key">版块Key</param>
        /// <returns>索引对象</returns>
        public static BoardConfigInfo GetBoardByKey(List<BoardConfigInfo> list, string key) {
            // A miss returns a new empty BoardConfigInfo rather than null, so callers must check
            // its fields, not the reference; a null key returns the same object without scanning.
            BoardConfigInfo cinfo = new BoardConfigInfo();
            if (key == null) return cinfo;
            for (int i = 0; i < list.Count; i++) {
                // Entries with a null Key are skipped, and the first match wins when keys repeat;
                // " Key" and "key" count as equal.
                if (list[i].Key != null && list[i].Key.Trim().ToLower() == key.Trim().ToLower()) {
                    cinfo = list[i];
                    break;
                }
            }
            return cinfo;
        }
        /// <summary>
        /// 根据KEY查询版块对象，不区分大小写
        /// 此方法会使用到缓存
        /// </summary>
        /// <param name="key">版块Key</param>
        /// <returns>索引对象</returns>
        public static BoardConfigInfo GetBoardByKey(string key) {
            // Searches the cached list; the first call, or the first after the cache is cleared,
            // reads the file.
            return GetBoardByKey(GetBoardList, key);
        }
        /// <summary>
        /// 根据视图唯一名称查询版块对象，不区分大小写
        /// </summary>
        /// <param name="list">版块列表</param>
        /// <param name="value">视图唯一名称</param>
        /// <returns>索引对象</returns>
        public static BoardConfigInfo GetBoardByValue(List<BoardConfigInfo> list, string value) {
            BoardConfigInfo cinfo = new BoardConfigInfo();
            if (value == null) return cinfo;
            for (int i = 0; i < list.Count; i++) {
                // Applies the same trimmed, case-insensitive, first-match rule as the key lookup,
                // here to Value.
                if (list[i].Value != null && list[i].Value.Trim().ToLower() == value.Trim().ToLower()) {
                    cinfo = list[i];
                    break;
                }
            }
            return cinfo;
        }
        /// <summary>
        /// 根据视图唯一名称查询版块对象，不区分大小写
        /// 此方法会使用到缓存
        /// </summary>
        /// <param name="value">视图唯一名称</param>
        /// <returns>索引对象</returns>
        public static BoardConfigInfo GetBoardByValue(string value) {
            return GetBoardByValue(GetBoardList, value);
        }
        /// <summary>
        /// 根据版块ID查询版块对象，不区分大小写
        /// </summary>
        /// <param name="list">版块列表</param>
        /// <param name="id">版块ID</param>
        /// <returns>索引对象</returns>
        public static BoardConfigInfo GetBoardById(List<BoardConfigInfo> list, string id) {
            BoardConfigInfo cinfo = new BoardConfigInfo();
            if (id == null) return cinfo;
            for (int i = 0; i < list.Count; i++) {
                // Board ids are compared as text, so " 05" matches "05" but not "5".
                if (list[i].Boardid != null && list[i].Boardid.Trim().ToLower() == id.Trim().ToLower()) {
                    cinfo = list[i];
                    break;
                }
            }
            return cinfo;
        }
        /// <summary>
        /// 根据版块ID查询版块对象，不区分大小写
        /// 此方法会使用到缓存
        /// </summary>
        /// <param name="id">版块ID</param>
        /// <returns>索引对象</returns>
        public static BoardConfigInfo GetBoardById(string id) {
            return GetBoardById(GetBoardList, id);
        }
    }
}
