#pragma warning disable 1591

namespace vellaro.logiVis.Comm.localhost {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="HTTPDRTSComm", Namespace="http://tempuri.org/HTTPDRTSComm.wsdl")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(RTSData))]
    public class HTTPDRTSComm : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public HTTPDRTSComm() {
            // Default endpoint only; webSERVER overwrites Url with its configured address before
            // making any call.
            this.Url = "http://localhost/plugins/soap?rtns";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/HTTPDRTSComm/action/GetValues", RequestNamespace="http://tempuri.org/HTTPDRTSComm/message/", ResponseNamespace="http://tempuri.org/HTTPDRTSComm/message/")]
        [return: System.Xml.Serialization.SoapElementAttribute("Result")]
        public RTSData[] GetValues(string aTarget, string[] aNames) {
            // The array order must match the SOAP method's parameter order, because Invoke maps
            // elements to parameters by position.
            object[] results = this.Invoke("GetValues", new object[] {
                        aTarget,
                        aNames});
            // Element 0 holds the SOAP return value; the cast throws InvalidCastException if the
            // response carries another type.
            return ((RTSData[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetValues(string aTarget, string[] aNames, System.AsyncCallback callback, object asyncState) {
            // Starts the request without blocking; the callback fires on completion, and
            // EndGetValues must then be called with the returned IAsyncResult to obtain the data.
            return this.BeginInvoke("GetValues", new object[] {
                        aTarget,
                        aNames}, callback, asyncState);
        }
        
        /// <remarks/>
        public RTSData[] EndGetValues(System.IAsyncResult asyncResult) {
            // EndInvoke blocks until the response arrives and rethrows any SOAP fault or transport
            // error raised during the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((RTSData[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/HTTPDRTSComm/action/WriteString", RequestNamespace="http://tempuri.org/HTTPDRTSComm/message/", ResponseNamespace="http://tempuri.org/HTTPDRTSComm/message/")]
        [return: System.Xml.Serialization.SoapElementAttribute("Result")]
        public short WriteString(string aTarget, string aVarName, string aValue) {
            // Sends the value as text and leaves any conversion to the server.
            object[] results = this.Invoke("WriteString", new object[] {
                        aTarget,
                        aVarName,
                        aValue});
            // The server's short status code; webSERVER stores it but decides success only by
            // whether an exception was thrown.
            return ((short)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginWriteString(string aTarget, string aVarName, string aValue, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("WriteString", new object[] {
                        aTarget,
                        aVarName,
                        aValue}, callback, asyncState);
        }
        
        /// <remarks/>
        public short EndWriteString(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((short)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://tempuri.org/HTTPDRTSComm/action/ReadString", RequestNamespace="http://tempuri.org/HTTPDRTSComm/message/", ResponseNamespace="http://tempuri.org/HTTPDRTSComm/message/")]
        [return: System.Xml.Serialization.SoapElementAttribute("Result")]
        public string ReadString(string aTarget, string aVarName) {
            // Reads a single variable as a string.
            object[] results = this.Invoke("ReadString", new object[] {
                        aTarget,
                        aVarName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReadString(string aTarget, string aVarName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReadString", new object[] {
                        aTarget,
                        aVarName}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndReadString(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://tempuri.org/HTTPDRTSComm/type/")]
    public class RTSData {
        
        /// <summary>
        /// Typed as object because SOAP encoding carries the runtime type with each value, so it
        /// may hold a string, a number or null.
        /// </summary>
        private object iValueField;
        
        /// <remarks/>
        public object iValue {
            get {
                return this.iValueField;
            }
            set {
                this.iValueField = value;
            }
        }
    }
}

#pragma warning restore 1591
