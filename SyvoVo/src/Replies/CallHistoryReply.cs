/*
 * Extends the base reply with an entries total and a call list that stays null unless assigned.
 */
using System.Collections.Generic;

namespace SyvoVo.Replies
{
    public class CallHistoryReply : BaseReply
    {
        public int totalEntries { get; set; } = 0;
        public List<CallEntry> calls { get; set; } = null;
    }
}
