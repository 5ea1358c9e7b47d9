namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_CustomerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_Customer", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_CustomerRequestBody Body;
        
        public getERP_CustomerRequest() {
        }
        
        public getERP_CustomerRequest(WyglClass.BriviDex.getERP_CustomerRequestBody Body) {
            this.Body = Body;
        }
    }
}
