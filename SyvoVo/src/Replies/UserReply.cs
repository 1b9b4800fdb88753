/*
 * Reply whose user member starts at default(User) and is not marked nullable.
 */
namespace SyvoVo.Replies
{
	public class UserReply : BaseReply
	{
		public User user { get; set; } = default(User);
	}
}
