/*
 * Serves a mobile sales client by turning results from the sales, workflow, clue and contract
 * back-end classes into response objects. Most query methods wrap their work in a ResponseData
 * envelope that starts with code "0000" and a success message; any exception caught inside
 * switches it to "4000" and a failure message, sometimes with the exception text added. The to-do
 * summary (MobileMatterQuery) checks the caller's module rights and app role, then calls private
 * helpers. Each helper fetches one row plus a total count and returns a single MobileMatterEntity,
 * or a placeholder entity with count zero. Create and edit operations for contracts, reservations
 * and small reservations flatten the request into one delimited "key=value" string for the
 * back-end call. Many methods also record a page view through MobileSales.AddPageView after or
 * before doing their work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ObteLix.Sales.Sales;
using ObteLix.Sales.SalesGroup;

namespace SydeBex.BLL.Sales
{
    /// <summary>
    /// Keeps no fields and no shared state, so every method stands alone. Every call creates its
    /// own MobileSales, MobileTask, SalesCustomerClue or similar helper, so instances of this class
    /// can be reused or created per request with no difference in behaviour. Several methods depend
    /// on the "IpadPicAddress" app setting to turn stored relative file paths into client URLs, and
    /// on system parameters read through SystemParamValue for day thresholds.
    /// </summary>
    public class MobileSalesBll
    {
        #region mobile index

        /// <summary>
        /// 查询待办事项（代办流程、逾期合同、逾期认购、逾期客户、逾期线索、经纪人推送消息、客户生日）
        /// </summary>
        public ResponseData MobileMatterQuery(long UserID, Entity.Sales.MobilePrecinctQueryEntity query)
        {
            // Pre-fills the envelope as a success with an empty Record list; the catch block below
            // is the only place that turns it into a failure, so a caller sees code "0000" unless
            // an exception escapes one of the helpers.
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // The rights table for the user is read once and filtered in memory below; each
                // DataTable.Select call uses a filter expression on the ModuleID column, and a
                // non-empty result is the only test of whether the matching summary is shown.
                MobileSales ms = new MobileSales();
                DataTable matterRight = ms.GetMatterRight(UserID);
                Entity.Sales.MobileMatterEntity matter = new Entity.Sales.MobileMatterEntity();
                long PrecinctID = query.PrecinctID;

                // Role 0 builds the list from module rights, so its length varies per user; roles
                // 1 and 2 add fixed sets; role 3 and any other value leave Record empty while the
                // response still reports success.
                if (query.AppRoleID == 0)
                {
                    int count = 0;
                    // Each block adds at most one summary entity and bumps the local count. The
                    // third argument is the MatterType tag stored unchanged in the entity, so the
                    // client can tell the summaries apart whatever order they arrive in.
                    if (matterRight.Select("ModuleID = 37").Length > 0)
                    {
                        matter = GetMyWillTimeoutCustomer(UserID, PrecinctID, 1);
                        rm.Record.Add(matter);
                        count++;
                    }

                    if (matterRight.Select("ModuleID = 36").Length > 0)
                    {
                        matter = GetMyTimeoutCustomerClue(UserID, PrecinctID, 2);
                        rm.Record.Add(matter);
                        count++;
                    }

                    if (matterRight.Select("ModuleID = 38").Length > 0)
                    {
                        matter = GetMyNeedTrackCustomer(UserID, PrecinctID, 3);
                        rm.Record.Add(matter);
                        count++;
                    }

                    if (matterRight.Select("ModuleID = 45").Length > 0)
                    {
                        matter = GetMyCustomerBirthday(UserID, PrecinctID, 4);
                        rm.Record.Add(matter);
                        count++;
                    }

                    if (matterRight.Select("ModuleID = 30").Length > 0)
                    {
                        matter = GetMyReminderReserveToContract(UserID, PrecinctID, 5);
                        rm.Record.Add(matter);
                        count++;
                    }

                    if (matterRight.Select("ModuleID = 40").Length > 0)
                    {
                        matter = GetMyReminderReserveSubmitCheck(UserID, PrecinctID, 6);
                        rm.Record.Add(matter);
                        count++;
                    }

                    if (matterRight.Select("ModuleID = 31").Length > 0)
                    {
                        matter = GetMyReminderUnPaidFirstCharge(UserID, PrecinctID, 7);
                        rm.Record.Add(matter);
                        count++;
                    }

                    if (matterRight.Select("ModuleID = 32").Length > 0)
                    {
                        matter = GetMyReminderContractUnPaid(UserID, PrecinctID, 8);
                        rm.Record.Add(matter);
                        count++;
                    }

                    // The workflow summary is added for role 0 whatever rights the user has, so
                    // the count is one more than the number of matched modules. For example,
                    // rights rows only for modules 37 and 30 give three entries and RecordCount 3.
                    matter = GetMyWorkFlow(UserID, 9);
                    rm.Record.Add(matter);
                    count++;

                    // RecordCount is set only in this role branch; the role 1 and role 2 branches
                    // leave it at the value it holds when the envelope is created.
                    rm.RecordCount = count;
                }
                else if (query.AppRoleID == 1) //经纪人
                {
                    // Role 1 gets six entries in a fixed order. Entry 10 merges two
                    // overdue-payment queries through GetMyReminderUnPaid, and entry 11 needs the
                    // push client ID from the query in addition to the user and project.
                    matter = GetMyWorkFlow(UserID, 9);
                    rm.Record.Add(matter);

                    matter = GetMyTimeoutCustomerClue(UserID, PrecinctID, 2);
                    rm.Record.Add(matter);

                    matter = GetMyReminderReserveToContract(UserID, PrecinctID, 5);
                    rm.Record.Add(matter);

                    matter = GetMyReminderUnPaid(UserID, PrecinctID, 10);
                    rm.Record.Add(matter);

                    matter = GetMyCustomerBirthday(UserID, PrecinctID, 4);
                    rm.Record.Add(matter);

                    matter = GetMyPushMessage(UserID, PrecinctID, 11, query.PushClientID);
                    rm.Record.Add(matter);
                }
                else if (query.AppRoleID == 2) //策划
                {
                    // Role 2 gets four entries, ending with the public-clue summary under tag 12,
                    // which searches with IncludeUnderLings set, unlike the self-only clue
                    // queries.
                    matter = GetMyWorkFlow(UserID, 9);
                    rm.Record.Add(matter);

                    matter = GetMyReminderReserveToContract(UserID, PrecinctID, 5);
                    rm.Record.Add(matter);

                    matter = GetMyReminderUnPaid(UserID, PrecinctID, 10);
                    rm.Record.Add(matter);

                    matter = GetPublicClue(UserID, PrecinctID, 12);
                    rm.Record.Add(matter);
                }
                else if (query.AppRoleID == 3) //经理
                {
                }
            }
            catch (Exception ex)
            {
                // Entities added before an exception stay in Record, so a failed response may
                // still carry a partial list; the exception details are not passed to the client
                // here.
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// 查询我的即将超时客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyWillTimeoutCustomer(long UserID, long PrecinctID, int MatterType)
        {
            // Both day counts come from system parameters and are converted with CNullToInt; the
            // first shifts the window back from today, the second sets its width in days.
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            int AfterFirstVisite = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("251030", "1"));
            int BsinessWillTimeOutDay = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("251041", "1"));

            ObteLix.Sales.SalesProcess.SalesCustomerClue clue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            int totalRecordCount = 0;
            // The window starts at now minus AfterFirstVisite days and ends BsinessWillTimeOutDay
            // days later. With 30 and 3 it runs from 30 days ago to 27 days ago. The six MinValue
            // placeholders before it leave those date filters open, and page size 1 with page
            // index 0 fetches one row while totalRecordCount receives the full match count.
            DataTable dt = clue.Query(-1, 0, -1, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, 
                DateTime.Now.AddDays(0 - AfterFirstVisite),
                DateTime.Now.AddDays(0 - AfterFirstVisite + BsinessWillTimeOutDay),
                "1,2,3", "", "", "", "", 0, 0, "", "", "", 
                PrecinctID, UserID, ObteLix.Sales.SalesProcess.EQueryType.Self, true, 
                "", "", "", 0, false, "", 0, 1, 0, out totalRecordCount);
            Entity.Sales.MobileMatterEntity matter;
            // Title fields come from the first row only: clue name, mobile phone and last visit
            // date. MatterCount uses the out total rather than the row count, which is at most 1
            // here.
            if (dt != null && dt.Rows.Count > 0)
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = totalRecordCount;
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ClueName"]);
                matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerMPhone"]);
                matter.MatterTitle3 = COSystemLib.Base.PublicFuction.CNullToDateString(dt.Rows[0]["LastVisitedDate"]);
                // This helper returns project ID 0 and an empty project name, so the client gets
                // no project context with this summary.
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                // With no rows a placeholder entity is returned with count zero and a fixed
                // message in the first title, so the caller always receives an entity it can add
                // to the list.
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有即将超时客户";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的超时未跟情客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyTimeoutCustomerClue(long UserID, long PrecinctID, int MatterType)
        {
            // flag stays 1 unless a clue row is found; it decides at the end whether the entity
            // filled in below is replaced with the empty placeholder.
            int flag = 1;
            Entity.Sales.MobileMatterEntity matter = new Entity.Sales.MobileMatterEntity();
            // 查询该经济人的第一个项目 或者 直接查询出带点击的项目
            long ClickPrecinctID = PrecinctID;
            // When the caller passes project 0, the first project returned by
            // GetHouseByUserOperator is used instead; if that table has no rows, ClickPrecinctID
            // stays 0 and the method falls through to the placeholder.
            if (ClickPrecinctID == 0)
            {
                // 查询经纪人的项目列表
                WyglClass.House.HouseInfo hs = new WyglClass.House.HouseInfo();
                DataTable priTable = hs.GetHouseByUserOperator();
                // Only the first column of the first row is read, and the loop breaks right away,
                // so the table order decides which project becomes the default.
                foreach (DataRow dr in priTable.Rows)
                {
                    ClickPrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dr[0]);
                    break;
                }
            }
            // 指定项目的分组
            if (ClickPrecinctID > 0)
            {
                // The project's sales parameters supply both the opening date and the two clue
                // validity periods used below.
                ObteLix.Sales.SalesProcess.SalesPrecinctParameter sale = new ObteLix.Sales.SalesProcess.SalesPrecinctParameter(ClickPrecinctID); // 项目编号
                ObteLix.Sales.SalesProcess.SalesPrecinctParameterEntity entity = sale.GetParameterValue();

                int CustomerTimeOut = 0;
                // Before the project opens, the before-open validity period applies; from the
                // opening moment on, the after-open period applies. A project opening tomorrow
                // with values 15 and 7 uses 15 days.
                if (entity.PrecinctOpenDate > DateTime.Now)
                {
                    CustomerTimeOut = entity.BeforeOpenClueValidDay; //开盘之前线索有效天数
                }
                else
                {
                    CustomerTimeOut = entity.AfterOpenClueValidDay; //开盘之后线索有效天数
                }
                ObteLix.Sales.SalesProcess.SalesCustomerClue clue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
                int totalRecordCount = 0;
                // Only the upper bound of this date range is set, to now minus CustomerTimeOut
                // days, so a 15-day period selects clues whose date in that slot is on or before
                // 15 days ago. Two filter lists are passed here where the will-timeout query
                // passes one, and one row is fetched with the total count.
                DataTable dt = clue.Query(-1, 0, -1, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.Now.AddDays(0 - CustomerTimeOut), "1,2,3", "1,2,3,4", "", "", "", 0, 0, "", "", "", ClickPrecinctID, UserID, ObteLix.Sales.SalesProcess.EQueryType.Self, true, "", "", "", 0, false, "", 0, 1, 0, out totalRecordCount);
                if (dt != null && dt.Rows.Count > 0)
                {
                    matter.MatterType = MatterType;
                    matter.MatterCount = totalRecordCount;
                    matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ClueName"]);
                    matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerMPhone"]);
                    matter.MatterTitle3 = COSystemLib.Base.PublicFuction.CNullToDateString(dt.Rows[0]["LastVisitedDate"]);
                    // Unlike the other summary helpers, this one returns the resolved project ID
                    // and the project name from the row, so the client can open the list for the
                    // project that was chosen by default.
                    matter.PrecinctID = ClickPrecinctID;
                    matter.PrecinctName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["PrecinctName"]);

                    flag = 0;
                }
            }

            // Reached when no project could be resolved or the query found nothing; the entity
            // built above is discarded and a fresh placeholder with project 0 takes its place.
            if (flag == 1)
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有超时未跟进客户";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的邀约待跟进客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyNeedTrackCustomer(long UserID, long PrecinctID, int MatterType)
        {
            COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            // Only the width of the look-ahead window is needed here, read from the same system
            // parameter the will-timeout query uses.
            int BsinessWillTimeOutDay = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("251041", "1"));

            ObteLix.Sales.SalesProcess.SalesCustomerClue clue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            int totalRecordCount = 0;
            // Both ends are cut to whole days by formatting with ToDateString and parsing back, so
            // with a width of 1 the window runs from today 00:00 to tomorrow 00:00. These two
            // dates sit in a different slot of the Query arguments from the will-timeout window.
            DataTable dt = clue.Query(-1, 0, -1, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, Convert.ToDateTime(COSystemLib.Base.DateTimeExtend.ToDateString(DateTime.Now)),
                Convert.ToDateTime(COSystemLib.Base.DateTimeExtend.ToDateString(DateTime.Now.AddDays(BsinessWillTimeOutDay))), DateTime.MinValue, DateTime.MinValue, "1,2,3", "", "", "", "", 0, 0, "", "", "",
                PrecinctID, UserID, ObteLix.Sales.SalesProcess.EQueryType.Self, true, "", "", "", 0, false, "", 0, 1, 0, out totalRecordCount);
            Entity.Sales.MobileMatterEntity matter;
            if (dt != null && dt.Rows.Count > 0)
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = totalRecordCount;
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ClueName"]);
                matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerMPhone"]);
                // The third title shows the next invite date from the first row, where the other
                // clue summaries show the last visit date.
                matter.MatterTitle3 = COSystemLib.Base.PublicFuction.CNullToDateString(dt.Rows[0]["NextInviteDate"]);
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有邀约待跟进客户";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的客户生日
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyCustomerBirthday(long UserID, long PrecinctID, int MatterType)
        {
            ObteLix.Sales.SalesProcess.SalesCustomerClue clue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            int totalRecordCount = 0;
            // QueryRecentBirthCustomer chooses which customers count as having a recent birthday;
            // this call asks for a page size of 1 at page index 0 and takes the total from the out
            // parameter.
            DataTable dt = clue.QueryRecentBirthCustomer(PrecinctID, UserID, 1, 0, out totalRecordCount);
            Entity.Sales.MobileMatterEntity matter;
            if (dt != null && dt.Rows.Count > 0)
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = totalRecordCount;
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ClueName"]);
                matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerMPhone"]);
                DateTime Birthday = COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[0]["Birthday"]);
                // Moves the stored birthday into the current year by adding the year difference.
                // DateTime.AddYears turns 29 February into 28 February when the target year is not
                // a leap year.
                DateTime birthdayThisYear = Birthday.AddYears(DateTime.Now.Year - Birthday.Year);
                // Today's midnight minus this year's birthday gives a signed whole-day difference,
                // and the absolute value is kept. A birthday on 10 March checked on 7 March gives
                // -3, then 3.
                int DaysRemain = (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00")) - birthdayThisYear).Days;
                DaysRemain = Math.Abs(DaysRemain);
                string MatterTitle3 = "";
                // After Math.Abs the value is never negative, so the two branches cover every
                // case: zero produces the "birthday today" text and any other value produces the
                // "N days left" text with the number filled in.
                if (DaysRemain == 0)
                {
                    MatterTitle3 = "今天生日";
                }
                else if (DaysRemain > 0)
                {
                    MatterTitle3 = "还有" + DaysRemain + "天生日";
                }

                matter.MatterTitle3 = MatterTitle3;
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有客户生日提醒";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的流程
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyWorkFlow(long UserID, int MatterType)
        {
            // The task list is not paged here, so MatterCount is the full number of rows returned,
            // and the first title is the first task's description.
            MobileTask mt = new MobileTask();
            DataTable dt = mt.GetTaskListByAccount(UserID); //查询流程
            Entity.Sales.MobileMatterEntity matter;
            if (dt != null && dt.Rows.Count > 0)
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = dt.Rows.Count;
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Description"]);
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有需要您审批的流程";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的逾期未签约客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyReminderReserveToContract(long UserID, long PrecinctID, int MatterType)
        {
            MobileSales ms = new MobileSales();
            int count = 0;
            // MobileReserveSearch is called with empty text filters, the not-yet-contracted search
            // source, page size 1 and page index 0, so only the first matching reservation is read
            // while count receives the total.
            DataTable dt = ms.MobileReserveSearch(PrecinctID, "", "", "", 0, "", "", (int)Entity.Sales.ESearchResource.NotToContract, UserID, 1, 0, out count);

            Entity.Sales.MobileMatterEntity matter;
            if (dt != null && dt.Rows.Count > 0)
            {
                //获取第一行数据
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = count;
                // Removes the "->" separators from the stored house path before display. A value
                // such as "A->B->101" becomes "AB101".
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]).Replace("->", "");
                matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有逾期未签约客户";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的预订超时提醒客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyReminderReserveSubmitCheck(long UserID, long PrecinctID, int MatterType)
        {
            MobileSales ms = new MobileSales();
            int count = 0;
            // Same shape as the contract-overdue summary, but with the untreated search source, so
            // it reports reservations in that state for the user and project.
            DataTable dt = ms.MobileReserveSearch(PrecinctID, "", "", "", 0, "", "", (int)Entity.Sales.ESearchResource.Untreated, UserID, 1, 0, out count);

            Entity.Sales.MobileMatterEntity matter;
            if (dt != null && dt.Rows.Count > 0)
            {
                //获取第一行数据
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = count;
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]).Replace("->", "");
                matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有预订超时提醒客户";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的逾期未交首付提醒客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyReminderUnPaidFirstCharge(long UserID, long PrecinctID, int MatterType)
        {
            MobileSales ms = new MobileSales();
            int count = 0;
            // Searches contracts instead of reservations, with the first-charge-unpaid source; the
            // first row's house name and customer name become the titles.
            DataTable dt = ms.MobileContractSearch(PrecinctID, "", "", "", 0, "", "", (int)Entity.Sales.ESearchResource.UnFirstCharge, UserID, 1, 0, out count);

            Entity.Sales.MobileMatterEntity matter;
            if (dt != null && dt.Rows.Count > 0)
            {
                //获取第一行数据
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = count;
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]).Replace("->", "");
                matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有逾期未交首付客户";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的逾期未交清房款提醒客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyReminderContractUnPaid(long UserID, long PrecinctID, int MatterType)
        {
            MobileSales ms = new MobileSales();
            int count = 0;
            // Same contract search as the first-charge summary but with the unpaid-contract
            // source; GetMyReminderUnPaid combines the two.
            DataTable dt = ms.MobileContractSearch(PrecinctID, "", "", "", 0, "", "", (int)Entity.Sales.ESearchResource.UnContractPaid, UserID, 1, 0, out count);

            Entity.Sales.MobileMatterEntity matter;
            if (dt != null && dt.Rows.Count > 0)
            {
                //获取第一行数据
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = count;
                matter.MatterTitle1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]).Replace("->", "");
                matter.MatterTitle2 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            else
            {
                matter = new Entity.Sales.MobileMatterEntity();
                matter.MatterType = MatterType;
                matter.MatterCount = 0;
                matter.MatterTitle1 = "当前没有逾期未交清房款客户";
                matter.MatterTitle2 = "";
                matter.MatterTitle3 = "";
                matter.PrecinctID = 0;
                matter.PrecinctName = "";
            }
            return matter;
        }

        /// <summary>
        /// 查询我的逾期未付款客户
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyReminderUnPaid(long UserID, long PrecinctID, int MatterType)
        {
            // Both queries run every time with the same MatterType, so the merged entity keeps one
            // tag. Each call does its own database round trip.
            Entity.Sales.MobileMatterEntity matter1 = GetMyReminderUnPaidFirstCharge(UserID, PrecinctID, MatterType);
            Entity.Sales.MobileMatterEntity matter2 = GetMyReminderContractUnPaid(UserID, PrecinctID, MatterType);
            Entity.Sales.MobileMatterEntity matter = matter1;
            // Merging rules: if the first-charge count is 0 the contract-unpaid entity is used as
            // is; if both are non-zero the first-charge entity keeps its titles and gets the sum.
            // Counts 3 and 2 give 5, titled with the first-charge customer. A non-zero first count
            // with a zero second count returns the first entity unchanged.
            if (matter1.MatterCount == 0)
            {
                matter = matter2;
            }
            else if (matter2.MatterCount != 0)
            {
                matter.MatterCount = matter.MatterCount + matter2.MatterCount;
            }
            // When both counts are zero, the placeholder text from whichever entity was chosen is
            // replaced by one combined "no overdue payment" message.
            if (matter.MatterCount == 0)
            {
                matter.MatterTitle1 = "当前没有逾期未付款客户";
            }

            return matter;
        }

        /// <summary>
        /// 查询我的推送消息
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetMyPushMessage(long UserID, long PrecinctID, int MatterType, string PushClientID)
        {
            // Only MatterType is set up front; if the data set does not hold exactly two tables,
            // the entity is returned with its titles and count left at their defaults.
            Entity.Sales.MobileMatterEntity matter = new Entity.Sales.MobileMatterEntity() { MatterType = MatterType };
            // Asks for unread messages only, one per page, for this push client, project and user;
            // the result is expected as a page table followed by a one-cell total table.
            DataSet ds = new MobileSales().GetMessageList(new Entity.Sales.MsssageQuery()
            {
                PushClientID = PushClientID,
                PrecinctID = PrecinctID,
                IsRead = 0,
                UserID = UserID,
                PageSize = 1
            });
            if (ds.Tables.Count == 2)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                   
                    WyglClass.Tenement.CustomerInfo info = new WyglClass.Tenement.CustomerInfo();
                    // The page table is first passed through DecryptPhoneForSales, and the clue
                    // name and phone are read from the first row of the returned table.
                    DataRow dr = info.DecryptPhoneForSales(ds.Tables[0]).Rows[0];
                    matter.MatterTitle1 = dr["ClueName"].ToString();
                    matter.MatterTitle2 = dr["CustomerMPhone"].ToString();
                }
                else
                {
                    matter.MatterTitle1 = "当前没有工作提醒";
                }
                // The count is read from the second table's first cell even when the first table
                // is empty, so the badge can show zero next to the fallback text.
                matter.MatterCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            return matter;
        }

        /// <summary>
        /// 查询公客
        /// </summary>
        private Entity.Sales.MobileMatterEntity GetPublicClue(long UserID, long PrecinctID, int MatterType)
        {
            // The filter asks for public clues within the project and includes the user's
            // subordinates, unlike the other clue summaries, which query the user's own records.
            ObteLix.Sales.SalesProcess.SalesClueQuery qe = new ObteLix.Sales.SalesProcess.SalesClueQuery();
            qe.UserID = UserID;
            qe.IncludeUnderLings = 1;
            qe.PrecinctID = PrecinctID;
            qe.IsPublic = 1;

            int count;
            ObteLix.Sales.SalesProcess.SalesCustomerClue sc = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            // Fetches one row on page 0; the fifth argument selects the public-clue mode noted
            // inline, and count receives the total number of matches.
            DataTable dt = sc.Query(qe, ObteLix.Sales.SalesProcess.EQueryType.Self, 1, 0, 1/*查询公客*/, out count);

            Entity.Sales.MobileMatterEntity matter = new Entity.Sales.MobileMatterEntity() { MatterType = MatterType };
            // dt is used without a null check here; a row gives the clue name and phone as titles,
            // otherwise only the empty message is set and MatterCount keeps its default.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                matter.MatterCount = count;
                matter.MatterTitle1 = dr["ClueName"].ToString();
                matter.MatterTitle2 = dr["CustomerMPhone"].ToString();
            }
            else
            {
                matter.MatterTitle1 = "当前没有公客";
            }

            return matter;
        }

        /// <summary>
        /// 待办流程
        /// </summary>
        public ResponseData MobileWorkFlowQuery(long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // Returns the full pending-task list for the account, one MobileWorkFlowEntity per
                // row, and RecordCount is the number of rows returned.
                MobileTask mt = new MobileTask();
                DataTable dt = mt.GetTaskListByAccount(UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileWorkFlowEntity entity = new Entity.Sales.MobileWorkFlowEntity();
                        entity.TaskID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["TaskID"]);
                        entity.StepID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["StepID"]);
                        entity.ProcessName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ProcessName"]);
                        entity.Description = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Description"]);
                        entity.OwnerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["OwnerDisplayName"]);
                        // ReceiveAt is converted with Convert.ToDateTime and formatted by
                        // MobileTask.GetDateTimeDisplayStr; a value that cannot be converted
                        // throws, and the catch turns the response into a failure.
                        entity.ReceiveAt = mt.GetDateTimeDisplayStr(Convert.ToDateTime(dt.Rows[i]["ReceiveAt"]));
                        rm.Record.Add(entity);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            // The page view is recorded after the try block, so it is logged whether or not the
            // query succeeded.
            MobileSales ms = new MobileSales();
            ms.AddPageView((int)Entity.Sales.EMobilePageName.ToDoProcess, "待办流程");
            return rm;
        }

        /// <summary>
        /// app我的预定
        /// </summary>
        public ResponseData MobileReserveQuery(Entity.Sales.MobileReserveQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                int TotalRecordCount = 0;
                // Every filter in the request is passed straight through, together with the
                // caller's UserID and the request's paging values; TotalRecordCount receives the
                // number of matches across all pages.
                DataTable dt = ms.MobileReserveSearch(qe.PrecinctID, qe.HouseCustomerName, qe.BStatus, qe.IsSubmitCheck, qe.BusinessUserID, qe.BeginReserveDate, qe.EndReserveDate, qe.SearchSource, UserID, qe.PageSize, qe.PageIndex, out TotalRecordCount);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        Entity.Sales.MobileReserveEntity reserve = new Entity.Sales.MobileReserveEntity();
                        reserve.ID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[j]["ID"]);
                        reserve.HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["HouseName"]);
                        reserve.CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["CustomerName"]);
                        reserve.ReserveDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["ReserveDate"]);
                        reserve.BusinessUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["BusinessUserName"]);
                        reserve.EarnestSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["EarnestSum"]);
                        reserve.IsNegative = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[j]["IsNegative"]);
                        rm.Record.Add(reserve);
                    }
                }
                // RecordCount is the total over all pages, not the number of entities in this
                // page. With page size 20 and 45 matches, a page carries at most 20 entities while
                // RecordCount is 45.
                rm.RecordCount = TotalRecordCount;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.MyReserve, "我的预定页面");
            return rm;
        }

        /// <summary>
        /// app我的签约
        /// </summary>
        public ResponseData MobileContractQuery(Entity.Sales.MobileContractQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                int TotalRecordCount = 0;
                // Mirrors the reservation list: the same filters, with contract dates in place of
                // reserve dates, and ActualChargeSum in place of the earnest sum.
                DataTable dt = ms.MobileContractSearch(qe.PrecinctID, qe.HouseCustomerName, qe.BStatus, qe.IsSubmitCheck, qe.BusinessUserID, qe.BeginContractDate, qe.EndContractDate, qe.SearchSource, UserID, qe.PageSize, qe.PageIndex, out TotalRecordCount);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileContractEntity entity = new Entity.Sales.MobileContractEntity();
                        entity.ID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["ID"]);
                        entity.HouseName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                        entity.CustomerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                        entity.ContractDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ContractDate"]);
                        entity.BusinessUserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["BusinessUserName"]);
                        entity.ActualChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["ActualChargeSum"]);
                        entity.IsNegative = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["IsNegative"]);
                        rm.Record.Add(entity);
                    }
                }
                // Like the reservation list, the total comes from the out parameter, so the client
                // can work out paging even when the current page holds no rows.
                rm.RecordCount = TotalRecordCount;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.MyContract, "我的签约页面");
            return rm;
        }

        /// <summary>
        /// 查询团队、经纪人列表
        /// </summary>
        public ResponseData QuerySalesGroupUser(Entity.Sales.ConsultantQuery qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                SalesGroup2Consultant g2c = new SalesGroup2Consultant();
                // Loads the groups and consultants visible to the caller for the given project and
                // query type; each row becomes one ConsultantEntity that carries both group and
                // consultant fields.
                DataTable dt = g2c.QueryByPrecinctUser(qe.PrecinctID, qe.QueryType, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        Entity.Sales.ConsultantEntity con = new Entity.Sales.ConsultantEntity();
                        con.GroupID = COSystemLib.Base.PublicFuction.CNullToInt64(row["SalesGroupID"]);
                        con.GroupName = row["GroupName"].ToString();
                        con.ConsultantID = COSystemLib.Base.PublicFuction.CNullToInt64(row["ConsultantID"]);
                        con.ConsultantName = row["UserName"].ToString();
                        con.ConsultantAccount = row["Account"].ToString();
                        con.MobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(row["MobilePhone"]);
                        int userstatus = COSystemLib.Base.PublicFuction.CNullToInt(row["UserStatus"]);
                        // A status of 0, which includes a value CNullToInt turned into 0, is sent
                        // as 1; any other status is passed through unchanged. RecordCount is not
                        // set by this method.
                        if (userstatus == 0)
                        {
                            userstatus = 1; //设置为在职
                        }
                        con.UserStatus = userstatus;
                        rm.Record.Add(con);
                    }
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app销售、回款完成指标排名统计
        /// </summary>
        public ResponseData MobileSalesIndexQuery(Entity.Sales.MobileIndexTypeQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                // The year passed is always the current calendar year; the rows hold target,
                // completed value, completion rate and month, and are returned in the order the
                // query gives.
                DataTable dt = ms.MobileSalesIndexQuery(qe.PrecinctID, qe.IndexType, DateTime.Now.Year, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    int j = 0;
                    for (j = 0; j < dt.Rows.Count; j++)
                    {
                        Entity.Sales.MobileSalesIndexEntity sales = new Entity.Sales.MobileSalesIndexEntity();
                        sales.IndexValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["IndexValue"]);
                        sales.CompleteValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[j]["CompleteValue"]);
                        sales.CompleteRate = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[j]["CompleteRate"]);
                        sales.MonthValue = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[j]["MonthValue"]);
                        rm.Record.Add(sales);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app认购求和
        /// </summary>
        public ResponseData MobileSalesIndexReserveQuery(Entity.Sales.MobileSumTypeQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                // This and the two methods that follow share the same row shape, a SumValueType
                // tag with a SumValue; only the back-end query differs (reservations, contracts,
                // payments).
                DataTable dt = ms.MobileSalesIndexReserveQuery(qe.PrecinctID, qe.SumType, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileSalesSumEntity sales = new Entity.Sales.MobileSalesSumEntity();
                        sales.SumValueType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["SumValueType"]);
                        sales.SumValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["SumValue"]);
                        rm.Record.Add(sales);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app签约求和
        /// </summary>
        public ResponseData MobileSalesIndexContractQuery(Entity.Sales.MobileSumTypeQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                DataTable dt = ms.MobileSalesIndexContractQuery(qe.PrecinctID, qe.SumType, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileSalesSumEntity sales = new Entity.Sales.MobileSalesSumEntity();
                        sales.SumValueType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["SumValueType"]);
                        sales.SumValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["SumValue"]);
                        rm.Record.Add(sales);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app款项回款求和
        /// </summary>
        public ResponseData MobileSalesIndexPaidQuery(Entity.Sales.MobileSumTypeQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                DataTable dt = ms.MobileSalesIndexPaidQuery(qe.PrecinctID, qe.SumType, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileSalesSumEntity sales = new Entity.Sales.MobileSalesSumEntity();
                        sales.SumValueType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["SumValueType"]);
                        sales.SumValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["SumValue"]);
                        rm.Record.Add(sales);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app销售简报首页-即将开盘/开盘销售/收藏项目/最新项目
        /// </summary>
        public ResponseData MobileSalesIndexStoreQuery(Entity.Sales.MobilePrecinctQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                // Reuses MobileSalesSumEntity for the home-page store figures, so the client reads
                // them by SumValueType the same way as the other sum queries.
                DataTable dt = ms.MobileSalesIndexStoreQuery(qe.PrecinctID, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileSalesSumEntity sales = new Entity.Sales.MobileSalesSumEntity();
                        sales.SumValueType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["SumValueType"]);
                        sales.SumValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["SumValue"]);
                        rm.Record.Add(sales);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app项目排名统计首页-销售、认购、回款
        /// </summary>
        public ResponseData MobileSalesPrecinctRankQuery(Entity.Sales.MobileSalesPrecinctRankQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                // The project ranking covers all projects the caller can see, filtered by business
                // type, sum type and the statistics date range; each row becomes a name and value
                // pair.
                DataTable dt = ms.MobileSalesPrecinctRankQuery(qe.BusinessType, qe.SumType, qe.StatisticsBeginDate, qe.StatisticsEndDate, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileSalesRankEntity rank = new Entity.Sales.MobileSalesRankEntity();
                        rank.SumValueName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["SumValueName"]);
                        rank.SumValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["SumValue"]);
                        rm.Record.Add(rank);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app经纪人排名统计首页-销售、认购、回款
        /// </summary>
        public ResponseData MobileSalesBrokerRankQuery(Entity.Sales.MobileSalesBrokerRankQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                // The consultant ranking adds a project filter to the same inputs and uses the
                // same name and value entity.
                DataTable dt = ms.MobileSalesBrokerRankQuery(qe.PrecinctID, qe.BusinessType, qe.SumType, qe.StatisticsBeginDate, qe.StatisticsEndDate, UserID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Entity.Sales.MobileSalesRankEntity rank = new Entity.Sales.MobileSalesRankEntity();
                        rank.SumValueName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["SumValueName"]);
                        rank.SumValue = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["SumValue"]);
                        rm.Record.Add(rank);
                    }
                    rm.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        /// <summary>
        /// app项目收藏、取消收藏
        /// </summary>
        public ResponseData MobileSalesPrecinctAttention(Entity.Sales.MobileSalesPrecinctAttentionEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            // This check sits outside the try block, so project 0 reaches the caller as an
            // exception instead of a "4000" response.
            if (qe.PrecinctID == 0)
            {
                throw new Exception("项目ID为0不能保存");
            }
            try
            {
                MobileSales ms = new MobileSales();
                // OperateType is passed through unchanged; the back-end method decides between
                // adding and removing the favourite, and its error message is added to the failure
                // text.
                ms.MobileSalesPrecinctAttention(qe.PrecinctID, qe.OperateType, UserID);
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 查询用户项目列表
        /// </summary>
        public ResponseData GetPrecinctByUserID(long UserID, int showCompany)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileSales ms = new MobileSales();
                DataTable dt = ms.GetPrecinctByUserID(UserID);
                // When showCompany is 1, a pseudo-project with ID 0 is put first, named from a
                // system parameter's value name, so the client can offer a whole-company choice
                // before the real projects.
                if (showCompany == 1)
                {
                    string celueCompany = new COSystemLib.Ado.SystemParamValue().getParamValueName("251104", "1");
                    rm.Record.Add(new Entity.Sales.PrecinctEntity()
                    {
                        PrecinctID = 0,
                        PrecinctName = celueCompany,
                    });
                }
                foreach (DataRow dr in dt.Rows)
                {
                    Entity.Sales.PrecinctEntity project = new Entity.Sales.PrecinctEntity();
                    project.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ID"]);
                    project.PrecinctName = dr["ResName"].ToString();
                    project.PY = dr["py"].ToString();
                    // IsAttention is true only when the column's text is exactly "1"; any other
                    // value, including an empty one, reads as false.
                    project.IsAttention = dr["IsAttention"].ToString() == "1";
                    project.AreaID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["AreaID"]);
                    project.AreaName = dr["AreaName"].ToString();
                    project.PrecinctOrder = dr["PrecinctOrder"].ToString();

                    project.AreaOrder = COSystemLib.Base.PublicFuction.CNullToInt(dr["AreaOrder"]);

                    rm.Record.Add(project);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }

            return rm;
        }

        #endregion

        #region 求和类接口

        /// <summary>
        /// prcs_JJR_Tongji_Move1.aspx 求和接口
        /// </summary>
        public List<Entity.Sales.ClueSumEntity> GetTrackSum(long UserID, Entity.Sales.ClueSumQuery query)
        {
            // A zero UserID in the query is replaced with the caller's ID, which changes the query
            // object the caller passed in. The same defaulting appears in several sum methods
            // below.
            if (query.UserID == 0)
            {
                query.UserID = UserID;
            }
            MobileSales ms = new MobileSales();
            DataTable dt = ms.GetTrackSum(query);
            // The LINQ projection is deferred, so rows are converted only at ToList, after the
            // page view has been recorded; a conversion error surfaces after the view is logged.
            var data = from row in dt.Rows.Cast<DataRow>()
                       select new Entity.Sales.ClueSumEntity
                       {
                           TypeID = COSystemLib.Base.PublicFuction.CNullToInt(row["VisiteWay"]),
                           Count = COSystemLib.Base.PublicFuction.CNullToInt(row["Count"]),
                       };
            ms.AddPageView((int)Entity.Sales.EMobilePageName.CustomerHome, "客户首页");
            return data.ToList();
        }

        #endregion

        #region 客户列表接口

        /// <summary>
        /// 客户列表
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SimpleClueEntity> GetClueList(long UserID, Entity.Sales.ClueListQuery qe)
        {
            // The group ID text is converted through CNullToInt and kept as a long. It is used
            // only to decide whether a group filter applies; the original text is what gets passed
            // on.
            long GroupID = COSystemLib.Base.PublicFuction.CNullToInt(qe.GroupID);
            // Looking at another broker replaces the user ID. Subordinates are included only when
            // neither a broker nor a group is chosen. Group IDs that convert to zero or less are
            // sent as an empty string. Asking for public clues sets HasValidTrack to 2.
            ObteLix.Sales.SalesProcess.SalesClueQuery query = new ObteLix.Sales.SalesProcess.SalesClueQuery()
            {
                LastVisitedBeginDate = qe.LastVisitedBeginDate,
                LastVisitedEndDate = qe.LastVisitedEndDate,
                CustomerState = qe.CustomerState,
                IntentionLevel = qe.IntentionLevel,
                FirstVisiteBeginDate = qe.FirstVisiteBeginDate,
                FirstVisiteEndDate = qe.FirstVisiteEndDate,
                CustomerName = qe.CustomerName,
                PrecinctID = qe.PrecinctID,
                UserID = qe.BrokerUserID == 0 ? UserID : qe.BrokerUserID,
                IncludeUnderLings = qe.BrokerUserID == 0 && GroupID == 0 ? 1 : 0,//既不查看经纪人也不查看团队时包含下属
                GroupID = GroupID <= 0 ? "" : qe.GroupID,
                FirstVisiteWay = COSystemLib.Base.PublicFuction.CNullToInt(qe.FirstVisiteWay),
                HasValidTrack = qe.IsPublic == 1 ? 2 : 0, //公客列表通过HasValidTrack标志查询公客
            };
            ObteLix.Sales.SalesProcess.SalesCustomerClue client = new ObteLix.Sales.SalesProcess.SalesCustomerClue();

            int totalRecordCount;
            DataTable dt;

            // The first four search sources repeat the index-page summary queries with real
            // paging. They use only the built query's project and user, so the name, state, level
            // and date filters above apply only to the default branch.
            if (qe.SearchSource == (int)Entity.Sales.EMobileSearchSource.WillTimeoutCustomer)
            {
                COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
                int AfterFirstVisite = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("251030", "1"));
                int BsinessWillTimeOutDay = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("251041", "1"));
                // Same window as GetMyWillTimeoutCustomer: with 30 and 3 it selects the range from
                // 30 days ago to 27 days ago, but uses the requested page size and page instead of
                // a single row.
                dt = client.Query(-1, 0, -1, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue,
                           DateTime.Now.AddDays(0 - AfterFirstVisite),
                           DateTime.Now.AddDays(0 - AfterFirstVisite + BsinessWillTimeOutDay),
                           "1,2,3", "", "", "", "", 0, 0, "", "", "",
                           query.PrecinctID, query.UserID, ObteLix.Sales.SalesProcess.EQueryType.Self, true, "", "", "", 0, false, "", 0, qe.PageSize, qe.CurrentPage, out totalRecordCount);
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.WillTimeoutCustomer, "即将超时客户");
            }
            else if (qe.SearchSource == (int)Entity.Sales.EMobileSearchSource.TimeoutCustomer)
            {
                // Uses the project from the request as is; unlike the index summary, project 0 is
                // not replaced by the user's first project.
                long CurrentPrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(query.PrecinctID);
                ObteLix.Sales.SalesProcess.SalesPrecinctParameter sale = new ObteLix.Sales.SalesProcess.SalesPrecinctParameter(CurrentPrecinctID); // 项目编号
                ObteLix.Sales.SalesProcess.SalesPrecinctParameterEntity entity = sale.GetParameterValue();

                int CustomerTimeOut = 0;
                if (entity.PrecinctOpenDate > DateTime.Now)
                {
                    CustomerTimeOut = entity.BeforeOpenClueValidDay; //开盘之前线索有效天数
                }
                else
                {
                    CustomerTimeOut = entity.AfterOpenClueValidDay; //开盘之后线索有效天数
                }
                dt = client.Query(-1, 0, -1, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.Now.AddDays(0 - CustomerTimeOut), "1,2,3", "1,2,3,4", "", "", "", 0, 0, "", "", "", CurrentPrecinctID, query.UserID, ObteLix.Sales.SalesProcess.EQueryType.Self, true, "", "", "", 0, false, "", 0, qe.PageSize, qe.CurrentPage, out totalRecordCount);
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.TimeoutCustomer, "超时未跟进客户");
            }
            else if (qe.SearchSource == (int)Entity.Sales.EMobileSearchSource.InviteToTrack)
            {
                COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
                int BsinessWillTimeOutDay = COSystemLib.Base.PublicFuction.CNullToInt(spv.getParamValue("251041", "1"));
                // The window is today 00:00 to midnight after the look-ahead days, as in
                // GetMyNeedTrackCustomer, with the requested paging.
                dt = client.Query(-1, 0, -1, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, Convert.ToDateTime(COSystemLib.Base.DateTimeExtend.ToDateString(DateTime.Now)), 
                    Convert.ToDateTime(COSystemLib.Base.DateTimeExtend.ToDateString(DateTime.Now.AddDays(BsinessWillTimeOutDay))), DateTime.MinValue, DateTime.MinValue, "1,2,3", "", "", "", "", 0, 0, "", "", "",
                    query.PrecinctID, query.UserID, ObteLix.Sales.SalesProcess.EQueryType.Self, true, "", "", "", 0, false, "", 0, qe.PageSize, qe.CurrentPage, out totalRecordCount);
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.InviteToTrack, "邀约待跟进客户");
            }
            else if (qe.SearchSource == (int)Entity.Sales.EMobileSearchSource.Birthday)
            {
                dt = client.QueryRecentBirthCustomer(query.PrecinctID, query.UserID, qe.PageSize, qe.CurrentPage, out totalRecordCount);
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.BirthdayCustomer, "客户生日提醒");
            }
            else
            {
                // The default branch is the only one that passes the full SalesClueQuery and the
                // client's OrderBy value; it is logged as the "my customers" page.
                dt = client.Query(query, ObteLix.Sales.SalesProcess.EQueryType.Self, qe.PageSize, qe.CurrentPage, qe.OrderBy, out totalRecordCount);
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.MyCustomer, "我的客户");
            }
            // NSList is built straight from the DataTable, and RecodeCount carries the total
            // across pages from whichever branch ran.
            COSystemLib.Base.NSList<Entity.Sales.SimpleClueEntity> list = new COSystemLib.Base.NSList<Entity.Sales.SimpleClueEntity>(dt);
            list.RecodeCount = totalRecordCount;
            return list;
        }

        #endregion

        #region 客户接口

        /// <summary>
        /// 新增客户
        /// </summary>
        public long AddClue(Entity.Sales.ClueAddEntity entity)
        {
            // An empty InformedWay is set to "13" before the clue entity is built, so the ToString
            // call in the initializer below never runs on null.
            if (string.IsNullOrEmpty(entity.InformedWay))
            {
                entity.InformedWay = "13"; //app录入客户
            }
            // The entity is built before any validation, using the request's UserID as consultant
            // and today's date, and it marks the clue as coming from mobile on channel 1. The
            // SourceType 4 branch below overwrites several of these fields.
            ObteLix.Sales.SalesProcess.SalesClueEntity cluedata = new ObteLix.Sales.SalesProcess.SalesClueEntity()
            {
                ID = 0,
                PrecinctID = entity.PrecinctID,
                ClueDate = DateTime.Now.ToString("yyyy-MM-dd"),
                ClueName = entity.CustomerName,
                CustomerSex = entity.CustomerSex,
                CustomerMPhone = entity.MobilePhone,
                CustomerMPhone2 = entity.MobilePhone2,
                InformedWay = entity.InformedWay.ToString(),
                VisiteWay = entity.FirstVisiteWay,
                IntentionLevel = entity.IntentionLevel,
                CustomerState = entity.CustomerState,
                ConsultantID = entity.UserID,
                FirstVisiteWay = entity.FirstVisiteWay,
                FirstContactDate = DateTime.Now.ToString(),
                IsFromMobile = 1,
                Channel = 1,
            };
            
            // The phone checks run for every source type. They reject an empty number and any
            // number containing a plain space character; other whitespace is not checked here.
            if (string.IsNullOrEmpty(entity.MobilePhone))
            {
                throw new Exception("手机号码不能为空！");
            }
            if (entity.MobilePhone.IndexOf(" ") != -1)
            {
                throw new Exception("手机号码不能有空格！");
            }

            
            // Source type 4 requires a positive project and consultant, a name, sex 1 or 2 and
            // first contact way 1, 2 or 3. Empty first contact and invite dates default to now in
            // "yyyy-MM-dd HH:mm:ss" form.
            if (entity.SourceType == 4) //经纪通录入客户
            {
                if (!(entity.PrecinctID > 0))
                {
                    throw new Exception("项目ID必须大于0！");
                }
                if (!(entity.ConsultantID > 0))
                {
                    throw new Exception("内部经纪人ID必须大于0！");
                }
                if (string.IsNullOrEmpty(entity.CustomerName))
                {
                    throw new Exception("客户名称不能为空！");
                }
                if (entity.CustomerSex != 1 && entity.CustomerSex != 2)
                {
                    throw new Exception("客户性别不正确！");
                }
                if (entity.FirstVisiteWay != 1 && entity.FirstVisiteWay != 2 && entity.FirstVisiteWay != 3)
                {
                    throw new Exception("首次接触方式不正确！");
                }
                if (string.IsNullOrEmpty(entity.FirstContactDate))
                {
                    entity.FirstContactDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (string.IsNullOrEmpty(entity.InviteDate))
                {
                    entity.InviteDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }

                //新增
                if (entity.FirstVisiteWay == 2) 
                {
                    cluedata.CustomerState = 2; //2来电
                }
                else
                {
                    cluedata.CustomerState = 1; //1 来访
                }
                // In this branch the clue belongs to the request's ConsultantID rather than its
                // UserID. The clue date, first contact date and last visit date all take the same
                // first contact value, and IsFromMobile is replaced by the channel enum value.
                cluedata.ConsultantID = entity.ConsultantID;
                cluedata.IsFromMobile = (int)Entity.Sales.ESalesMobileChannel.XZJJT;
                cluedata.ClueDate = entity.FirstContactDate;
                cluedata.FirstContactDate = entity.FirstContactDate;
                cluedata.Remark = entity.Remark;
                cluedata.LastVisitedDate = entity.FirstContactDate;
            }

            ObteLix.Sales.SalesProcess.SalesCustomerClue client = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            // An empty InviteDate falls back to the current time; for source type 4 it has already
            // been filled in above. The new clue ID is returned, and the page view is recorded
            // only after the add call returns.
            long rs = client.AddClueInfoForMobile(cluedata, 0, entity.TalkContent, string.IsNullOrEmpty(entity.InviteDate) ? DateTime.Now.ToString() : entity.InviteDate);

            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.NewClue, "新增客户页面");
            return rs;
        }

        /// <summary>
        /// 获取客户详情
        /// </summary>
        public ObteLix.Sales.SalesProcess.SalesClueDetailEntity GetClueInfo(long ClueID)
        {
            ObteLix.Sales.SalesProcess.SalesCustomerClue clue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            ObteLix.Sales.SalesProcess.SalesClueDetailEntity sc = clue.GetClueDetail(ClueID);
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.ClueDetail, "客户详情页面");
            return sc;
        }

        /// <summary>
        /// 编辑客户
        /// </summary>
        public COSystemLib.Base.ReturnCode UpdateClueInfo(Dictionary<string, string> dic)
        {
            // Validation throws ordinary exceptions straight to the caller; this method has no
            // response envelope.
            if (!dic.ContainsKey("ID"))
            {
                throw new Exception("线索编号不能为空！");
            }
            // The ID text is converted through CNullToInt, and the stored clue is loaded first so
            // that the duplicate checks below can compare against the current values.
            long ClueID = COSystemLib.Base.PublicFuction.CNullToInt(dic["ID"]);
            ObteLix.Sales.SalesProcess.SalesCustomerClue SalesCustomerClue = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            ObteLix.Sales.SalesProcess.SalesClueDetailEntity le = SalesCustomerClue.GetClueDetail(ClueID);
            if(le == null) 
            {
                throw new Exception("线索不存在！");
            }

            // A dictionary holding only the ID means nothing to change, so code 100 is returned
            // without touching the data or recording a page view.
            int cols = dic.Count;
            if (cols == 1) //不修改，直接返回
            {
                return new COSystemLib.Base.ReturnCode() { Code = 100 };
            }
            else
            {
                // 判断客户手机号码是否重复
                if (dic.ContainsKey("CustomerMPhone"))
                {
                    string CustomerMPhone = dic["CustomerMPhone"];
                    // The duplicate check runs only when the submitted primary phone differs from
                    // the stored one; resubmitting the same number never fails. The detail entity
                    // is cast to SalesClueEntity to reach the phone, project and consultant
                    // fields.
                    bool flag = ((ObteLix.Sales.SalesProcess.SalesClueEntity)le).CustomerMPhone != CustomerMPhone;
                    if (flag)
                    {
                        // Any existing clue in the same project with the new number blocks the
                        // update, whoever owns it.
                        DataTable dt = SalesCustomerClue.Query(CustomerMPhone, ((ObteLix.Sales.SalesProcess.SalesClueEntity)le).PrecinctID);
                        if (dt.Rows.Count > 0)
                        {
                            throw new Exception("更新失败！系统已经存在手机号码为" + CustomerMPhone + "的客户");
                        }
                    }
                }

                // A non-empty second phone is looked up within the same project; only the first
                // matching row's consultant is compared, and a match owned by the same consultant
                // is allowed.
                if (dic.ContainsKey("CustomerMPhone2") && !string.IsNullOrEmpty(dic["CustomerMPhone2"]))
                {
                    ObteLix.Sales.SalesProcess.SalesCustomerClue SalesCustomerClueOther = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
                    DataTable dt = SalesCustomerClueOther.Query(dic["CustomerMPhone2"], ((ObteLix.Sales.SalesProcess.SalesClueEntity)le).PrecinctID);
                    if (dt.Rows.Count > 0)
                    {
                        //判断此手机号码在其他经纪人中是否存在，相同经纪人中的客户通过合并去掉，不同经纪人中的客户通过转到该经纪人名下去掉
                        if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ConsultantID"]) != ((ObteLix.Sales.SalesProcess.SalesClueEntity)le).ConsultantID)
                        {
                            throw new COSystemLib.Base.NSBusinessException("客户的第二个手机号码在其他经纪人的客户中已存在，不能保存！");
                        }
                    }
                }
                
                // ID is removed from the caller's dictionary before the update, so only field
                // changes remain; the loaded entity carries the identity to
                // MobileSales.UpdateClueInfo.
                dic.Remove("ID");
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.ClueEdit, "修改客户信息页面");
                return new MobileSales().UpdateClueInfo(dic, le);
            }

        }

        /// <summary>
        /// 获取跟进记录
        /// </summary>
        public COSystemLib.Base.NSList<Entity.CustomerTrack.MobileCustomerTrackEntity> GetMyTrackList(long UserID, Entity.Sales.MyTrackQuery query)
        {
            // Defaults the query's user to the caller. The result is expected as a page table plus
            // a one-cell total table; any other shape returns null.
            if (query.UserID == 0)
            {
                query.UserID = UserID;
            }
            DataSet dt = new MobileSales().GetMyTrackList(query);
            if (dt.Tables.Count == 2)
            {
                WyglClass.Tenement.CustomerInfo info = new WyglClass.Tenement.CustomerInfo();
                // Phones in the page table go through DecryptPhoneForSales before the rows are
                // mapped into track entities.
                COSystemLib.Base.NSList<Entity.CustomerTrack.MobileCustomerTrackEntity> list = new COSystemLib.Base.NSList<Entity.CustomerTrack.MobileCustomerTrackEntity>(info.DecryptPhoneForSales(dt.Tables[0]));
                list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);

                // A missing "IpadPicAddress" setting becomes an empty prefix, so voice paths are
                // then returned relative.
                string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
                foreach (Entity.CustomerTrack.MobileCustomerTrackEntity item in list)
                {
                    if (!string.IsNullOrEmpty(item.VoiceFileUrl))
                    {
                        // Backslashes become forward slashes after the prefix is added; for
                        // example "up\voice\a.amr" becomes the prefix followed by
                        // "up/voice/a.amr". Empty paths are left as they are.
                        item.VoiceFileUrl = IpadPicAddress + item.VoiceFileUrl.Replace("\\", "/");
                    }
                }
                return list;
            }
            else
            {
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.MyTrack, "我的跟进页面");
                return null;
            }
        }

        #endregion

        #region 账务相关

        /// <summary>
        /// SalesPaymentSum 求和
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesPaymentSumEntity> SalesPaymentSum(long UserID, Entity.Sales.SalesPaymentSumQuery query)
        {
            // Only defaults the user ID and maps the single result table into an NSList;
            // RecodeCount is not set here.
            if (query.UserID == 0)
            {
                query.UserID = UserID;
            }
            DataTable dt = new MobileSales().SalesPaymentSum(query);

            COSystemLib.Base.NSList<Entity.Sales.SalesPaymentSumEntity> list = new COSystemLib.Base.NSList<Entity.Sales.SalesPaymentSumEntity>(dt);
            return list;
        }

        #endregion

        #region 客户管理

        /// <summary>
        /// 客户分配   prcs_Clue_JJRLock.aspx
        /// </summary>
        public COSystemLib.Base.ReturnCode DistributeClue(Entity.Sales.DistributeClueQuery qe)
        {
            // ClueIDs is a comma-separated list; an empty or null string is rejected before any
            // distribution happens.
            if (string.IsNullOrEmpty(qe.ClueIDs))
            {
                throw new Exception("要分配的线索编号不能为空！");
            }
            string[] ids = qe.ClueIDs.Split(',');
            COSystemLib.Base.ReturnCode result = new COSystemLib.Base.ReturnCode() { Code = 100 };

            ObteLix.Sales.SalesProcess.SalesCustomerClue client = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            // Empty entries are skipped, so "5,,7," distributes clues 5 and 7. The loop stops at
            // the first result whose code is not 100, and clues handled before that stay
            // reassigned.
            foreach (string id in ids)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // Each ID is converted with CStrToInt64; the request's user is passed as a
                    // long, and the flag is true only when IsAlterBussiness equals 1.
                    result = client.DistributionClue(COSystemLib.Base.PublicFuction.CStrToInt64(id), qe.ConsultantID, (long)qe.UserID, qe.IsAlterBussiness == 1);
                    if (result.Code != 100)
                    {
                        break;
                    }
                }
            }
            // Returns the last result seen. A list with only empty entries, such as ",", returns
            // the initial code 100 without calling the back end.
            return result;
        }

        #endregion

        #region 新增部分

        /// <summary>
        /// SalesResultSum 求和
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesResultSumEntity> SalesResultSum(long UserID, Entity.Sales.ClueSumQuery query)
        {
            if (query.UserID == 0)
            {
                query.UserID = UserID;
            }
            // Same defaulting as SalesPaymentSum; the result table maps directly into the entity
            // list with no total count.
            DataTable dt = new MobileSales().SalesResultSum(query);

            COSystemLib.Base.NSList<Entity.Sales.SalesResultSumEntity> list = new COSystemLib.Base.NSList<Entity.Sales.SalesResultSumEntity>(dt);
            return list;
        }

        /// <summary>
        /// SalesGroupRank 求和
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesGroupRankEntity> SalesGroupRank(long UserID, Entity.Sales.SalesGroupRankQuery query)
        {
            if (query.UserID == 0)
            {
                query.UserID = UserID;
            }
            DataSet dt = new MobileSales().SalesGroupRank(query);

            COSystemLib.Base.NSList<Entity.Sales.SalesGroupRankEntity> list = new COSystemLib.Base.NSList<Entity.Sales.SalesGroupRankEntity>();
            // Only a two-table result is accepted: the first table gives the rows and the second's
            // first cell the total. Any other shape returns an empty list.
            if (dt.Tables.Count == 2)
            {
                list = new COSystemLib.Base.NSList<Entity.Sales.SalesGroupRankEntity>(dt.Tables[0]);
                list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            }
            return list;
        }

        /// <summary>
        /// SalesPrecinctRank 求和
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesPrecinctRankEntity> SalesPrecinctRank(long UserID, Entity.Sales.SalesPaymentSumQuery query)
        {
            if (query.UserID == 0)
            {
                query.UserID = UserID;
            }

            // Same two-table handling as SalesGroupRank, using the payment sum query type for the
            // filter.
            DataSet dt = new MobileSales().SalesPrecinctRank(query);

            COSystemLib.Base.NSList<Entity.Sales.SalesPrecinctRankEntity> list = new COSystemLib.Base.NSList<Entity.Sales.SalesPrecinctRankEntity>();
            if (dt.Tables.Count == 2)
            {
                list = new COSystemLib.Base.NSList<Entity.Sales.SalesPrecinctRankEntity>(dt.Tables[0]);
                list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            }
            return list;
        }

        /// <summary>
        /// 销售简报
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesBriefingEntity> SalesBriefing(Entity.Sales.MobilePrecinctQueryEntity query)
        {
            // The briefing table maps directly into entities, and the page view is recorded after
            // the mapping.
            DataTable dt = new MobileSales().SalesBriefing(query);

            COSystemLib.Base.NSList<Entity.Sales.SalesBriefingEntity> list = new COSystemLib.Base.NSList<Entity.Sales.SalesBriefingEntity>(dt);
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.SalesBriefing, "销售简报页面");
            return list;
        }

        /// <summary>
        /// 获取项目图片个数
        /// </summary>
        public List<Entity.Sales.PrecinctImageEntity> GetPrecinctRenderImageCount(Entity.Sales.MobilePrecinctQueryEntity query)
        {
            string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";

            // The first entry counts project render images and uses the first row's URL, prefixed
            // and with slashes flipped, as its thumbnail; with no rows the thumbnail stays empty.
            DataTable dt1 = new MobileSales().GetPrecinctRenderImage(query.PrecinctID);
            int count1 = dt1.Rows.Count;
            string ThumbImageUrl = "";
            if (count1 > 0)
            {
                ThumbImageUrl = dt1.Rows[0]["Url"].ToString();
                if (!string.IsNullOrEmpty(ThumbImageUrl))
                {
                    ThumbImageUrl = IpadPicAddress + ThumbImageUrl.Replace("\\", "/");
                }
            }

            List<Entity.Sales.PrecinctImageEntity> list = new List<Entity.Sales.PrecinctImageEntity>(2);
            list.Add(new Entity.Sales.PrecinctImageEntity() { TypeID = 1, Count = count1, ThumbImageUrl = ThumbImageUrl });

            // The second entry counts house images from GetHouseImageFileList, whose URLs already
            // carry the prefix, so its first URL is used as is.
            List<Entity.Sales.UrlEntity> dt2 =  GetHouseImageFileList(query.PrecinctID);
            int count2 = dt2.Count;
            // ThumbImageUrl is not cleared between entries, so when there are no house images the
            // second entry carries the render thumbnail found above.
            if (count2 > 0)
            {
                ThumbImageUrl = dt2[0].Url;
            }
            list.Add(new Entity.Sales.PrecinctImageEntity() { TypeID = 2, Count = count2, ThumbImageUrl = ThumbImageUrl });
            return list;
        }

        /// <summary>
        /// 获取项目图片列表
        /// </summary>
        public List<Entity.Sales.UrlEntity> GetPrecinctRenderImageList(Entity.Sales.PrecinctImageQuery query)
        {
            // TypeID 1 returns render images and 2 returns house images; any other value records
            // the album page view and returns null.
            if (query.TypeID == 1)
            {
                string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
                DataTable dt = new MobileSales().GetPrecinctRenderImage(query.PrecinctID);
                // An empty stored URL stays empty; any other URL gets the prefix and forward
                // slashes.
                return dt.Rows.Cast<DataRow>().Select(row => new Entity.Sales.UrlEntity() { Url = row["Url"].ToString() == "" ? "" : IpadPicAddress + row["Url"].ToString().Replace("\\", "/") }).ToList();
            }
            else if (query.TypeID == 2)
            {
                return GetHouseImageFileList(query.PrecinctID); //房源图片
            }
            else
            {
                new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.Album, "相册列表页面");
                return null;
            }
        }

        /// <summary>
        /// 记录房源查看次数
        /// </summary>
        public COSystemLib.Base.ReturnCode AddHouseViewCount(long HouseID)
        {
            // Delegates counting to MobileSales and returns its result code unchanged; no
            // validation happens here.
            return new MobileSales().AddHouseViewCount(HouseID);
        }

        /// <summary>
        /// 记录房源算价次数
        /// </summary>
        public COSystemLib.Base.ReturnCode AddHouseLoanCount(long HouseID)
        {
            // Delegates the price-calculation count to MobileSales, with no validation at this
            // level.
            return new MobileSales().AddHouseLoanCount(HouseID);
        }

        /// <summary>
        /// 获取推送消息
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.PushMessageEntity> GetSalesPushMessageList(long UserID, Entity.Sales.MsssageQuery query)
        {
            COSystemLib.Base.NSList<Entity.Sales.PushMessageEntity> list = new COSystemLib.Base.NSList<Entity.Sales.PushMessageEntity>();
            // Defaults the user as elsewhere; a result without exactly two tables gives an empty
            // list, yet the page view is still recorded.
            if (query.UserID == 0)
            {
                query.UserID = UserID;
            }
            DataSet ds = new MobileSales().GetMessageList(query);
            if (ds.Tables.Count == 2)
            {
                // Each message row maps BusinessSubID to RemindTypeID and puts the clue name and
                // phone into the two description fields, read as they appear in the row.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    list.Add(new Entity.Sales.PushMessageEntity()
                    {
                        PushMsgID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["PushMsgID"]),
                        RemindTypeID = COSystemLib.Base.PublicFuction.CNullToInt(dr["BusinessSubID"]),
                        BusinessID = dr["BusinessID"].ToString(),
                        Descript1 = dr["ClueName"].ToString(),
                        Descript2 = dr["CustomerMPhone"].ToString()
                    });
                }
                list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.PushMessageList, "工作提醒列表");
            return list;
        }

        /// <summary>
        /// 获取项目户型列表
        /// </summary>
        public List<Entity.Sales.PatternEntity> GetPrecinctPattern(long PrecinctID)
        {
            WyglClass.House.HouseInfo hs = new WyglClass.House.HouseInfo();
            // Builds a filter fragment for GetRoomDetail from the numeric project ID. It matches
            // rooms of the project itself or of any house whose pipe-delimited AncestorID holds
            // "|id|"; for ID 12, "|3|12|" matches and "|112|" does not. Results are sorted by room
            // detail name.
            DataTable dt = hs.GetRoomDetail(" and ( HouseID=" + PrecinctID + " or HouseID in(select ID from  CRM_HouseInfo where CHARINDEX('|" + PrecinctID + "|',AncestorID)>0)) Order by RoomDetailName");
            return dt.Rows.Cast<DataRow>().Select(row => new Entity.Sales.PatternEntity()
            {
                PatternID = COSystemLib.Base.PublicFuction.CNullToInt64(row["ID"]),
                PatternName = row["RoomDetailName"].ToString(),
            }).ToList();
        }

        /// <summary>
        /// 获取所有城市包、楼座和楼层
        /// </summary>
        public List<Obtelix.Sales.ProjectCityPropertyEntity> GetProjectCity(long PrecinctID)
        {
            List<Obtelix.Sales.ProjectCityPropertyEntity> ProjectCityPacket = new List<Obtelix.Sales.ProjectCityPropertyEntity>();
            List<Obtelix.Sales.ProjectCityPropertyEntity> ProjectCityBuilding = new List<Obtelix.Sales.ProjectCityPropertyEntity>();
            List<Obtelix.Sales.ProjectCityPropertyEntity> ProjectCityFloor = new List<Obtelix.Sales.ProjectCityPropertyEntity>();
            // GetAllPropertyByPrecinct fills the three lists passed in, in the order floor,
            // building, packet, with the final flag set to true.
            new Obtelix.Sales.ProjectCity().GetAllPropertyByPrecinct(
                COSystemLib.Base.PublicFuction.CNullToInt64(PrecinctID),
                ProjectCityFloor, ProjectCityBuilding, ProjectCityPacket, true);

            // Only the building list is returned; the floor and packet lists are filled and then
            // dropped.
            return ProjectCityBuilding;

        }

        #endregion

        #region 签约详情

        /// <summary>
        /// 签约详情
        /// </summary>
        public ResponseData GetContractDetail(long id)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // The contract is looked up by ID as a string; when no row is found, Record stays
                // empty but RecordCount is still set to 1 below.
                DataTable dt = new ObteLix.Sales.Sales.Contract().GetContractByID(id.ToString());
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    ObteLix.Sales.Sales.ContractEntity entity = new ObteLix.Sales.Sales.ContractEntity();
                    // Nearly every column is copied as text with ToString, so nulls become empty
                    // strings and numbers keep the database's formatting.
                    entity.ID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ID"]);
                    entity.ContractNumber = dr["ContractNumber"].ToString();
                    entity.ReserveID = dr["ReserveID"].ToString();
                    entity.SmallReserveID = dr["SmallReserveID"].ToString();
                    entity.ObligateID = dr["ObligateID"].ToString();
                    entity.PrecinctID = dr["PrecinctID"].ToString();
                    entity.CustomerID = dr["CustomerID"].ToString();
                    entity.HouseID = dr["HouseID"].ToString();
                    entity.SalesArea = dr["SalesArea"].ToString();
                    entity.HousePrice = dr["HousePrice"].ToString();
                    entity.ChargeSum = dr["ChargeSum"].ToString();
                    entity.DiscountRate = dr["DiscountRate"].ToString();
                    entity.DiscountRateMoney = dr["DiscountRateMoney"].ToString();
                    entity.DiscountTrade = dr["DiscountTrade"].ToString();
                    entity.DiscountSpecial = dr["DiscountSpecial"].ToString();
                    entity.Discount = dr["Discount"].ToString();
                    entity.HouseSignPrice = dr["HouseSignPrice"].ToString();
                    entity.ActualChargeSum = dr["ActualChargeSum"].ToString();
                    entity.PaidType = dr["PaidType"].ToString();
                    entity.PaidTypeName = dr["PaidTypeName"].ToString();
                    entity.FirstChargeSum = dr["FirstChargeSum"].ToString();
                    entity.FirstPaidSum = dr["FirstPaidSum"].ToString();
                    entity.MortgageChargeSum = dr["MortgageChargeSum"].ToString();
                    entity.MortgageBank = dr["MortgageBank"].ToString();
                    entity.MortgageBankAgent = dr["MortgageBankAgent"].ToString();
                    entity.MortgageUnitChargeSum = dr["MortgageUnitChargeSum"].ToString();
                    entity.MortgageUnit = dr["MortgageUnit"].ToString();
                    entity.MortgageUnitAgent = dr["MortgageUnitAgent"].ToString();
                    entity.ContractBackup = dr["ContractBackup"].ToString();
                    entity.PaidSum = dr["PaidSum"].ToString();
                    entity.ContractDate = dr["ContractDate"].ToString();
                    entity.ContractUserID = dr["ContractUserID"].ToString();
                    entity.ContractUserName = dr["ContractUserName"].ToString();
                    entity.ShouldChargeDate = dr["ShouldChargeDate"].ToString();
                    entity.IsSubmitCheck = dr["IsSubmitCheck"].ToString();
                    entity.IsSubmitCheckName = dr["IsSubmitCheckName"].ToString();
                    entity.CheckOpinion = dr["CheckOpinion"].ToString();
                    entity.CheckDate = dr["CheckDate"].ToString();
                    entity.CheckUserID = dr["CheckUserID"].ToString();
                    entity.CheckUserName = dr["CheckUserName"].ToString();
                    entity.UnDoOpinion = dr["UnDoOpinion"].ToString();
                    entity.UnDoDate = dr["UnDoDate"].ToString();
                    entity.UnDoUserID = dr["UnDoUserID"].ToString();
                    entity.UnDoUserName = dr["UnDoUserName"].ToString();
                    entity.BStatus = dr["BStatus"].ToString();
                    entity.BStatusName = dr["BStatusName"].ToString();
                    entity.OpDate = dr["OpDate"].ToString();
                    entity.OpUserId = dr["OpUserId"].ToString();
                    entity.OpUserName = dr["OpUserName"].ToString();
                    entity.Remark = dr["Remark"].ToString();
                    entity.HouseName = dr["HouseName"].ToString();
                    entity.HouseStatus = dr["HouseStatus"].ToString();
                    entity.HouseStatusName = dr["HouseStatusName"].ToString();
                    entity.CustomerName = dr["CustomerName"].ToString();
                    entity.IDType = dr["IDType"].ToString();
                    entity.IDNumber = dr["IDNumber"].ToString();
                    entity.Gender = dr["Gender"].ToString();
                    entity.Birthday = dr["Birthday"].ToString();
                    entity.HomePhone = dr["HomePhone"].ToString();
                    entity.MobilePhone = dr["MobilePhone"].ToString();
                    entity.MailAddress = dr["MailAddress"].ToString();
                    entity.PostCode = dr["PostCode"].ToString();
                    entity.FloorSpace = dr["FloorSpace"].ToString();
                    entity.BuildingArea = dr["BuildingArea"].ToString();
                    entity.ApportionArea = dr["ApportionArea"].ToString();
                    entity.SPaidEarnestSum = dr["SPaidEarnestSum"].ToString();
                    entity.SSPaidEarnestSum = dr["SSPaidEarnestSum"].ToString();
                    entity.SSPaidEarnestSum2 = dr["SSPaidEarnestSum2"].ToString();
                    entity.AllPaidEarnestSum = dr["AllPaidEarnestSum"].ToString();
                    entity.InterestRate = dr["InterestRate"].ToString();
                    entity.QuitStatus = dr["QuitStatus"].ToString();
                    entity.ChangeStatus = dr["ChangeStatus"].ToString();
                    entity.QuitTaskID = dr["QuitTaskID"].ToString();
                    entity.ChangeTaskID = dr["ChangeTaskID"].ToString();
                    entity.MortgageBankShouldChargeDate = dr["MortgageBankShouldChargeDate"].ToString();
                    entity.MortgageUnitShouldChargeDate = dr["MortgageUnitShouldChargeDate"].ToString();
                    entity.AllShouldChargeDate = dr["AllShouldChargeDate"].ToString();
                    entity.DiscountApproveUserID = dr["DiscountApproveUserID"].ToString();
                    entity.DiscountApproveUserName = dr["DiscountApproveUserName"].ToString();
                    entity.RelationPeople = dr["RelationPeople"].ToString();
                    entity.ContractCheck = dr["ContractCheck"].ToString();
                    entity.IsSpecialDiscount = dr["IsSpecialDiscount"].ToString();
                    entity.DiscountRemark = dr["DiscountRemark"].ToString();
                    entity.ReserveDiscountTrade = dr["ReserveDiscountTrade"].ToString();
                    entity.ReserveDiscountRateMoney = dr["ReserveDiscountRateMoney"].ToString();
                    entity.ReserveDiscountSpecial = dr["ReserveDiscountSpecial"].ToString();
                    entity.ReserveDiscountApproveStatus = dr["ReserveDiscountApproveStatus"].ToString();
                    entity.DiscountUseConfirmTaskID = dr["DiscountUseConfirmTaskID"].ToString();
                    entity.DiscountUseConfirmStatus = dr["DiscountUseConfirmStatus"].ToString();
                    entity.ChangeContractID = dr["ChangeContractID"].ToString();
                    entity.BargainType = dr["BargainType"].ToString();
                    entity.BrokerUserID = dr["BrokerUserID"].ToString();
                    entity.BrokerUserName = dr["BrokerUserName"].ToString();
                    entity.RenameID = dr["RenameID"].ToString();
                    entity.RenameStatus = dr["RenameStatus"].ToString();
                    entity.RenameContractID = dr["RenameContractID"].ToString();
                    entity.RenameTaskID = dr["RenameTaskID"].ToString();
                    entity.DiscountApproveTaskID = dr["DiscountApproveTaskID"].ToString();
                    entity.DiscountApproveStatus = dr["DiscountApproveStatus"].ToString();
                    entity.IsBackup = dr["IsBackup"].ToString();
                    entity.ContractApproveTaskID = dr["ContractApproveTaskID"].ToString();
                    entity.OtherContractUserName = dr["OtherContractUserName"].ToString();
                    entity.OtherContractUserID = dr["OtherContractUserID"].ToString();
                    entity.ContractRate = dr["ContractRate"].ToString();
                    entity.OtherContractRate = dr["OtherContractRate"].ToString();
                    entity.ThirdContractUserName = dr["ThirdContractUserName"].ToString();
                    entity.ThirdContractUserID = dr["ThirdContractUserID"].ToString();
                    entity.ThirdContractRate = dr["ThirdContractRate"].ToString();
                    entity.InitActualChargeSum = dr["InitActualChargeSum"].ToString();
                    entity.InSideSignPrice = dr["InSideSignPrice"].ToString();
                    entity.ContractType = dr["ContractType"].ToString();

                    // A missing or zero file ID is changed to -1 before it is stored and used for
                    // the file lookup.
                    long ContractFileID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ContractFileID"]) == 0 ? -1 : COSystemLib.Base.PublicFuction.CNullToInt64(dr["ContractFileID"]);
                    entity.ContractFileID = ContractFileID;

                    List<ObteLix.Sales.Sales.ContractCustomerEntity> listCustomerInfo = new List<ObteLix.Sales.Sales.ContractCustomerEntity>();
                    //加入第一个客户
                    ObteLix.Sales.Sales.ContractCustomerEntity con = new ObteLix.Sales.Sales.ContractCustomerEntity();
                    // The main row holds the primary customer, who is added first; further buyers
                    // come from SearchContractCustomerList and follow in table order.
                    con.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["CustomerID"]);
                    con.CustomerName = dr["CustomerName"].ToString();
                    con.IDType = dr["IDType"].ToString();
                    con.IDTypeName = dr["IDTypeName"].ToString();
                    con.IDNumber = dr["IDNumber"].ToString();
                    con.Gender = dr["Gender"].ToString();
                    // Gender text "1" maps to the male label; every other value, including an
                    // empty one, maps to the female label. The same mapping is used in the detail
                    // methods below.
                    con.GenderName = dr["Gender"].ToString() == "1" ? "男" : "女";
                    con.Birthday = dr["Birthday"].ToString();
                    con.MobilePhone = dr["MobilePhone"].ToString();
                    con.HomePhone = dr["HomePhone"].ToString();
                    con.MailAddress = dr["MailAddress"].ToString();
                    con.PostCode = dr["PostCode"].ToString();
                    listCustomerInfo.Add(con);

                    DataTable dt3 = new ObteLix.Sales.Sales.Contract().SearchContractCustomerList(id.ToString()); 
                    if (dt3 != null && dt3.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt3.Rows.Count; i++)
                        {
                            DataRow dr3 = dt3.Rows[i];
                            con = new ObteLix.Sales.Sales.ContractCustomerEntity();
                            con.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dr3["CustomerID"]);
                            con.CustomerName = dr3["CustomerName"].ToString();
                            con.IDType = dr3["IDType"].ToString();
                            con.IDTypeName = dr3["IDTypeName"].ToString();
                            con.IDNumber = dr3["IDNumber"].ToString();
                            con.Gender = dr3["Gender"].ToString();
                            con.GenderName = dr3["Gender"].ToString() == "1" ? "男" : "女";
                            con.Birthday = dr3["Birthday"].ToString();
                            con.MobilePhone = dr3["MobilePhone"].ToString();
                            con.HomePhone = dr3["HomePhone"].ToString();
                            con.MailAddress = dr3["MailAddress"].ToString();
                            con.PostCode = dr3["PostCode"].ToString();
                            listCustomerInfo.Add(con);
                        }
                    }
                    entity.CustomerInfoList = listCustomerInfo;

                    List<ObteLix.Sales.Sales.ContractChargeEntity> listCharge = new List<ObteLix.Sales.Sales.ContractChargeEntity>();
                    // The should-charge list for the contract gives type, name, amount and due
                    // date per row, in the order the query returns.
                    DataTable dt2 = new MobileSales().GetContractShouldChargeList(id);
                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            DataRow dr2 = dt2.Rows[i];
                            ObteLix.Sales.Sales.ContractChargeEntity charge = new ObteLix.Sales.Sales.ContractChargeEntity();
                            charge.ChargeType = COSystemLib.Base.PublicFuction.CNullToInt(dr2["ChargeType"]);
                            charge.ChargeTypeName = dr2["ChargeTypeName"].ToString();
                            charge.ShouldChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dr2["ShouldChargeSum"]);
                            charge.ShouldChargeDate = dr2["ShouldChargeDate"].ToString();
                            listCharge.Add(charge);
                        }
                    }
                    entity.ChargeInfoList = listCharge;

                    List<ObteLix.Sales.Sales.ContractFileEntity> listFile = new List<ObteLix.Sales.Sales.ContractFileEntity>();
                    DataTable dtFile = new MobileSales().GetFileList(ContractFileID);
                    if (dtFile != null && dtFile.Rows.Count > 0)
                    {
                        string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";

                        for (int i = 0; i < dtFile.Rows.Count; i++)
                        {
                            DataRow drFile = dtFile.Rows[i];
                            ObteLix.Sales.Sales.ContractFileEntity file = new ObteLix.Sales.Sales.ContractFileEntity();
                            file.ID = COSystemLib.Base.PublicFuction.CNullToInt64(drFile["ID"]);
                            file.FileName = COSystemLib.Base.PublicFuction.CNullToStr(drFile["FileName"]);
                            // File URLs are prefixed and slash-flipped even when the stored path
                            // is empty, which leaves just the prefix.
                            file.Url = IpadPicAddress + COSystemLib.Base.PublicFuction.CNullToStr(drFile["URL"]).Replace("\\", "/");
                            listFile.Add(file);
                        }
                    }
                    entity.ContractFileList = listFile;

                    rm.Record.Add(entity);
                }
                rm.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            // The contract detail page view is recorded after the try block, so failed lookups are
            // logged too.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.ContractDetail, "签约详情页面");
            return rm;
        }

        #endregion

        #region 客户反馈接口

        /// <summary>
        /// 客户反馈
        /// </summary>
        public COSystemLib.Base.ReturnCode FeedBack(Entity.Sales.FeedBackEntity entity) 
        {
            // Passes the feedback entity straight to MobileSales and returns its result code.
            return new MobileSales().FeedBack(entity);
        }

        #endregion

        #region 电话关联联系人接口

        /// <summary>
        /// 电话关联联系人
        /// </summary>
        public COSystemLib.Base.ReturnCode AddRelationCustomer(Entity.Sales.RelationCustomerAddEntity entity)
        {
            long ToCustomerID = 0;
            // Looks for the customer that best matches the mobile number and name; a match
            // supplies the customer ID and nothing new is written.
            WyglClass.Tenement.CustomerEntityX ce = new WyglClass.Tenement.CustomerInfo().FindMostMatchCustomerX(entity.CustomerMobile, entity.CustomerName);
            if (ce.isExists)
            {
                ToCustomerID = ce.ID;
            }
            else 
            {
                // 2 经纪人 3 相关单位人员 5 报名人 12业主, 1 个人
                List<int> relationType = new List<int>() { 2, 3, 5 };
                // With no match a customer record is created or updated under the clue ID. Sex is
                // set to 1 when the relation type is 2, 3 or 5 and 0 otherwise; relation type 12
                // gives 0.
                ToCustomerID = new ObteLix.Sales.SalesProcess.SalesCustomerClue().AddOrEditCustomerInfo(new ObteLix.Sales.SalesProcess.SalesClueEntity()
                {
                    ID = entity.ClueID,
                    ClueName = entity.CustomerName,
                    CustomerMPhone = entity.CustomerMobile,
                    CustomerSex = relationType.IndexOf(entity.RelationType) > -1 ? 1 : 0,
                });
            }
            // A resolved ID that is zero or negative aborts with an exception before the relation
            // is saved.
            if (!(ToCustomerID > 0))
            {
                throw new Exception("添加客户基本信息出错！");
            }
            // The resolved customer ID is written back into the caller's entity, which is then
            // passed on to save the relation.
            entity.CustomerID = ToCustomerID;
            return new MobileSales().AddRelationCustomer(entity);
        }

        /// <summary>
        /// 查看电话
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.RelationCustomerEntity> GetAddRelationCustomerList(Entity.Sales.ClueQuery query)
        {
            // Returns the relation list from MobileSales as is; no page view is recorded for it.
            return new MobileSales().GetAddRelationCustomerList(query);
        }

        #endregion

        #region 客户管理

        /// <summary>
        /// 根据手机号码查询客户列表        
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesCustomerEntity> QueryCustomerByMobile(Entity.Sales.MobilePhoneQuery query)
        {
            // The page view is recorded before the lookup, so it is logged even if the query
            // throws.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.JudgeClueBelong, "客户界定页面");
            return new MobileSales().QueryCustomerByMobile(query);
        }

        /// <summary>
        /// 查询附近客户
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.NearbyClueEntity> GetNearbyClueList(Entity.Sales.NearbyClueQuery query)
        {
            // Logs the nearby-customer page before the query, then returns the MobileSales result
            // unchanged.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.NearbyCustomer, "附近客户页面");
            return new MobileSales().GetNearbyClueList(query);
        }
        #endregion

        #region 客户地图

        /// <summary>
        /// 获取客户地图基本数据
        /// </summary>
        public List<Entity.Sales.ClueMapEntity> ClueMapInfo(long precinctid, int TypeID)
        {
            // Logs the map page first and passes the project and type straight through.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.CustomerMap, "客户地图页面");
            return new MobileSales().ClueMapInfo(precinctid, TypeID);
        }

        #endregion

        #region 新增：客户分析、客户列表

        /// <summary>
        /// 客户分析
        /// </summary>
        public List<Entity.Sales.SalesClueAnalysisEntity> SalesClueAnalysis(Entity.Sales.SalesClueAnalysisQuery query)
        {
            // The user comes from the ambient SystemUsers.UserID, not from the request, so results
            // depend on the signed-in context.
            ObteLix.Sales.SalesProcess.AnalysisQuery aq = new ObteLix.Sales.SalesProcess.AnalysisQuery()
            {
                UserID = COSystemLib.Ado.SystemUsers.UserID,
                BeginDate = query.BeginDate,
                EndDate = query.EndDate,
                PrecinctID = query.PrecinctID
            };

            ObteLix.Sales.SalesProcess.SalesCustomerClue sc = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
            string paramClass = "";
            DataTable dt = null;
            // Five analysis types go through SummaryByParamValue with a parameter class code;
            // first pattern and live region use their own summaries, and an unknown type throws.
            switch (query.TypeID)
            {
                case Entity.Sales.SalesClueAnalysisType.IntentionLevel:
                    paramClass = "251020";
                    break;
                case Entity.Sales.SalesClueAnalysisType.FirstPattern:
                    dt = sc.SummaryFirstPatternData(aq);
                    break;
                case Entity.Sales.SalesClueAnalysisType.HouseArea:
                    paramClass = "251003";
                    break;
                case Entity.Sales.SalesClueAnalysisType.CanAcceptPrice:
                    paramClass = "251015";
                    break;
                case Entity.Sales.SalesClueAnalysisType.LiveRegionID:
                    dt = sc.SummaryLiveRegion(aq);
                    break;
                case Entity.Sales.SalesClueAnalysisType.CustomerAgeRange:
                    paramClass = "251001";
                    break;
                case Entity.Sales.SalesClueAnalysisType.CustomerState:
                    paramClass = "251004";
                    break;
                default: throw new Exception("无效统计类型");
            }
            if (!string.IsNullOrEmpty(paramClass))
            {
                // The enum member name, for example "IntentionLevel" from TypeID.ToString, is
                // passed as the second argument together with the class code, and false as the
                // last.
                dt = sc.SummaryByParamValue(aq, query.TypeID.ToString(), paramClass, false);
            }

            // Rows are projected with IName as item name and IValue as count; the query is
            // deferred until ToList, after the page view is recorded.
            var data = from row in dt.Rows.Cast<DataRow>()
                       select new Entity.Sales.SalesClueAnalysisEntity
                       {
                           ItemName = row["IName"].ToString(),
                           ItemCount = COSystemLib.Base.PublicFuction.CNullToInt(row["IValue"]),
                       };
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.ClueAnalysis, "客户分析页面");
            return data.ToList();
        }

        /// <summary>
        /// 客户跟进统计
        /// </summary>
        public List<Entity.Sales.SalesClueVisiteTrendEntity> SalesClueVisiteTrend(Entity.Sales.VisiteTrendQuery query)
        {
            // Returns the trend list from MobileSales unchanged and records no page view.
            return new MobileSales().SalesClueVisiteTrend(query);
        }

        /// <summary>
        /// 经纪人客户排名
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesUserVisiteRankEntity> SalesUserVisiteRank(Entity.Sales.VisiteRankQuery query)
        {
            // Records the consultant ranking page view first, then returns the ranking list as is.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.BrokerCustomerRank, "经纪人客户排名页面");
            return new MobileSales().SalesUserVisiteRank(query);
        }

        /// <summary>
        /// 团队客户排名
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.SalesGroupVisiteRankEntity> SalesGroupVisiteRank(Entity.Sales.VisiteRankQuery query)
        {
            // Same as the consultant ranking, for teams.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.TeamCustomerRank, "团队客户排名页面");
            return new MobileSales().SalesGroupVisiteRank(query);
        }

        /// <summary>
        /// 算价次数统计
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.HouseLoanSumEntity> HouseLoanSum(Entity.Sales.HouseLoanSumQuery query)
        {
            // Records the price-calculation count page and returns the summary list.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.HouseLoanCount, "算价次数统计页面");
            return new MobileSales().HouseLoanSum(query);
        }

        /// <summary>
        /// 算价次数统计明细
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.HouseLoanDetailEntity> HouseLoanDetail(Entity.Sales.HouseLoanDetailQuery query)
        {
            // The detail list is returned without a page view.
            return new MobileSales().HouseLoanDetail(query);
        }

        /// <summary>
        /// 经纪人分析
        /// </summary>
        public List<Entity.Sales.SalesConsultantAnalysisEntity> SalesConsultantAnalysis(Entity.Sales.ConsultantAnalysisQuery query)
        {
            // Returns the consultant analysis rows from MobileSales unchanged.
            return new MobileSales().SalesConsultantAnalysis(query);
        }

        /// <summary>
        /// 员工关怀
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.CareConsultantEntity> GetCareConsultantList(Entity.Sales.CareConsultantQuery query)
        {
            // Head picture paths are made into full URLs with the same prefix and slash rule as
            // voice files; empty paths stay empty.
            COSystemLib.Base.NSList<Entity.Sales.CareConsultantEntity> list = new MobileSales().GetCareConsultantList(query);
            string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
            foreach (Entity.Sales.CareConsultantEntity con in list)
            {
                if(!string.IsNullOrEmpty(con.HeadPicUrl))
                {
                    con.HeadPicUrl = IpadPicAddress + con.HeadPicUrl.Replace("\\", "/"); //注意替换为Web路径
                }
            }

            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.StaffConcern, "员工关怀页面");
            return list;
        }

        /// <summary>
        /// 线索监管
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.ClueCompleteRateEntity> QueryClueCompleteRate(Entity.Sales.ClueCompleteQuery query)
        {
            // The completion-rate list is returned from MobileSales unchanged.
            return new MobileSales().QueryClueCompleteRate(query);
        }

        /// <summary>
        /// 线上渠道明细
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.MobileOnlineDetailEntity> MobileOnlineDetail(Entity.Sales.MobileOnlineDetailQuery query)
        {
            // Same head-picture URL rewrite as the care list, applied to each detail row.
            COSystemLib.Base.NSList<Entity.Sales.MobileOnlineDetailEntity> list = new MobileSales().MobileOnlineDetail(query);
            string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
            foreach (Entity.Sales.MobileOnlineDetailEntity detail in list)
            {
                if (!string.IsNullOrEmpty(detail.HeadPicUrl))
                {
                    detail.HeadPicUrl = IpadPicAddress + detail.HeadPicUrl.Replace("\\", "/"); //注意替换为Web路径
                }
            }

            return list;
        }

        /// <summary>
        /// 线上渠道汇总
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.MobileOnlineSumEntity> MobileOnlineSum(Entity.Sales.MobileOnlineDetailQuery query)
        {
            // Same rewrite for the summary rows.
            COSystemLib.Base.NSList<Entity.Sales.MobileOnlineSumEntity> list = new MobileSales().MobileOnlineSum(query);
            string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
            foreach (Entity.Sales.MobileOnlineSumEntity sum in list)
            {
                if (!string.IsNullOrEmpty(sum.HeadPicUrl))
                {
                    sum.HeadPicUrl = IpadPicAddress + sum.HeadPicUrl.Replace("\\", "/"); //注意替换为Web路径
                }
            }

            return list;
        }

        /// <summary>
        /// app端客户量统计首页
        /// </summary>
        public List<Entity.Sales.CustomerCountIndexSumEntity> MobileSalesCustomerCountIndexSumQuery(Entity.Sales.CustomerCountIndexSumQuery query)
        {
            // Passes through the customer count summary with no page view.
            return new MobileSales().MobileSalesCustomerCountIndexSumQuery(query);
        }

        /// <summary>
        /// app端成交/存量房源统计
        /// </summary>
        public List<Entity.Sales.HouseAnalysisEntity> MobileSalesHouseAnalysisQuery(Entity.Sales.HouseAnalysisQuery query)
        {
            // Logs the house statistics page, then returns the analysis list.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.HouseStatistics, "成交、存量房源统计页面");
            return new MobileSales().MobileSalesHouseAnalysisQuery(query);
        }

        /// <summary>
        /// app端经纪人销售、回款完成指标排名统计
        /// </summary>
        public List<Entity.Sales.IndexConsultantRankEntity> MobileSalesIndexConsultantRankQuery(Entity.Sales.IndexConsultantRankQuery query)
        {
            // Logs the consultant ranking page and returns the ranking from MobileSales.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.StaffCompleteRank, "经纪人销售、回款完成指标排名统计页面");
            return new MobileSales().MobileSalesIndexConsultantRankQuery(query);
        }

        #endregion

        #region 签约、认购、认筹、回款

        #region 签约

        /// <summary>
        /// MobileSalesAddContract 新增签约
        /// </summary>
        public ResponseData MobileSalesAddContract(ObteLix.Sales.Sales.OperateContractEntity qe)
        {
            // Turns the contract request into one "§"-separated "key=value" string for
            // Contract.ContractAdd; a non-negative result code is returned to the client as the
            // new ID.
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                //付款时间（首次签约支付）
                string ShouldChargeDate = "";
                //首付合计（首次签约支付）
                string FirstChargeSum = "";
                //按揭首期付款（银行）（首次签约支付）
                string MortgageChargeSum = "";
                //按揭首期付款（单位）（首次签约支付）
                string MortgageUnitChargeSum = "";
                // These start empty, so any field the lists below do not supply is still sent as
                // "key=" with no value.
                string CustomerID = "";
                string CustomerName = "";
                string IDType = "";
                string IDNumber = "";
                string Gender = "";
                string Birthday = "";
                string HomePhone = "";
                string MobilePhone = "";
                string MailAddress = "";
                string PostCode = "";
                string MoreCustomerInfo = "";//其他客户
                string MobilePhone2 = "";//第二联系人电话
                string MobilePhone3 = "";//第三联系人电话
                string InstallmentInfo = "";//分期
                string MortgageBankShouldChargeDate = "";//银行--应付款日期
                string MortgageUnitShouldChargeDate = "";//单位--应付款日期
                //全款--应付款日期
                string AllShouldChargeDate = "";
                //客户
                if (qe.CustomerInfoList.Count > 0)
                {
                    // Customer 0 fills the individual customer fields; every later customer is
                    // appended to MoreCustomerInfo.
                    for (int i = 0; i < qe.CustomerInfoList.Count; i++)
                    {
                        if (i == 0)
                        {
                            CustomerID = qe.CustomerInfoList[i].CustomerID.ToString();
                            CustomerName = qe.CustomerInfoList[i].CustomerName.ToString();
                            IDType = qe.CustomerInfoList[i].IDType.ToString();
                            IDNumber = qe.CustomerInfoList[i].IDNumber.ToString();
                            Gender = qe.CustomerInfoList[i].Gender.ToString();
                            Birthday = qe.CustomerInfoList[i].Birthday.ToString();
                            HomePhone = qe.CustomerInfoList[i].HomePhone.ToString();
                            MobilePhone = qe.CustomerInfoList[i].MobilePhone.ToString();
                            MailAddress = qe.CustomerInfoList[i].MailAddress.ToString();
                            PostCode = qe.CustomerInfoList[i].PostCode.ToString();
                        }
                        else
                        {
                            // Each extra customer becomes eleven "∝"-separated fields ending in
                            // "∮", with a literal 0 after the mobile phone. Two extra customers
                            // give "id∝name∝…∝post∮id∝name∝…∝post∮" before trimming.
                            MoreCustomerInfo = MoreCustomerInfo + qe.CustomerInfoList[i].CustomerID.ToString() + "∝" + qe.CustomerInfoList[i].CustomerName.ToString() + "∝" + qe.CustomerInfoList[i].IDType.ToString() + "∝" + qe.CustomerInfoList[i].IDNumber.ToString() + "∝" + qe.CustomerInfoList[i].Gender.ToString() + "∝" + qe.CustomerInfoList[i].Birthday.ToString() + "∝" + qe.CustomerInfoList[i].HomePhone.ToString() + "∝" + qe.CustomerInfoList[i].MobilePhone.ToString() + "∝0∝" + qe.CustomerInfoList[i].MailAddress.ToString() + "∝" + qe.CustomerInfoList[i].PostCode.ToString() + "∮";
                            // The second and third customers' phones are also sent as MobilePhone2
                            // and MobilePhone3; phones of a fourth or later customer appear only
                            // inside MoreCustomerInfo.
                            if (i == 1)
                            {
                                MobilePhone2 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                            else if (i == 2)
                            {
                                MobilePhone3 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                        }
                    }
                    // Drops the trailing "∮" so the list ends on the last record's postcode.
                    if (MoreCustomerInfo.Length > 0)
                    {
                        MoreCustomerInfo = MoreCustomerInfo.Substring(0, MoreCustomerInfo.Length - 1);
                    }
                }
                else
                {
                    // An empty customer list aborts the save, and the message reaches the client
                    // through the failure text.
                    throw new Exception("客户信息不能为空");
                }
                //款项
                if (qe.ChargeInfoList.Count > 0)
                {
                    // Each charge type feeds its own fields, and a later item of the same type
                    // overwrites an earlier one, since they are assigned rather than combined.
                    for (int i = 0; i < qe.ChargeInfoList.Count; i++)
                    {
                        if (qe.ChargeInfoList[i].ChargeType == 1)
                        {
                            ShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            // Type 1 takes the contract's ActualChargeSum as the first-charge
                            // amount and ignores the item's own sum.
                            FirstChargeSum = qe.ActualChargeSum.ToString();
                        }
                        if (qe.ChargeInfoList[i].ChargeType == 2)
                        {
                            ShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            FirstChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                        }
                        if (qe.ChargeInfoList[i].ChargeType == 3)
                        {
                            MortgageBankShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            MortgageChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                        }
                        if (qe.ChargeInfoList[i].ChargeType == 4)
                        {
                            MortgageUnitShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            MortgageUnitChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                        }
                        // Types 5 and above are all listed as installments "sum∝date∮"; type 5
                        // also sets the first-charge date and amount, overwriting any set by types
                        // 1 or 2 earlier in the list.
                        if (qe.ChargeInfoList[i].ChargeType >= 5)
                        {
                            if (qe.ChargeInfoList[i].ChargeType == 5)
                            {
                                ShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                                FirstChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                            }
                            InstallmentInfo = InstallmentInfo + qe.ChargeInfoList[i].ShouldChargeSum.ToString() + "∝" + qe.ChargeInfoList[i].ShouldChargeDate.ToString() + "∮";
                        }
                        // AllShouldChargeDate ends as the last non-empty due date in list order.
                        // Items [type 2 due D1, type 3 due D2] leave ShouldChargeDate D1 and
                        // AllShouldChargeDate D2.
                        if (qe.ChargeInfoList[i].ShouldChargeDate != "")
                        {
                            AllShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                        }
                    }
                    if (InstallmentInfo.Length > 0)
                    {
                        InstallmentInfo = InstallmentInfo.Substring(0, InstallmentInfo.Length - 1);
                    }
                }
                else
                {
                    // An empty charge list aborts the save in the same way as an empty customer
                    // list.
                    throw new Exception("款项信息不能为空");
                }
                string InputOption = "";
                // Values are inserted without escaping, so the separators "§", "=", "∝" and "∮"
                // mark the structure. TodayChargeSum repeats ChargeSum, InSideSignPrice repeats
                // HouseSignPrice and InitActualChargeSum repeats ActualChargeSum. IsBackup,
                // ContractType, IsSubmitCheck and IsFromMobile are fixed.
                InputOption = "SID=" + qe.ReserveID.ToString() + "§" +
                              "SSID=" + qe.SmallReserveID.ToString() + "§" +
                              "OID=" + qe.ObligateID.ToString() + "§" +
                              "HouseID=" + qe.HouseID.ToString() + "§" +
                              "SalesArea=" + qe.SalesArea.ToString() + "§" +
                              "HousePrice=" + qe.HousePrice.ToString() + "§" +
                              "ChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "TodayChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "ContractUserID=" + qe.ContractUserID.ToString() + "§" +
                              "OtherContractUserID=" + qe.OtherContractUserID.ToString() + "§" +
                              "ThirdContractUserID=" + qe.ThirdContractUserID.ToString() + "§" +
                              "ContractRate=" + qe.ContractRate.ToString() + "§" +
                              "OtherContractRate=" + qe.OtherContractRate.ToString() + "§" +
                              "ThirdContractRate=" + qe.ThirdContractRate.ToString() + "§" +
                              "ContractDate=" + qe.ContractDate.ToString() + "§" +
                              "DiscountRate=" + qe.DiscountRate.ToString() + "§" +
                              "DiscountRateMoney=" + qe.DiscountRateMoney.ToString() + "§" +
                              "DiscountSpecial=" + qe.DiscountSpecial.ToString() + "§" +
                              "Discount=" + qe.Discount.ToString() + "§" +
                              "DiscountRemark=" + qe.DiscountRemark.ToString() + "§" +
                              "HouseSignPrice=" + qe.HouseSignPrice.ToString() + "§" +
                              "InSideSignPrice=" + qe.HouseSignPrice.ToString() + "§" +
                              "ActualChargeSum=" + qe.ActualChargeSum.ToString() + "§" +
                              "InitActualChargeSum=" + qe.ActualChargeSum.ToString() + "§" +
                              "PaidType=" + qe.PaidType.ToString() + "§" +
                              "BargainType=" + qe.BargainType.ToString() + "§" +
                              "Remark=" + qe.Remark.ToString() + "§" +
                              "IsBackup=1§ContractType=1§IsSubmitCheck=0§ShouldChargeDate=" + ShouldChargeDate + "§" +
                              "FirstChargeSum=" + FirstChargeSum + "§" +
                              "MortgageChargeSum=" + MortgageChargeSum + "§" +
                              "MortgageUnitChargeSum=" + MortgageUnitChargeSum + "§" +
                              "CustomerID=" + CustomerID + "§" +
                              "CustomerName=" + CustomerName + "§" +
                              "IDType=" + IDType + "§" +
                              "IDNumber=" + IDNumber + "§" +
                              "Gender=" + Gender + "§" +
                              "Birthday=" + Birthday + "§" +
                              "HomePhone=" + HomePhone + "§" +
                              "MobilePhone=" + MobilePhone + "§" +
                              "MailAddress=" + MailAddress + "§" +
                              "PostCode=" + PostCode + "§" +
                              "MoreCustomerInfo=" + MoreCustomerInfo + "§" +
                              "MobilePhone2=" + MobilePhone2 + "§" +
                              "MobilePhone3=" + MobilePhone3 + "§" +
                              "InstallmentInfo=" + InstallmentInfo + "§" +
                              "MortgageBankShouldChargeDate=" + MortgageBankShouldChargeDate + "§" +
                              "MortgageUnitShouldChargeDate=" + MortgageUnitShouldChargeDate + "§" +
                              "AllShouldChargeDate=" + AllShouldChargeDate + "§" +
                              "IsFromMobile=1";

                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                result1 = new ObteLix.Sales.Sales.Contract().ContractAdd(InputOption);
                // A negative code is treated as failure and its Summary becomes the exception
                // text, so it reaches the client after "处理失败：".
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
                IDEntity info = new IDEntity();
                // On success the result code is used as the new contract ID.
                info.ID = result1.Code;
                rm.Record.Add(info);
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// MobileSalesEditContract 编辑签约
        /// </summary>
        public ResponseData MobileSalesEditContract(ObteLix.Sales.Sales.OperateContractEntity qe)
        {
            // Builds the same customer and charge fields as the add path; only the option string's
            // head and the back-end call differ.
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                //付款时间（首次签约支付）
                string ShouldChargeDate = "";
                //首付合计（首次签约支付）
                string FirstChargeSum = "";
                //按揭首期付款（银行）（首次签约支付）
                string MortgageChargeSum = "";
                //按揭首期付款（单位）（首次签约支付）
                string MortgageUnitChargeSum = "";
                string CustomerID = "";
                string CustomerName = "";
                string IDType = "";
                string IDNumber = "";
                string Gender = "";
                string Birthday = "";
                string HomePhone = "";
                string MobilePhone = "";
                string MailAddress = "";
                string PostCode = "";
                string MoreCustomerInfo = "";//其他客户
                string MobilePhone2 = "";//第二联系人电话
                string MobilePhone3 = "";//第三联系人电话
                string InstallmentInfo = "";//分期
                string MortgageBankShouldChargeDate = "";//银行--应付款日期
                string MortgageUnitShouldChargeDate = "";//单位--应付款日期
                //全款--应付款日期
                string AllShouldChargeDate = "";
                //客户
                if (qe.CustomerInfoList.Count > 0)
                {
                    for (int i = 0; i < qe.CustomerInfoList.Count; i++)
                    {
                        if (i == 0)
                        {
                            CustomerID = qe.CustomerInfoList[i].CustomerID.ToString();
                            CustomerName = qe.CustomerInfoList[i].CustomerName.ToString();
                            IDType = qe.CustomerInfoList[i].IDType.ToString();
                            IDNumber = qe.CustomerInfoList[i].IDNumber.ToString();
                            Gender = qe.CustomerInfoList[i].Gender.ToString();
                            Birthday = qe.CustomerInfoList[i].Birthday.ToString();
                            HomePhone = qe.CustomerInfoList[i].HomePhone.ToString();
                            MobilePhone = qe.CustomerInfoList[i].MobilePhone.ToString();
                            MailAddress = qe.CustomerInfoList[i].MailAddress.ToString();
                            PostCode = qe.CustomerInfoList[i].PostCode.ToString();
                        }
                        else
                        {
                            MoreCustomerInfo = MoreCustomerInfo + qe.CustomerInfoList[i].CustomerID.ToString() + "∝" + qe.CustomerInfoList[i].CustomerName.ToString() + "∝" + qe.CustomerInfoList[i].IDType.ToString() + "∝" + qe.CustomerInfoList[i].IDNumber.ToString() + "∝" + qe.CustomerInfoList[i].Gender.ToString() + "∝" + qe.CustomerInfoList[i].Birthday.ToString() + "∝" + qe.CustomerInfoList[i].HomePhone.ToString() + "∝" + qe.CustomerInfoList[i].MobilePhone.ToString() + "∝0∝" + qe.CustomerInfoList[i].MailAddress.ToString() + "∝" + qe.CustomerInfoList[i].PostCode.ToString() + "∮";
                            if (i == 1)
                            {
                                MobilePhone2 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                            else if (i == 2)
                            {
                                MobilePhone3 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                        }
                    }
                    if (MoreCustomerInfo.Length > 0)
                    {
                        MoreCustomerInfo = MoreCustomerInfo.Substring(0, MoreCustomerInfo.Length - 1);
                    }
                }
                else
                {
                    throw new Exception("客户信息不能为空");
                }
                //款项
                if (qe.ChargeInfoList.Count > 0)
                {
                    for (int i = 0; i < qe.ChargeInfoList.Count; i++)
                    {
                        if (qe.ChargeInfoList[i].ChargeType == 1)
                        {
                            ShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            FirstChargeSum = qe.ActualChargeSum.ToString();
                        }
                        if (qe.ChargeInfoList[i].ChargeType == 2)
                        {
                            ShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            FirstChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                        }
                        if (qe.ChargeInfoList[i].ChargeType == 3)
                        {
                            MortgageBankShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            MortgageChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                        }
                        if (qe.ChargeInfoList[i].ChargeType == 4)
                        {
                            MortgageUnitShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                            MortgageUnitChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                        }
                        if (qe.ChargeInfoList[i].ChargeType >= 5)
                        {
                            if (qe.ChargeInfoList[i].ChargeType == 5)
                            {
                                ShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                                FirstChargeSum = qe.ChargeInfoList[i].ShouldChargeSum.ToString();
                            }
                            InstallmentInfo = InstallmentInfo + qe.ChargeInfoList[i].ShouldChargeSum.ToString() + "∝" + qe.ChargeInfoList[i].ShouldChargeDate.ToString() + "∮";
                        }
                        if (qe.ChargeInfoList[i].ShouldChargeDate != "")
                        {
                            AllShouldChargeDate = qe.ChargeInfoList[i].ShouldChargeDate;
                        }
                    }
                    if (InstallmentInfo.Length > 0)
                    {
                        InstallmentInfo = InstallmentInfo.Substring(0, InstallmentInfo.Length - 1);
                    }
                }
                else
                {
                    throw new Exception("款项信息不能为空");
                }
                string InputOption = "";
                // Starts with the contract ID and leaves out the reservation, small reservation
                // and obligation keys sent on add; the remaining keys and fixed flags match the
                // add string.
                InputOption = "ID=" + qe.ID.ToString() + "§" +
                              "HouseID=" + qe.HouseID.ToString() + "§" +
                              "SalesArea=" + qe.SalesArea.ToString() + "§" +
                              "HousePrice=" + qe.HousePrice.ToString() + "§" +
                              "ChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "TodayChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "ContractUserID=" + qe.ContractUserID.ToString() + "§" +
                              "OtherContractUserID=" + qe.OtherContractUserID.ToString() + "§" +
                              "ThirdContractUserID=" + qe.ThirdContractUserID.ToString() + "§" +
                              "ContractRate=" + qe.ContractRate.ToString() + "§" +
                              "OtherContractRate=" + qe.OtherContractRate.ToString() + "§" +
                              "ThirdContractRate=" + qe.ThirdContractRate.ToString() + "§" +
                              "ContractDate=" + qe.ContractDate.ToString() + "§" +
                              "DiscountRate=" + qe.DiscountRate.ToString() + "§" +
                              "DiscountRateMoney=" + qe.DiscountRateMoney.ToString() + "§" +
                              "DiscountSpecial=" + qe.DiscountSpecial.ToString() + "§" +
                              "Discount=" + qe.Discount.ToString() + "§" +
                              "DiscountRemark=" + qe.DiscountRemark.ToString() + "§" +
                              "HouseSignPrice=" + qe.HouseSignPrice.ToString() + "§" +
                              "InSideSignPrice=" + qe.HouseSignPrice.ToString() + "§" +
                              "ActualChargeSum=" + qe.ActualChargeSum.ToString() + "§" +
                              "InitActualChargeSum=" + qe.ActualChargeSum.ToString() + "§" +
                              "PaidType=" + qe.PaidType.ToString() + "§" +
                              "BargainType=" + qe.BargainType.ToString() + "§" +
                              "Remark=" + qe.Remark.ToString() + "§" +
                              "IsBackup=1§ContractType=1§IsSubmitCheck=0§ShouldChargeDate=" + ShouldChargeDate + "§" +
                              "FirstChargeSum=" + FirstChargeSum + "§" +
                              "MortgageChargeSum=" + MortgageChargeSum + "§" +
                              "MortgageUnitChargeSum=" + MortgageUnitChargeSum + "§" +
                              "CustomerID=" + CustomerID + "§" +
                              "CustomerName=" + CustomerName + "§" +
                              "IDType=" + IDType + "§" +
                              "IDNumber=" + IDNumber + "§" +
                              "Gender=" + Gender + "§" +
                              "Birthday=" + Birthday + "§" +
                              "HomePhone=" + HomePhone + "§" +
                              "MobilePhone=" + MobilePhone + "§" +
                              "MailAddress=" + MailAddress + "§" +
                              "PostCode=" + PostCode + "§" +
                              "MoreCustomerInfo=" + MoreCustomerInfo + "§" +
                              "MobilePhone2=" + MobilePhone2 + "§" +
                              "MobilePhone3=" + MobilePhone3 + "§" +
                              "InstallmentInfo=" + InstallmentInfo + "§" +
                              "MortgageBankShouldChargeDate=" + MortgageBankShouldChargeDate + "§" +
                              "MortgageUnitShouldChargeDate=" + MortgageUnitShouldChargeDate + "§" +
                              "AllShouldChargeDate=" + AllShouldChargeDate + "§" +
                              "IsFromMobile=1";

                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                // Only negative codes count as failure; on success Record stays empty because no
                // new ID is produced.
                result1 = new ObteLix.Sales.Sales.Contract().ContractModify(InputOption);
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        #endregion

        #region 认购

        /// <summary>
        /// MobileSalesAddReserve 新增预定
        /// </summary>
        public ResponseData MobileSalesAddReserve(ObteLix.Sales.Sales.OperateReserveEntity qe)
        {
            // Same customer flattening as the contract methods but with no charge list; the option
            // string goes to Reserve.ReserveAdd.
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                string CustomerID = "";
                string CustomerName = "";
                string IDType = "";
                string IDNumber = "";
                string Gender = "";
                string Birthday = "";
                string HomePhone = "";
                string MobilePhone = "";
                string MailAddress = "";
                string PostCode = "";
                string MoreCustomerInfo = "";//其他客户
                string MobilePhone2 = "";//第二联系人电话
                string MobilePhone3 = "";//第三联系人电话
                //客户
                if (qe.CustomerInfoList.Count > 0)
                {
                    // Same as the contract path: customer 0 fills the main fields, and the others
                    // are appended as "∝"-separated records with the trailing "∮" removed
                    // afterwards.
                    for (int i = 0; i < qe.CustomerInfoList.Count; i++)
                    {
                        if (i == 0)
                        {
                            CustomerID = qe.CustomerInfoList[i].CustomerID.ToString();
                            CustomerName = qe.CustomerInfoList[i].CustomerName.ToString();
                            IDType = qe.CustomerInfoList[i].IDType.ToString();
                            IDNumber = qe.CustomerInfoList[i].IDNumber.ToString();
                            Gender = qe.CustomerInfoList[i].Gender.ToString();
                            Birthday = qe.CustomerInfoList[i].Birthday.ToString();
                            HomePhone = qe.CustomerInfoList[i].HomePhone.ToString();
                            MobilePhone = qe.CustomerInfoList[i].MobilePhone.ToString();
                            MailAddress = qe.CustomerInfoList[i].MailAddress.ToString();
                            PostCode = qe.CustomerInfoList[i].PostCode.ToString();
                        }
                        else
                        {
                            MoreCustomerInfo = MoreCustomerInfo + qe.CustomerInfoList[i].CustomerID.ToString() + "∝" + qe.CustomerInfoList[i].CustomerName.ToString() + "∝" + qe.CustomerInfoList[i].IDType.ToString() + "∝" + qe.CustomerInfoList[i].IDNumber.ToString() + "∝" + qe.CustomerInfoList[i].Gender.ToString() + "∝" + qe.CustomerInfoList[i].Birthday.ToString() + "∝" + qe.CustomerInfoList[i].HomePhone.ToString() + "∝" + qe.CustomerInfoList[i].MobilePhone.ToString() + "∝0∝" + qe.CustomerInfoList[i].MailAddress.ToString() + "∝" + qe.CustomerInfoList[i].PostCode.ToString() + "∮";
                            if (i == 1)
                            {
                                MobilePhone2 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                            else if (i == 2)
                            {
                                MobilePhone3 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                        }
                    }
                    if (MoreCustomerInfo.Length > 0)
                    {
                        MoreCustomerInfo = MoreCustomerInfo.Substring(0, MoreCustomerInfo.Length - 1);
                    }
                }
                else
                {
                    throw new Exception("客户信息不能为空");
                }
                string InputOption = "";

                // Sends the small reservation and obligation IDs, the earnest sum and end date, a
                // fixed ReserveType of 1, and IsSubmitCheck taken from the request instead of
                // fixed.
                InputOption = "SSID=" + qe.SmallReserveID.ToString() + "§" +
                              "OID=" + qe.ObligateID.ToString() + "§" +
                              "HouseID=" + qe.HouseID.ToString() + "§" +
                              "SalesArea=" + qe.SalesArea.ToString() + "§" +
                              "HousePrice=" + qe.HousePrice.ToString() + "§" +
                              "ChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "ReserveUserID=" + qe.ReserveUserID.ToString() + "§" +
                              "OtherReserveUserID=" + qe.OtherReserveUserID.ToString() + "§" +
                              "ThirdReserveUserID=" + qe.ThirdReserveUserID.ToString() + "§" +
                              "ReserveRate=" + qe.ReserveRate.ToString() + "§" +
                              "OtherReserveRate=" + qe.OtherReserveRate.ToString() + "§" +
                              "ThirdReserveRate=" + qe.ThirdReserveRate.ToString() + "§" +
                              "ReserveDate=" + qe.ReserveDate.ToString() + "§" +
                              "DiscountRate=" + qe.DiscountRate.ToString() + "§" +
                              "DiscountRateMoney=" + qe.DiscountRateMoney.ToString() + "§" +
                              "DiscountSpecial=" + qe.DiscountSpecial.ToString() + "§" +
                              "Discount=" + qe.Discount.ToString() + "§" +
                              "DiscountRemark=" + qe.DiscountRemark.ToString() + "§" +
                              "HouseSignPrice=" + qe.HouseSignPrice.ToString() + "§" +
                              "ActualChargeSum=" + qe.ActualChargeSum.ToString() + "§" +
                              "EndDate=" + qe.EndDate.ToString() + "§" +
                              "EarnestSum=" + qe.EarnestSum.ToString() + "§" +
                              "PaidType=" + qe.PaidType.ToString() + "§" +
                              "BargainType=" + qe.BargainType.ToString() + "§" +
                              "Remark=" + qe.Remark.ToString() + "§" +
                              "ReserveType=1§IsSubmitCheck=" + qe.IsSubmitCheck.ToString() + "§" +
                              "CustomerID=" + CustomerID + "§" +
                              "CustomerName=" + CustomerName + "§" +
                              "IDType=" + IDType + "§" +
                              "IDNumber=" + IDNumber + "§" +
                              "Gender=" + Gender + "§" +
                              "Birthday=" + Birthday + "§" +
                              "HomePhone=" + HomePhone + "§" +
                              "MobilePhone=" + MobilePhone + "§" +
                              "MailAddress=" + MailAddress + "§" +
                              "PostCode=" + PostCode + "§" +
                              "MoreCustomerInfo=" + MoreCustomerInfo + "§" +
                              "MobilePhone2=" + MobilePhone2 + "§" +
                              "MobilePhone3=" + MobilePhone3 + "§" +
                              "IsFromMobile=1";

                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                // A non-negative result code is returned as the new reservation ID.
                result1 = new ObteLix.Sales.Sales.Reserve().ReserveAdd(InputOption);
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
                IDEntity info = new IDEntity();
                info.ID = result1.Code;
                rm.Record.Add(info);
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// MobileSalesEditReserve 编辑预定
        /// </summary>
        public ResponseData MobileSalesEditReserve(ObteLix.Sales.Sales.OperateReserveEntity qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                string CustomerID = "";
                string CustomerName = "";
                string IDType = "";
                string IDNumber = "";
                string Gender = "";
                string Birthday = "";
                string HomePhone = "";
                string MobilePhone = "";
                string MailAddress = "";
                string PostCode = "";
                string MoreCustomerInfo = "";//其他客户
                string MobilePhone2 = "";//第二联系人电话
                string MobilePhone3 = "";//第三联系人电话
                //客户
                if (qe.CustomerInfoList.Count > 0)
                {
                    for (int i = 0; i < qe.CustomerInfoList.Count; i++)
                    {
                        if (i == 0)
                        {
                            CustomerID = qe.CustomerInfoList[i].CustomerID.ToString();
                            CustomerName = qe.CustomerInfoList[i].CustomerName.ToString();
                            IDType = qe.CustomerInfoList[i].IDType.ToString();
                            IDNumber = qe.CustomerInfoList[i].IDNumber.ToString();
                            Gender = qe.CustomerInfoList[i].Gender.ToString();
                            Birthday = qe.CustomerInfoList[i].Birthday.ToString();
                            HomePhone = qe.CustomerInfoList[i].HomePhone.ToString();
                            MobilePhone = qe.CustomerInfoList[i].MobilePhone.ToString();
                            MailAddress = qe.CustomerInfoList[i].MailAddress.ToString();
                            PostCode = qe.CustomerInfoList[i].PostCode.ToString();
                        }
                        else
                        {
                            MoreCustomerInfo = MoreCustomerInfo + qe.CustomerInfoList[i].CustomerID.ToString() + "∝" + qe.CustomerInfoList[i].CustomerName.ToString() + "∝" + qe.CustomerInfoList[i].IDType.ToString() + "∝" + qe.CustomerInfoList[i].IDNumber.ToString() + "∝" + qe.CustomerInfoList[i].Gender.ToString() + "∝" + qe.CustomerInfoList[i].Birthday.ToString() + "∝" + qe.CustomerInfoList[i].HomePhone.ToString() + "∝" + qe.CustomerInfoList[i].MobilePhone.ToString() + "∝0∝" + qe.CustomerInfoList[i].MailAddress.ToString() + "∝" + qe.CustomerInfoList[i].PostCode.ToString() + "∮";
                            if (i == 1)
                            {
                                MobilePhone2 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                            else if (i == 2)
                            {
                                MobilePhone3 = qe.CustomerInfoList[i].MobilePhone.ToString();
                            }
                        }
                    }
                    if (MoreCustomerInfo.Length > 0)
                    {
                        MoreCustomerInfo = MoreCustomerInfo.Substring(0, MoreCustomerInfo.Length - 1);
                    }
                }
                else
                {
                    throw new Exception("客户信息不能为空");
                }
                string InputOption = "";

                // The edit string swaps the small reservation and obligation keys for the
                // reservation ID; the rest matches the add string.
                InputOption = "ID=" + qe.ID.ToString() + "§" +
                              "HouseID=" + qe.HouseID.ToString() + "§" +
                              "SalesArea=" + qe.SalesArea.ToString() + "§" +
                              "HousePrice=" + qe.HousePrice.ToString() + "§" +
                              "ChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "ReserveUserID=" + qe.ReserveUserID.ToString() + "§" +
                              "OtherReserveUserID=" + qe.OtherReserveUserID.ToString() + "§" +
                              "ThirdReserveUserID=" + qe.ThirdReserveUserID.ToString() + "§" +
                              "ReserveRate=" + qe.ReserveRate.ToString() + "§" +
                              "OtherReserveRate=" + qe.OtherReserveRate.ToString() + "§" +
                              "ThirdReserveRate=" + qe.ThirdReserveRate.ToString() + "§" +
                              "ReserveDate=" + qe.ReserveDate.ToString() + "§" +
                              "DiscountRate=" + qe.DiscountRate.ToString() + "§" +
                              "DiscountRateMoney=" + qe.DiscountRateMoney.ToString() + "§" +
                              "DiscountSpecial=" + qe.DiscountSpecial.ToString() + "§" +
                              "Discount=" + qe.Discount.ToString() + "§" +
                              "DiscountRemark=" + qe.DiscountRemark.ToString() + "§" +
                              "HouseSignPrice=" + qe.HouseSignPrice.ToString() + "§" +
                              "ActualChargeSum=" + qe.ActualChargeSum.ToString() + "§" +
                              "EndDate=" + qe.EndDate.ToString() + "§" +
                              "EarnestSum=" + qe.EarnestSum.ToString() + "§" +
                              "PaidType=" + qe.PaidType.ToString() + "§" +
                              "BargainType=" + qe.BargainType.ToString() + "§" +
                              "Remark=" + qe.Remark.ToString() + "§" +
                              "ReserveType=1§IsSubmitCheck=" + qe.IsSubmitCheck.ToString() + "§" +
                              "CustomerID=" + CustomerID + "§" +
                              "CustomerName=" + CustomerName + "§" +
                              "IDType=" + IDType + "§" +
                              "IDNumber=" + IDNumber + "§" +
                              "Gender=" + Gender + "§" +
                              "Birthday=" + Birthday + "§" +
                              "HomePhone=" + HomePhone + "§" +
                              "MobilePhone=" + MobilePhone + "§" +
                              "MailAddress=" + MailAddress + "§" +
                              "PostCode=" + PostCode + "§" +
                              "MoreCustomerInfo=" + MoreCustomerInfo + "§" +
                              "MobilePhone2=" + MobilePhone2 + "§" +
                              "MobilePhone3=" + MobilePhone3 + "§" +
                              "IsFromMobile=1";

                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                // A negative code becomes an exception; success leaves Record empty.
                result1 = new ObteLix.Sales.Sales.Reserve().ReserveModify(InputOption);
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 认购详情
        /// </summary>
        public ResponseData GetReserveDetail(long id)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // Loads the reservation by ID; with no row Record stays empty while RecordCount is
                // still set to 1.
                DataTable dt = new ObteLix.Sales.Sales.Reserve().GetReserveByID(id.ToString());
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    ObteLix.Sales.Sales.ReserveEntity entity = new ObteLix.Sales.Sales.ReserveEntity();
                    entity.ID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ID"]);
                    entity.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["PrecinctID"]);
                    entity.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["HouseID"]);
                    entity.HouseName = dr["HouseName"].ToString();
                    entity.HouseStatus = dr["HouseStatus"].ToString();
                    entity.HouseStatusName = dr["HouseStatusName"].ToString();
                    entity.SmallReserveID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["SmallReserveID"]);
                    entity.ObligateID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ObligateID"]);
                    entity.SalesArea = COSystemLib.Base.PublicFuction.CNullToDec(dr["SalesArea"]);
                    entity.HousePrice = COSystemLib.Base.PublicFuction.CNullToDec(dr["HousePrice"]);
                    entity.ChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dr["ChargeSum"]);
                    entity.DiscountRateMoney = COSystemLib.Base.PublicFuction.CNullToDec(dr["DiscountRateMoney"]);
                    entity.DiscountRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["DiscountRate"]);
                    entity.DiscountRemark = dr["DiscountRemark"].ToString();
                    entity.DiscountSpecial = COSystemLib.Base.PublicFuction.CNullToDec(dr["DiscountSpecial"]);
                    entity.Discount = COSystemLib.Base.PublicFuction.CNullToDec(dr["Discount"]);
                    entity.HouseSignPrice = COSystemLib.Base.PublicFuction.CNullToDec(dr["HouseSignPrice"]);
                    entity.ActualChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dr["ActualChargeSum"]);
                    entity.EarnestSum = COSystemLib.Base.PublicFuction.CNullToDec(dr["EarnestSum"]);
                    // Dates are reformatted as "yyyy-MM-dd" only when the column's text is
                    // non-empty, so nulls become empty strings instead of throwing in
                    // Convert.ToDateTime.
                    entity.EndDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["EndDate"]) == "" ? "" : Convert.ToDateTime(dr["EndDate"]).ToString("yyyy-MM-dd");
                    entity.PaidType = dr["PaidType"].ToString();
                    entity.PaidTypeName = dr["PaidTypeName"].ToString();
                    entity.BargainType = dr["BargainType"].ToString();
                    entity.BargainTypeName = dr["BargainTypeName"].ToString();
                    entity.ReserveUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ReserveUserID"]);
                    entity.ReserveUserName = dr["ReserveUserName"].ToString();
                    entity.OtherReserveUserName = dr["OtherReserveUserName"].ToString();
                    entity.OtherReserveUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["OtherReserveUserID"]);
                    entity.ReserveRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["ReserveRate"]);
                    entity.OtherReserveRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["OtherReserveRate"]);
                    entity.ThirdReserveUserName = dr["ThirdReserveUserName"].ToString();
                    entity.ThirdReserveUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ThirdReserveUserID"]);
                    entity.ThirdReserveRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["ThirdReserveRate"]);
                    entity.ReserveDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["ReserveDate"]) == "" ? "" : Convert.ToDateTime(dr["ReserveDate"]).ToString("yyyy-MM-dd");

                    entity.Remark = dr["Remark"].ToString();
                    entity.IsSubmitCheck = dr["IsSubmitCheck"].ToString();
                    entity.IsSubmitCheckName = dr["IsSubmitCheckName"].ToString();
                    entity.BStatus = dr["BStatus"].ToString();
                    entity.BStatusName = dr["BStatusName"].ToString();
                    entity.OpDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["OpDate"]) == "" ? "" : Convert.ToDateTime(dr["OpDate"]).ToString("yyyy-MM-dd mm:ss");
                    entity.OpUserId = COSystemLib.Base.PublicFuction.CNullToInt64(dr["OpUserId"]);
                    entity.OpUserName = dr["OpUserName"].ToString();

                    // IsCanCheck is 1 only when both the IsSubmitCheck and ReserveCheck columns
                    // read "1"; any other combination gives 0.
                    if (dr["IsSubmitCheck"].ToString() == "1" && dr["ReserveCheck"].ToString() == "1")
                    {
                        entity.IsCanCheck = 1;
                    }
                    else
                    {
                        entity.IsCanCheck = 0;
                    }


                    List<ObteLix.Sales.Sales.ContractCustomerEntity> listCustomerInfo = new List<ObteLix.Sales.Sales.ContractCustomerEntity>();
                    //加入第一个客户
                    ObteLix.Sales.Sales.ContractCustomerEntity con = new ObteLix.Sales.Sales.ContractCustomerEntity();
                    con.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["CustomerID"]);
                    con.CustomerName = dr["CustomerName"].ToString();
                    con.IDType = dr["IDType"].ToString();
                    con.IDTypeName = dr["IDTypeName"].ToString();
                    con.IDNumber = dr["IDNumber"].ToString();
                    con.Gender = dr["Gender"].ToString();
                    con.GenderName = dr["Gender"].ToString() == "1" ? "男" : "女";
                    con.Birthday = dr["Birthday"].ToString();
                    con.MobilePhone = dr["MobilePhone"].ToString();
                    con.HomePhone = dr["HomePhone"].ToString();
                    con.MailAddress = dr["MailAddress"].ToString();
                    con.PostCode = dr["PostCode"].ToString();
                    listCustomerInfo.Add(con);

                    // The main row's customer is added first, then any extra buyers from
                    // SearchReserveCustomerList in table order.
                    DataTable dt2 = new ObteLix.Sales.Sales.Reserve().SearchReserveCustomerList(id.ToString());
                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            DataRow dr2 = dt2.Rows[i];
                            con = new ObteLix.Sales.Sales.ContractCustomerEntity();
                            con.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dr2["CustomerID"]);
                            con.CustomerName = dr2["CustomerName"].ToString();
                            con.IDType = dr2["IDType"].ToString();
                            con.IDTypeName = dr2["IDTypeName"].ToString();
                            con.IDNumber = dr2["IDNumber"].ToString();
                            con.Gender = dr2["Gender"].ToString();
                            con.GenderName = dr2["Gender"].ToString() == "1" ? "男" : "女";
                            con.Birthday = dr2["Birthday"].ToString();
                            con.MobilePhone = dr2["MobilePhone"].ToString();
                            con.HomePhone = dr2["HomePhone"].ToString();
                            con.MailAddress = dr2["MailAddress"].ToString();
                            con.PostCode = dr2["PostCode"].ToString();
                            listCustomerInfo.Add(con);
                        }
                    }
                    entity.CustomerInfoList = listCustomerInfo;

                    rm.Record.Add(entity);
                }
                rm.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            // The reservation detail page view is recorded after the try block, so it is logged
            // even when loading fails.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.ReserveDetail, "认购详情页面");
            return rm;
        }

        #endregion

        #region 认筹

        /// <summary>
        /// 查询认筹
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.MobileSmallReserveEntity> MobileSmallReserveQuery(Entity.Sales.MobileSmallReserveQueryEntity query)
        {
            // Logs the page view first, then returns the small reservation list from MobileSales.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.MySmallReserve, "我的认筹页面");
            return new MobileSales().MobileSmallReserveQuery(query);
        }

        /// <summary>
        /// MobileSalesAddSmallReserve 新增认筹
        /// </summary>
        public ResponseData MobileSalesAddSmallReserve(ObteLix.Sales.Sales.OperateSmallReserveEntity qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                //客户
                string CustomerID = "";
                string CustomerName = "";
                string IDType = "";
                string IDNumber = "";
                string Gender = "";
                string Birthday = "";
                string HomePhone = "";
                string MobilePhone = "";
                string MailAddress = "";
                string PostCode = "";

                if (qe.CustomerInfoList.Count > 0)
                {
                    // Only the first customer is used; further entries in the list are looped over
                    // but ignored, and no MoreCustomerInfo is sent for small reservations.
                    for (int i = 0; i < qe.CustomerInfoList.Count; i++)
                    {
                        if (i == 0)
                        {
                            CustomerID = qe.CustomerInfoList[i].CustomerID.ToString();
                            CustomerName = qe.CustomerInfoList[i].CustomerName.ToString();
                            IDType = qe.CustomerInfoList[i].IDType.ToString();
                            IDNumber = qe.CustomerInfoList[i].IDNumber.ToString();
                            Gender = qe.CustomerInfoList[i].Gender.ToString();
                            Birthday = qe.CustomerInfoList[i].Birthday.ToString();
                            HomePhone = qe.CustomerInfoList[i].HomePhone.ToString();
                            MobilePhone = qe.CustomerInfoList[i].MobilePhone.ToString();
                            MailAddress = qe.CustomerInfoList[i].MailAddress.ToString();
                            PostCode = qe.CustomerInfoList[i].PostCode.ToString();
                        }
                    }
                }
                else
                {
                    throw new Exception("客户信息不能为空");
                }
                string InputOption = "";

                // The small reservation string carries the project, obligation and house, the
                // reservation number, the start and end dates and the earnest sum, with
                // IsSubmitCheck taken from the request.
                InputOption = "PrecinctID=" + qe.PrecinctID.ToString() + "§" +
                              "OID=" + qe.ObligateID.ToString() + "§" +
                              "HouseID=" + qe.HouseID.ToString() + "§" +
                              "SalesArea=" + qe.SalesArea.ToString() + "§" +
                              "HousePrice=" + qe.HousePrice.ToString() + "§" +
                              "ChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "SmallReserveUserID=" + qe.SmallReserveUserID.ToString() + "§" +
                              "SmallReserveDate=" + qe.SmallReserveDate.ToString() + "§" +
                              "SmallReserveNo=" + qe.SmallReserveNo.ToString() + "§" +
                              "StartDate=" + qe.StartDate.ToString() + "§" +
                              "EndDate=" + qe.EndDate.ToString() + "§" +
                              "EarnestSum=" + qe.EarnestSum.ToString() + "§" +
                              "Remark=" + qe.Remark.ToString() + "§" +
                              "IsSubmitCheck=" + qe.IsSubmitCheck.ToString() + "§" +
                              "CustomerID=" + CustomerID + "§" +
                              "CustomerName=" + CustomerName + "§" +
                              "IDType=" + IDType + "§" +
                              "IDNumber=" + IDNumber + "§" +
                              "Gender=" + Gender + "§" +
                              "Birthday=" + Birthday + "§" +
                              "HomePhone=" + HomePhone + "§" +
                              "MobilePhone=" + MobilePhone + "§" +
                              "MailAddress=" + MailAddress + "§" +
                              "PostCode=" + PostCode + "§" +
                              "IsFromMobile=1";

                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                // On success the back-end code is returned as the new small reservation ID.
                result1 = new ObteLix.Sales.Sales.SmallReserve().SmallReserveAdd(InputOption);
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
                IDEntity info = new IDEntity();
                info.ID = result1.Code;
                rm.Record.Add(info);
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// MobileSalesEditSmallReserve 编辑认筹
        /// </summary>
        public ResponseData MobileSalesEditSmallReserve(ObteLix.Sales.Sales.OperateSmallReserveEntity qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                //客户
                string CustomerID = "";
                string CustomerName = "";
                string IDType = "";
                string IDNumber = "";
                string Gender = "";
                string Birthday = "";
                string HomePhone = "";
                string MobilePhone = "";
                string MailAddress = "";
                string PostCode = "";

                if (qe.CustomerInfoList.Count > 0)
                {
                    for (int i = 0; i < qe.CustomerInfoList.Count; i++)
                    {
                        if (i == 0)
                        {
                            CustomerID = qe.CustomerInfoList[i].CustomerID.ToString();
                            CustomerName = qe.CustomerInfoList[i].CustomerName.ToString();
                            IDType = qe.CustomerInfoList[i].IDType.ToString();
                            IDNumber = qe.CustomerInfoList[i].IDNumber.ToString();
                            Gender = qe.CustomerInfoList[i].Gender.ToString();
                            Birthday = qe.CustomerInfoList[i].Birthday.ToString();
                            HomePhone = qe.CustomerInfoList[i].HomePhone.ToString();
                            MobilePhone = qe.CustomerInfoList[i].MobilePhone.ToString();
                            MailAddress = qe.CustomerInfoList[i].MailAddress.ToString();
                            PostCode = qe.CustomerInfoList[i].PostCode.ToString();
                        }
                    }
                }
                else
                {
                    throw new Exception("客户信息不能为空");
                }
                string InputOption = "";

                // The edit string starts with the small reservation ID and drops the obligation
                // key; everything else matches the add string.
                InputOption = "ID=" + qe.ID.ToString() + "§" +
                              "PrecinctID=" + qe.PrecinctID.ToString() + "§" +
                              "HouseID=" + qe.HouseID.ToString() + "§" +
                              "SalesArea=" + qe.SalesArea.ToString() + "§" +
                              "HousePrice=" + qe.HousePrice.ToString() + "§" +
                              "ChargeSum=" + qe.ChargeSum.ToString() + "§" +
                              "SmallReserveUserID=" + qe.SmallReserveUserID.ToString() + "§" +
                              "SmallReserveDate=" + qe.SmallReserveDate.ToString() + "§" +
                              "SmallReserveNo=" + qe.SmallReserveNo.ToString() + "§" +
                              "StartDate=" + qe.StartDate.ToString() + "§" +
                              "EndDate=" + qe.EndDate.ToString() + "§" +
                              "EarnestSum=" + qe.EarnestSum.ToString() + "§" +
                              "Remark=" + qe.Remark.ToString() + "§" +
                              "IsSubmitCheck=" + qe.IsSubmitCheck.ToString() + "§" +
                              "CustomerID=" + CustomerID + "§" +
                              "CustomerName=" + CustomerName + "§" +
                              "IDType=" + IDType + "§" +
                              "IDNumber=" + IDNumber + "§" +
                              "Gender=" + Gender + "§" +
                              "Birthday=" + Birthday + "§" +
                              "HomePhone=" + HomePhone + "§" +
                              "MobilePhone=" + MobilePhone + "§" +
                              "MailAddress=" + MailAddress + "§" +
                              "PostCode=" + PostCode + "§" +
                              "IsFromMobile=1";

                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                // Negative codes fail with their Summary, and success returns an empty Record.
                result1 = new ObteLix.Sales.Sales.SmallReserve().SmallReserveModify(InputOption);
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }

            return rm;
        }

        /// <summary>
        /// 认筹详情
        /// </summary>
        public ResponseData GetSmallReserveDetail(long id)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // Loads the small reservation by ID; a missing row still yields RecordCount 1 with
                // an empty Record.
                DataTable dt = new ObteLix.Sales.Sales.SmallReserve().GetSmallReserveByID(id.ToString());
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    ObteLix.Sales.Sales.SmallReserveEntity entity = new ObteLix.Sales.Sales.SmallReserveEntity();
                    entity.ID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ID"]);
                    entity.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["PrecinctID"]);
                    entity.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["HouseID"]);
                    entity.HouseName = dr["HouseName"].ToString();
                    entity.HouseStatus = dr["HouseStatus"].ToString();
                    entity.HouseStatusName = dr["HouseStatusName"].ToString();
                    entity.ObligateID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ObligateID"]);
                    // Area, price and total come from the Room-prefixed columns here, not from
                    // SalesArea, HousePrice and ChargeSum as in the reservation detail.
                    entity.SalesArea = COSystemLib.Base.PublicFuction.CNullToDec(dr["RoomSalesArea"]);
                    entity.HousePrice = COSystemLib.Base.PublicFuction.CNullToDec(dr["RoomHousePrice"]);
                    entity.ChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dr["RoomTotalSum"]);
                    entity.SmallReserveNo = dr["SmallReserveNo"].ToString();
                    entity.EarnestSum = COSystemLib.Base.PublicFuction.CNullToDec(dr["EarnestSum"]);
                    entity.StartDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["StartDate"]) == "" ? "" : Convert.ToDateTime(dr["StartDate"]).ToString("yyyy-MM-dd");
                    entity.EndDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["EndDate"]) == "" ? "" : Convert.ToDateTime(dr["EndDate"]).ToString("yyyy-MM-dd");
                    entity.SmallReserveUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["SmallReserveUserID"]);
                    entity.SmallReserveUserName = dr["SmallReserveUserName"].ToString();
                    entity.SmallReserveDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["SmallReserveDate"]) == "" ? "" : Convert.ToDateTime(dr["SmallReserveDate"]).ToString("yyyy-MM-dd");
                    entity.Remark = dr["Remark"].ToString();
                    entity.IsSubmitCheck = dr["IsSubmitCheck"].ToString();
                    entity.IsSubmitCheckName = dr["IsSubmitCheckName"].ToString();
                    entity.BStatus = dr["BStatus"].ToString();
                    entity.BStatusName = dr["BStatusName"].ToString();
                    entity.OpDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["OpDate"]) == "" ? "" : Convert.ToDateTime(dr["OpDate"]).ToString("yyyy-MM-dd mm:ss");
                    entity.OpUserId = COSystemLib.Base.PublicFuction.CNullToInt64(dr["OpUserId"]);
                    entity.OpUserName = dr["OpUserName"].ToString();
                    // Only the customer on the main row is listed; this detail method does not
                    // look up additional buyers.
                    List<ObteLix.Sales.Sales.ContractCustomerEntity> listCustomerInfo = new List<ObteLix.Sales.Sales.ContractCustomerEntity>();
                    //加入第一个客户
                    ObteLix.Sales.Sales.ContractCustomerEntity con = new ObteLix.Sales.Sales.ContractCustomerEntity();
                    con.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["CustomerID"]);
                    con.CustomerName = dr["CustomerName"].ToString();
                    con.IDType = dr["IDType"].ToString();
                    con.IDTypeName = dr["IDTypeName"].ToString();
                    con.IDNumber = dr["IDNumber"].ToString();
                    con.Gender = dr["Gender"].ToString();
                    con.GenderName = dr["Gender"].ToString() == "1" ? "男" : "女";
                    con.Birthday = dr["Birthday"].ToString();
                    con.MobilePhone = dr["MobilePhone"].ToString();
                    con.HomePhone = dr["HomePhone"].ToString();
                    con.MailAddress = dr["MailAddress"].ToString();
                    con.PostCode = dr["PostCode"].ToString();
                    listCustomerInfo.Add(con);
                    entity.CustomerInfoList = listCustomerInfo;

                    rm.Record.Add(entity);
                }
                rm.RecordCount = 1;

            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            // Logs the small reservation detail page after the try block, on success and failure
            // alike.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.SmallReserveDetail, "认筹详情页面");
            return rm;
        }

        #endregion

        #region 回款

        /// <summary>
        /// 查询回款
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.MobilePaidEntity> MobilePaidQuery(Entity.Sales.MobilePaidQueryEntity query)
        {
            // Logs the payment page before delegating the query.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.MyPaid, "我的回款页面");
            return new MobileSales().MobilePaidQuery(query);
        }

        /// <summary>
        /// 回款详情
        /// </summary>
        public List<Entity.Sales.MobilePaidDetailEntity> GetPaidDetail(long id)
        {
            // Logs the payment detail page, then returns the detail rows for the ID.
            new MobileSales().AddPageView((int)Entity.Sales.EMobilePageName.PaidDetail, "回款详情页面");
            return new MobileSales().GetPaidDetail(id);
        }

        #endregion

        #endregion

        #region app设置为选房

        /// <summary>
        /// Marks a reservation (business type 1) or a small reservation (type 2) with check state
        /// "1" and an empty opinion; the validation errors here are turned into "4000" responses
        /// because they sit inside the try block.
        /// </summary>
        public ResponseData SetIsSubmitCheck(Entity.Sales.MobileSalesIsSubmitCheckQuery qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                if (qe.ID == 0)
                {
                    throw new Exception("业务ID为0不能保存");
                }
                if (qe.BusinessType != 1 && qe.BusinessType != 2)
                {
                    throw new Exception("业务类型不正确");
                }

                COSystemLib.Base.ReturnCode result = new COSystemLib.Base.ReturnCode();
                // Both branches pass the ID as text, an empty opinion and state "1"; only the
                // back-end class differs.
                if (qe.BusinessType == 1)
                {
                    result = new ObteLix.Sales.Sales.Reserve().ReserveSubmitCheck(qe.ID.ToString(), "", "1");
                }
                else
                {
                    result = new ObteLix.Sales.Sales.SmallReserve().SmallReserveSubmitCheck(qe.ID.ToString(), "", "1");
                }
                if (result.Code < 0)
                {
                    throw new Exception(result.Summary);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }
        #endregion

        #region 系统访问记录

        /// <summary>
        /// 添加系统访问记录
        /// </summary>
        public COSystemLib.Base.ReturnCode UserOnlineLog(Entity.Sales.UserOnlineLogQuery query)
        {
            // Returns the log result from MobileSales unchanged.
            return new MobileSales().UserOnlineLog(query);
        }

        #endregion

        #region 房屋图片

        /// <summary>
        /// Returns the file ID that MobileSales gives for the house.
        /// </summary>
        public long GetHouseImageFileID(long houseid)
        {
            return new MobileSales().GetHouseImageFileID(houseid);
        }


        /// <summary>
        /// Every non-empty URL gets the "IpadPicAddress" prefix and forward slashes; callers such
        /// as GetPrecinctRenderImageCount use these URLs without further rewriting.
        /// </summary>
        public List<Entity.Sales.UrlEntity> GetHouseImageFileList(long houseid)
        {
            List<Entity.Sales.UrlEntity> list = new MobileSales().GetHouseImageFileList(houseid);
            string IpadPicAddress = System.Configuration.ConfigurationManager.AppSettings["IpadPicAddress"] ?? "";
            foreach (Entity.Sales.UrlEntity item in list)
            {
                if(!string.IsNullOrEmpty(item.Url))
                {
                    item.Url = IpadPicAddress + item.Url.Replace("\\", "/");
                }
            }
            return list;
        }

        #endregion

        #region 经纪人获取相关信息

        /// <summary>
        /// Reads a house's current business record from a data set: the first table holds the
        /// business row and the second, if present, the customers.
        /// </summary>
        public ResponseData GetHouseBusinessDetail(long HouseID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                DataSet ds = new ObteLix.Sales.Sales.Contract().GetHouseBusinessDetail(HouseID);
                DataTable dt = new DataTable();
                // An empty data set leaves a fresh empty table in dt, so the row check below fails
                // cleanly and Record stays empty.
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    ObteLix.Sales.Sales.HouseBusinessEntity entity = new ObteLix.Sales.Sales.HouseBusinessEntity();
                    entity.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["PrecinctID"]);
                    entity.PrecinctName = dr["PrecinctName"].ToString();
                    entity.HouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["HouseID"]);
                    entity.HouseName = dr["HouseName"].ToString();
                    entity.HouseStatus = dr["HouseStatus"].ToString();
                    entity.HouseStatusName = dr["HouseStatusName"].ToString();
                    entity.ReserveID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ReserveID"]);
                    entity.SmallReserveID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["SmallReserveID"]);
                    entity.ObligateID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ObligateID"]);
                    entity.SalesArea = COSystemLib.Base.PublicFuction.CNullToDec(dr["SalesArea"]);
                    entity.HousePrice = COSystemLib.Base.PublicFuction.CNullToDec(dr["HousePrice"]);
                    entity.ChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dr["ChargeSum"]);
                    entity.DiscountRateMoney = COSystemLib.Base.PublicFuction.CNullToDec(dr["DiscountRateMoney"]);
                    entity.DiscountRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["DiscountRate"]);
                    entity.DiscountRemark = dr["DiscountRemark"].ToString();
                    entity.DiscountSpecial = COSystemLib.Base.PublicFuction.CNullToDec(dr["DiscountSpecial"]);
                    entity.Discount = COSystemLib.Base.PublicFuction.CNullToDec(dr["Discount"]);
                    entity.HouseSignPrice = COSystemLib.Base.PublicFuction.CNullToDec(dr["HouseSignPrice"]);
                    entity.ActualChargeSum = COSystemLib.Base.PublicFuction.CNullToDec(dr["ActualChargeSum"]);
                    entity.PaidType = dr["PaidType"].ToString();
                    entity.PaidTypeName = dr["PaidTypeName"].ToString();
                    entity.BargainType = dr["BargainType"].ToString();
                    entity.BargainTypeName = dr["BargainTypeName"].ToString();
                    entity.BusinessUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["BusinessUserID"]);
                    entity.BusinessUserName = dr["BusinessUserName"].ToString();
                    entity.OtherBusinessUserName = dr["OtherBusinessUserName"].ToString();
                    entity.OtherBusinessUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["OtherBusinessUserID"]);
                    entity.BusinessRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["BusinessRate"]);
                    entity.OtherBusinessRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["OtherBusinessRate"]);
                    entity.ThirdBusinessUserName = dr["ThirdBusinessUserName"].ToString();
                    entity.ThirdBusinessUserID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ThirdBusinessUserID"]);
                    entity.ThirdBusinessRate = COSystemLib.Base.PublicFuction.CNullToDec(dr["ThirdBusinessRate"]);

                    entity.BusinessDate = COSystemLib.Base.PublicFuction.CNullToStr(dr["BusinessDate"]) == "" ? "" : Convert.ToDateTime(dr["BusinessDate"]).ToString("yyyy-MM-dd");

                    DataTable dt2 = new DataTable();
                    // The customer table is read only when the data set has exactly two tables;
                    // otherwise CustomerInfoList keeps whatever value the entity starts with.
                    if (ds.Tables.Count == 2)
                    {
                        dt2 = ds.Tables[1];
                    }
                    if (dt2 != null && dt2.Rows.Count > 0)
                    {
                        List<ObteLix.Sales.Sales.ContractCustomerEntity> listCustomerInfo = new List<ObteLix.Sales.Sales.ContractCustomerEntity>();
                        ObteLix.Sales.Sales.ContractCustomerEntity con = new ObteLix.Sales.Sales.ContractCustomerEntity();
                        // Each customer row becomes a new entity. The one created before the loop
                        // is replaced on the first pass, and home phone is not copied in this
                        // mapping.
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            DataRow dr2 = dt2.Rows[i];
                            con = new ObteLix.Sales.Sales.ContractCustomerEntity();
                            con.CustomerID = COSystemLib.Base.PublicFuction.CNullToInt64(dr2["CustomerID"]);
                            con.CustomerName = dr2["CustomerName"].ToString();
                            con.IDType = dr2["IDType"].ToString();
                            con.IDTypeName = dr2["IDTypeName"].ToString();
                            con.IDNumber = dr2["IDNumber"].ToString();
                            con.Gender = dr2["Gender"].ToString();
                            con.GenderName = dr2["Gender"].ToString() == "1" ? "男" : "女";
                            con.Birthday = dr2["Birthday"].ToString();
                            con.MobilePhone = dr2["MobilePhone"].ToString();
                            con.MailAddress = dr2["MailAddress"].ToString();
                            con.PostCode = dr2["PostCode"].ToString();
                            listCustomerInfo.Add(con);
                        }
                        entity.CustomerInfoList = listCustomerInfo;
                    }
                    rm.Record.Add(entity);
                }
                // RecordCount is set to 1 even when no business row exists and Record is empty.
                rm.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        #endregion

        #region 客户来源统计

        /// <summary>
        /// MobileSalesCustomerVisiteWaySum
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.CustomerVisiteWaySumEntity> MobileSalesCustomerVisiteWaySum(Entity.Sales.CustomerVisiteWaySumQuery query)
        {
            // Maps the source summary table straight into entities, with no user defaulting or
            // page view.
            DataTable dt = new MobileSales().MobileSalesCustomerVisiteWaySum(query);

            COSystemLib.Base.NSList<Entity.Sales.CustomerVisiteWaySumEntity> list = new COSystemLib.Base.NSList<Entity.Sales.CustomerVisiteWaySumEntity>(dt);
            return list;
        }

        /// <summary>
        /// MobileSalesCustomerVisiteWayPrecinctRank
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.CustomerVisiteWaySumEntity> MobileSalesCustomerVisiteWayPrecinctRank(Entity.Sales.CustomerVisiteWayPrecinctRankQuery query)
        {
            // Two-table result: the rows come from the first table and the total from the second's
            // first cell; any other shape gives an empty list.
            DataSet dt = new MobileSales().MobileSalesCustomerVisiteWayPrecinctRank(query);

            COSystemLib.Base.NSList<Entity.Sales.CustomerVisiteWaySumEntity> list = new COSystemLib.Base.NSList<Entity.Sales.CustomerVisiteWaySumEntity>();
            if (dt.Tables.Count == 2)
            {
                list = new COSystemLib.Base.NSList<Entity.Sales.CustomerVisiteWaySumEntity>(dt.Tables[0]);
                list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            }

            return list;
        }

        #endregion

        #region 删除未保存上传的文件

        public COSystemLib.Base.ReturnCode DeleteUnSaveFile(long UserID)
        {
            // The starting code 100 is replaced at once by the MobileSales result, so the return
            // value is whatever that call reports.
            COSystemLib.Base.ReturnCode rs = new COSystemLib.Base.ReturnCode() { Code = 100 };
            rs = new MobileSales().DeleteUnSaveFile(UserID);
            return rs;
        }

        #endregion

        #region 删除上传的文件

        public COSystemLib.Base.ReturnCode DeleteFile(Entity.Sales.DeleteFileQuery qe, long UserID)
        {
            // As with DeleteUnSaveFile, the result of MobileSales.DeleteFile is returned
            // unchanged; the request and user are passed straight through.
            COSystemLib.Base.ReturnCode rs = new COSystemLib.Base.ReturnCode() { Code = 100 };
            rs = new MobileSales().DeleteFile(qe, UserID);
            return rs;
        }

        #endregion

        #region 在职员工判断

        /// <summary>
        /// 判断手机号码是否在职员工
        /// </summary>
        public ResponseData JudgeIsStaff(Entity.Sales.JudgeIsStaffQuery qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // An empty phone number fails with a message instead of running the lookup.
                if (string.IsNullOrEmpty(qe.MobilePhone))
                {
                    throw new Exception("手机号码不能为空");
                }
                DataTable dt = new MobileSales().JudgeIsStaff(qe.MobilePhone);
                Entity.Sales.JudgeIsStaffEntity isstaff = new Entity.Sales.JudgeIsStaffEntity();
                // IsExists is 1 when the lookup returns at least one row and 0 otherwise;
                // RecordCount is not set.
                if (dt != null && dt.Rows.Count > 0)
                {
                    isstaff.IsExists = 1; //存在
                }
                else
                {
                    isstaff.IsExists = 0; //不存在
                }


                rm.Record.Add(isstaff);
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        #endregion

        #region 招聘接口

        /// <summary>
        /// app招聘接口
        /// </summary>
        public ResponseData Recruit(Entity.Sales.RecruitEntity qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                if (string.IsNullOrEmpty(qe.Content))
                {
                    throw new Exception("内容不能为空");
                }

                // Only negative codes fail, and here the exception text comes from the result's
                // Message rather than its Summary.
                COSystemLib.Base.ReturnCode rs = new MobileSales().Recruit(qe);
                if (rs.Code < 0)
                {
                    throw new Exception(rs.Message);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        #endregion

        #region 流程

        /// <summary>
        /// app我的流程
        /// </summary>
        public ResponseData MobileMyWorkFlowQuery(Entity.Sales.MobileMyWorkFlowQueryEntity qe, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                MobileTask mt = new MobileTask();
                // The request and user are passed to MobileTask, which returns a page table
                // followed by a one-cell total table; any other shape leaves Record empty and
                // RecordCount unset.
                DataSet ds = mt.MobileMyWorkFlowQuery(qe, UserID);
                if (ds.Tables.Count == 2)
                {
                    DataTable dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            Entity.Sales.MobileMyWorkFlowEntity entity = new Entity.Sales.MobileMyWorkFlowEntity();
                            entity.TaskID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[i]["TaskID"]);
                            entity.ProcessName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ProcessName"]);
                            entity.Description = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Description"]);
                            entity.OwnerName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["OwnerName"]);
                            // CreateAt is converted with Convert.ToDateTime and formatted by
                            // GetDateTimeDisplayStr; a value that cannot be converted aborts the
                            // loop and the response becomes a failure.
                            entity.CreateAt = mt.GetDateTimeDisplayStr(Convert.ToDateTime(dt.Rows[i]["CreateAt"]));
                            rm.Record.Add(entity);
                        }
                    }
                    // RecordCount is the total from the second table, so it can exceed the number
                    // of rows mapped for this page.
                    rm.RecordCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败！";
            }
            return rm;
        }

        #endregion

        #region 获取项目附近的信息
        /// <summary>
        /// 获取项目附近的信息
        /// </summary>
        public COSystemLib.Base.NSList<Entity.Sales.MobileSalesMsgDailyEntity> MobileSalesMsgDaily(Entity.Sales.MobilePrecinctQueryEntity query)
        {
            // The daily message table maps straight into entities with no total count.
            DataTable dt = new MobileSales().MobileSalesMsgDaily(query);
            COSystemLib.Base.NSList<Entity.Sales.MobileSalesMsgDailyEntity> list = new COSystemLib.Base.NSList<Entity.Sales.MobileSalesMsgDailyEntity>(dt);
            return list;
        }
        #endregion

        #region 回款复核
        /// <summary>
        /// MobilePaidCheck 回款复核
        /// </summary>
        public ResponseData MobilePaidCheck(Entity.Sales.MobilePaidCheckQuery qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // The receipt ID must be non-zero and the check result must be 1 or 2 before
                // anything is sent.
                if (qe.ID == 0)
                {
                    throw new Exception("收款ID为0不能保存");
                }
                if (qe.OpType != 1 && qe.OpType != 2)
                {
                    throw new Exception("复核结果不正确");
                }
                string InputOption = "";
                //收款
                InputOption += ("PID=" + qe.ID.ToString() + "§");
                // Keys are joined with "§"; the last pair, PaidDate, has no trailing separator.
                // BillNum, CheckRemark, SquareTypeID and BankAccountValue are inserted as given,
                // with no escaping.
                InputOption = InputOption + ("BillNum=" + qe.BillNum + "§");
                InputOption = InputOption + ("OpType=" + qe.OpType.ToString() + "§");
                InputOption = InputOption + ("CheckRemark=" + qe.CheckRemark + "§");
                InputOption = InputOption + ("SquareTypeID=" + qe.SquareTypeID + "§");
                InputOption = InputOption + ("BankAccountValue=" + qe.BankAccountValue + "§");
                InputOption = InputOption + ("PaidDate=" + qe.RealDoDate);
                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                // Finance.PaymentCheck applies the check; a negative code fails with its Summary.
                result1 = new ObteLix.Sales.Sales.Finance().PaymentCheck(InputOption);
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        #endregion

        #region 认购审核
        /// <summary>
        /// MobileReserveCheck 认购审核
        /// </summary>
        public ResponseData MobileReserveCheck(ObteLix.Sales.Sales.MobileReserveCheckQuery qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                if (qe.ID == 0)
                {
                    throw new Exception("认购ID为0不能保存");
                }
                // Accepts only check results 2, 3 and 4; the value is passed as text together with
                // the reviewer's opinion.
                if (qe.IsSubmitCheck != 2 && qe.IsSubmitCheck != 3 && qe.IsSubmitCheck!= 4)
                {
                    throw new Exception("审核结果不正确");
                }
                
                COSystemLib.Base.ReturnCode result1 = new COSystemLib.Base.ReturnCode();
                // Uses the same ReserveSubmitCheck call as SetIsSubmitCheck, but with the
                // reviewer's opinion and state instead of an empty opinion and "1".
                result1 = new ObteLix.Sales.Sales.Reserve().ReserveSubmitCheck(qe.ID.ToString(), qe.CheckOpinion,qe.IsSubmitCheck.ToString());
                if (result1.Code < 0)
                {
                    throw new Exception(result1.Summary);
                }
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        #endregion

        #region 云销
        public List<Entity.Sales.CustomerByPhoneInPrecinctEntity> GetCustomerByPhoneInPrecinct(string MobilePhone)
        {
            // Returns the customers found for the phone number across projects, as given by
            // MobileSales.
            return new MobileSales().GetCustomerByPhoneInPrecinct(MobilePhone);
        }
        #endregion

        #region 销售中项目
        /// <summary>
        /// GetSalesPrecinct
        /// </summary>
        public List<Entity.Sales.SalesPrecinctEntity> GetSalesPrecinct(Entity.Sales.SalesPrecinctQuery query)
        {
            // Returns the sales projects that MobileSales finds for the query.
            return new MobileSales().GetSalesPrecinct(query);
        }
        #endregion

        #region 销售中项目经纪人
        /// <summary>
        /// GetSalesConsultant
        /// </summary>
        public List<Entity.Sales.SalesConsultantEntity> GetSalesConsultant(Entity.Sales.SalesConsultantQuery query)
        {
            // Returns the consultant list for the query unchanged.
            return new MobileSales().GetSalesConsultant(query);
        }
        #endregion

        #region 判定经纪人
        /// <summary>
        /// JudgeSalesConsultant
        /// </summary>
        public ResponseData JudgeSalesConsultant(Entity.Sales.JudgeSalesConsultantQuery query)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // A positive project ID and a non-empty customer phone are required; either
                // failure becomes a "4000" response with the message.
                if (!(query.PrecinctID > 0))
                {
                    throw new Exception("项目ID必须大于0");
                }
                if (string.IsNullOrEmpty(query.MobilePhone))
                {
                    throw new Exception("客户手机号码不能为空");
                }

                // Only the first row is read: whether a clue exists, its ID, and the owning
                // consultant's ID, name and phone.
                DataTable dt = new MobileSales().JudgeSalesConsultant(query);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    Entity.Sales.JudgeSalesConsultantEntity entity = new Entity.Sales.JudgeSalesConsultantEntity();
                    entity.IsExist = COSystemLib.Base.PublicFuction.CNullToInt(dr["IsExist"]);
                    entity.ClueID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ClueID"]);
                    entity.ConsultantID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ConsultantID"]);
                    entity.ConsultantName = COSystemLib.Base.PublicFuction.CNullToStr(dr["ConsultantName"]);
                    entity.ConsultantMobilePhone = COSystemLib.Base.PublicFuction.CNullToStr(dr["ConsultantMobilePhone"]);
                    rm.Record.Add(entity);
                }
                // RecordCount is 1 even when the lookup returns no row and Record is empty.
                rm.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }
        #endregion

        #region 录入客户，分配客户
        /// <summary>
        /// 录入客户
        /// </summary>
        public ResponseData AddSalesClue(Entity.Sales.SalesClueAddEntity entity)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            // An empty InformedWay becomes "0"; the initializer below maps it into the stored
            // source code and customer state.
            if (string.IsNullOrEmpty(entity.InformedWay))
            {
                entity.InformedWay = "0"; //内部经纪人直接录入；
            }

            // InformedWay "1" is stored as "21" and anything else as "99"; "2" sets customer state
            // 3 and anything else sets 1. So the default "0" gives "99" with state 1, and "2"
            // gives "99" with state 3. IsFromMobile takes the request's SysSource.
            ObteLix.Sales.SalesProcess.SalesClueEntity cluedata = new ObteLix.Sales.SalesProcess.SalesClueEntity()
            {
                ID = 0,
                PrecinctID = entity.PrecinctID,
                ClueDate = DateTime.Now.ToString("yyyy-MM-dd"),
                ClueName = entity.ClueName,
                CustomerSex = 1,  //男
                CustomerMPhone = entity.MobilePhone,
                InformedWay = entity.InformedWay.ToString() == "1" ? "21" : "99", //销售中客户，直接录入，内部经纪人所加，获客渠道其他
                VisiteWay = 3, //电话接触
                IntentionLevel = 3,  //一般客户
                CustomerState = entity.InformedWay.ToString() == "2" ? 3 : 1,  //成交客户，来访客户
                ConsultantID = entity.ConsultantID,
                FirstVisiteWay = 3,  //电话接触
                FirstContactDate = DateTime.Now.ToString(),
                IsFromMobile = entity.SysSource,  //来源系统
                Channel = 1,  //经纪人录入
            };
            // Validation runs inside the try block, so a missing project, consultant, name or
            // phone comes back as a "4000" response.
            try
            {
                if (!(entity.PrecinctID > 0))
                {
                    throw new Exception("项目ID必须大于0！");
                }
                if (!(entity.ConsultantID > 0))
                {
                    throw new Exception("经纪人ID必须大于0！");
                }
                if (string.IsNullOrEmpty(entity.ClueName))
                {
                    throw new Exception("客户名称不能为空！");
                }
                if (string.IsNullOrEmpty(entity.MobilePhone))
                {
                    throw new Exception("客户手机号码不能为空！");
                }

                // The clue, first contact and last visit dates are all set to the same current
                // timestamp with the time of day included.
                cluedata.ClueDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                cluedata.FirstContactDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                cluedata.Remark = entity.Remark;
                cluedata.LastVisitedDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ObteLix.Sales.SalesProcess.SalesCustomerClue client = new ObteLix.Sales.SalesProcess.SalesCustomerClue();
                // The remark is used both on the clue and as the talk content argument, and the
                // invite time is the current time.
                long ClueID = client.AddClueInfoForMobile(cluedata, 0, cluedata.Remark, DateTime.Now.ToString());

                Entity.Sales.SalesClueInfoEntity info = new Entity.Sales.SalesClueInfoEntity();
                // The new clue ID is returned to the client inside a SalesClueInfoEntity.
                info.ClueID = ClueID;
                rm.Record.Add(info);
                rm.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// DistributeSalesClue 分配客户
        /// </summary>
        public ResponseData DistributeSalesClue(Entity.Sales.SalesDistributeClueEntity qe)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                // A positive clue ID and a positive new consultant ID are both required.
                if (!(qe.ClueID > 0))
                {
                    throw new Exception("客户ID必须大于0！");
                }
                if (!(qe.ConsultantID > 0))
                {
                    throw new Exception("新经纪人ID必须大于0！");
                }

                COSystemLib.Base.ReturnCode result = new COSystemLib.Base.ReturnCode() { Code = 100 };
                ObteLix.Sales.SalesProcess.SalesCustomerClue client = new ObteLix.Sales.SalesProcess.SalesCustomerClue();

                // The consultant ID is passed both as the new owner and in the argument slot where
                // DistributeClue passes the operating user, with the last flag set to false.
                result = client.DistributionClue(qe.ClueID, qe.ConsultantID, qe.ConsultantID, false);
                // Any code other than 100 counts as failure, stricter than the negative-code test
                // used elsewhere, and the result's Message becomes the error text.
                if (result.Code != 100)
                {
                    throw new Exception(result.Message);
                }

            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }
        #endregion

        #region 销售签约
        /// <summary>
        /// 销售签约
        /// </summary>
        public List<Entity.Sales.SalesContractEntity> GetSalesContract(Entity.Sales.SalesContractQuery query)
        {
            // Returns the sales contract list from MobileSales unchanged.
            return new MobileSales().GetSalesContract(query);
        }
        #endregion

        #region 判定用户有无操作权限
        /// <summary>
        /// 判定用户有无操作权限
        /// </summary>
        public ResponseData JudgeUserOperateRight(Entity.Sales.JudgeUserOperateRightQuery query, long UserID)
        {
            ResponseData rm = new ResponseData();
            rm.Record = new List<object>();
            rm.NWRespCode = "0000";
            rm.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.Sales.SalesProcess.SalesCustomerTrack track = new ObteLix.Sales.SalesProcess.SalesCustomerTrack();
                Entity.Sales.JudgeUserOperateRightEntity entity = new Entity.Sales.JudgeUserOperateRightEntity();
                // The boolean check on menu, page, property value and user becomes OperateRight 1
                // or 0; RecordCount is 1 on success.
                if (track.JudgeUserOperateRight(query.MenuID, query.PageName, query.PropertyValue, UserID))
                {
                    entity.OperateRight = 1;
                }
                else
                {
                    entity.OperateRight = 0;
                }
                rm.Record.Add(entity);
                rm.RecordCount = 1;
            }
            catch (Exception ex)
            {
                rm.NWRespCode = "4000";
                rm.NWErrMsg = "处理失败：" + ex.Message;
            }
            return rm;
        }
        #endregion
    }
}
