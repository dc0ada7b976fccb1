namespace KactusDiscovery
{
	/// <summary>
	/// Builds the session-bound WCF client channel for the contract T at
	/// net.tcp://server/service, where server is the server's host and port and service the
	/// service's path. The channel is also an IClientChannel, which KSoUnsan.Dispose relies on.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string server, string service)
		{
			System.ServiceModel.NetTcpBinding binding = new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None);
			System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.tcp://" + server + "/" + service);
			Channel = new System.ServiceModel.ChannelFactory<T>(binding, address).CreateChannel();
		}
	}
}
