namespace Obtelix.Interface.WS_WelleVelOA
{
    /// <summary>
    /// ZSProcess names the OA handler Obtelix.Interface.HandleMinoFenOA by this name; it is that class.
    /// </summary>
    public class HandleMinoFenOA : Obtelix.Interface.HandleMinoFenOA
    {
    }
}
