using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace AdministrationLib.Stamp
{
    /// <summary>
    /// The stamps (印章, Stamp_Manage): Status 1 available, 2 waiting to be lent (待外借), 3 lent out; SealCount, how many
    /// times it has sealed.
    /// </summary>
    public class StampManage
    {
        /// <summary>The stamp IDs of a list ("3,7,12"), each as often as it stands there, as parameters @S0, @S1, ...; their names in order.</summary>
        internal static List<string> StampParameters(string stampIDs, ParameterList pl)
        {
            List<string> names = new List<string>();
            foreach (string id in (stampIDs ?? string.Empty).Split(','))
            {
                long stampID = PublicFuction.CNullToInt64(id.Trim());
                if (stampID > 0)
                {
                    names.Add("@S" + names.Count);
                    pl.addParameter(names[names.Count - 1], SqlDbType.BigInt, 0, stampID);
                }
            }
            return names;
        }

        /// <summary>Sets the status of the stamps of the list.</summary>
        public ReturnCode SetStatus(string stampIDs, int status)
        {
            ParameterList pl = new ParameterList();
            List<string> names = StampParameters(stampIDs, pl);
            if (names.Count == 0)
            {
                return new ReturnCode(0, string.Empty);
            }
            pl.addParameter("@Status", SqlDbType.Int, 0, status);
            return DataSource.Execute("update Stamp_Manage set Status = @Status where ID in (" + string.Join(",", names) + ")", pl);
        }

        /// <summary>Counts one seal more for each stamp of the list, once for each time it stands there.</summary>
        public ReturnCode AddSealCount(string stampIDs)
        {
            ParameterList pl = new ParameterList();
            List<string> names = StampParameters(stampIDs, pl);
            if (names.Count == 0)
            {
                return new ReturnCode(0, string.Empty);
            }
            List<string> updates = names.ConvertAll(name => "update Stamp_Manage set SealCount = isnull(SealCount, 0) + 1 where ID = " + name);
            return DataSource.Execute(string.Join("\n", updates), pl);
        }
    }
}
