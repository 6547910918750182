/*
 * Wraps a single communication link record in a holder whose field callers read directly.
 */
namespace EDatevReplicatorSDDInterop
{
    internal class ESortedKVItem
    {
        public EDatevSDDSerializer.BrowseKommunikationsverbindungBasis m_bkv;

        public ESortedKVItem(EDatevSDDSerializer.BrowseKommunikationsverbindungBasis bkv)
        {
            m_bkv = bkv;
        }

    }
}
