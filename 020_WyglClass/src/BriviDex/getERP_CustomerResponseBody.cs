namespace WyglClass.BriviDex {
    
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class getERP_CustomerResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string getERP_CustomerResult;
        
        public getERP_CustomerResponseBody() {
        }
        
        public getERP_CustomerResponseBody(string getERP_CustomerResult) {
            this.getERP_CustomerResult = getERP_CustomerResult;
        }
    }
}
