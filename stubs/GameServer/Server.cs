// Game server stand-in: the HTTP listener on loopback (the /api calls, the version text, tables, ranking, files).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Server
	{
		readonly HttpListener listener = new HttpListener();
		Thread thread;

		public State State { get; private set; }
		public string BaseUrl { get; private set; }

		public static Server Start(int port)
		{
			Server server = new Server();
			server.BaseUrl = "http://127.0.0.1:" + port + "/";
			server.State = new State(new Tables(Path.Combine(AppContext.BaseDirectory, "data")), server.BaseUrl);
			server.listener.Prefixes.Add(server.BaseUrl);
			foreach (string host in new[] { "storage.example", "notice.example" })
			{
				if (IsLoopback(host))
				{
					server.listener.Prefixes.Add("http://" + host + ":" + port + "/");
				}
			}
			server.listener.Start();
			server.thread = new Thread(server.Loop) { IsBackground = true, Name = "GameServer" };
			server.thread.Start();
			return server;
		}

		static bool IsLoopback(string host)
		{
			try
			{
				foreach (IPAddress address in Dns.GetHostAddresses(host))
				{
					if (IPAddress.IsLoopback(address))
					{
						return true;
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		public void Stop()
		{
			listener.Stop();
			listener.Close();
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				if (path == "/api" && context.Request.HttpMethod == "POST")
				{
					Write(response, "application/json", Api(context.Request));
				}
				else if (path.StartsWith("/app/version/") && path.EndsWith(".txt"))
				{
					Write(response, "text/plain", BaseUrl + "api,1," + BaseUrl + "ranking/,0");
				}
				else if (path.StartsWith("/tables/"))
				{
					Write(response, "text/plain", Crypto.EncryptEcb(State.Tables.Served(path.Substring("/tables/".Length), BaseUrl)));
				}
				else if (path.StartsWith("/ranking/"))
				{
					string[] parts = path.Split('/');
					string json;
					lock (State.Gate)
					{
						json = Ranking.Json(State, short.Parse(parts[2]), parts[3] == "latest_first.json");
					}
					Write(response, "application/json", json);
				}
				else
				{
					string file = Path.GetFullPath(Path.Combine(State.Tables.DataDir, Uri.UnescapeDataString(path).TrimStart('/')));
					if (file.StartsWith(State.Tables.DataDir + Path.DirectorySeparatorChar) && File.Exists(file))
					{
						byte[] bytes = File.ReadAllBytes(file);
						response.ContentType = "application/octet-stream";
						response.ContentLength64 = bytes.Length;
						response.OutputStream.Write(bytes, 0, bytes.Length);
					}
					else
					{
						response.StatusCode = 404;
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				response.StatusCode = 500;
			}
			finally
			{
				try { response.Close(); } catch (Exception) { }
			}
		}

		string Api(HttpListenerRequest request)
		{
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			string iv = request.Headers["X-SuperStar-AES-IV"];
			Call call = JsonConvert.DeserializeObject<Call>(iv != null ? Crypto.DecryptCbc(iv, body) : body);
			call.State = State;

			JObject answer = new JObject();
			lock (State.Gate)
			{
				try
				{
					answer["result"] = GameServer.Api.Answer(call);
					answer["code"] = 1000;
				}
				catch (ApiError e)
				{
					answer["result"] = null;
					answer["code"] = e.Code;
				}
			}
			answer["invoke"] = call.Invokes.Count > 0 ? new JArray(call.Invokes) : null;
			return answer.ToString(Formatting.None);
		}

		static void Write(HttpListenerResponse response, string type, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			response.ContentType = type + "; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}
}
