/*
 * Decides whether a service record's follow-up result entry is complete. GetTreatmentLink parses
 * ServiceID, runs one SQL batch and writes 1 or 0 into its ref argument. ServiceBusinessIsDone is
 * a separate holder for the same 0 or 1 value. ServiceID must be set before the call.
 */
using System;
using System.Linq;

using COSystemLib.Base;
using System.Data;
using COSystemLib;

namespace ServiceLib.Entity
{
    public class ServiceBusiness
    {
        private string _ServiceID;
        public string ServiceID {
            set { _ServiceID = value; }
            get { return _ServiceID; } 
        }


        //是否显示跟踪回访结果填写页面类
        public ReturnCode GetTreatmentLink(ref int result)
        {
            ReturnCode rc = new ReturnCode();
            // An empty, non-numeric, out-of-range or non-positive ID always ends with code -1 and
            // result 0. Convert.ToInt32 throws on non-numeric and out-of-range text, and the catch
            // turns that into the same return.
            if (string.IsNullOrEmpty(ServiceID))
            {
                result = 0;
                rc.Code = -1;
                rc.Message = "BusinessID有误";
                return rc;
            }
            else
            {
                int cServiceID;
                try
                {
                    cServiceID = Convert.ToInt32(ServiceID);
                    if (cServiceID <= 0)
                    {
                        result = 0;
                        rc.Code = -1;
                        rc.Message = "BusinessID有误";
                        return rc;
                    }
                }
                catch (Exception)
                {
                    result = 0;
                    rc.Code = -1;
                    rc.Message = "BusinessID有误";
                    return rc;
                }

                // @num starts at 2 and is reset to 0 only when both EXISTS tests hold. The second
                // test needs a style-W service type whose current step has 1 in its
                // comma-separated InterfaceID list. After the reset, each TreatmentLink row found,
                // '1' or '2', adds one. Example: if the conditions are met but only a '1' row
                // exists, @num is 1 and IsDone is '0'. If the conditions are not met, @num stays 2
                // and IsDone is '1'.
                string strSql = @"declare @num int =2; 
IF EXISTS(SELECT 1 FROM System_ParamValue WHERE ParamTypeID='60200016' AND ParamValueID=6 and ParamValue='2') 
AND EXISTS( SELECT 1 FROM	SR_Services A left join SR_ServiceType c   WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID  
inner join  WF_MainProgress main on a.id	=main.BUSINESSid      
inner join  WF_SubProgress_View ws on main.ProgressID=ws.ProgressID 
inner join WF_FlowStep wf on wf.FlowID=ws.FlowID and wf.StepID=ws.StepID and wf.FlowID=a.FlowID   
WHERE  C.StyleID='W'  and  (wf.InterfaceID like '%,1,%' or wf.InterfaceID like '%,1' or wf.InterfaceID like '1,%' or wf.InterfaceID = '1')  AND A.ID=" + cServiceID + ") " +
 @"BEGIN 
select @num=0; 
if exists(select 1 from SR_Services_FollowAndFeedback where BusinessID=" + cServiceID + @" and TreatmentLink='1') 
begin  
   select @num=@num+1; 
end 
if exists(select 1 from SR_Services_FollowAndFeedback where BusinessID=" + cServiceID + @" and TreatmentLink='2') 
begin  
    select @num=@num+1; 
end 
END ";
                strSql += " select case when @num>=2 then '1' else '0' end as IsDone";
                DataTable dtData = new DataTable();
                rc = DataSource.Query(strSql, null, dtData);
                if (rc != null && rc.Code > 0 && dtData != null && dtData.Rows.Count > 0)
                {
                    rc.Message = "处理成功";
                    result = PublicFuction.CNullToInt(dtData.Rows[0][0]);
                }
                else
                {
                    // A failed query or an empty table yields result 0, while rc still carries
                    // whatever Query returned.
                    result = 0;
                }

                return rc;
            }
        }
    }


    //是否显示跟踪回访结果填写页面类
    public class ServiceBusinessIsDone
    {
        private int isDone;
        public int IsDone
        {
            set { isDone = value; }
            get { return isDone; }
        }
    }
}
