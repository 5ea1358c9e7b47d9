/*
 * Saves and reads the check-item settings for vacant-house inspections and changes or deletes
 * single items, all through stored procedures. Save checks the house ID and takes the creating
 * user from the web session. The other methods add @ErrMsg as the first parameter, and when the
 * returned Code is -9010 or lower they copy its value into Summary. The two read methods throw an
 * exception with that message, while Delete and UpdateStatus return it.
 */
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 空置检查项目
    /// </summary>
    public class EmptyHouseCheckItem
    {
        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="houseID">房产ID</param>
        /// <param name="saveStr">保存对象</param>
        /// <returns></returns>
        public ReturnCode Save(long houseID,string saveStr)
        {
            ReturnCode res = new ReturnCode();
            // A house ID of zero or less returns Code -1 with a message without calling the
            // database.
            if (houseID <= 0)
            {
                res.Code = -1;
                res.Summary = "房产不能为空";
                return res;
            }
            ParameterList list = new ParameterList();
            list.addParameter("@houseID", SqlDbType.BigInt, 8, houseID);
            list.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            // This needs a live HTTP request whose session holds UserID. Outside a request or
            // without that session entry, this line throws a NullReferenceException.
            list.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            res = COSystemLib.DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_Save", list);
            return res;
        }

        /// <summary>
        /// 根据房产获取巡检设定
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public DataTable GetByHouseID(long houseID)
        {
            ParameterList list = new ParameterList();
            // @ErrMsg must stay the first parameter, because getParameter(0) reads it back on
            // failure.
            list.addParameter("@ErrMsg", SqlDbType.NVarChar,50);
            list.addParameter("@HouseID", SqlDbType.Int, 4, houseID);
            DataSet ds = new DataSet();
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_GetByHouseID_Setting", list, ds);
            // Only codes at or below -9010 count as failures here. For example, -9010 throws with
            // the procedure's message, while -1 passes and Tables[0] is returned.
            if (res.Code <= -9010)
            {
                res.Summary = list.getParameter(0).Value.ToString();
                throw new System.Exception(res.Summary);
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据巡检单主键获取巡检设定
        /// </summary>
        /// <param name="planID"></param>
        /// <returns></returns>
        public DataTable GetByPlanID(long planID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            list.addParameter("@PlanID", SqlDbType.Int, 4, planID);
            DataSet ds = new DataSet();
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_GetByPlanID", list, ds);
            if (res.Code <= -9010)
            {
                res.Summary = list.getParameter(0).Value.ToString();
                throw new System.Exception(res.Summary);
            }
            return ds.Tables[0];
        }
        /// <summary>
        /// 删除巡检项目
        /// </summary>
        /// <returns></returns>
        public ReturnCode Delete(long checkItemID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            list.addParameter("@CheckItemID", SqlDbType.BigInt, 8, checkItemID);
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_Delete", list);
            // Delete does not throw. The caller must check res.Code, and Summary holds the
            // procedure's message when Code is -9010 or lower.
            if (res.Code <= -9010) res.Summary = list.getParameter(0).Value.ToString();
            return res;
        }

        /// <summary>
        /// 更改空置状态
        /// </summary>
        /// <param name="checkItemID"></param>
        /// <param name="status">1：空置，0：非空置</param>
        /// <returns></returns>
        public ReturnCode UpdateStatus(long checkItemID, int status)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            list.addParameter("@CheckItemID", SqlDbType.BigInt, 8, checkItemID);
            list.addParameter("@status", SqlDbType.Int, 4, status);
            // Uses the same convention as Delete: on a code of -9010 or lower, the @ErrMsg text
            // goes into Summary, and the ReturnCode is returned to the caller.
            ReturnCode res = COSystemLib.DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_Update", list);
            if (res.Code <= -9010) res.Summary = list.getParameter(0).Value.ToString();
            return res;
        }

    }
}
