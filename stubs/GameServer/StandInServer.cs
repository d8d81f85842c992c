// Stand-in for the game's HTTP server: the API server, the version/server checks, the time
// services and the fixed outside hosts that the engine's WWW stand-in sends here. It answers by
// path only, on 127.0.0.1, and keeps accounts, user data, mail, attendance, events and timed
// products in one JSON file in the data folder. Purchase verification refuses; TestVerifies is for
// tests only (off by default; nothing else sets it) and makes it accept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public class StandInServer : IDisposable
	{
		static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// Hunting event tiers and their rewards: type, table key, count, then the key and grade the reward
		// mail carries (a robot is owned as "Robo_05"); the item keys must exist in the game's tables.
		static readonly string[] RewardPoints = { "100", "300", "500" };
		static readonly string[,] RewardItems = { { "Mat", "Mat_C_01", "10", "Mat_C_01", "C" }, { "Gear", "Gear_C_1", "1", "Gear_C_1", "C" }, { "Robot", "Robo_C_05", "1", "Robo_05", "C" } };

		TcpListener mListener;
		string mStateFile;
		JsonObject mState;

		public string BaseUrl { get; private set; }

		/// <summary>Test-only: purchase verification accepts every receipt.</summary>
		public static bool TestVerifies { get; set; }

		public static StandInServer Start(string dataFolder, int port = 0)
		{
			StandInServer server = new StandInServer();
			Directory.CreateDirectory(dataFolder);
			server.mStateFile = Path.Combine(dataFolder, "gameserver.json");
			server.mState = File.Exists(server.mStateFile) ? JsonNode.Parse(File.ReadAllText(server.mStateFile)).AsObject() : new JsonObject();
			// A state file begun by hand (e.g. only "server" or "android") gets the rest.
			server.mState["nextUserId"] ??= 1000;
			server.mState["nextMailNo"] ??= 0;
			server.mState["users"] ??= new JsonObject();
			server.mListener = new TcpListener(IPAddress.Loopback, port);
			server.mListener.Start();
			server.BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)server.mListener.LocalEndpoint).Port;
			new Thread(server.AcceptLoop) { IsBackground = true }.Start();
			return server;
		}

		public void Dispose()
		{
			mListener.Stop();
		}

		void AcceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = mListener.AcceptTcpClient();
					Task.Run(() => Serve(client));
				}
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		// One request per connection (HTTP/1.1 with Connection: close).
		void Serve(TcpClient client)
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				MemoryStream data = new MemoryStream();
				byte[] buffer = new byte[8192];
				int headerEnd = -1;
				int contentLength = 0;
				while (headerEnd < 0 || data.Length < headerEnd + 4 + contentLength)
				{
					int n = stream.Read(buffer, 0, buffer.Length);
					if (n == 0) return;
					data.Write(buffer, 0, n);
					if (headerEnd < 0)
					{
						string text = Encoding.Latin1.GetString(data.ToArray());
						headerEnd = text.IndexOf("\r\n\r\n");
						if (headerEnd >= 0)
						{
							foreach (string line in text.Substring(0, headerEnd).Split("\r\n"))
							{
								if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
									contentLength = int.Parse(line.Substring(15).Trim());
							}
						}
					}
				}

				byte[] all = data.ToArray();
				string[] lines = Encoding.Latin1.GetString(all, 0, headerEnd).Split("\r\n");
				Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				for (int i = 1; i < lines.Length; i++)
				{
					int colon = lines[i].IndexOf(':');
					if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
				}
				string target = lines[0].Split(' ')[1];
				string path = target.Split('?')[0];
				Dictionary<string, string> form = new Dictionary<string, string>();
				ParseForm(target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : string.Empty, form);
				ParseForm(Encoding.UTF8.GetString(all, headerEnd + 4, contentLength), form);

				string contentType = "application/json";
				string reply;
				lock (mState)
				{
					try
					{
						reply = Handle(path, headers, form, ref contentType);
					}
					catch (Exception e)
					{
						reply = Status("-4", "server error: " + e.Message).ToJsonString(JsonOptions);
					}
				}

				byte[] body = Encoding.UTF8.GetBytes(reply);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: " + contentType + "; charset=utf-8\r\nContent-Length: "
					+ body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
			}
		}

		static void ParseForm(string text, Dictionary<string, string> form)
		{
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				if (eq < 0) form[WebUtility.UrlDecode(pair)] = string.Empty;
				else form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		static JsonObject Status(string status, string message = null)
		{
			JsonObject reply = new JsonObject { ["status"] = status };
			if (message != null) reply["message"] = message;
			return reply;
		}

		string Handle(string path, Dictionary<string, string> headers, Dictionary<string, string> form, ref string contentType)
		{
			DateTime now = DateTime.Now;
			string today = now.ToString("yyyy-MM-dd");
			string monthEnd = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month)).ToString("yyyy-MM-dd") + " 23:59:59";
			JsonObject reply;

			switch (path)
			{
				case "/check/version.json":
					// The newest app build; "android" in the state file, 1 unless set there.
					return "{\"android\":\"" + ((string)mState["android"] ?? "1") + "\"}";
				case "/check/server.json":
					// The server's state; "server" in the state file, 1 (up) unless set there, 0 is maintenance.
					return "{\"android\":\"" + ((string)mState["server"] ?? "1") + "\"}";
				case "/util/time":
				case "/public/util/time":
					reply = Status("1");
					reply["DATE"] = today;
					reply["TIME"] = now.ToString("HH:mm:ss");
					reply["data"] = new JsonObject { ["DATE"] = today };
					return reply.ToJsonString(JsonOptions);
				case "/project/api/checkusertime.php":
					contentType = "text/plain";
					return DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
				case "/game.state/IROBO/state.json":
					return Status("1").ToJsonString(JsonOptions);
				case "/PurchaseVerification":
					if (TestVerifies)
						return "{\"Item\":[{\"msgcode\":\"10000\",\"msg\":\"purchase verified\"}]}";
					return "{\"Item\":[{\"msgcode\":\"20001\",\"msg\":\"purchase not verified\"}]}";
				case "/mapi/ios/iosversionmgr.php":
					contentType = "application/xml";
					return "<?xml version=\"1.0\" encoding=\"utf-8\"?><result><state>N</state></result>";
				case "/public/auth/login":
				case "/public/auth/connect":
					return Login(form).ToJsonString(JsonOptions);
				case "/irobo/info/getDailyDungeon":
					// Weekends open every dungeon; Monday to Friday open dungeon 1 to 5.
					reply = Status("1");
					reply["result"] = now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday ? "ALL" : ((int)now.DayOfWeek).ToString();
					return reply.ToJsonString(JsonOptions);
				case "/irobo/info/getExEventKey":
					reply = Status("1");
					reply["result"] = "1";
					reply["END_DT"] = monthEnd;
					return reply.ToJsonString(JsonOptions);
			}
			if (path == "/becomeCoupon/init/excuteGenerateUser.ctv")
				return "{\"code\":\"Y\",\"desc\":\"" + Guid.NewGuid().ToString("N") + "\"}";
			if (path.StartsWith("/becomeCoupon/"))
				return "{\"code\":\"N\",\"desc\":\"unknown coupon\"}";

			string token;
			headers.TryGetValue("accesstoken", out token);
			JsonObject user = mState["users"].AsObject().Select(p => p.Value.AsObject()).FirstOrDefault(u => !string.IsNullOrEmpty(token) && (string)u["ACCESSTOKEN"] == token);
			if (user == null)
				return Status("99", "invalid access token").ToJsonString(JsonOptions);

			reply = Status("1");
			JsonArray mails = user["mail"].AsArray();
			JsonObject products = user["products"].AsObject();
			switch (path)
			{
				case "/public/mail/getList":
					if (form.ContainsKey("mailNo"))
					{
						foreach (JsonNode mail in mails.Where(m => (string)m["MAIL_NO"] == form["mailNo"])) mail["_READ"] = "Y";
						Save();
					}
					reply["result"] = mails.DeepClone();
					break;
				case "/public/mail/send":
					int mailNo = (int)mState["nextMailNo"] + 1;
					mState["nextMailNo"] = mailNo;
					mails.Add(new JsonObject
					{
						["MAIL_NO"] = mailNo.ToString(), ["MAIL_TYPE"] = form["mailType"], ["MAIL_TITLE"] = form["mailTitle"],
						["MAIL_BODY"] = form["mailBody"], ["_READ"] = "N", ["_DELETE"] = "N", ["MAIL_INFO"] = JsonNode.Parse(form["mailInfo"])
					});
					Save();
					break;
				case "/public/mail/delete":
					JsonNode found = mails.FirstOrDefault(m => (string)m["MAIL_NO"] == form["mailNo"]);
					if (found == null) return Status("-3", "no such mail").ToJsonString(JsonOptions);
					found["_DELETE"] = "Y";
					Save();
					break;
				case "/public/userdata/getAll":
					reply["result"] = user["userdata"].DeepClone();
					reply["DATA_VERSION"] = user["DATA_VERSION"].DeepClone();
					break;
				case "/public/userdata/setAll":
					// The client escapes the JSON text once more before the form encodes it.
					user["userdata"] = JsonNode.Parse(WebUtility.UrlDecode(form["userdata"]));
					reply["DATA_VERSION"] = NextDataVersion(user);
					Save();
					break;
				case "/public/userdata/getElements":
					JsonObject elements = new JsonObject();
					foreach (JsonNode key in JsonNode.Parse(form["elementKeys"]).AsArray())
						elements[(string)key] = user["userdata"][(string)key]?.DeepClone();
					reply["result"] = elements;
					break;
				case "/public/userdata/setElements":
					foreach (KeyValuePair<string, JsonNode> pair in JsonNode.Parse(form["elements"]).AsObject())
						user["userdata"][pair.Key] = pair.Value?.DeepClone();
					reply["DATA_VERSION"] = NextDataVersion(user);
					Save();
					break;
				case "/public/user/getInfo":
					reply["result"] = new JsonObject { ["USER_ID"] = (string)user["USER_ID"], ["NICK"] = (string)user["NICK"], ["DATA_VERSION"] = (string)user["DATA_VERSION"] };
					break;
				case "/public/user/setInfo":
				case "/user/setInfo":
					break;
				case "/public/user/setNick":
					string nick = form.GetValueOrDefault("nick", string.Empty);
					if (nick == string.Empty || mState["users"].AsObject().Any(p => p.Value != user && (string)p.Value["NICK"] == nick))
						return Status("-3", "nick taken or empty").ToJsonString(JsonOptions);
					user["NICK"] = nick;
					Save();
					break;
				case "/irobo/connect/info":
					// CNT counts consecutive days, CNT_TOTAL all days; the first call of a day is flagged.
					JsonObject connect = user["connect"].AsObject();
					bool first = (string)connect["LAST"] != today;
					if (first)
					{
						bool yesterday = (string)connect["LAST"] == now.AddDays(-1).ToString("yyyy-MM-dd");
						connect["CNT"] = yesterday ? (int)connect["CNT"] + 1 : 1;
						connect["CNT_TOTAL"] = (int)connect["CNT_TOTAL"] + 1;
						connect["LAST"] = today;
						Save();
					}
					reply["result"] = new JsonObject
					{
						["CNT"] = connect["CNT"].ToString(), ["CNT_TOTAL"] = connect["CNT_TOTAL"].ToString(), ["isTodayFirstConnect"] = first ? "true" : "false"
					};
					break;
				case "/irobo/eventhunt/info":
					JsonObject hunt = Hunt(user, now);
					JsonArray items = new JsonArray();
					for (int i = 0; i < 3; i++)
						items.Add(new JsonObject { ["itemType"] = RewardItems[i, 0], ["itemKey"] = RewardItems[i, 1], ["itemCount"] = RewardItems[i, 2] });
					reply["result"] = new JsonObject
					{
						["EVENT_KEY"] = (string)hunt["EVENT_KEY"], ["USER_SUM_DATA"] = hunt["SUM"].ToString(),
						["0"] = (string)hunt["0"], ["1"] = (string)hunt["1"], ["2"] = (string)hunt["2"], ["END_DT"] = monthEnd,
						["REWARD_NO_JSON"] = new JsonArray(RewardPoints.Select(p => (JsonNode)p).ToArray()), ["REWARD_ITEM_KEY"] = items
					};
					break;
				case "/irobo/eventhunt/setPoint":
					hunt = Hunt(user, now);
					if (form.GetValueOrDefault("eventKey") != (string)hunt["EVENT_KEY"])
						return Status("-3", "event over").ToJsonString(JsonOptions);
					hunt["SUM"] = (int)hunt["SUM"] + int.Parse(form["huntCnt"]);
					Save();
					break;
				case "/irobo/eventhunt/reward":
					hunt = Hunt(user, now);
					int tier = Array.IndexOf(RewardPoints, form.GetValueOrDefault("rewardPoint"));
					if (form.GetValueOrDefault("eventKey") != (string)hunt["EVENT_KEY"] || tier < 0
						|| (string)hunt[tier.ToString()] == "true" || (int)hunt["SUM"] < int.Parse(RewardPoints[tier]))
						return Status("-3", "reward refused").ToJsonString(JsonOptions);
					hunt[tier.ToString()] = "true";
					// The reward goes to the mailbox, as the client tells the player.
					mailNo = (int)mState["nextMailNo"] + 1;
					mState["nextMailNo"] = mailNo;
					mails.Add(new JsonObject
					{
						["MAIL_NO"] = mailNo.ToString(), ["MAIL_TYPE"] = "E", ["MAIL_TITLE"] = "Text999", ["MAIL_BODY"] = "Text1274", ["_READ"] = "N", ["_DELETE"] = "N",
						["MAIL_INFO"] = new JsonObject { ["Type"] = RewardItems[tier, 0], ["Bonus"] = "N", ["Key"] = RewardItems[tier, 3], ["Count"] = RewardItems[tier, 2],
							["Grade"] = RewardItems[tier, 4], ["Type2"] = RewardItems[tier, 4], ["Title"] = "Text999", ["Body"] = "Text1274" }
					});
					Save();
					break;
				case "/irobo/term/setProduct":
					products[form["productKey"]] = now.AddHours(int.Parse(form["day"])).ToString("yyyy-MM-dd HH:mm:ss");
					Save();
					break;
				case "/irobo/term/getProduct":
					string end = (string)products[form.GetValueOrDefault("productKey", string.Empty)];
					if (end != null && DateTime.Parse(end) > now)
					{
						reply = Status("-3", "product running");
						reply["result"] = end;
					}
					break;
				case "/irobo/term/getList":
					JsonArray running = new JsonArray();
					foreach (KeyValuePair<string, JsonNode> pair in products.Where(p => DateTime.Parse((string)p.Value) > now))
						running.Add(new JsonObject { ["productKey"] = pair.Key, ["END_DT"] = (string)pair.Value });
					reply["result"] = running;
					break;
				default:
					return Status("-1", "unknown path").ToJsonString(JsonOptions);
			}
			return reply.ToJsonString(JsonOptions);
		}

		// Finds the account by authType + authId, creating it on first login (without a nickname: the prologue asks for one).
		JsonObject Login(Dictionary<string, string> form)
		{
			string authType = form.GetValueOrDefault("authType", "guest");
			string authId = form.GetValueOrDefault("authId", string.Empty);
			if (authId == string.Empty)
				return Status("-3", "no auth id");
			JsonObject users = mState["users"].AsObject();
			JsonObject user = users.Select(p => p.Value.AsObject()).FirstOrDefault(u => (string)u["AUTH_TYPE"] == authType && (string)u["AUTH_ID"] == authId);
			if (user == null)
			{
				int id = (int)mState["nextUserId"] + 1;
				mState["nextUserId"] = id;
				user = new JsonObject
				{
					["USER_ID"] = id.ToString(), ["AUTH_TYPE"] = authType, ["AUTH_ID"] = authId, ["ACCESSTOKEN"] = Guid.NewGuid().ToString("N"),
					["NICK"] = string.Empty, ["DATA_VERSION"] = "0", ["userdata"] = new JsonObject(), ["mail"] = new JsonArray(),
					["connect"] = new JsonObject { ["LAST"] = string.Empty, ["CNT"] = 0, ["CNT_TOTAL"] = 0 },
					["hunt"] = new JsonObject(), ["products"] = new JsonObject()
				};
				users[id.ToString()] = user;
				Save();
			}
			JsonObject reply = Status("1");
			reply["result"] = new JsonObject
			{
				["ACCESSTOKEN"] = (string)user["ACCESSTOKEN"], ["USER_ID"] = (string)user["USER_ID"], ["NICK"] = (string)user["NICK"], ["DATA_VERSION"] = (string)user["DATA_VERSION"]
			};
			reply["authTypes"] = new JsonArray(new JsonObject { ["AUTH_TYPE"] = authType, ["AUTH_TYPE_UID"] = authId });
			return reply;
		}

		// The hunting event runs per calendar month; a new month starts a new sum and new claims.
		JsonObject Hunt(JsonObject user, DateTime now)
		{
			string key = "HUNT_" + now.ToString("yyyyMM");
			if ((string)user["hunt"]["EVENT_KEY"] != key)
				user["hunt"] = new JsonObject { ["EVENT_KEY"] = key, ["SUM"] = 0, ["0"] = "false", ["1"] = "false", ["2"] = "false" };
			return user["hunt"].AsObject();
		}

		static string NextDataVersion(JsonObject user)
		{
			string version = (int.Parse((string)user["DATA_VERSION"]) + 1).ToString();
			user["DATA_VERSION"] = version;
			return version;
		}

		void Save()
		{
			File.WriteAllText(mStateFile, mState.ToJsonString(JsonOptions));
		}
	}
}
