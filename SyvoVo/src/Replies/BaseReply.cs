/*
 * Common reply fields, defaulting to unsuccessful with empty message and value strings.
 */
using System;

namespace SyvoVo.Replies
{
    public class BaseReply
    {
        public bool success { get; set; } = false;
        public String message { get; set; } = String.Empty;
        public String value { get; set; } = String.Empty;
    }
}
