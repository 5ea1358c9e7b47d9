namespace WyglClass.BriviDex {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getERP_BuildingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="getERP_BuildingResponse", Namespace="http://tempuri.org/", Order=0)]
        public WyglClass.BriviDex.getERP_BuildingResponseBody Body;
        
        public getERP_BuildingResponse() {
        }
        
        public getERP_BuildingResponse(WyglClass.BriviDex.getERP_BuildingResponseBody Body) {
            this.Body = Body;
        }
    }
}
