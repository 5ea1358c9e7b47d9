/*
 * Gives access to the node work configuration table and lists each node with the display name of
 * its expand period.
 */
using COSystemLib.Base;
using System.Linq;
using System.Data;
using COSystemLib;

namespace ObteLix.PrecinctExpand.Service
{
    public class NodeWorkConfigService : NSDAOBase
    {
        public NodeWorkConfigService()
        {
            this.TableName = "ProjectExpand_NodeWork_Config";
        }

        public DataTable GetNodeWorkConfig()
        {
            // The inner join keeps only nodes whose ExpandPeriodID matches a parameter value of
            // type 300504. Results follow OrderID.
            string term = @"
SELECT a.ID,b.ParamValueName ExpandPeriodName,a.NodeWorkName,IsProcess 
from ProjectExpand_NodeWork_Config a JOIN System_ParamValue b ON a.ExpandPeriodID=b.ParamValue AND b.ParamTypeID=300504 
ORDER BY a.OrderID";

            var result = new DataTable();
            DataSource.Query(term, null, result);
            return result;
        }
    }
}
