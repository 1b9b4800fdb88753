/*
 * JSON body for account creation. It holds a person's name, phone and email, a second such set
 * under tgm-prefixed keys, and subscription fields. The strings start empty, so none of them
 * serialize as null.
 */
using Newtonsoft.Json;

namespace SyvoVo.Models
{
	public class CreateAccountRequest
	{
		[JsonProperty(PropertyName = "firstName")]
		public string FirstName { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "lastName")]
		public string LastName { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "phone")]
		public string Phone { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "email")]
		public string Email { get; set; } = string.Empty;
		/// <summary>
		/// The C# names capitalize TGM, but the JSON keys are tgmFirstName, tgmLastName, tgmPhone
		/// and tgmEmail.
		/// </summary>
		[JsonProperty(PropertyName = "tgmFirstName")]
		public string TGMFirstName { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "tgmLastName")]
		public string TGMLastName { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "tgmPhone")]
		public string TGMPhone { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "tgmEmail")]
		public string TGMEmail { get; set; } = string.Empty;
		/// <summary>
		/// SubscriptionType starts at 1, not 0, so an untouched request still sends
		/// subscriptionType 1 with subscriptionEnabled false.
		/// </summary>
		[JsonProperty(PropertyName = "subscriptionType")]
		public int SubscriptionType { get; set; } = 1;
		[JsonProperty(PropertyName = "subscriptionEnabled")]
		public bool SubscriptionEnabled { get; set; } = false;
		[JsonProperty(PropertyName = "subscriptionId")]
		public string SubscriptionId { get; set; } = string.Empty;
	}
}
