/*
 * Holds one organisation's assessment record as a plain property bag: company details,
 * registration, the responsible person, a contact, supporting figures and file references, and
 * three scored assessment areas. Each property reads and writes only its own private field, and no
 * member touches another, so nothing here validates input or keeps fields consistent. Numeric
 * fields are stored as nullable values but exposed as non-nullable properties: a getter turns an
 * unset field into 0, and a setter always stores a real value. Callers fill the object and read it
 * back, with no required call order.
 */
using SydeBex.Entity.Check;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SydeBex.Entity.Association
{
    /// <summary>
    /// Only the implicit parameterless constructor exists, so a new instance starts with every
    /// string null and every numeric field unset, which the properties then report as 0.
    /// </summary>
    public class BasicInfo
    {
        //公司基本信息
        private string _companyName;
        /// <summary>
        /// String fields such as this one start null and are returned exactly as stored, without
        /// trimming, length limits or format checks, so an empty string and null stay distinct.
        /// </summary>
        private string _province;
        private string _city;
        private string _area;
        private string _address;
        private string _postCode;
        /// <summary>
        /// Nullable so the object can hold an unset state, but only internally: no public member
        /// exposes HasValue, so a caller cannot tell an unset range from one set to 0.
        /// </summary>
        private int? _companyRange;
        private string _parentCompany;
        private string _buildTime;
        private string _webSite;

        //注册信息
        private string _corporationCode;
        /// <summary>
        /// Kept as a raw int: the property accepts any int, including negatives or values with no
        /// meaning for the type named in its summary, and stores it unchanged.
        /// </summary>
        private int? _registerType;
        private string _corporation;
        private string _corporationBusiness;
        private string _corporationTelephone;
        /// <summary>
        /// Phone numbers are strings, so leading zeros and separators survive; no format is
        /// enforced.
        /// </summary>
        private string _corporationMail;

        //协会责任人
        private string _responsiblePerson;
        private string _responsibleBusiness;
        private string _responsiblePhone;
        private string _responsibleMail;

        //联系人信息
        private string _contactName;
        private string _contactBusiness;
        private string _contactMobile;
        private string _contactMail;

        //证明材料
        private string _mainBusiness;
        private string _businesslicensFile;
        /// <summary>
        /// These head counts are independent: nothing checks that managerNum or manageDirectorNum
        /// stays within employeeNum, or that any count is non-negative.
        /// </summary>
        private int? _employeeNum;
        private int? _managerNum;
        private int? _manageDirectorNum;
        /// <summary>
        /// Money figures use float, which keeps about seven significant digits; for example
        /// 12345678.9 is stored as 12345679, and larger amounts lose whole units, so sums built
        /// from these values carry that rounding.
        /// </summary>
        private float? _yearCapital;
        private float? _manageCapital;
        private float? _runCost;
        private float? _totalProfit;
        private float? _yearTaxation;
        private int? _managerProjectNum;
        /// <summary>
        /// Areas use double rather than float, so they keep about fifteen significant digits; the
        /// summaries give their unit as ten thousand square metres.
        /// </summary>
        private double? _managerProjectArea;
        private int? _securityNum;
        private double? _securityArea;
        private int? _oldProjNum;
        private double? _oldProjArea;
        private int? _proprietorPartyNum;
        private string _taxproofFile;
        private string _socialsecurityFile;

        // 考核
        private float? _companyInfoScore;               // 考核 - 公司资质 - 总分
        private float? _firstCompanyInfoScore;          // 考核 - 公司资质 - 初评
        private string _firstCompanyInfoRemark;         // 考核 - 公司资质 - 初评 - 描述
        private float? _finalCompanyInfoScore;          // 考核 - 公司资质 - 终评
        private string _finalCompanyInfoRemark;         // 考核 - 公司资质 - 终评 - 描述
        private float? _auditCompanyInfoScore;          // 考核 - 公司资质 - 审计得分
        private string _auditCompanyInfoRemark;         // 考核 - 公司资质 - 审计得分 - 描述

        private float? _employeeInfoScore;              // 考核 - 员工绩效 - 总分
        private float? _firstEmployeeInfoScore;         // 考核 - 员工绩效 - 初评
        private string _firstEmployeeInfoRemark;        // 考核 - 员工绩效 - 初评 - 描述
        private float? _finalEmployeeInfoScore;         // 考核 - 员工绩效 - 终评
        private string _finalEmployeeInfoRemark;        // 考核 - 员工绩效 - 终评 - 描述
        private float? _auditEmployeeInfoScore;         // 考核 - 员工绩效 - 审计得分
        private string _auditEmployeeInfoRemark;        // 考核 - 员工绩效 - 审计得分 - 描述

        private float? _profitInfoScore;                // 考核 - 经济效益 - 总分
        private float? _firstProfitInfoScore;           // 考核 - 经济效益 - 初评
        private string _firstProfitInfoRemark;          // 考核 - 经济效益 - 初评 - 描述
        private float? _finalProfitInfoScore;           // 考核 - 经济效益 - 终评
        private string _finalProfitInfoRemark;          // 考核 - 经济效益 - 终评 - 描述
        private float? _auditProfitInfoScore;           // 考核 - 经济效益 - 审计得分
        private string _auditProfitInfoRemark;          // 考核 - 经济效益 - 审计得分 - 描述

        #region 公司基本信息
        /// <summary>
        /// 公司名称
        /// </summary>
        public string companyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }
        /// <summary>
        /// 省
        /// </summary>
        public string province
        {
            get { return _province; }
            set { _province = value; }
        }
        /// <summary>
        /// 市
        /// </summary>
        public string city
        {
            get { return _city; }
            set { _city = value; }
        }
        /// <summary>
        /// 区
        /// </summary>
        public string area
        {
            get { return _area; }
            set { _area = value; }
        }
        /// <summary>
        /// 地址
        /// </summary>
        public string address
        {
            get { return _address; }
            set { _address = value; }
        }
        /// <summary>
        /// 邮政编号
        /// </summary>
        public string postCode
        {
            // Postal code is a string, not a number, so leading zeros are preserved; its length is
            // not checked.
            get { return _postCode; }
            set { _postCode = value; }
        }
        /// <summary>
        /// 公司范围
        /// </summary>
        public int companyRange
        {
            // GetValueOrDefault(0) turns an unset field into 0, so a freshly created object
            // reports companyRange as 0 rather than throwing or returning null.
            get { return this._companyRange.GetValueOrDefault(0); }
            // The int value is widened to int? with HasValue true, so once set the field can never
            // return to unset through this property; assigning 0 is the closest equivalent.
            set { this._companyRange = value; }
        }
        /// <summary>
        /// 上级公司
        /// </summary>
        public string parentCompany
        {
            get { return _parentCompany; }
            set { _parentCompany = value; }
        }
        /// <summary>
        /// 成立时间
        /// </summary>
        public string buildTime
        {
            // Founding time is kept as free text; nothing parses it, so any format, even an
            // unparseable string, is stored as given.
            get { return _buildTime; }
            set { _buildTime = value; }
        }
        /// <summary>
        /// 公司网址
        /// </summary>
        public string webSite
        {
            get { return _webSite; }
            set { _webSite = value; }
        }
        #endregion

        #region 注册信息
        /// <summary>
        /// 工商注册号
        /// </summary>
        public string corporationCode
        {
            get { return _corporationCode; }
            set { _corporationCode = value; }
        }
        /// <summary>
        ///工商企业类型 RegisterTypeEnum
        /// </summary>
        public int registerType
        {
            // Returns 0 both for an unset field and for an explicit 0, so if 0 is also a
            // meaningful register type the two cases cannot be told apart here.
            get { return this._registerType.GetValueOrDefault(0); }
            set { this._registerType = value; }
        }
        /// <summary>
        /// 法人姓名
        /// </summary>
        public string corporation
        {
            get { return _corporation; }
            set { _corporation = value; }
        }
        /// <summary>
        /// 法人职务
        /// </summary>
        public string corporationBusiness
        {
            get { return _corporationBusiness; }
            set { _corporationBusiness = value; }
        }
        /// <summary>
        /// 法人电话
        /// </summary>
        public string corporationTelephone
        {
            get { return _corporationTelephone; }
            set { _corporationTelephone = value; }
        }
        /// <summary>
        /// 法人邮箱
        /// </summary>
        public string corporationMail
        {
            get { return _corporationMail; }
            set { _corporationMail = value; }
        }
        #endregion

        #region 协会领导
        /// <summary>
        /// 负责人姓名
        /// </summary>
        public string responsiblePerson
        {
            get { return _responsiblePerson; }
            set { _responsiblePerson = value; }
        }
        /// <summary>
        /// 负责人职务
        /// </summary>
        public string responsibleBusiness
        {
            get { return _responsibleBusiness; }
            set { _responsibleBusiness = value; }
        }
        /// <summary>
        /// 负责人电话
        /// </summary>
        public string responsiblePhone
        {
            get { return _responsiblePhone; }
            set { _responsiblePhone = value; }
        }
        /// <summary>
        /// 负责人邮箱
        /// </summary>
        public string responsibleMail
        {
            get { return _responsibleMail; }
            set { _responsibleMail = value; }
        }
        #endregion

        #region 联系人信息
        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string contactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }
        /// <summary>
        /// 联系人职务
        /// </summary>
        public string contactBusiness
        {
            get { return _contactBusiness; }
            set { _contactBusiness = value; }
        }
        /// <summary>
        /// 联系人电话
        /// </summary>
        public string contactMobile
        {
            get { return _contactMobile; }
            set { _contactMobile = value; }
        }
        /// <summary>
        /// 联系人邮箱
        /// </summary>
        public string contactMail
        {
            get { return _contactMail; }
            set { _contactMail = value; }
        }
        #endregion

        #region 证明材料
        /// <summary>
        /// 主营业务
        /// </summary>
        public string mainBusiness
        {
            get { return _mainBusiness; }
            set { _mainBusiness = value; }
        }
        /// <summary>
        /// 营业执照
        /// </summary>
        public string businesslicensFile
        {
            // Holds whatever string is assigned; this class neither checks that it refers to an
            // existing file nor reads any file.
            get { return _businesslicensFile; }
            set { _businesslicensFile = value; }
        }
        /// <summary>
        /// 员工（人）
        /// </summary>
        public int employeeNum
        {
            // Like the other counts, a negative value set here is stored and read back unchanged.
            get { return this._employeeNum.GetValueOrDefault(0); }
            set { this._employeeNum = value; }
        }
        /// <summary>
        /// 管理人员总数（人）
        /// </summary>
        public int managerNum
        {
            get { return this._managerNum.GetValueOrDefault(0); }
            set { this._managerNum = value; }
        }
        /// <summary>
        /// 管理董事总数（人）
        /// </summary>
        public int manageDirectorNum
        {
            get { return this._manageDirectorNum.GetValueOrDefault(0); }
            set { this._manageDirectorNum = value; }
        }
        public float yearCapital
        {
            // This group of money properties carries no summary; they follow the same pattern,
            // returning 0 when unset, so a missing figure and a real zero look the same to
            // readers.
            get { return this._yearCapital.GetValueOrDefault(0); }
            set { this._yearCapital = value; }
        }
        public float manageCapital
        {
            get { return this._manageCapital.GetValueOrDefault(0); }
            set { this._manageCapital = value; }
        }
        public float runCost
        {
            get { return this._runCost.GetValueOrDefault(0); }
            set { this._runCost = value; }
        }
        public float totalProfit
        {
            get { return this._totalProfit.GetValueOrDefault(0); }
            set { this._totalProfit = value; }
        }
        public float yearTaxation
        {
            get { return this._yearTaxation.GetValueOrDefault(0); }
            set { this._yearTaxation = value; }
        }
        /// <summary>
        /// 物业项目数量（个）
        /// </summary>
        public int managerProjectNum
        {
            // Project count and area are set separately; nothing ties the area to the number of
            // projects, so a count of 0 with a positive area is accepted.
            get { return this._managerProjectNum.GetValueOrDefault(0); }
            set { this._managerProjectNum = value; }
        }
        /// <summary>
        /// 管理面积（万平米）
        /// </summary>
        public double managerProjectArea
        {
            // Per the summary's unit, a value of 1.5 stands for 15,000 square metres; the property
            // stores the number only and does no unit conversion.
            get { return this._managerProjectArea.GetValueOrDefault(0); }
            set { this._managerProjectArea = value; }
        }
        /// <summary>
        /// 安保数量（个）
        /// </summary>
        public int securityNum
        {
            get { return this._securityNum.GetValueOrDefault(0); }
            set { this._securityNum = value; }
        }
        /// <summary>
        /// 安保面积（万平米）
        /// </summary>
        public double securityArea
        {
            get { return this._securityArea.GetValueOrDefault(0); }
            set { this._securityArea = value; }
        }
        /// <summary>
        /// 托管项目数量（个）
        /// </summary>
        public int oldProjNum
        {
            get { return this._oldProjNum.GetValueOrDefault(0); }
            set { this._oldProjNum = value; }
        }
        /// <summary>
        /// 托管项目面积（万平米）
        /// </summary>
        public double oldProjArea
        {
            get { return this._oldProjArea.GetValueOrDefault(0); }
            set { this._oldProjArea = value; }
        }
        /// <summary>
        /// 业委会各方代表人数（人）
        /// </summary>
        public int proprietorPartyNum
        {
            // Read as 0 when never set, like every other count, so a report that omits this figure
            // cannot be told from one that states zero.
            get { return this._proprietorPartyNum.GetValueOrDefault(0); }
            set { this._proprietorPartyNum = value; }
        }
        /// <summary>
        /// 纳税证明
        /// </summary>
        public string taxproofFile
        {
            // Both proof-file references, this one and socialsecurityFile, behave like
            // businesslicensFile: plain strings, null until set.
            get { return _taxproofFile; }
            set { _taxproofFile = value; }
        }
        /// <summary>
        /// 缴纳社保
        /// </summary>
        public string socialsecurityFile
        {
            get { return _socialsecurityFile; }
            set { _socialsecurityFile = value; }
        }
        #endregion

        /// <summary>
        /// The total is stored, not computed: setting first, final or audit scores does not change
        /// it, so whoever fills the object must keep it in step. With first 30, final 32 and audit
        /// 31 set but the total never assigned, this getter still returns 0.
        /// </summary>
        public float companyInfoScore
        {
            get { return this._companyInfoScore.GetValueOrDefault(0); }
            set { this._companyInfoScore = value; }
        }
        public float firstCompanyInfoScore
        {
            get { return this._firstCompanyInfoScore.GetValueOrDefault(0); }
            set { this._firstCompanyInfoScore = value; }
        }
        /// <summary>
        /// Remarks differ from scores in their empty case: an unset remark reads as null, while an
        /// unset score reads as 0.
        /// </summary>
        public string firstCompanyInfoRemark
        {
            get { return _firstCompanyInfoRemark; }
            set { _firstCompanyInfoRemark = value; }
        }
        public float finalCompanyInfoScore
        {
            get { return this._finalCompanyInfoScore.GetValueOrDefault(0); }
            set { this._finalCompanyInfoScore = value; }
        }
        public string finalCompanyInfoRemark
        {
            get { return _finalCompanyInfoRemark; }
            set { _finalCompanyInfoRemark = value; }
        }
        public float auditCompanyInfoScore
        {
            get { return this._auditCompanyInfoScore.GetValueOrDefault(0); }
            set { this._auditCompanyInfoScore = value; }
        }
        public string auditCompanyInfoRemark
        {
            get { return _auditCompanyInfoRemark; }
            set { _auditCompanyInfoRemark = value; }
        }

        /// <summary>
        /// Employee-performance fields repeat the company-qualification pattern exactly, with the
        /// same independence between total and stage scores.
        /// </summary>
        public float employeeInfoScore
        {
            get { return this._employeeInfoScore.GetValueOrDefault(0); }
            set { this._employeeInfoScore = value; }
        }
        public float firstEmployeeInfoScore
        {
            get { return this._firstEmployeeInfoScore.GetValueOrDefault(0); }
            set { this._firstEmployeeInfoScore = value; }
        }
        public string firstEmployeeInfoRemark
        {
            get { return _firstEmployeeInfoRemark; }
            set { _firstEmployeeInfoRemark = value; }
        }
        public float finalEmployeeInfoScore
        {
            get { return this._finalEmployeeInfoScore.GetValueOrDefault(0); }
            set { this._finalEmployeeInfoScore = value; }
        }
        public string finalEmployeeInfoRemark
        {
            get { return _finalEmployeeInfoRemark; }
            set { _finalEmployeeInfoRemark = value; }
        }
        public float auditEmployeeInfoScore
        {
            get { return this._auditEmployeeInfoScore.GetValueOrDefault(0); }
            set { this._auditEmployeeInfoScore = value; }
        }
        public string auditEmployeeInfoRemark
        {
            get { return _auditEmployeeInfoRemark; }
            set { _auditEmployeeInfoRemark = value; }
        }

        /// <summary>
        /// Economic-benefit fields follow the same pattern; no property in the class links these
        /// scores to supporting figures such as totalProfit or yearTaxation.
        /// </summary>
        public float profitInfoScore
        {
            get { return this._profitInfoScore.GetValueOrDefault(0); }
            set { this._profitInfoScore = value; }
        }
        public float firstProfitInfoScore
        {
            get { return this._firstProfitInfoScore.GetValueOrDefault(0); }
            set { this._firstProfitInfoScore = value; }
        }
        public string firstProfitInfoRemark
        {
            get { return _firstProfitInfoRemark; }
            set { _firstProfitInfoRemark = value; }
        }
        public float finalProfitInfoScore
        {
            get { return this._finalProfitInfoScore.GetValueOrDefault(0); }
            set { this._finalProfitInfoScore = value; }
        }
        public string finalProfitInfoRemark
        {
            get { return _finalProfitInfoRemark; }
            set { _finalProfitInfoRemark = value; }
        }
        public float auditProfitInfoScore
        {
            get { return this._auditProfitInfoScore.GetValueOrDefault(0); }
            set { this._auditProfitInfoScore = value; }
        }
        /// <summary>
        /// Last of the string remarks; like every remark it is returned exactly as stored, with no
        /// length or content check.
        /// </summary>
        public string auditProfitInfoRemark
        {
            get { return _auditProfitInfoRemark; }
            set { _auditProfitInfoRemark = value; }
        }
    }
}
