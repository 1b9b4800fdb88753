/*
 * Provider availability states from Available = 0 upward; each Description text equals its member
 * name.
 */
using System.ComponentModel;

namespace SyvoVo
{
	public enum ProviderStatus
	{
		[Description("Available")]
		Available = 0,
		[Description("Unavailable")]
		Unavailable,
		[Description("InCall")]
		InCall,
		[Description("Invalid")]
		Invalid
	}
}
