namespace COSystemLib.Entities
{
    /// <summary>What a user gives with a workflow action: his advice and who he is.</summary>
    public class EInformation
    {
        public string Advice { get; set; }

        public long UserId { get; set; }
    }
}
