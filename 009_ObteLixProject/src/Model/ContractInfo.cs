/*
 * Holds one contract's data as a serializable object of plain get/set properties over private
 * fields, with no checks or logic. Most fields are nullable, so a value never assigned reads back
 * as null. ID, ContractArea, SettlementCycle and DeliveryCycle are plain value types that read as
 * 0 until set. ContractSignUserName and ContractStateName sit outside the Model region, alongside
 * the ID and code they pair with.
 */
using System;

namespace ObteLix.Project.Model
{ 
		/// <summary>
		/// The attribute lets .NET runtime serialization copy every field, private ones included.
		/// </summary>
		[System.Serializable]
		public class ContractInfo
		{
		

			#region Model
			/// <summary>
			/// A new instance starts with ID 0, because long cannot be null.
			/// </summary>
			private long _id;
			private long? _projectid;
			private int? _contracttype;
			private string _contractname;
			private string _contractnumber;
			private int? _contractstate;
			private decimal? _contractmoney;
			private string _payee;
			private string _payer;
			private int? _ispay;
			private DateTime? _contractsigndate;
			private long? _contractsignuserid;
			private DateTime? _contractbegindate;
			private DateTime? _contractenddate;
			private int? _issupplycontract;
			private long? _parentcontractid;
			private long? _purvcompanyid;
			private string _materialname;
			private long? _filedid;
			private string _contractrang;
			/// <summary>
			/// Being a plain int, an unset area reads as 0, the same as an explicit zero.
			/// </summary>
			private int _contractarea;
			private DateTime? _arrivaldate;
			private DateTime? _accountdate;
			/// <summary>
			/// Both cycle fields are plain ints, so 0 is both the default and a storable value.
			/// </summary>
			private int _settlementcycle;
			private int _deliverycycle;
			private DateTime? _createdatetime;
			private long? _createuserid;
			private DateTime? _updatedatetime;
			private long? _updateuserid;
            /// <summary>
            /// The review task ID is an int? while the other IDs are long?, so it cannot hold
            /// values beyond the int range.
            /// </summary>
            private int? _reviewtaskid;
            private string _contractperiod;

			public long ID
			{
			
				// No validation happens on get or set; any ID is accepted.
				get{ return _id;}
				set{ _id=value;}
				
			}
			
			/// <summary>
			/// 所属项目ID
			/// </summary>
            public long? ProjectID
			{
			
				get{ return _projectid;}
				set{ _projectid=value;}
				
			}
			
			/// <summary>
			/// 合同类型
			/// </summary>
            public int? ContractType
			{
			
				get{ return _contracttype;}
				set{ _contracttype=value;}
				
			}
			
			/// <summary>
			/// 合同名称
			/// </summary>
			public string ContractName
			{
			
				get{ return _contractname;}
				set{ _contractname=value;}
				
			}
			
			/// <summary>
			/// 合同编号
			/// </summary>
			public string ContractNumber
			{
			
				get{ return _contractnumber;}
				set{ _contractnumber=value;}
				
			}
			
			/// <summary>
			/// 合同状态,1:未上传文件,2:未进入流程,3:已发布
			/// </summary>
            public int? ContractState
			{
			
				// Null means no state was assigned, which is distinct from the listed codes 1 to
				// 3.
				get{ return _contractstate;}
				set{ _contractstate=value;}
				
			}
			
			/// <summary>
			/// 合同金额
			/// </summary>
            public decimal? ContractMoney
			{
			
				// Decimal keeps the amount exact in base ten, and null means no amount was given.
				get{ return _contractmoney;}
				set{ _contractmoney=value;}
				
			}
			
			/// <summary>
			/// 收款方
			/// </summary>
			public string Payee
			{
			
				get{ return _payee;}
				set{ _payee=value;}
				
			}
			
			/// <summary>
			/// 付款方
			/// </summary>
			public string Payer
			{
			
				get{ return _payer;}
				set{ _payer=value;}
				
			}
			
			/// <summary>
			/// 是否已付款,1:是,2:否
			/// </summary>
            public int? IsPay
			{
			
				// Null stands apart from codes 1 and 2, so a third state exists when nothing was
				// set.
				get{ return _ispay;}
				set{ _ispay=value;}
				
			}
			
			/// <summary>
			/// 合同签订日期
			/// </summary>
            public DateTime? ContractSignDate
			{
			
				get{ return _contractsigndate;}
				set{ _contractsigndate=value;}
				
			}
			
			/// <summary>
			/// 合同签订人
			/// </summary>
            public long? ContractSignUserID
			{
			
				get{ return _contractsignuserid;}
				set{ _contractsignuserid=value;}
				
			}
			
