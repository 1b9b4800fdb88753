/*
 * Reply carrying a sponsor list that stays null unless it is set.
 */
using System.Collections.Generic;

namespace SyvoVo.Replies
{
	public class SponsorListReply : BaseReply
	{
		public List<Sponsor>? sponsors { get; set; } = null;
	}
}
