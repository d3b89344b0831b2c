using System.Net;

namespace Tvt.ConnectionSettings
{
	/// <summary>
	/// How a downloader reaches the server: straight, through an HTTP proxy or through a SOCKS
	/// proxy.
	/// </summary>
	public enum CONNECTION_TYPE
	{
		DIRECT,
		HTTP_PROXY,
		SOCKS_PROXY
	}

	/// <summary>
	/// The connection settings a downloader reads each time it builds a request. The host, port
	/// and credentials are used only for a proxy connection.
	/// </summary>
	public class ConnectionSettingsBean
	{
		public CONNECTION_TYPE ConnectionType { get; set; }

		public string HostAddress { get; set; }

		/// <summary>
		/// 0 leaves the port to the proxy address.
		/// </summary>
		public int HostPort { get; set; }

		public bool NeedsAuthentication { get; set; }

		public string User { get; set; }

		public string Password { get; set; }

		public NetworkCredential NetworkCredential(string user, string password)
		{
			return new NetworkCredential(user, password);
		}
	}
}
