// Stand-in for the game's servers: one small HTTP server on 127.0.0.1 (a free port) holding the ad server, the
// billing server, the coupon server and the time server, each answering from its plain data file in this folder
// (ads.json, products.json, coupons.json). MapHosts sends the ad and billing hosts the scripts name here; the host
// sets BundleManager.cssURL = BaseUrl and TimeManager.serverURL = BaseUrl + "/time". Files under BundleDir (the
// host's built asset bundles) are served at /bundles/. The coupon server keeps its uses in a small file when Start is
// given one (the host's: under its data folder), so a later run sees them.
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
using System.Threading.Tasks;
using BigGustave;

namespace StandIns
{
	public sealed class LocalServer : IDisposable
	{
		/// <summary>The host names the scripts use for the ad and billing servers.</summary>
		public const string AdHost = "uniad.adserver.example", BillingHost = "billing.adserver.example";

		public class Ad
		{
			public string code { get; set; }
			public string type { get; set; }
			public string package { get; set; }
			public string urlSchemes { get; set; }
			public string name { get; set; }
			public string content { get; set; }
			public string color { get; set; }
		}

		public class Product
		{
			public int product_idx { get; set; }
			public string product_id { get; set; }
			public int product_cost { get; set; }
			public int product_give_cash { get; set; }
			public int product_bonus { get; set; }
		}

		public class Coupon
		{
			public string code { get; set; }
			public string giftType { get; set; }
			public string giftData { get; set; }
			public int limit { get; set; } = 1;
			public DateTime start { get; set; } = DateTime.MinValue;
			public DateTime end { get; set; } = DateTime.MaxValue;
			public int[] hours { get; set; }
			public string[] members { get; set; }
		}

		static readonly JsonSerializerOptions readOpts = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
		static readonly JsonSerializerOptions writeOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly Dictionary<string, int> adRequests = new Dictionary<string, int>();
		/// <summary>What the coupon server records: uses per coupon and member, and uses waiting for their confirm.</summary>
		class CouponBook
		{
			public Dictionary<string, int> uses { get; set; } = new Dictionary<string, int>();
			public HashSet<string> pending { get; set; } = new HashSet<string>();
		}
		readonly CouponBook book;
		/// <summary>The file the coupon book is kept in between runs (null: memory only).</summary>
		readonly string bookFile;

		public string BaseUrl { get; private set; }
		public readonly List<Ad> Ads;
		public readonly Dictionary<string, List<Product>> Products;
		public readonly List<Coupon> Coupons;

		/// <summary>Test hook: purchase verification refuses every purchase while false.</summary>
		public bool AcceptPurchases;
		/// <summary>Test hook: purchase verifications asked for, accepted or not.</summary>
		public int VerificationRequests;
		/// <summary>Test hook: the server's clock (time server and coupon dates); null = the machine's clock.</summary>
		public DateTime? Clock;
		/// <summary>Test hook: while true the time server answers 500.</summary>
		public bool TimeFails;
		/// <summary>The folder served at /bundles/ (the host's built asset bundles); a missing file answers 404.</summary>
		public string BundleDir;

		public DateTime Now => Clock ?? DateTime.Now;

		/// <summary>Ad list requests received for a type name (CPM, LiveCPM, AlertCPM, AlertGraphicCPM, AppsCPM).</summary>
		public int AdRequests(string type) { lock (gate) return adRequests.TryGetValue(type, out var n) ? n : 0; }
		/// <summary>Uses of a coupon by a member (counted at /use).</summary>
		public int CouponUses(string code, string memberId) { lock (gate) return book.uses.TryGetValue(Key(code, memberId), out var n) ? n : 0; }

		LocalServer(string dataDir, string bookFile)
		{
			this.bookFile = bookFile;
			book = bookFile != null && File.Exists(bookFile) ? JsonSerializer.Deserialize<CouponBook>(File.ReadAllText(bookFile)) : new CouponBook();
			dataDir ??= FindDataDir();
			Ads = Read<List<Ad>>(dataDir, "ads.json");
			Products = Read<Dictionary<string, List<Product>>>(dataDir, "products.json");
			Coupons = Read<List<Coupon>>(dataDir, "coupons.json");
		}

