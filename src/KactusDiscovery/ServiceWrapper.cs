using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Makes the session-bound channel to a service of the app server: pStDireccion is the server's
    /// base address (net.tcp://host:port/), pStServicio the service's name under it.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStDireccion, string pStServicio)
        {
            Uri uri = new Uri(new Uri(pStDireccion), pStServicio);
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            Channel = new ChannelFactory<T>(binding, new EndpointAddress(uri)).CreateChannel();
        }
    }
}
