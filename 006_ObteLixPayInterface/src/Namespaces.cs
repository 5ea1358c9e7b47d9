namespace ObteLix.Service
{
    /// <summary>
    /// BarcodePay imports ObteLix.Service without using a type of it.
    /// </summary>
    internal class ServiceNamespace
    {
    }
}

namespace ObteLix.PayInterface.UnionPay
{
    /// <summary>
    /// Callers import ObteLix.PayInterface.UnionPay without using a type of it (the UnionPay classes stand in ObteLix.PayInterface.Unionpay).
    /// </summary>
    internal class UnionPayNamespace
    {
    }
}

namespace ObteLix.PayInterface.WebSign
{
    /// <summary>
    /// Callers import ObteLix.PayInterface.WebSign without using a type of it.
    /// </summary>
    internal class WebSignNamespace
    {
    }
}
