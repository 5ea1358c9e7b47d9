namespace WyglClass.Charge
{
    /// <summary>
    /// One meter reading to check for charges when the data is spread over several databases: the
    /// house's main-data code, the reading (MeterDegreeID) and the database (DBID) the code routes to.
    /// </summary>
    public class CheckMeterChargeItem
    {
        public string MainDataCode { get; set; }

        public string MeterDegreeID { get; set; }

        public string DBID { get; set; }
    }
}
