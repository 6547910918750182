/*
 * Builds, from a contact's communication connections, a count per medium code (1, 2, 3, 5 and 6)
 * stored in the Hashtable itself, plus one sorted list per medium that maps a position to the
 * connection's index in the source collection. Init must run first, because it creates the lists
 * and resets the counts. GetSDDIndexForMedium then reads those lists. IstSpezialVerwendungszweck
 * decides which entries are flagged or, for phones, dropped. CompareSortedKVListItem orders each
 * list.
 */
using Datev.Sdd.Data.ClientPlugIn.Base.Exceptions;
using EDatevSDDSerializer;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Datev.Sdd.Data.ClientPlugIn.Base.Objects;
using Datev.Sdd.Data.ClientInterfaces;

namespace EDatevReplicatorSDDInterop
{
    internal class ESortedKVHash : Hashtable
    {
        private List<ESortedKVListItem> m_lstSortedIndizesTelefon;
        private List<ESortedKVListItem> m_lstSortedIndizesEMail;
        private List<ESortedKVListItem> m_lstSortedIndizesInternet;
        private List<ESortedKVListItem> m_lstSortedIndizesFax;
        private List<ESortedKVListItem> m_lstSortedIndizesSonstige;

        /// <summary>
        /// Items with bStandard set sort before all others, and two such items count as equal.
        /// Otherwise Reihenfolge sorts ascending by subtraction, so 3 against 7 gives -4 and the
        /// item with 3 comes first.
        /// </summary>
        private static int CompareSortedKVListItem(ESortedKVListItem x, ESortedKVListItem y)
        {
            if (x.bStandard || y.bStandard)
            {
                if (x.bStandard && y.bStandard)
                    return 0;
                if (x.bStandard)
                    return -1;
                if (y.bStandard)
                    return 1;
            }

            return x.iReihenfolge - y.iReihenfolge;
        }

