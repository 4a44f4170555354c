/*
 * Eight folder view modes, with implicit values from ExtraLargeIcon at 0 to Content at 7. Their
 * order differs from that of ListViewMode.
 */
using System.Collections.Generic;

namespace PritaNix
{
    enum QFolderViewMode
    {
        ExtraLargeIcon,
        LargeIcon,
        Icon,
        SmallIcon,
        List,
        Details,
        Tile,
        Content,
    }
}
