/*
 * Holds the same fields as the requestProviderAccessAsync parameters, plus Email, for sending as
 * JSON. Each JsonProperty attribute fixes the key Newtonsoft writes, whatever the C# name. Strings
 * start empty, so an unset field goes out as "" rather than null.
 */
using Newtonsoft.Json;

namespace SyvoVo.Models
{
	public class AccessRequest
	{
		[JsonProperty(PropertyName = "invitecode")]
		public string InviteCode { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "firstName")]
		public string FirstName { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "lastName")]
		public string LastName { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "phone")]
		public string Phone { get; set; } = string.Empty;
		/// <summary>
		/// DeviceType defaults to 0 and is written as a JSON number.
		/// </summary>
		[JsonProperty(PropertyName = "devicetype")]
		public int DeviceType { get; set; } = 0;
		[JsonProperty(PropertyName = "notificationkey")]
		public string NotificationKey { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "voipkey")]
		public string VoipKey { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "email")]
		public string Email { get; set; } = string.Empty;
	}
}
