using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Opens a session channel of contract T to the application server at valueA (host name or
    /// address) and valueB (TCP port): net.tcp://valueA:valueB/ followed by the contract's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        T g_channel;

        public ServiceWrapper(string valueA, string valueB)
        {
            // net.tcp carries the session that the contract requires.
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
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
