// Stand-in for the maker's channel helper, which is served nowhere: a real WCF channel to the
// application server at net.tcp://valueA:valueB/<T's name>.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; }

        /// <param name="valueA">The server's host name.</param>
        /// <param name="valueB">The server's TCP port.</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
            KnownTypesBehavior.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }
}
