/*
 * Holds an index, a standard flag and an ordering value for one sorted connection entry.
 */
namespace EDatevReplicatorSDDInterop
{
    class ESortedKVListItem
    {
        public int iIndex;
        public bool bStandard;
        public int iReihenfolge;

        public ESortedKVListItem(int iIdx, bool bStd, int iRhf)
        {
            iIndex = iIdx;
            bStandard = bStd;
            iReihenfolge = iRhf;
        }
    }
}
