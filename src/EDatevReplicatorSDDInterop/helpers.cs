/*
 * Two helpers for communication entries. One tests whether an entry's usage codes mark it as the
 * main connection for its medium. The other orders entries by Reihenfolge for sorting.
 */
using System.Collections.Generic;

namespace EDatevReplicatorSDDInterop
{
    static class helpers
    {
        public static bool IstSpezialVerwendungszweck(List<int> colZwecke, int medium)
        {
            if (colZwecke != null)
            {
                // Gesonderte Kontakt-Behandlung für "wichtigste" Telefon + Handy / Fax + Email, sonst egal
                foreach (int iV in colZwecke)
                {
                    // A telephone counts as special for StandardTelefon or Handy, and each other
                    // medium needs its own matching code. A null list, or a medium outside the
                    // four, yields false.
                    switch (medium)
                    {
                        case (int)KommunikationsMedium.Telefon:
                            if (iV == (int)VerwendungszweckArt.StandardTelefon) return true;
                            if (iV == (int)VerwendungszweckArt.Handy) return true;
                            break;
                        case (int)KommunikationsMedium.Internet:
                            if (iV == (int)VerwendungszweckArt.Internet) return true;
                            break;
                        case (int)KommunikationsMedium.Fax:
                            if (iV == (int)VerwendungszweckArt.Fax) return true;
                            break;
                        case (int)KommunikationsMedium.EMail:
                            if (iV == (int)VerwendungszweckArt.EMail) return true;
                            break;
                    }
                }
            }
            return false;
        }

        public static int CompareKV(EKVEntry x, EKVEntry y)
        {
            // Sorts by ascending Reihenfolge: values 2 and 5 give -3, so the entry with 2 comes
            // first.
            return x.Reihenfolge - y.Reihenfolge;
        }
    }
}
