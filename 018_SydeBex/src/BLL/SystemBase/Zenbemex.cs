/*
 * Reports the number of items waiting to be handled. It wraps the count from
 * Obtelix.Interface.Zenbemex in a ResponseData with code "0000" and a single WaitHandleNum record.
 * A new interface instance supplies the count on each call, and AccessToken is set to an empty
 * string.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using Obtelix.Interface;
using SydeBex.Entity.System;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// 物业接口
    /// </summary>
    public class Zenbemex
    {
        /// <summary>
        /// 获取当前待处理数量
        /// </summary>
        /// <returns></returns>
        public static ResponseData GetWaitHandleNum()
        {
            ResponseData response = new ResponseData("0000", "处理成功");
            response.Record.Add(new WaitHandleNum()
            {
                Num = new Obtelix.Interface.Zenbemex().GetWaitHandleNum(),
                AccessToken = ""
            });
            return response;
        }
    }

    /// <summary>
    /// Record shape added to the response: Num carries the waiting count, and GetWaitHandleNum
    /// leaves AccessToken empty.
    /// </summary>
    public class WaitHandleNum
    {
        private int num;
        /// <summary>
        /// 待办事项数
        /// </summary>
        public int Num
        {
            get
            {
                return num;
            }

            set
            {
                num = value;
            }
        }

        private string accessToken;

        public string AccessToken
        {
            get
            {
                return accessToken;
            }

            set
            {
                accessToken = value;
            }
        }
    }
}
