/*
 * Hosts the string reversal service as a plain-HTTP REST endpoint until a line is read from the
 * console. The authorization manager checks the request's Authorization header for a WRAP token
 * and, when validation fails, answers 401 with a WWW-Authenticate header.
 */
using System;

using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel.Activation;

using StringReversalLibrary;
using StringReversalLibrary.Contract;

namespace Service_Process_String
{
    public class svcProcessString //class for the service reverse process string.
    {
        public static void Main(String[] args)
        {
            Console.WriteLine("Starting string reversal servicehost...");

            WebServiceHost host = new WebServiceHost(typeof(ReverseStringTools));

            // With no transport security, access control rests on the token check rather than the
            // binding.
            WebHttpBinding binding = new WebHttpBinding(WebHttpSecurityMode.None);

            host.AddServiceEndpoint(typeof(IReverseString), binding, new Uri("http://localhost/processstring"));

            // Authorization and behaviors must be set before host.Open, because the host's
            // description is fixed once it opens.
            host.Authorization.ServiceAuthorizationManager = new ProcessStringService.ProcessStringAuthorizationManager();
            // Mono's WCF does not call the manager by itself.
            host.Description.Behaviors.Add(new AuthorizationStep());

            try
            {
                host.Open();
                Console.WriteLine("String reversal servicehost started.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not start string reverser servicehost. {0}", ex.Message);
            }

            // Blocks Main so the host keeps serving; it is reached even when opening failed.
            Console.ReadLine();
        }
    }
}
