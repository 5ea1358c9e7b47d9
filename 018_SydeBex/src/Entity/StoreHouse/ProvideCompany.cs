/*
 * Holds a supplier record as plain properties and offers a paged supplier search that returns
 * lists of the same type. GetProvideCompanyList reads the paging values and optional name from a
 * GetProvideCompanyByQueryE. It turns the name into a SQL filter fragment and hands page, size and
 * filter to ProvideCompanyInfo.Query. The returned DataTable is then converted with
 * ConvertHelper<ProvideCompany>.FillModel. The total row count comes back through the out
 * parameter that Query sets, apart from the page of rows.
 */
using COSystemLib.Base;
using SydeBex.BLL;
using SydeBex.Entity.System;
using System;
using System.Collections.Generic;
using System.Data;
using WyglClass.Charge;

namespace SydeBex.Entity.StoreHouse
{
    /// <summary>
    /// Every property reads and writes its private field directly with no validation, so values
    /// such as RegisteFund and SquareMoney stay strings and are never parsed here.
    /// </summary>
    public class ProvideCompany
    {
        /// <summary>
        /// 供应商ID
        /// </summary>
        private long _iD;

        /// <summary>
        /// 单位全称
        /// </summary>
        private string _companyName;

        /// <summary>
        /// 单位简称
        /// </summary>
        private string _simpleName;

        /// <summary>
        /// 法人代表
        /// </summary>
        private string _corporationDelegate;

        /// <summary>
        /// 经营范围
        /// </summary>
        private string _businessRange;

        /// <summary>
        /// 注册资金
        /// </summary>
        private string _registeFund;

        /// <summary>
        /// 企业销售类型
        /// </summary>
        private string _saleType;

        /// <summary>
        /// 企业销售类型
        /// </summary>
        private string _saleTypeName;

        /// <summary>
        /// 企业类型
        /// </summary>
        private string _companyType;

        /// <summary>
        /// 企业类型
        /// </summary>
        private string _companyTypeName;

        /// <summary>
        /// 开票方平方数
        /// </summary>
        private string _squareMoney;

        /// <summary>
        /// 开票方平方数
        /// </summary>
        private string _squareMoneyName;

        /// <summary>
        /// 开票方平方数类型
        /// </summary>
        private string _squareType;

        /// <summary>
        /// 开票方平方数类型
        /// </summary>
        private string _squareTypeName;

        /// <summary>
        /// 开户银行
        /// </summary>
        private string _openBank;

        /// <summary>
        /// 开户银行
        /// </summary>
        private string _openBankName;

        /// <summary>
        /// 银行账号
        /// </summary>
        private string _bankAccount;

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _taxRegister;

        /// <summary>
        /// 联系人
        /// </summary>
        private string _linkMan;

        /// <summary>
        /// 电话
        /// </summary>
        private string _phone;
        public long ID
        {
            get { return _iD; }
            set { _iD = value; }
        }


        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        public string SimpleName
        {
            get { return _simpleName; }
            set { _simpleName = value; }
        }

        public string CorporationDelegate
        {
            get { return _corporationDelegate; }
            set { _corporationDelegate = value; }
        }

        public string BusinessRange
        {
            get { return _businessRange; }
            set { _businessRange = value; }
        }

        public string RegisteFund
        {
            get { return _registeFund; }
            set { _registeFund = value; }
        }

        /// <summary>
        /// Code and Name fields are set independently, and nothing in this class keeps SaleType and
        /// SaleTypeName in step; the same holds for the CompanyType, SquareMoney, SquareType and
        /// OpenBank pairs.
        /// </summary>
        public string SaleType
        {
            get { return _saleType; }
            set { _saleType = value; }
        }

        public string SaleTypeName
        {
            get { return _saleTypeName; }
            set { _saleTypeName = value; }
        }

        public string CompanyType
        {
            get { return _companyType; }
            set { _companyType = value; }
        }

        public string CompanyTypeName
        {
            get { return _companyTypeName; }
            set { _companyTypeName = value; }
        }

        public string SquareMoney
        {
            get { return _squareMoney; }
            set { _squareMoney = value; }
        }

        public string SquareMoneyName
        {
            get { return _squareMoneyName; }
            set { _squareMoneyName = value; }
        }

        public string SquareType
        {
            get { return _squareType; }
            set { _squareType = value; }
        }

        public string SquareTypeName
        {
            get { return _squareTypeName; }
            set { _squareTypeName = value; }
        }

        public string OpenBank
        {
            get { return _openBank; }
            set { _openBank = value; }
        }

        public string OpenBankName
        {
            get { return _openBankName; }
            set { _openBankName = value; }
        }

        public string BankAccount
        {
            get { return _bankAccount; }
            set { _bankAccount = value; }
        }


        public string TaxRegister
        {
            get { return _taxRegister; }
            set { _taxRegister = value; }
        }



        public string LinkMan
        {
            get { return _linkMan; }
            set { _linkMan = value; }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        /// <summary>
        /// 获取供应商列表
        /// </summary>
        /// <param name="o">查询参数</param>
        /// <param name="TotalCount">总记录</param>
        /// <returns>供应商列表</returns>
        public List<ProvideCompany> GetProvideCompanyList(GetProvideCompanyByQueryE o, out int TotalCount)
        {
            // Left empty when no name is given, so Query receives no name condition.
            string strWhere = "";

            // Null or empty CompanyName skips the filter, but whitespace-only text is still
            // applied; a null o throws NullReferenceException here before any query runs.
            if (!string.IsNullOrEmpty(o.CompanyName))
            {
                // Doubling each single quote keeps the name inside the SQL string literal, e.g.
                // A'B becomes A''B.
                string companyName = o.CompanyName.Replace("'", "''");
                // The same text is matched as a substring of either the full or the short name, so
                // Tech finds a row if either column contains it. The fragment begins with " and"
                // and uses the alias a, so it only reads as valid SQL when appended after an
                // existing condition in a query that aliases the table as a.
                strWhere = " and (a.CompanyName like '%" + companyName + "%' or a.SimpleName like '%" + companyName + "%')";
            }

            ProvideCompanyInfo info = new ProvideCompanyInfo();
            // Page index and size go to Query unchecked, and Query assigns TotalCount itself.
            DataTable dt = info.Query(o.PageIndex, o.PageSize, strWhere, out TotalCount);

            // Mapping the table rows to ProvideCompany objects is left to ConvertHelper.
            return ConvertHelper<ProvideCompany>.FillModel(dt);
        }

        public ProvideCompany()
        {
        }
    }
    /// <summary>
    /// Both paging numbers default to 0 and are not checked in this class.
    /// </summary>
    public class GetProvideCompanyByQueryE
    {
        private int _pageSize;
        private int _pageIndex;
        private string _companyName;//单位名称
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// Callers pass raw text, because GetProvideCompanyList escapes quotes; null or empty means
        /// no name filter.
        /// </summary>
        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        public GetProvideCompanyByQueryE()
        { }
    }

}
