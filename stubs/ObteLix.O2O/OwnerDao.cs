// Stand-in for ObteLix.O2O.Customer.Dao.OwnerDao of the O2O mall platform,
// which keeps its data in its own database; no platform is reachable here, so every call fails.
using System.Data;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Customer.Dao
{
    public class OwnerDao
    {
        public DataTable AddOwnerDeliveryAddress(OwnerDeliveryAddressQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.AddOwnerDeliveryAddress");
        }

        public void Dao8038(QueryCode8038 queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.Dao8038");
        }

        public void Dao8039(QueryCode8039 queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.Dao8039");
        }

        public void DeleteOwnerAddress(AddressQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.DeleteOwnerAddress");
        }

        public void DeleteOwnerDeliveryAddress(OwnerDeliveryAddressQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.DeleteOwnerDeliveryAddress");
        }

        public DataTable GetOwnerAddressDetail(AddressQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.GetOwnerAddressDetail");
        }

        /// <summary>
        /// The throw comes before any write, so recordCount keeps the value the caller passed in,
        /// and no list or total is produced.
        /// </summary>
        public DataTable GetOwnerAddressList(O2OQueryEntity queryEntity, ref int recordCount)
        {
            throw O2OPlatform.Unreachable("OwnerDao.GetOwnerAddressList");
        }

        public DataTable GetOwnerDeliveryAddressList(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.GetOwnerDeliveryAddressList");
        }

        public DataTable GetOwnerInfo(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.GetOwnerInfo");
        }

        public DataTable GetOwnerNoticeCount(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.GetOwnerNoticeCount");
        }

        public DataTable GetOwnerNoticeList(NoticeQuery queryEntity, ref int recordCount)
        {
            throw O2OPlatform.Unreachable("OwnerDao.GetOwnerNoticeList");
        }

        public DataTable GetVerifyCode(OwnerQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.GetVerifyCode");
        }

        public DataTable ModifyOwnerAddress(AddressQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.ModifyOwnerAddress");
        }

        public void ModifyOwnerDeliveryAddress(OwnerDeliveryAddressQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.ModifyOwnerDeliveryAddress");
        }

        public void ModifyOwnerInfo(OwnerInfoQuery queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.ModifyOwnerInfo");
        }

        public void OwnerChangeMobilePhone(OwnerQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.OwnerChangeMobilePhone");
        }

        public DataTable OwnerLogin(OwnerQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.OwnerLogin");
        }

        public DataTable OwnerLogout(O2OQueryEntity queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.OwnerLogout");
        }

        public void OwnerModifyPassword(OwnerQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.OwnerModifyPassword");
        }

        public void OwnerRegister(OwnerQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.OwnerRegister");
        }

        public DataTable OwnerResetPassword(OwnerQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.OwnerResetPassword");
        }

        public DataTable SwitchIsReceivePush(QueryCode8067 queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.SwitchIsReceivePush");
        }

        public DataTable UploadHead(HouseQueryBase queryEntity)
        {
            throw O2OPlatform.Unreachable("OwnerDao.UploadHead");
        }
    }
}
