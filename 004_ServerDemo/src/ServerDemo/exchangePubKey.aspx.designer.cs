namespace ServerDemo
{
    public partial class exchangePubKey
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btnExchangeDes;

        protected global::System.Web.UI.WebControls.Button btnExchangeRsa;

        protected global::System.Web.UI.WebControls.Button btnMulSend;

        protected global::System.Web.UI.WebControls.Label LabelSendCount;

        protected global::System.Web.UI.WebControls.TextBox TextSendCount;

        protected global::System.Web.UI.WebControls.Label LabelSend;

        protected global::System.Web.UI.WebControls.TextBox TextSend;
    }
}
