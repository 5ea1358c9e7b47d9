/*
 * Turns rows from an ADO.NET IDataReader into lists of plain sales-summary objects: one daily
 * shape (MSalesSituationByDay) and one yearly shape (MSalesSituationByYear). Each type is a bag of
 * nullable properties backed by private fields, plus a static Init that drains the reader row by
 * row. Init matches each column by its lowercased name against a fixed set of case labels and
 * passes the raw cell to Utility.GetValue together with a typed default. Columns that are DBNull
 * or whose names match no label are skipped, so the matching properties stay null. Init disposes
 * the reader it is given, so the caller hands over the reader and must not read it again
 * afterwards.
 */
using System;
using System.Data;
using System.Collections.Generic;
//命名空间
namespace Zalbevo.Model
{
    /// <summary>
    /// Daily sales snapshot for one project row. Every property is a plain getter/setter over its
    /// own field with no checks, so any value, null included, may be stored, and Init is the only
    /// code here that fills an instance.
    /// </summary>
    public class MSalesSituationByDay
    {
        #region property
        
        /// <summary>
        /// The identity and text fields come first. Id and projectHouseID are int?, so an instance
        /// built by Init keeps them null when the result set has no such column or holds DBNull
        /// there.
        /// </summary>
        private int? _Id;
        private int? _projectHouseID;
        private string _ProjectName;
        private string _Staging;
        private string _Delivery;
        private string _PropertyType;
        /// <summary>
        /// From here the numeric fields mostly come in Area/Set/Money groups, all double?; even the
        /// Set counts are doubles and are read with a 0.0d default. Each is filled only from a
        /// column whose lowercased name equals the property name lowercased.
        /// </summary>
        private double? _SameDaySignArea;
        private double? _SameDaySignSet;
        private double? _SameDaySignMoney;
        private double? _SameDayReturnAgreeSignArea;
        private double? _SameDayReturnAgreeSignSet;
        private double? _SameDayReturnAgreeSignMonty;
        private double? _ToSameDayNoSignContractArea;
        private double? _ToSameDayNoSignContractSet;
        private double? _ToSameDayNoSignContractMoney;
        private double? _SameDayDirectSignContractArea;
        private double? _SameDayDirectSignContractSet;
        private double? _SameDayDirectSignContractMoney;
        private double? _SameDayAgreementToContractArea;
        private double? _SameDayAgreementToContractSet;
        private double? _SameDayAgreementToContractMoney;
        private double? _SameDayReturnHouseArea;
        private double? _SameDayReturnHouseSet;
        private double? _SameDayReturnHouseMoney;
        private double? _SameDaySellOutHouseArea;
        private double? _SameDaySellOutHouseSet;
        private double? _SameDaySellOutHouseMoney;
        /// <summary>
        /// Month and year contract figures follow the same Area/Set/Money grouping as the same-day
        /// ones above; the ThisMonthAgreeAndDirect group ends in a member named ...Month instead of
        /// ...Money, and its column label in Init uses that same spelling.
        /// </summary>
        private double? _ThisMonthContractArea;
        private double? _ThisMonthContractSet;
        private double? _ThisMonthContractMoney;
        private double? _ThisYearContractArea;
        private double? _ThisYearContractSet;
        private double? _ThisYearContractMoney;
        private double? _ThisMonthAgreeAndDirectContractArea;
        private double? _ThisMonthAgreeAndDirectContractSet;
        private double? _ThisMonthAgreeAndDirectContractMonth;
        /// <summary>
        /// Payment, mortgage and total figures for the month, the year and the Un- group. Nothing
        /// here computes a Total from its parts, so any relation between them depends only on what
        /// the data source supplies.
        /// </summary>
        private double? _ThisMonthPaymentMoney;
        private double? _ThisMonthMortgageMoney;
        private double? _ThisMonthTotal;
        private double? _ThisYearPaymentMoney;
        private double? _ThisYearMortgageMoney;
        private double? _ThisYearTotal;
        private double? _UnPaymentMoney;
        private double? _UnMortgageMoney;
        private double? _UnTotal;
        /// <summary>
        /// Audit and grouping values: CreateDate, CreateUserID, Title and BelongDate are nullable
        /// like the rest, so a row without them leaves them null.
        /// </summary>
        private DateTime? _CreateDate;
        private int? _CreateUserID;
        private string _Title;
        private DateTime? _BelongDate;
        
