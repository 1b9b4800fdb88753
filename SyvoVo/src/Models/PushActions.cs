/*
 * Two push actions; ActionB takes the next value, 1.
 */
namespace SyvoVo.Models
{
	public enum PushActions
	{
		ActionA = 0,
		ActionB
	}
}
