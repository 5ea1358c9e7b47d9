// Stand-in for ObteLix.O2O.Mall.Dao.MallAPIDao of the O2O mall platform, whose orders are kept by that
// platform and not by this program. Its log lines go to the program's log; no order can be booked here.
using System;
using System.Data;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Mall.Dao
{
    public class MallAPIDao
    {
        private readonly COSystemLib.Log.Logger logger = new COSystemLib.Log.Logger();

        /// <summary>Logs a line of the mall's payment notices; level 2 marks a failure.</summary>
        public void AddLog(string message, int level = 1)
        {
            if (level == 2)
            {
                logger.LogException(message);
            }
            else
            {
                logger.LogMessage(message);
            }
        }

        /// <summary>Books the payment of a mall order on the O2O platform.</summary>
        public int OrderCharge(string outTradeNo, string tradeNo, string tradeStatus)
        {
            // tradeNo and tradeStatus are ignored in this stub, and no count is ever returned,
            // because the method throws InvalidOperationException before anything else runs.
            throw new InvalidOperationException("No O2O mall platform is reachable: order " + outTradeNo + " was not booked");
        }

        /// <summary>
        /// As in every query here, the throw comes before totalCount is assigned, so the caller
        /// gets only the exception built by O2OPlatform.Unreachable with this method's name, never
        /// a table or a count.
        /// </summary>
        public DataTable Dao8040(QueryCode8040 queryEntity, out int totalCount)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8040");
        }

        public DataTable Dao8041(QueryCode8041 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8041");
        }

        public DataTable Dao8042(QueryCode8042 queryEntity, out int totalCount)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8042");
        }

        public DataTable Dao8043(QueryCode8043 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8043");
        }

        public DataTable Dao8044(QueryCode8044 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8044");
        }

        public DataTable Dao8045(QueryCode8045 queryEntity, out int totalCount)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8045");
        }

        public DataTable Dao8046(QueryCode8046 queryEntity, out int totalCount)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8046");
        }

        public DataTable Dao8047(QueryCode8047 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8047");
        }

        public DataTable Dao8048(QueryCode8048 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8048");
        }

        public DataTable Dao8049(QueryCode8049 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8049");
        }

        public DataTable Dao8050(QueryCode8050 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8050");
        }

        public DataTable Dao8051(QueryCode8051 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8051");
        }

        public DataTable Dao8052(QueryCode8052 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8052");
        }

        public DataTable Dao8053(QueryCode8053 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8053");
        }

        public void Dao8054(QueryCode8054 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8054");
        }

        public DataTable Dao8055(QueryCode8055 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8055");
        }

        public DataTable Dao8057(QueryCode8057 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8057");
        }

        public DataTable Dao8058(QueryCode8044 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8058");
        }

        public DataTable Dao8059(QueryCode8044 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8059");
        }

        public DataTable Dao8060(QueryCode8060 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8060");
        }

        public DataTable Dao8061(QueryCode8061 queryEntity, out int totalCount)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8061");
        }

        public DataTable Dao8062(QueryCode8062 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8062");
        }

        public DataTable Dao8063(QueryCode8063 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8063");
        }

        public DataTable Dao8064(QueryCode8064 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8064");
        }

        public DataTable Dao8065(QueryCode8065 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8065");
        }

        public void Dao8066(QueryCode8066 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8066");
        }

        public DataTable Dao8068(QueryCode8068 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8068");
        }

        public DataTable Dao8070(QueryCode8070 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8070");
        }

        public DataTable Dao8076(QueryCode8076 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8076");
        }

        public DataTable Dao8079(QueryCode8079 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.Dao8079");
        }

        public void OrderHandle(QueryCode8072 queryEntity)
        {
            throw O2OPlatform.Unreachable("MallAPIDao.OrderHandle");
        }
    }
}
