using System.Data;

namespace COSystemLib.Ado
{
    /// <summary>A type of System_ParamValue (ParamTypeID) with its values.</summary>
    public class SystemParamType
    {
        /// <summary>The values of a type: a SystemParamValue whose Data holds its rows (all columns, in the order of ParamValueID).</summary>
        public SystemParamValue getValues(string paramTypeId)
        {
            SystemParamValue values = new SystemParamValue();
            values.Data = new DataSet();
            values.Data.Tables.Add(values.findByType(paramTypeId));
            return values;
        }
    }
}
