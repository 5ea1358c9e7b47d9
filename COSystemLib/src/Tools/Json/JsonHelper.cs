using System.Data;
using Newtonsoft.Json;

namespace COSystemLib.Tools.Json
{
    /// <summary>JSON texts of tables.</summary>
    public static class JsonHelper
    {
        /// <summary>The rows of the table as a JSON array of objects, one property a column.</summary>
        public static string DataTable2Json(DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }
    

        /// <summary>The object as JSON text.</summary>
        public static string ModelToJson<T>(T model)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(model);
        }
    }
}
