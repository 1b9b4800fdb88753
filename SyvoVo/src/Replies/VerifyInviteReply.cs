/*
 * Invite check result: whether the invite exists, the invitee's names, and isTGM.
 */
namespace SyvoVo.Replies
{
	public class VerifyInviteReply : BaseReply
	{
		public bool exists { get; set; }
		public string firstName { get; set; }
		public string lastName { get; set; }
		public bool isTGM { get; set; }
	}
}
