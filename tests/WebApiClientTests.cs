/*
 * Drives TORTELIOClientWebAPI against an ApiListener and checks both what each call returns and
 * what it sent on the wire. xUnit builds a new instance for each test. Each test therefore gets a
 * fresh listener on its own port, a client pointed at it with API key "key-1", and an empty
 * request log, and Dispose closes the listener. A test first registers replies for the paths it
 * calls. It then reads the recorded request with api.Last to check headers, query values and JSON
 * bodies.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using SyvoVo;
using SyvoVo.Models;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TORTELIOClientWebAPI against the tests' own listener: one test for each group of calls, then
    /// the rules the calls rest on.
    /// </summary>
    public class WebApiClientTests : IDisposable
    {
        /// <summary>
        /// One person record is reused as the user, provider and caller in replies. Its imageUrl
        /// and phone come back through several calls below.
        /// </summary>
        const string Person = """{"Id":5,"firstName":"Ann","lastName":"Lee","imageUrl":"http://img/5","phone":"+15550100","email":"a@x"}""";
        const string Ok = """{"success":true}""";
        readonly ApiListener api = new ApiListener();
        readonly TORTELIOClientWebAPI client;

        public WebApiClientTests() => client = new TORTELIOClientWebAPI(api.Url, "key-1");

        public void Dispose() => api.Dispose();

        [Fact]
        public async Task Service_info()
        {
            api.Reply("/apiversion", "4.1").Reply("/applink", "https://app/7").Reply("/stunservers", "stun:a:3478");

            Assert.True(await client.checkApiVersion());
            Assert.Equal("https://app/7", await client.getAppLink(7));
            // The app id argument goes out as an appid header. The key given to the constructor
            // goes out as an apiKey header.
            Assert.Equal("7", api.Last("/applink").Headers["appid"]);
            Assert.Equal("stun:a:3478", await client.getStunServers());
            Assert.Equal("key-1", api.Last("/stunservers").Headers["apiKey"]);
        }

        [Fact]
        public async Task User_device()
        {
            api.Reply("/checkphone", Ok).Reply("/registeruserdevice", $$"""{"success":true,"user":{{Person}}}""")
               .Reply("/getuser", $$"""{"success":true,"user":{{Person}}}""").Reply("/validusertoken", Ok);

            Assert.True(await client.checkPhoneAsync("+15550100"));
            User? user = await client.registerDeviceAsync("+15550100", "AB12CD", 0, "push", "voip", "dev-1");
            Assert.Equal("Ann", user?.firstName);
            // Registration sends the device token in the query string, while getUserAsync sends it
            // as a header.
            Assert.Equal("dev-1", api.Last("/registeruserdevice").Query["token"]);
            Assert.Equal(5, (await client.getUserAsync("dev-1"))?.Id);
            Assert.Equal("dev-1", api.Last("/getuser").Headers["token"]);
            Assert.True(await client.validUserToken("dev-1"));
        }

        [Fact]
        public async Task Caregiver_access()
        {
            api.Reply("/providerverifyinvite", Ok)
               .Reply("/providerverifyinvite2", """{"success":true,"firstName":"Bo","lastName":"Li","isTGM":true}""")
               .Reply("/providerrequestaccess", Ok)
               .Reply("/validprovidertoken", $$"""{"success":true,"provider":{{Person}}}""")
               .Reply("/providerapproved", """{"success":true,"value":"42"}""");

            Assert.True(await client.verifyInvite("QW12ER"));
            var (found, invite) = await client.verifyInvite2("QW12ER", "+15550100");
            // verifyInvite2 returns a found flag together with the invite details from the reply.
            Assert.True(found && invite.isTGM);
            Assert.Equal("Bo", invite.firstName);
            Assert.True(await client.requestProviderAccessAsync("QW12ER", "+15550100", "Bo", "Li", 0, "push", "", "prov-1"));
            // The access request goes out as a JSON body, not as query values.
            Assert.Contains("\"firstName\":\"Bo\"", api.Last("/providerrequestaccess").Body);
            Assert.Equal("+15550100", (await client.validProviderToken("prov-1"))?.phone);
            // The string "42" in value is parsed into a long and returned alongside the success
            // flag.
            Assert.Equal((true, 42L), await client.providerApproved("prov-1"));
        }

        [Fact]
        public async Task Care_circle()
        {
            string circle = $$"""{"success":true,"userProviders":[{"Id":9,"firstName":"Bo","approved":true,"priority":2}]}""";
            api.Reply("/providerlist", circle).Reply("/userproviderlist", circle)
               .Reply("/myuserlist", $$"""{"success":true,"users":[{{Person}}]}""")
               .Reply("/updateuserprovider", Ok).Reply("/removeUserProvider", Ok).Reply("/sendinvite", Ok);

            Assert.Equal(2, (await client.getProviderList("dev-1"))[0].priority);
            Assert.Equal("Ann", (await client.getMyUserList("prov-1"))[0].firstName);
            var provider = (await client.getUserProviderList("dev-1", 5))[0];
            // userId goes out as a query value here, but as a header for /updateuserprovider
            // below.
            Assert.Equal("5", api.Last("/userproviderlist").Query["userId"]);
            // The with expression copies the received record and changes only ringLength, which
            // the body carries as the number 1.
            Assert.True(await client.updateUserProvider("dev-1", 5, provider with { ringLength = RingLength.Long }));
            Assert.Equal("5", api.Last("/updateuserprovider").Headers["userId"]);
            Assert.Contains("\"ringLength\":1", api.Last("/updateuserprovider").Body);
            // removeUserProvider returns no value, so success here means only that it did not
            // throw.
            await client.removeUserProvider("dev-1", 5, 9);
            Assert.Equal("9", api.Last("/removeUserProvider").Query["providerId"]);
            Assert.True(await client.sendInvite("dev-1", 5, "+15550199"));
            Assert.Equal("+15550199", api.Last("/sendinvite").Query["phone"]);
        }

        [Fact]
        public async Task Location()
        {
            api.Reply("/updateLocation", Ok).Reply("/requestLocationRefresh", Ok);

            Assert.True(await client.updateLocation("dev-1", 12.5, -3.25));
            // The third argument lands in latitude, so the second one is longitude.
            Assert.Equal("-3.25", api.Last("/updateLocation").Query["latitude"]);
            Assert.True(await client.requestLocationRefresh("prov-1"));
        }

        [Fact]
        public async Task Notifications()
        {
            api.Reply("/notificationregister", "").Reply("/notificationunregister", Ok);

            // The reply body is empty, so the true result rests on the 200 status alone.
            Assert.True(await client.registerDeviceForNotificationsAsync(new DeviceInstallation { InstallationId = "inst-1", Platform = "fcm" }, "dev-1"));
            Assert.Contains("\"installationId\":\"inst-1\"", api.Last("/notificationregister").Body);
            Assert.True(await client.unregisterDeviceForNotificationsAsync("inst-1", "dev-1"));
            Assert.Equal("inst-1", api.Last("/notificationunregister").Query["notificationToken"]);
        }

        [Fact]
        public async Task Provider_status_and_image()
        {
            api.Reply("/setproviderstatus", """{"success":true,"value":"1"}""").Reply("/setproviderimage", Ok)
               .Reply("/validprovidertoken", $$"""{"success":true,"provider":{{Person}}}""");

            // The status goes out as its number, 1, and the reply value "1" maps back to
            // Unavailable.
            Assert.Equal(ProviderStatus.Unavailable, await client.setProviderStatus("prov-1", ProviderStatus.Unavailable));
            Assert.Equal("1", api.Last("/setproviderstatus").Query["status"]);
            // The returned URL is the provider's imageUrl from the /validprovidertoken reply,
            // since the upload reply holds none. The upload itself is a multipart form with a
            // token field.
            Assert.Equal("http://img/5", await client.setProviderImageJpg("prov-1", new byte[] { 0xFF, 0xD8 }));
            Assert.Contains("name=token", api.Last("/setproviderimage").Body);
        }

        [Fact]
        public async Task Calls()
        {
            api.Reply("/getcallhistory", $$"""{"success":true,"totalEntries":3,"calls":[{"Id":1,"caller":{{Person}},"cancelledByCaller":true}]}""")
               .Reply("/checkincomingcall", Ok).Reply("/checkcallcompleted", """{"success":true,"value":"True"}""");

            var (total, calls) = await client.getCallHistory("dev-1", 2, 1);
            Assert.Equal(3, total);
            Assert.Equal("Ann", calls[0].caller.firstName);
            // Page 2 goes out as the page query value. The total comes from totalEntries, not from
            // the length of calls.
            Assert.Equal("2", api.Last("/getcallhistory").Query["page"]);
            Assert.True(await client.checkIncomingCall("dev-1", "g-1"));
            // A value of "True" together with success true counts as completed.
            Assert.True(await client.callCompleted("dev-1", "g-1"));
        }

        [Fact]
        public async Task Settings()
        {
            string list = """{"success":true,"settings":[{"name":"volume","value":"7"}]}""";
            api.Reply("/settings", list).Reply("/usersettings", list).Reply("/setsetting", Ok).Reply("/setusersetting", Ok);

            // Setting compares by value, so a new Setting with the same name and value equals the
            // parsed one.
            Assert.Equal(new Setting("volume", "7"), (await client.getSettingsAsync("dev-1"))[0]);
            Assert.Equal("7", (await client.getUserSettingsAsync("prov-1", 5))[0].value);
            Assert.True(await client.saveSettingAsync("dev-1", "volume", "8"));
            // The body holds exactly the name and value, with no token or other fields.
            Assert.Equal("""{"name":"volume","value":"8"}""", api.Last("/setsetting").Body);
            Assert.True(await client.saveUserSettingAsync("prov-1", 5, "volume", "9"));
            Assert.Contains("\"userId\":5", api.Last("/setusersetting").Body);
        }

        [Fact]
        public async Task User_images()
        {
            api.Reply("/uploadimage", "stored")
               .Reply("/getuserimages", """{"success":true,"images":[{"Id":3,"userId":5,"url":"http://img/3","hash":"ab"}]}""")
               .Reply("/deleteimage", Ok);

            // uploadUserImage returns the raw reply text rather than parsing it as JSON.
            Assert.Equal("stored", await client.uploadUserImage("dev-1", new byte[] { 1, 2 }));
            Assert.Equal("http://img/3", (await client.getUserImages("prov-1", 5))[0].url);
            Assert.True(await client.deleteUserImage("prov-1", 5, 3));
            Assert.Equal("3", api.Last("/deleteimage").Query["imageId"]);
        }

        [Fact]
        public async Task Version_rule_blocks_only_a_newer_major()
        {
            api.Reply("/apiversion", "5.0");
            // 5.0 has a newer major version than the client accepts, so the check fails, while 4.1
            // in Service_info passes.
            Assert.False(await client.checkApiVersion());
            api.Reply("/apiversion", "", 500);
            // A failed call still passes the check, so a server that gives no version does not
            // block the client.
            Assert.True(await client.checkApiVersion());
        }

        [Fact]
        public async Task Invite_codes_not_six_long_send_nothing()
        {
            Assert.False(await client.verifyInvite("AB12C"));
            Assert.Equal((false, null), await client.verifyInvite2(null, "+15550100"));
            // A code of five characters, or a null code, fails before any HTTP request is made.
            Assert.Empty(api.Requests);
        }

        [Theory]
        [InlineData(null, "Bo", 0, "voip", "Invalid: Must have Phone Number")]
        [InlineData("+15550100", "", 0, "voip", "Invalid: Must have first name")]
        [InlineData("+15550100", "Bo", 1, "", "Invalid: Must have voip key")]
        public async Task Access_request_fields_are_checked_before_any_request(string? phone, string firstName, int devicetype, string voipkey, string message)
        {
            // Each bad field throws a plain Exception with a fixed message. The voip key is
            // required with devicetype 1, but Caregiver_access shows it may be empty with
            // devicetype 0.
            var ex = await Assert.ThrowsAsync<Exception>(() => client.requestProviderAccessAsync("QW12ER", phone, firstName, "Li", devicetype, "push", voipkey, "prov-1"));
            Assert.Equal(message, ex.Message);
            Assert.Empty(api.Requests);
        }

        [Fact]
        public async Task Codes_are_upper_cased()
        {
            api.Reply("/providerverifyinvite", Ok).Reply("/registeruserdevice", Ok).Reply("/providerrequestaccess", Ok);

            await client.verifyInvite("qw12er");
            await client.registerDeviceAsync("+15550100", "ab12cd", 0, "push", "voip", "dev-1");
            await client.requestProviderAccessAsync("qw12er", "+15550100", "Bo", "Li", 0, "push", "", "prov-1");
            // Lower-case codes are sent upper-cased, whether they travel in the query or in the
            // JSON body.
            Assert.Equal("QW12ER", api.Last("/providerverifyinvite").Query["invitecode"]);
            Assert.Equal("AB12CD", api.Last("/registeruserdevice").Query["authcode"]);
            Assert.Contains("\"invitecode\":\"QW12ER\"", api.Last("/providerrequestaccess").Body);
        }

        [Fact]
        public async Task Valid_user_token_retries_then_gives_up()
        {
            api.Reply("/validusertoken", "", 500);
            var ex = await Assert.ThrowsAsync<Exception>(() => client.validUserToken("dev-1"));
            Assert.Equal("Unable to contact server", ex.Message);
            // Four requests means one first try and three retries before the exception is thrown.
            Assert.Equal(4, api.Requests.Count);
        }

        [Fact]
        public async Task Provider_status_is_accepted_only_from_0_to_2()
        {
            api.Reply("/setproviderstatus", """{"success":true,"value":"3"}""");
            // A reply value outside 0 to 2 gives null instead of a status.
            Assert.Null(await client.setProviderStatus("prov-1", ProviderStatus.Invalid));
            api.Reply("/setproviderstatus", """{"success":true,"value":"2"}""");
            Assert.Equal(ProviderStatus.InCall, await client.setProviderStatus("prov-1", ProviderStatus.InCall));
        }

        [Fact]
        public async Task Call_completed_needs_a_parsable_true()
        {
            api.Reply("/checkcallcompleted", """{"success":true,"value":"yes"}""");
            // "yes" does not parse as a bool, so the result is false even though success is true.
            // Below, a parsable "true" with success false is also false.
            Assert.False(await client.callCompleted("dev-1", "g-1"));
            api.Reply("/checkcallcompleted", """{"success":false,"value":"true"}""");
            Assert.False(await client.callCompleted("dev-1", "g-1"));
        }

        [Fact]
        public async Task Remove_user_provider_throws_the_service_message()
        {
            api.Reply("/removeUserProvider", """{"success":false,"message":"Not in circle"}""");
            var ex = await Assert.ThrowsAsync<Exception>(() => client.removeUserProvider("dev-1", 5, 9));
            // When success is false, the reply's message becomes the exception message.
            Assert.Equal("Not in circle", ex.Message);
        }

        [Fact]
        public async Task Coordinates_go_out_invariant()
        {
            // This clone of the invariant culture uses a comma as the decimal separator, so a
            // culture-bound format would send 12,5.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            var saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = comma;
            try
            {
                api.Reply("/updateLocation", Ok);
                await client.updateLocation("dev-1", 12.5, 0.125);
            }
            finally
            {
                // The original culture is restored even if the call throws, so later tests format
                // numbers normally.
                CultureInfo.CurrentCulture = saved;
            }
            Assert.Equal("12.5", api.Last("/updateLocation").Query["longitude"]);
            Assert.Equal("0.125", api.Last("/updateLocation").Query["latitude"]);
        }

        [Fact]
        public async Task User_provider_list_turns_an_http_error_into_an_empty_list()
        {
            api.Reply("/userproviderlist", "", 500);
            // A 500 reply yields an empty list rather than an exception.
            Assert.Empty(await client.getUserProviderList("dev-1", 5));
        }
    }
}
