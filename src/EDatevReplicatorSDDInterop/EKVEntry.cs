/*
 * One communication connection entry: a medium code, the number as given and normalized, a note,
 * an ordering value, and usage codes compared against VerwendungszweckArt values.
 */
using System.Collections.Generic;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// Kommunikationsverbindungs-Eintrag
    /// </summary>
    class EKVEntry
    {
        public List<int> _Verwendungszwecke;   // eine Liste von Verwendungszweck-Integer-Werten
        public int Reihenfolge;
        public int Medium;
        public string Nummer;
        public string NormierteNummer;
        public string Notiz;

        public EKVEntry()
        {
            Reihenfolge = 0;
            Medium = 0;
            Nummer = "";
            NormierteNummer = "";
            Notiz = "";
            _Verwendungszwecke = new List<int>();
        }

        public EKVEntry(int nMed, string sNum, string sNorm, string sNote, List<int> lstVerwendungszwecke)
        {
            Medium = nMed;
            Nummer = sNum;
            NormierteNummer = sNorm;
            Notiz = sNote;
            // A null list becomes an empty one, so _Verwendungszwecke is never null here. A
            // supplied list is kept by reference.
            _Verwendungszwecke = new List<int>();
            if (lstVerwendungszwecke != null)
                _Verwendungszwecke = lstVerwendungszwecke;
        }
    }
}
