// Stand-in for the caregiving service's web API, which can't be had here: a small in-memory
// service with the paths that TORTELIOClientWebAPI calls, answering with the project's own Replies
// and Models types. Its state is seeded at start from seed.json beside it; every answer is worked
// out from that state and the request.
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 --apikey KEY
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using SyneTec;
using SyvoVo;
using SyvoVo.Models;
using SyvoVo.Replies;

var builder = WebApplication.CreateBuilder(args);
string apiKey = builder.Configuration["apikey"] ?? throw new ArgumentException("Start with --apikey KEY");
var state = JsonConvert.DeserializeObject<State>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
var app = builder.Build();

IResult Json(object reply) => Results.Content(JsonConvert.SerializeObject(reply), "application/json");
IResult Fail(string message) => Json(new BaseReply { success = false, message = message });
T Body<T>(HttpContext http) => JsonConvert.DeserializeObject<T>(new StreamReader(http.Request.Body).ReadToEndAsync().Result);
string Token(HttpContext http) => http.Request.HasFormContentType ? http.Request.Form["token"] : http.Request.Headers["token"];
SeedUser UserOf(HttpContext http) => state.users.FirstOrDefault(u => u.deviceToken != null && u.deviceToken == Token(http));
Caregiver CaregiverOf(HttpContext http) => state.caregivers.FirstOrDefault(c => c.token != null && c.token == Token(http));
Link LinkOf(long userId, long providerId) => state.circle.FirstOrDefault(l => l.userId == userId && l.providerId == providerId);
// A caregiver reaches a user's data through an approved place in that user's circle; the user through their own device.
bool MayReach(HttpContext http, long userId) => UserOf(http)?.Id == userId || (CaregiverOf(http) is Caregiver c && LinkOf(userId, c.Id)?.approved == true);
List<UserProvider> CircleOf(long userId) => state.circle.Where(l => l.userId == userId).OrderBy(l => l.priority)
    .Select(l => l.ToUserProvider(state.caregivers.First(c => c.Id == l.providerId))).ToList();
string Query(HttpContext http, string name) => http.Request.Query[name];
long QueryLong(HttpContext http, string name) => long.TryParse(Query(http, name), out long value) ? value : 0;

