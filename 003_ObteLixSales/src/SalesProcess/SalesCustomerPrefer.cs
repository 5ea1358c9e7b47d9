/*
 * Stores and reads one customer's consumption-preference record in the Sales_CustomerPreference
 * table, keyed by the ClueID column. AddOrUpPrefer binds every preference code and its display
 * name as SQL parameters and runs a single batch. That batch inserts the row on the first save and
 * updates it on later saves, and the method returns the ReturnCode from DataSource.Execute.
 * GetPreferInfo selects all columns of that row back into a DataTable through DataSource.Query.
 * The two methods share no state; they meet only in the table and in the ClueID value used as the
 * key.
 */
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Linq;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// Has no fields, so an instance keeps no state between calls and each method makes its own
    /// single database call.
    /// </summary>
    public class SalesCustomerPrefer
    {
        /// <summary>
        /// 新增或修改消费偏好
        /// </summary>
        public ReturnCode AddOrUpPrefer(string CustomerID,string UserID,string FoodBuy, string FoodBuyName, string TakeOut,
            string TakeOutName, string EatHabit, string EatHabitName, string WorkTravel, string WorkTravelName,
            string WorkFreque, string WorkFrequeName, string TravelMode, string TravelModeName, string TravelFreque,
            string TravelFrequeName, string ShopHabit, string ShopHabitName, string Payment, string PaymentName,
            string SocialMedia, string SocialMediaName, string RaisPet, string RaisPetName, string GreenPlant,
            string GreenPlantName, string Community, string CommunityName, string Exercise, string ExerciseName,
            string Finance, string FinanceName, string OccupatCert, string OccupatCertName, string ReadHobby,
            string ReadHobbyName, string StudyType, string StudyTypeName)
        {
            // Every value in the SQL batch below reaches the server through this list rather than
            // being spliced into the text, so each @name used in the batch needs a matching entry
            // here or SQL Server rejects the batch as using an undeclared variable.
            ParameterList plist = new ParameterList();
            // CustomerID arrives as a string but is bound as an 8-byte BigInt, so callers are
            // expected to pass the digits of a 64-bit whole number.
            plist.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 8, CustomerID);
            // Each preference comes as a pair: a code bound to @X and a display name bound to
            // @XName, both NVarChar(500). The batch stores the code in the column with an ID
            // suffix, so FoodBuy goes to FoodBuyID, and the name goes to the matching Name column.
            plist.addParameter("@FoodBuy", System.Data.SqlDbType.NVarChar, 500, FoodBuy);
            plist.addParameter("@FoodBuyName", System.Data.SqlDbType.NVarChar, 500, FoodBuyName);
            plist.addParameter("@TakeOut", System.Data.SqlDbType.NVarChar, 500, TakeOut);
            plist.addParameter("@TakeOutName", System.Data.SqlDbType.NVarChar, 500, TakeOutName);

            plist.addParameter("@EatHabit", System.Data.SqlDbType.NVarChar, 500, EatHabit);
            plist.addParameter("@EatHabitName", System.Data.SqlDbType.NVarChar, 500, EatHabitName);
            plist.addParameter("@WorkTravel", System.Data.SqlDbType.NVarChar, 500, WorkTravel);
            plist.addParameter("@WorkTravelName", System.Data.SqlDbType.NVarChar, 500, WorkTravelName);
            plist.addParameter("@WorkFreque", System.Data.SqlDbType.NVarChar, 500, WorkFreque);
            plist.addParameter("@WorkFrequeName", System.Data.SqlDbType.NVarChar, 500, WorkFrequeName);
            plist.addParameter("@TravelMode", System.Data.SqlDbType.NVarChar, 500, TravelMode);
            plist.addParameter("@TravelModeName", System.Data.SqlDbType.NVarChar, 500, TravelModeName);
            plist.addParameter("@TravelFreque", System.Data.SqlDbType.NVarChar, 500, TravelFreque);
            plist.addParameter("@TravelFrequeName", System.Data.SqlDbType.NVarChar, 500, TravelFrequeName);
            plist.addParameter("@ShopHabit", System.Data.SqlDbType.NVarChar, 500, ShopHabit);
            plist.addParameter("@ShopHabitName", System.Data.SqlDbType.NVarChar, 500, ShopHabitName);
            plist.addParameter("@Payment", System.Data.SqlDbType.NVarChar, 500, Payment);
            plist.addParameter("@PaymentName", System.Data.SqlDbType.NVarChar, 500, PaymentName);
            plist.addParameter("@SocialMedia", System.Data.SqlDbType.NVarChar, 500, SocialMedia);
            plist.addParameter("@SocialMediaName", System.Data.SqlDbType.NVarChar, 500, SocialMediaName);
            plist.addParameter("@RaisPet", System.Data.SqlDbType.NVarChar, 500, RaisPet);
            plist.addParameter("@RaisPetName", System.Data.SqlDbType.NVarChar, 500, RaisPetName);

            plist.addParameter("@GreenPlant", System.Data.SqlDbType.NVarChar, 500, GreenPlant);
            plist.addParameter("@GreenPlantName", System.Data.SqlDbType.NVarChar, 500, GreenPlantName);
            plist.addParameter("@Community", System.Data.SqlDbType.NVarChar, 500, Community);
            plist.addParameter("@CommunityName", System.Data.SqlDbType.NVarChar, 500, CommunityName);
            plist.addParameter("@Exercise", System.Data.SqlDbType.NVarChar, 500, Exercise);
            plist.addParameter("@ExerciseName", System.Data.SqlDbType.NVarChar, 500, ExerciseName);
            plist.addParameter("@Finance", System.Data.SqlDbType.NVarChar, 500, Finance);
            plist.addParameter("@FinanceName", System.Data.SqlDbType.NVarChar, 500, FinanceName);
            plist.addParameter("@OccupatCert", System.Data.SqlDbType.NVarChar, 500, OccupatCert);
            plist.addParameter("@OccupatCertName", System.Data.SqlDbType.NVarChar, 500, OccupatCertName);
            plist.addParameter("@ReadHobby", System.Data.SqlDbType.NVarChar, 500, ReadHobby);
            plist.addParameter("@ReadHobbyName", System.Data.SqlDbType.NVarChar, 500, ReadHobbyName);
            plist.addParameter("@StudyType", System.Data.SqlDbType.NVarChar, 500, StudyType);
            plist.addParameter("@StudyTypeName", System.Data.SqlDbType.NVarChar, 500, StudyTypeName);
            // UserID is written to CreateUserID when the row is new and to UpdateUserID when it
            // already exists, so this one value records who made the latest save.
            plist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, UserID);
            // The batch chooses insert or update by whether any row already has
            // ClueID=@CustomerID. For example, the first save for customer 1024 finds nothing and
            // inserts a row with CreateUserID and CreateDate=GETDATE(). A second save for 1024
            // finds that row and overwrites all 36 preference columns plus UpdateUserID and
            // UpdateDate, leaving the create columns as they were. Callers must therefore send
            // every pair each time, because a pair passed as empty replaces the stored value
            // rather than keeping it. Setting ClueID to itself changes nothing.
            string cmd = string.Format(@"if not exists (select 1 from Sales_CustomerPreference where ClueID=@CustomerID)
                                                    Begin
                                                        insert into Sales_CustomerPreference(ClueID,FoodBuyID, FoodBuyName,TakeOutID, TakeOutName,EatHabitID, EatHabitName
                                                        ,WorkTravelID,WorkTravelName,WorkFrequeID, WorkFrequeName,TravelModeID, TravelModeName,TravelFrequeID, TravelFrequeName
                                                        ,ShopHabitID, ShopHabitName,PaymentID, PaymentName,SocialMediaID, SocialMediaName,RaisPetID, RaisPetName
                                                        ,GreenPlantID, GreenPlantName,CommunityID,CommunityName, ExerciseID, ExerciseName,FinanceID, FinanceName
                                                        , OccupatCertID,OccupatCertName,ReadHobbyID, ReadHobbyName,StudyTypeID, StudyTypeName
                                                         ,CreateUserID,CreateDate)
                                                        values(@CustomerID,@FoodBuy,@FoodBuyName,@TakeOut,@TakeOutName,@EatHabit,@EatHabitName
                                                        ,@WorkTravel,@WorkTravelName,@WorkFreque,@WorkFrequeName,@TravelMode,@TravelModeName,@TravelFreque,@TravelFrequeName
                                                        ,@ShopHabit,@ShopHabitName,@Payment,@PaymentName,@SocialMedia,@SocialMediaName,@RaisPet,@RaisPetName
                                                        ,@GreenPlant,@GreenPlantName,@Community,@CommunityName,@Exercise,@ExerciseName,@Finance,@FinanceName
                                                        ,@OccupatCert,@OccupatCertName,@ReadHobby,@ReadHobbyName,@StudyType,@StudyTypeName
                                                        ,@UserID,GETDATE() )
                                                     End 
                                                  else
                                                     Begin
                                                        update Sales_CustomerPreference set  ClueID=@CustomerID
                                                        ,FoodBuyID=@FoodBuy,FoodBuyName=@FoodBuyName,TakeOutID=@TakeOut,TakeOutName=@TakeOutName,EatHabitID=@EatHabit,EatHabitName=@EatHabitName
                                                        ,WorkTravelID=@WorkTravel,WorkTravelName=@WorkTravelName,WorkFrequeID=@WorkFreque, WorkFrequeName=@WorkFrequeName,TravelModeID=@TravelMode
                                                        ,TravelModeName=@TravelModeName,TravelFrequeID=@TravelFreque,TravelFrequeName=@TravelFrequeName
                                                        ,ShopHabitID=@ShopHabit, ShopHabitName=@ShopHabitName,PaymentID=@Payment, PaymentName=@PaymentName
                                                        ,SocialMediaID=@SocialMedia, SocialMediaName=@SocialMediaName,RaisPetID=@RaisPet, RaisPetName=@RaisPetName
                                                        ,GreenPlantID=@GreenPlant, GreenPlantName=@GreenPlantName,CommunityID=@Community,CommunityName=@CommunityName
                                                        , ExerciseID=@Exercise, ExerciseName=@ExerciseName,FinanceID=@Finance, FinanceName=@FinanceName
                                                        , OccupatCertID=@OccupatCert,OccupatCertName=@OccupatCertName,ReadHobbyID=@ReadHobby, ReadHobbyName=@ReadHobbyName
                                                        ,StudyTypeID=@StudyType, StudyTypeName=@StudyTypeName,UpdateUserID=@UserID,UpdateDate=GETDATE() 
                                                         where ClueID=@CustomerID 
                                                     End ");

            // Returns the ReturnCode from DataSource.Execute unchanged; this method does no
            // checking of its own, so success or failure is whatever that call reports.
            return DataSource.Execute(cmd.ToString(), plist);
        }

        /// <summary>
        /// 获取消费偏好信息
        /// </summary>
        public DataTable GetPreferInfo(int CustomerID)
        {
            // CustomerID is an int, so the concatenated text is only its decimal digits; for
            // example, 1024 gives "...where ClueID=1024". The with(nolock) hint reads without
            // taking shared locks, so the result can reflect a save from AddOrUpPrefer that has
            // not yet committed. Because of select *, the returned columns follow the table
            // definition.
            string cmd = "select * from Sales_CustomerPreference with(nolock) where ClueID=" + CustomerID;
            var dt = new DataTable();
            // No parameter list is passed because the id is already in the text. The table is
            // filled in place. A customer with no saved preference matches no rows, so callers
            // should check the row count before reading fields.
            DataSource.Query(cmd, null, dt);
            return dt;
        }


    }
}