        /// <summary>
        /// Property names match their backing fields exactly, including the lowercase
        /// projectHouseID and the SameDayReturnAgreeSignMonty spelling; Init's case labels are the
        /// lowercased forms of these names, so renaming a property needs a matching label change.
        /// </summary>
        public int? Id
        {
        	get { return this._Id;}
        	set { this._Id = value;}
        }
        public int? projectHouseID
        {
        	get { return this._projectHouseID;}
        	set { this._projectHouseID = value;}
        }
        public string ProjectName
        {
        	get { return this._ProjectName;}
        	set { this._ProjectName = value;}
        }
        public string Staging
        {
        	get { return this._Staging;}
        	set { this._Staging = value;}
        }
        public string Delivery
        {
        	get { return this._Delivery;}
        	set { this._Delivery = value;}
        }
        public string PropertyType
        {
        	get { return this._PropertyType;}
        	set { this._PropertyType = value;}
        }
        public double? SameDaySignArea
        {
        	get { return this._SameDaySignArea;}
        	set { this._SameDaySignArea = value;}
        }
        public double? SameDaySignSet
        {
        	get { return this._SameDaySignSet;}
        	set { this._SameDaySignSet = value;}
        }
        public double? SameDaySignMoney
        {
        	get { return this._SameDaySignMoney;}
        	set { this._SameDaySignMoney = value;}
        }
        public double? SameDayReturnAgreeSignArea
        {
        	get { return this._SameDayReturnAgreeSignArea;}
        	set { this._SameDayReturnAgreeSignArea = value;}
        }
        public double? SameDayReturnAgreeSignSet
        {
        	get { return this._SameDayReturnAgreeSignSet;}
        	set { this._SameDayReturnAgreeSignSet = value;}
        }
        public double? SameDayReturnAgreeSignMonty
        {
        	get { return this._SameDayReturnAgreeSignMonty;}
        	set { this._SameDayReturnAgreeSignMonty = value;}
        }
        public double? ToSameDayNoSignContractArea
        {
        	get { return this._ToSameDayNoSignContractArea;}
        	set { this._ToSameDayNoSignContractArea = value;}
        }
        public double? ToSameDayNoSignContractSet
        {
        	get { return this._ToSameDayNoSignContractSet;}
        	set { this._ToSameDayNoSignContractSet = value;}
        }
        public double? ToSameDayNoSignContractMoney
        {
        	get { return this._ToSameDayNoSignContractMoney;}
        	set { this._ToSameDayNoSignContractMoney = value;}
        }
        public double? SameDayDirectSignContractArea
        {
        	get { return this._SameDayDirectSignContractArea;}
        	set { this._SameDayDirectSignContractArea = value;}
        }
        public double? SameDayDirectSignContractSet
        {
        	get { return this._SameDayDirectSignContractSet;}
        	set { this._SameDayDirectSignContractSet = value;}
        }
        public double? SameDayDirectSignContractMoney
        {
        	get { return this._SameDayDirectSignContractMoney;}
        	set { this._SameDayDirectSignContractMoney = value;}
        }
        public double? SameDayAgreementToContractArea
        {
        	get { return this._SameDayAgreementToContractArea;}
        	set { this._SameDayAgreementToContractArea = value;}
        }
        public double? SameDayAgreementToContractSet
        {
        	get { return this._SameDayAgreementToContractSet;}
        	set { this._SameDayAgreementToContractSet = value;}
        }
        public double? SameDayAgreementToContractMoney
        {
        	get { return this._SameDayAgreementToContractMoney;}
        	set { this._SameDayAgreementToContractMoney = value;}
        }
        public double? SameDayReturnHouseArea
        {
        	get { return this._SameDayReturnHouseArea;}
        	set { this._SameDayReturnHouseArea = value;}
        }
        public double? SameDayReturnHouseSet
        {
        	get { return this._SameDayReturnHouseSet;}
        	set { this._SameDayReturnHouseSet = value;}
        }
        public double? SameDayReturnHouseMoney
        {
        	get { return this._SameDayReturnHouseMoney;}
        	set { this._SameDayReturnHouseMoney = value;}
        }
        public double? SameDaySellOutHouseArea
        {
        	get { return this._SameDaySellOutHouseArea;}
        	set { this._SameDaySellOutHouseArea = value;}
        }
        public double? SameDaySellOutHouseSet
        {
        	get { return this._SameDaySellOutHouseSet;}
        	set { this._SameDaySellOutHouseSet = value;}
        }
        public double? SameDaySellOutHouseMoney
        {
        	get { return this._SameDaySellOutHouseMoney;}
        	set { this._SameDaySellOutHouseMoney = value;}
        }
        public double? ThisMonthContractArea
        {
        	get { return this._ThisMonthContractArea;}
        	set { this._ThisMonthContractArea = value;}
        }
        public double? ThisMonthContractSet
        {
        	get { return this._ThisMonthContractSet;}
        	set { this._ThisMonthContractSet = value;}
        }
        public double? ThisMonthContractMoney
        {
        	get { return this._ThisMonthContractMoney;}
        	set { this._ThisMonthContractMoney = value;}
        }
        public double? ThisYearContractArea
        {
        	get { return this._ThisYearContractArea;}
        	set { this._ThisYearContractArea = value;}
        }
        public double? ThisYearContractSet
        {
        	get { return this._ThisYearContractSet;}
        	set { this._ThisYearContractSet = value;}
        }
        public double? ThisYearContractMoney
        {
        	get { return this._ThisYearContractMoney;}
        	set { this._ThisYearContractMoney = value;}
        }
        public double? ThisMonthAgreeAndDirectContractArea
        {
        	get { return this._ThisMonthAgreeAndDirectContractArea;}
        	set { this._ThisMonthAgreeAndDirectContractArea = value;}
        }
        public double? ThisMonthAgreeAndDirectContractSet
        {
        	get { return this._ThisMonthAgreeAndDirectContractSet;}
        	set { this._ThisMonthAgreeAndDirectContractSet = value;}
        }
        public double? ThisMonthAgreeAndDirectContractMonth
        {
        	get { return this._ThisMonthAgreeAndDirectContractMonth;}
        	set { this._ThisMonthAgreeAndDirectContractMonth = value;}
        }
        public double? ThisMonthPaymentMoney
        {
        	get { return this._ThisMonthPaymentMoney;}
        	set { this._ThisMonthPaymentMoney = value;}
        }
        public double? ThisMonthMortgageMoney
        {
        	get { return this._ThisMonthMortgageMoney;}
        	set { this._ThisMonthMortgageMoney = value;}
        }
        public double? ThisMonthTotal
        {
        	get { return this._ThisMonthTotal;}
        	set { this._ThisMonthTotal = value;}
        }
        public double? ThisYearPaymentMoney
        {
        	get { return this._ThisYearPaymentMoney;}
        	set { this._ThisYearPaymentMoney = value;}
        }
        public double? ThisYearMortgageMoney
        {
        	get { return this._ThisYearMortgageMoney;}
        	set { this._ThisYearMortgageMoney = value;}
        }
        public double? ThisYearTotal
        {
        	get { return this._ThisYearTotal;}
        	set { this._ThisYearTotal = value;}
        }
        public double? UnPaymentMoney
        {
        	get { return this._UnPaymentMoney;}
        	set { this._UnPaymentMoney = value;}
        }
        public double? UnMortgageMoney
        {
        	get { return this._UnMortgageMoney;}
        	set { this._UnMortgageMoney = value;}
        }
        public double? UnTotal
        {
        	get { return this._UnTotal;}
        	set { this._UnTotal = value;}
        }
        public DateTime? CreateDate
        {
        	get { return this._CreateDate;}
        	set { this._CreateDate = value;}
        }
        public int? CreateUserID
        {
        	get { return this._CreateUserID;}
        	set { this._CreateUserID = value;}
        }
        public string Title
        {
        	get { return this._Title;}
        	set { this._Title = value;}
        }
        public DateTime? BelongDate
        {
        	get { return this._BelongDate;}
        	set { this._BelongDate = value;}
        }
        
