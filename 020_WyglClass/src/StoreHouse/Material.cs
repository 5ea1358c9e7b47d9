namespace WyglClass.StoreHouse
{
    /// <summary>The materials of the store house (SH_Material).</summary>
    public class Material
    {
        /// <summary>
        /// The next material code of a material class (the class's code, the prefix of coding rule
        /// 305015 and the next number), as the material sync of ObtelixInterface makes it.
        /// </summary>
        public static string GetNewMaterialCode(string MaterialClassID)
        {
            return Obtelix.Interface.TorvomexSync2.GetNewMaterialCode(MaterialClassID);
        }
    }
}
