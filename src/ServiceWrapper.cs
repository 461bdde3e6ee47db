using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Opens a session channel of contract T to the application server at servidor (host name or
    /// address) and puerto (TCP port): net.tcp://servidor:puerto/ followed by the contract's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        T g_channel;

        public ServiceWrapper(string servidor, string puerto)
        {
            // net.tcp carries the session that the contract requires.
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name));
            g_channel = factory.CreateChannel();
            // The factory lives as long as its channel: closing or aborting the channel releases it.
            ((ICommunicationObject)g_channel).Closed += (sender, e) => factory.Abort();
        }

        public T Channel
        {
            get { return g_channel; }
        }
    }
}
