namespace EvveNex.ExternalService.NCSServiceReference {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.ComponentModel;
    using System.Threading.Tasks;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CKQR", Namespace="WebService")]
    public class OutAsnCompletion : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int docentryField;
        
        private string docTypeField;
        
        private System.DateTime docdateField;
        
        private System.DateTime docDueDateField;
        
        private string wMSNOField;
        
        private string hYNumField;
        
        private string cardcodeField;
        
        private string cardNameField;
        
        private string slpnameField;
        
        private OutAsnCompletionLine[] detaileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Docentry {
            get {
                return this.docentryField;
            }
            set {
                this.docentryField = value;
                this.RaisePropertyChanged("Docentry");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DocType {
            get {
                return this.docTypeField;
            }
            set {
                this.docTypeField = value;
                this.RaisePropertyChanged("DocType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime Docdate {
            get {
                return this.docdateField;
            }
            set {
                this.docdateField = value;
                this.RaisePropertyChanged("Docdate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime DocDueDate {
            get {
                return this.docDueDateField;
            }
            set {
                this.docDueDateField = value;
                this.RaisePropertyChanged("DocDueDate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="WMSNO", Order=4)]
        public string WmsNo {
            get {
                return this.wMSNOField;
            }
            set {
                this.wMSNOField = value;
                this.RaisePropertyChanged("WmsNo");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string HYNum {
            get {
                return this.hYNumField;
            }
            set {
                this.hYNumField = value;
                this.RaisePropertyChanged("HYNum");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Cardcode {
            get {
                return this.cardcodeField;
            }
            set {
                this.cardcodeField = value;
                this.RaisePropertyChanged("Cardcode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string CardName {
            get {
                return this.cardNameField;
            }
            set {
                this.cardNameField = value;
                this.RaisePropertyChanged("CardName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string Slpname {
            get {
                return this.slpnameField;
            }
            set {
                this.slpnameField = value;
                this.RaisePropertyChanged("Slpname");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=9)]
        public OutAsnCompletionLine[] Detaile {
            get {
                return this.detaileField;
            }
            set {
                this.detaileField = value;
                this.RaisePropertyChanged("Detaile");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="CKQR_DF", Namespace="WebService")]
    public class OutAsnCompletionLine : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int docentryField;
        
        private int doclineField;
        
        private int baseentryField;
        
        private int baselineField;
        
        private string itemcodeField;
        
        private string itemnameField;
        
        private double quantityField;
        
        private double quantity_InBoundField;
        
        private string whscodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Docentry {
            get {
                return this.docentryField;
            }
            set {
                this.docentryField = value;
                this.RaisePropertyChanged("Docentry");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Docline {
            get {
                return this.doclineField;
            }
            set {
                this.doclineField = value;
                this.RaisePropertyChanged("Docline");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int Baseentry {
            get {
                return this.baseentryField;
            }
            set {
                this.baseentryField = value;
                this.RaisePropertyChanged("Baseentry");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int Baseline {
            get {
                return this.baselineField;
            }
            set {
                this.baselineField = value;
                this.RaisePropertyChanged("Baseline");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Itemcode {
            get {
                return this.itemcodeField;
            }
            set {
                this.itemcodeField = value;
                this.RaisePropertyChanged("Itemcode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Itemname {
            get {
                return this.itemnameField;
            }
            set {
                this.itemnameField = value;
                this.RaisePropertyChanged("Itemname");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public double Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
                this.RaisePropertyChanged("Quantity");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public double Quantity_InBound {
            get {
                return this.quantity_InBoundField;
            }
            set {
                this.quantity_InBoundField = value;
                this.RaisePropertyChanged("Quantity_InBound");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string Whscode {
            get {
                return this.whscodeField;
            }
            set {
                this.whscodeField = value;
                this.RaisePropertyChanged("Whscode");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="WebService")]
    public class ReMsg : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string codeField;
        
        private string messageField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
                this.RaisePropertyChanged("Code");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
                this.RaisePropertyChanged("Message");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="WebService")]
    public class Repertory : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string itemCodeField;
        
        private string itemNameField;
        
        private string whscodeField;
        
        private decimal sAPQtyField;
        
        private string msgField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ItemCode {
            get {
                return this.itemCodeField;
            }
            set {
                this.itemCodeField = value;
                this.RaisePropertyChanged("ItemCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ItemName {
            get {
                return this.itemNameField;
            }
            set {
                this.itemNameField = value;
                this.RaisePropertyChanged("ItemName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Whscode {
            get {
                return this.whscodeField;
            }
            set {
                this.whscodeField = value;
                this.RaisePropertyChanged("Whscode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public decimal SAPQty {
            get {
                return this.sAPQtyField;
            }
            set {
                this.sAPQtyField = value;
                this.RaisePropertyChanged("SAPQty");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Msg {
            get {
                return this.msgField;
            }
            set {
                this.msgField = value;
                this.RaisePropertyChanged("Msg");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="WebService")]
    public class INASN : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int docentryField;
        
        private string docTypeField;
        
        private System.DateTime docDateField;
        
        private System.DateTime docDueDateField;
        
        private string wMSNOField;
        
        private string hYNumField;
        
        private string cardcodeField;
        
        private string cardNameField;
        
        private string slpnameField;
        
        private INASN_DF[] detaileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Docentry {
            get {
                return this.docentryField;
            }
            set {
                this.docentryField = value;
                this.RaisePropertyChanged("Docentry");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DocType {
            get {
                return this.docTypeField;
            }
            set {
                this.docTypeField = value;
                this.RaisePropertyChanged("DocType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime DocDate {
            get {
                return this.docDateField;
            }
            set {
                this.docDateField = value;
                this.RaisePropertyChanged("DocDate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime DocDueDate {
            get {
                return this.docDueDateField;
            }
            set {
                this.docDueDateField = value;
                this.RaisePropertyChanged("DocDueDate");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="WMSNO", Order=4)]
        public string WmsNo {
            get {
                return this.wMSNOField;
            }
            set {
                this.wMSNOField = value;
                this.RaisePropertyChanged("WmsNo");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string HYNum {
            get {
                return this.hYNumField;
            }
            set {
                this.hYNumField = value;
                this.RaisePropertyChanged("HYNum");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Cardcode {
            get {
                return this.cardcodeField;
            }
            set {
                this.cardcodeField = value;
                this.RaisePropertyChanged("Cardcode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string CardName {
            get {
                return this.cardNameField;
            }
            set {
                this.cardNameField = value;
                this.RaisePropertyChanged("CardName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string Slpname {
            get {
                return this.slpnameField;
            }
            set {
                this.slpnameField = value;
                this.RaisePropertyChanged("Slpname");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=9)]
        public INASN_DF[] Detaile {
            get {
                return this.detaileField;
            }
            set {
                this.detaileField = value;
                this.RaisePropertyChanged("Detaile");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3221.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="WebService")]
    public class INASN_DF : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int docentryField;
        
        private int doclineField;
        
        private int baseentryField;
        
        private int baselineField;
        
        private string itemcodeField;
        
        private string itemnameField;
        
        private double quantityField;
        
        private double quantity_InBoundField;
        
        private string whscodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Docentry {
            get {
                return this.docentryField;
            }
            set {
                this.docentryField = value;
                this.RaisePropertyChanged("Docentry");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Docline {
            get {
                return this.doclineField;
            }
            set {
                this.doclineField = value;
                this.RaisePropertyChanged("Docline");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int Baseentry {
            get {
                return this.baseentryField;
            }
            set {
                this.baseentryField = value;
                this.RaisePropertyChanged("Baseentry");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int Baseline {
            get {
                return this.baselineField;
            }
            set {
                this.baselineField = value;
                this.RaisePropertyChanged("Baseline");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Itemcode {
            get {
                return this.itemcodeField;
            }
            set {
                this.itemcodeField = value;
                this.RaisePropertyChanged("Itemcode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Itemname {
            get {
                return this.itemnameField;
            }
            set {
                this.itemnameField = value;
                this.RaisePropertyChanged("Itemname");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public double Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
                this.RaisePropertyChanged("Quantity");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public double Quantity_InBound {
            get {
                return this.quantity_InBoundField;
            }
            set {
                this.quantity_InBoundField = value;
                this.RaisePropertyChanged("Quantity_InBound");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string Whscode {
            get {
                return this.whscodeField;
            }
            set {
                this.whscodeField = value;
                this.RaisePropertyChanged("Whscode");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SAPConnect", WrapperNamespace="WebService", IsWrapped=true)]
    public class SAPConnectRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WebService", Order=0)]
        public string sReturn;
        
        public SAPConnectRequest() {
        }
        
        public SAPConnectRequest(string sReturn) {
            this.sReturn = sReturn;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SAPConnectResponse", WrapperNamespace="WebService", IsWrapped=true)]
    public class SAPConnectResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WebService", Order=0)]
        public bool SAPConnectResult;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="WebService", Order=1)]
        public string sReturn;
        
        public SAPConnectResponse() {
        }
        
        public SAPConnectResponse(bool SAPConnectResult, string sReturn) {
            this.SAPConnectResult = SAPConnectResult;
            this.sReturn = sReturn;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="WebService", ConfigurationName="NCSServiceReference.MethodSoap")]
    public interface MethodSoap {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/TestSAP", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string TestSAP();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/TestSAP", ReplyAction="*")]
        System.Threading.Tasks.Task<string> TestSAPAsync();
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/SAPConnect", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SAPConnectResponse SAPConnect(SAPConnectRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/SAPConnect", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Threading.Tasks.Task<SAPConnectResponse> SAPConnectAsync(SAPConnectRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_OUTASN_COMPLETE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        ReMsg WS_OUTASN_COMPLETE(OutAsnCompletion[] list);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_OUTASN_COMPLETE", ReplyAction="*")]
        System.Threading.Tasks.Task<ReMsg> WS_OUTASN_COMPLETEAsync(OutAsnCompletion[] list);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_INASN_COMPLETE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        ReMsg WS_INASN_COMPLETE(INASN[] list);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_INASN_COMPLETE", ReplyAction="*")]
        System.Threading.Tasks.Task<ReMsg> WS_INASN_COMPLETEAsync(INASN[] list);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_STOCK", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Repertory[] WS_STOCK(string Whscode, string ItemCode);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="WebService/WS_STOCK", ReplyAction="*")]
        System.Threading.Tasks.Task<Repertory[]> WS_STOCKAsync(string Whscode, string ItemCode);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface MethodSoapChannel : MethodSoap, System.ServiceModel.IClientChannel {
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MethodSoapClient : System.ServiceModel.ClientBase<MethodSoap>, MethodSoap {
        
        public MethodSoapClient() {
        }
        
        public MethodSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MethodSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MethodSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MethodSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string TestSAP() {
            return base.Channel.TestSAP();
        }
        
        public System.Threading.Tasks.Task<string> TestSAPAsync() {
            return base.Channel.TestSAPAsync();
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SAPConnectResponse MethodSoap.SAPConnect(SAPConnectRequest request) {
            return base.Channel.SAPConnect(request);
        }
        
        public bool SAPConnect(ref string sReturn) {
            SAPConnectRequest inValue = new SAPConnectRequest();
            inValue.sReturn = sReturn;
            SAPConnectResponse retVal = ((MethodSoap)(this)).SAPConnect(inValue);
            sReturn = retVal.sReturn;
            return retVal.SAPConnectResult;
        }
        
        public System.Threading.Tasks.Task<SAPConnectResponse> SAPConnectAsync(SAPConnectRequest request) {
            return base.Channel.SAPConnectAsync(request);
        }
        
        public ReMsg WS_OUTASN_COMPLETE(OutAsnCompletion[] list) {
            return base.Channel.WS_OUTASN_COMPLETE(list);
        }
        
        public System.Threading.Tasks.Task<ReMsg> WS_OUTASN_COMPLETEAsync(OutAsnCompletion[] list) {
            return base.Channel.WS_OUTASN_COMPLETEAsync(list);
        }
        
        public ReMsg WS_INASN_COMPLETE(INASN[] list) {
            return base.Channel.WS_INASN_COMPLETE(list);
        }
        
        public System.Threading.Tasks.Task<ReMsg> WS_INASN_COMPLETEAsync(INASN[] list) {
            return base.Channel.WS_INASN_COMPLETEAsync(list);
        }
        
        public Repertory[] WS_STOCK(string Whscode, string ItemCode) {
            return base.Channel.WS_STOCK(Whscode, ItemCode);
        }
        
        public System.Threading.Tasks.Task<Repertory[]> WS_STOCKAsync(string Whscode, string ItemCode) {
            return base.Channel.WS_STOCKAsync(Whscode, ItemCode);
        }
    }
}