        /// <summary>
        /// Returns the index into Kommunikationsverbindungen of the connection at position iIndex
        /// in the sorted list for this medium. For example, if the sorted phone list holds items
        /// with iIndex 4 and then 1, position 1 yields 1. Any medium without a list, such as 4,
        /// returns -1.
        /// </summary>
        public int GetSDDIndexForMedium(byte medium, int iIndex)
        {
            try
            {
                switch (medium)
                {
                    case 1:
                        return this.m_lstSortedIndizesTelefon[iIndex].iIndex;
                    case 2:
                        return this.m_lstSortedIndizesEMail[iIndex].iIndex;
                    case 3:
                        return this.m_lstSortedIndizesInternet[iIndex].iIndex;
                    case 5:
                        return this.m_lstSortedIndizesFax[iIndex].iIndex;
                    case 6:
                        return this.m_lstSortedIndizesSonstige[iIndex].iIndex;
                    default:
                        return -1;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns true as soon as any purpose matches the medium: Art 6 or 1 for phone, 2 for
        /// e-mail, 3 for internet, and 5 for fax. A null collection gives false. Medium 6, and any
        /// other medium, always gives false.
        /// </summary>
        private bool IstSpezialVerwendungszweck(BrowseKommunikationsVerwendungszweckBasisCollection colZwecke, byte medium)
        {
            if (colZwecke != null)
            {
                foreach (BrowseKommunikationsVerwendungszweckBasis zweck in (Collection<BrowseKommunikationsVerwendungszweckBasis>)colZwecke)
                {
                    switch (medium)
                    {
                        case 1:
                            if (zweck.Art == 6)
                            {
                                return true;
                            }
                            if (zweck.Art == 1)
                            {
                                return true;
                            }
                            break;
                        case 2:
                            if (zweck.Art == 2)
                            {
                                return true;
                            }
                            break;
                        case 3:
                            if (zweck.Art == 3)
                            {
                                return true;
                            }
                            break;
                        case 5:
                            if (zweck.Art == 5)
                            {
                                return true;
                            }
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Also discards the lists and counts from any earlier call, so calling Init again rebuilds
        /// the state from the given contact.
        /// </summary>
        public void Init(SchnellInformationenKontakt sik)
        {
            // Starts the five handled media at zero, so a medium with no connections still reads
            // as count 0 instead of a missing key.
            this[(byte)1] = 0;
            this[(byte)2] = 0;
            this[(byte)3] = 0;
            this[(byte)5] = 0;
            this[(byte)6] = 0;
            this.m_lstSortedIndizesTelefon = new List<ESortedKVListItem>();
            this.m_lstSortedIndizesEMail = new List<ESortedKVListItem>();
            this.m_lstSortedIndizesInternet = new List<ESortedKVListItem>();
            this.m_lstSortedIndizesFax = new List<ESortedKVListItem>();
            this.m_lstSortedIndizesSonstige = new List<ESortedKVListItem>();
            // The loop index i is the value stored in each item, and GetSDDIndexForMedium later
            // returns it.
            for (int i = 0; i < ((Collection<BrowseKommunikationsverbindungBasis>)((BrowseKontaktExtended)sik).Kommunikationsverbindungen).Count; i++)
            {
                BrowseKommunikationsverbindungBasis browseKommunikationsverbindungBasis = ((BrowseKontaktExtended)sik).Kommunikationsverbindungen[i];
                bool bSpezial = this.IstSpezialVerwendungszweck(browseKommunikationsverbindungBasis.Verwendungszwecke, browseKommunikationsverbindungBasis.Medium);
                switch (browseKommunikationsverbindungBasis.Medium)
                {
                    case 1:
                        // Phone connections with a special purpose are left out of both the list
                        // and the count. Other media keep their special entries and pass the flag
                        // to the item.
                        if (bSpezial)
                        {
                            continue;
                        }
                        this.m_lstSortedIndizesTelefon.Insert(0, new ESortedKVListItem(i, bSpezial, (int)browseKommunikationsverbindungBasis.Reihenfolge));
                        break;
                    case 2:
                        this.m_lstSortedIndizesEMail.Insert(0, new ESortedKVListItem(i, bSpezial, (int)browseKommunikationsverbindungBasis.Reihenfolge));
                        break;
                    case 3:
                        this.m_lstSortedIndizesInternet.Insert(0, new ESortedKVListItem(i, bSpezial, (int)browseKommunikationsverbindungBasis.Reihenfolge));
                        break;
                    case 5:
                        this.m_lstSortedIndizesFax.Insert(0, new ESortedKVListItem(i, bSpezial, (int)browseKommunikationsverbindungBasis.Reihenfolge));
                        break;
                    case 6:
                        this.m_lstSortedIndizesSonstige.Insert(0, new ESortedKVListItem(i, bSpezial, (int)browseKommunikationsverbindungBasis.Reihenfolge));
                        break;
                    default:
                        // Connections with an unhandled medium skip the counting below, so no key
                        // is added for them.
                        continue;
                }
                
                // After the loop, each handled medium's count equals the length of its list.
                if(this.ContainsKey(browseKommunikationsverbindungBasis.Medium))
                {
                    int iAnzahl = (int)this[browseKommunikationsverbindungBasis.Medium];
                    this[browseKommunikationsverbindungBasis.Medium] = iAnzahl + 1;
                }
                else
                {
                    this[browseKommunikationsverbindungBasis.Medium] = 1;
                }
            }
            // The lists are only sorted once they are complete. List.Sort is not stable, so items
            // that compare equal may end up in any order.
            this.m_lstSortedIndizesTelefon.Sort(new Comparison<ESortedKVListItem>(ESortedKVHash.CompareSortedKVListItem));
            this.m_lstSortedIndizesEMail.Sort(new Comparison<ESortedKVListItem>(ESortedKVHash.CompareSortedKVListItem));
            this.m_lstSortedIndizesInternet.Sort(new Comparison<ESortedKVListItem>(ESortedKVHash.CompareSortedKVListItem));
            this.m_lstSortedIndizesFax.Sort(new Comparison<ESortedKVListItem>(ESortedKVHash.CompareSortedKVListItem));
            this.m_lstSortedIndizesSonstige.Sort(new Comparison<ESortedKVListItem>(ESortedKVHash.CompareSortedKVListItem));
        }
    }
}
