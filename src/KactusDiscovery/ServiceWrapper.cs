using System.ServiceModel;

namespace KactusDiscovery
{
	#region Canal WCF al servidor de aplicaciones
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string servidor, string puerto)
		{
			EndpointAddress address = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name);
			// TLS: el servidor se autentica con un certificado emitido a su nombre y el canal va cifrado
			NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
			// The client presents no certificate or Windows identity at transport level.
			binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
			ChannelFactory<T> factory = new ChannelFactory<T>(binding, address);
			Channel = factory.CreateChannel();
		}
	}
	#endregion
}
