namespace WyglClass.Charge
{
    /// <summary>
    /// The reply of the ECS finance interface to a posted voucher: whether it was accepted and
    /// its message.
    /// </summary>
    public class ECSSalesResult
    {
        public bool success { get; set; }
        public string message { get; set; }
    }
}
