/*
 * Unlike the other request models, it has no JsonProperty attributes, so serialized keys follow
 * the C# names.
 */
using System;


namespace SyvoVo.Models
{
	public class NotificationRequest
	{
		public bool Silent { get; set; } = false;
		public string Text { get; set; } = string.Empty;
		public string Action { get; set; } = string.Empty;
		public string[] Tags { get; set; } = new string[0];
	}
}
