/*
 * Presents one SDD contact record as a read-only IECOMContact. Name, company and note values come
 * straight from the record. Addresses are picked by their position in the record's address list.
 * Communication links are read in two ways: by purpose, scanning the whole record, or through the
 * current group of m_KVItems, selected by m_keyCurrent. A caller reads the properties, then checks
 * FurtherProcessingNeeded and calls MoveNextKommunikationsVerbindungsIndex to step to the next
 * group and read again. A read counter appended to EntryID gives each pass a distinct ID.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Datev.Sdd.Data.ClientInterfaces;

namespace EDatevReplicatorSDDInterop
{
    class ECOMContact : EICOMContactLib.IECOMContact
    {
        /// <summary>
        /// The contact record that every getter reads from; the default constructor leaves it null.
        /// </summary>
        private EDatevSDDSerializer.SchnellInformationenKontakt m_sik;
        
        /// <summary>
        /// Stored only when EGlobals.MandantenEnabled() is true at construction, otherwise it stays
        /// null.
        /// </summary>
        private EMandanten m_Mandanten;

        /// <summary>
        /// When true, DisplayName comes from the current communication group rather than from the
        /// record's Bezeichnung.
        /// </summary>
        private bool m_bCommunicationDetailsAsDisplayName;
        /// <summary>
        /// Groups of the record's communication links; the group at m_keyCurrent feeds the
        /// index-based getters, DisplayName and custom0.
        /// </summary>
        private ESortedKVItemsHash m_KVItems;
        /// <summary>
        /// Key of the group being read; MoveNextKommunikationsVerbindungsIndex replaces it with the
        /// first key left after a removal.
        /// </summary>
        private string m_keyCurrent;
        /// <summary>
        /// Number of groups already consumed; EntryID appends it once it is above zero.
        /// </summary>
        private int m_nContactRead;

        /// <summary>
        /// Builds the groups from m_sik, so m_sik and the display-name flag must be assigned before
        /// this runs.
        /// </summary>
        private void Init()
        {
            // Resets the counter so EntryID starts without a suffix.
            m_nContactRead = 0;
            m_KVItems = new ESortedKVItemsHash();
            m_KVItems.Init(m_bCommunicationDetailsAsDisplayName, m_sik);
            m_KVItems.GetFirstKey(out m_keyCurrent);
        }

        public ECOMContact()
        {
            // No record is passed here, so Init builds the groups from a null m_sik.
            m_bCommunicationDetailsAsDisplayName = true;
            Init();
        }

        public ECOMContact(EDatevSDDSerializer.SchnellInformationenKontakt sik, bool bCreateContactForNotiz, ref EMandanten mandanten)
        {
            // The display-name flag is taken from bCreateContactForNotiz.
            m_bCommunicationDetailsAsDisplayName = bCreateContactForNotiz;
            m_sik = sik;
            // Init comes after m_sik is set because it reads the record to build the groups.
            Init();
            if (EGlobals.MandantenEnabled())
                m_Mandanten = mandanten;
        }

        /// <summary>
        /// True while at least one group is left besides the current one, i.e. another pass after
        /// MoveNextKommunikationsVerbindungsIndex has data to read.
        /// </summary>
        public bool FurtherProcessingNeeded()
        {
            return (m_KVItems.Count > 1);
        }

        /// <summary>
        /// Consumes the current group. The removal must come before GetFirstKey, or GetFirstKey
        /// would return the same key again.
        /// </summary>
        public void MoveNextKommunikationsVerbindungsIndex()
        {
            // Each step raises the counter, so the IDs run ID, ID1, ID2 and so on for successive
            // passes.
            ++m_nContactRead;
            m_KVItems.Remove(m_keyCurrent);
            m_KVItems.GetFirstKey(out m_keyCurrent);
        }

        /// <summary>
        /// Looks up a value only in the current group, so the result changes after each
        /// MoveNextKommunikationsVerbindungsIndex call. iIndex is the key that GetLPDAPFieldKey
        /// returns for a field name.
        /// </summary>
        private string GetKommunikationsVerbindungByIndex(KommunikationsMedium medium, int iIndex, bool bNumber = true)
        {
            return m_KVItems.GetCurrentKVByMedium(m_keyCurrent, medium, iIndex, bNumber);
        }

        /// <summary>
        /// Scans all links of the record, not just the current group, so the result is the same on
        /// every pass. The first link whose medium matches and that has a purpose of the given Art
        /// wins. bNumber chooses between its Nummer and its Notiz. Null comes back when there are
        /// no links or none matches.
        /// </summary>
        private string GetKommunikationsVerbindungByArt(KommunikationsMedium medium, VerwendungszweckArt art, bool bNumber = true)
        {
            if (m_sik.Kommunikationsverbindungen == null)
                return null;
            foreach (EDatevSDDSerializer.BrowseKommunikationsverbindungBasis kv in m_sik.Kommunikationsverbindungen)
            {
                // Links without purposes are skipped. The enum is cast to byte because Medium is
                // compared as a byte.
                if (kv.Verwendungszwecke != null && kv.Medium == (byte)medium)
                {
                    foreach (EDatevSDDSerializer.BrowseKommunikationsVerwendungszweckBasis vz in kv.Verwendungszwecke)
                    {
                        if (vz.Art == (ushort)art)
                        {
                            if (bNumber)
                                return (kv.Nummer);
                            else
                                return (kv.Notiz);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a property of the address at position iIndex, in enumeration order, read by name
        /// through reflection. The getters use 0 for business, 1 for private and 2 for other. For
        /// example, with two addresses and iIndex 2 the loop ends without a match and null is
        /// returned. A missing property, a null value or any exception also gives null.
        /// </summary>
        private string GetAddress(string strProperty, int iIndex )
        {
            int i = 0;
            Object objValue;
            try
            {
                if (m_sik.Anschriften != null)
                    foreach (EDatevSDDSerializer.BrowseAnschriftBasis a in m_sik.Anschriften)
                    {
                        // i is incremented on every address, matched or not, so it counts
                        // positions from zero.
                        if (iIndex == i++)
                        {
                            // The property is looked up on the runtime type of the address, so a
                            // subclass's own properties can be found as well.
                            PropertyInfo objectProperty = a.GetType().GetProperty(strProperty);
                            if (objectProperty != null)
                            {
                                objValue = objectProperty.GetValue(a, null);
                                if (objValue != null)
                                    return objValue.ToString();
                                else
                                    return null;
                            }
                            else
                                return null;
                        }
                    }
            }
            catch (System.Exception )
            {
            }
            return null;
        }

        public string AssistantTelephoneNumber
        {
            // Like the other index-based phone getters, this reads from the current group only.
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneAssistant")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string Body
        {
            get { return m_sik.Notiz; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string BusinessAddressCity
        {
            get
            {
                try
                {
                    return GetAddress("Ort", 0);
                }
                catch (System.Exception ) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string BusinessAddressCountry
        {
            get
            {
                try
                {
                    return GetAddress("Land", 0);
                }
                catch (System.Exception ) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string BusinessAddressPostalCode
        {
            get { return GetAddress("PLZ", 0); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        /// <summary>
        /// The state comes from the Person or Unternehmen part of the record, not from an address;
        /// Person is checked first.
        /// </summary>
        public string BusinessAddressState
        {
            get
            {
                try
                {
                    if (m_sik.Person != null)
                        return m_sik.Person.Bundesland;
                    else if (m_sik.Unternehmen != null)
                        return m_sik.Unternehmen.Bundesland;
                }
                catch (System.Exception) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string BusinessAddressStreet
        {
            get { return GetAddress("Strasse", 0); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string CallbackTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneCallback")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string CarTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneCar")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string Company
        {
            get { if (m_sik.Unternehmen != null) return m_sik.Unternehmen.Unternehmensbezeichnung; else return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string CompanyMainTelephoneNumber
        {
            // Taken by purpose from all links, so it does not change between passes.
            get { return GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.Geschäftsleitungstelefon); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string CtiServerUserName
        {
            get { return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string CustomerID
        {
            // Unlike EntryID, this never carries the pass counter.
            get { return m_sik.ID.ToString(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string DatabaseName
        {
            get { return "DATEV SDD"; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string Department
        {
            get { return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string DirectWebLink
        {
            get { return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        /// <summary>
        /// Falls back to Bezeichnung when the flag is off or when the lookup of the current key
        /// yields null.
        /// </summary>
        public string DisplayName
        {
            get {
                if (m_bCommunicationDetailsAsDisplayName)
                {
                    ESortedKVItemGoup item = (ESortedKVItemGoup) m_KVItems[m_keyCurrent];
                    if (item != null)
                        return item.m_strDispayname;
                }
                return m_sik.Bezeichnung; 
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string EMail
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.EMail, EGlobals.GetLPDAPFieldKey("mail")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string EMail2
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.EMail, EGlobals.GetLPDAPFieldKey("mail2")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string EMail3
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.EMail, EGlobals.GetLPDAPFieldKey("mail3")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        /// <summary>
        /// Example: ID "A" on the third pass, with m_nContactRead 2, gives "A2"; the first pass
        /// gives just "A".
        /// </summary>
        public string EntryID
        {
            get
            {
                string s;
                s = m_sik.ID.ToString();
                if (m_nContactRead > 0)
                    s += m_nContactRead.ToString();
                return s; 
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string EntryIDDB
        {
            get { return "DB25"; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string EntryIDStore
        {
            get { return "DATEV_Adressaten"; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string FaxBusiness
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Fax, EGlobals.GetLPDAPFieldKey("facsimileTelephoneNumber")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string FaxHome
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Fax, EGlobals.GetLPDAPFieldKey("otherFacsimileTelephoneNumber")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string FirstName
        {
            get { if (m_sik.Person != null) return m_sik.Person.Vorname; else return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string ISDNTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneISDN")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string JobTitle
        {
            get { if (m_sik.Person != null) return m_sik.Person.TitelAkademischerGrad; else return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string LastName
        {
            get { if (m_sik.Person != null) return m_sik.Person.Nachname; else return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string OfficeRoomNumber
        {
            get { return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string OtherAddressCity
        {
            get {
                try
                {
                    return GetAddress("Ort", 2);
                }
                catch (System.Exception ) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string OtherAddressCountry
        {
            get
            {
                try
                {
                    return GetAddress("Land", 2);
                }
                catch (System.Exception ) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string OtherAddressPostalCode
        {
            get { 
                try
                {
                    // Reads the third address directly via the enumerator; a null collection or
                    // fewer than three addresses ends in the catch and null.
                    var etor = m_sik.Anschriften.GetEnumerator();
                    etor.MoveNext();
                    etor.MoveNext();
                    etor.MoveNext();
                    return etor.Current.PLZ;
                }
                catch (System.Exception ) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string OtherAddressState
        {
            get { return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        /// <summary>
        /// Reads the third address by stepping the enumerator three times, the same way as
        /// OtherAddressPostalCode.
        /// </summary>
        public string OtherAddressStreet
        {
            get
            {
                try
                {
                    var etor = m_sik.Anschriften.GetEnumerator();
                    etor.MoveNext();
                    etor.MoveNext();
                    etor.MoveNext();
                    return etor.Current.Strasse;
                }
                catch (System.Exception ) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string OtherTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneCallback")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PagerTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("pager")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PhoneBusiness
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneNumber")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PhoneBusiness2
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("otherTelephone")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PhoneHome
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("homephone")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PhoneHome2
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("otherHomePhone")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PhoneMobile
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("mobile")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        /// <summary>
        /// Found by purpose, StandardTelefon, across all links rather than in the current group.
        /// </summary>
        public string PrimaryTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.StandardTelefon); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PrivateAddressCity
        {
            get { return GetAddress("Ort", 1); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PrivateAddressCountry
        {
            get
            {
                try
                {
                    return GetAddress("Land", 1);
                }
                catch (System.Exception ) { }
                return null;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PrivateAddressPostalCode
        {
            get { return GetAddress("PLZ", 1); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PrivateAddressState
        {
            get { return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string PrivateAddressStreet
        {
            get { return GetAddress("Strasse", 1); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string RadioTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneRadio")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string SIPAddress
        {
            get { return null; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string TTYTTDTelephoneNumber
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneTTYTTD")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        public string WebPageURL
        {
            get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Internet, EGlobals.GetLPDAPFieldKey("url")); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }
        

        public object GetBinaryFieldValue(string bstrKey)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// custom0 gives the current group's XML, or "" when there is no group for the key. custom1
        /// and custom2 give the Notiz of the first link with the management-phone or standard-phone
        /// purpose, and can be null when none matches. Any other key gives "".
        /// </summary>
        public string GetFieldValue(string bstrKey)
        {
            if (bstrKey == "custom0")
            {
                ESortedKVItemGoup item = (ESortedKVItemGoup) m_KVItems[m_keyCurrent];
                if (item != null)
                {
                    string sss = item.GetXml();
                    return (sss);
                }
                return ("");
            }
            if (bstrKey == "custom1")
            {
                return GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.Geschäftsleitungstelefon, false);
            }
            if (bstrKey == "custom2")
            {
                return GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.StandardTelefon, false);
            }
            return ("");
        }

        public void SetBinaryFieldValue(string bstrKey, object varValue)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void SetFieldValue(string bstrKey, string bstrValue)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
    }
}
