/*
 * Registration reply that adds a user, which may be null, to BaseReply.
 */
namespace SyvoVo.Replies
{
	public class RegisterReply : BaseReply
	{
		public User? user { get; set; }
	}
}