		static T Read<T>(string dir, string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dir, file)), readOpts);

		static string FindDataDir()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				var p = Path.Combine(d.FullName, "stubs", "Server");
				if (File.Exists(Path.Combine(p, "ads.json"))) return p;
			}
			throw new DirectoryNotFoundException("stubs/Server not found above " + AppContext.BaseDirectory);
		}

		/// <summary>Starts the server on a free port of 127.0.0.1 with the data files of dataDir (default: stubs/Server),
		/// keeping the coupons' uses in bookFile (when given) so that a later run sees them.</summary>
		public static LocalServer Start(string dataDir = null, string bookFile = null)
		{
			var s = new LocalServer(dataDir, bookFile);
			for (int attempt = 0; ; attempt++)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				s.BaseUrl = "http://127.0.0.1:" + port;
				s.listener.Prefixes.Clear();
				s.listener.Prefixes.Add(s.BaseUrl + "/");
				try { s.listener.Start(); break; }
				catch (HttpListenerException) when (attempt < 5) { }
			}
			Task.Run(s.Loop);
			return s;
		}

		/// <summary>Sends the ad and billing hosts to this server (UnityEngine.WWW.HostMap).</summary>
		public void MapHosts()
		{
			UnityEngine.WWW.HostMap[AdHost] = BaseUrl;
			UnityEngine.WWW.HostMap[BillingHost] = BaseUrl;
		}

		public void Dispose()
		{
			foreach (var k in UnityEngine.WWW.HostMap.Where(e => e.Value == BaseUrl).Select(e => e.Key).ToList())
				UnityEngine.WWW.HostMap.Remove(k);
			if (listener.IsListening) listener.Close();
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			int status = 200;
			string type = "application/json; charset=utf-8";
			byte[] body;
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				var form = ReadForm(ctx.Request);
				string text = null;
				body = null;
				if (path == "/adserver/init/excuteGetADList.ctv") text = AdList(form);
				else if (path.StartsWith("/adserver/img/") && (body = AdImage(path.Substring("/adserver/img/".Length))) != null) type = "image/png";
				else if (path.StartsWith("/bundles/") && (body = BundleFile(path.Substring("/bundles/".Length))) != null) type = "application/octet-stream";
				else if (path == "/ProductList") text = ProductList(form);
				else if (path == "/PurchaseVerification") text = PurchaseVerification(form);
				else if (path == "/api/coupon/useCheck") text = CouponAnswer("useCheck", form);
				else if (path == "/api/coupon/use") text = CouponAnswer("use", form);
				else if (path == "/api/coupon/confirm") text = CouponAnswer("confirm", form);
				else if (path == "/time" && !TimeFails) { text = Now.ToString("o"); type = "text/plain; charset=utf-8"; }
				else if (path == "/time") { status = 500; text = "time server failure"; type = "text/plain"; }
				else if (body == null) { status = 404; text = "not found"; type = "text/plain"; }
				if (body == null) body = Encoding.UTF8.GetBytes(text);
			}
			catch (Exception e) { status = 500; type = "text/plain"; body = Encoding.UTF8.GetBytes(e.Message); }
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest req)
		{
			var form = new Dictionary<string, string>();
			string text = req.Url.Query.TrimStart('?');
			if (req.HasEntityBody)
				using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
			foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int i = pair.IndexOf('=');
				string k = i < 0 ? pair : pair.Substring(0, i), v = i < 0 ? "" : pair.Substring(i + 1);
				form[Unescape(k)] = Unescape(v);
			}
			return form;
		}
		static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
		static string Field(Dictionary<string, string> form, string name) => form.TryGetValue(name, out var v) ? v : "";

		// ---- Ad server: rows of the ad table for the requested codes, shaped for the requested type ----

		string AdList(Dictionary<string, string> form)
		{
			string type = Field(form, "type");
			lock (gate) adRequests[type] = (adRequests.TryGetValue(type, out var n) ? n : 0) + 1;
			string rowType = type == "AlertGraphicCPM" ? "AlertCPM" : type;
			var codes = Field(form, "code").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			var data = new JsonArray();
			foreach (var code in codes)
			{
				var ad = Ads.FirstOrDefault(a => a.code == code && a.type == rowType);
				if (ad == null) continue;
				var row = new JsonObject
				{
					["code"] = ad.code, ["package"] = ad.package, ["urlSchemes"] = ad.urlSchemes,
					["url"] = "market://details?id=" + ad.package, ["name"] = ad.name, ["content"] = ad.content,
				};
				switch (rowType)
				{
					case "CPM":
					case "LiveCPM": row["img"] = new JsonArray(ImgPath(ad, "portrait"), ImgPath(ad, "landscape")); break;
					case "AlertCPM": row["img"] = ImageUrl(ad, "alert"); break;
					case "AppsCPM": row["img"] = new JsonArray(ImgPath(ad, "icon"), ImgPath(ad, "graphic")); break;
				}
				data.Add(row);
			}
			return new JsonObject { ["result"] = data.Count > 0 ? "success" : "empty", ["data"] = data }.ToJsonString(writeOpts);
		}

		string ImageUrl(Ad ad, string variant) => BaseUrl + "/adserver/img/" + ad.code + "_" + variant + ".png";
		JsonObject ImgPath(Ad ad, string variant) => new JsonObject { ["Path"] = ImageUrl(ad, variant) };

		/// <summary>A solid PNG in the ad's colour: 4x6 portrait, 6x4 landscape, 4x4 otherwise; null when no such image.</summary>
		byte[] AdImage(string file)
		{
			if (!file.EndsWith(".png")) return null;
			var name = file.Substring(0, file.Length - 4);
			int us = name.LastIndexOf('_');
			if (us < 0) return null;
			var ad = Ads.FirstOrDefault(a => a.code == name.Substring(0, us));
			string variant = name.Substring(us + 1);
			if (ad == null || !new[] { "portrait", "landscape", "alert", "icon", "graphic" }.Contains(variant)) return null;
			int w = variant == "landscape" ? 6 : 4, h = variant == "portrait" ? 6 : 4;
			uint rgb = Convert.ToUInt32(ad.color ?? "808080", 16);
			var png = PngBuilder.Create(w, h, false);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					png.SetPixel((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, x, y);
			using var ms = new MemoryStream();
			png.Save(ms);
			return ms.ToArray();
		}

		/// <summary>A file under BundleDir (the path may hold escaped slashes, as the bundle URLs do), or null.</summary>
		byte[] BundleFile(string rel)
		{
			if (BundleDir == null) return null;
			string root = Path.GetFullPath(BundleDir), file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(rel)));
			return file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		// ---- Billing server: {"Item":[{"msgcode":"10000", ...}]} ----

		const string Success = "10000", ApiError = "20000";

		static string BillingAnswer(string msgcode, JsonNode productlist = null)
		{
			var item = new JsonObject { ["msgcode"] = msgcode };
			if (productlist != null) item["productlist"] = productlist;
			return new JsonObject { ["Item"] = new JsonArray(item) }.ToJsonString(writeOpts);
		}

		string ProductList(Dictionary<string, string> form)
		{
			if (!Products.TryGetValue(Field(form, "packageName"), out var list)) return BillingAnswer(ApiError);
			return BillingAnswer(Success, JsonSerializer.SerializeToNode(list, writeOpts));
		}

		/// <summary>Accepts a purchase only while AcceptPurchases is set, and only of a product in the table for its package.</summary>
		string PurchaseVerification(Dictionary<string, string> form)
		{
			lock (gate) VerificationRequests++;
			if (!AcceptPurchases) return BillingAnswer(ApiError);
			JsonNode purchase;
			try { purchase = JsonNode.Parse(Field(form, "json")); }
			catch (JsonException) { return BillingAnswer(ApiError); }
			string package = (string)purchase?["packageName"], product = (string)purchase?["productId"];
			bool known = package != null && Products.TryGetValue(package, out var list) && list.Any(p => p.product_id == product);
			return BillingAnswer(known && (int?)purchase["purchaseState"] == 0 ? Success : ApiError);
		}

		// ---- Coupon server: {"meta":{"code":200},"response":{"useResultCode":...,"aObject":{...}}} ----

		static string Key(string code, string member) => (code ?? "").ToUpperInvariant() + "\n" + member;

		static bool WellFormed(string code) =>
			code.Length == 14 && code[4] == '-' && code[9] == '-' && code.Where((c, i) => i != 4 && i != 9).All(char.IsLetterOrDigit);

		string CouponAnswer(string step, Dictionary<string, string> form)
		{
			string code = Field(form, "couponId"), member = Field(form, "memberId");
			var coupon = Coupons.FirstOrDefault(c => string.Equals(c.code, code, StringComparison.OrdinalIgnoreCase));
			lock (gate)
			{
				if (step == "confirm")
				{
					bool pending = book.pending.Remove(Key(code, member));
					SaveBook();
					return CouponJson(pending ? 200 : 400, pending ? "CONFIRMED" : "NOT_USED", null);
				}
				string result = CouponCheck(coupon, code, member, step == "use");
				if (step == "use" && result == "USE_ABLE")
				{
					var k = Key(code, member);
					book.uses[k] = CouponUses(code, member) + 1;
					book.pending.Add(k);
					SaveBook();
					result = "SUCCESS";
				}
				return CouponJson(200, result, coupon);
			}
		}

		void SaveBook()
		{
			if (bookFile == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(bookFile));
			File.WriteAllText(bookFile, JsonSerializer.Serialize(book));
		}

		string CouponCheck(Coupon c, string code, string member, bool use)
		{
			if (member == "" || !WellFormed(code)) return "INVALIDED";
			if (c == null) return "NO_SUCH_COUPON";
			if (c.members != null && c.members.Length > 0 && !c.members.Contains(member)) return "INVALIDED_USER";
			var now = Now;
			if (now < c.start) return "NOT_START_EVENT";
			if (now >= c.end.Date.AddDays(1)) return "END_EVENT";
			if (c.hours != null && c.hours.Length == 2 && (now.Hour < c.hours[0] || now.Hour >= c.hours[1])) return "NOT_EVENT_USE_PERIOD";
			if (CouponUses(code, member) >= c.limit) return use ? "ALREADY_ENTROLLED" : "EXCEEDED_USE_CNT";
			return "USE_ABLE";
		}

		static string CouponJson(int meta, string result, Coupon c) =>
			new JsonObject
			{
				["meta"] = new JsonObject { ["code"] = meta },
				["response"] = new JsonObject
				{
					["useResultCode"] = result,
					["aObject"] = new JsonObject { ["gift_type"] = c?.giftType ?? "", ["gift_data"] = c?.giftData ?? "" },
				},
			}.ToJsonString(writeOpts);
	}
}