// Every path but the served images asks for the API key, in the apiKey header or a form's apiKey field.
app.Use(async (http, next) =>
{
    string key = http.Request.HasFormContentType ? (await http.Request.ReadFormAsync())["apiKey"] : http.Request.Headers["apiKey"];
    if (!http.Request.Path.StartsWithSegments("/images") && key != apiKey)
    {
        http.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    lock (state)
        next(http).Wait();
});

app.MapGet("/apiversion", () => state.apiVersion);
app.MapGet("/applink", (HttpContext http) => state.appLinks.TryGetValue(http.Request.Headers["appid"], out var link) ? Results.Text(link) : Results.NotFound());
app.MapGet("/stunservers", () => Results.Content(JsonConvert.SerializeObject(state.stunServers), "application/json"));

app.MapGet("/checkphone", (HttpContext http) => Json(new BaseReply { success = state.users.Any(u => u.phone == Query(http, "phone")) }));
app.MapGet("/registeruserdevice", (HttpContext http) =>
{
    var user = state.users.FirstOrDefault(u => u.phone == Query(http, "phone") && u.activationCode == Query(http, "authcode"));
    if (user == null)
        return Json(new RegisterReply { success = false, message = "Unknown phone number or activation code" });
    user.deviceToken = Query(http, "token");
    user.notificationKey = Query(http, "notificationkey");
    user.voipKey = Query(http, "voipkey");
    return Json(new RegisterReply { success = true, user = user.ToUser() });
});
app.MapGet("/getuser", (HttpContext http) => UserOf(http) is SeedUser user ? Json(new UserReply { success = true, user = user.ToUser() }) : Results.Unauthorized());
app.MapGet("/validusertoken", (HttpContext http) => Json(UserOf(http) is SeedUser user ? new RegisterReply { success = true, user = user.ToUser() } : new RegisterReply()));

app.MapGet("/providerverifyinvite", (HttpContext http) => Json(new BaseReply { success = state.invites.Any(i => i.code == Query(http, "invitecode")) }));
app.MapGet("/providerverifyinvite2", (HttpContext http) =>
{
    var invite = state.invites.FirstOrDefault(i => i.code == Query(http, "invitecode"));
    if (invite?.phone != Query(http, "phone"))
        return Json(new VerifyInviteReply { success = false, exists = invite != null, message = "No invite for this code and phone" });
    var user = state.users.First(u => u.Id == invite.userId);
    return Json(new VerifyInviteReply { success = true, exists = true, firstName = user.firstName, lastName = user.lastName, isTGM = invite.isTGM });
});
app.MapPost("/providerrequestaccess", (HttpContext http) =>
{
    var request = Body<AccessRequest>(http);
    var invite = state.invites.FirstOrDefault(i => i.code == request.InviteCode && i.phone == request.Phone);
    if (invite == null)
        return Json(new RegisterReply { success = false, message = "No invite for this code and phone" });
    var caregiver = new Caregiver
    {
        Id = state.caregivers.Max(c => c.Id) + 1, firstName = request.FirstName, lastName = request.LastName, phone = request.Phone,
        email = request.Email, token = Token(http), notificationKey = request.NotificationKey, voipKey = request.VoipKey,
    };
    state.caregivers.Add(caregiver);
    state.circle.Add(new Link { userId = invite.userId, providerId = caregiver.Id, isTGM = invite.isTGM, priority = CircleOf(invite.userId).Count + 1 });
    state.invites.Remove(invite);
    return Json(new RegisterReply { success = true });
});
app.MapGet("/validprovidertoken", (HttpContext http) => Json(CaregiverOf(http) is Caregiver c ? new ProviderReply { success = true, provider = c.ToProvider() } : new ProviderReply()));
app.MapGet("/providerapproved", (HttpContext http) =>
{
    var approved = CaregiverOf(http) is Caregiver c ? state.circle.FirstOrDefault(l => l.providerId == c.Id && l.approved) : null;
    return Json(new RegisterReply { success = approved != null, value = approved?.userId.ToString() ?? "" });
});

app.MapGet("/providerlist", (HttpContext http) => UserOf(http) is SeedUser user ? Json(new UserProviderListReply { success = true, userProviders = CircleOf(user.Id) }) : Fail("Invalid token"));
app.MapGet("/myuserlist", (HttpContext http) => CaregiverOf(http) is Caregiver c
    ? Json(new UserListReply { success = true, users = state.users.Where(u => LinkOf(u.Id, c.Id)?.approved == true).Select(u => u.ToUser()).ToList() })
    : Fail("Invalid token"));
app.MapGet("/userproviderlist", (HttpContext http) => MayReach(http, QueryLong(http, "userId"))
    ? Json(new UserProviderListReply { success = true, userProviders = CircleOf(QueryLong(http, "userId")) })
    : Fail("Not in this user's circle"));
app.MapPost("/updateuserprovider", (HttpContext http) =>
{
    long userId = long.TryParse(http.Request.Headers["userId"], out long id) ? id : 0;
    var update = Body<UserProvider>(http);
    var link = LinkOf(userId, update.Id);
    if (!MayReach(http, userId) || link == null)
        return Fail("Caregiver is not in this circle");
    (link.approved, link.isPrimary, link.isTGM, link.priority) = (update.approved, update.isPrimary, update.isTGM, update.priority);
    (link.isGrouped, link.isEmergencyContact, link.ringLength) = (update.isGrouped, update.isEmergencyContact, update.ringLength);
    return Json(new BaseReply { success = true });
});
app.MapGet("/removeUserProvider", (HttpContext http) =>
{
    var link = LinkOf(QueryLong(http, "userId"), QueryLong(http, "providerId"));
    if (!MayReach(http, QueryLong(http, "userId")) || link == null)
        return Fail("Caregiver is not in this circle");
    state.circle.Remove(link);
    return Json(new BaseReply { success = true });
});
app.MapGet("/sendinvite", (HttpContext http) =>
{
    if (!MayReach(http, QueryLong(http, "userId")))
        return Fail("Not in this user's circle");
    const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
    string code;
    do
        code = new string(Enumerable.Range(0, 6).Select(_ => letters[RandomNumberGenerator.GetInt32(letters.Length)]).ToArray());
    while (state.invites.Any(i => i.code == code));
    state.invites.Add(new Invite { code = code, userId = QueryLong(http, "userId"), phone = Query(http, "phone") });
    return Json(new BaseReply { success = true, value = code });
});

app.MapGet("/updateLocation", (HttpContext http) =>
{
    var user = UserOf(http);
    if (user == null || !double.TryParse(Query(http, "longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude)
        || !double.TryParse(Query(http, "latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude))
        return Fail("Invalid token or coordinates");
    (user.longitude, user.latitude, user.locationTime, user.locationRefreshRequested) = (longitude, latitude, DateTime.UtcNow, false);
    return Json(new BaseReply { success = true });
});
app.MapGet("/requestLocationRefresh", (HttpContext http) =>
{
    var users = state.users.Where(u => MayReach(http, u.Id)).ToList();
    users.ForEach(u => u.locationRefreshRequested = true);
    return Json(new BaseReply { success = users.Count > 0, value = users.Count.ToString() });
});
app.MapPost("/notificationregister", (HttpContext http) =>
{
    var installation = Body<DeviceInstallation>(http);
    state.installations[installation.InstallationId] = (Token(http), installation);
    return Json(new BaseReply { success = true });
});
app.MapGet("/notificationunregister", (HttpContext http) =>
    Json(new BaseReply { success = state.installations.TryGetValue(Query(http, "notificationToken"), out var i) && i.Token == Token(http) && state.installations.Remove(Query(http, "notificationToken")) }));

app.MapGet("/setproviderstatus", (HttpContext http) =>
{
    var caregiver = CaregiverOf(http);
    if (caregiver == null || !Enum.TryParse(Query(http, "status"), out ProviderStatus status) || !Enum.IsDefined(status))
        return Fail("Invalid token or status");
    caregiver.status = status;
    return Json(new BaseReply { success = true, value = ((int)caregiver.status).ToString() });
});
string Store(HttpContext http, long userId)
{
    using var bytes = new MemoryStream();
    http.Request.Form.Files["file"].CopyTo(bytes);
    var image = new Image { Id = state.images.Count == 0 ? 1 : state.images.Max(i => i.Id) + 1, userId = userId, data = bytes.ToArray(), captureTime = DateTime.UtcNow };
    image.url = $"{http.Request.Scheme}://{http.Request.Host}/images/{image.Id}";
    image.hash = SHA256.HashData(image.data).ToHex(false);
    state.images.Add(image);
    return image.url;
}
app.MapPost("/setproviderimage", (HttpContext http) =>
{
    if (CaregiverOf(http) is not Caregiver caregiver)
        return Results.Unauthorized();
    caregiver.imageUrl = Store(http, 0);
    return Json(new BaseReply { success = true, value = caregiver.imageUrl });
});
app.MapPost("/uploadimage", (HttpContext http) => UserOf(http) is SeedUser user ? Json(new BaseReply { success = true, value = Store(http, user.Id) }) : Results.Unauthorized());
app.MapGet("/getuserimages", (HttpContext http) => MayReach(http, QueryLong(http, "userId"))
    ? Json(new ImageListReply { success = true, images = state.images.Where(i => i.userId == QueryLong(http, "userId")).Select(i => new ImageReference(i.Id, i.captureTime, i.userId, i.url, i.hash)).ToList() })
    : Fail("Not in this user's circle"));
app.MapGet("/deleteimage", (HttpContext http) => Json(new BaseReply
{
    success = MayReach(http, QueryLong(http, "userId")) && state.images.RemoveAll(i => i.userId == QueryLong(http, "userId") && i.Id == QueryLong(http, "imageId")) > 0,
}));
app.MapGet("/images/{id:long}", (long id) => state.images.FirstOrDefault(i => i.Id == id) is Image image ? Results.Bytes(image.data, "image/jpeg") : Results.NotFound());

// A user's device sees its own calls; a caregiver the calls of every user they may reach. Pages count from 1.
app.MapGet("/getcallhistory", (HttpContext http) =>
{
    if (UserOf(http) == null && CaregiverOf(http) == null)
        return Fail("Invalid token");
    var calls = state.calls.Where(c => MayReach(http, c.userId)).OrderByDescending(c => c.callTime).ToList();
    int page = (int)QueryLong(http, "page"), pageSize = (int)QueryLong(http, "pageSize");
    return Json(new CallHistoryReply { success = true, totalEntries = calls.Count, calls = calls.Skip(Math.Max(0, page - 1) * pageSize).Take(pageSize).Select(c => c.ToCallEntry(state)).ToList() });
});
app.MapGet("/checkincomingcall", (HttpContext http) =>
{
    var call = state.calls.FirstOrDefault(c => c.guid == Query(http, "guid") && !c.completed && MayReach(http, c.userId));
    return Json(new CallHistoryReply { success = call != null, totalEntries = call == null ? 0 : 1, calls = call == null ? null : new List<CallEntry> { call.ToCallEntry(state) } });
});
app.MapGet("/checkcallcompleted", (HttpContext http) =>
{
    var call = state.calls.FirstOrDefault(c => c.guid == Query(http, "guid") && MayReach(http, c.userId));
    return call == null ? Fail("Unknown call") : Json(new BaseReply { success = true, value = call.completed.ToString() });
});

// Settings belong to a user, or to a caregiver (providerId) for the caregiver's own.
List<Setting> SettingsOf(long userId, long providerId) => state.settings.Where(s => s.userId == userId && s.providerId == providerId).Select(s => new Setting(s.name, s.value)).ToList();
void Save(long userId, long providerId, string name, string value)
{
    var setting = state.settings.FirstOrDefault(s => s.userId == userId && s.providerId == providerId && s.name == name);
    if (setting == null)
        state.settings.Add(setting = new StoredSetting { userId = userId, providerId = providerId, name = name });
    setting.value = value;
}
app.MapGet("/settings", (HttpContext http) => UserOf(http) is SeedUser user ? Json(new SettingsReply { success = true, settings = SettingsOf(user.Id, 0) })
    : CaregiverOf(http) is Caregiver c ? Json(new SettingsReply { success = true, settings = SettingsOf(0, c.Id) }) : Fail("Invalid token"));
app.MapGet("/usersettings", (HttpContext http) => MayReach(http, QueryLong(http, "userId"))
    ? Json(new SettingsReply { success = true, settings = SettingsOf(QueryLong(http, "userId"), 0) }) : Fail("Not in this user's circle"));
app.MapPost("/setsetting", (HttpContext http) =>
{
    var request = Body<SaveSettingRequest>(http);
    var (user, caregiver) = (UserOf(http), CaregiverOf(http));
    if (user == null && caregiver == null)
        return Fail("Invalid token");
    Save(user?.Id ?? 0, user == null ? caregiver.Id : 0, request.Name, request.Value);
    return Json(new BaseReply { success = true });
});
app.MapPost("/setusersetting", (HttpContext http) =>
{
    var request = Body<SaveUserSettingRequest>(http);
    if (!MayReach(http, request.UserId))
        return Fail("Not in this user's circle");
    Save(request.UserId, 0, request.Name, request.Value);
    return Json(new BaseReply { success = true });
});

app.Run();

/// <summary>
/// The service's state, as seed.json gives it at start.
/// </summary>
class State
{
    public string apiVersion { get; set; }
    public Dictionary<string, string> appLinks { get; set; } = new();
    public List<string> stunServers { get; set; } = new();
    public List<SeedUser> users { get; set; } = new();
    public List<Caregiver> caregivers { get; set; } = new();
    public List<Link> circle { get; set; } = new();
    public List<Invite> invites { get; set; } = new();
    public List<StoredSetting> settings { get; set; } = new();
    public List<Call> calls { get; set; } = new();
    public List<Image> images { get; set; } = new();
    public Dictionary<string, (string Token, DeviceInstallation Installation)> installations { get; set; } = new();
}

class Person
{
    public long Id { get; set; }
    public string firstName { get; set; }
    public string lastName { get; set; }
    public string imageUrl { get; set; }
    public string phone { get; set; }
    public string email { get; set; }
    public string notificationKey { get; set; }
    public string voipKey { get; set; }
}

class SeedUser : Person
{
    public string activationCode { get; set; }
    public string deviceToken { get; set; }
    public double? longitude { get; set; }
    public double? latitude { get; set; }
    public DateTime? locationTime { get; set; }
    public bool locationRefreshRequested { get; set; }
    public User ToUser() => new User(Id, firstName, lastName, imageUrl, phone, email);
}

class Caregiver : Person
{
    public string token { get; set; }
    public ProviderStatus status { get; set; }
    public Provider ToProvider() => new Provider(Id, firstName, lastName, imageUrl, phone, email);
}

/// <summary>
/// A caregiver's place in a user's circle.
/// </summary>
class Link
{
    public long userId { get; set; }
    public long providerId { get; set; }
    public bool approved { get; set; }
    public bool isPrimary { get; set; }
    public bool isTGM { get; set; }
    public int priority { get; set; }
    public bool isGrouped { get; set; }
    public bool isEmergencyContact { get; set; }
    public RingLength ringLength { get; set; }

    public UserProvider ToUserProvider(Caregiver c) => new UserProvider(c.Id, c.firstName, c.lastName, c.imageUrl, c.phone, c.email,
        approved, isPrimary, isTGM, priority, isGrouped, isEmergencyContact, c.status, ringLength, null);
}

class Invite
{
    public string code { get; set; }
    public long userId { get; set; }
    public string phone { get; set; }
    public bool isTGM { get; set; }
}

class StoredSetting
{
    public long userId { get; set; }
    public long providerId { get; set; }
    public string name { get; set; }
    public string value { get; set; }
}

class Call
{
    public long Id { get; set; }
    public string guid { get; set; }
    public long userId { get; set; }
    public DateTime callTime { get; set; }
    public long? answeredBy { get; set; }
    public bool cancelledByCaller { get; set; }
    public DateTime? startTime { get; set; }
    public bool completed { get; set; }

    public CallEntry ToCallEntry(State state) => new CallEntry(Id, callTime, state.users.First(u => u.Id == userId).ToUser(),
        state.caregivers.FirstOrDefault(c => c.Id == answeredBy)?.ToProvider(), cancelledByCaller, startTime);
}

class Image
{
    public long Id { get; set; }
    public long userId { get; set; }
    public DateTime captureTime { get; set; }
    public string url { get; set; }
    public string hash { get; set; }
    public byte[] data { get; set; }
}
