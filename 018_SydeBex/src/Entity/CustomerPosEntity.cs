using System;
using System.Collections.Generic;

namespace SydeBex.Entity
{
    /// <summary>
    /// 客户临时签约
    /// </summary>
    public class CustomerPosEntity
    {
        /// <summary>
        /// ID and HouseID default to 0 when not supplied, so 0 cannot tell a missing value from a
        /// real one.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// HouseID is numeric while HouseName is free text; nothing in this shape ties the two
        /// together.
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string IDNumber { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 房间名称
        /// </summary>

        public string HouseName { get; set; }

        /// <summary>
        /// 定金金额
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// 交付日期
        /// </summary>
        public string DeliverDate { get; set; }

    }

    /// <summary>
    /// Every field here is a string, including CustomerID and Sex, so values reach this shape
    /// unparsed and any numeric check happens elsewhere.
    /// </summary>
    public class CustomerForUpdate
    {
        /// <summary>
        /// CustomerID is a string here but a long in other shapes, so it has to be converted where
        /// the two meet.
        /// </summary>
        public string CustomerID { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 身份证
        /// </summary>
        public string IDNumber { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 性别   1 男 0 女
        /// </summary>
        public string Sex { get; set; }

    }

    /// <summary>
    /// 发送验证码（短信）的请求体
    /// </summary>
    public class GetPhoneVerifyCode
    {
        /// <summary>
        /// 电话号码
        /// </summary>
        public string Phone { get; set; }
    }

    /// <summary>
    /// 客户审核审批页面请求实体
    /// </summary>
    public class GetCustomerRequest
    {
        string _CustomerID = string.Empty;
        /// <summary>
        /// An empty or null CustomerID reads back as "0", never as null or empty, so callers can
        /// parse it as a number without a separate null check.
        /// </summary>
        public string CustomerID   //客户ID
        {
            get
            {
                if (string.IsNullOrEmpty(_CustomerID))
                {
                    // The getter also writes "0" into the backing field, so once read, the
                    // property keeps "0" even if it was never set.
                    return _CustomerID = "0";
                }
                return _CustomerID;
            }
            set
            {
                // The setter stores any value as given; null or empty is only replaced when the
                // property is next read.
                _CustomerID = value;
            }
        }

        /// <summary>
        /// 房屋类型
        /// </summary>
        public int HouseType { get; set; }

        /// <summary>
        /// CustomerAuditID is a long and defaults to 0 when the request omits it, which is
        /// indistinguishable from an explicit 0.
        /// </summary>
        public long CustomerAuditID { get; set; }
        /// <summary>
        /// 表示当前用户完善信息后还是 客户新增完成客户审核操作
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 客户跟进表ID
        /// </summary>
        public long ItemID { get; set; }
        /// <summary>
        /// 是否重选房间：0：否 1：是
        /// </summary>
        public int isChoiceAgain { get; set; }

    }

    /// <summary>
    /// HouseState is an int flag and HouseStateName carries its display text, so the two must be
    /// set together to stay consistent.
    /// </summary>
    public class GetHouseStateResponse
    {
        /// <summary>
        /// 是否签约状态  房屋是否正在签约流程中 1是 0不是
        /// </summary>
        public int HouseState { get; set; }
        /// <summary>
        /// 房屋是否正在签约流程中 1是 0不是 的中文名称
        /// </summary>
        public string HouseStateName { get; set; }
    }

    /// <summary>
    /// 获取客户审核审批页面Header数据的返回实体
    /// </summary>
    public class GetCustomerH
    {
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 更新没完成的审核信息的标识   === 目前继续生成新的审核信息
        /// 0 没有   1 审批被驳回可继续编辑补充信息  2 审核被驳回或房屋的多种异常情况可继续编辑补充信息
        /// </summary>
        public int Flag { get; set; }
    }

    /// <summary>
    /// 获取客户审核审批表单信息返回实体类
    /// </summary>
    public class GetCustomerInfo
    {
        /// <summary>
        /// 审批ID
        /// </summary>
        public long CustomerAuditID { get; set; }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// 性别的中文名称
        /// </summary>
        public string GenderName { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// 国籍id
        /// </summary>
        public string Nationality { get; set; }

        /// <summary>
        /// 国籍名称
        /// </summary>
        public string NationalityName { get; set; }

        /// <summary>
        /// 民族ID
        /// </summary>
        public string EthnicGroup { get; set; }

        /// <summary>
        /// 民族名称
        /// </summary>
        public string EthnicGroupName { get; set; }

        /// <summary>
        /// 籍贯
        /// </summary>
        public string NativePlace { get; set; }


        /// <summary>
        /// 是否结婚
        /// </summary>
        public string IsMarriage { get; set; }

        /// <summary>
        /// Display text for IsMarriage, kept beside the code the same way GenderName sits beside
        /// Gender.
        /// </summary>
        public string IsMarriageName { get; set; }

        /// <summary>
        /// 教育/学历
        /// </summary>
        public int? EduLevel { get; set; }

        /// <summary>
        /// Display text for EduLevel; EduLevel is nullable, so this may be empty when no level is
        /// recorded.
        /// </summary>
        public string EduLevelName { get; set; }

        /// <summary>
        /// IDType is held as a string code, and IDTypeName carries its display text.
        /// </summary>
        public string IDType { get; set; }

        public string IDTypeName { get; set; }
        /// <summary>
        /// 身份证号/证件
        /// </summary>
        public string IDNumber { get; set; }

        /// <summary>
        /// FamilyProvinceCity and ResidencePlace are plain strings with no link to the ProvinceID,
        /// CityID and CountryID fields below.
        /// </summary>
        public string FamilyProvinceCity { get; set; }

        public string ResidencePlace { get; set; }

        /// <summary>
        /// 省ID
        /// </summary>
        public string ProvinceID { get; set; }


        /// <summary>
        /// 市ID
        /// </summary>
        public string CityID { get; set; }
        /// <summary>
        /// 县ID
        /// </summary>
        public string CountryID { get; set; }

        /// <summary>
        /// 地址
        /// </summary>

        public string AddressProvinceCity { get; set; }
        /// <summary>
        /// 地址详细地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 备用联系人
        /// </summary>
        public string LinkMan { get; set; }

        /// <summary>
        /// 备用联系人电话
        /// </summary>
        public string HurryPhone { get; set; }


        /// <summary>
        /// FileID is a long that defaults to 0, so 0 is what an absent attachment reference reads
        /// as.
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 跟进Id
        /// </summary>
        public string CustomerID { get; set; }
    }

    /// <summary>
    /// 获取客户审核工作信息Response
    /// </summary>
    public class GetCustomerWorkResponse
    {
        /// <summary>
        /// 审核ID
        /// </summary>
        public long CustomerAuditID { get; set; }

        /// <summary>
        /// 工作单位
        /// </summary>
        public string WorkUnit { get; set; }

        /// <summary>
        /// 工作单位性质Id
        /// </summary>
        public string WorkUnitPropertyID { get; set; }

        /// <summary>
        /// 职业ID
        /// </summary>
        public string VocationID { get; set; }

        /// <summary>
        /// 工作单位规模Id
        /// </summary>
        public string WorkUnitScaleID { get; set; }

        /// <summary>
        /// 工作地点
        /// </summary>
        public string WorkPlace { get; set; }

        /// <summary>
        /// 职务ID
        /// </summary>
        public string DutyID { get; set; }
    }

    /// <summary>
    /// 客户审核审批页面可入住说明返回实体类
    /// </summary>
    public class GetCustomerDescribeResponse
    {
        /// <summary>
        /// 文件ID
        /// </summary>
        public long FileID { get; set; }

        /// <summary>
        /// 可入住说明
        /// </summary>
        public string Describe { get; set; }

        /// <summary>
        /// 更新日志标志  有日志 flag=1   无日志 flag=0
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 可入住说明的UserID
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 创建可入住说明的日期
        /// </summary>
        public string CreateDate { get; set; }

        /// <summary>
        /// 附件列表
        /// </summary>
        public List<FileList> List { get; set; }
    }

    /// <summary>
    /// 文件数据
    /// </summary>
    public class FileList
    {
        /// <summary>
        /// ID defaults to 0 if not filled in, so a 0 here does not prove the file exists.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// FileName is stored apart from URL, so renaming one does not change the other.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 拼接的FileURL
        /// </summary>
        public string URL { get; set; }

    }

    /// <summary>
    /// 保存当前附件ID实体类
    /// </summary>
    public class GetMaxFileID
    {
        /// <summary>
        /// 新生成的附件ID
        /// </summary>
        public long FileID { get; set; }
    }
    /// <summary>
    /// 获得审核审批车位信息实体类
    /// </summary>
    public class GetCustomerCar
    {
        /// <summary>
        /// 车位ID  === 车位历史表ID
        /// </summary>
        public long ParkingSpaceID { get; set; }
        /// <summary>
        /// 关联车位房间名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 车位编号
        /// </summary>
        public string ParkingSpaceName { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        public string AutoID { get; set; }

        /// <summary>
        /// 颜色名称
        /// </summary>
        public string ColorName { get; set; }

        /// <summary>
        /// 颜色ID
        /// </summary>
        public string AutoColorID { get; set; }

        /// <summary>
        /// 汽车品牌
        /// </summary>
        public string CarBrand { get; set; }

        /// <summary>
        /// 汽车型号
        /// </summary>
        public string CarSeries { get; set; }

        /// <summary>
        /// 新增车位标记   用来其他标志
        /// -1新增 ， 0 保存， 1 更改 ， 2 删除
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// 客户车辆ID
        /// </summary>
        public long CarID { get; set; }

        /// <summary>
        /// 0  列表信息 1 没有维护的车辆信息 2 单条车辆信息
        /// </summary>
        public int CarFlag { get; set; }

    }

    /// <summary>
    /// 客户审核审批家人与亲友信息实体类
    /// </summary>
    public class GetCustomerFamily
    {
     
        /// <summary>
        /// FamilyID defaults to 0, which is also what a new row carries until it is saved; the Flag
        /// field, not FamilyID, marks whether the row is new.
        /// </summary>
        public long FamilyID { get; set; }

        /// <summary>
        /// 家庭成员姓名
        /// </summary>
        public string CustomerFamilyName { get; set; }

        /// <summary>
        /// 关系
        /// </summary>
        public int? BetweenRelation { get; set; }

        /// <summary>
        /// 关系名称
        /// </summary>
        public string BetweenRelationName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// 性别中文名称
        /// </summary>
        public string GenderName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string LinkPhone { get; set; }

        /// <summary>
        /// 是否是老人 1是 0 不是
        /// </summary>
        public int IsAge60 { get; set; }

        /// <summary>
        /// Birthday and IDNumber are plain strings with no format enforced here, so any date or ID
        /// format check happens elsewhere.
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// IDNumber on a family row is independent of the customer's own IDNumber; nothing here
        /// stops the two from matching.
        /// </summary>
        public string IDNumber { get; set; }
        /// <summary>
        /// 新增列表  -1新增 ， 0 保存， 1 更改 ， 2 删除
        /// </summary>
        public int Flag { get; set; }
    }

    /// <summary>
    /// 保存家人与亲友信息实体类
    /// </summary>
    public class SaveCustomerFamily
    {
        /// <summary>
        /// 审批ID
        /// </summary>
        public long CustomerAuditID { get; set; }

        /// <summary>
        /// 家人与亲友信息 list
        /// </summary>
        public List<GetCustomerFamily> List { get; set; }
    }

    /// <summary>
    /// 保存审核审批车位信息实体类
    /// </summary>
    public class SaveCustomerCar
    {
        /// <summary>
        /// 审批ID
        /// </summary>
        public long CustomerAuditID { get; set; }

        /// <summary>
        /// 车位信息list
        /// </summary>
        public List<GetCustomerCar> List { get; set; }
    }

}
