/*
 * Captures every outgoing client SOAP request as text and exposes it through an event, so callers
 * can log or inspect what is sent. InspectorBehavior is attached to a client endpoint. When the
 * client runtime is built, it registers its single MyMessageInspector, whose BeforeSendRequest
 * raises RequestToBeSend, and the behavior re-raises that event to its own subscribers. Subscribe
 * to InspectorBehavior.RequestToBeSend before the channel sends anything; replies and the service
 * side are left untouched.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace _calviTra.Debugging
{
    public class InspectorBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Created once per behavior, so every endpoint this behavior instance is added to shares
        /// one inspector and one event source.
        /// </summary>
        private readonly MyMessageInspector messageInspector;

        public InspectorBehavior()
        {
            messageInspector = new MyMessageInspector();
            messageInspector.RequestToBeSend += MessageInspector_RequestToBeSend;
        }

        public event EventHandler<string> RequestToBeSend;

        /// <summary>
        /// Forwards the inspector's sender unchanged, so subscribers see the inspector rather than
        /// this behavior as sender.
        /// </summary>
        private void MessageInspector_RequestToBeSend(object sender, string e)
        {
            RequestToBeSend?.Invoke(sender, e);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            return;
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Only client-side requests are captured; the dispatch side does nothing.
            // MessageInspectors is the same collection as ClientMessageInspectors, which Mono lacks.
            clientRuntime.MessageInspectors.Add(messageInspector);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            return;
        }

        public void Validate(ServiceEndpoint endpoint)
        {
            return;
        }
    }

    internal class MyMessageInspector : IClientMessageInspector
    {
        public event EventHandler<string> RequestToBeSend;

        #region IClientMessageInspector Members

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            return;
        }

        /// <summary>
        /// Exceptions thrown by handlers are written to the console and swallowed, so a failing
        /// subscriber does not stop the request. Null is returned because AfterReceiveReply uses no
        /// correlation state.
        /// </summary>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            try
            {
                RequestToBeSend?.Invoke(this, request.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return null;
        }
        #endregion IClientMessageInspector Members
    }
}
