namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_ProductTypeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_ProductType", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_ProductTypeRequestBody Body;
        
        public getERP_ProductTypeRequest() {
        }
        
        public getERP_ProductTypeRequest(WyglClass.BriviDex.getERP_ProductTypeRequestBody Body) {
            this.Body = Body;
        }
    }
}
