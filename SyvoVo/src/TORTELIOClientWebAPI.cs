/*
 * Wraps a remote HTTP API in async methods for version checks, device registration, invites,
 * provider and user lists, settings, images, location, status and call state. Each call opens its
 * own HttpClient and adds ApiKey, and usually a device token, as request headers. It then builds
 * the URL from the Url prefix and parses the JSON reply into a reply type whose success flag
 * decides the result. Setup, called by the constructor, must have set Url and ApiKey before any
 * call. Each method handles failure its own way: it throws, returns an empty default, returns
 * false or returns null.
 */
using System;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using SyvoVo.Replies;
using SyvoVo.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Web;

namespace SyvoVo;

/// <summary>
/// Instance state is the four string properties, all starting empty. The request methods do not
/// depend on each other, except setProviderImageJpg, which calls validProviderToken after its
/// upload.
/// </summary>
public class TORTELIOClientWebAPI : IMFEClientWebAPI
{
    /// <summary>
    /// Highest server major version that checkApiVersion accepts: a server reporting 5.x gives
    /// false, and 4.x or lower gives true.
    /// </summary>
    public static int MAJOR_VERSION = 4;
    public static int MINOR_VERSION = 0;

    public string Username { get; set; } = string.Empty;
    /// <summary>
    /// Sent with every request, as a header in most methods and as a multipart form field in the
    /// two image uploads. Several methods throw before any request if it is empty.
    /// </summary>
    public string ApiKey { get; set; } = string.Empty;
    /// <summary>
    /// Used as the prefix of every request. Each path is appended starting with a slash, so a
    /// trailing slash here would give a doubled slash in each URL.
    /// </summary>
    public string Url { get; set; } = string.Empty;
    public string DeviceId { get; set; }= string.Empty;

    /// <summary>
    /// Does no network work; it only stores the two values through Setup.
    /// </summary>
    public TORTELIOClientWebAPI(string url, string apiKey)
    {
       Setup(url, apiKey);
    }

    /// <summary>
    /// Can be called again later to point the same instance at another server or key. Each method
    /// reads Url and ApiKey when it runs, so the change takes effect on the next request.
    /// </summary>
    public void Setup(string url, string apiKey)
    {
        Url = url;
        ApiKey = apiKey;
    }

    /// <summary>
    /// Asks the server for its version text and returns false only when that call succeeds and the
    /// major part is greater than MAJOR_VERSION. A network failure, empty text or an unparsable
    /// version all return true.
    /// </summary>
    public async Task<bool> checkApiVersion()
    {
        try
        {
            // A new HttpClient is created and disposed for this one request, so headers added to
            // it never carry over into other calls.
            using(var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("apiKey", ApiKey);

                string url = $"{Url}/apiversion";
                var version = await client.GetStringAsync(url);

                if (!string.IsNullOrEmpty(version))
                {
                    var major = 0;
                    var minor = 0;

                    // "5.2" splits into "5" and "2" and gives false against major 4. "4.7" or "3"
                    // gives true. "abc" fails to parse, leaves major at 0 and gives true.
                    var parts = version.Split('.');

                    if (parts.Length > 0)
                    {
                        _ = int.TryParse(parts[0], out major);
                    }

                    if (parts.Length > 1)
                    {
                        _ = int.TryParse(parts[1], out minor);
                    }

                    if (major > MAJOR_VERSION)
                        return false;

                    if (minor < MINOR_VERSION)
                        return true;

                    return true;
                }
            }
        }
        catch (Exception)
        {
        }

        // Reached after any exception or an empty version string, so an unreachable server is
        // treated as compatible.
        return true;
    }

