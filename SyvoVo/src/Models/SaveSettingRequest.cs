/*
 * JSON body for one setting, matching saveSettingAsync's name and value parameters.
 */
using Newtonsoft.Json;

namespace SyvoVo.Models
{
	public class SaveSettingRequest
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "value")]
		public string Value { get; set; } = string.Empty;
	}
}
