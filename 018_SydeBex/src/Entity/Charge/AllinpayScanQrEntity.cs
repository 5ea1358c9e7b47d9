/*
 * Three data holders: a scan request with an auth code, amount and device details, a pre-create
 * request with order number, amount text and notify address, and an order-status query keyed by
 * precinct short name and order number. Each property reads and writes its own private backing
 * field with no checks, conversion or cross-field rules. The classes share no state and need no
 * call order. A fresh instance holds null in every string and 0 in PayAmount until a caller sets
 * them.
 */
namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// No constructor is declared, so the default one leaves PayAmount at 0m and every string null;
    /// a caller that never sets OutTradeNo or AuthCode reads back null, not an empty string.
    /// </summary>
    public class AllinpayScanQrEntity
    {
        private string _PrecinctShortName;
        private string _AuthCode;
        private string _OutTradeNo;
        private decimal _PayAmount;
        private string _Remark;
        private string _PayChannelCode;
        private string _Devicetype;
        private string _Termno;
        private string _AppVersion;
        private string _Longitude;
        private string _Latitude;
        private string _Deviceip;

        public string PrecinctShortName { get { return this._PrecinctShortName ; } set { this._PrecinctShortName = value; } }
        public string AuthCode { get { return this._AuthCode ; } set { this._AuthCode = value; } }
        public string OutTradeNo { get { return this._OutTradeNo ; } set { this._OutTradeNo = value; } }
        /// <summary>
        /// PayAmount is a decimal here, while AllinpayPreCreateEntity carries its amount as the
        /// string Trxamt, so the two request types do not share an amount format.
        /// </summary>
        public decimal PayAmount { get { return this._PayAmount ; } set { this._PayAmount = value; } }
        public string Remark { get { return this._Remark ; } set { this._Remark = value; } }
        public string PayChannelCode { get { return this._PayChannelCode ; } set { this._PayChannelCode = value; } }
        public string Devicetype { get { return this._Devicetype ; } set { this._Devicetype = value; } }
        public string Termno { get { return this._Termno ; } set { this._Termno = value; } }
        public string AppVersion { get { return this._AppVersion ; } set { this._AppVersion = value; } }
        /// <summary>
        /// Longitude and Latitude are strings, so no numeric range or format is enforced on
        /// coordinates.
        /// </summary>
        public string Longitude { get { return this._Longitude ; } set { this._Longitude = value; } }
        public string Latitude { get { return this._Latitude ; } set { this._Latitude = value; } }
        public string Deviceip { get { return this._Deviceip ; } set { this._Deviceip = value; } }

    }

    public class AllinpayPreCreateEntity
    {
        private string _PrecinctShortName;
        private string _Paytype;
        private string _OrderNo;
        private string _Trxamt;
        private string _NotifyUrl;
        private string _Remark;
        private string _Acct;
        private string _SubAppId;
        private string _SubOpenId;

        public string PrecinctShortName { get { return this._PrecinctShortName ; } set { this._PrecinctShortName = value; } }
        public string Paytype { get { return this._Paytype; } set { this._Paytype = value; } }
        public string OrderNo { get { return this._OrderNo ; } set { this._OrderNo = value; } }
        /// <summary>
        /// Trxamt is stored exactly as assigned; nothing here converts it or checks that it is
        /// numeric, so "12.50" and "1250" are both kept unchanged.
        /// </summary>
        public string Trxamt { get { return this._Trxamt ; } set { this._Trxamt = value; } }
        public string NotifyUrl { get { return this._NotifyUrl ; } set { this._NotifyUrl = value; } }
        public string Remark { get { return this._Remark ; } set { this._Remark = value; } }
        public string Acct { get { return this._Acct ; } set { this._Acct = value; } }
        public string SubAppId { get { return this._SubAppId ; } set { this._SubAppId = value; } }
        public string SubOpenId { get { return this._SubOpenId ; } set { this._SubOpenId = value; } }

    }

    /// <summary>
    /// Holds only the two keys PrecinctShortName and OrderNo, and both start null because there is
    /// no constructor.
    /// </summary>
    public class QueryOrderStatusEntity
    {
        private string _PrecinctShortName;
        private string _OrderNo;

        public string PrecinctShortName { get { return this._PrecinctShortName ; } set { this._PrecinctShortName = value; } }
        public string OrderNo { get { return this._OrderNo ; } set { this._OrderNo = value; } }
    }
}
