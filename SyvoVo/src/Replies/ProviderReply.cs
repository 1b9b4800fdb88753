/*
 * Base reply carrying a single provider, which may be null and starts null.
 */
namespace SyvoVo.Replies
{
    public class ProviderReply : BaseReply
    {
        public Provider? provider { get; set; } = null;
    }
}
