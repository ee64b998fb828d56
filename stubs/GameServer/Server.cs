// Stand-in for the game's servers: the web server (Web.cs: every path WebNetworkUtil posts, answered
// from the table files in data/ and a small per-player state kept while it runs) and the relay
// server (Relay.cs: the wait room and ready room over TCP). Both listen on 127.0.0.1 only.
// Console: GameServer [WEBPORT [RELAYPORT [DATADIR]]] [--client-version VERSION]; 0 = any free port;
// prints the ports and runs until killed or until standard input closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		private HttpListener mWeb;
		/// <summary>Web requests and relay packets change the same state one at a time under this lock.</summary>
		private readonly object mLock = new object();

		public int WebPort { get; private set; }
		public int RelayPort { get; private set; }

		/// <summary>
		/// The client version `versions` names (data/versions.json to begin with). A test or run sets a
		/// newer one than Application.version to make the client ask for an update.
		/// </summary>
		public string ClientVersion { get; set; }

		public static Server Start(int webPort, int relayPort, string dataDir)
		{
			Server server = new Server();
			server.Load(dataDir);
			server.RelayPort = relayPort;
			server.StartRelay(relayPort);

			if (webPort == 0)
			{
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				webPort = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
			}
			server.WebPort = webPort;
			server.mWeb = new HttpListener();
			server.mWeb.Prefixes.Add("http://127.0.0.1:" + webPort + "/");
			server.mWeb.Start();
			new Thread(server.Serve) { IsBackground = true }.Start();
			return server;
		}

		public void Stop()
		{
			mWeb.Close();
			StopRelay();
		}

		partial void StartRelay(int port);

		partial void StopRelay();

		/// <summary>
		/// One request at a time: the path names the job, the form field "data" holds its JSON.
		/// </summary>
		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = mWeb.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				string data = string.Empty;
				foreach (string field in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&'))
				{
					if (field.StartsWith("data="))
					{
						data = WebUtility.UrlDecode(field.Substring(5));
					}
				}

				string reply;
				lock (mLock)
				{
					try
					{
						reply = Answer(context.Request.Url.AbsolutePath.Trim('/'), data)?.ToJsonString();
					}
					catch (Exception)
					{
						reply = Fail(BAD_REQUEST).ToJsonString();
					}
				}

				context.Response.StatusCode = reply == null ? 404 : 200;
				context.Response.ContentType = "application/json";
				byte[] bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public static void Main(string[] args)
		{
			List<string> rest = new List<string>(args);
			string version = null;
			int at = rest.IndexOf("--client-version");
			if (at >= 0)
			{
				version = rest[at + 1];
				rest.RemoveRange(at, 2);
			}

			Server server = Start(rest.Count > 0 ? int.Parse(rest[0]) : 0, rest.Count > 1 ? int.Parse(rest[1]) : 0,
				rest.Count > 2 ? rest[2] : Path.Combine(AppContext.BaseDirectory, "data"));
			if (version != null)
			{
				server.ClientVersion = version;
			}

			Console.WriteLine("GameServer web 127.0.0.1:" + server.WebPort + " relay 127.0.0.1:" + server.RelayPort);
			Console.In.ReadToEnd();
			server.Stop();
		}
	}
}
