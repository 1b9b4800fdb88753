/*
 * Reply that adds a settings list to BaseReply; the list may be null.
 */
using System.Collections.Generic;

namespace SyvoVo.Replies
{
	public class SettingsReply : BaseReply
	{
		public List<Setting>? settings { get; set; }
	}
}
