/*
 * Holds one day's sales situation for a project as a serializable property bag. Day figures for
 * subscriptions, conversions to contract, direct contracts, moves to awaiting contract, returns
 * and voids each come as an area, a set count and an amount. Month and year contract totals,
 * collections, outstanding balances, a yearly target with two ratios and an in-sale count follow.
 * Every figure is stored as given with no calculation here, so totals such as ThisMonthTotal and
 * ratios such as ThisYearTargetRatio are not kept consistent with the other fields by this class.
 */
using System;
namespace Zalbevo.Model
{
	/// <summary>
	/// SalesSituationByDayModel
	/// </summary>
	[Serializable]
	public class SalesSituationByDayInfo
	{
		public SalesSituationByDayInfo()
		{}
		#region Model
		/// <summary>
		/// Zero on a new instance until a caller assigns the record's key.
		/// </summary>
		private int _id=0;
		private string _projectname="";
		/// <summary>
		/// Per its summary this is the building ID of the project's most recent phase; it defaults
		/// to 0.
		/// </summary>
		private int _projecthouseid=0;
		/// <summary>
		/// Phase, delivery and property type are free text, empty by default and not checked
		/// against any code list here.
		/// </summary>
		private string _staging="";
		private string _delivery="";
		private string _propertytype="";
		/// <summary>
		/// The day's subscriptions as an area, set count and amount; set counts are decimal like
		/// the rest, so they can hold fractional values even though they count units.
		/// </summary>
		private decimal _samedaysignarea=0;
		private decimal _samedaysignset=0;
		private decimal _samedaysignmoney=0;
		/// <summary>
		/// The triple for subscriptions converted on the day; its amount field is
		/// _samedayreturnagreesignmonty with property SameDayReturnAgreeSignMonty.
		/// </summary>
		private decimal _samedayreturnagreesignarea=0;
		private decimal _samedayreturnagreesignset=0;
		private decimal _samedayreturnagreesignmonty=0;
		/// <summary>
		/// Per the property summaries, contracts converted from earlier subscriptions on the day,
		/// stored apart from the direct contracts that follow.
		/// </summary>
		private decimal _tosamedaynosigncontractarea=0;
		private decimal _tosamedaynosigncontractset=0;
		private decimal _tosamedaynosigncontractmoney=0;
		/// <summary>
		/// Contracts signed directly on the day, without a prior subscription, as area, set count
		/// and amount.
		/// </summary>
		private decimal _samedaydirectsigncontractarea=0;
		private decimal _samedaydirectsigncontractset=0;
		private decimal _samedaydirectsigncontractmoney=0;
		/// <summary>
		/// Subscriptions moved to awaiting contract on the day, kept as their own triple.
		/// </summary>
		private decimal _samedayagreementtocontractarea=0;
		private decimal _samedayagreementtocontractset=0;
		private decimal _samedayagreementtocontractmoney=0;
		/// <summary>
		/// Returned units on the day as area, set count and amount.
		/// </summary>
		private decimal _samedayreturnhousearea=0;
		private decimal _samedayreturnhouseset=0;
		private decimal _samedayreturnhousemoney=0;
		/// <summary>
		/// Voided units on the day, held apart from returns although both sit under the returns
		/// heading in the summaries.
		/// </summary>
		private decimal _samedaysellouthousearea=0;
		private decimal _samedaysellouthouseset=0;
		private decimal _samedaysellouthousemoney=0;
		/// <summary>
		/// Month and year contract totals are stored as supplied; none of them is recomputed from
		/// the day triples above.
		/// </summary>
		private decimal _thismonthcontractarea=0;
		private decimal _thismonthcontractset=0;
		private decimal _thismonthcontractmoney=0;
		private decimal _thisyearcontractarea=0;
		private decimal _thisyearcontractset=0;
		private decimal _thisyearcontractmoney=0;
		/// <summary>
		/// Combined month totals for converted and direct contracts; the amount is carried by
		/// ThisMonthAgreeAndDirectContractMonth.
		/// </summary>
		private decimal _thismonthagreeanddirectcontractarea=0;
		private decimal _thismonthagreeanddirectcontractset=0;
		private decimal _thismonthagreeanddirectcontractmonth=0;
		/// <summary>
		/// Collections for the month; ThisMonthTotal is not computed here from the payment and
		/// mortgage amounts, so all three are set by the caller.
		/// </summary>
		private decimal _thismonthpaymentmoney=0;
		private decimal _thismonthmortgagemoney=0;
		private decimal _thismonthtotal=0;
		/// <summary>
		/// Collections for the year, following the same payment, mortgage and total pattern as the
		/// month fields.
		/// </summary>
		private decimal _thisyearpaymentmoney=0;
		private decimal _thisyearmortgagemoney=0;
		private decimal _thisyeartotal=0;
		/// <summary>
		/// Outstanding collections: unpaid amount, unsettled mortgage and their total, again stored
		/// without any sum being checked.
		/// </summary>
		private decimal _unpaymentmoney=0;
		private decimal _unmortgagemoney=0;
		private decimal _untotal=0;
		/// <summary>
		/// CreateDate and BelongDate both default to DateTime.Now at construction, so a record
		/// whose BelongDate is never set is dated to the day it was built.
		/// </summary>
		private DateTime _createdate=DateTime.Now;
		private int _createuserid=0;
		private string _title="";
		private DateTime _belongdate=DateTime.Now;
		/// <summary>
		/// NewProject is a string whose summary gives "0" for no and "1" for yes; the empty default
		/// matches neither.
		/// </summary>
		private string _newproject="";
		/// <summary>
		/// The yearly target and its two ratios are not derived here from ThisYearTarget or the
		/// year totals, so their scale, fraction or percentage, comes from whoever fills them.
		/// </summary>
		private decimal _thisyeartarget=0;
		private decimal _thisyeartargetratio=0;
		private decimal _thisyearbalanceratio=0;
        /// <summary>
        /// InSalesCount is an int, unlike the decimal set counts above, and starts at 0.
        /// </summary>
        private int _InSalesCount = 0;



		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 项目名称
		/// </summary>
		public string ProjectName
		{
			set{ _projectname=value;}
			get{return _projectname;}
		}
		/// <summary>
		/// 项目最近一期的楼盘ID
		/// </summary>
		public int ProjectHouseID
		{
			set{ _projecthouseid=value;}
			get{return _projecthouseid;}
		}
		/// <summary>
		/// 分期
		/// </summary>
		public string Staging
		{
			set{ _staging=value;}
			get{return _staging;}
		}
		/// <summary>
		/// 交付 
		/// </summary>
		public string Delivery
		{
			set{ _delivery=value;}
			get{return _delivery;}
		}
		/// <summary>
		/// 物业类型
		/// </summary>
		public string PropertyType
		{
			set{ _propertytype=value;}
			get{return _propertytype;}
		}
		/// <summary>
		/// 认购：当天认购面积
		/// </summary>
		public decimal SameDaySignArea
		{
			set{ _samedaysignarea=value;}
			get{return _samedaysignarea;}
		}
		/// <summary>
		/// 认购：当天认购套数
		/// </summary>
		public decimal SameDaySignSet
		{
			set{ _samedaysignset=value;}
			get{return _samedaysignset;}
		}
		/// <summary>
		/// 认购：当天认购金额
		/// </summary>
		public decimal SameDaySignMoney
		{
			set{ _samedaysignmoney=value;}
			get{return _samedaysignmoney;}
		}
		/// <summary>
		/// 认购：当天转认购面积
		/// </summary>
		public decimal SameDayReturnAgreeSignArea
		{
			set{ _samedayreturnagreesignarea=value;}
			get{return _samedayreturnagreesignarea;}
		}
		/// <summary>
		/// 认购：当天转认购套数
		/// </summary>
		public decimal SameDayReturnAgreeSignSet
		{
			set{ _samedayreturnagreesignset=value;}
			get{return _samedayreturnagreesignset;}
		}
		/// <summary>
		/// 认购：当天转认购当金额
		/// </summary>
		public decimal SameDayReturnAgreeSignMonty
		{
			set{ _samedayreturnagreesignmonty=value;}
			get{return _samedayreturnagreesignmonty;}
		}
		/// <summary>
		/// 签约：当天转签约面积
		/// </summary>
		public decimal ToSameDayNoSignContractArea
		{
			set{ _tosamedaynosigncontractarea=value;}
			get{return _tosamedaynosigncontractarea;}
		}
		/// <summary>
		/// 签约：当天转签约套数
		/// </summary>
		public decimal ToSameDayNoSignContractSet
		{
			set{ _tosamedaynosigncontractset=value;}
			get{return _tosamedaynosigncontractset;}
		}
		/// <summary>
		/// 签约：当天转签约金额
		/// </summary>
		public decimal ToSameDayNoSignContractMoney
		{
			set{ _tosamedaynosigncontractmoney=value;}
			get{return _tosamedaynosigncontractmoney;}
		}
		/// <summary>
		/// 签约：当天直接签约面积
		/// </summary>
		public decimal SameDayDirectSignContractArea
		{
			set{ _samedaydirectsigncontractarea=value;}
			get{return _samedaydirectsigncontractarea;}
		}
		/// <summary>
		/// 签约：当天直接签约套数
		/// </summary>
		public decimal SameDayDirectSignContractSet
		{
			set{ _samedaydirectsigncontractset=value;}
			get{return _samedaydirectsigncontractset;}
		}
		/// <summary>
		/// 签约：当天直接签约金额
		/// </summary>
		public decimal SameDayDirectSignContractMoney
		{
			set{ _samedaydirectsigncontractmoney=value;}
			get{return _samedaydirectsigncontractmoney;}
		}
		/// <summary>
		/// 签约：当天转待签约面积
		/// </summary>
		public decimal SameDayAgreementToContractArea
		{
			set{ _samedayagreementtocontractarea=value;}
			get{return _samedayagreementtocontractarea;}
		}
		/// <summary>
		/// 签约：当天转待签约套数
		/// </summary>
		public decimal SameDayAgreementToContractSet
		{
			set{ _samedayagreementtocontractset=value;}
			get{return _samedayagreementtocontractset;}
		}
		/// <summary>
		/// 签约：当天转待签约当金额
		/// </summary>
		public decimal SameDayAgreementToContractMoney
		{
			set{ _samedayagreementtocontractmoney=value;}
			get{return _samedayagreementtocontractmoney;}
		}
		/// <summary>
		/// 退房：当天退房面积
		/// </summary>
		public decimal SameDayReturnHouseArea
		{
			set{ _samedayreturnhousearea=value;}
			get{return _samedayreturnhousearea;}
		}
		/// <summary>
		/// 退房：当天退房套数
		/// </summary>
		public decimal SameDayReturnHouseSet
		{
			set{ _samedayreturnhouseset=value;}
			get{return _samedayreturnhouseset;}
		}
		/// <summary>
		/// 退房：当天退房金额
		/// </summary>
		public decimal SameDayReturnHouseMoney
		{
			set{ _samedayreturnhousemoney=value;}
			get{return _samedayreturnhousemoney;}
		}
		/// <summary>
		/// 退房：当天作废面积
		/// </summary>
		public decimal SameDaySellOutHouseArea
		{
			set{ _samedaysellouthousearea=value;}
			get{return _samedaysellouthousearea;}
		}
		/// <summary>
		/// 退房：当天作废套数
		/// </summary>
		public decimal SameDaySellOutHouseSet
		{
			set{ _samedaysellouthouseset=value;}
			get{return _samedaysellouthouseset;}
		}
		/// <summary>
		/// 退房：当天作废金额
		/// </summary>
		public decimal SameDaySellOutHouseMoney
		{
			set{ _samedaysellouthousemoney=value;}
			get{return _samedaysellouthousemoney;}
		}
		/// <summary>
		/// 合计：本月合同销售面积
		/// </summary>
		public decimal ThisMonthContractArea
		{
			set{ _thismonthcontractarea=value;}
			get{return _thismonthcontractarea;}
		}
		/// <summary>
		/// 合计：本月合同销售套数
		/// </summary>
		public decimal ThisMonthContractSet
		{
			set{ _thismonthcontractset=value;}
			get{return _thismonthcontractset;}
		}
		/// <summary>
		/// 合计：本月合同销售金额
		/// </summary>
		public decimal ThisMonthContractMoney
		{
			set{ _thismonthcontractmoney=value;}
			get{return _thismonthcontractmoney;}
		}
		/// <summary>
		/// 合计：本年合同销售面积
		/// </summary>
		public decimal ThisYearContractArea
		{
			set{ _thisyearcontractarea=value;}
			get{return _thisyearcontractarea;}
		}
		/// <summary>
		/// 合计：本年合同销售套数
		/// </summary>
		public decimal ThisYearContractSet
		{
			set{ _thisyearcontractset=value;}
			get{return _thisyearcontractset;}
		}
		/// <summary>
		/// 合计：本年合同销售金额
		/// </summary>
		public decimal ThisYearContractMoney
		{
			set{ _thisyearcontractmoney=value;}
			get{return _thisyearcontractmoney;}
		}
		/// <summary>
		/// 合计：本月合同和直签的面积
		/// </summary>
		public decimal ThisMonthAgreeAndDirectContractArea
		{
			set{ _thismonthagreeanddirectcontractarea=value;}
			get{return _thismonthagreeanddirectcontractarea;}
		}
		/// <summary>
		/// 合计：本月合同和直签的套数
		/// </summary>
		public decimal ThisMonthAgreeAndDirectContractSet
		{
			set{ _thismonthagreeanddirectcontractset=value;}
			get{return _thismonthagreeanddirectcontractset;}
		}
		/// <summary>
		/// 合计：本月合同和直签的金额
		/// </summary>
		public decimal ThisMonthAgreeAndDirectContractMonth
		{
			set{ _thismonthagreeanddirectcontractmonth=value;}
			get{return _thismonthagreeanddirectcontractmonth;}
		}
		/// <summary>
		/// 回款：本月回款金额
		/// </summary>
		public decimal ThisMonthPaymentMoney
		{
			set{ _thismonthpaymentmoney=value;}
			get{return _thismonthpaymentmoney;}
		}
		/// <summary>
		/// 回款：本月按揭
		/// </summary>
		public decimal ThisMonthMortgageMoney
		{
			set{ _thismonthmortgagemoney=value;}
			get{return _thismonthmortgagemoney;}
		}
		/// <summary>
		/// 回款：本月合计
		/// </summary>
		public decimal ThisMonthTotal
		{
			set{ _thismonthtotal=value;}
			get{return _thismonthtotal;}
		}
		/// <summary>
		/// 回款：本年回款
		/// </summary>
		public decimal ThisYearPaymentMoney
		{
			set{ _thisyearpaymentmoney=value;}
			get{return _thisyearpaymentmoney;}
		}
		/// <summary>
		/// 回款：本年按揭
		/// </summary>
		public decimal ThisYearMortgageMoney
		{
			set{ _thisyearmortgagemoney=value;}
			get{return _thisyearmortgagemoney;}
		}
		/// <summary>
		/// 回款：本年合计
		/// </summary>
		public decimal ThisYearTotal
		{
			set{ _thisyeartotal=value;}
			get{return _thisyeartotal;}
		}
		/// <summary>
		/// 回款：应收回款
		/// </summary>
		public decimal UnPaymentMoney
		{
			set{ _unpaymentmoney=value;}
			get{return _unpaymentmoney;}
		}
		/// <summary>
		/// 回款：按揭未结
		/// </summary>
		public decimal UnMortgageMoney
		{
			set{ _unmortgagemoney=value;}
			get{return _unmortgagemoney;}
		}
		/// <summary>
		/// 回款：未结回款合计
		/// </summary>
		public decimal UnTotal
		{
			set{ _untotal=value;}
			get{return _untotal;}
		}
		public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}
		public int CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}
		/// <summary>
		/// 楼盘标题
		/// </summary>
		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}
		/// <summary>
		/// 数据所属日期
		/// </summary>
		public DateTime BelongDate
		{
			set{ _belongdate=value;}
			get{return _belongdate;}
		}
		/// <summary>
		/// 是否新推楼盘：0否1是
		/// </summary>
		public string NewProject
		{
			set{ _newproject=value;}
			get{return _newproject;}
		}
		/// <summary>
		/// 本年度目标
		/// </summary>
		public decimal ThisYearTarget
		{
			set{ _thisyeartarget=value;}
			get{return _thisyeartarget;}
		}
		/// <summary>
		/// 全年目标完成率
		/// </summary>
		public decimal ThisYearTargetRatio
		{
			set{ _thisyeartargetratio=value;}
			get{return _thisyeartargetratio;}
		}
		/// <summary>
		/// 年度回款比目标
		/// </summary>
		public decimal ThisYearBalanceRatio
		{
			set{ _thisyearbalanceratio=value;}
			get{return _thisyearbalanceratio;}
		}
        /// <summary>
        /// 在售套数
        /// </summary>
        public int InSalesCount
        {
            set { _InSalesCount = value; }
            get { return _InSalesCount; }
        }

		#endregion Model

	}
}
