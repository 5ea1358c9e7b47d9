using System.Diagnostics;
using System.ComponentModel;
using System.ServiceModel;

namespace WyglClass.BriviDex
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiceSoapClient : System.ServiceModel.ClientBase<WyglClass.BriviDex.ServiceSoap>, WyglClass.BriviDex.ServiceSoap
    {

        public ServiceSoapClient()
        {
        }

        public ServiceSoapClient(string endpointConfigurationName) :
        base(endpointConfigurationName)
        {
        }

        public ServiceSoapClient(string endpointConfigurationName, string remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
        {
        }

        public ServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
        {
        }

        public ServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
        base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.HelloWorldResponse WyglClass.BriviDex.ServiceSoap.HelloWorld(WyglClass.BriviDex.HelloWorldRequest request)
        {
            return base.Channel.HelloWorld(request);
        }

        public string HelloWorld()
        {
            WyglClass.BriviDex.HelloWorldRequest inValue = new WyglClass.BriviDex.HelloWorldRequest();
            inValue.Body = new WyglClass.BriviDex.HelloWorldRequestBody();
            WyglClass.BriviDex.HelloWorldResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).HelloWorld(inValue);
            return retVal.Body.HelloWorldResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.getERP_ProjectResponse WyglClass.BriviDex.ServiceSoap.getERP_Project(WyglClass.BriviDex.getERP_ProjectRequest request)
        {
            return base.Channel.getERP_Project(request);
        }

        public string getERP_Project(string pk_corpList, string service_validation)
        {
            WyglClass.BriviDex.getERP_ProjectRequest inValue = new WyglClass.BriviDex.getERP_ProjectRequest();
            inValue.Body = new WyglClass.BriviDex.getERP_ProjectRequestBody();
            inValue.Body.pk_corpList = pk_corpList;
            inValue.Body.service_validation = service_validation;
            WyglClass.BriviDex.getERP_ProjectResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).getERP_Project(inValue);
            return retVal.Body.getERP_ProjectResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.getERP_BuildingResponse WyglClass.BriviDex.ServiceSoap.getERP_Building(WyglClass.BriviDex.getERP_BuildingRequest request)
        {
            return base.Channel.getERP_Building(request);
        }

        public string getERP_Building(string pk_myprojectidList, string service_validation)
        {
            WyglClass.BriviDex.getERP_BuildingRequest inValue = new WyglClass.BriviDex.getERP_BuildingRequest();
            inValue.Body = new WyglClass.BriviDex.getERP_BuildingRequestBody();
            inValue.Body.pk_myprojectidList = pk_myprojectidList;
            inValue.Body.service_validation = service_validation;
            WyglClass.BriviDex.getERP_BuildingResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).getERP_Building(inValue);
            return retVal.Body.getERP_BuildingResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.getERP_ProductTypeResponse WyglClass.BriviDex.ServiceSoap.getERP_ProductType(WyglClass.BriviDex.getERP_ProductTypeRequest request)
        {
            return base.Channel.getERP_ProductType(request);
        }

        public string getERP_ProductType(string service_validation)
        {
            WyglClass.BriviDex.getERP_ProductTypeRequest inValue = new WyglClass.BriviDex.getERP_ProductTypeRequest();
            inValue.Body = new WyglClass.BriviDex.getERP_ProductTypeRequestBody();
            inValue.Body.service_validation = service_validation;
            WyglClass.BriviDex.getERP_ProductTypeResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).getERP_ProductType(inValue);
            return retVal.Body.getERP_ProductTypeResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.getERP_RoomResponse WyglClass.BriviDex.ServiceSoap.getERP_Room(WyglClass.BriviDex.getERP_RoomRequest request)
        {
            return base.Channel.getERP_Room(request);
        }

        public string getERP_Room(string pk_myprojectidList, string pk_mybuilding, string service_validation)
        {
            WyglClass.BriviDex.getERP_RoomRequest inValue = new WyglClass.BriviDex.getERP_RoomRequest();
            inValue.Body = new WyglClass.BriviDex.getERP_RoomRequestBody();
            inValue.Body.pk_myprojectidList = pk_myprojectidList;
            inValue.Body.pk_mybuilding = pk_mybuilding;
            inValue.Body.service_validation = service_validation;
            WyglClass.BriviDex.getERP_RoomResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).getERP_Room(inValue);
            return retVal.Body.getERP_RoomResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.getERP_CustomerResponse WyglClass.BriviDex.ServiceSoap.getERP_Customer(WyglClass.BriviDex.getERP_CustomerRequest request)
        {
            return base.Channel.getERP_Customer(request);
        }

        public string getERP_Customer(string pk_mybuilding, string service_validation)
        {
            WyglClass.BriviDex.getERP_CustomerRequest inValue = new WyglClass.BriviDex.getERP_CustomerRequest();
            inValue.Body = new WyglClass.BriviDex.getERP_CustomerRequestBody();
            inValue.Body.pk_mybuilding = pk_mybuilding;
            inValue.Body.service_validation = service_validation;
            WyglClass.BriviDex.getERP_CustomerResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).getERP_Customer(inValue);
            return retVal.Body.getERP_CustomerResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.getERP_RoomToCustomerResponse WyglClass.BriviDex.ServiceSoap.getERP_RoomToCustomer(WyglClass.BriviDex.getERP_RoomToCustomerRequest request)
        {
            return base.Channel.getERP_RoomToCustomer(request);
        }

        public string getERP_RoomToCustomer(string pk_mybuilding, string service_validation)
        {
            WyglClass.BriviDex.getERP_RoomToCustomerRequest inValue = new WyglClass.BriviDex.getERP_RoomToCustomerRequest();
            inValue.Body = new WyglClass.BriviDex.getERP_RoomToCustomerRequestBody();
            inValue.Body.pk_mybuilding = pk_mybuilding;
            inValue.Body.service_validation = service_validation;
            WyglClass.BriviDex.getERP_RoomToCustomerResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).getERP_RoomToCustomer(inValue);
            return retVal.Body.getERP_RoomToCustomerResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WyglClass.BriviDex.getERP_RoomToCustomerDetailResponse WyglClass.BriviDex.ServiceSoap.getERP_RoomToCustomerDetail(WyglClass.BriviDex.getERP_RoomToCustomerDetailRequest request)
        {
            return base.Channel.getERP_RoomToCustomerDetail(request);
        }

        public string getERP_RoomToCustomerDetail(string pk_mybuilding, string service_validation)
        {
            WyglClass.BriviDex.getERP_RoomToCustomerDetailRequest inValue = new WyglClass.BriviDex.getERP_RoomToCustomerDetailRequest();
            inValue.Body = new WyglClass.BriviDex.getERP_RoomToCustomerDetailRequestBody();
            inValue.Body.pk_mybuilding = pk_mybuilding;
            inValue.Body.service_validation = service_validation;
            WyglClass.BriviDex.getERP_RoomToCustomerDetailResponse retVal = ((WyglClass.BriviDex.ServiceSoap)(this)).getERP_RoomToCustomerDetail(inValue);
            return retVal.Body.getERP_RoomToCustomerDetailResult;
        }
    }
}
