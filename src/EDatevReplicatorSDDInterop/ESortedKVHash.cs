using System;
using System.Collections;
using System.Collections.Generic;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// ESortedKVItemGoup
    /// </summary>
    internal class ESortedKVItemGoup
    {
        #region Datafields
        //Zählinstanz für geschachtelte Gruppen
        /// <summary>
        /// _iDepth
        /// </summary>
        public int _iDepth;

        /// <summary>
        /// _strDispayname
        /// </summary>
        public string _strDispayname;

        /// <summary>
        /// lstTelefon
        /// </summary>
        public List<EKVEntry> lstTelefon;
        /// <summary>
        /// lstEMail
        /// </summary>
        public List<EKVEntry> lstEMail;
        /// <summary>
        /// lstInternet
        /// </summary>
        public List<EKVEntry> lstInternet;
        /// <summary>
        /// lstFax
        /// </summary>
        public List<EKVEntry> lstFax;
        #endregion

        #region Constructor
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="strDispayname"></param>
        public ESortedKVItemGoup(string strDispayname)
        {
            // Depth starts at 1 so that the first overflow group split off this one is keyed at 1
            // or higher in the caller's table.
            _iDepth = 1;
            _strDispayname = strDispayname;
            lstTelefon = new List<EKVEntry>();
            lstEMail = new List<EKVEntry>();
            lstInternet = new List<EKVEntry>();
            lstFax = new List<EKVEntry>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="ski"></param>
        public void Add(EKVEntry ski)
        {
            // Each entry is inserted at the front, so before Sort runs the lists hold entries in
            // reverse order of arrival. Media outside the four known kinds are dropped without
            // notice.
            switch (ski.Medium)
            {
                case (byte)KommunikationsMedium.Telefon:
                    lstTelefon.Insert(0, ski);
                    break;
                case (byte)KommunikationsMedium.Fax:
                    lstFax.Insert(0, ski);
                    break;
                case (byte)KommunikationsMedium.EMail:
                    lstEMail.Insert(0, ski);
                    break;
                case (byte)KommunikationsMedium.Internet:
                    lstInternet.Insert(0, ski);
                    break;
                default:
                    break;
            }// end switch
        }// end method

        /// <summary>
        /// GetXml
        /// </summary>
        /// <param name="medium"></param>
        /// <returns></returns>
        private string GetXml(byte medium)
        {
            Hashtable eldap = null;
            List<EKVEntry> lst = null;

            // An unknown medium leaves lst null, so the loop below throws; only the four known
            // kinds are ever passed from the public GetXml.
            switch (medium)
            {
                case (byte)KommunikationsMedium.Telefon:
                    lst = lstTelefon;
                    eldap = EGlobals.eldapTelefon;
                    break;
                case (byte)KommunikationsMedium.Fax:
                    lst = lstFax;
                    eldap = EGlobals.eldapFax;
                    break;
                case (byte)KommunikationsMedium.EMail:
                    lst = lstEMail;
                    eldap = EGlobals.eldapEmail;
                    break;
                case (byte)KommunikationsMedium.Internet:
                    lst = lstInternet;
                    eldap = EGlobals.eldapInternet;
                    break;
            }// end switch
        
            string str = "";
            for (int i = 0; i < lst.Count; i++)
            {
                // The field name is looked up by position, so the i-th entry of a kind takes the
                // i-th field name of that kind. The field tables must have at least as many slots
                // as the caps in SubstractOdds allow (12, 2, 3, 1).
                string strLdap = (string)eldap[i];
                EKVEntry kve = lst[i];
                // Values and notes are XML-escaped, so a note containing '<' or '&' stays text.
                str += "<item>\n";
                str = str + "\t<field>" + strLdap + "</field>\n";
                str = str + "\t<value>" + System.Security.SecurityElement.Escape(kve.Nummer) + "</value>\n";
                str = str + "\t<medium>" + kve.Medium.ToString() + "</medium>\n";
                str = str + "\t<note>" + System.Security.SecurityElement.Escape(kve.Notiz) + "</note>\n";
                str += "</item>\n";
            }// end for
            return str;
        }// end method

        /// <summary>
        /// GetXml
        /// </summary>
        /// <returns></returns>
        public string GetXml()
        {
            // The field tables are refreshed before every export because GetXml(byte) reads them
            // by index.
            EGlobals.InitLDAPFields();
            string all;
            all = "<Kommunikationsverbindungen>\n";
            // The fixed order here (phone, fax, e-mail, web) sets the order of the items in the
            // output.
            all += GetXml((byte)KommunikationsMedium.Telefon);
            all += GetXml((byte)KommunikationsMedium.Fax);
            all += GetXml((byte)KommunikationsMedium.EMail);
            all += GetXml((byte)KommunikationsMedium.Internet);
            all += "\n</Kommunikationsverbindungen>";
            return all;
        }// end method

        /// <summary>
        /// Cuts every kind down to its cap (12 phones, 2 faxes, 3 e-mails, 1 web address) and moves
        /// the rest into a new group under the same display name, which it then cuts in turn.
        /// </summary>
        public void SubstractOdds(int iDepth, ref Hashtable hsh)
        {
            // A group's depth is one more than the iDepth it is given, so the groups split off one
            // after another are keyed 1 + iDepth, 2 + iDepth and so on.
            _iDepth += iDepth;
            ESortedKVItemGoup ski;
            ski = new ESortedKVItemGoup(_strDispayname);

            bool bStop = false;

            // Example: 15 phones keep entries 0 to 11 here, and entries 12 to 14 go to the new
            // group.
            int iTelefon = EGlobals.KvHandledTelefon;
            int iFax = EGlobals.KvHandledFax;
            int iEMail = EGlobals.KvHandledEmail;
            int iInternet = EGlobals.KvHandledInternet;


            //Beschränkung der Telefonnummern (max 12)
            if (iTelefon < lstTelefon.Count)
            {
                List<EKVEntry> tmplst = lstTelefon.GetRange(iTelefon, lstTelefon.Count - iTelefon);
                ski.lstTelefon.AddRange(tmplst);
                lstTelefon.RemoveRange(iTelefon, lstTelefon.Count - iTelefon);
                bStop = true;
            }// end if

            //Beschränkung der Faxnummern (max 2)
            if (iFax < lstFax.Count)
            {
                List<EKVEntry> tmplst = lstFax.GetRange(iFax, lstFax.Count - iFax);
                ski.lstFax.AddRange(tmplst);
                lstFax.RemoveRange(iFax, lstFax.Count - iFax);
                bStop = true;
            }// end if
            //Beschränkung der E-Mail-Adressen (max 3)
            if (iEMail < lstEMail.Count)
            {
                List<EKVEntry> tmplst = lstEMail.GetRange(iEMail, lstEMail.Count - iEMail);
                ski.lstEMail.AddRange(tmplst);
                lstEMail.RemoveRange(iEMail, lstEMail.Count - iEMail);
                bStop = true;
            }// end if
            //Beschränkung der Internet-Homepages (max 1)
            if (iInternet < lstInternet.Count)
            {
                List<EKVEntry> tmplst = lstInternet.GetRange(iInternet, lstInternet.Count - iInternet);
                ski.lstInternet.AddRange(tmplst);
                lstInternet.RemoveRange(iInternet, lstInternet.Count - iInternet);
                bStop = true;
            }// end if

            // The overflow group is stored under the current depth and cut in turn.
            if (bStop)
            {
                hsh[_iDepth] = ski;
                ski.SubstractOdds(_iDepth, ref hsh);
            }// end if
        }// end method

        /// <summary>
        /// Sorting runs after the split, so the choice of which entries stay in the group depends
        /// on insertion order, not on sort order.
        /// </summary>
        public void Sort()
        {
            lstTelefon.Sort(helpers.CompareKV);
            lstEMail.Sort(helpers.CompareKV);
            lstInternet.Sort(helpers.CompareKV);
            lstFax.Sort(helpers.CompareKV);
        }// end method
        #endregion
    }// end class

    /// <summary>
    /// Groups of contact entries keyed by upper-cased, trimmed note, or by "&lt;empty notiz&gt;".
    /// Overflow groups are added under GUID keys.
    /// </summary>
    internal class ESortedKVItemsHash : Hashtable
    {
        #region Public Methods

        public void Init(string Bezeichnung, EKVEntryList lstEntries)
        {
            for (int i = 0; i < lstEntries.Count; i++)
            {
                EKVEntry ent = lstEntries[i];
                // All entries fall into this one key unless notes are used as display names and
                // the note is non-empty.
                string strCheckName = "<empty notiz>";

                if (EGlobals.gbCommunicationDetailsAsDisplayName)
                {
                    //Communikationsdetails in Hashkeys verwenden
                    if (ent.Notiz != null)
                    {
                        if (ent.Notiz.Length > 0)
                        {
                            strCheckName = ent.Notiz.ToUpper().Trim();
                        }// end if
                    }// end if
                }// end if
                if (ContainsKey(strCheckName))
                {
                    ((ESortedKVItemGoup)this[strCheckName]).Add(ent);
                }// end if
                else
                {
                    // The group keeps the note as it was first seen (not upper-cased) as its
                    // display name. Entries whose notes differ only in case or surrounding spaces
                    // share this group.
                    string strVal = Bezeichnung;

                    //Kommunikationsdetails als DisplayName verwenden
                    if (EGlobals.gbCommunicationDetailsAsDisplayName)
                    {
                        if (strCheckName != "<empty notiz>")
                        {
                            strVal = ent.Notiz;
                        }
                    }

                    ESortedKVItemGoup ski = new ESortedKVItemGoup(strVal);
                    ski.Add(ent);
                    Add(strCheckName, ski);
                }// end else
            }// end for

            // Overflow is split off before sorting, so the caps apply to entries in reverse order
            // of arrival.
            HandleOdds();

            //Alle Key Value Items innerhalb der einzelnen Gruppen sortieren
            foreach (string strKey in this.Keys)
            {
                ESortedKVItemGoup ski = (ESortedKVItemGoup)this[strKey];
                if (ski != null)
                {
                    ski.Sort();
                }// end if
            }// end foreach
        }// end method

        private void HandleOdds()
        {
            Hashtable hshNew = new Hashtable();

            //Überflüssige Telefonnummern, Faxnummern, E-Mails etc. in neue Keys einsortieren
            // Each group's overflow groups are keyed after those already in hshNew.
            foreach (string strKey in this.Keys)
            {
                ((ESortedKVItemGoup)this[strKey]).SubstractOdds(hshNew.Count, ref hshNew);
            }// end foreach

            //Neue Hashtable zusammensetzen
            foreach (int iKey in hshNew.Keys)
            {
                // A fresh GUID key keeps overflow groups from colliding with note keys or with
                // each other.
                this[System.Guid.NewGuid().ToString()] = hshNew[iKey];
            }// end foreach
        }// end method

        /// <summary>
        /// Hashtable order is unspecified, so "first" means any key; it returns false only when the
        /// table is empty.
        /// </summary>
        public bool GetFirstKey(out string keyFirst)
        {
            keyFirst = "";
            if (Keys.Count > 0)
            {
                IEnumerator tmp = Keys.GetEnumerator();
                bool b = tmp.MoveNext();
                if (b)
                {
                    keyFirst = tmp.Current.ToString();
                    return true;
                }// end if
            }// end if
            return false;
        }// end method

        /// <summary>
        /// iIndex counts only the entries not skipped by the filter, so it is a position among the
        /// visible entries, not among all entries. Out-of-range indexes, unknown keys and unknown
        /// media return "".
        /// </summary>
        public string GetCurrentKVByMedium(string key, KommunikationsMedium medium, int iIndex, bool bNumber)
        {
            ESortedKVItemGoup ski = (ESortedKVItemGoup)this[key];
            if (ski == null)
            {
                return "";
            }// end if

            List<EKVEntry> lst;
            switch (medium)
            {
                case KommunikationsMedium.Telefon:
                    lst = ski.lstTelefon;
                    break;
                case KommunikationsMedium.Fax:
                    lst = ski.lstFax;
                    break;
                case KommunikationsMedium.EMail:
                    lst = ski.lstEMail;
                    break;
                case KommunikationsMedium.Internet:
                    lst = ski.lstInternet;
                    break;
                default:
                    return "";
            }// end switch

            int iNewIndex = 0;

            for (int i = 0; i < lst.Count; i++)
            {
                EKVEntry kVE = lst[i];
                //Das folgende if-Statement überspringt in der Liste alle Telefonnummern mit Spezial-Verwendungszweck,
                //wenn gbCommunicationDetailsUseStdGl == true ist.
                if (EGlobals.gbCommunicationDetailsUseStdGl == true && medium == KommunikationsMedium.Telefon && helpers.IstSpezialVerwendungszweck(kVE._Verwendungszwecke, kVE.Medium))
                {
                    continue;
                }// end if

                if (iIndex == iNewIndex++)
                {
                    if (bNumber)
                    {
                        return kVE.Nummer;
                    }
                    else
                    {
                        return kVE.Notiz;
                    }
                }// end if
            }// end for
            return "";
        }// end method
        #endregion
    }// end class
}// end namespace
