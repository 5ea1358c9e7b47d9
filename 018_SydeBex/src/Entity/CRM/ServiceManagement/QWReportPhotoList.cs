/*
 * Holds one attached file of a service record: its name, its URL, its own ID and a ServiceID. Both
 * IDs start at 0 and both strings start at null. The lists in EldaDexCybeLixServiceListE and
 * EldadexServiceListE use it as their element type, and it has no logic of its own.
 */
using System.Linq.Expressions;
using COSystemLib.Base;
using COSystemLib;
using ORMapping;
using SydeBex.Entity.CRM;
using SydeBex.Entity.O2O;
using SydeBex.Entity.BPM;
using System.Data.SqlClient;
namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class QWReportPhotoList
    {
        #region 属性定义
        private string _FileName;
        private string _Url;
        /// <summary>
        /// Zero in _ID and _ServiceID is the value an item holds before anything sets it.
        /// </summary>
        private long _ID = 0;
        private long _ServiceID = 0;
        #endregion

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        public QWReportPhotoList()
        {
        }
        #endregion

        #region 属性
         
        /// <summary>
        /// 附件名称
        /// </summary>
        public string FileName 
        {
             get { return _FileName;}
             set { _FileName = value;}
        }
         
        /// <summary>
        /// Url
        /// </summary>
        public string Url 
        {
             get { return _Url;}
             set { _Url = value;}
        }
         
        /// <summary>
        /// 编号
        /// </summary>
        public long ID 
        {
             get { return _ID;}
             set { _ID = value;}
        }
         
        /// <summary>
        /// 附件ID
        /// </summary>
        public long ServiceID 
        {
             get { return _ServiceID;}
             set { _ServiceID = value;}
        }
        #endregion 
    }
}
