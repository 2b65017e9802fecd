// STAND-IN: not the real b-SGRp server. A plain TCP listener on 127.0.0.1 for the
// forb-SGRp release add-in: it answers FocusSample and LiveSample with
// "<command> ACCEPTED.", answers Heartbeat so the add-in keeps its connection,
// and prints each command it gets.
// Usage: mono bSGRpServer.exe [port]   (default 8181, the add-in's default)
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

class bSGRpServer
{
	static readonly string[] commands = { "FocusSample", "LiveSample", "Heartbeat" };

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8181;
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("b-SGRp stand-in listening on 127.0.0.1:" + port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => serve(client)) { IsBackground = true }.Start();
		}
	}

	static void serve(TcpClient client)
	{
		Console.WriteLine("connected " + client.Client.RemoteEndPoint);
		NetworkStream stream = client.GetStream();
		byte[] buffer = new byte[256];
		string pending = "";
		try
		{
			int len;
			while ((len = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				pending += Encoding.ASCII.GetString(buffer, 0, len);
				bool found = true;
				while (found)
				{
					found = false;
					foreach (string c in commands)
						if (pending.StartsWith(c))
						{
							pending = pending.Substring(c.Length);
							Console.WriteLine(c);
							byte[] answer = Encoding.ASCII.GetBytes(c + " ACCEPTED.");
							stream.Write(answer, 0, answer.Length);
							found = true;
						}
				}
				if (pending.Length > 64) pending = "";
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
		Console.WriteLine("disconnected");
		client.Close();
	}
}
