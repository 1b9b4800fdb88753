/*
 * Reply carrying a user list that stays null unless it is set.
 */
using System.Collections.Generic;

namespace SyvoVo.Replies
{
	public class UserListReply : BaseReply
	{
		public List<User>? users { get; set; } = null;
	}
}
