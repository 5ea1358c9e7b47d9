/*
 * Creates and updates sales intention-customer ("clue") records through stored procedures, and
 * decides whether a clue row may be edited directly. Both add overloads can first create or edit
 * the linked customer record with AddOrEditCustomerInfo, then refresh the customer fields with
 * GetExistsCustomerInfo, then call Sales_CustomerClue_Add and return the new ID. The private
 * Update reads the existing row, sends UpdateType 2 and, on result code 100, writes a track entry
 * that notes any change of consultant. The public Update sends UpdateType 3 with fewer fields and
 * no track entry. CanEdit weighs the consultant, sales group, precinct parameters, a system
 * parameter and the customer state.
 */
using System;
using System.Linq;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.BudgetMag;
using NORVATIA.Utility.Log;
using MessageLib;
using ObteLix.Sales.SalesGroup;
using System.Linq.Expressions;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 意向客户实体类
    /// </summary>
    public partial class SalesCustomerClue
    {
        /// <summary>
        /// 批量导入时修改意向客户
        /// </summary>
        /// <param name="precinctID">项目ID</param>
        /// <param name="clueName">意向客户姓名</param>
        /// <param name="customerID">客户ID</param>
        /// <param name="customerSex">客户性别</param>
        /// <param name="customerAgeRange">客户年龄段</param>
        /// <param name="customerMPhone">客户手机</param>
        /// <param name="customerAddr">客户地址</param>
        /// <param name="intentionLevel">意向级别</param>
        /// <param name="consultantID">经纪人ID</param>
        /// <param name="lastReceptionUserID">招针ID</param>
        /// <param name="lastVisitedDate">最后访问日期</param>
        /// <param name="remark">备注</param>
        /// <param name="userID">修改者USERID</param>
        /// <param name="clueID">意向客户ID</param>
        /// <param name="houseArea">需求面积</param>
        /// <param name="buyHousePurpose">购房目的</param>
        /// <param name="buyHouseTimes">置业次数</param>
        /// <param name="canAcceptPrice">可接受价格</param>
        /// <param name="liveRegionRemark">居住区域</param>
        /// <param name="interestGroupImportName">兴趣组</param>
        /// <param name="predictLiveWay">预计居住方式</param>
        /// <param name="referrerName">推荐人姓名</param>
        /// <param name="referrerPhone">推荐人手机</param>
        /// <param name="referrerUnit">推荐人单位</param>
        /// <param name="propertyType">物业类型</param>
        /// <param name="precinctProprietor">是否本项目业主</param>
        /// <param name="updateCustomer">是否修改客户基本信息</param>
        private COSystemLib.Base.ReturnCode Update(long precinctID, string clueName, long customerID, int customerSex, int customerAgeRange,
            string customerMPhone, string customerAddr, int intentionLevel, long consultantID, long lastReceptionUserID, string lastVisitedDate,
            string remark, long userID, long clueID, int houseArea, string buyHousePurpose, int buyHouseTimes, int canAcceptPrice,
            string liveRegionRemark, string interestGroupImportName, int predictLiveWay, string referrerName, string referrerPhone,
            string referrerUnit, int propertyType, int precinctProprietor, bool updateCustomer)
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            // The current row is loaded before the update because its ConsultantID and
            // ConsultantName are needed afterwards to build the track remark; reading it after the
            // procedure would show the new consultant.
            DataTable myClueTable = Query(clueID);
            if (myClueTable == null || myClueTable.Rows.Count == 0)
            {
                // A missing or deleted clue returns code -5 with a message, and nothing is written
                // to the database.
                rc.Code = -5;
                rc.Summary = "更新失败,客户不存在或已删除!";
                return rc;
            }

            // The customer record is created or edited first and its returned ID replaces
            // customerID, so @CustomerID below points at that record. Card type -1, a null card
            // number and DateTime.MaxValue are passed as the "not supplied" values, and the clue
            // ID travels as a string.
            if (updateCustomer)
            {
                //修改客户
                customerID = AddOrEditCustomerInfo(customerID, customerAddr, clueName, null,
                    customerMPhone, customerSex, -1, null, DateTime.MaxValue, userID, clueID.ToString());
            }

            COSystemLib.Base.ParameterList myParameter = new COSystemLib.Base.ParameterList();
            myParameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            myParameter.addParameter("@ClueName", SqlDbType.NVarChar, 100, clueName);
            myParameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            myParameter.addParameter("@CustomerSex", SqlDbType.Int, 0, customerSex);
            myParameter.addParameter("@CustomerAgeRange", SqlDbType.Int, 0, customerAgeRange);
            // Only the mobile number goes through EncryptPhoneForSales before it is stored.
            myParameter.addParameter("@CustomerMPhone", SqlDbType.VarChar, 0, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(customerMPhone));
            myParameter.addParameter("@CustomerAddr", SqlDbType.NVarChar, 200, customerAddr);
            myParameter.addParameter("@IntentionLevel", SqlDbType.Int, 0, intentionLevel);
            myParameter.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            myParameter.addParameter("@LastReceptionUserID", SqlDbType.BigInt, 0, lastReceptionUserID);
            myParameter.addParameter("@Remark", SqlDbType.NVarChar, 4000, remark);
            myParameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, userID);
            myParameter.addParameter("@ID", SqlDbType.BigInt, 0, clueID);
            myParameter.addParameter("@HouseArea", SqlDbType.Int, 0, houseArea);
            myParameter.addParameter("@BuyHousePurpose", SqlDbType.VarChar, 50, buyHousePurpose);
            myParameter.addParameter("@BuyHouseTimes", SqlDbType.Int, 0, buyHouseTimes);
            myParameter.addParameter("@CanAcceptPrice", SqlDbType.Int, 0, canAcceptPrice);
            myParameter.addParameter("@LiveRegion", SqlDbType.NVarChar, 100, liveRegionRemark);
            myParameter.addParameter("@InterestGroupImportName", SqlDbType.NVarChar, 100, interestGroupImportName);
            myParameter.addParameter("@PredictLiveWay", SqlDbType.Int, 0, predictLiveWay);
            myParameter.addParameter("@PropertyType", SqlDbType.Int, 0, propertyType);
            myParameter.addParameter("@PrecinctProprietor", SqlDbType.Int, 0, precinctProprietor);
            myParameter.addParameter("@ReferrerName", SqlDbType.NVarChar, 128, referrerName);
            myParameter.addParameter("@ReferrerMobilePhone", SqlDbType.VarChar, 128, referrerPhone);
            myParameter.addParameter("@ReferrerUnit", SqlDbType.NVarChar, 128, referrerUnit);
            myParameter.addParameter("@UpdateType", SqlDbType.Int, 0, 2);//修改类型 2修改基本信息，3修改变更率，变更Fill字段

            // rc is replaced by the procedure result, which is returned whether or not the track
            // entry below is written.
            rc = COSystemLib.DataSource.RunProc("Sales_CustomerClue_Update", myParameter);

            // The old consultant comes from the snapshot taken before the update.
            long oldConsultantID = PublicFuction.CNullToInt64(myClueTable.Rows[0]["ConsultantID"]);
            // The track entry is written only when the procedure reports code 100.
            if (rc.Code == 100)
            {
                //给客户写一条跟踪信息
                SalesCustomerTrack mySalesCustomerTrack = new SalesCustomerTrack();
                string trackRemark = "";
                // When the consultant is unchanged, the remark names only the session user and
                // EmailUserID. Otherwise it also records the old consultant's name and, if found,
                // the new one's name and account.
                if (oldConsultantID == consultantID)
                {
                    trackRemark = string.Concat(HttpContext.Current.Session["UserName"], "(",
                        HttpContext.Current.Session["EmailUserID"], ")批量导入时更新。");
                }
                else
                {
                    trackRemark = string.Concat("由", HttpContext.Current.Session["UserName"], "(",
                        HttpContext.Current.Session["EmailUserID"], ")批量导入时更新");
                    string oldConsultantName = PublicFuction.CNullToStr(myClueTable.Rows[0]["ConsultantName"]);
                    trackRemark = trackRemark + "。原经纪人：" + oldConsultantName + "，";
                    SystemUsers myUser = new SystemUsers();
                    // findByUser takes the ID as a string. If no row comes back, the remark ends
                    // after the old consultant name and its trailing "，".
                    myUser.findByUser(consultantID.ToString());
                    if (myUser.Datatable != null && myUser.Datatable.Rows.Count > 0)
                    {
                        trackRemark = string.Concat(trackRemark, "现经纪人：", myUser.Datatable.Rows[0]["UserName"], "(",
                            myUser.Datatable.Rows[0]["Account"], ")");
                    }
                }
                // The entry uses the new consultantID and intentionLevel, the current time
                // formatted as yyyy-MM-dd HH:mm, and ETrackCreateBy.Import so it is marked as
                // coming from an import.
                mySalesCustomerTrack.CreateTackInfo(clueID, precinctID, 0, trackRemark, "", "", consultantID, "", "", 1, userID, "", 0, "",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm"), "", -1, 0, intentionLevel, 0L, ETrackCreateBy.Import);
            }
            return rc;
        }

        /// <summary>
        /// 判断能否编辑，无权限编辑不需要弹出消息框
        /// </summary>
        /// <param name="dataRow">记录</param>
        /// <param name="consultantID">当前登录的经纪人ID</param>
        /// <returns>true直接编辑，false，提示消息框是否替换经纪人</returns>
        public bool CanEdit(System.Data.DataRow dataRow, long consultantID)
        {
            SystemParamValue myNORVATIASkey = new SystemParamValue();

            //原选中的客户被当前记录的业务员包含则直接编辑
            long curConsultant = PublicFuction.CNullToInt64(dataRow["ConsultantID"]);
            // A row already owned by the given consultant returns true at once, with no group or
            // parameter lookups.
            if (curConsultant == consultantID)
            {
                //正常编辑的记录
                return true;
            }

            long precinceID = PublicFuction.CNullToInt64(dataRow["PrecinctID"]);
            SalesGroup.SalesGroup2Consultant myGroup = new SalesGroup.SalesGroup2Consultant();
            // The lookup uses the row's current consultant, not the caller. Only the first
            // returned row's IsCustomerPublic is checked, and a value of 1 allows editing.
            System.Data.DataTable myDataPublicCustomer = myGroup.QueryByConsultant(curConsultant, precinceID);
            if (myDataPublicCustomer != null && myDataPublicCustomer.Rows.Count > 0
                && PublicFuction.CNullToInt(myDataPublicCustomer.Rows[0]["IsCustomerPublic"]) == 1)
            {
                //业务经理可以编辑自己组织架构所有的客户
                 return true;
            }

            // The precinct parameters supply the open date, the validity days per channel and the
            // judge way used below.
            SalesPrecinctParameter mySalesPrecinctParam = new SalesPrecinctParameter(precinceID);
            SalesPrecinctParameterEntity myEntity = mySalesPrecinctParam.GetParameterValue();
            // LastVisitedDate is used when present. When it is null or DBNull, UpdateDate is used
            // instead, so the protection window below counts from the last update.
            DateTime lastVisit = dataRow["LastVisitedDate"] != null && !Convert.IsDBNull(dataRow["LastVisitedDate"])
                ? PublicFuction.CNullToDate(dataRow["LastVisitedDate"])
                : PublicFuction.CNullToDate(dataRow["UpdateDate"]);
            //固定顾客经理使用权限 0 判断3个月（原始判断） ，1 判断流程结束
            int useRightDays = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("2505", "8"));
            int ckValidDay = 0;
            int afValidDay = 0;
            // Channel "1" uses the BeforeOpen/AfterOpen day counts. Any other value, an empty one
            // included, uses the Channel-prefixed counts.
            if (dataRow["Channel"].ToString() == "1")
            {
                ckValidDay = myEntity.BeforeOpenClueValidDay;
                afValidDay = myEntity.AfterOpenClueValidDay;
            }
            else
            {
                ckValidDay = myEntity.ChannelBeforeOpenClueValidDay;
                afValidDay = myEntity.ChannelAfterOpenClueValidDay;
            }
            
            // The precinct counts as not yet open while its open date is later than now, and then
            // ckValidDay sets the window. Example: with ckValidDay 30 and a last visit 10 days
            // ago, the window ends 20 days from now, so the result is false.
            if (myEntity.PrecinctOpenDate > DateTime.Now)
            {
                if (lastVisit.AddDays(ckValidDay) >= DateTime.Now)
                {//开盘前无论如何都不能编辑并替换经纪人
                    return false;
                }
                else if (useRightDays == 1)
                {//判断流程结束不能替换经纪人
                    return false; 
                }
                else
                {//按流程判断能否替换
                    // Past the window, and with the parameter other than 1, a state other than 4
                    // or 5 returns true and state 4 or 5 returns false.
                    int customerState = PublicFuction.CNullToInt(dataRow["CustomerState"]);
                    if (customerState != 4 && customerState != 5)
                    {
                        return true;//流程结束的客户经理可以直接  替换
                    }
                    else
                    {
                        return false;  //否则是仍需要询问并且替换业务员
                    }
                }
            }
            else
            {//开盘后
                // After opening, only the Track judge way applies the validity window and the
                // state check.
                if (myEntity.ESalesClueJudgeWay == ESalesClueJudgeWay.Track)
                {//开盘后              
                    // Example: with afValidDay 15 and a last visit 20 days ago, the window ended 5
                    // days ago, so the code moves on to the parameter and state checks.
                    if (lastVisit.AddDays(afValidDay) >= DateTime.Now)
                    {//有效期内不能替换
                        return false;
                    }
                    else if (useRightDays == 1)
                    {//判断流程结束不能替换经纪人
                        return false;
                    }
                    else
                    {//按流程判断能否替换
                        int customerState = PublicFuction.CNullToInt(dataRow["CustomerState"]);
                        if (customerState != 4 && customerState != 5)
                        {
                            return true;//流程结束的客户经理可以直接  替换
                        }
                        else
                        {
                            return false;  //否则是仍需要询问并且替换业务员
                        }
                    }
                }
                else
                {//按日
                    // Any judge way other than Track returns true without looking at dates or
                    // state.
                    return true;
                }              
            }          
        }

        /// <summary>
        /// 添加 意向客户基本信息表
        /// </summary>
        /// <param name="precinctID">项目ID</param>
        /// <param name="clueDate">登记时间</param>
        /// <param name="clueName">意向客户姓名</param>
        /// <param name="customerID">客户ID</param>
        /// <param name="customerSex">客户性别</param>
        /// <param name="customerAgeRange">客户年龄段</param>
        /// <param name="customerMPhone">客户手机</param>
        /// <param name="customerMPhone2">客户手机2</param>
        /// <param name="customerHPhone">客户固话</param>
        /// <param name="consultantID">经纪人ID</param>
        /// <param name="lastReceptionUserID">招针ID，增加的意向客户此项为0</param>
        /// <param name="lastVisitedDate">最后访问日期</param>
        /// <param name="nextInviteDate">下次邀约日期</param>
        /// <param name="remark">备注</param>
        /// <param name="vocationID">客户职业id</param>
        /// <param name="userID">创建者USERID</param>
        /// <param name="insertToCustomerInfo">是否插入客户信息</param>
        /// <returns>操作结果</returns>
        public long AddClueBaseInfo(long precinctID, string clueDate, string clueName, long customerID, int customerSex, int customerAgeRange,
            string customerMPhone, string customerMPhone2, string customerHPhone, long consultantID, long lastReceptionUserID, string lastVisitedDate, string nextInviteDate,
            string remark, int vocationID, long userID, bool insertToCustomerInfo)
        {
            // Forwards to the full overload with firstVisiteWay fixed at 3.
            return AddClueBaseInfo(precinctID, clueDate, clueName, customerID, customerSex, customerAgeRange,
                customerMPhone, customerMPhone2, customerHPhone, consultantID, lastReceptionUserID, lastVisitedDate, nextInviteDate,
                remark, vocationID, 3, userID, insertToCustomerInfo);
        }

        /// <summary>
        /// 添加 意向客户基本信息表
        /// </summary>
        /// <param name="precinctID">项目ID</param>
        /// <param name="clueDate">登记时间</param>
        /// <param name="clueName">意向客户姓名</param>
        /// <param name="customerID">客户ID</param>
        /// <param name="customerSex">客户性别</param>
        /// <param name="customerAgeRange">客户年龄段</param>
        /// <param name="customerMPhone">客户手机</param>
        /// <param name="customerMPhone2">客户手机2</param>
        /// <param name="customerHPhone">客户固话</param>
        /// <param name="consultantID">经纪人ID</param>
        /// <param name="lastReceptionUserID">招针ID，增加的意向客户此项为0</param>
        /// <param name="lastVisitedDate">最后访问日期</param>
        /// <param name="nextInviteDate">下次邀约日期</param>
        /// <param name="remark">备注</param>
        /// <param name="vocationID">客户职业id</param>
        /// <param name="firstVisiteWay">来访方式</param>
        /// <param name="userID">创建者USERID</param>
        /// <param name="insertToCustomerInfo">是否插入客户信息</param>
        /// <returns>操作结果</returns>
        public long AddClueBaseInfo(long precinctID, string clueDate, string clueName, long customerID, int customerSex, int customerAgeRange,
            string customerMPhone, string customerMPhone2, string customerHPhone, long consultantID, long lastReceptionUserID, string lastVisitedDate, string nextInviteDate,
            string remark, int vocationID, int firstVisiteWay, long userID, bool insertToCustomerInfo)
        {
            // These defaults feed AddOrEditCustomerInfo and are then passed by reference to
            // GetExistsCustomerInfo, which can replace them before they are sent.
            string customerAddress = null;
            int cardType = -1;
            string cardNO = null;
            DateTime customerBirthday = DateTime.MaxValue;
            // When insertToCustomerInfo is false, the caller's customerID is used as given.
            if (insertToCustomerInfo) //是否允许在客户信息中  插入意向客户
            {
                customerID = AddOrEditCustomerInfo(customerID, customerAddress, clueName, customerHPhone,
                    customerMPhone, customerSex, cardType, cardNO, customerBirthday, userID, "");      
            }
            // This runs in every case. Because the fields are passed by reference, whatever it
            // leaves in phone, name, address, home phone, sex, card and birthday is what the
            // procedure receives.
            GetExistsCustomerInfo(customerID, ref customerMPhone, ref clueName, ref customerAddress, ref customerHPhone,
                ref customerSex, ref cardType, ref cardNO, ref customerBirthday);
            COSystemLib.Base.ParameterList myParameter = new COSystemLib.Base.ParameterList();
            myParameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            myParameter.addParameter("@ClueDate", SqlDbType.VarChar, 20, clueDate);
            myParameter.addParameter("@ClueName", SqlDbType.NVarChar, 100, clueName);
            myParameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            myParameter.addParameter("@CustomerSex", SqlDbType.Int, 0, customerSex);
            myParameter.addParameter("@CustomerAgeRange", SqlDbType.Int, 0, customerAgeRange);
            myParameter.addParameter("@VocationID", SqlDbType.Int, 0, vocationID);
            myParameter.addParameter("@CustomerType", SqlDbType.Int, 0, 0);
            // The mobile number is encrypted; the second mobile and the home phone are sent as
            // given.
            myParameter.addParameter("@CustomerMPhone", SqlDbType.VarChar, 0, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(customerMPhone));
            myParameter.addParameter("@CustomerMPhone2", SqlDbType.VarChar, 0, customerMPhone2);
            myParameter.addParameter("@CustomerHPhone", SqlDbType.VarChar, 0, customerHPhone);
            myParameter.addParameter("@CustomerAddr", SqlDbType.NVarChar, 200, customerAddress);
            myParameter.addParameter("@CardType", SqlDbType.Int, 0, cardType);
            myParameter.addParameter("@CardNO", SqlDbType.VarChar, 256, cardNO);
            // Both DateTime.MinValue and DateTime.MaxValue mean "no birthday" and are sent as
            // DBNull. The MaxValue default therefore becomes NULL unless GetExistsCustomerInfo
            // supplied a real date.
            if (DateTime.MinValue == customerBirthday || DateTime.MaxValue == customerBirthday)
            { myParameter.addParameter("@CustomerBirthday", SqlDbType.VarChar, 20, DBNull.Value); }
            else
            { myParameter.addParameter("@CustomerBirthday", SqlDbType.VarChar, 20, customerBirthday); }
            // A new clue starts with these fixed values: informed way, visit way and visit times
            // 0, intention level 4, customer state 1 and customer type 0.
            myParameter.addParameter("@InformedWay", SqlDbType.Int, 0, 0);
            myParameter.addParameter("@VisiteWay", SqlDbType.Int, 0, 0);
            myParameter.addParameter("@VisiteTimes", SqlDbType.Int, 0, 0);
            myParameter.addParameter("@IntentionLevel", SqlDbType.Int, 0, 4);
            myParameter.addParameter("@CustomerState", SqlDbType.Int, 0, 1);
            myParameter.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            myParameter.addParameter("@LastReceptionUserID", SqlDbType.BigInt, 0, lastReceptionUserID);
            // A null or empty date string becomes DBNull instead of an empty VarChar. The same
            // rule applies to nextInviteDate.
            if (string.IsNullOrEmpty(lastVisitedDate))
            {
                myParameter.addParameter("@LastVisitedDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                myParameter.addParameter("@LastVisitedDate", SqlDbType.VarChar, 20, lastVisitedDate);
            }
            if (string.IsNullOrEmpty(nextInviteDate))
            {
                myParameter.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                myParameter.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, nextInviteDate);
            }
            // The size is the remark length plus one, so remark must not be null.
            myParameter.addParameter("@Remark", SqlDbType.NVarChar, remark.Length + 1, remark);
            myParameter.addParameter("@CreateUserID", SqlDbType.BigInt, 0, userID);

            //增加CustomerInfo对应信息时使用
            myParameter.addParameter("@ActionFlag", SqlDbType.Int, 0, 2);
            // Unlike @LastVisitedDate, this is sent exactly as passed, an empty string included.
            myParameter.addParameter("@FirstContactDate", SqlDbType.VarChar, 20, lastVisitedDate);
            myParameter.addParameter("@FirstVisiteWay", SqlDbType.Int, 0, firstVisiteWay);

            DataTable myTable = new DataTable();
            // The procedure's return code is not read. Success is judged only by the result table:
            // exactly one row gives its ID, and zero or several rows give -1.
            COSystemLib.DataSource.RunProc("Sales_CustomerClue_Add", myParameter, myTable);
            if (myTable.Rows.Count == 1)
            {
                return PublicFuction.CNullToInt64(myTable.Rows[0]["ID"]);
            }
            else
                return -1;
        }

        /// <summary>
        /// 修改意向客户
        /// </summary>
        /// <param name="precinctID">项目ID</param>
        /// <param name="clueName">意向客户姓名</param>
        /// <param name="customerID">客户ID</param>
        /// <param name="customerSex">客户性别</param>
        /// <param name="customerAgeRange">客户年龄段</param>
        /// <param name="customerMPhone">客户手机</param>
        /// <param name="customerMPhone2">客户手机2</param>
        /// <param name="customerHPhone">客户固话</param>      
        /// <param name="consultantID">经纪人ID</param>       
        /// <param name="userID">修改者USERID</param>
        /// <param name="clueID">意向客户ID</param>
        /// <param name="vocation">客户职业id</param>
        /// <param name="updateCustomer">是否修改客户基本信息</param>
        public COSystemLib.Base.ReturnCode Update(long precinctID, string clueName, long customerID, int customerSex, int customerAgeRange,
            string customerMPhone, string customerMPhone2, string customerHPhone, long consultantID, long userID, long clueID, int vocation,
            bool updateCustomer)
        {
            // As in the import overload, the customer is saved first and its ID replaces
            // customerID. Here the home phone is passed and the address is null.
            if (updateCustomer)
            {
                //修改客户
                customerID = AddOrEditCustomerInfo(customerID, null, clueName, customerHPhone,
                    customerMPhone, customerSex, -1, null, DateTime.MaxValue, userID, clueID.ToString());
            }

            // There is no existence check and no track entry on this path; the procedure result is
            // returned as is.
            COSystemLib.Base.ParameterList myParameter = new COSystemLib.Base.ParameterList();
            myParameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            myParameter.addParameter("@ClueName", SqlDbType.NVarChar, 100, clueName);
            myParameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            myParameter.addParameter("@CustomerSex", SqlDbType.Int, 0, customerSex);
            myParameter.addParameter("@CustomerAgeRange", SqlDbType.Int, 0, customerAgeRange);
            myParameter.addParameter("@CustomerMPhone", SqlDbType.VarChar, 0, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(customerMPhone));
            myParameter.addParameter("@CustomerMPhone2", SqlDbType.VarChar, 0, customerMPhone2);
            myParameter.addParameter("@CustomerHPhone", SqlDbType.VarChar, 0, customerHPhone);
            myParameter.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            myParameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, userID);
            myParameter.addParameter("@ID", SqlDbType.BigInt, 0, clueID);
            myParameter.addParameter("@VocationID", SqlDbType.Int, 0, vocation);
            // This path sends the second mobile, the home phone and the vocation, and leaves out
            // the intention, referrer and requirement fields that UpdateType 2 carries.
            myParameter.addParameter("@UpdateType", SqlDbType.Int, 0, 3);//修改类型 2修改基本信息，3修改变更率，变更Fill字段
            COSystemLib.Base.ReturnCode rc = null;
            rc = COSystemLib.DataSource.RunProc("Sales_CustomerClue_Update", myParameter);
            return rc;
        }
    }
}
