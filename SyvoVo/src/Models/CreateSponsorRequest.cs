/*
 * JSON body for a sponsor's name, phone, address, web url and subscription id, each starting as an
 * empty string.
 */
using Newtonsoft.Json;

namespace SyvoVo.Models
{
	public class CreateSponsorRequest
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "phone")]
		public string Phone { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "address")]
		public string Address { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "webUrl")]
		public string WebUrl { get; set; } = string.Empty;
		/// <summary>
		/// The C# property is lowercase, but the attribute still writes the key subscriptionId, so
		/// renaming the property leaves the wire format unchanged.
		/// </summary>
		[JsonProperty(PropertyName = "subscriptionId")]
		public string subscriptionId { get; set; } = string.Empty;
	}
}
