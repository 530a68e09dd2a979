namespace EvveNex.ExternalService.NCSServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="WebService", ConfigurationName="NCSServiceReference.MethodSoap")]
    public interface MethodSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/TestSAP", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string TestSAP();
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/TestSAP", ReplyAction="*")]
        System.Threading.Tasks.Task<string> TestSAPAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/SAPConnect", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAPConnectResponse SAPConnect(SAPConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/SAPConnect", ReplyAction="*")]
        System.Threading.Tasks.Task<SAPConnectResponse> SAPConnectAsync(SAPConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_OUTASN_COMPLETE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReMsg WS_OUTASN_COMPLETE(CKQR[] list);
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_OUTASN_COMPLETE", ReplyAction="*")]
        System.Threading.Tasks.Task<ReMsg> WS_OUTASN_COMPLETEAsync(CKQR[] list);
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_INASN_COMPLETE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReMsg WS_INASN_COMPLETE(INASN[] list);
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_INASN_COMPLETE", ReplyAction="*")]
        System.Threading.Tasks.Task<ReMsg> WS_INASN_COMPLETEAsync(INASN[] list);
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_STOCK", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        Repertory[] WS_STOCK(string Whscode, string ItemCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_STOCK", ReplyAction="*")]
        System.Threading.Tasks.Task<Repertory[]> WS_STOCKAsync(string Whscode, string ItemCode);
    }
}
