/*
 * Turns the results of numbered mall requests into typed result objects inside a ResponseData
 * envelope, with one public method per request code. Most methods follow the same path: they
 * preset the success code "0000", create a fresh MallAPIDao, run the matching Dao call, and map
 * each DataRow column by column through PublicFuction converters. Image IDs go through GetImageUrl
 * from the O2OBase base class. Any exception replaces the code with "4000" and appends the
 * exception message. Paged queries report the DAO's out total as RecordCount, while the others
 * report the number of rows. A few methods only write (8054, 8066, order handling), 8060 also
 * settles cash-on-delivery orders, 8081 cancels through OrderService, and 8079 merges status
 * counts.
 */
using ObteLix.O2O.Common;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Service;
using SydeBex.BLL.O2O.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Base;
using System.Data;
using ObteLix.O2O.Mall.Common.Enum;
using System.Xml;
using System.Web;


namespace SydeBex.BLL.O2O.Mall
{
    /// <summary>
    /// Declares no fields of its own, so each call builds its own DAO and response, and no call
    /// depends on an earlier one. GetImageUrl, used by most mappings to turn a stored picture ID
    /// into a URL, is inherited from O2OBase.
    /// </summary>
    public class MallBll : O2OBase
    {
        /// <summary>
        /// Paged shop list. The DAO returns one page of rows and, through the out parameter, the
        /// total number of matches. The mapping produces one ResultCode8040 per row, in the order
        /// the DAO returned them.
        /// </summary>
        public ResponseData Bll8040(QueryCode8040 queryEntity)
        {
            // The success code and message are set before any work is done, so the catch block is
            // the only place that turns a call into a failure. An empty result still reports
            // "0000" with an empty Record list.
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                // Receives the DAO's total match count. This is the figure reported as
                // RecordCount, so it can exceed the number of rows in this page.
                int totalCount = 0;
                DataTable table = dao.Dao8040(queryEntity, out totalCount);
                // A null table and a table with no rows are handled the same way. Nothing is
                // added, and RecordCount keeps whatever value ResponseData starts with, because
                // the assignment below is inside this branch.
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8040 entity = new ResultCode8040();
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        // The LogoID column is converted to a 64-bit ID first, and GetImageUrl is
                        // called with one argument, so its default behaviour applies.
                        entity.LogoUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["LogoID"]));
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        entity.RecommendIndex = PublicFuction.CNullToStr(table.Rows[i]["RecommendIndex"]);
                        // The Distance column is multiplied by 1000 and rounded to zero decimals.
                        // decimal.Round with a digit count rounds midpoints to even. For example,
                        // 1.2345 becomes 1234.5 and then 1234, and 0.0035 becomes 3.5 and then 4.
                        entity.Distance = decimal.Round(PublicFuction.CNullToDec(table.Rows[i]["Distance"]) * 1000, 0);
                        entity.StreetAddress = PublicFuction.CNullToStr(table.Rows[i]["StreetAddress"]);
                        entity.CommentCount = PublicFuction.CNullToInt(table.Rows[i]["CommentCount"]);
                        entity.BusinessDate = PublicFuction.CNullToStr(table.Rows[i]["BusinessDate"]);
                        entity.BusinessTime = PublicFuction.CNullToStr(table.Rows[i]["BusinessTime"]);
                        entity.RunInfo = PublicFuction.CNullToStr(table.Rows[i]["RunInfo"]);
                        resData.Record.Add(entity);
                    }
                    // Uses the DAO's total rather than table.Rows.Count. For example, with 57
                    // matches and a page of 10 rows, Record holds 10 entities and RecordCount is
                    // 57.
                    resData.RecordCount = totalCount;
                }
            }
            catch (Exception ex)
            {
                // If the exception is thrown partway through the row loop, the entities already
                // added stay in Record. A failed response can therefore carry a partial list
                // alongside code "4000".
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Single-query shop list without paging. Each row becomes a ResultCode8041 that carries
        /// contact, coordinate, description and cash-on-delivery fields on top of the list fields
        /// used by 8040.
        /// </summary>
        public ResponseData Bll8041(QueryCode8041 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8041(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8041 entity = new ResultCode8041();
                        // This query names the shop key column "ID", not "ShopID" as in 8040. A
                        // change to one query's column names does not carry over to the other.
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ID"]);
                        // Unlike 8040, GetImageUrl is called with a second argument of false here.
                        entity.LogoUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["LogoID"]), false);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        entity.RecommendIndex = PublicFuction.CNullToStr(table.Rows[i]["RecommendIndex"]);
                        // Same scaling as in 8040: the value is multiplied by 1000 and rounded
                        // half to even to a whole number. For example, 2.0004 becomes 2000.4 and
                        // then 2000.
                        entity.Distance = decimal.Round(PublicFuction.CNullToDec(table.Rows[i]["Distance"]) * 1000, 0);
                        entity.StreetAddress = PublicFuction.CNullToStr(table.Rows[i]["StreetAddress"]);
                        entity.LngLat = PublicFuction.CNullToStr(table.Rows[i]["LngLat"]);
                        entity.ContactPhone = PublicFuction.CNullToStr(table.Rows[i]["ContactPhone"]);
                        entity.RunInfo = PublicFuction.CNullToStr(table.Rows[i]["RunInfo"]);
                        entity.MainDescription = PublicFuction.CNullToStr(table.Rows[i]["MainDescription"]);
                        entity.CommentCount = PublicFuction.CNullToInt(table.Rows[i]["CommentCount"]);
                        entity.CanCOD = PublicFuction.CNullToInt(table.Rows[i]["CanCOD"]);
                        
                        resData.Record.Add(entity);
                    }
                    // No paging here, so the count is simply the number of rows mapped.
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Paged list of comments. NickName, Content, Score and CreateTime are copied per row, and
        /// RecordCount takes the DAO's out total, not the page size.
        /// </summary>
        public ResponseData Bll8042(QueryCode8042 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                int totalCount = 0;
                DataTable table = dao.Dao8042(queryEntity, out totalCount);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8042 entity = new ResultCode8042();
                        entity.NickName = PublicFuction.CNullToStr(table.Rows[i]["NickName"]);
                        entity.Content = PublicFuction.CNullToStr(table.Rows[i]["Content"]);
                        entity.Score = PublicFuction.CNullToInt(table.Rows[i]["Score"]);
                        // CreateTime is passed on as text, in whatever string form the converter
                        // produces from the column value. It is not parsed into a date.
                        entity.CreateTime = PublicFuction.CNullToStr(table.Rows[i]["CreateTime"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = totalCount;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        public ResponseData Bll8043(QueryCode8043 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8043(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8043 entity = new ResultCode8043();
                        
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Maps rows to ResultCode8044 entries that each hold a category ID, a name and a picture
        /// URL built from PicID.
        /// </summary>
        public ResponseData Bll8044(QueryCode8044 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8044(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8044 entity = new ResultCode8044();
                        // The column name is read exactly as spelled here,
                        // "ShopCustomCagtegoryID", while the entity property is
                        // ShopCustomCategoryID. The spelling must match the query's column alias,
                        // or the lookup throws and the call fails with "4000".
                        entity.ShopCustomCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ShopCustomCagtegoryID"]);
                        entity.Name = PublicFuction.CNullToStr(table.Rows[i]["Name"]);
                        entity.PicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Takes the same QueryCode8044 input as Bll8044 and Bll8059, but calls Dao8058. Each row
        /// becomes a ResultCode8058 with ID, ParentID, Level and OrderID, so callers can rebuild a
        /// category hierarchy from the flat list.
        /// </summary>
        public ResponseData Bll8058(QueryCode8044 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8058(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8058 entity = new ResultCode8058();
                        entity.ID = PublicFuction.CNullToInt(table.Rows[i]["ID"]);
                        entity.ParentID = PublicFuction.CNullToInt(table.Rows[i]["ParentID"]);
                        entity.TypeName = PublicFuction.CNullToStr(table.Rows[i]["TypeName"]);
                        // The picture URL is built from the PicID column here. Bll8059 fills the
                        // same property directly from a PicUrl column instead.
                        entity.PicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        entity.OrderID = PublicFuction.CNullToInt(table.Rows[i]["OrderID"]);
                        entity.Level = PublicFuction.CNullToInt(table.Rows[i]["Level"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Paged product list for a shop. Each row becomes a ResultCode8045, and RecordCount is the
        /// DAO's out total.
        /// </summary>
        public ResponseData Bll8045(QueryCode8045 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                int totalCount = 0;
                DataTable table = dao.Dao8045(queryEntity, out totalCount);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8045 entity = new ResultCode8045();
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        entity.ProductID = PublicFuction.CNullToInt64(table.Rows[i]["ProductID"]);
                        entity.ProductName = PublicFuction.CNullToStr(table.Rows[i]["ProductName"]);
                        // Price is converted to a string here, while OriginalPrice on the next
                        // line is converted to a decimal. The two fields of ResultCode8045
                        // therefore have different types.
                        entity.Price = PublicFuction.CNullToStr(table.Rows[i]["Price"]);
                        entity.OriginalPrice = PublicFuction.CNullToDec(table.Rows[i]["OriginalPrice"]);
                        entity.ShopCustomCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ShopCustomCagtegoryID"]);
                        entity.ShopCustoCatetoryName = PublicFuction.CNullToStr(table.Rows[i]["ShopCustoCatetoryName"]);
                        entity.ProductCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ProductCategoryID"]);
                        entity.ProductCategoryName = PublicFuction.CNullToStr(table.Rows[i]["ProductCategoryName"]);
                        entity.MainPicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        entity.DealCount = PublicFuction.CNullToInt(table.Rows[i]["DealCount"]);
                        entity.ProductCount = PublicFuction.CNullToInt(table.Rows[i]["ProductCount"]);
                        entity.RecommendIndex = PublicFuction.CNullToInt(table.Rows[i]["RecommendIndex"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = totalCount;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Paged product list that also carries shop identity and distance for each product.
        /// RecordCount is the DAO's out total.
        /// </summary>
        public ResponseData Bll8046(QueryCode8046 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                int totalCount = 0;
                DataTable table = dao.Dao8046(queryEntity, out totalCount);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8046 entity = new ResultCode8046();
                        entity.ProductID = PublicFuction.CNullToInt64(table.Rows[i]["ProductID"]);
                        entity.ProductName = PublicFuction.CNullToStr(table.Rows[i]["ProductName"]);
                        entity.Price = PublicFuction.CNullToDec(table.Rows[i]["Price"]);
                        entity.OriginalPrice = PublicFuction.CNullToDec(table.Rows[i]["OriginalPrice"]);
                        entity.ShopCustomCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ShopCustomCagtegoryID"]);
                        entity.ShopCustoCatetoryName = PublicFuction.CNullToStr(table.Rows[i]["ShopCustoCatetoryName"]);
                        entity.ProductCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ProductCategoryID"]);
                        entity.ProductCategoryName = PublicFuction.CNullToStr(table.Rows[i]["ProductCategoryName"]);
                        entity.MainPicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        entity.DealCount = PublicFuction.CNullToInt(table.Rows[i]["DealCount"]);
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        // Distance is converted straight to an integer, without the
                        // multiply-by-1000 rounding used in Bll8040 and Bll8041. Whatever scale
                        // the query returns is passed on unchanged.
                        entity.Distance = PublicFuction.CNullToInt(table.Rows[i]["Distance"]);
                        entity.ProductCount = PublicFuction.CNullToInt(table.Rows[i]["ProductCount"]);
                        entity.RecommendIndex = PublicFuction.CNullToInt(table.Rows[i]["RecommendIndex"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = totalCount;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Product detail query. Each row becomes a ResultCode8047 carrying shop, price, category,
        /// comment and sales fields. RecordCount is the number of rows.
        /// </summary>
        public ResponseData Bll8047(QueryCode8047 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8047(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8047 entity = new ResultCode8047();
                        entity.ProductID = PublicFuction.CNullToInt64(table.Rows[i]["ProductID"]);
                        entity.ProductName = PublicFuction.CNullToStr(table.Rows[i]["ProductName"]);
                        // The chained assignment gives PicsUrl and ThumbsUrl the same string: one
                        // URL built from PicID with the false argument. To give them different
                        // values, split this line.
                        entity.PicsUrl = entity.ThumbsUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]), false);
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        entity.Price = PublicFuction.CNullToDec(table.Rows[i]["Price"]);
                        entity.OriginalPrice = PublicFuction.CNullToDec(table.Rows[i]["OriginalPrice"]);
                        entity.ShopCustomCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ShopCustomCagtegoryID"]);
                        entity.ShopCustoCatetoryName = PublicFuction.CNullToStr(table.Rows[i]["ShopCustoCatetoryName"]);
                        entity.ProductCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ProductCategoryID"]);
                        entity.ProductCategoryName = PublicFuction.CNullToStr(table.Rows[i]["ProductCategoryName"]);
                        // Abstract is read as a decimal in this method, whereas Bll8052 and
                        // Bll8064 read their Abstract columns as strings.
                        entity.Abstract = PublicFuction.CNullToDec(table.Rows[i]["Abstract"]);
                        entity.CommentCount = PublicFuction.CNullToInt(table.Rows[i]["CommentCount"]);
                        entity.DealCount = PublicFuction.CNullToInt(table.Rows[i]["DealCount"]);
                        entity.ProductCount = PublicFuction.CNullToInt(table.Rows[i]["ProductCount"]);
                        entity.RecommendIndex = PublicFuction.CNullToInt(table.Rows[i]["RecommendIndex"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }


        /// <summary>
        /// Produces the same ResultCode8058 shape as Bll8058, from the same QueryCode8044 input,
        /// but calls Dao8059 and reads different columns. Names come from "Name" and URLs from
        /// "PicUrl".
        /// </summary>
        public ResponseData Bll8059(QueryCode8044 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8059(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8058 entity = new ResultCode8058();
                        entity.ID = PublicFuction.CNullToInt(table.Rows[i]["ID"]);
                        entity.ParentID = PublicFuction.CNullToInt(table.Rows[i]["ParentID"]);
                        // The TypeName property is filled from a column called "Name", not
                        // "TypeName" as in Bll8058.
                        entity.TypeName = PublicFuction.CNullToStr(table.Rows[i]["Name"]);
                        // The URL is copied as stored. No GetImageUrl conversion happens here, so
                        // the column must already hold a usable URL.
                        entity.PicUrl = PublicFuction.CNullToStr(table.Rows[i]["PicUrl"]);
                        entity.OrderID = PublicFuction.CNullToInt(table.Rows[i]["OrderID"]);
                        entity.Level = PublicFuction.CNullToInt(table.Rows[i]["Level"]); 
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Product list of ResultCode8076 entries with prices, category name, picture URL, sales
        /// count and recommend index. RecordCount is the number of rows.
        /// </summary>
        public ResponseData Bll8076(QueryCode8076 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8076(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8076 entity = new ResultCode8076();
                        entity.ProductID = PublicFuction.CNullToInt64(table.Rows[i]["ProductID"]);
                        entity.ProductName = PublicFuction.CNullToStr(table.Rows[i]["ProductName"]);
                        entity.ProductCategoryName = PublicFuction.CNullToStr(table.Rows[i]["ProductCategoryName"]);
                        entity.OriginalPrice = PublicFuction.CNullToDec(table.Rows[i]["OriginalPrice"]);
                        entity.Price = PublicFuction.CNullToDec(table.Rows[i]["Price"]);
                        entity.PicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        entity.DealCount = PublicFuction.CNullToInt(table.Rows[i]["DealCount"]);
                        entity.RecommendIndex = PublicFuction.CNullToInt(table.Rows[i]["RecommendIndex"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Returns one ResultCode8048 per row, holding only the Content column.
        /// </summary>
        public ResponseData Bll8048(QueryCode8048 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8048(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8048 entity = new ResultCode8048();
                        // The stored content is HTML-decoded before it is returned. For example,
                        // "&lt;p&gt;Hi&amp;you&lt;/p&gt;" becomes "<p>Hi&you</p>". Text without
                        // entities passes through unchanged.
                        entity.Content = HttpUtility.HtmlDecode(PublicFuction.CNullToStr(table.Rows[i]["Content"]));
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Product list mapped to ResultCode8050. It has the same fields as 8076 except that no
        /// DealCount is read.
        /// </summary>
        public ResponseData Bll8050(QueryCode8050 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8050(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8050 entity = new ResultCode8050();
                        entity.ProductID = PublicFuction.CNullToInt64(table.Rows[i]["ProductID"]);
                        entity.ProductName = PublicFuction.CNullToStr(table.Rows[i]["ProductName"]);
                        entity.ProductCategoryName = PublicFuction.CNullToStr(table.Rows[i]["ProductCategoryName"]);
                        entity.OriginalPrice = PublicFuction.CNullToDec(table.Rows[i]["OriginalPrice"]);
                        entity.Price = PublicFuction.CNullToDec(table.Rows[i]["Price"]);
                        entity.PicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        entity.RecommendIndex = PublicFuction.CNullToInt(table.Rows[i]["RecommendIndex"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Minimal shop list: ID, name and a logo URL built from LogoID with GetImageUrl's default
        /// form.
        /// </summary>
        public ResponseData Bll8051(QueryCode8051 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8051(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8051 entity = new ResultCode8051();
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        entity.LogoUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["LogoID"]));
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Category entries with name, abstract text, picture URL and owning shop ID. It uses the
        /// same "ShopCustomCagtegoryID" column spelling as Bll8044.
        /// </summary>
        public ResponseData Bll8052(QueryCode8052 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8052(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8052 entity = new ResultCode8052();
                        entity.ShopCustomCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ShopCustomCagtegoryID"]);
                        entity.Name = PublicFuction.CNullToStr(table.Rows[i]["Name"]);
                        entity.Abstract = PublicFuction.CNullToStr(table.Rows[i]["Abstract"]);
                        entity.PicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Each row carries an aggregate TotalCount and TotalPrice. Typically a single row comes
        /// back, but every row returned is mapped and counted.
        /// </summary>
        public ResponseData Bll8049(QueryCode8049 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8049(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8049 entity = new ResultCode8049();
                        entity.TotalCount = PublicFuction.CNullToInt(table.Rows[i]["TotalCount"]);
                        // TotalPrice keeps its decimal value as returned by the converter. No
                        // rounding is applied here, unlike the distance fields.
                        entity.TotalPrice = PublicFuction.CNullToDec(table.Rows[i]["TotalPrice"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Product list that includes a row ID, shop identity, price, quantity, categories, picture
        /// URL, sales count and recommend index. Every column listed must exist in the query's
        /// result, or the row lookup throws and the call fails with "4000".
        /// </summary>
        public ResponseData Bll8053(QueryCode8053 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8053(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8053 entity = new ResultCode8053();
                        entity.ID = PublicFuction.CNullToInt(table.Rows[i]["ID"]);
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        entity.ProductID = PublicFuction.CNullToInt64(table.Rows[i]["ProductID"]);
                        entity.ProductName = PublicFuction.CNullToStr(table.Rows[i]["ProductName"]);
                        entity.OriginalPrice = PublicFuction.CNullToDec(table.Rows[i]["OriginalPrice"]);
                        entity.Price = PublicFuction.CNullToDec(table.Rows[i]["Price"]);
                        entity.ProductCount = PublicFuction.CNullToInt(table.Rows[i]["ProductCount"]);
                        entity.ShopCustomCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ShopCustomCagtegoryID"]);
                        entity.ShopCustoCatetoryName = PublicFuction.CNullToStr(table.Rows[i]["ShopCustoCatetoryName"]);
                        entity.ProductCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ProductCategoryID"]);
                        entity.ProductCategoryName = PublicFuction.CNullToStr(table.Rows[i]["ProductCategoryName"]);
                        entity.MainPicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[i]["PicID"]));
                        entity.DealCount = PublicFuction.CNullToInt(table.Rows[i]["DealCount"]);
                        entity.RecommendIndex = PublicFuction.CNullToInt(table.Rows[i]["RecommendIndex"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Write-only request. Dao8054 is called for its effect, and no rows are read back.
        /// </summary>
        public ResponseData Bll8054(QueryCode8054 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                dao.Dao8054(queryEntity);
                // Reached only if Dao8054 did not throw. A successful write reports RecordCount 0
                // and an empty Record list.
                resData.RecordCount = 0;
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Product list with shop, price, count and category fields, mapped to ResultCode8055.
        /// </summary>
        public ResponseData Bll8055(QueryCode8055 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8055(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8055 entity = new ResultCode8055();
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        entity.ProductID = PublicFuction.CNullToInt64(table.Rows[i]["ProductID"]);
                        entity.ProductName = PublicFuction.CNullToStr(table.Rows[i]["ProductName"]);
                        entity.Price = PublicFuction.CNullToDec(table.Rows[i]["Price"]);
                        entity.ProductCount = PublicFuction.CNullToInt(table.Rows[i]["ProductCount"]);
                        entity.ShopCustomCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ShopCustomCagtegoryID"]);
                        entity.ShopCustoCatetoryName = PublicFuction.CNullToStr(table.Rows[i]["ShopCustoCatetoryName"]);
                        entity.ProductCategoryID = PublicFuction.CNullToInt(table.Rows[i]["ProductCategoryID"]);
                        entity.ProductCategoryName = PublicFuction.CNullToStr(table.Rows[i]["ProductCategoryName"]);
                        // MainPicUrl is copied directly from a URL column, while sibling methods
                        // build it from PicID through GetImageUrl.
                        entity.MainPicUrl = PublicFuction.CNullToStr(table.Rows[i]["MainPicUrl"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Reads a single count. Only the first row's ProductCount is used, and extra rows are
        /// ignored for the content.
        /// </summary>
        public ResponseData Bll8057(QueryCode8057 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8057(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    ResultCode8057 entity = new ResultCode8057();
                    entity.ProductCount = PublicFuction.CNullToInt(table.Rows[0]["ProductCount"]);
                    resData.Record.Add(entity);
                    // RecordCount is the number of rows the DAO returned, even though exactly one
                    // entity is added. With 3 rows, Record holds 1 entity and RecordCount is 3.
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Like Bll8049, but each row is tagged with its ShopID, so the result can hold one
        /// TotalCount and TotalPrice pair per shop.
        /// </summary>
        public ResponseData Bll8068(QueryCode8068 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8068(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8068 entity = new ResultCode8068();
                        entity.TotalCount = PublicFuction.CNullToInt(table.Rows[i]["TotalCount"]);
                        entity.TotalPrice = PublicFuction.CNullToDec(table.Rows[i]["TotalPrice"]);
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }

        /// <summary>
        /// Creates orders through Dao8060 and returns each new order's ID and number. When the
        /// request's PayMold is 1, every returned order is also passed to OrderCharge right away.
        /// </summary>
        public ResponseData Bll8060(QueryCode8060 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8060(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8060 entity = new ResultCode8060();
                        entity.OrderID = PublicFuction.CNullToInt64(table.Rows[i]["OrderID"]);
                        entity.OrderNo = PublicFuction.CNullToStr(table.Rows[i]["OrderNo"]);
                        // The entity is added before the charge call below. If OrderCharge throws,
                        // the record is already in Record, but the response is marked "4000".
                        // Orders charged in earlier iterations stay charged.
                        resData.Record.Add(entity);

                        // The check reads the request's PayMold, not a column of the row, so the
                        // choice is the same for every returned order.
                        if(queryEntity.PayMold == 1)
                        {
                            //货到付款 直接修改订单状态
                            MallAPIDao mallApiDao = new MallAPIDao();
                            // OrderCharge receives the order number, an empty second argument and
                            // a fixed remark. A separate DAO instance is created for each order.
                            mallApiDao.OrderCharge(entity.OrderNo, "", "货到付款OK");
                        }
                    }
                    // This is set only after every row has been mapped and, where needed, charged.
                    // An exception in the loop leaves it unassigned.
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Paged order list. Each row's header fields are copied, and its "Details" column, an XML
        /// string, is expanded into an OrderDetail list through GetOrderDetail. RecordCount is the
        /// DAO's out total.
        /// </summary>
        public ResponseData Bll8061(QueryCode8061 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                int totalCount = 0;
                DataTable table = dao.Dao8061(queryEntity, out totalCount);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8061 entity = new ResultCode8061();
                        entity.OrderID = PublicFuction.CNullToInt64(table.Rows[i]["OrderID"]);
                        entity.OrderNo = PublicFuction.CNullToStr(table.Rows[i]["OrderNo"]);
                        // OrderStatus and PayType are converted to bytes, while their display
                        // names come from separate Name columns rather than being worked out here.
                        entity.OrderStatus = PublicFuction.CNullToByte(table.Rows[i]["OrderStatus"]);
                        entity.OrderStatusName = PublicFuction.CNullToStr(table.Rows[i]["OrderStatusName"]);
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[i]["ShopID"]);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[i]["ShopName"]);
                        entity.ChargeSum = PublicFuction.CNullToDec(table.Rows[i]["ChargeSum"]);
                        entity.ActualChargeSum = PublicFuction.CNullToDec(table.Rows[i]["ActualChargeSum"]);
                        entity.PayType = PublicFuction.CNullToByte(table.Rows[i]["PayType"]);
                        entity.PayTypeName = PublicFuction.CNullToStr(table.Rows[i]["PayTypeName"]);
                        entity.CreateTime = PublicFuction.CNullToStr(table.Rows[i]["CreateTime"]);
                        entity.DealTime = PublicFuction.CNullToStr(table.Rows[i]["DealTime"]);
                        entity.Remark = PublicFuction.CNullToStr(table.Rows[i]["Remark"]);
                        entity.OrderContactName = PublicFuction.CNullToStr(table.Rows[i]["OrderContactName"]);
                        entity.OrderContactPhone = PublicFuction.CNullToStr(table.Rows[i]["OrderContactPhone"]);
                        entity.OrderDeliveryAddress = PublicFuction.CNullToStr(table.Rows[i]["OrderDeliveryAddress"]);
                        entity.OwnerDeliveryAddress = PublicFuction.CNullToStr(table.Rows[i]["OwnerDeliveryAddress"]);
                        entity.PayMold = PublicFuction.CNullToInt(table.Rows[i]["PayMold"]);
                        string detailXml = PublicFuction.CNullToStr(table.Rows[i]["Details"]);

                        // GetOrderDetail returns null when the Details column is empty, so the
                        // OrderDetail property of such an order is null rather than an empty list.
                        // Malformed XML, or a Detail element that lacks a needed attribute, throws
                        // here and fails the whole call with "4000".
                        entity.OrderDetail = GetOrderDetail(detailXml);
                       
                        resData.Record.Add(entity);
                    }
                    // Uses the DAO's out total, so a page of 20 orders out of 135 matches reports
                    // 135.
                    resData.RecordCount = totalCount;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Parses one order's detail XML into OrderDetail items. It reads the ProductID,
        /// ProductName, Price, Count and PicID attributes of every element named "Detail".
        /// </summary>
        private List<OrderDetail> GetOrderDetail(string detailXml)
        {
            // Starts as null, not as an empty list. A null or empty input string therefore returns
            // null, while non-empty XML with no Detail elements returns an empty list.
            List<OrderDetail> list = null;
            if (!string.IsNullOrEmpty(detailXml))
            {
                list = new List<OrderDetail>();
                XmlDocument xmlDoc = new XmlDocument();
                // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities
                // that the XML refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(detailXml);
                // GetElementsByTagName matches Detail elements at any depth, in document order, so
                // nesting under other wrapper elements is also picked up.
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Detail");
                if (nodeList.Count > 0)
                {
                    for (int j = 0; j < nodeList.Count; j++)
                    {
                        OrderDetail detailInfo = new OrderDetail();
                        // The indexer returns null for a missing attribute, and reading Value from
                        // it throws a NullReferenceException. Each Detail element must therefore
                        // carry all five attributes, or the whole parse aborts.
                        detailInfo.ProductID = PublicFuction.CNullToInt64(nodeList[j].Attributes["ProductID"].Value);
                        // The product name is taken as the raw attribute value with no conversion.
                        // Entities in the XML are already decoded by the parser, so "&amp;"
                        // arrives as "&".
                        detailInfo.ProductName = nodeList[j].Attributes["ProductName"].Value;
                        detailInfo.Price = PublicFuction.CNullToDec(nodeList[j].Attributes["Price"].Value);
                        detailInfo.Count = PublicFuction.CNullToInt(nodeList[j].Attributes["Count"].Value);
                        // The picture ID attribute is converted to a 64-bit ID and turned into a
                        // URL with GetImageUrl's default form, the same as in the list methods.
                        detailInfo.MainPicUrl = GetImageUrl(PublicFuction.CNullToInt64(nodeList[j].Attributes["PicID"].Value));
                        list.Add(detailInfo);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Single-order detail. The DAO returns one row per order line, each repeating the order
        /// header. Header fields are taken from the first row, and every row contributes one
        /// OrderDetail.
        /// </summary>
        public ResponseData Bll8062(QueryCode8062 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8062(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                        // Only one entity is built, however many rows come back. For an order with
                        // 3 products, the table has 3 rows, and the result has one entity with 3
                        // OrderDetail items.
                        ResultCode8062 entity = new ResultCode8062();
                        entity.OrderID = PublicFuction.CNullToInt64(table.Rows[0]["OrderID"]);
                        entity.OrderNo = PublicFuction.CNullToStr(table.Rows[0]["OrderNo"]);
                        entity.OrderStatus = PublicFuction.CNullToByte(table.Rows[0]["OrderStatus"]);
                        entity.OrderStatusName = PublicFuction.CNullToStr(table.Rows[0]["OrderStatusName"]);
                        entity.ShopID = PublicFuction.CNullToInt(table.Rows[0]["ShopID"]);
                        entity.ShopName = PublicFuction.CNullToStr(table.Rows[0]["ShopName"]);
                        entity.ChargeSum = PublicFuction.CNullToDec(table.Rows[0]["ChargeSum"]);
                        entity.ActualChargeSum = PublicFuction.CNullToDec(table.Rows[0]["ActualChargeSum"]);
                        entity.PayType = PublicFuction.CNullToByte(table.Rows[0]["PayType"]);
                        entity.PayTypeName = PublicFuction.CNullToStr(table.Rows[0]["PayTypeName"]);
                        entity.CreateTime = PublicFuction.CNullToStr(table.Rows[0]["CreateTime"]);
                        entity.DealTime = PublicFuction.CNullToStr(table.Rows[0]["DealTime"]);
                        entity.Remark = PublicFuction.CNullToStr(table.Rows[0]["Remark"]);
                        entity.OrderContactName = PublicFuction.CNullToStr(table.Rows[0]["OrderContactName"]);
                        entity.OrderContactPhone = PublicFuction.CNullToStr(table.Rows[0]["OrderContactPhone"]);
                        entity.OrderDeliveryAddress = PublicFuction.CNullToStr(table.Rows[0]["OrderDeliveryAddress"]);
                        entity.DistributionType = PublicFuction.CNullToByte(table.Rows[0]["DistributionType"]);
                        entity.DistributionTypeName = PublicFuction.CNullToStr(table.Rows[0]["DistributionTypeName"]);
                        entity.DistributionWayFee = PublicFuction.CNullToDec(table.Rows[0]["DistributionWayFee"]);
                        entity.DistributionWayID = PublicFuction.CNullToInt(table.Rows[0]["DistributionWayID"]);
                        entity.DistributionWayTypeName = PublicFuction.CNullToStr(table.Rows[0]["DistributionWayTypeName"]);
                        entity.DistributionStartDate = PublicFuction.CNullToStr(table.Rows[0]["DistributionStartDate"]);
                        entity.DistributionEndDate = PublicFuction.CNullToStr(table.Rows[0]["DistributionEndDate"]);
                        entity.DistributionStartTime = PublicFuction.CNullToStr(table.Rows[0]["DistributionStartTime"]);
                        entity.DistributionEndTime = PublicFuction.CNullToStr(table.Rows[0]["DistributionEndTime"]);
                        entity.OrderDeliveryAddress = PublicFuction.CNullToStr(table.Rows[0]["OrderDeliveryAddress"]);
                        entity.OwnerDeliveryAddress = PublicFuction.CNullToStr(table.Rows[0]["OwnerDeliveryAddress"]);
                        entity.DistributionTime = PublicFuction.CNullToStr(table.Rows[0]["DistributionTime"]);
                        entity.PayCode = PublicFuction.CNullToStr(table.Rows[0]["PayCode"]);
                        entity.ConfirmTime = PublicFuction.CNullToStr(table.Rows[0]["ConfirmTime"]);
                        entity.DistributionTimeID = PublicFuction.CNullToByte(table.Rows[0]["DistributionTimeID"]);
                        entity.OwnerDeliveryAddressID = PublicFuction.CNullToInt(table.Rows[0]["OwnerDeliveryAddressID"]);
                        // Unlike the fields around it, this one uses ToString directly. A database
                        // null becomes an empty string, and a missing column throws, which fails
                        // the call with "4000".
                        entity.OrderDeliveryArea = table.Rows[0]["OrderDeliveryArea"].ToString();
                        entity.PayMold = PublicFuction.CNullToInt(table.Rows[0]["PayMold"]);
                        List<OrderDetail> orderDetail = new List<OrderDetail>();
                        // Starts at row 0 again, so the first row serves both as the header source
                        // and as the first order line.
                        for(int j=0; j < table.Rows.Count; j++)
                        {
                            OrderDetail detailInfo = new OrderDetail();
                            detailInfo.ProductID = PublicFuction.CNullToInt64(table.Rows[j]["ProductID"]);
                            detailInfo.ProductName = PublicFuction.CNullToStr(table.Rows[j]["ProductName"]);
                            detailInfo.Price = PublicFuction.CNullToDec(table.Rows[j]["Price"]);
                            detailInfo.Count = PublicFuction.CNullToInt(table.Rows[j]["Count"]);
                            detailInfo.MainPicUrl = GetImageUrl(PublicFuction.CNullToInt64(table.Rows[j]["PicID"]));
                            orderDetail.Add(detailInfo);
                        }
                        entity.OrderDetail = orderDetail;
                        resData.Record.Add(entity);
                    // This is the number of order lines, not the number of entities. The 3-product
                    // order above reports RecordCount 3 with a single record.
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        public ResponseData Bll8063(QueryCode8063 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8063(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8063 entity = new ResultCode8063();
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Maps each row to a ResultCode8064 with a 64-bit ID, the order status byte and its name,
        /// a creation time string and abstract text. RecordCount is the number of rows.
        /// </summary>
        public ResponseData Bll8064(QueryCode8064 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8064(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8064 entity = new ResultCode8064();
                        entity.ID = PublicFuction.CNullToInt64(table.Rows[i]["ID"]);
                        entity.OrderStatus = PublicFuction.CNullToByte(table.Rows[i]["OrderStatus"]);
                        entity.OrderStatusName = PublicFuction.CNullToStr(table.Rows[i]["OrderStatusName"]);
                        entity.CreateTime = PublicFuction.CNullToStr(table.Rows[i]["CreateTime"]);
                        entity.Abstract = PublicFuction.CNullToStr(table.Rows[i]["Abstract"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Reads payment configuration columns (seller, notify and callback URLs, partner, keys,
        /// sign type and charset) as strings into ResultCode8065 entries and returns them in
        /// Record.
        /// </summary>
        public ResponseData Bll8065(QueryCode8065 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8065(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8065 entity = new ResultCode8065();
                        entity.SellerEmail = PublicFuction.CNullToStr(table.Rows[0]["SellerEmail"]);
                        entity.NotifyUrl = PublicFuction.CNullToStr(table.Rows[0]["NotifyUrl"]);
                        entity.CallBackUrl = PublicFuction.CNullToStr(table.Rows[0]["CallBackUrl"]);

                        entity.MerchantUrl = PublicFuction.CNullToStr(table.Rows[0]["MerchantUrl"]);
                        entity.Partner = PublicFuction.CNullToStr(table.Rows[0]["Partner"]);
                        entity.AlipayKey = PublicFuction.CNullToStr(table.Rows[0]["AlipayKey"]);
                        entity.RSAPrivateKey = PublicFuction.CNullToStr(table.Rows[0]["RSAPrivateKey"]);
                        entity.RSAPublicKey = PublicFuction.CNullToStr(table.Rows[0]["RSAPublicKey"]);
                        entity.SignType = PublicFuction.CNullToStr(table.Rows[0]["SignType"]);
                        entity.InputCharset = PublicFuction.CNullToStr(table.Rows[0]["InputCharset"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Write-only request. Dao8066 runs for its effect, and success reports RecordCount 0 with
        /// an empty Record list.
        /// </summary>
        public ResponseData Bll8066(QueryCode8066 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                dao.Dao8066(queryEntity);
                resData.RecordCount = 0;
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }


        /// <summary>
        /// Write-only order handling for QueryCode8072 requests. Any exception from OrderHandle
        /// becomes code "4000"; otherwise the response is an empty success.
        /// </summary>
        public ResponseData BllOrderHandle(QueryCode8072 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                dao.OrderHandle(queryEntity);
                resData.RecordCount = 0;
                
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Builds an order count per status for display. A fixed first entry, status "0" named
        /// "全部", holds the grand total. Rows that share a status name are merged into one entry.
        /// </summary>
        public ResponseData Bll8079(QueryCode8079 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8079(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    List<ResultCode8079> list = new List<ResultCode8079>();
                    // The total entry is placed at index 0 before the loop, so the merge lookup
                    // can also find it. A row whose StatusName is "全部" merges into it and appends
                    // its code to "0".
                    list.Add(new ResultCode8079()
                    {
                        Status="0",
                        StatusName="全部"
                    });
                    int orderCount = 0;
                    foreach (DataRow tmpRow in table.Rows)
                    {
                        var entity = new ResultCode8079()
                        {
                            Status = tmpRow["Status"].ToString(),
                            StatusName = tmpRow["StatusName"].ToString(),
                            Count = PublicFuction.CNullToInt(tmpRow["Count"])
                        };
                        // Matches on StatusName, not on Status. Two codes shown under the same
                        // name become one entry. For example, rows (1, "待付款", 2), (2, "待付款", 3)
                        // and (3, "已完成", 4) give the entries "0"/9, "1,2"/5 and "3"/4.
                        var findRow = list.Where(a => a.StatusName == entity.StatusName).FirstOrDefault();
                        if (findRow != null)
                        {
                            // Merged codes are joined with commas in row order, and their counts
                            // are added. A caller can split Status on "," to recover the
                            // individual codes.
                            findRow.Status = findRow.Status + "," + entity.Status;
                            findRow.Count = findRow.Count + entity.Count;
                        }
                        else
                        {
                            list.Add(entity);
                        }                        
                        orderCount += entity.Count;
                    }
                    // The total is written after the loop, so it overwrites any count merged into
                    // the first entry. It always equals the sum of every row's Count.
                    list[0].Count = orderCount;

                    foreach(var item in list)
                    {
                        resData.Record.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Cancels one order through OrderService.ChangeStatus instead of the DAO. The call passes
        /// the request's OrderID and Remark, the cancelled status and a literal 0. Record stays
        /// empty either way.
        /// </summary>
        public ResponseData Bll8081(QueryCode8081 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                OrderService orderService = new OrderService();
                //订单取消
                ReturnCode rtCode = orderService.ChangeStatus(queryEntity.OrderID, OrderStatus.已取消, 0, queryEntity.Remark);

                // ChangeStatus reports failure by its return code rather than by throwing: any
                // code other than 100 becomes "4000" with the returned Summary. Exceptions are
                // handled by the catch below.
                if (rtCode.Code != 100)
                {
                    resData.NWRespCode = "4000";
                    resData.NWErrMsg = "处理失败：" + rtCode.Summary;
                }                
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
        /// <summary>
        /// Returns the delivery options as ResultCode8070 entries with ID, fee, type name, a byte
        /// Category and its name. RecordCount is the number of rows.
        /// </summary>
        public ResponseData Bll8070(QueryCode8070 queryEntity)
        {
            ResponseData resData = new ResponseData();
            resData.Record = new List<object>();
            resData.NWRespCode = "0000";
            resData.NWErrMsg = "处理成功！";
            try
            {
                MallAPIDao dao = new MallAPIDao();
                DataTable table = dao.Dao8070(queryEntity);
                if (table != null && table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ResultCode8070 entity = new ResultCode8070();
                        entity.ID = PublicFuction.CNullToInt(table.Rows[i]["ID"]);
                        entity.DistributionWayFee = PublicFuction.CNullToDec(table.Rows[i]["DistributionWayFee"]);
                        entity.DistributionWayTypeName = PublicFuction.CNullToStr(table.Rows[i]["DistributionWayTypeName"]);
                        entity.Category = PublicFuction.CNullToByte(table.Rows[i]["Category"]);
                        entity.CategoryName = PublicFuction.CNullToStr(table.Rows[i]["CategoryName"]);
                        resData.Record.Add(entity);
                    }
                    resData.RecordCount = table.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                resData.NWRespCode = "4000";
                resData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return resData;
        }
    }

}
