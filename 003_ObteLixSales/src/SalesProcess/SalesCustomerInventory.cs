/*
 * Serves a sales customer-inventory screen by querying SQL Server through COSystemLib and wrapping
 * each answer in a ReturnMsg envelope. Each public method builds its own parameter list, runs
 * either an inline query or a stored procedure, and maps the result to a DataTable, an int flag or
 * one of the small result classes declared below. The statistics and list methods take the same
 * filter set and widen the end date the same way. Detail, inventory history and follow-up history
 * are fetched by clue ID, and AddCustomerInventory checks that the clue exists before writing. No
 * state is kept between calls, and on an exception Msg receives the error text while Code is never
 * raised to 1.
 */
using System;
using System.Data;

using System.Text;
using System.Xml.Serialization;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls; every method creates its own
    /// DataSet and parameter list and shares nothing with the others.
    /// </summary>
    public class SalesCustomerInventory
    {
        /// <summary>
        /// 获取 PhoneNumberMax 、IntentionLevelMax 基础数据
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public ReturnMsg GetParamsValueByTypeID(string ParamTypeID)
        {
            // Returns every value/name pair of one parameter type as a DataTable in Result, with
            // the type ID bound as VarChar(50). On failure Msg gets ex.ToString(), which includes
            // the stack trace, while the other methods store only ex.Message.
            ReturnMsg reval = new ReturnMsg();
            DataTable dtinfo = new DataTable();
            StringBuilder strSql = new StringBuilder();

            strSql.Append("select ParamValueName,ParamValue from System_ParamValue with(nolock) where ParamTypeID=@ParamTypeID");
            COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
            param.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, ParamTypeID);


            try
            {
                COSystemLib.DataSource.Query(strSql.ToString(), param, dtinfo);

                reval.Result = dtinfo;
                reval.Code = 1;
            }
            catch (Exception ex)
            {
                reval.Msg = ex.ToString();
            }

            return reval;
        }
        /// <summary>
        /// 统计接口
        /// </summary>
        /// <param name="HasInventory">0：未盘点过；1：已盘点过</param>
        /// <param name="BeginDate">最后盘点 开始时间</param>
        /// <param name="EndDate">最后盘点 结束时间</param>
        /// <param name="CustomerName">客户姓名</param>
        /// <param name="PhoneNumber">手机号</param>
        /// <param name="InformedWay">获知项目途径</param>
        /// <param name="HouseArea">意向房型面积区间</param>
        /// <param name="PrecinctID">项目</param>
        /// <param name="OpUserID">用户ID</param>
        /// <returns></returns>
        public ReturnMsg GetTotalInventory(int HasInventory, string BeginDate, string EndDate, string CustomerName
            , string PhoneNumber, string InformedWay, string HouseArea, int PrecinctID, int OpUserID
            , string IntentionLevel, string FirstVisiteWay, string FirstVisiteBeginDate, string FirstVisiteEndDate
            , string Agent, string CustomerState)
        {
            // Runs the statistics procedure with the same filters as GetCustomerList, minus paging
            // and the second phone value, then computes every count in memory from the first
            // result table. Each count therefore covers exactly the rows the procedure returned.
            ReturnMsg reval = new ReturnMsg();
            try
            {
                StringBuilder sbuilder = new StringBuilder();
                DataSet ds = new DataSet();


                // The end date is moved to midnight of the following day: .Date drops any time
                // part and AddDays(1) steps forward. An input on day D at 15:30 becomes D+1 at
                // 00:00, written as yyyy-MM-dd. An empty or null EndDate is passed on unchanged,
                // and a string DateTime.Parse cannot read throws here and comes back in Msg.
                if (!String.IsNullOrEmpty(EndDate))
                {
                    DateTime time = DateTime.Parse(EndDate);
                    time = time.Date.AddDays(1);
                    EndDate = time.ToString("yyyy-MM-dd");
                }

                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();

                param.addParameter("@Agent", SqlDbType.VarChar, 20, Agent);
                param.addParameter("@CustomerState", SqlDbType.VarChar, 20, CustomerState);
                param.addParameter("@LastInventoryBeginDate", SqlDbType.VarChar, 20, BeginDate);
                param.addParameter("@LastInventoryEndDate", SqlDbType.VarChar, 20, EndDate);
                param.addParameter("@InformedWay", SqlDbType.VarChar, 20, InformedWay);
                param.addParameter("@HouseArea", SqlDbType.VarChar, 20, HouseArea);
                param.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID);
                // OpUserID is bound twice, as @UserID with VarChar and as @OpUserID with Int.
                param.addParameter("@UserID", SqlDbType.VarChar, 20, OpUserID);
                param.addParameter("@OpUserID", SqlDbType.Int, 0, OpUserID);
                param.addParameter("@ClueName", SqlDbType.VarChar, 100, CustomerName);
                param.addParameter("@PhoneNumber", SqlDbType.VarChar, 50, PhoneNumber);
                param.addParameter("@HasInventory", SqlDbType.Int, 0, HasInventory);
                param.addParameter("@IntentionLevel", SqlDbType.VarChar, 20, IntentionLevel);
                param.addParameter("@FirstVisiteWay", SqlDbType.VarChar, 20, FirstVisiteWay);
                param.addParameter("@FirstVisiteBeginDate", SqlDbType.VarChar, 20, FirstVisiteBeginDate);
                param.addParameter("@FirstVisiteEndDate", SqlDbType.VarChar, 20, FirstVisiteEndDate);

                COSystemLib.DataSource.RunProc("Sales_CustomerClue_GetTotalInventory", param, ds);

                TotalInventory model = new TotalInventory()
                {
                    LeavelCountInfo = new LeavelCount(),
                    NewCusCountInfo = new NewCusCount(),
                    CusCountInfo = new CusCount()
                };
                // Only the first result table is read; if the procedure returns no result set,
                // Tables[0] throws and the error is reported through Msg.
                DataTable dtData = ds.Tables[0];

                // Intention levels 1 and 5 both count as level A, while levels 2, 3 and 4 map to
                // B, C and D. LevelTotal counts all rows, so a row with a null or other level adds
                // to the total but to no letter, and A+B+C+D can be less than LevelTotal.
                model.LeavelCountInfo.LevelANum = dtData.Select("IntentionLevel in(1,5)").Length;
                model.LeavelCountInfo.LevelBNum = dtData.Select("IntentionLevel =2").Length;
                model.LeavelCountInfo.LevelCNum = dtData.Select("IntentionLevel =3").Length;
                model.LeavelCountInfo.LevelDNum = dtData.Select("IntentionLevel =4").Length;
                model.LeavelCountInfo.LevelTotal = dtData.Rows.Count;

                // TrackTimes splits rows into two groups: above 1 feeds CusCountInfo and exactly 1
                // feeds NewCusCountInfo, so rows with 0 or null fall into neither. Within a group,
                // dateRange values 0, 1, 2 and 3 fill the Today, LastDay, Week and Month fields in
                // that order, and the group total ignores dateRange. Four rows with TrackTimes 3
                // and dateRange 0, 2, 2, 5 give CusTotal 4, TodayCusNum 1 and WeekCusNum 2, and
                // the row with 5 lands in no bucket.
                model.CusCountInfo.CusTotal = dtData.Select("TrackTimes >1").Length;
                model.CusCountInfo.TodayCusNum = dtData.Select("TrackTimes >1 and dateRange=0").Length;
                model.CusCountInfo.LastDayCusNum = dtData.Select("TrackTimes >1 and dateRange=1").Length;
                model.CusCountInfo.WeekCusNum = dtData.Select("TrackTimes >1 and dateRange=2").Length;
                model.CusCountInfo.MonthCusNum = dtData.Select("TrackTimes >1 and dateRange=3").Length;

                model.NewCusCountInfo.NewCusTotal = dtData.Select("TrackTimes =1").Length;
                model.NewCusCountInfo.TodayNewCusNum = dtData.Select("TrackTimes =1  and dateRange=0").Length;
                model.NewCusCountInfo.LastDayNewCusNum = dtData.Select("TrackTimes =1  and dateRange=1").Length;
                model.NewCusCountInfo.WeekNewCusNum = dtData.Select("TrackTimes =1  and dateRange=2").Length;
                model.NewCusCountInfo.MonthNewCusNum = dtData.Select("TrackTimes =1  and dateRange=3").Length;
                reval.Code = 1;
                reval.Result = model;
            }
            catch (Exception ex)
            {
                reval.Msg = ex.Message;
            }
            return reval;

        }

        /// <summary>
        /// 客户概括接口
        /// </summary>
        /// <param name="HasInventory">0：未盘点过；1：已盘点过</param>
        /// <param name="BeginDate">最后盘点 开始时间</param>
        /// <param name="EndDate">最后盘点 结束时间</param>
        /// <param name="CustomerName">客户姓名</param>
        /// <param name="PhoneNumber">手机号</param>
        /// <param name="InformedWay">获知项目途径</param>
        /// <param name="HouseArea">意向房型面积区间</param>
        /// <param name="PrecinctID">项目</param>
        /// <param name="OpUserID">用户ID</param>
        /// <returns></returns>
        public ReturnMsg GetCustomerList(int HasInventory, string BeginDate, string EndDate, string CustomerName,
            string PhoneNumber, string InformedWay, string HouseArea, int PrecinctID, int OpUserID, int PageSize, int PageIndex
            , string IntentionLevel, string FirstVisiteWay, string FirstVisiteBeginDate, string FirstVisiteEndDate, string Agent
            , string CustomerState)
        {
            // Returns one page of customers plus the total match count, wrapped in a
            // CustomerResult. The filters are those of GetTotalInventory, with page bounds and a
            // transformed phone value added.
            ReturnMsg reval = new ReturnMsg();
            try
            {
                StringBuilder sbuilder = new StringBuilder();
                DataSet ds = new DataSet();

                // Same end-date widening as GetTotalInventory: the date is truncated and moved to
                // the start of the next day.
                if (!String.IsNullOrEmpty(EndDate))
                {
                    DateTime time = DateTime.Parse(EndDate);
                    time = time.Date.AddDays(1);
                    EndDate = time.ToString("yyyy-MM-dd");
                }

                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                
                param.addParameter("@Agent", SqlDbType.VarChar, 100, Agent);
                param.addParameter("@CustomerState", SqlDbType.VarChar, 100, CustomerState);
                param.addParameter("@LastInventoryBeginDate", SqlDbType.VarChar, 20, BeginDate);
                param.addParameter("@LastInventoryEndDate", SqlDbType.VarChar, 20, EndDate);
                param.addParameter("@InformedWay", SqlDbType.VarChar, 20, InformedWay);
                param.addParameter("@HouseArea", SqlDbType.VarChar, 20, HouseArea);
                param.addParameter("@PrecinctID", SqlDbType.Int, 0, PrecinctID);
                param.addParameter("@UserID", SqlDbType.Int, 0, OpUserID);
                param.addParameter("@OpUserID", SqlDbType.Int, 0, OpUserID);
                param.addParameter("@ClueName", SqlDbType.VarChar, 100, CustomerName);
                param.addParameter("@PhoneNumber", SqlDbType.VarChar, 100, PhoneNumber);
                // The phone filter is sent twice: unchanged in @PhoneNumber, and in @PhoneNumber2
                // as returned by EncryptPhoneForSales, so both forms reach the procedure.
                param.addParameter("@PhoneNumber2", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(PhoneNumber));
                param.addParameter("@HasInventory", SqlDbType.Int, 0, HasInventory);

                // Page bounds are 1-based and inclusive. PageSize 20 with PageIndex 3 gives
                // BeginIndex 41 and EndIndex 60, and PageIndex 1 starts at row 1. PageIndex 0 with
                // the same size would give -19 to 0.
                param.addParameter("@BeginIndex", SqlDbType.Int, 0, (PageSize * (PageIndex - 1) + 1));
                param.addParameter("@EndIndex", SqlDbType.Int, 0, (PageSize * PageIndex));
                param.addParameter("@IntentionLevel", SqlDbType.VarChar, 20, IntentionLevel);
                param.addParameter("@FirstVisiteWay", SqlDbType.VarChar, 20, FirstVisiteWay);
                param.addParameter("@FirstVisiteBeginDate", SqlDbType.VarChar, 20, FirstVisiteBeginDate);
                param.addParameter("@FirstVisiteEndDate", SqlDbType.VarChar, 20, FirstVisiteEndDate);


                COSystemLib.DataSource.RunProc("Sales_CustomerClue_GetCustomerList", param, ds);

                // The DataTable created in the initializer is replaced right away by the
                // procedure's first table.
                CustomerResult custModel = new CustomerResult()
                {
                    RecordList = new DataTable()
                };

                custModel.RecordList = ds.Tables[0];
                // The first cell of the second result table holds the total count and is read
                // through ToString and int.Parse. A missing table or row, or a non-integer value,
                // throws and is reported through Msg.
                custModel.RecordCount = int.Parse(ds.Tables[1].Rows[0][0].ToString());
                reval.Code = 1;
                reval.Result = custModel;
            }
            catch (Exception ex)
            {
                reval.Msg = ex.Message;
            }
            return reval;

        }

        /// <summary>
        /// 客户详情
        /// </summary>
        public ReturnMsg GetCustomerDetail(string ClueID)
        {
            // Loads one clue's profile, with coded columns turned into display names, then
            // resolves its comma-separated InformedWay codes with one query per code. A match
            // gives Code 1 with a CustomerInventory in Result. No row gives Code 0 with Msg
            // '该客户不存在' (customer does not exist).
            ReturnMsg reval = new ReturnMsg();
            try
            {
                // Every lookup is a LEFT JOIN, so a missing house, consultant or parameter row
                // leaves that field NULL, or '' where isnull applies, instead of dropping the
                // clue. TrackTimes comes from a per-clue count of follow-up rows and defaults to
                // 0. A null first-visit date is replaced by a fixed placeholder day before CONVERT
                // style 120 cuts it to yyyy-MM-dd.
                string strSql = @"
           select   ClueName,sex.ParamValueName as CustomerSex,AgeRange.ParamValueName as CustomerAgeRange,isnull(TrackTimes,0) as TrackTimes,
            cc.InformedWay, CustState.ParamValueName as CustomerState,HouseName,Consultant.UserName as ConsultantName, 
            CONVERT(varchar(10),ISNULL(cc.FirstVisitedDate,'1990-01-01 00:00:00'),120)as FirstTackData,isnull(VisiteWay.ParamValueName,'') FirstVisiteWay ,cc.Remark,isnull(Intention.ParamValueName,'') as IntentionLevel
            from Sales_CustomerClue cc with(nolock)
            left join (select ClueID, COUNT( ClueID) TrackTimes from Sales_CustomerTrack with(nolock)  group by(ClueID)) ct on ct.ClueID= cc.ID
            left join CRM_HouseInfo  House with(nolock) on House.ID=cc.PrecinctID 
            left join System_Users  Consultant with(nolock) on cc.ConsultantID=Consultant.UserID
            left join System_ParamValue Intention with(nolock) on Intention.ParamValue=cc.IntentionLevel and Intention.ParamTypeID= 251020
            left join System_ParamValue sex with(nolock) on sex.ParamValue=cc.CustomerSex and sex.ParamTypeID= 6
            left join System_ParamValue AgeRange with(nolock) on AgeRange.ParamValue=cc.CustomerAgeRange and AgeRange.ParamTypeID= 251001
            left join System_ParamValue CustState with(nolock) on CustState.ParamValue=cc.CustomerState and CustState.ParamTypeID= 251004
            left join System_ParamValue VisiteWay with(nolock) on VisiteWay.ParamValue=cc.FirstVisiteWay and VisiteWay.ParamTypeID= 35050509
            where 1=1 and cc.ID=@ClueID

                ";
                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                param.addParameter("@ClueID", SqlDbType.BigInt, 8, ClueID);
                DataSet ds = new DataSet();
                COSystemLib.DataSource.Query(strSql, param, ds);
                // Only the first returned row is read into the model.
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    string InformedWay = ds.Tables[0].Rows[0]["InformedWay"].ToString();
                    string InformedWayStr = "";
                    if (!string.IsNullOrEmpty(InformedWay))
                    {
                        // Each non-empty piece of the comma list is looked up separately under its
                        // own parameter type. Names found are appended with a trailing '/', and
                        // codes with no match add nothing. For '3,,7' the empty middle piece is
                        // skipped and two queries run; if both match, the string becomes
                        // 'NameOf3/NameOf7/' before trimming.
                        string[] bb = InformedWay.Split(new char[] { ',' });
                        foreach (string bs in bb)
                        {
                            if (!string.IsNullOrEmpty(bs))
                            {
                                DataSet ds2 = new DataSet();
                                string strSql2 = "select ParamValueName from System_ParamValue with(nolock) where  ParamTypeID= 251017 and ParamValue=@ParamValue";
                                COSystemLib.Base.ParameterList param2 = new COSystemLib.Base.ParameterList();
                                param2.addParameter("@ParamValue", SqlDbType.BigInt, 8, bs);
                                COSystemLib.DataSource.Query(strSql2, param2, ds2);
                                if (ds2.Tables[0] != null && ds2.Tables[0].Rows.Count > 0)
                                {
                                    InformedWayStr = InformedWayStr + ds2.Tables[0].Rows[0][0].ToString() + "/";
                                    ds2 = null;
                                    ds2 = new DataSet();
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(InformedWayStr))
                        {
                            // Removes the final '/' so the names read 'X/Y'. When nothing matched,
                            // the trim is skipped and the field stays an empty string.
                            InformedWayStr = InformedWayStr.Substring(0, InformedWayStr.Length - 1);
                        }
                    }
                    CustomerInventory model = new CustomerInventory();
                    model.ClueName = ds.Tables[0].Rows[0]["ClueName"].ToString();
                    model.CustomerSex = ds.Tables[0].Rows[0]["CustomerSex"].ToString();
                    model.CustomerAgeRange = ds.Tables[0].Rows[0]["CustomerAgeRange"].ToString();
                    model.InventoryTiems = ds.Tables[0].Rows[0]["TrackTimes"].ToString();
                    model.InformedWay = InformedWayStr;
                    model.CustomerState = ds.Tables[0].Rows[0]["CustomerState"].ToString();
                    model.HouseName = ds.Tables[0].Rows[0]["HouseName"].ToString();
                    model.ConsultantName = ds.Tables[0].Rows[0]["ConsultantName"].ToString();
                    model.FirstTackData = ds.Tables[0].Rows[0]["FirstTackData"].ToString();
                    model.Remark = ds.Tables[0].Rows[0]["Remark"].ToString();
                    model.IntentionLevel = ds.Tables[0].Rows[0]["IntentionLevel"].ToString();
                    model.FirstVisiteWay = ds.Tables[0].Rows[0]["FirstVisiteWay"].ToString();
                    reval.Code = 1;
                    reval.Result = model;
                }
                else
                {
                    reval.Msg = "该客户不存在";
                }


            }
            catch (Exception ex)
            {
                reval.Msg = ex.Message;
            }
            return reval;

        }
        /// <summary>
        ///盘点记录
        /// </summary>
        /// <returns></returns>
        public ReturnMsg GetInventoryList(string ClueID)
        {
            // Returns one clue's inventory records as a DataTable, newest first, with dates turned
            // into relative labels and the numeric result turned into a grade word.
            ReturnMsg reval = new ReturnMsg();
            try
            {

                StringBuilder stringBuilder = new StringBuilder();
                // CASE takes the first branch that matches. A record less than 10 minutes old, or
                // dated in the future, shows '刚刚' (just now). Whole-hour buckets follow up to 5
                // hours: 40 minutes ago shows '一小时前' and 90 minutes ago shows '两小时前'. BETWEEN is
                // inclusive, so an exact hour boundary goes to the earlier bucket. Older records
                // show yyyy-MM-dd HH:mm, the 16 characters kept by style 120. InventoryResult
                // codes 0 to 4 become 无, 差, 中, 良 and 优, and any other value yields NULL. ORDER BY
                // uses the derived table's column, so rows sort by the raw datetime, not by the
                // label text.
                string strSql = @"
                            select case when DATEADD(MINUTE,10, InventoryDate)>GETDATE() then '刚刚'
                             when  GETDATE() between InventoryDate and DATEADD(HOUR,1, InventoryDate) then '一小时前'
                             when  GETDATE() between DATEADD(HOUR,1, InventoryDate) and DATEADD(HOUR,2, InventoryDate) then '两小时前'
                             when  GETDATE() between DATEADD(HOUR,2, InventoryDate) and DATEADD(HOUR,3, InventoryDate) then '三小时前'
                             when  GETDATE() between DATEADD(HOUR,3, InventoryDate) and DATEADD(HOUR,4, InventoryDate) then '四小时前'
                             when  GETDATE() between DATEADD(HOUR,4, InventoryDate) and DATEADD(HOUR,5, InventoryDate) then '五小时前'
                             else   CONVERT( varchar(16), InventoryDate,120)
                             end InventoryDate
                            ,isnull(UserName,'') as OpUserName,InventoryContent,InventoryResult
                            from
                            (
                             select  InventoryDate,InventoryContent,System_UserS.UserName,
                            case 
                            when InventoryResult=0 then '无'
                            when InventoryResult=1 then '差'
                            when InventoryResult=2 then '中'
                            when InventoryResult=3 then '良'
                            when InventoryResult=4 then '优' 
                            end InventoryResult

                            from Sales_CustomerClue_Inventory with(nolock) 
                            left join System_UserS on System_UserS.ID=OpUserId
                            where ClueID=@ClueID
                          )result
                            order by result.InventoryDate desc

                ";
                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                param.addParameter("@ClueID", SqlDbType.BigInt, 8, ClueID);
                DataSet ds = new DataSet();
                COSystemLib.DataSource.Query(strSql, param, ds);
                reval.Code = 1;
                reval.Result = ds.Tables[0];

            }
            catch (Exception ex)
            {
                reval.Msg = ex.Message;
            }
            return reval;

        }
        /// <summary>
        /// 跟进记录
        /// </summary>
        /// <returns></returns>
        public ReturnMsg GetTackList(string ClueID)
        {
            // Same shape as GetInventoryList, but over follow-up records. It gives relative time
            // labels on VisiteDate, the receiving user's name and display names for intention
            // level and visit way, and isnull turns every missing text into ''.
            ReturnMsg reval = new ReturnMsg();
            try
            {

                StringBuilder stringBuilder = new StringBuilder();
                // A null VisiteDate is replaced inside the derived table by a fixed placeholder
                // day. That row therefore shows that day formatted and sorts by it, after all real
                // dates that are later.
                string strSql = @"
                             select case when DATEADD(MINUTE,10, VisiteDate)>GETDATE() then '刚刚'
                             when  GETDATE() between VisiteDate and DATEADD(HOUR,1, VisiteDate) then '一小时前'
                             when  GETDATE() between DATEADD(HOUR,1, VisiteDate) and DATEADD(HOUR,2, VisiteDate) then '两小时前'
                             when  GETDATE() between DATEADD(HOUR,2, VisiteDate) and DATEADD(HOUR,3, VisiteDate) then '三小时前'
                             when  GETDATE() between DATEADD(HOUR,3, VisiteDate) and DATEADD(HOUR,4, VisiteDate) then '四小时前'
                             when  GETDATE() between DATEADD(HOUR,4, VisiteDate) and DATEADD(HOUR,5, VisiteDate) then '五小时前'
                             else CONVERT( varchar(16), VisiteDate,120)
                             end VisiteDate
                            ,isnull(UserName,'') OpName
                            ,isnull(ActualTalkContent,'') ActualTalkContent
                            ,isnull(IntentionLevel,'') IntentionLevel
                            ,isnull(VisiteWay,'') VisiteWay
                            from
                            (
                            select    isnull(VisiteDate,'1990-01-01 00:00:00')VisiteDate ,users.UserName,ActualTalkContent,Intention.ParamValueName as IntentionLevel,VisiteWay.ParamValueName as VisiteWay
                            from Sales_CustomerTrack with(nolock) 
                            left join System_ParamValue Intention with(nolock) on Intention.ParamValue=IntentionLevel and Intention.ParamTypeID= 251020
                            left join System_ParamValue VisiteWay with(nolock) on VisiteWay.ParamValue=Sales_CustomerTrack.VisiteWay and VisiteWay.ParamTypeID= 35050509
                           left join System_UserS users with(nolock) on users.ID=Sales_CustomerTrack.ReceptionUserID
                           where ClueID=@ClueID
                          )result
                            order by result.VisiteDate desc

                ";
                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                param.addParameter("@ClueID", SqlDbType.BigInt, 8, ClueID);
                DataSet ds = new DataSet();
                COSystemLib.DataSource.Query(strSql, param, ds);
                reval.Code = 1;
                reval.Result = ds.Tables[0];

            }
            catch (Exception ex)
            {
                reval.Msg = ex.Message;
            }
            return reval;

        }
        /// <summary>
        /// 客户盘点
        /// </summary>
        /// <param name="ClueID"></param>
        /// <param name="InventoryContent"></param>
        /// <param name="InventoryResult"></param>
        /// <param name="OpUserID"></param>
        /// <returns></returns>
        public ReturnMsg AddCustomerInventory(int ClueID, string InventoryContent, int InventoryResult, int OpUserID)
        {
            // Confirms the clue exists, then runs one batch that inserts an inventory record and
            // refreshes the clue's InventoryID and InventoryDate from its latest record. OpUserID
            // fills both InventoryUserId and OpUserId.
            ReturnMsg reval = new ReturnMsg();
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                string strSql = @"
                           select id from Sales_CustomerClue with(nolock) where ID=@ClueID

                ";
                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                param.addParameter("@ClueID", SqlDbType.BigInt, 8, ClueID);
                DataSet ds = new DataSet();
                COSystemLib.DataSource.Query(strSql, param, ds);

                // A missing clue leaves Code 0 with Msg '该客户不存在或已被删除' (customer missing or
                // deleted), and nothing is written.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    reval.Msg = "该客户不存在或已被删除";
                }
                else
                {
                    COSystemLib.Base.ParameterList paramI = new COSystemLib.Base.ParameterList();
                    // The UPDATE finds, for this clue, the inventory row whose InventoryDate
                    // equals the clue's MAX(InventoryDate) and copies that row's ID and date onto
                    // the clue. It follows the INSERT in the same batch, so the new record is
                    // already visible when the maximum is taken.
                    string strSqlI = @"INSERT INTO [Sales_CustomerClue_Inventory]
                                               ([ClueID]
                                               ,[InventoryContent]
                                               ,[InventoryResult]
                                               ,[InventoryUserId]
                                               ,[OpUserId])
                                                VALUES
                                               (@ClueID
                                               ,@InventoryContent
                                               ,@InventoryResult
                                               ,@InventoryUserId
                                               ,@OpUserId)

                                                update Sales_CustomerClue set InventoryID=cci_b.ID,InventoryDate=cci_b.InventoryDate
                                                 from  Sales_CustomerClue cc  
                                                left join (select [ClueID],MAX(InventoryDate) as LastInventoryDate from [Sales_CustomerClue_Inventory] with(nolock) group by [ClueID]) cci_a on cci_a.ClueID=cc.ID
                                                left join [Sales_CustomerClue_Inventory] cci_b with(nolock) on cci_a.ClueID=cci_b.ClueID and  cci_a.LastInventoryDate=cci_b.InventoryDate
                                                where cc.ID=@ClueID


";
                    paramI.addParameter("@ClueID", SqlDbType.BigInt, 8, ClueID);
                    paramI.addParameter("@InventoryContent", SqlDbType.VarChar, 4000, InventoryContent);
                    paramI.addParameter("@InventoryResult", SqlDbType.Int, 0, InventoryResult);
                    paramI.addParameter("@InventoryUserId", SqlDbType.Int, 0, OpUserID);
                    paramI.addParameter("@OpUserId", SqlDbType.Int, 0, OpUserID);
                    COSystemLib.Base.ReturnCode returnValue = COSystemLib.DataSource.Execute(strSqlI, paramI);
                    reval.Code = 1;
                    reval.Result = "添加成功";
                }

                reval.Result = ds.Tables[0];

            }
            catch (Exception ex)
            {
                reval.Msg = ex.Message;
            }
            return reval;

        }


        public ReturnMsg GetInventoryRole(string OpID)
        {
            // Result is 1 when any role held by the user has a control right whose control
            // property equals '一键盘客编辑', and 0 otherwise. Code is 1 whenever the query completes.
            // The WHERE test on UI_ControlProperty discards rows the LEFT JOIN left unmatched, so
            // that join acts as an inner join.
            ReturnMsg reval = new ReturnMsg();
            //当前操作人是否具有客户编辑权限
            try
            {

                StringBuilder stringBuilder = new StringBuilder();
                string strSql = @"
                   
                        select 1 from UI_ControlRoleRights 
                        left join UI_ControlProperty on UI_ControlRoleRights.ControlID=UI_ControlProperty.ControlID
                        where RoleID in (Select RoleID From System_RoleUser Where  UserID=@OpID
                        )
                        and UI_ControlProperty.PropertyValue='一键盘客编辑'

                ";
                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                param.addParameter("@OpID", SqlDbType.BigInt, 8, OpID);
                DataSet ds = new DataSet();
                COSystemLib.DataSource.Query(strSql, param, ds);
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    reval.Result = 1;
                }
                else
                    reval.Result = 0;
                reval.Code = 1;
            }
            catch (Exception ex)
            {

                reval.Msg = ex.Message;
            }

            return reval;

        }

        public ReturnMsg GetClientRole(string OpID)
        {
            // Result is 1 when any role held by the user has a special-value row with TypeID 60
            // and TypeValue '4', and 0 otherwise. Only whether a row exists matters, so the
            // selected columns are never read.
            ReturnMsg reval = new ReturnMsg();
            try
            {

                StringBuilder stringBuilder = new StringBuilder();
                string strSql = @"
               select * from System_RoleUser
               left join system_rolespecialValue on System_RoleUser.RoleID=system_rolespecialValue.RoleID
               where  TypeID = 60 and TypeValue='4' and userid=@OpID";
                COSystemLib.Base.ParameterList param = new COSystemLib.Base.ParameterList();
                param.addParameter("@OpID", SqlDbType.BigInt, 8, OpID);
                DataSet ds = new DataSet();
                COSystemLib.DataSource.Query(strSql, param, ds);
                // A query that returns no table at all is treated the same as one with no rows,
                // giving Result 0.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    reval.Result = 1;
                }
                else
                    reval.Result = 0;
                reval.Code = 1;
            }
            catch (Exception ex)
            {

                reval.Msg = ex.Message;
            }

            return reval;

        }
    }

    /// <summary>
    /// 接口返回值
    /// </summary>
    public class ReturnMsg
    {
        /// <summary>
        /// Code starts at 0, and the methods above set it to 1 only after their work completes. A
        /// ReturnMsg with Code 0 and Msg set therefore marks a failure.
        /// </summary>
        public ReturnMsg()
        {
            Code = 0;
        }

        public Int32 Code;
        /// <summary>
        /// The runtime type of Result depends on the method that filled it: a DataTable,
        /// TotalInventory, CustomerResult, CustomerInventory, or a boxed int 0 or 1 from the role
        /// checks.
        /// </summary>
        public Object Result;
        public string Msg;

    }
    /// <summary>
    /// 客户详情
    /// </summary>
    public class CustomerInventory
    {
        /// <summary>
        /// GetCustomerDetail fills every field as text, including the follow-up count in
        /// InventoryTiems and the formatted first-visit date in FirstTackData.
        /// </summary>
        public string ClueName;//姓名

        public string CustomerSex;//性别
        public string CustomerAgeRange;//年龄
        public string InventoryTiems;//盘点次数
        public string InformedWay;//获知信息途径

        public string CustomerState;//客户状态
        public string HouseName;//项目名称
        public string ConsultantName;//置业顾问姓名
        public string FirstTackData;//首次关注日期
        public string Remark;//备注客户信息
        public string IntentionLevel;//意向层级
        public string FirstVisiteWay;//首次到访途径
    }
    /// <summary>
    /// 参数数据
    /// </summary>
    public class ParamsValue
    {
        /// <summary>
        /// The field names match the two columns GetParamsValueByTypeID selects, although that
        /// method returns the raw DataTable.
        /// </summary>
        public string ParamValue;
        public string ParamValueName;
    }
    /// <summary>
    /// 列表page
    /// </summary>
    public class CustomerResult
    {
        /// <summary>
        /// RecordList holds one page of rows, and RecordCount holds the total read from the
        /// procedure's second result set.
        /// </summary>
        public DataTable RecordList;
        public int RecordCount;
    }
    /// <summary>
    /// 统计全部
    /// </summary>
    public class TotalInventory
    {
        /// <summary>
        /// GetTotalInventory creates all three parts before filling them, so none of them is null
        /// in its output.
        /// </summary>
        public LeavelCount LeavelCountInfo;
        public NewCusCount NewCusCountInfo;
        public CusCount CusCountInfo;
    }
    /// <summary>
    /// 跟进中
    /// </summary>
    public class CusCount
    {
        /// <summary>
        /// Counts rows whose TrackTimes is above 1, split by dateRange 0 to 3 into the four period
        /// fields, while CusTotal counts them regardless of dateRange.
        /// </summary>
        public int TodayCusNum;
        public int LastDayCusNum;
        public int WeekCusNum;
        public int MonthCusNum;
        public int CusTotal;
    }
    /// <summary>
    /// 新增
    /// </summary>
    public class NewCusCount
    {
        /// <summary>
        /// Same split as CusCount, but over rows whose TrackTimes is exactly 1.
        /// </summary>
        public int TodayNewCusNum;
        public int LastDayNewCusNum;
        public int WeekNewCusNum;
        public int MonthNewCusNum;
        public int NewCusTotal;
    }
    /// <summary>
    /// 统计
    /// </summary>
    public class LeavelCount
    {
        /// <summary>
        /// LevelANum counts IntentionLevel 1 and 5, LevelBNum, LevelCNum and LevelDNum count 2, 3
        /// and 4, and LevelTotal counts every row.
        /// </summary>
        public int LevelANum;

        public int LevelBNum;

        public int LevelCNum;

        public int LevelDNum;

        public int LevelTotal;
    }
}
