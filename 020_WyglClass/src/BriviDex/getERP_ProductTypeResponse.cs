namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_ProductTypeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_ProductTypeResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_ProductTypeResponseBody Body;
        
        public getERP_ProductTypeResponse() {
        }
        
        public getERP_ProductTypeResponse(WyglClass.BriviDex.getERP_ProductTypeResponseBody Body) {
            this.Body = Body;
        }
    }
}
