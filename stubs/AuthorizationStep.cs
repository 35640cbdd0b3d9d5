// Stand-in for a WCF step that Mono lacks: every call passes the host's ServiceAuthorizationManager.
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

public class AuthorizationStep : IServiceBehavior, IOperationInvoker
{
    IOperationInvoker inner;

    public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
    {
        foreach (ChannelDispatcher channel in host.ChannelDispatchers)
            foreach (EndpointDispatcher endpoint in channel.Endpoints)
                foreach (DispatchOperation operation in endpoint.DispatchRuntime.Operations)
                    operation.Invoker = new AuthorizationStep { inner = operation.Invoker };
    }

    public object Invoke(object instance, object[] inputs, out object[] outputs)
    {
        outputs = new object[0];
        try
        {
            // Here a false result ends the call with null and no outputs, whereas WCF itself turns
            // false into an access-denied fault.
            if (!OperationContext.Current.Host.Authorization.ServiceAuthorizationManager.CheckAccess(OperationContext.Current))
                return null; // with the manager's 401
        }
        catch (Exception ex)
        {
            // Mono ends the process on any exception but an operation's own.
            throw new TargetInvocationException(ex);
        }
        return inner.Invoke(instance, inputs, out outputs);
    }

    public object[] AllocateInputs() { return inner.AllocateInputs(); }
    public bool IsSynchronous { get { return true; } }
    public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) { throw new NotSupportedException(); }
    public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) { throw new NotSupportedException(); }
    public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }
    public void Validate(ServiceDescription description, ServiceHostBase host) { }
}
