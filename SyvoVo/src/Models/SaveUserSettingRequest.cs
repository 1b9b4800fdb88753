/*
 * The same name and value pair as SaveSettingRequest, plus the userId it applies to, which
 * defaults to 0.
 */
using Newtonsoft.Json;

namespace SyvoVo.Models
{
	public class SaveUserSettingRequest
	{
		[JsonProperty(PropertyName = "userId")]
		public long UserId { get; set; } = 0;
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "value")]
		public string Value { get; set; } = string.Empty;
	}
}