			/// <summary>
			/// 合同生效日
			/// </summary>
            public DateTime? ContractBeginDate
			{
			
				get{ return _contractbegindate;}
				// The setter accepts any date; nothing here checks it against ContractEndDate.
				set{ _contractbegindate=value;}
				
			}
			
			/// <summary>
			/// 合同到期日
			/// </summary>
            public DateTime? ContractEndDate
			{
			
				get{ return _contractenddate;}
				set{ _contractenddate=value;}
				
			}
			
			/// <summary>
			/// 是否补充合同,1:是,2:否
			/// </summary>
            public int? IsSupplyContract
			{
			
				// The setter does not check this flag against ParentContractID; the two can be set
				// independently.
				get{ return _issupplycontract;}
				set{ _issupplycontract=value;}
				
			}
			
			/// <summary>
			/// 补充父合同ID
			/// </summary>
            public long? ParentContractID
			{
			
				// Holds another contract's ID only as a number; no link to that object is kept
				// here.
				get{ return _parentcontractid;}
				set{ _parentcontractid=value;}
				
			}
			
			/// <summary>
			/// 供应商ID
			/// </summary>
            public long? PurveyCompanyID
			{
			
				get{ return _purvcompanyid;}
				set{ _purvcompanyid=value;}
				
			}
			
			/// <summary>
			/// 材料名
			/// </summary>
			public string MaterialName
			{
			
				get{ return _materialname;}
				set{ _materialname=value;}
				
			}
			
			/// <summary>
			/// 出库仓库ID
			/// </summary>
            public long? FiledID
			{
			
				get{ return _filedid;}
				set{ _filedid=value;}
				
			}
			
			/// <summary>
			/// 合同范围
			/// </summary>
			public string ContractRang
			{
			
				get{ return _contractrang;}
				set{ _contractrang=value;}
				
			}
			
			/// <summary>
			/// 施工面积
			/// </summary>
			public int ContractArea
			{
			
				// Returns 0 for a contract whose area was never assigned.
				get{ return _contractarea;}
				set{ _contractarea=value;}
				
			}
			
			/// <summary>
			/// 材料到场日期
			/// </summary>
            public DateTime? ArrivalDate
			{
			
				get{ return _arrivaldate;}
				set{ _arrivaldate=value;}
				
			}
			
			/// <summary>
			/// 结算日期
			/// </summary>
            public DateTime? AccountDate
			{
			
				get{ return _accountdate;}
				set{ _accountdate=value;}
				
			}
			
			/// <summary>
			/// 结算周期
			/// </summary>
			public int SettlementCycle
			{
			
				get{ return _settlementcycle;}
				set{ _settlementcycle=value;}
				
			}
			
			/// <summary>
			/// 送货周期
			/// </summary>
			public int DeliveryCycle
			{
			
				get{ return _deliverycycle;}
				set{ _deliverycycle=value;}
				
			}
			
			/// <summary>
			/// 创建时间
			/// </summary>
            public DateTime? CreateDateTime
			{
			
				get{ return _createdatetime;}
				set{ _createdatetime=value;}
				
			}
			
			/// <summary>
			/// 创建人
			/// </summary>
            public long? CreateUserID
			{
			
				get{ return _createuserid;}
				set{ _createuserid=value;}
				
			}
			
			/// <summary>
			/// 更新时间
			/// </summary>
            public DateTime? UpdateDateTime
			{
			
				get{ return _updatedatetime;}
				set{ _updatedatetime=value;}
				
			}
			
			/// <summary>
			/// 更新人
			/// </summary>
            public long? UpdateUserID
			{
			
				get{ return _updateuserid;}
				set{ _updateuserid=value;}
				
			}
		
			/// <summary>
			/// 流程任务ID
			/// </summary>
			public int? ReviewTaskID
			{
			    // Null when no task has been linked.
			    get { return _reviewtaskid; }
			    set { _reviewtaskid = value; }
			}
			


            /// <summary>
            /// 合同周期
            /// </summary>
            public string ContractPeriod
            {
                // Stored as free text; no format is parsed or checked.
                get { return _contractperiod; }
                set { _contractperiod = value; }
			}
		#endregion Model


            /// <summary>
            /// Kept outside the Model region next to ContractSignUserID, holding a name rather than
            /// an ID.
            /// </summary>
            private string _contractSignUserName;

            public string ContractSignUserName
            {
                get { return _contractSignUserName; }
                set { _contractSignUserName = value; }
            }

            /// <summary>
            /// A text label field kept alongside the numeric ContractState code; the class does not
            /// tie the two together.
            /// </summary>
            private string _contractStateName;

            public string ContractStateName
            {
                get { return _contractStateName; }
                set { _contractStateName = value; }
            }

		}
}
