/*
 * Base reply plus an image reference list that stays null until assigned.
 */
using System.Collections.Generic;

namespace SyvoVo.Replies
{
    public class ImageListReply : BaseReply
    {
        public List<ImageReference> images { get; set; } = null;
    }
}
