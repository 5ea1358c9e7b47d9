using System.Data;

namespace COSystemLib.Ado
{
    /// <summary>A type of the settings and code lists of System_ParamValue.</summary>
    public class SystemParamType
    {
        /// <summary>The values of a type, held in Data of the answer (one table, in the order of ParamValueID).</summary>
        public SystemParamValue getValues(string paramTypeId)
        {
            SystemParamValue values = new SystemParamValue();
            DataSet ds = new DataSet();
            ds.Tables.Add(values.findByType(paramTypeId));
            values.Data = ds;
            return values;
        }
    }
}
