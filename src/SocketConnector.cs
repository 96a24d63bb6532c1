using System;
using System.Net.Sockets;
using SuperSocket.ClientEngine;

// Opens a session's socket for it (TcpClientSession.Proxy). The package's own connect (its netstandard build) drops a
// connect that completes at once, as a local server's often does, and the session then never hears of it.
public class SocketConnector : IProxyConnector
{
	public event EventHandler<ProxyEventArgs> Completed;

	public void Connect(System.Net.EndPoint remoteEndPoint)
	{
		Socket socket = new Socket(remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
		socket.BeginConnect(remoteEndPoint, result =>
		{
			ProxyEventArgs args;
			try
			{
				socket.EndConnect(result);
				args = new ProxyEventArgs(socket);
			}
			catch (Exception e)
			{
				socket.Close();
				args = new ProxyEventArgs(e);
			}
			Completed(this, args);
		}, null);
	}
}
