using System;
using System.ServiceModel;
using JaldeMex.SesuBrick;
using JaldeMex.SutContracts;

namespace JaldeMex.SutBrick
{
    /// <summary>
    /// Client of the local SUT service: hands usage statistics of the update programs to it over
    /// its named pipe. Statistics are never worth a failure of the caller: a service that can't be
    /// reached is logged (through the SesuBrick Logger) and the value is dropped.
    /// </summary>
    public class SutConnect
    {
        public const string ServiceAddress = "net.pipe://localhost/SutService";

        private readonly ChannelFactory<ISutService> _factory;

        public SutConnect()
            : this(new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport), new EndpointAddress(ServiceAddress))
        {
        }

        public SutConnect(System.ServiceModel.Channels.Binding binding, EndpointAddress address)
        {
            _factory = new ChannelFactory<ISutService>(binding, address);
        }

        public bool IncreaseProductCounter(GroupSelector group, string valueName, double increment)
        {
            return Call("IncreaseProductCounter", service => service.IncreaseProductCounter(group, valueName, increment));
        }

        private bool Call(string operation, Action<ISutService> call)
        {
            ISutService channel = null;
            try
            {
                channel = _factory.CreateChannel();
                call(channel);
                ((IClientChannel)channel).Close();
                return true;
            }
            catch (Exception ex)
            {
                var log = Logger.WarnLogger;
                if (log != null)
                {
                    log("SutConnect." + operation + ": SUT service not reached, type=" + ex.GetType() + ", message=" + ex.Message);
                }
                var clientChannel = channel as IClientChannel;
                if (clientChannel != null)
                {
                    clientChannel.Abort();
                }
                return false;
            }
        }
    }
}
