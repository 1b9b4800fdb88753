/*
 * Kinds of notification, with None = 0 as the unset value.
 */
namespace SyvoVo.Models
{
	public enum NotificationTypes
	{
		None = 0,
		Ring = 1,
		MissedCall = 2,
		AbortCall = 3
	}
}
