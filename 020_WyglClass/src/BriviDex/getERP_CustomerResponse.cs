namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_CustomerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_CustomerResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_CustomerResponseBody Body;
        
        public getERP_CustomerResponse() {
        }
        
        public getERP_CustomerResponse(WyglClass.BriviDex.getERP_CustomerResponseBody Body) {
            this.Body = Body;
        }
    }
}
