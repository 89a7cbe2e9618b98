// Stand-in for the game server: answers the game's WebAPI calls over HTTP on 127.0.0.1, each answer
// computed from the state that its data file holds (items with counts in order, labels of the
// scenarios read, shop entries 1 and 2). An item use lowers that item's count.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class GameServer : IDisposable
{
	public JsonNode state;
	public string url;
	HttpListener listener = new HttpListener ();

	// Port 0 takes a free one.
	public GameServer (string dataFile, int port = 0)
	{
		state = JsonNode.Parse (File.ReadAllText (dataFile));
		if (port == 0) {
			TcpListener free = new TcpListener (IPAddress.Loopback, 0);
			free.Start ();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop ();
		}
		listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		listener.Start ();
		url = "http://127.0.0.1:" + port + "/api?act=";
		new Thread (Serve) { IsBackground = true }.Start ();
	}

	void Serve ()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext ();
			} catch (Exception) {
				return;
			}
			string answer;
			try {
				NameValueCollection form = HttpUtility.ParseQueryString (new StreamReader (context.Request.InputStream).ReadToEnd ());
				lock (state)
					answer = Answer (context.Request.QueryString ["act"], form).ToJsonString ();
			} catch (Exception e) {
				context.Response.StatusCode = 400;
				answer = new JsonObject { ["error"] = e.Message }.ToJsonString ();
			}
			Console.WriteLine ("[server] " + context.Request.QueryString ["act"] + " " + answer);
			context.Response.OutputStream.Write (Encoding.UTF8.GetBytes (answer));
			context.Response.Close ();
		}
	}

	JsonNode Answer (string act, NameValueCollection form)
	{
		switch (act) {
		case "checkReadScenario":
			return new JsonObject { ["read"] = state ["read"].AsArray ().Any (label => (string)label == form ["label"]) ? "1" : "0" };
		case "itemList":
			return new JsonObject { ["items"] = state ["items"].DeepClone () };
		case "itemUse":
			JsonNode item = state ["items"].AsArray ().FirstOrDefault (i => (string)i [0] == form ["itemID"]);
			if (item == null || (int)item [1] < 1)
				throw new InvalidOperationException ("no item " + form ["itemID"] + " left");
			item [1] = (int)item [1] - 1;
			return new JsonObject { ["cnt"] = (int)item [1] };
		case "playerData":
			return new JsonObject { ["shop"] = state ["shop"].DeepClone () };
		default:
			throw new InvalidOperationException ("unknown act " + act);
		}
	}

	public void Dispose ()
	{
		listener.Close ();
	}
}
