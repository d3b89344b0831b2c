using System;

namespace Tvt.FileDownloader
{
	/// <summary>
	/// The connection settings cannot be used to reach the server.
	/// </summary>
	public class ConnectException : Exception
	{
		public ConnectException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// The server's certificate failed validation or no secure channel could be set up.
	/// </summary>
	public class CertificateValidationException : Exception
	{
		public CertificateValidationException(string message) : base(message)
		{
		}
	}
}
