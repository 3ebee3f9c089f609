namespace PeltaLin.ServiceClients.ApplicationServiceClient {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="ApplicationServiceSoap", Namespace="http://www.updates-service.example/")]
    public class ApplicationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback GetUpdateVersionOperationCompleted;
        private System.Threading.SendOrPostCallback GetUpdateManifestOperationCompleted;
        private System.Threading.SendOrPostCallback UpdateInstallationInfoOperationCompleted;
        private System.Threading.SendOrPostCallback ReportUpdateSuccessOperationCompleted;
        private System.Threading.SendOrPostCallback ReportErrorOperationCompleted;
        private System.Threading.SendOrPostCallback ActivateInstallationOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;

        public ApplicationService() {
            this.Url = global::PeltaLin.Properties.Settings.Default.PeltaLin_ServiceClients_ApplicationServiceClient_ApplicationService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetUpdateVersionCompletedEventHandler GetUpdateVersionCompleted;
        
        public event GetUpdateManifestCompletedEventHandler GetUpdateManifestCompleted;
        
        public event UpdateInstallationInfoCompletedEventHandler UpdateInstallationInfoCompleted;
        
        public event ReportUpdateSuccessCompletedEventHandler ReportUpdateSuccessCompleted;
        
        public event ReportErrorCompletedEventHandler ReportErrorCompleted;
        
        public event ActivateInstallationCompletedEventHandler ActivateInstallationCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.updates-service.example/GetUpdateVersion", RequestNamespace="http://www.updates-service.example/", ResponseNamespace="http://www.updates-service.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetUpdateVersion() {
            object[] results = this.Invoke("GetUpdateVersion", new object[0]);
            return ((string)(results[0]));
        }
        
        public void GetUpdateVersionAsync() {
            this.GetUpdateVersionAsync(null);
        }
        
        public void GetUpdateVersionAsync(object userState) {
            if ((this.GetUpdateVersionOperationCompleted == null)) {
                this.GetUpdateVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUpdateVersionOperationCompleted);
            }
            this.InvokeAsync("GetUpdateVersion", new object[0], this.GetUpdateVersionOperationCompleted, userState);
        }
        
        private void OnGetUpdateVersionOperationCompleted(object arg) {
            if ((this.GetUpdateVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUpdateVersionCompleted(this, new GetUpdateVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.updates-service.example/GetUpdateManifest", RequestNamespace="http://www.updates-service.example/", ResponseNamespace="http://www.updates-service.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetUpdateManifest(string requestTokenKey, string requestType, string installationInfo) {
            object[] results = this.Invoke("GetUpdateManifest", new object[] {
                        requestTokenKey,
                        requestType,
                        installationInfo});
            return ((string)(results[0]));
        }
        
        public void GetUpdateManifestAsync(string requestTokenKey, string requestType, string installationInfo) {
            this.GetUpdateManifestAsync(requestTokenKey, requestType, installationInfo, null);
        }
        
        public void GetUpdateManifestAsync(string requestTokenKey, string requestType, string installationInfo, object userState) {
            if ((this.GetUpdateManifestOperationCompleted == null)) {
                this.GetUpdateManifestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUpdateManifestOperationCompleted);
            }
            this.InvokeAsync("GetUpdateManifest", new object[] {
                        requestTokenKey,
                        requestType,
                        installationInfo}, this.GetUpdateManifestOperationCompleted, userState);
        }
        
        private void OnGetUpdateManifestOperationCompleted(object arg) {
            if ((this.GetUpdateManifestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUpdateManifestCompleted(this, new GetUpdateManifestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.updates-service.example/UpdateInstallationInfo", RequestNamespace="http://www.updates-service.example/", ResponseNamespace="http://www.updates-service.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UpdateInstallationInfo(string installationInfo) {
            object[] results = this.Invoke("UpdateInstallationInfo", new object[] {
                        installationInfo});
            return ((int)(results[0]));
        }
        
        public void UpdateInstallationInfoAsync(string installationInfo) {
            this.UpdateInstallationInfoAsync(installationInfo, null);
        }
        
        public void UpdateInstallationInfoAsync(string installationInfo, object userState) {
            if ((this.UpdateInstallationInfoOperationCompleted == null)) {
                this.UpdateInstallationInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateInstallationInfoOperationCompleted);
            }
            this.InvokeAsync("UpdateInstallationInfo", new object[] {
                        installationInfo}, this.UpdateInstallationInfoOperationCompleted, userState);
        }
        
        private void OnUpdateInstallationInfoOperationCompleted(object arg) {
            if ((this.UpdateInstallationInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateInstallationInfoCompleted(this, new UpdateInstallationInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.updates-service.example/ReportUpdateSuccess", RequestNamespace="http://www.updates-service.example/", ResponseNamespace="http://www.updates-service.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ReportUpdateSuccess(string updateRequestID) {
            object[] results = this.Invoke("ReportUpdateSuccess", new object[] {
                        updateRequestID});
            return ((bool)(results[0]));
        }
        
        public void ReportUpdateSuccessAsync(string updateRequestID) {
            this.ReportUpdateSuccessAsync(updateRequestID, null);
        }
        
        public void ReportUpdateSuccessAsync(string updateRequestID, object userState) {
            if ((this.ReportUpdateSuccessOperationCompleted == null)) {
                this.ReportUpdateSuccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportUpdateSuccessOperationCompleted);
            }
            this.InvokeAsync("ReportUpdateSuccess", new object[] {
                        updateRequestID}, this.ReportUpdateSuccessOperationCompleted, userState);
        }
        
        private void OnReportUpdateSuccessOperationCompleted(object arg) {
            if ((this.ReportUpdateSuccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReportUpdateSuccessCompleted(this, new ReportUpdateSuccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
 
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.updates-service.example/ReportError", RequestNamespace="http://www.updates-service.example/", ResponseNamespace="http://www.updates-service.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ReportError(string requestTokenKey, string installationInfo, string errorText) {
            object[] results = this.Invoke("ReportError", new object[] {
                        requestTokenKey,
                        installationInfo,
                        errorText});
            return ((bool)(results[0]));
        }
        
        public void ReportErrorAsync(string requestTokenKey, string installationInfo, string errorText) {
            this.ReportErrorAsync(requestTokenKey, installationInfo, errorText, null);
        }
        
        public void ReportErrorAsync(string requestTokenKey, string installationInfo, string errorText, object userState) {
            if ((this.ReportErrorOperationCompleted == null)) {
                this.ReportErrorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportErrorOperationCompleted);
            }
            this.InvokeAsync("ReportError", new object[] {
                        requestTokenKey,
                        installationInfo,
                        errorText}, this.ReportErrorOperationCompleted, userState);
        }
        
        private void OnReportErrorOperationCompleted(object arg) {
            if ((this.ReportErrorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReportErrorCompleted(this, new ReportErrorCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.updates-service.example/ActivateInstallation", RequestNamespace="http://www.updates-service.example/", ResponseNamespace="http://www.updates-service.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ActivateInstallation(string activationRequest, string reserved) {
            object[] results = this.Invoke("ActivateInstallation", new object[] {
                        activationRequest,
                        reserved});
            return ((string)(results[0]));
        }
        
        public void ActivateInstallationAsync(string activationRequest, string reserved) {
            this.ActivateInstallationAsync(activationRequest, reserved, null);
        }
        
        public void ActivateInstallationAsync(string activationRequest, string reserved, object userState) {
            if ((this.ActivateInstallationOperationCompleted == null)) {
                this.ActivateInstallationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateInstallationOperationCompleted);
            }
            this.InvokeAsync("ActivateInstallation", new object[] {
                        activationRequest,
                        reserved}, this.ActivateInstallationOperationCompleted, userState);
        }
        
        private void OnActivateInstallationOperationCompleted(object arg) {
            if ((this.ActivateInstallationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateInstallationCompleted(this, new ActivateInstallationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost"
                            , System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
