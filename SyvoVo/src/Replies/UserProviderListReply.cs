/*
 * Reply carrying a UserProvider list that stays null unless it is set.
 */
using System.Collections.Generic;

namespace SyvoVo.Replies
{
	public class UserProviderListReply : BaseReply
	{
		public List<UserProvider>? userProviders { get; set; } = null;
	}
}
