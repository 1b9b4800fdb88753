/*
 * Declares the asynchronous contract for a remote web API client. Setup takes a url and an api
 * key, and ApiKey can also be read or set on its own. Base calls check the API version and fetch
 * an app link and STUN servers. The remaining calls cover users, providers, invites, settings,
 * images, call history and notification registration. Most of them take a token string first and
 * return booleans, nullable models, lists, or tuples that pair a flag or number with data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyvoVo.Models;
using SyvoVo.Replies;


namespace SyvoVo
{
	public interface IMFEClientWebAPI
	{
		string ApiKey { get; set; }

		void Setup(string url, string apiKey);

		// Base apis
		Task<bool> checkApiVersion();
		Task<string> getAppLink(int appId);
		Task<string> getStunServers();

		// User apis
		Task<bool> checkPhoneAsync(string phone);
		Task<User?> getUserAsync(string deviceToken);
		Task<User?> registerDeviceAsync(string phone, string authcode, int devicetype, string notificationkey, string voipkey, string deviceToken);
		Task<bool> verifyInvite(string invitecode);
		/// <summary>
		/// Unlike verifyInvite, this also takes the phone and returns the VerifyInviteReply with
		/// the flag, so callers get exists, the names and isTGM.
		/// </summary>
		Task<(bool, VerifyInviteReply)> verifyInvite2(string invitecode, string phone);
		Task<bool> validUserToken(string token);
		Task<Provider?> validProviderToken(string token);
		/// <summary>
		/// The tuple returns a long alongside the approval flag.
		/// </summary>
		Task<(bool, long)> providerApproved(string token);
		Task<List<UserProvider>> getProviderList(string token);
		Task<List<User>> getMyUserList(string token);
		Task<List<UserProvider>> getUserProviderList(string token, long userId);
		Task removeUserProvider(string token, long userId, long providerId);
		Task<bool> updateUserProvider(string token, long userId, UserProvider userProviderIn);
		Task<bool> requestProviderAccessAsync(string invitecode, string phone, string firstName, string lastName, int devicetype, string notificationkey, string voipkey, string deviceToken);
		Task<bool> updateLocation(string token, double longitude, double latitude);
		Task<bool> sendInvite(string token, long userId, string phone);
		Task<bool> callCompleted(string token, string guid);
		Task<bool> registerDeviceForNotificationsAsync(DeviceInstallation install, string deviceToken);
		Task<bool> unregisterDeviceForNotificationsAsync(string notificationId, string deviceToken);
		Task<string> setProviderImageJpg(string token, byte[] image);
		Task<ProviderStatus?> setProviderStatus(string token, ProviderStatus status);
		/// <summary>
		/// The tuple returns an int alongside the CallEntry list for the requested page and
		/// pageSize.
		/// </summary>
		Task<(int, List<CallEntry>)> getCallHistory(string token, int page, int pageSize);
		Task<bool> checkIncomingCall(string token, string guid);
		Task<List<Setting>> getSettingsAsync(string token);
		Task<List<Setting>> getUserSettingsAsync(string token, long userId);
		Task<bool> saveSettingAsync(string token, string name, string value);
		Task<bool> saveUserSettingAsync(string token, long userId, string name, string value);
		Task<string> uploadUserImage(string token, byte[] image);
		Task<bool> deleteUserImage(string token, long userId, long imageId);
        Task<List<ImageReference>> getUserImages(string token, long userId);
		Task<bool> requestLocationRefresh(string token);
	}
}
