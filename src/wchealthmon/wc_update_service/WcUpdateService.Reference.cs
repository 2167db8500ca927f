/*
 * Defines the SOAP message types and client for the components service. The components request
 * carries platform, ip, partner, campaign, machine id and two version fields. Its response lists
 * components, each with a name, notes, a version and a download URL, plus a generation string and
 * an optional release date. A second request and response pair returns signed installer bytes.
 * Every setter stores its value and raises PropertyChanged with the property name. XmlElement
 * Order values fix the element sequence in the serialized XML.
 */
namespace wchealthmon.wc_update_service {
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34281")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ComponentsInfoRequest : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Backing fields of the components request. GetComponents sets only Platform, Partner and
        /// Campaign, so Ip, MachineId and both version fields stay null when sent.
        /// </summary>
        private string platformField;
        
        private string ipField;
        
        private string partnerField;
        
        private string campaignField;
        
        private string machineIdField;
        
        private string currentVersionField;
        
        private string requiredVersionField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Platform {
            get {
                return this.platformField;
            }
            // Raises PropertyChanged even when the new value equals the old one, because no
            // equality check is made; the other setters in this file behave the same.
            set {
                this.platformField = value;
                this.RaisePropertyChanged("Platform");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Ip {
            // Ip has Order 1, so it sits between Platform and Partner in the XML whatever order
            // the properties are assigned in.
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
                this.RaisePropertyChanged("Ip");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Partner {
            get {
                return this.partnerField;
            }
            set {
                this.partnerField = value;
                this.RaisePropertyChanged("Partner");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Campaign {
            get {
                return this.campaignField;
            }
            set {
                this.campaignField = value;
                this.RaisePropertyChanged("Campaign");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string MachineId {
            get {
                return this.machineIdField;
            }
            set {
                this.machineIdField = value;
                this.RaisePropertyChanged("MachineId");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string CurrentVersion {
            // The monitor sets neither CurrentVersion nor RequiredVersion. It compares the local
            // version after the response arrives.
            get {
                return this.currentVersionField;
            }
            set {
                this.currentVersionField = value;
                this.RaisePropertyChanged("CurrentVersion");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string RequiredVersion {
            get {
                return this.requiredVersionField;
            }
            set {
                this.requiredVersionField = value;
                this.RaisePropertyChanged("RequiredVersion");
            }
        }
        
        /// <summary>
        /// Only handlers attached when a setter runs are notified; the monitor attaches none.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local before the null check keeps a concurrent unsubscribe
            // from nulling it between the check and the call.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34281")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SignZipInstallerResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Holds the SignZipInstaller reply as raw bytes, carried as base64 text in the XML because
        /// of the base64Binary data type.
        /// </summary>
        private byte[] contentField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=0)]
        public byte[] Content {
            get {
                return this.contentField;
            }
            set {
                // Stores the array reference given, without copying its contents.
                this.contentField = value;
                this.RaisePropertyChanged("Content");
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
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34281")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SignZipInstallerRequest : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Request for SignZipInstaller, serialized in the order Version, Platform, Params.
        /// </summary>
        private string versionField;
        
        private string platformField;
        
        private string paramsField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
                this.RaisePropertyChanged("Version");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Platform {
            get {
                return this.platformField;
            }
            set {
                this.platformField = value;
                this.RaisePropertyChanged("Platform");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Params {
            get {
                return this.paramsField;
            }
            set {
                this.paramsField = value;
                this.RaisePropertyChanged("Params");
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
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34281")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ComponentInfoResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// One component entry. The monitor reads Version for its comparisons and DownloadUrl in
        /// Install, and does not read Name or Notes.
        /// </summary>
        private string nameField;
        
        private string notesField;
        
        private string versionField;
        
        private string downloadUrlField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
                this.RaisePropertyChanged("Notes");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Version {
            // Compared with the local executable's file version as an exact string, so the formats
            // must match for a version to count as current.
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
                this.RaisePropertyChanged("Version");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DownloadUrl {
            get {
                return this.downloadUrlField;
            }
            set {
                // Install passes this value to the Uri constructor, which throws on a null or
                // relative value.
                this.downloadUrlField = value;
                this.RaisePropertyChanged("DownloadUrl");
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
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34281")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ComponentsInfoResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// The array GetComponents indexes at position 3, so a useful reply needs at least four
        /// entries.
        /// </summary>
        private ComponentInfoResponse[] componentsField;
        
        /// <summary>
        /// Generation and ReleaseDateUtc are deserialized but not read by the monitor.
        /// </summary>
        private string generationField;
        
        /// <summary>
        /// Nullable, matching IsNullable=true on its element, so a nil date element deserializes to
        /// null instead of failing.
        /// </summary>
        private System.Nullable<System.DateTime> releaseDateUtcField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public ComponentInfoResponse[] Components {
            get {
                return this.componentsField;
            }
            set {
                this.componentsField = value;
                this.RaisePropertyChanged("Components");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Generation {
            get {
                return this.generationField;
            }
            set {
                this.generationField = value;
                this.RaisePropertyChanged("Generation");
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<System.DateTime> ReleaseDateUtc {
            get {
                return this.releaseDateUtcField;
            }
            set {
                this.releaseDateUtcField = value;
                this.RaisePropertyChanged("ReleaseDateUtc");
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
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ComponentsServiceSoapClient : System.ServiceModel.ClientBase<ComponentsServiceSoap>, ComponentsServiceSoap {
        
        /// <summary>
        /// The parameterless form reads its endpoint settings from application configuration.
        /// </summary>
        public ComponentsServiceSoapClient() {
        }
        
        /// <summary>
        /// These overloads select a named endpoint section in configuration and may override its
        /// address.
        /// </summary>
        public ComponentsServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ComponentsServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ComponentsServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// The overload GetComponents uses with a BasicHttpBinding and a fixed address, so it needs
        /// no configuration entry.
        /// </summary>
        public ComponentsServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ComponentsInfoResponse GetComponentsInfo(ComponentsInfoRequest request) {
            // Forwards to the channel that ClientBase opens. Transport errors and SOAP faults
            // surface as exceptions in the caller.
            return base.Channel.GetComponentsInfo(request);
        }
        
        public SignZipInstallerResponse SignZipInstaller(SignZipInstallerRequest request) {
            // Sends a SignZipInstallerRequest over the same channel and returns its byte content;
            // the monitor does not call it.
            return base.Channel.SignZipInstaller(request);
        }
    }
}
