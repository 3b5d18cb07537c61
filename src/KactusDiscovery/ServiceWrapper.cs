using System.ServiceModel;

namespace KactusDiscovery
{
	#region Canal WCF al servidor de aplicaciones
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		// valueA: servidor de aplicaciones, valueB: puerto
		public ServiceWrapper(string valueA, string valueB)
		{
			EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
			Channel = factory.CreateChannel();
		}
	}
	#endregion
}
