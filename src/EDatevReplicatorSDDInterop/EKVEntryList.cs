using System.Collections.Generic;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// Liste von Kommunikationsverbindungen
    /// </summary>
    /// 
    class EKVEntryList : List<EKVEntry>
    {
        /// <summary>
        /// Named list type for the connections of one record.
        /// </summary>
        public EKVEntryList() { }
    }
}
