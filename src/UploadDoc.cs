namespace PMLink2007.UploadDoc
{
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    /// <summary>
    /// SOAP client proxy for the site's UploadDoc web service (_vti_bin/UploadDoc.asmx).
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol
    {
        public Service(string sSite)
        {
            this.Url = sSite + "/_vti_bin/UploadDoc.asmx";
        }

        /// <summary>
        /// Returns the user's permission level on the site; -1 means none.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetUserPermission", RequestNamespace = "http://tempuri.org/",
            ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int GetUserPermission()
        {
            object[] results = this.Invoke("GetUserPermission", new object[0]);
            return (int)results[0];
        }
    }
}
