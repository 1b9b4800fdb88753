/*
 * Describes one device installation as passed to registerDeviceForNotificationsAsync. It holds an
 * id, a platform, push, voip and location channel strings, and a tag list, all keyed in JSON by
 * their attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace SyvoVo.Models
{
	public class DeviceInstallation
	{
		[JsonProperty(PropertyName = "installationId")]
		public string InstallationId { get; set; } = string.Empty;

		[JsonProperty(PropertyName = "platform")]
		public string Platform { get; set; } = string.Empty;

		[JsonProperty(PropertyName = "pushChannel")]
		public string PushChannel { get; set; } = string.Empty;

		[JsonProperty(PropertyName = "voipChannel")]
		public string VoipChannel { get; set; } = string.Empty;

		[JsonProperty(PropertyName = "locationChannel")]
		public string LocationChannel { get; set; } = string.Empty;

		/// <summary>
		/// Tags starts as an empty list, so it serializes as [] and callers can Add to it without a
		/// null check.
		/// </summary>
		[JsonProperty(PropertyName = "tags")]
		public List<string> Tags { get; set; } = new List<string>();
	}
}
