/*
 * JSON body pairing a phone with an old password or code and a new password, all of them empty
 * until set.
 */
using Newtonsoft.Json;

namespace SyvoVo.Models
{
	public class ChangePasswordRequest
	{
		[JsonProperty(PropertyName = "phone")]
		public string Phone { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "oldPasswordOrCode")]
		public string OldPasswordOrCode { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "password")]
		public string Password { get; set; } = string.Empty;
	}
}