        #endregion

        /// <summary>
        /// Reads every remaining row of the reader into a new MSalesSituationByDay and returns them
        /// in read order. An empty result set gives an empty list, not null. A null reader passes
        /// the using statement but throws a NullReferenceException at the first Read call. Example:
        /// a row with columns ID = 5, ProjectName = DBNull and Extra = 7 gives Id set through
        /// Utility.GetValue, ProjectName left null because of the DBNull skip, and Extra ignored
        /// because no label matches "extra".
        /// </summary>
        public static List<MSalesSituationByDay> Init(IDataReader reader)
        {
            // The list is created before the using block, so it is returned even when the reader
            // yields no rows.
            List<MSalesSituationByDay> infos = new List<MSalesSituationByDay>();
            // Ownership of the reader passes to this method: it is disposed when the block ends,
            // on normal return or when an exception leaves the loop. Rows already added are lost
            // in the exception case because the list is never returned.
            using (reader)
            {
                // Declared outside the loop, but each row replaces it with a new object, so the
                // list never holds the same instance twice.
                MSalesSituationByDay info = null;
                // Read advances one row at a time; the loop ends when it returns false, so only
                // rows after the reader's current position are mapped.
                while (reader.Read())
                {
                    // A fresh instance starts with every field null, and only the columns matched
                    // below are assigned.
                    info = new MSalesSituationByDay();
                    // Iterates over all columns of the current row by ordinal; with duplicate
                    // column names the later ordinal is assigned last and its value is the one
                    // kept.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // DBNull cells are skipped before any conversion, so Utility.GetValue
                        // never sees them and the property stays null instead of receiving a
                        // default.
                        if (reader.IsDBNull(i))
                            continue;
                        // Matching is case-insensitive through lowercasing the column name, so
                        // "ProjectName", "PROJECTNAME" and "projectname" all reach the same case;
                        // names with spaces or other spellings fall through with no error.
                        switch (reader.GetName(i).ToLower())
                        {
                            case "id":
                                // The second argument's type selects what GetValue produces here:
                                // 0 for int? properties, "" for strings, 0.0d for doubles and
                                // DateTime.Now for dates, and the result is assigned straight into
                                // the nullable property.
                                info.Id = Utility.GetValue(reader[i], 0);
                                break;
							case "projectname":
								// Text columns pass "" as the default argument; a DBNull cell
								// never gets here, so a missing name stays null rather than
								// becoming an empty string.
								info.ProjectName = Utility.GetValue(reader[i], "");
								break;
							case "projecthouseid":
								info.projectHouseID = Utility.GetValue(reader[i], 0);
								break;
							case "staging":
								info.Staging = Utility.GetValue(reader[i], "");
								break;
							case "delivery":
								info.Delivery = Utility.GetValue(reader[i], "");
								break;
							case "propertytype":
								info.PropertyType = Utility.GetValue(reader[i], "");
								break;
							case "samedaysignarea":
								// All numeric summary columns use 0.0d, so the value is read as a
								// double even when it counts sets.
								info.SameDaySignArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaysignset":
								info.SameDaySignSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaysignmoney":
								info.SameDaySignMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayreturnagreesignarea":
								info.SameDayReturnAgreeSignArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayreturnagreesignset":
								info.SameDayReturnAgreeSignSet = Utility.GetValue(reader[i], 0.0d);
								break;
							// The label keeps the "monty" spelling of the property, so a column
							// must carry that exact name to fill SameDayReturnAgreeSignMonty.
							case "samedayreturnagreesignmonty":
								info.SameDayReturnAgreeSignMonty = Utility.GetValue(reader[i], 0.0d);
								break;
							case "tosamedaynosigncontractarea":
								info.ToSameDayNoSignContractArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "tosamedaynosigncontractset":
								info.ToSameDayNoSignContractSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "tosamedaynosigncontractmoney":
								info.ToSameDayNoSignContractMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaydirectsigncontractarea":
								info.SameDayDirectSignContractArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaydirectsigncontractset":
								info.SameDayDirectSignContractSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaydirectsigncontractmoney":
								info.SameDayDirectSignContractMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayagreementtocontractarea":
								info.SameDayAgreementToContractArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayagreementtocontractset":
								info.SameDayAgreementToContractSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayagreementtocontractmoney":
								info.SameDayAgreementToContractMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayreturnhousearea":
								info.SameDayReturnHouseArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayreturnhouseset":
								info.SameDayReturnHouseSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedayreturnhousemoney":
								info.SameDayReturnHouseMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaysellouthousearea":
								info.SameDaySellOutHouseArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaysellouthouseset":
								info.SameDaySellOutHouseSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "samedaysellouthousemoney":
								info.SameDaySellOutHouseMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthcontractarea":
								info.ThisMonthContractArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthcontractset":
								info.ThisMonthContractSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthcontractmoney":
								info.ThisMonthContractMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thisyearcontractarea":
								info.ThisYearContractArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thisyearcontractset":
								info.ThisYearContractSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thisyearcontractmoney":
								info.ThisYearContractMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthagreeanddirectcontractarea":
								info.ThisMonthAgreeAndDirectContractArea = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthagreeanddirectcontractset":
								info.ThisMonthAgreeAndDirectContractSet = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthagreeanddirectcontractmonth":
								// Column and property both end in "month" here, unlike the
								// neighbouring Money columns; a column spelled "...money" would
								// match no label and be dropped.
								info.ThisMonthAgreeAndDirectContractMonth = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthpaymentmoney":
								info.ThisMonthPaymentMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthmortgagemoney":
								info.ThisMonthMortgageMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thismonthtotal":
								info.ThisMonthTotal = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thisyearpaymentmoney":
								info.ThisYearPaymentMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thisyearmortgagemoney":
								info.ThisYearMortgageMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "thisyeartotal":
								info.ThisYearTotal = Utility.GetValue(reader[i], 0.0d);
								break;
							case "unpaymentmoney":
								info.UnPaymentMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "unmortgagemoney":
								info.UnMortgageMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "untotal":
								info.UnTotal = Utility.GetValue(reader[i], 0.0d);
								break;
							case "createdate":
								// DateTime.Now is evaluated each time this case runs, so it is
								// computed once per row that has a non-null createdate column.
								info.CreateDate = Utility.GetValue(reader[i], DateTime.Now);
								break;
							case "createuserid":
								info.CreateUserID = Utility.GetValue(reader[i], 0);
								break;
							case "title":
								info.Title = Utility.GetValue(reader[i], "");
								break;
							case "belongdate":
								info.BelongDate = Utility.GetValue(reader[i], DateTime.Now);
								break;
                        }
                    }
                    // The object is added whether or not any column matched, so a row whose every
                    // cell is DBNull still adds an instance with all properties null.
                    infos.Add(info);
                }
            }
            // The reader is already disposed at this point; only the built list leaves the method.
            return infos;
        }
    }

    /// <summary>
    /// Yearly sales summary per project, shaped like the daily class: private fields behind plain
    /// properties and a static Init that maps reader columns by lowercased name.
    /// </summary>
    public class MSalesSituationByYear
    {
        /// <summary>
        /// The money and ratio fields are double?, and text fields such as RightsAndInterests,
        /// Remark and Area are strings; all of these stay null when their column is absent or
        /// DBNull.
        /// </summary>
        private int? _Id;
        private string _title;
        private int? _ProjectHouseID;
        private string _Project;
        private double? _TargetMoney;
        private double? _ContractMoneyByMonth;
        private double? _ContractMoneyByYear;
        private double? _UnContractMoney;
        private double? _ContractAndAgreementMoney;
        private double? _SalesCompleteRatio;
        private string _RightsAndInterests;
        private double? _SalesMoneyByContract;
        private double? _SalesMoneyByContractAndAgreementMoney;
        private double? _ToAccountMoney;
        private double? _ReceivablesMoney;
        private string _Remark;
        private string _Area;
        private int? _CreateUserID;
        private DateTime? _CreateDate;
        /// <summary>
        /// Unlike every other date here, belongDate is a non-nullable DateTime, so an instance
        /// whose row lacks the column or holds DBNull in it keeps default(DateTime),
        /// DateTime.MinValue, rather than null.
        /// </summary>
        private DateTime _belongDate;
        public int? Id
        {
            get { return this._Id; }
            set { this._Id = value; }
        }
        public string title
        {
            get { return this._title; }
            set { this._title = value; }
        }
        public int? ProjectHouseID
        {
            get { return this._ProjectHouseID; }
            set { this._ProjectHouseID = value; }
        }
        public string Project
        {
            get { return this._Project; }
            set { this._Project = value; }
        }
        public double? TargetMoney
        {
            get { return this._TargetMoney; }
            set { this._TargetMoney = value; }
        }
        public double? ContractMoneyByMonth
        {
            get { return this._ContractMoneyByMonth; }
            set { this._ContractMoneyByMonth = value; }
        }
        public double? ContractMoneyByYear
        {
            get { return this._ContractMoneyByYear; }
            set { this._ContractMoneyByYear = value; }
        }
        public double? UnContractMoney
        {
            get { return this._UnContractMoney; }
            set { this._UnContractMoney = value; }
        }
        public double? ContractAndAgreementMoney
        {
            get { return this._ContractAndAgreementMoney; }
            set { this._ContractAndAgreementMoney = value; }
        }
        public double? SalesCompleteRatio
        {
            get { return this._SalesCompleteRatio; }
            set { this._SalesCompleteRatio = value; }
        }
        public string RightsAndInterests
        {
            get { return this._RightsAndInterests; }
            set { this._RightsAndInterests = value; }
        }
        public double? SalesMoneyByContract
        {
            get { return this._SalesMoneyByContract; }
            set { this._SalesMoneyByContract = value; }
        }
        public double? SalesMoneyByContractAndAgreementMoney
        {
            get { return this._SalesMoneyByContractAndAgreementMoney; }
            set { this._SalesMoneyByContractAndAgreementMoney = value; }
        }
        public double? ToAccountMoney
        {
            get { return this._ToAccountMoney; }
            set { this._ToAccountMoney = value; }
        }
        public double? ReceivablesMoney
        {
            get { return this._ReceivablesMoney; }
            set { this._ReceivablesMoney = value; }
        }
        public string Remark
        {
            get { return this._Remark; }
            set { this._Remark = value; }
        }
        public string Area
        {
            get { return this._Area; }
            set { this._Area = value; }
        }
        public int? CreateUserID
        {
            get { return this._CreateUserID; }
            set { this._CreateUserID = value; }
        }
        public DateTime? CreateDate
        {
            get { return this._CreateDate; }
            set { this._CreateDate = value; }
        }
        /// <summary>
        /// The lowercase name is what Init's "belongdate" label assigns; callers cannot tell an
        /// unset value from DateTime.MinValue by checking for null.
        /// </summary>
        public DateTime belongDate
        {
            get { return this._belongDate; }
            set { this._belongDate = value; }
        }
        /// <summary>
        /// Same row-to-object loop as the daily Init: it reads all remaining rows, skips DBNull
        /// cells, ignores unmatched columns, disposes the reader and returns a list that is empty
        /// but never null when no rows come back.
        /// </summary>
        public static List<MSalesSituationByYear> Init(IDataReader reader)
        {
            List<MSalesSituationByYear> infos = new List<MSalesSituationByYear>();
            // Disposing here means the reader can't be reused for another mapping after this call,
            // even when this method returns normally.
            using (reader)
            {
                MSalesSituationByYear info = null;
                while (reader.Read())
                {
                    // One new object per row; with no matched columns it still goes into the list,
                    // holding nulls and a DateTime.MinValue belongDate.
                    info = new MSalesSituationByYear();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Skipping DBNull matters most for belongDate: a null cell leaves the
                        // non-nullable field at its default instead of passing DBNull to
                        // Utility.GetValue.
                        if (reader.IsDBNull(i))
                            continue;
                        // Lowercased column names are compared with these labels; each label is
                        // the lowercased property name, for example "targetmoney" for TargetMoney.
                        switch (reader.GetName(i).ToLower())
                        {
                            case "id":
                                info.Id = Utility.GetValue(reader[i], 0);
                                break;
							case "title":
								// The property is the lowercase title, unlike Title in the daily
								// class, but both are reached by the same "title" label because
								// the comparison is on lowercased names.
								info.title = Utility.GetValue(reader[i], "");
								break;
							case "projecthouseid":
								info.ProjectHouseID = Utility.GetValue(reader[i], 0);
								break;
							case "project":
								info.Project = Utility.GetValue(reader[i], "");
								break;
							case "targetmoney":
								// Money columns pass 0.0d so the value comes back as a double for
								// the double? properties.
								info.TargetMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "contractmoneybymonth":
								info.ContractMoneyByMonth = Utility.GetValue(reader[i], 0.0d);
								break;
							case "contractmoneybyyear":
								info.ContractMoneyByYear = Utility.GetValue(reader[i], 0.0d);
								break;
							case "uncontractmoney":
								info.UnContractMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "contractandagreementmoney":
								info.ContractAndAgreementMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "salescompleteratio":
								// SalesCompleteRatio is read the same way as the money columns; no
								// scaling to or from a percentage happens here, so the stored
								// number is whatever the source column holds.
								info.SalesCompleteRatio = Utility.GetValue(reader[i], 0.0d);
								break;
							case "rightsandinterests":
								info.RightsAndInterests = Utility.GetValue(reader[i], "");
								break;
							case "salesmoneybycontract":
								info.SalesMoneyByContract = Utility.GetValue(reader[i], 0.0d);
								break;
							case "salesmoneybycontractandagreementmoney":
								info.SalesMoneyByContractAndAgreementMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "toaccountmoney":
								info.ToAccountMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "receivablesmoney":
								info.ReceivablesMoney = Utility.GetValue(reader[i], 0.0d);
								break;
							case "remark":
								info.Remark = Utility.GetValue(reader[i], "");
								break;
							case "area":
								info.Area = Utility.GetValue(reader[i], "");
								break;
							case "createuserid":
								info.CreateUserID = Utility.GetValue(reader[i], 0);
								break;
							case "createdate":
								info.CreateDate = Utility.GetValue(reader[i], DateTime.Now);
								break;
							case "belongdate":
								// The DateTime result goes into a non-nullable property;
								// DateTime.Now here is only an argument to GetValue, evaluated per
								// row that reaches this case.
								info.belongDate = Utility.GetValue(reader[i], DateTime.Now);
								break;
                        }
                    }
                    // Rows go into the list in the order the reader returns them, so any sorting
                    // must come from the query or be done by the caller.
                    infos.Add(info);
                }
            }
            // The reader has been disposed by the using block before this return, whether or not
            // any rows were read.
            return infos;
        }
    }
}
