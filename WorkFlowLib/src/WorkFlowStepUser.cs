using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WorkFlowLib
{
    /// <summary>The users the flows set on their steps (WF_StepUser: UserType 0 a user, 1 every user of that post).</summary>
    public class WorkFlowStepUser
    {
        /// <summary>
        /// The users of a step of a flow who look after the project or the house (CRM_OperatorHouse):
        /// UserID, UserName, MobilePhone.
        /// </summary>
        public DataTable BindHouseUser(string PrecinctID, string HouseID, string FlowID, string StepID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
            pl.addParameter("@FlowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(FlowID));
            pl.addParameter("@StepID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(StepID));
            DataTable dt = new DataTable();
            DataSource.Query("Select Distinct s.UserID,s.UserName,s.MobilePhone From WF_StepUser u WITH(NOLOCK) "
                + "Inner Join System_Users s WITH(NOLOCK) On (u.UserType=0 And s.UserID=u.UserID) Or (u.UserType=1 And s.Business=u.UserID) "
                + "Where u.FlowID=@FlowID And u.StepID=@StepID "
                + "And Exists(Select 1 From CRM_OperatorHouse h WITH(NOLOCK) Where h.OperatorCode=s.UserID And h.HouseID In (@PrecinctID,@HouseID)) "
                + "Order By s.UserID", pl, dt);
            return dt;
        }
    }
}
