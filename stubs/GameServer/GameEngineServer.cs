// Stand-in for the game-engine server the app's DataController talks to: an HTTP server on
// 127.0.0.1 that answers each call in the JSON shapes of Elvator.Business.Domain.Response.
// Campaigns and games come from the JSON data file given at start; application ids, players,
// baskets, coupons, competition entries, answers, push tokens and scores are kept in memory.
// Billing is not served: the client status balance is always 0. Besides the game-engine calls it
// serves the "visit site" page (/site/index.html), the movies page (/movies?applicationId=ID: the live
// campaigns' titles, for a known or unknown device), an HTML game page (/site/game.html?campaignId=ID, titled from its content, whose links report scores) and the campaigns' assets (/assets/NAME.png: a
// 1x1 image; /assets/path.txt?ticks=N: a path-following track, one "tick,angle" line per tick);
// "http://{server}" in the data file stands for this server's own address. The data file's "client" names the latest client
// version with ClientSyncDetails' update fields ({"Version": "1.5", "Update": "UPDATE" or "FORCE_UPDATE", "UpdateUrl": ..., "UpdateMessage": ...}):
// getClientSync offers it to an older clientVersion. Each request is told to RequestLogged as "METHOD PATH[ SENT_JSON] -> STATUS[ RETURN_CODE]".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class GameEngineServer
    {
        private class Device
        {
            public string AppId, ShortId, Udid, Email, Dob, Gender, PushToken, PushService;
            public Dictionary<string, string> Social = new Dictionary<string, string>();
            public Dictionary<string, string> Scores = new Dictionary<string, string>();
            public List<JsonNode> Answers = new List<JsonNode>();
        }

        private class Account
        {
            public string Email, Password;
            public bool? OptIn;
        }

        private class Item
        {
            public long Serial, CampaignId, ContentId, TriggerId, TriggerTime, Expiry, Updated;
            public JsonNode Content;
            public bool Coupon, Consumed;
            public string CouponCode, CouponStatus = "ABSENT";
        }

        private readonly object sync = new object();
        private HttpListener listener;
        private Thread thread;
        private JsonArray campaigns, games;
        private JsonNode region, client;
        private readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<Item>> baskets = new Dictionary<string, List<Item>>();
        private readonly List<string> passwordMails = new List<string>();
        private long nextSerial = 1;

        public int Port { get; private set; }
        /// <summary>Told one line a request: the call and its reply status (the command line prints them).</summary>
        public Action<string> RequestLogged { get; set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/game-engine"; } }

        public void Start(int port, string dataFile)
        {
            JsonNode data = JsonNode.Parse(File.ReadAllText(dataFile).Replace("http://{server}", "http://127.0.0.1:" + port));
            campaigns = data["campaigns"]?.AsArray() ?? new JsonArray();
            games = data["games"]?.AsArray() ?? new JsonArray();
            region = data["region"];
            client = data["client"];
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "GameEngineServer" };
            thread.Start();
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        private void Serve()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext context;
                try { context = l.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        /// <summary>What the device holds for a social network (its bound user id), for tests.</summary>
        public string SocialBinding(string appId, string registrationType)
        {
            lock (sync)
                return devices.TryGetValue(appId, out Device device) && device.Social.TryGetValue(registrationType, out string id) ? id : null;
        }

        /// <summary>The score an HTML game of the campaign sent for the device, for tests.</summary>
        public string Score(string appId, string campaignId)
        {
            lock (sync)
                return devices.TryGetValue(appId, out Device device) && device.Scores.TryGetValue(campaignId, out string score) ? score : null;
        }

        /// <summary>The device's push token, for tests.</summary>
        public string PushToken(string appId)
        {
            lock (sync)
                return devices.TryGetValue(appId, out Device device) ? device.PushToken : null;
        }

        private static readonly byte[] Pixel = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>The movies page: the titles of the campaigns live now, and whose device asks.</summary>
        private string MoviesPage(string appId)
        {
            var page = new StringBuilder("<html><head><title>Movies</title></head><body><h1>Now showing</h1><ul>");
            lock (sync)
            {
                foreach (JsonNode info in campaigns.Where(c => (string)c["Config"]["State"] == "LIVE"))
                {
                    JsonNode details = info["Campaign"]["details"];
                    if (DateTime.TryParse((string)details?["startDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start) && start > DateTime.Now
                        || DateTime.TryParse((string)details?["endDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end) && end < DateTime.Now)
                        continue;
                    page.Append("<li>").Append(WebUtility.HtmlEncode((string)details?["title"])).Append("</li>");
                }
                page.Append("</ul><p>").Append(appId != null && devices.TryGetValue(appId, out Device device)
                    ? "Player " + device.ShortId : "Unknown player").Append("</p></body></html>");
            }
            return page.ToString();
        }

        /// <summary>
        /// The HTML game page, titled with the HTML game content of the campaign that opened it. The player ends the game
        /// by picking a medal: each link reports its own score (uniwebview://score).
        /// </summary>
        private string GamePage(string campaignId)
        {
            string title;
            lock (sync)
            {
                JsonNode campaign = campaigns.FirstOrDefault(c => c["Config"]["CampaignId"]?.ToString() == campaignId)?["Campaign"];
                JsonNode content = campaign?["contents"]?.AsArray().FirstOrDefault(c => (string)c["details"]?["contentType"] == "HTML_GAME");
                title = WebUtility.HtmlEncode((string)content?["details"]?["title"] ?? "HTML game");
            }
            var page = new StringBuilder("<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1><p>How did you do?</p>");
            foreach (var medal in new[] { ("bronze", 300), ("silver", 800), ("gold", 1200) })
                page.Append("<a id=\"" + medal.Item1 + "\" href=\"uniwebview://score?score=" + medal.Item2 + "\">" + medal.Item1 + ": " + medal.Item2 + " points</a>");
            return page.Append("</body></html>").ToString();
        }

        /// <summary>The served files: the site and movies pages and the campaigns' assets; null for anything else.</summary>
        private byte[] ServedFile(HttpListenerRequest request, out string type)
        {
            type = "text/plain";
            if (request.Url.AbsolutePath == "/movies")
            {
                type = "text/html";
                return Encoding.UTF8.GetBytes(MoviesPage(request.QueryString["applicationId"]));
            }
            if (request.Url.AbsolutePath == "/site/index.html")
            {
                type = "text/html";
                return Encoding.UTF8.GetBytes("<html><head><title>Elvator</title></head><body><h1>Elvator Cinemas</h1><p>What's on this week.</p></body></html>");
            }
            if (request.Url.AbsolutePath == "/site/game.html")
            {
                type = "text/html";
                return Encoding.UTF8.GetBytes(GamePage(request.QueryString["campaignId"]));
            }
            if (request.Url.AbsolutePath == "/assets/path.txt")
            {
                int.TryParse(request.QueryString["ticks"], out int ticks);
                var track = new StringBuilder();
                for (int tick = 0; tick < (ticks > 0 ? ticks : 600); tick++)
                    track.Append(tick).Append(',').Append((30 * Math.Sin(tick * Math.PI / 100)).ToString("0.##", CultureInfo.InvariantCulture)).Append('\n');
                return Encoding.UTF8.GetBytes(track.ToString());
            }
            if (request.Url.AbsolutePath.StartsWith("/assets/") && request.Url.AbsolutePath.EndsWith(".png"))
            {
                type = "image/png";
                return Pixel;
            }
            return null;
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                byte[] file = ServedFile(context.Request, out string type);
                if (file != null)
                {
                    context.Response.ContentType = type;
                    context.Response.OutputStream.Write(file, 0, file.Length);
                    Logged(context, null);
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonObject args = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject();
                foreach (string key in context.Request.QueryString.AllKeys.Where(k => k != null))
                    args[key] = context.Request.QueryString[key];
                string[] parts = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                string appId = null;
                if (parts.Length > 0 && parts[^1].StartsWith("applicationId="))
                {
                    appId = Uri.UnescapeDataString(parts[^1].Substring("applicationId=".Length));
                    parts = parts[..^1];
                }
                JsonObject reply = parts.Length < 2 ? null : Answer(parts[^2] + "/" + parts[^1], appId, args);
                byte[] bytes = Encoding.UTF8.GetBytes(reply == null ? "not found" : reply.ToJsonString());
                context.Response.StatusCode = reply == null ? 404 : 200;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                Logged(context, (string)reply?["Status"]?["ReturnCode"], args);
            }
            catch (Exception e)
            {
                try
                {
                    context.Response.StatusCode = 500;
                    byte[] bytes = Encoding.UTF8.GetBytes(Reply("SERVER_ERROR", null, e.Message).ToJsonString());
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    Logged(context, "SERVER_ERROR");
                }
                catch (Exception) { } // the client has gone (the app stopped mid-request)
            }
            finally { try { context.Response.Close(); } catch (Exception) { } }
        }

        /// <summary>The request's line: method, path (without the caller's application id), what the app sent, and reply status.</summary>
        private void Logged(HttpListenerContext context, string returnCode, JsonObject args = null)
        {
            string path = context.Request.Url.AbsolutePath;
            int appId = path.IndexOf("/applicationId=", StringComparison.Ordinal);
            RequestLogged?.Invoke(context.Request.HttpMethod + " " + (appId < 0 ? path : path.Substring(0, appId))
                + (args == null || args.Count == 0 ? "" : " " + args.ToJsonString()) + " -> "
                + context.Response.StatusCode + (returnCode == null ? "" : " " + returnCode));
        }

        private static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

        private static JsonObject Reply(string code, JsonObject payload = null, string description = null)
        {
            JsonObject reply = payload ?? new JsonObject();
            reply["Status"] = new JsonObject { ["ReturnCode"] = code, ["Description"] = description ?? code };
            return reply;
        }

        private static string Text(JsonObject args, string key)
        {
            JsonNode node = args[key];
            return node == null ? null : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        private static long Long(JsonObject args, string key)
        {
            long.TryParse(Text(args, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value);
            return value;
        }

        private static bool Bool(JsonObject args, string key)
        {
            return string.Equals(Text(args, key), "true", StringComparison.OrdinalIgnoreCase);
        }

        private JsonObject Answer(string call, string appId, JsonObject args)
        {
            lock (sync)
            {
                if (call == "player/getApplicationId")
                    return GetApplicationId(args);
                Device device = null;
                if (appId != null && !devices.TryGetValue(appId, out device))
                    return Reply("APPLICATION_ID_NOT_FOUND");
                switch (call)
                {
                    case "player/getClientSync": return ClientSync(device, args);
                    case "player/getClientStatus": return ClientStatus(device);
                    case "player/registerUdid": device.Udid = Text(args, "udid"); return Reply("SUCCESS");
                    case "player/updatePersonalDetails":
                        device.Dob = Text(args, "dob");
                        device.Gender = Text(args, "gender");
                        return Reply("SUCCESS");
                    case "player/register": return Register(device, args);
                    case "player/changePassword": return ChangePassword(args);
                    case "player/retrievePassword": return RetrievePassword(args);
                    case "player/bindSocialNetwork":
                        device.Social[Text(args, "registrationType")] = Text(args, "socialUserId");
                        return Reply("SUCCESS");
                    case "player/unbindSocialNetwork":
                        return Reply(device.Social.Remove(Text(args, "registrationType")) ? "SUCCESS" : "REQUEST_ERROR");
                    case "player/pushNotificationDetails":
                        device.PushToken = Text(args, "token");
                        device.PushService = Text(args, "service");
                        return Reply(string.IsNullOrEmpty(device.PushToken) ? "INVALID_REQUEST_PARAMETERS" : "SUCCESS");
                    case "campaign/getCampaignsUpdate": return CampaignsUpdate(args);
                    case "region/getRegion": return region == null ? Reply("SERVER_ERROR") : Reply("SUCCESS", new JsonObject { ["Region"] = region.DeepClone() });
                    case "campaign/sendHTMLGameScore":
                        if (FindCampaign(Long(args, "campaignId")) == null) return Reply("CAMPAIGN_NOT_FOUND");
                        device.Scores[Text(args, "campaignId")] = Text(args, "score");
                        return Reply("SUCCESS");
                    case "basket/getBasketSynch": return BasketSynch(device, args);
                    case "basket/addBasketItem": return AddBasketItem(device, args);
                    case "basket/redeemCoupon": return RedeemCoupon(device, args);
                    case "basket/enterCompetition": return EnterCompetition(device, args);
                    case "basket/getGPSBasedLink": return GPSLink(device, args);
                    case "game/getNextGame": return NextGame(args);
                    case "game/joinGame": return JoinGame(args);
                    case "game/checkSuccess": return CheckSuccess(device, args);
                    case "game/postAnswers": return PostAnswers(device, args);
                    default: return null;
                }
            }
        }

        #region Players
        private JsonObject GetApplicationId(JsonObject args)
        {
            string udid = Text(args, "udid");
            if (string.IsNullOrEmpty(udid))
                return Reply("INVALID_REQUEST_PARAMETERS");
            Device device = devices.Values.FirstOrDefault(d => d.Udid == udid);
            if (device == null)
            {
                string id = Guid.NewGuid().ToString("N");
                device = new Device { AppId = id, ShortId = id.Substring(0, 8).ToUpperInvariant(), Udid = udid };
                devices[id] = device;
            }
            return Reply("SUCCESS", new JsonObject { ["ApplicationId"] = device.AppId, ["ShortApplicationId"] = device.ShortId });
        }

        private static int Age(Device device)
        {
            if (!DateTime.TryParse(device.Dob, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dob))
                return -1;
            DateTime today = DateTime.Today;
            return today.Year - dob.Year - (today < dob.AddYears(today.Year - dob.Year) ? 1 : 0);
        }

        private JsonObject ClientSync(Device device, JsonObject args)
        {
            bool older = System.Version.TryParse((string)client?["Version"], out System.Version latest)
                && System.Version.TryParse(Text(args, "clientVersion"), out System.Version current) && current < latest;
            return Reply("SUCCESS", new JsonObject
            {
                ["Details"] = new JsonObject
                {
                    ["Activated"] = device.Dob != null, ["Age"] = Age(device), ["Gender"] = device.Gender,
                    ["ServerTimeOffset"] = Now - Long(args, "clientTime"), ["Update"] = older ? client["Update"]?.DeepClone() ?? "UPDATE" : "NONE",
                    ["UpdateUrl"] = older ? client["UpdateUrl"]?.DeepClone() : null, ["UpdateMessage"] = older ? client["UpdateMessage"]?.DeepClone() : null,
                    ["regionVersion"] = region?["version"]?.DeepClone()
                }
            });
        }

        private JsonObject ClientStatus(Device device)
        {
            JsonNode game = games.FirstOrDefault()?["GlobalGameConfig"];
            return Reply("SUCCESS", new JsonObject
            {
                ["Balance"] = 0, ["Activated"] = device.Dob != null, ["Age"] = Age(device), ["RegisteredForFreeGame"] = false,
                ["NextGameAvailable"] = game != null, ["GameConfigId"] = game?["GameConfigId"]?.DeepClone(),
                ["CurrentGameId"] = game?["GameId"]?.DeepClone(), ["TimeSyncRequired"] = false, ["GameClientUpdated"] = false,
                ["CheckSuccessPercent"] = 100, ["PostAnswerPercent"] = 100, ["InSample"] = true
            });
        }

        private JsonObject Register(Device device, JsonObject args)
        {
            string email = Text(args, "email"), password = Text(args, "password");
            if (string.IsNullOrEmpty(email) || !System.Text.RegularExpressions.Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return Reply("INVALID_EMAIL_ADDRESS");
            if (accounts.TryGetValue(email, out Account account))
            {
                if (account.Password != password)
                    return Reply("INVALID_LOGIN_DETAILS");
            }
            else if (Bool(args, "signIn"))
                return Reply("PLAYER_NOT_FOUND");
            else if (string.IsNullOrEmpty(password))
                return Reply("INVALID_LOGIN_DETAILS");
            else
                accounts[email] = account = new Account { Email = email, Password = password };
            if (args["optIn"] != null)
                account.OptIn = Bool(args, "optIn");
            device.Email = account.Email;
            return Reply("SUCCESS");
        }

        private JsonObject ChangePassword(JsonObject args)
        {
            if (!accounts.TryGetValue(Text(args, "email") ?? "", out Account account))
                return Reply("PLAYER_NOT_FOUND");
            if (account.Password != Text(args, "oldPassword") || string.IsNullOrEmpty(Text(args, "newPassword")))
                return Reply("INVALID_LOGIN_DETAILS");
            account.Password = Text(args, "newPassword");
            return Reply("SUCCESS");
        }

        private JsonObject RetrievePassword(JsonObject args)
        {
            if (!accounts.TryGetValue(Text(args, "email") ?? "", out Account account))
                return Reply("PLAYER_NOT_FOUND");
            passwordMails.Add(account.Email);
            return Reply("SUCCESS");
        }
        #endregion

        #region Campaigns and basket
        private JsonNode FindCampaign(long campaignId)
        {
            return campaigns.FirstOrDefault(c => (long)c["Campaign"]["campaignId"] == campaignId)?["Campaign"];
        }

        private static double Version(JsonNode campaign)
        {
            double.TryParse((string)campaign["details"]?["version"], NumberStyles.Float, CultureInfo.InvariantCulture, out double v);
            return v;
        }

        private JsonObject CampaignsUpdate(JsonObject args)
        {
            string campaignId = Text(args, "campaignId"), testMode = Text(args, "testMode");
            double.TryParse(Text(args, "version"), NumberStyles.Float, CultureInfo.InvariantCulture, out double version);
            var infos = new JsonArray();
            foreach (JsonNode info in campaigns)
            {
                string state = (string)info["Config"]["State"];
                if (state == "DRAFT" && testMode != "DRAFT")
                    continue;
                if (campaignId != null && ((long)info["Campaign"]["campaignId"]).ToString(CultureInfo.InvariantCulture) != campaignId)
                    continue;
                if (campaignId != null && Version(info["Campaign"]) <= version)
                    continue;
                infos.Add(info.DeepClone());
            }
            if (campaignId != null && infos.Count == 0 && FindCampaign(Long(args, "campaignId")) == null)
                return Reply("CAMPAIGN_NOT_FOUND");
            return Reply("SUCCESS", new JsonObject { ["CampaignsUpdate"] = new JsonObject { ["CampaignInfo"] = infos } });
        }

        private List<Item> Basket(Device device)
        {
            if (!baskets.TryGetValue(device.AppId, out List<Item> basket))
                baskets[device.AppId] = basket = new List<Item>();
            return basket;
        }

        private static JsonObject ItemDef(Device device, Item item)
        {
            return new JsonObject
            {
                ["BasketId"] = new JsonObject { ["SerialId"] = item.Serial, ["BasketId"] = device.AppId, ["ContentId"] = item.ContentId },
                ["Content"] = item.Content.DeepClone(),
                ["Details"] = new JsonObject
                {
                    ["Status"] = item.Expiry > 0 && item.Expiry < Now ? "EXPIRED" : "ACTIVE",
                    ["TriggerTime"] = item.TriggerTime.ToString(CultureInfo.InvariantCulture), ["TriggerId"] = item.TriggerId,
                    ["ExpiryDate"] = item.Expiry > 0 ? item.Expiry.ToString(CultureInfo.InvariantCulture) : null,
                    ["Coupon"] = item.Coupon, ["CouponCode"] = item.CouponStatus == "ABSENT" ? null : item.CouponCode,
                    ["CouponStatus"] = item.Coupon ? item.CouponStatus : null, ["Consumed"] = item.Consumed,
                    ["SerialNo"] = item.Serial.ToString(CultureInfo.InvariantCulture),
                    ["ContentSetId"] = (string)item.Content["details"]?["contentSetId"]
                }
            };
        }

        private JsonObject BasketSynch(Device device, JsonObject args)
        {
            long since = Long(args, "synchTimeStamp");
            var items = new JsonArray();
            foreach (Item item in Basket(device).Where(i => i.Updated > since))
                items.Add(ItemDef(device, item));
            return Reply("SUCCESS", new JsonObject
            {
                ["BasketItems"] = items, ["SynchDetails"] = new JsonObject { ["SynchTimeStamp"] = Now.ToString(CultureInfo.InvariantCulture) }
            });
        }

        private JsonObject AddBasketItem(Device device, JsonObject args)
        {
            JsonNode campaign = FindCampaign(Long(args, "campaignId"));
            if (campaign == null)
                return Reply("CAMPAIGN_NOT_FOUND");
            JsonNode content = campaign["contents"]?.AsArray().FirstOrDefault(c => (long)c["contentId"] == Long(args, "contentId"));
            if (content == null)
                return Reply("CONTENT_NOT_FOUND");
            // the app sends its local time of the trigger as a date (yyyy-MM-ddTHH:mm:ss.fff)
            long triggerTime = DateTime.TryParse(Text(args, "triggerTime"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime triggered)
                ? new DateTimeOffset(triggered).ToUnixTimeMilliseconds() : Now;
            long serial = nextSerial++;
            bool coupon = (string)content["details"]?["contentType"] == "COUPON";
            long expiryMinutes = (long?)content["details"]?["inBasketExpiryTime"] ?? 0;
            var item = new Item
            {
                Serial = serial, CampaignId = Long(args, "campaignId"), ContentId = Long(args, "contentId"), TriggerId = Long(args, "triggerId"),
                TriggerTime = triggerTime, Expiry = expiryMinutes > 0 ? triggerTime + expiryMinutes * 60000 : 0, Updated = Now,
                Content = content, Coupon = coupon,
                CouponCode = coupon ? string.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2:D6}", Long(args, "campaignId"), Long(args, "contentId"), serial) : null
            };
            Basket(device).Add(item);
            return Reply("SUCCESS", new JsonObject { ["BasketItem"] = ItemDef(device, item) });
        }

        private Item FindItem(Device device, JsonObject args)
        {
            return Basket(device).FirstOrDefault(i => i.Serial == Long(args, "serialId") && i.ContentId == Long(args, "contentId"));
        }

        private JsonObject RedeemCoupon(Device device, JsonObject args)
        {
            Item item = FindItem(device, args);
            if (item == null)
                return Reply("BASKET_ITEM_NOT_FOUND");
            if (!item.Coupon)
                return Reply("REQUEST_ERROR");
            if (item.Expiry > 0 && item.Expiry < Now)
                return Reply("BASKET_ITEM_EXPIRED");
            if (item.CouponStatus == "REDEEMED")
                return Reply("COUPON_REDEEMED", new JsonObject { ["BasketItem"] = ItemDef(device, item) });
            string key = Text(args, "redemptionKey");
            string passcode = (string)item.Content["details"]?["prizeCode"];
            if (key != null && !string.IsNullOrEmpty(passcode) && key != passcode)
                return Reply("INVALID_PASSCODE");
            item.CouponStatus = key == null ? "DELIVERED" : "REDEEMED";
            item.Consumed = key != null;
            item.Updated = Now;
            return Reply("SUCCESS", new JsonObject { ["BasketItem"] = ItemDef(device, item) });
        }

        private JsonObject EnterCompetition(Device device, JsonObject args)
        {
            Item item = FindItem(device, args);
            if (item == null)
                return Reply("BASKET_ITEM_NOT_FOUND");
            string email = Text(args, "email");
            if (string.IsNullOrEmpty(email) || !email.Contains('@'))
                return Reply("INVALID_EMAIL_ADDRESS");
            if (item.Consumed)
                return Reply("BASKET_ITEM_CONSUMED");
            item.Consumed = true;
            item.Updated = Now;
            return Reply("SUCCESS");
        }

        private JsonObject GPSLink(Device device, JsonObject args)
        {
            Item item = FindItem(device, args);
            if (item == null)
                return Reply("BASKET_ITEM_NOT_FOUND");
            string link = (string)item.Content["details"]?["contentData"];
            bool located = args["latitude"] != null && ((bool?)item.Content["gPS"]?["LocationSpecific"] ?? false);
            if (located)
                link += (link.Contains('?') ? "&" : "?") + "lat=" + Text(args, "latitude") + "&lon=" + Text(args, "longitude");
            return Reply(located ? "SUCCESS" : "DEFAULT", new JsonObject { ["LinkURL"] = link });
        }
        #endregion

        #region Games
        private JsonNode FindGame(long gameId)
        {
            return games.FirstOrDefault(g => (long)g["GlobalGameConfig"]["GameId"] == gameId);
        }

        private static IEnumerable<JsonNode> Questions(JsonNode game)
        {
            return game["Questions"]?["Question"]?.AsArray() ?? Enumerable.Empty<JsonNode>();
        }

        private JsonObject NextGame(JsonObject args)
        {
            string category = Text(args, "gameCategory");
            JsonNode game = args["gameId"] != null ? FindGame(Long(args, "gameId"))
                : games.FirstOrDefault(g => category == null || (string)g["GlobalGameConfig"]["GameCategory"] == category);
            if (game == null)
                return Reply("REQUEST_ERROR", null, "no such game");
            JsonObject reply = game.DeepClone().AsObject();
            JsonObject config = reply["GlobalGameConfig"].AsObject();
            if (config["GameStart"] == null)
            {
                long length = Questions(game).Sum(q => q.AsObject().Where(p => p.Key.EndsWith("Duration") && p.Value.GetValueKind() == JsonValueKind.Number)
                    .Sum(p => (long)p.Value));
                config["GameStart"] = Now.ToString(CultureInfo.InvariantCulture);
                config["GameEnd"] = (Now + length).ToString(CultureInfo.InvariantCulture);
            }
            return Reply("SUCCESS", reply);
        }

        private JsonObject JoinGame(JsonObject args)
        {
            JsonNode game = FindGame(Long(args, "gameId"));
            if (game == null)
                return Reply("REQUEST_ERROR", null, "no such game");
            return Reply("SUCCESS", new JsonObject
            {
                ["GameStartTime"] = (Now + ((long?)game["GlobalGameConfig"]["JoinGameDuration"] ?? 0)).ToString(CultureInfo.InvariantCulture),
                ["ServerAddress"] = BaseUrl
            });
        }

        /// <summary>Checks an answer (query or body fields) against the game data.</summary>
        private JsonObject Judge(JsonNode question, JsonObject answer)
        {
            bool a1 = (bool?)question["Answer1Correct"] ?? false, a2 = (bool?)question["Answer2Correct"] ?? false, a3 = (bool?)question["Answer3Correct"] ?? false;
            bool correct;
            switch ((string)question["QuestionType"])
            {
                case "Simple":
                    correct = string.Equals(Text(answer, "simpleAnswer"), (string)question["SimpleAnswer"], StringComparison.OrdinalIgnoreCase);
                    break;
                case "Eliminator":
                    long right = long.Parse((string)question["CorrectAnswer"], CultureInfo.InvariantCulture), given = Long(answer, "eliminatorAnswer");
                    correct = right == 0 ? given == 0 : Math.Abs(right - given) / (double)right < 0.01;
                    break;
                default:
                    correct = Bool(answer, "answer1") == a1 && Bool(answer, "answer2") == a2 && Bool(answer, "answer3") == a3;
                    break;
            }
            return new JsonObject
            {
                ["AnswerCorrect"] = correct, ["CorrectAnswer"] = a1 ? 1 : a2 ? 2 : a3 ? 3 : 0,
                ["Answer1Correct"] = a1, ["Answer2Correct"] = a2, ["Answer3Correct"] = a3
            };
        }

        private JsonNode FindQuestion(JsonNode game, long sequenceNumber)
        {
            return Questions(game).FirstOrDefault(q => (long)q["QuestionSequenceNumber"] == sequenceNumber);
        }

        private JsonObject CheckSuccess(Device device, JsonObject args)
        {
            JsonNode game = FindGame(Long(args, "gameId"));
            JsonNode question = game == null ? null : FindQuestion(game, Long(args, "questionSequenceNumber"));
            if (question == null)
                return Reply("REQUEST_ERROR", null, "no such question");
            JsonObject judged = Judge(question, args);
            device.Answers.Add(args.DeepClone());
            return Reply("SUCCESS", new JsonObject { ["Answer"] = judged });
        }

        private JsonObject PostAnswers(Device device, JsonObject args)
        {
            JsonNode game = FindGame(Long(args, "gameId"));
            JsonArray answers = args["answers"]?.AsArray();
            if (game == null || answers == null)
                return Reply("REQUEST_ERROR");
            int right = 0;
            foreach (JsonNode answer in answers)
            {
                JsonNode question = FindQuestion(game, Long(answer.AsObject(), "questionSequenceNumber"));
                if (question == null)
                    return Reply("INVALID_REQUEST_PARAMETERS");
                if ((bool)Judge(question, answer.AsObject())["AnswerCorrect"])
                    right++;
                device.Answers.Add(answer.DeepClone());
            }
            JsonObject reply = Reply("SUCCESS");
            reply["Status"]["AnswerCorrect"] = right == answers.Count;
            return reply;
        }
        #endregion
    }
}
