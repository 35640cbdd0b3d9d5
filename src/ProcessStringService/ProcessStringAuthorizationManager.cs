using System.Linq;

using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

using System.Net;

namespace ProcessStringService
{
    /// <summary>
    /// Grants access only when the request carries an authorization header that the token validator
    /// accepts.
    /// </summary>
    public class ProcessStringAuthorizationManager : ServiceAuthorizationManager
    {
        // ACS token validator
        TokenValidator.ACSTokenValidator validator;

        // Only called when service author provides and override of 
        // CheckAccessCore - our class inherits from ServiceAuthorizationManager
        protected override bool CheckAccessCore(OperationContext operationContext)
        {
            // Extract the Authorization header and see whether
            // our WRAP token is present
            string auth = WebOperationContext.Current.IncomingRequest.Headers[HttpRequestHeader.Authorization];
            // This is the Base64-encoded symmetric key for the processstring relying party
            validator = new TokenValidator.ACSTokenValidator("YOUR_BASE64_SYMMETRIC_KEY", "StringReversalInc", "http://localhost/stringservice");

            // A missing header reaches the validator as null and must be rejected there.
            if (!validator.ValidateAuthorizationHeader(auth))
            {
                // if our validator failed, deny access
                DenyAccess();
                // Returning false makes WCF refuse the call; the 401 status and header set just
                // before are what the client sees.
                return false;
            }

            // otherwise, allow access

            return true;
        }

        private static void DenyAccess()
        {
            // the authentication header will be missing or we will be unable to validate 
            // sign using our shared symmetric key, thus, we'll
            // throw a 401 (unauthorized) and a WWW-Authenticate header to tell the 
            // client what authentication mechanism we're using.
            WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Unauthorized;
            // Tells the client which scheme to retry with, as a 401 response expects.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("WWW-Authenticate", "WRAP");
        }
    }   
}