    /// <summary>
    /// Sends the app id as an "appid" header rather than in the query and returns the raw reply
    /// text. Any failure, including an error status, returns an empty string.
    /// </summary>
    public async Task<string> getAppLink(int id)
    {
        try
        {
            using(var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("apiKey", ApiKey);
                client.DefaultRequestHeaders.Add("appid", id.ToString());

                string url = $"{Url}/applink";
                return await client.GetStringAsync(url);
            }
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Returns the server's reply text unparsed. An error or an unreachable server gives an empty
    /// string, which callers cannot tell apart from an empty reply.
    /// </summary>
    public async Task<string> getStunServers()
    {
        try
        {
            using(var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("apiKey", ApiKey);

                string url = $"{Url}/stunservers";
                return await client.GetStringAsync(url);
            }
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// A failed request does not map to false here. False means the server answered without
    /// success, while any exception is replaced by a generic one.
    /// </summary>
    public async Task<bool> checkPhoneAsync(string phone)
    {
        try
        {
            using(var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("apiKey", ApiKey);

                // The phone number is URL-encoded so characters such as '+' reach the server
                // intact instead of being read as a space.
                string url = $"{Url}/checkphone?phone={HttpUtility.UrlEncode(phone)}";
                var result = await client.GetStringAsync(url);

                // Json.NET returns null for empty text, and the null-conditional check on the next
                // line then gives false instead of throwing.
                BaseReply? reply = JsonConvert.DeserializeObject<BaseReply>(result);

                if (reply?.success == true)
                    return true;

                return false;
            }
        }
        catch (Exception)
        {
        }

        // Only reached from the catch block, since the try returns on both branches; the original
        // exception is discarded.
        throw new Exception("Unable to process request");
    }

    /// <summary>
    /// There is no try block, so an error status surfaces as an HttpRequestException and bad JSON
    /// as a Json.NET exception. Null is returned only for an empty reply, a null deserialization or
    /// a reply whose user is null.
    /// </summary>
    public async Task<User?> getUserAsync(string deviceToken)
    {
        if (string.IsNullOrEmpty(deviceToken))
            throw new Exception("Invalid: Must have deviceToken");
            
        using(var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            // The device token goes in a header, so it never appears in the URL.
            client.DefaultRequestHeaders.Add("token", deviceToken);
            result = await client.GetStringAsync($"{Url}/getuser");

            if (!string.IsNullOrEmpty(result))
            {
                UserReply? response = JsonConvert.DeserializeObject<UserReply>(result);

                if (response != null)
                {
                    return response.user;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Registers this device for a phone number using an activation code. The three required values
    /// are checked before any request, while the notification and VoIP keys may be empty.
    /// </summary>
    public async Task<User?> registerDeviceAsync(string phone, string authcode, int devicetype, string notificationkey, string voipkey, string deviceToken)
    {
        if (string.IsNullOrEmpty(phone))
            throw new Exception("Invalid: Must have Phone Number");

        if (string.IsNullOrEmpty(authcode))
            throw new Exception("Invalid: Must have activation code");
            
        if (string.IsNullOrEmpty(deviceToken))
            throw new Exception("Invalid: Must have Device Token");

        using(var client = new HttpClient())
        {
            var result = string.Empty;

            // Each value is URL-encoded before it goes into the query string, so characters such
            // as '&' or '=' cannot split parameters.
            phone = HttpUtility.UrlEncode(phone);
            deviceToken = HttpUtility.UrlEncode(deviceToken);
            // The activation code is upper-cased before encoding, so "ab12cd" and "AB12CD" send
            // the same value.
            authcode = HttpUtility.UrlEncode(authcode.ToUpper());
            notificationkey = HttpUtility.UrlEncode(notificationkey);
            voipkey = HttpUtility.UrlEncode(voipkey);

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            // devicetype is an int and goes in unencoded; every other value was encoded above.
            result = await client.GetStringAsync($"{Url}/registeruserdevice?phone={phone}&authcode={authcode}&devicetype={devicetype}&notificationkey={notificationkey}&voipkey={voipkey}&token={deviceToken}");

            if (!string.IsNullOrEmpty(result))
            {
                RegisterReply? response = JsonConvert.DeserializeObject<RegisterReply>(result);

                if (response != null)
                {
                    // A reply that parses but reports no success gives null, the same as an empty
                    // reply.
                    if (response.success)
                        return response.user;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// A null code or any length other than six returns false without a request. For null, the
    /// comparison becomes null != 6, which is true.
    /// </summary>
    public async Task<bool> verifyInvite(string invitecode)
    {
        if (invitecode?.Length != 6)
            return false;

        using(var client = new HttpClient())
        {
            var result = string.Empty;
            // Upper-casing first means the server sees one form of the code regardless of how it
            // was typed.
            invitecode = HttpUtility.UrlEncode(invitecode.ToUpper());
                
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            result = await client.GetStringAsync($"{Url}/providerverifyinvite?invitecode={invitecode}");

            if (!string.IsNullOrEmpty(result))
            {
                BaseReply? response = JsonConvert.DeserializeObject<BaseReply>(result);

                if (response != null)
                {
                    if (response.success)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same length rule as verifyInvite, but on success it returns the parsed
    /// VerifyInviteReply along with true, and it also sends the phone number.
    /// </summary>
    public async Task<(bool,VerifyInviteReply?)> verifyInvite2(string invitecode, string phone)
    {
        if (invitecode?.Length != 6)
            return (false,null);

        using (var client = new HttpClient())
        {
            var result = string.Empty;

            invitecode = HttpUtility.UrlEncode(invitecode.ToUpper());
            // The phone is upper-cased before encoding as well; digits and '+' are unchanged by
            // this.
            phone = HttpUtility.UrlEncode(phone.ToUpper());
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            result = await client.GetStringAsync($"{Url}/providerverifyinvite2?invitecode={invitecode}&phone={phone}");

            if (!string.IsNullOrEmpty(result))
            {
                VerifyInviteReply? response = JsonConvert.DeserializeObject<VerifyInviteReply>(result);

                if (response != null)
                {
                    if (response.success)
                        return (true, response);
                }
            }
        }

        return (false, null);
    }

    /// <summary>
    /// Checks each required field before contacting the server and throws on the first one missing.
    /// The fields then travel as a JSON body, not in the URL, so they are not URL-encoded.
    /// </summary>
    public async Task<bool> requestProviderAccessAsync(string invitecode, string? phone, string firstName, string lastName, int devicetype, string notificationkey, string voipkey, string deviceToken)
    {
        if (string.IsNullOrEmpty(phone))
            throw new Exception("Invalid: Must have Phone Number");

        if (string.IsNullOrEmpty(firstName))
            throw new Exception("Invalid: Must have first name");

        if (string.IsNullOrEmpty(lastName))
            throw new Exception("Invalid: Must have last name");

        if (string.IsNullOrEmpty(invitecode))
            throw new Exception("Invalid: Must have Invite code");

        if (string.IsNullOrEmpty(deviceToken))
            throw new Exception("Invalid: Must have Device Token");

        if (string.IsNullOrEmpty(notificationkey))
            throw new Exception("Invalid: Must have notification key");

        // The VoIP key is required only for device type 1; any other type accepts an empty one.
        if (devicetype == 1 && string.IsNullOrEmpty(voipkey))
            throw new Exception("Invalid: Must have voip key");

        using (var client = new HttpClient())
        {
            var result = string.Empty;
            invitecode = invitecode.ToUpper();

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            // The device token goes in a header, while the rest of the request goes in the body.
            client.DefaultRequestHeaders.Add("token", deviceToken);

            var request = new AccessRequest
            {
                InviteCode = invitecode,
                Phone = phone,
                FirstName = firstName,
                LastName = lastName,
                DeviceType = devicetype,
                NotificationKey = notificationkey,
                VoipKey = voipkey
            };

            // SendAsync throws on an error status, and there is no try block here, so that failure
            // reaches the caller instead of returning false.
            result = await SendAsync(client, HttpMethod.Post, $"/providerrequestaccess", JsonConvert.SerializeObject(request));

            if (!string.IsNullOrEmpty(result))
            {
                RegisterReply? response = JsonConvert.DeserializeObject<RegisterReply>(result);

                if (response != null)
                {
                    if (response.success)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Makes up to four attempts, each limited to three seconds, with a one-second pause after
    /// every failed attempt. An exception, an empty reply or a reply that deserializes to null all
    /// count as failures. A parsed reply returns its success flag at once, so false means the
    /// server rejected the token, while the final exception means no parsed reply came back. The
    /// worst case is about 16 seconds before the throw.
    /// </summary>
    public async Task<bool> validUserToken(string token)
    {
        if (string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        int tries = 0;

        while (tries < 4)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(3);

                    var result = string.Empty;

                    client.DefaultRequestHeaders.Add("apiKey", ApiKey);
                    client.DefaultRequestHeaders.Add("token", token);
                    result = await client.GetStringAsync($"{Url}/validusertoken");

                    if (!string.IsNullOrEmpty(result))
                    {
                        RegisterReply? response = JsonConvert.DeserializeObject<RegisterReply>(result);

                        if (response != null)
                        {
                            return response.success;
                        }
                    }
                }
            }
            catch
            {
                // Just continue loop
            }

            // The delay also runs after the fourth failure, so the throw below comes one second
            // after the last attempt.
            await Task.Delay(1000);

            tries++;
        }

        throw new Exception("Unable to contact server");
    }

    /// <summary>
    /// Uses the same four-try loop as validUserToken but sets no timeout, so each attempt can wait
    /// up to HttpClient's default of 100 seconds. A parsed reply ends the loop: success returns its
    /// provider, otherwise null. Only repeated failures to get a parsed reply lead to the
    /// exception.
    /// </summary>
    public async Task<Provider?> validProviderToken(string token)
    {
        if (string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        int tries = 0;

        while(tries < 4)
        {
            try { 
                using(var client = new HttpClient())
                {
                    var result = string.Empty;

                    client.DefaultRequestHeaders.Add("apiKey", ApiKey);
                    client.DefaultRequestHeaders.Add("token", token);
                    result = await client.GetStringAsync($"{Url}/validprovidertoken");

                    if (!string.IsNullOrEmpty(result))
                    {
                        ProviderReply? response = JsonConvert.DeserializeObject<ProviderReply>(result);

                        if (response != null)
                        {
                            if (response.success)
                                return response.provider;

                            // An unsuccessful reply returns null at once rather than retrying,
                            // since the server has answered.
                            return null;
                        }
                    }
                }
            }
            catch
            {
                // Just continue loop
            }

            await Task.Delay(1000);

            tries++;
        }

        throw new Exception("Unable to contact server");
    }

    /// <summary>
    /// Returns (true, id) when the server reports the provider approved, parsing the id from the
    /// reply's value text. An empty or unsuccessful reply gives (false, 0), and an error status
    /// throws.
    /// </summary>
    public async Task<(bool,long)> providerApproved(string token)
    {
        if (string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        using(var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);
            result = await client.GetStringAsync($"{Url}/providerapproved");

            if (!string.IsNullOrEmpty(result))
            {
                RegisterReply? response = JsonConvert.DeserializeObject<RegisterReply>(result);

                if (response != null)
                {
                    if (response.success)
                    {
                        // The parse result is ignored: "1234" gives 1234, but a missing or
                        // non-numeric value leaves userId at 0 while true is still returned.
                        long.TryParse(response.value, out long userId);
                        return (true,userId);
                    }
                }
            }
        }

        return (false, 0);
    }

    /// <summary>
    /// Any outcome other than a parsed success gives a new empty list. On success the reply's own
    /// list is returned as it arrived.
    /// </summary>
    public async Task<List<UserProvider>> getProviderList(string token)
    {
        if (string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        using (var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);
            result = await client.GetStringAsync($"{Url}/providerlist");

            if (!string.IsNullOrEmpty(result))
            {
                UserProviderListReply? response = JsonConvert.DeserializeObject<UserProviderListReply>(result);

                if (response != null)
                {
                    if (response.success)
                    {
                        return response.userProviders;
                    }
                }
            }
        }

        return new List<UserProvider>();
    }

    /// <summary>
    /// Follows the same pattern as getProviderList against the myuserlist endpoint, returning User
    /// entries.
    /// </summary>
    public async Task<List<User>> getMyUserList(string token)
    {
        if (string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        using (var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);
            result = await client.GetStringAsync($"{Url}/myuserlist");

            if (!string.IsNullOrEmpty(result))
            {
                UserListReply? response = JsonConvert.DeserializeObject<UserListReply>(result);

                if (response != null)
                {
                    if (response.success)
                    {
                        return response.users;
                    }
                }
            }
        }

        return new List<User>();
    }

    /// <summary>
    /// Returns true only when the server confirms the update. An empty or unsuccessful reply gives
    /// false, and an error status throws.
    /// </summary>
    public async Task<bool> updateLocation(string token, double longitude, double latitude)
    {
        if(string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        using (var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);
            // The coordinates are formatted in the invariant culture, so 12.5 goes out as "12.5"
            // whatever the device's decimal separator.
            result = await client.GetStringAsync(FormattableString.Invariant($"{Url}/updateLocation?longitude={longitude}&latitude={latitude}"));

            if (!string.IsNullOrEmpty(result))
            {
                BaseReply? response = JsonConvert.DeserializeObject<BaseReply>(result);

                if (response != null)
                {
                    if (response.success)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Signals the outcome only through exceptions. Success returns normally, an unsuccessful reply
    /// throws with the server's message, and an empty or unparsable reply throws a generic one.
    /// </summary>
    public async Task removeUserProvider(string token, long userId, long providerId)
    {
        if(string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        using (var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);
            result = await client.GetStringAsync($"{Url}/removeUserProvider?userId={userId}&providerId={providerId}");

            if (!string.IsNullOrEmpty(result))
            {
                BaseReply? response = JsonConvert.DeserializeObject<BaseReply>(result);

                if (response != null)
                {
                    if (response.success)
                        return;

                    throw new Exception(response.message);
                }
            }
        }

        throw new Exception("Unable to remove provider");
    }

    /// <summary>
    /// Goes through the private GetStringAsync rather than HttpClient's, so an error status is
    /// logged and yields an empty list instead of an exception.
    /// </summary>
    public async Task<List<UserProvider>> getUserProviderList(string token, long userId)
    {
        if (string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        using (var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            // The full request URL, including userId, is written to the debug log before the call.
            SyneTec.Services.DebugLog.Debug($"{Url}/userproviderlist?userId={userId}");
            result = await GetStringAsync(client, $"{Url}/userproviderlist?userId={userId}");
            

            if (!string.IsNullOrEmpty(result))
            {
                UserProviderListReply? response = JsonConvert.DeserializeObject<UserProviderListReply>(result);

                if (response != null)
                {
                    if (response.success)
                    {
                        return response.userProviders;
                    }

                    // The server's message is logged, and the method falls through to the empty
                    // list.
                    SyneTec.Services.DebugLog.Debug("Error: " + response.message);
                }
            }
        }

        return new List<UserProvider>();
    }

    /// <summary>
    /// Posts the UserProvider as JSON with the target userId in a header. Any exception, including
    /// an error status from SendAsync, is logged and turned into false.
    /// </summary>
    public async Task<bool> updateUserProvider(string token, long userId, UserProvider userProviderIn)
    {
        if(string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        try
        {
            using (var client = new HttpClient())
            {
                var result = string.Empty;

                client.DefaultRequestHeaders.Add("Accept", "application/json");
                // HTTP header names are case-insensitive, so "apikey" reaches the server the same
                // way "apiKey" does in other methods.
                client.DefaultRequestHeaders.Add("apikey", ApiKey);
                client.DefaultRequestHeaders.Add("token", token);
                client.DefaultRequestHeaders.Add("userId", userId.ToString());

                result = await SendAsync(client, HttpMethod.Post, $"/updateuserprovider", JsonConvert.SerializeObject(userProviderIn));

                if (!string.IsNullOrEmpty(result))
                {
                    BaseReply? response = JsonConvert.DeserializeObject<BaseReply>(result);

                    if (response != null)
                    {
                        if (response.success)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        catch(Exception ex)
        {
            SyneTec.Services.DebugLog.Error(ex);
        }

        return false;
    }

    /// <summary>
    /// Asks the server to send an invite to a phone number for userId, with the phone URL-encoded.
    /// An empty or unsuccessful reply gives false, and an error status throws.
    /// </summary>
    public async Task<bool> sendInvite(string token, long userId, string phone)
    {
        if(string.IsNullOrEmpty(token))
            throw new Exception("Invalid Device Token");

        using (var client = new HttpClient())
        {
            var result = string.Empty;

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);
            result = await client.GetStringAsync($"{Url}/sendinvite?userId={userId}&phone={HttpUtility.UrlEncode(phone)}");

            if (!string.IsNullOrEmpty(result))
            {
                BaseReply? response = JsonConvert.DeserializeObject<BaseReply>(result);

                if (response != null)
                {
                    if (response.success)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike HttpClient.GetStringAsync, this returns an empty string after logging the status code
    /// instead of throwing on an error status.
    /// </summary>
    private async Task<string> GetStringAsync(HttpClient client, string url)
    {
        // This adds to the passed client's default headers, so it affects any later request made
        // with the same client.
        client.DefaultRequestHeaders.Add("Accept", "application/json");

        HttpResponseMessage response = await client.GetAsync(url);

        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadAsStringAsync();
        }

        SyneTec.Services.DebugLog.Debug("HTTP Error: " + response.StatusCode.ToString());
        return string.Empty;
    }

    /// <summary>
    /// Builds an absolute URI by joining Url and requestUri. It attaches the JSON as a UTF-8
    /// application/json body when the JSON is not empty, and returns the reply text.
    /// </summary>
    private async Task<string> SendAsync(HttpClient client, HttpMethod requestType, string requestUri, string jsonRequest)
    {
        // new Uri throws a UriFormatException if Url is empty or not absolute, before anything is
        // sent.
        var request = new HttpRequestMessage(requestType, new Uri(Url+requestUri));

        if (!string.IsNullOrEmpty(jsonRequest))
            request.Content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");

        // ConfigureAwait(false) lets the rest of this method continue without returning to the
        // caller's synchronization context.
        var response = await client.SendAsync(request)
        .ConfigureAwait(false);

        // An error status throws HttpRequestException here, so callers only see reply text for
        // success codes.
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadAsStringAsync();
    }
    
    /// <summary>
    /// Posts the installation as JSON and returns true whenever the request succeeds. The reply
    /// body is not inspected, so the result reflects only the HTTP status. Only ApiKey is checked
    /// beforehand, not deviceToken.
    /// </summary>
    public async Task<bool> registerDeviceForNotificationsAsync(DeviceInstallation install , string deviceToken)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");

        using (var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("Accept", "application/json");
            client.DefaultRequestHeaders.Add("apikey", ApiKey);
            client.DefaultRequestHeaders.Add("token", deviceToken);

            await SendAsync(client, HttpMethod.Post, $"/notificationregister", JsonConvert.SerializeObject(install));
        }

        return true;
    }

    /// <summary>
    /// The notification id is URL-encoded into the query. False means the reply was unsuccessful or
    /// parsed to null, while an error status throws.
    /// </summary>
    public async Task<bool> unregisterDeviceForNotificationsAsync(string notificationId, string token)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            notificationId = HttpUtility.UrlEncode(notificationId);

            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/notificationunregister?notificationToken={notificationId}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<BaseReply>(result);
            if (response?.success == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uploads the image as a multipart form with ApiKey and token as form fields rather than
    /// headers, then calls validProviderToken to read the provider's new imageUrl. Any exception,
    /// from the upload or from that retry loop giving up, is swallowed and the result is an empty
    /// string.
    /// </summary>
    public async Task<string> setProviderImageJpg(string token, byte[] imageData)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");

        string result = string.Empty;

        try
        {
            using(var client = new HttpClient())
            {
                using(var multipartFormContent = new MultipartFormDataContent()) 
                {                            
                    var byteContent = new ByteArrayContent(imageData);
                    byteContent.Headers.ContentType = new("multipart/form-data");

                    multipartFormContent.Add(new StringContent(ApiKey), "apiKey");
                    multipartFormContent.Add(new StringContent(token), "token");
                    multipartFormContent.Add(byteContent, "file", "userimage.jpg");

                    var url = $"{Url}/setproviderimage";

                    var response = await client.PostAsync(new Uri(url), multipartFormContent);

                    response.EnsureSuccessStatusCode();

                    // The upload reply is read but not used; the image URL comes from the provider
                    // lookup that follows.
                    await response.Content.ReadAsStringAsync();

                    // This lookup may retry up to four times, so the method can keep running well
                    // after the upload itself succeeded.
                    var provider = await validProviderToken(token);
                    result = provider?.imageUrl ?? string.Empty;
                }
            }
        }
        catch(Exception)
        {
        }

        return result;
    }
    
    /// <summary>
    /// Status values are only accepted back in the range 0 to 2, Available to InCall. Invalid,
    /// anything else, a value that will not parse, or an unsuccessful reply all give null.
    /// </summary>
    public async Task<ProviderStatus?> setProviderStatus(string token, ProviderStatus status)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            // The status goes out as its integer value, so a status whose value is 1 is sent as
            // status=1.
            var url = $"{Url}/setproviderstatus?status={(int)status}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<BaseReply>(result);
            if (response?.success == true)
            {
                // The server echoes the stored status as integer text in value; "1" parses to 1
                // and is cast back to the enum if it passes the range check.
                if (int.TryParse(response.value, out int ival))
                {
                    if (ival >= (int)ProviderStatus.Available && ival < (int)ProviderStatus.Invalid)
                        return (ProviderStatus)ival;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Requests one page of call history and returns the server's total entry count together with
    /// that page's entries. An unsuccessful or null reply gives (0, empty list), and page and
    /// pageSize are passed to the server unchanged.
    /// </summary>
    public async Task<(int, List<CallEntry>)> getCallHistory(string token , int page, int pageSize)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/getcallhistory?page={page}&pageSize={pageSize}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<CallHistoryReply>(result);
            if (response?.success == true)
            {
                return (response.totalEntries, response.calls);
            }
        }

        return (0, new List<CallEntry>());
    }

    /// <summary>
    /// Parses the reply as a CallHistoryReply but reads only its success flag, which becomes the
    /// result; an error status throws.
    /// </summary>
    public async Task<bool> checkIncomingCall(string token , string callGuid)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/checkincomingcall?guid={callGuid}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<CallHistoryReply>(result);
            if (response?.success == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the settings only when the reply succeeds and carries a non-null list; every other
    /// parsed outcome gives an empty list.
    /// </summary>
    public async Task<List<Setting>> getSettingsAsync(string token)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/settings";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<SettingsReply>(result);
            if (response?.success == true && response?.settings != null)
            {
                return response.settings;
            }
        }

        return new List<Setting>();
    }

    /// <summary>
    /// Applies the same rules as getSettingsAsync, but for the settings of one userId.
    /// </summary>
    public async Task<List<Setting>> getUserSettingsAsync(string token, long userId)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/usersettings?userId={userId}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<SettingsReply>(result);
            if (response?.success == true && response?.settings != null)
            {
                return response.settings;
            }
        }

        return new List<Setting>();
    }

    /// <summary>
    /// Posts the name and value as a JSON body. An error status throws from SendAsync, while an
    /// empty or unsuccessful reply gives false.
    /// </summary>
    public async Task<bool> saveSettingAsync(string token, string name, string value)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var request = new SaveSettingRequest
            {
                Name = name,
                Value = value
            };

            var result = await SendAsync(client, HttpMethod.Post, "/setsetting", JsonConvert.SerializeObject(request));

            if (!string.IsNullOrEmpty(result))
            {
                var response = JsonConvert.DeserializeObject<BaseReply>(result);

                if (response?.success == true)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Works like saveSettingAsync, but the request also carries the userId whose setting is
    /// changed.
    /// </summary>
    public async Task<bool> saveUserSettingAsync(string token, long userId, string name, string value)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var request = new SaveUserSettingRequest
            {
                UserId = userId,
                Name = name,
                Value = value
            };

            var result = await SendAsync(client, HttpMethod.Post, "/setusersetting", JsonConvert.SerializeObject(request));

            if (!string.IsNullOrEmpty(result))
            {
                var response = JsonConvert.DeserializeObject<BaseReply>(result);

                if (response?.success == true)
                {
                    return true;
                }
            }

            return false;
        }
    }


    /// <summary>
    /// Builds the same multipart form as setProviderImageJpg but returns the raw reply text of the
    /// upload itself. Any exception, including an error status, returns an empty string.
    /// </summary>
    public async Task<string> uploadUserImage(string token, byte[] imageData)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");

        string result = string.Empty;

        try
        {
            using(var client = new HttpClient())
            {
                using(var multipartFormContent = new MultipartFormDataContent()) 
                {                            
                    var byteContent = new ByteArrayContent(imageData);
                    byteContent.Headers.ContentType = new("multipart/form-data");

                    multipartFormContent.Add(new StringContent(ApiKey), "apiKey");
                    multipartFormContent.Add(new StringContent(token), "token");
                    multipartFormContent.Add(byteContent, "file", "userimage.jpg");

                    var url = $"{Url}/uploadimage";

                    var response = await client.PostAsync(new Uri(url), multipartFormContent);

                    response.EnsureSuccessStatusCode();

                    result = await response.Content.ReadAsStringAsync();
                }
            }
        }
        catch(Exception)
        {
        }

        return result;
    }

    /// <summary>
    /// Returns the server's success flag directly when the reply parses. False can therefore mean
    /// either a refused delete or an empty reply.
    /// </summary>
    public async Task<bool> deleteUserImage(string token, long userId, long imageId)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/deleteimage?userId={userId}&imageId={imageId}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<BaseReply>(result);
            if (response != null)
                return response.success;
        }

        return false;
    }

    /// <summary>
    /// On success the reply's own image list is returned; otherwise the result is a new empty list.
    /// </summary>
    public async Task<List<ImageReference>> getUserImages(string token, long userId)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/getuserimages?userId={userId}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<ImageListReply>(result);
            if (response?.success == true)
            {
                return response.images;
            }
        }

        return new List<ImageReference>();
    }

    /// <summary>
    /// Returns true only for a successful reply; an error status throws, and an empty or
    /// unsuccessful reply gives false.
    /// </summary>
    public async Task<bool> requestLocationRefresh(string token)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            var url = $"{Url}/requestLocationRefresh";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<BaseReply>(result);
            if (response?.success == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reports whether the call is complete by parsing the reply's value as a boolean.
    /// bool.TryParse ignores case, so "true" and "True" give true. An unsuccessful reply, a missing
    /// value or text such as "yes" gives false.
    /// </summary>
    public async Task<bool> callCompleted(string token, string guid)
    {
        if(string.IsNullOrEmpty(ApiKey)) throw new Exception("Invalid: Application Key not set");
        if(string.IsNullOrEmpty(token)) throw new Exception("Invalid Token");

        using(var client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("apiKey", ApiKey);
            client.DefaultRequestHeaders.Add("token", token);

            // The guid is URL-encoded before it goes into the query string.
            guid = HttpUtility.UrlEncode(guid);

            var url = $"{Url}/checkcallcompleted?guid={guid}";
            var result = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<BaseReply>(result);
            if (response?.success == true)
            {
                if (bool.TryParse(response.value, out bool completed))
                {
                    return completed;
                }
            }
        }

        return false;
    }
}
