namespace WyglClass.BriviDex
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "BriviDex.ServiceSoap")]
    public interface ServiceSoap
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/HelloWorld", ReplyAction = "*")]
        HelloWorldResponse HelloWorld(HelloWorldRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/getERP_Project", ReplyAction = "*")]
        getERP_ProjectResponse getERP_Project(getERP_ProjectRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/getERP_Building", ReplyAction = "*")]
        getERP_BuildingResponse getERP_Building(getERP_BuildingRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/getERP_ProductType", ReplyAction = "*")]
        getERP_ProductTypeResponse getERP_ProductType(getERP_ProductTypeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/getERP_Room", ReplyAction = "*")]
        getERP_RoomResponse getERP_Room(getERP_RoomRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/getERP_Customer", ReplyAction = "*")]
        getERP_CustomerResponse getERP_Customer(getERP_CustomerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/getERP_RoomToCustomer", ReplyAction = "*")]
        getERP_RoomToCustomerResponse getERP_RoomToCustomer(getERP_RoomToCustomerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/getERP_RoomToCustomerDetail", ReplyAction = "*")]
        getERP_RoomToCustomerDetailResponse getERP_RoomToCustomerDetail(getERP_RoomToCustomerDetailRequest request);
    }
}
