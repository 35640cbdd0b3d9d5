/*
 * Service contract with one operation, called by HTTP GET with the input in the query string.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace StringReversalLibrary.Contract
{
    [ServiceContract]
    public interface IReverseString
    {
        [OperationContract]
        [WebGet]
        string ReverseString(string input);
    }
}
