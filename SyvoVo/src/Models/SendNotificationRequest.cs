/*
 * JSON body for a notification about a call. It carries the type, the source, destination and
 * ignored device keys, the call guid, user and provider ids, two free string parameters, and a
 * position. Ids and coordinates default to 0, and strings default to empty.
 */
using Newtonsoft.Json;

namespace SyvoVo.Models
{
	public class SendNotificationRequest
	{
		/// <summary>
		/// Newtonsoft writes enums as numbers by default, so an unset type goes out as 0.
		/// </summary>
		[JsonProperty(PropertyName = "notificationType")]
		public NotificationTypes NotificationType { get; set; } = NotificationTypes.None;
		/// <summary>
		/// The C# names end in Key, but the JSON keys end in DeviceId. Match the attribute, not the
		/// property name, when reading payloads.
		/// </summary>
		[JsonProperty(PropertyName = "sourceDeviceId")]
		public string SourceDeviceKey { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "destDeviceId")]
		public string DestDeviceKey { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "ignoreDeviceId")]
		public string IgnoreDeviceKey { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "callGuid")]
		public string CallGuid { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "userId")]
		public long UserId { get; set; } = 0;
		[JsonProperty(PropertyName = "providerId")]
		public long ProviderId { get; set; } = 0;
		[JsonProperty(PropertyName = "param1")]
		public string Param1 { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "param2")]
		public string Param2 { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "longitude")]
		public double Longitude { get; set; } = 0;
		[JsonProperty(PropertyName = "latitude")]
		public double Latitude { get; set; } = 0;
	}
}
