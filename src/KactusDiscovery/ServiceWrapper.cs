using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the WCF channel to one service of the application server, over net.tcp without
    /// security, which gives the session that the service's contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// valueA is the server as host:port and valueB the service's name; the channel goes to
        /// net.tcp://valueA/valueB.
        /// </summary>
        public ServiceWrapper(string valueA, string valueB)
        {
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB)).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
