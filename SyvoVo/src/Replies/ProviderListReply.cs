/*
 * Base reply plus a provider list, null until a caller assigns one.
 */
using System.Collections.Generic;

namespace SyvoVo.Replies
{
    public class ProviderListReply : BaseReply
    {
        public List<Provider> providers { get; set; } = null;
    }
}
