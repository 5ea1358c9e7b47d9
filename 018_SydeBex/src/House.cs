/*
 * Plain data holders with public fields or simple properties and no behaviour of their own:
 * success and existence flags, an ID wrapper, and records for system parameters, menus, pictures,
 * project categories, a string pair and customers. They only carry values, so no filling, checking
 * or conversion happens in these types.
 */
using System;
using System.Web;

namespace SydeBex
{
    public class MsgEntity
    {
        public bool IsSuccess;
    }

    public class IDEntity
    {
        /// <summary>
        /// ID reads and writes this field directly, with no checks.
        /// </summary>
        private Int64  _Id;
        /// <summary>
        /// 编号
        /// </summary>
        public Int64  ID
        {
            get { return _Id; }
            set { _Id = value; }
        }
    }

    public class IsExistsEntity
    {
        public bool IsExists;
    }

    public class SystemParamEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        public Int64  ParamTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// 房间状态
        /// </summary>
        public string ParamValue;

        //房间状态名称
        public string ParamValueName;

        public int OrderID;

        /// <summary>
        ///系统参数枚举
        /// </summary>
        public string ParamFlag;

        public string ParamFlagName;
    }

    public class BusinessMenuEntity
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string MenuId;

        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName;

        public string StatusName;
    }

    public class HousePicEntity
    {
        /// <summary>
        /// 房间
        /// </summary>
        public int HouseId;

        /// <summary>
        /// 图片名称
        /// </summary>
        public string PicName;

        /// <summary>
        /// 图片URL
        /// </summary>
        public string Url;

        /// <summary>
        /// 图片大小
        /// </summary>
        public string PicSize;

    }

    public class ProjectIntroductionEntity
    {
        /// <summary>
        /// 项目
        /// </summary>
        public int ProjectId;

        public string Category;
    }

    public class CategoryInfoEntity
    {
        /// <summary>
        /// 图片名称
        /// </summary>
        public string PicName;

        /// <summary>
        /// 图片URL
        /// </summary>
        public string Url;
    }

    /// <summary>
    /// Holds two independent strings, and nothing here links one to the other or converts between
    /// them.
    /// </summary>
    public class AESEntity
    {
        public string EncryptString;

        public string DecryptString;
    }

    public class CustomerEntity
    {
        public string ProjectName;

        /// <summary>
        /// Numeric IDs default to 0 and string fields to null when not set.
        /// </summary>
        public int CustomerID;

       public string CustomerName;

       public int ConsultantID;

       public string ConsultantName;

       public string IDTypeName;

       public string IDNumber;
       public string GenderName;

       public string MobilePhone;

       public string HomePhone;


    }
}
