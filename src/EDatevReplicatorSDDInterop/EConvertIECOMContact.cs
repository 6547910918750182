using System;
using System.Collections;
using System.Collections.Generic;
using EICOMContactLib;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// Base for one source record exposed as a series of COM contacts: each group of communication
    /// connections in _KVItems becomes its own contact, and the caller steps through them with
    /// MoveNextKommunikationsVerbindungsIndex until FurtherProcessingNeeded returns false. Every
    /// setter throws, so the contact is read-only for the caller.
    /// </summary>
    abstract class EConvertIECOMContact : EICOMContactLib.IECOMContact
    {
        /// <summary>
        /// Groups of communication connections that are still unread; the group being exposed right
        /// now is the one under _keyCurrent.
        /// </summary>
        protected ESortedKVItemsHash _KVItems = null;
        /// <summary>
        /// Number of groups already handed out for this record; EntryID appends it so that each
        /// split contact gets its own ID.
        /// </summary>
        protected int _nContactRead = 0;
        protected string _keyCurrent = null;

        /// <summary>
        /// Must run before any property is read, since the getters use _KVItems and _keyCurrent
        /// without checking them for null. Calling it again drops any groups not yet read and
        /// starts the count at zero.
        /// </summary>
        public void Init(string sBezeichnung, EKVEntryList lstEntries)
        {
            _nContactRead = 0;
            _KVItems = new ESortedKVItemsHash();
            _KVItems.Init(sBezeichnung, lstEntries);
            _KVItems.GetFirstKey(out _keyCurrent);
        }

        /// <summary>
        /// Moves on to the next group by removing the current key and taking the new first key. The
        /// order matters: the counter goes up first, so the next contact's EntryID already carries
        /// the suffix. For example, the second group of record "X" gets the ID "X1".
        /// </summary>
        public void MoveNextKommunikationsVerbindungsIndex()
        {
            _nContactRead++;
            _KVItems.Remove(_keyCurrent);
            _KVItems.GetFirstKey(out _keyCurrent);
        }

        /// <summary>
        /// True only while more than one group is left, because the group being exposed now is
        /// still in the table. With one group left this is the last contact for the record; before
        /// Init it returns false.
        /// </summary>
        public bool FurtherProcessingNeeded()
        {
            if (_KVItems == null)
                return false;
            return (_KVItems.Count > 1) ? true : false;
        }


        protected abstract string GetEntryStoreID();
        protected abstract string GetEntryID();

        /// <summary>
        /// Defaults for subclasses: a field the source does not supply comes back as null.
        /// </summary>
        protected virtual string GetAddress(string strProperty, int iIndex) { return null; }
        protected virtual string GetBody() { return null; }
        protected virtual string GetBusinessAddressState() { return null; }
        protected virtual string GetCompany() { return null; }
        protected virtual string GetOtherAddressPostalCode() { return null; }
        protected virtual string GetOtherAddressStreet() { return null; }
        protected virtual string GetJobTitle() { return null; }
        protected virtual string GetDisplayName() { return null; }
        protected virtual string GetFirstName() { return null; }
        protected virtual string GetLastName() { return null; }
        /// <summary>
        /// If a subclass does not override it, the customer ID is the unsuffixed entry ID, so it
        /// stays the same for every split contact of one record.
        /// </summary>
        protected virtual string GetCustomerID() { return GetEntryID(); }
        /// <summary>
        /// Default field names that GetAddress uses for street and country; a subclass overrides
        /// them where its data names the fields differently.
        /// </summary>
        protected virtual string GetStrasse() { return "StrassePostfach"; }
        protected virtual string GetLand() { return "Nation"; }

        #region ---------------- IECOMContact members  ------------------------------------------

        /// <summary>  IOMContact.AssistantTelephoneNumber: Returns the assistant's telephone number for an Contact object. </summary>
        public string AssistantTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneAssistant"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.Body: Returns a string the text in the body of an item. </summary>
        public string Body
        {
            get { return GetBody(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.BusinessAddressCity: Returns the city of the Business Address for a Contact object. </summary>
        public string BusinessAddressCity
        { get { try { return GetAddress("Ort", 0); } catch (Exception) { ; } return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.BusinessAddressCountry: Returns the country of the Business Address for a Contact object. </summary>
        public string BusinessAddressCountry
        { get { try { return GetAddress(GetLand(), 0); } catch (Exception) { ; } return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }


        /// <summary>  IOMContact.BusinessAddressPostalCode: Returns the postal code of the Business Address for a Contact object. </summary>
        public string BusinessAddressPostalCode
        { get { return GetAddress("PLZ", 0); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.BusinessAddressState: Returns the state of the Business Address for a Contact object. </summary>
        public string BusinessAddressState
        { get { try { return GetBusinessAddressState(); } catch (Exception) { ; } return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.BusinessAddressStreet: Returns the business address street address. </summary>
        public string BusinessAddressStreet
        { get { return GetAddress(GetStrasse(), 0); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.CallbackTelephoneNumber: Returns the callback telephone number for an Contact object. </summary>
        public string CallbackTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneCallback"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.CarTelephoneNumber: Returns the car telephone number for an Contact object. </summary>
        public string CarTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneCar"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.Company: Returns a string the name of the company for an Contact object. </summary>
        public string Company
        {
            get { return GetCompany(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.CompanyMainTelephoneNumber: Returns the company's main telephone number. </summary>
        public string CompanyMainTelephoneNumber
        {
            // Both this and PrimaryTelephoneNumber give an empty string, not null, when the option
            // is off. When it is on, the search runs across all remaining groups, not only the
            // current one.
            get { return EGlobals.gbCommunicationDetailsUseStdGl ? GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.Geschäftsleitungstelefon, true) : ""; }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.CtiServerUserName: Not provided, returns null. </summary>
        public string CtiServerUserName
        { get { return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.CustomerID: Returns the customer id for an Contact object. </summary>
        public string CustomerID
        {
            get { return GetCustomerID(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.DatabaseName: Returns the name of the database in which the Contact item is stored. </summary>
        public string DatabaseName
        { get { return "DATEV Basis"; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.Department: Not provided, returns null. </summary>
        public string Department
        { get { return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.DirectWebLink: Not provided, returns null. </summary>
        public string DirectWebLink
        { get { return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.DisplayName: Returns the name by which the Item is displayed. </summary>
        public string DisplayName
        {
            get
            {
                // With the option on, each split contact shows the display name of its own group,
                // so contacts of one record can be told apart. The Count check avoids indexing an
                // empty table, and the code falls back to GetDisplayName when the group is
                // missing.
                if (EGlobals.gbCommunicationDetailsAsDisplayName && _KVItems.Count > 0)
                {
                    ESortedKVItemGoup V = (ESortedKVItemGoup)_KVItems[_keyCurrent];
                    if (V != null)
                        return V._strDispayname;
                }
                return GetDisplayName();
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.EMail: Returns the first e-mail address for an Contact object. </summary>
        public string EMail
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.EMail, EGlobals.GetLPDAPFieldKey("mail"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.EMail2: Returns the second e-mail address for an Contact object. </summary>
        public string EMail2
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.EMail, EGlobals.GetLPDAPFieldKey("mail2"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.EMail3: Returns the third e-mail address for an Contact object. </summary>
        public string EMail3
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.EMail, EGlobals.GetLPDAPFieldKey("mail3"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.EntryID: Returns a string that identifies the item. </summary>
        public string EntryID
        {
            get
            {
                // The first contact of a record keeps the bare ID, because the counter is zero.
                // Later contacts get the counter appended, for example "X1" and "X2".
                string s = GetEntryID();
                if(_nContactRead > 0)
                    s += _nContactRead.ToString();
                return s;
            }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.EntryIDDB: Returns the database id in which the item is located. </summary>
        public string EntryIDDB
        { get { return "DB25"; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.EntryIDStore: Returns the store id in which this item is located. </summary>
        public string EntryIDStore
        {
            get { return GetEntryStoreID(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.FaxBusiness: Returns the business fax number for an Contact object. </summary>
        public string FaxBusiness
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Fax, EGlobals.GetLPDAPFieldKey("facsimileTelephoneNumber"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.FaxHome: Returns the other fax number for an Contact object. </summary>
        public string FaxHome
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Fax, EGlobals.GetLPDAPFieldKey("otherFacsimileTelephoneNumber"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.FirstName: Returns the first name for an Contact object. </summary>
        public string FirstName
        {
            get { return GetFirstName(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.ISDNTelephoneNumber: Returns the ISDN telephone number for an Contact object. </summary>
        public string ISDNTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneISDN"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.JobTitle: Returns a string the job title for an Contact object. </summary>
        public string JobTitle
        {
            get { return GetJobTitle(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.LastName: Returns the last name for an Contact object. </summary>
        public string LastName
        {
            get { return GetLastName(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.OfficeRoomNumber: Not provided, returns null. </summary>
        public string OfficeRoomNumber
        { get { return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.OtherAddressCity: Returns the city of the Other Address for a Contact object. </summary>
        public string OtherAddressCity
        { get { try { return GetAddress("Ort", 2); } catch (Exception) { ; } return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.OtherAddressCountry: Returns the country of the Other Address for a Contact object. </summary>
        public string OtherAddressCountry
        { get { try { return GetAddress(GetLand(), 2); } catch (Exception) { ; } return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.OtherAddressPostalCode: Returns the postal code of the Other Address for a Contact object. </summary>
        public string OtherAddressPostalCode
        {
            get { return GetOtherAddressPostalCode(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.OtherAddressState: Not provided, returns null. </summary>
        public string OtherAddressState
        { get { return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.OtherAddressStreet: Returns the other address street address. </summary>
        public string OtherAddressStreet
        { 
            get { return GetOtherAddressStreet(); }
            set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.OtherTelephoneNumber: Returns the callback telephone number for an Contact object. </summary>
        public string OtherTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneCallback"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PagerTelephoneNumber: Returns the pager telephone number for an Contact object. </summary>
        public string PagerTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("pager"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PhoneBusiness: Returns the business telephone number for an Contact object. </summary>
        public string PhoneBusiness
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneNumber"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PhoneBusiness2: Returns the secondary business telephone number for an Contact object. </summary>
        public string PhoneBusiness2
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("otherTelephone"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PhoneHome: Returns the primary home telephone number for an Contact object. </summary>
        public string PhoneHome
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("homephone"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PhoneHome2: Returns the secondary home telephone number for an Contact object. </summary>
        public string PhoneHome2
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("otherHomePhone"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PhoneMobile: Returns the mobile/cell telephone number for an Contact object. </summary>
        public string PhoneMobile
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("mobile"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PrimaryTelephoneNumber: Returns the contact's primary telephone number. </summary>
        public string PrimaryTelephoneNumber
        { get { return EGlobals.gbCommunicationDetailsUseStdGl ? GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.StandardTelefon, true) : ""; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PrivateAddressCity: Returns the city of the Private Address for a Contact object. </summary>
        public string PrivateAddressCity
        { get { return GetAddress("Ort", 1); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PrivateAddressCountry: Returns the country of the Private Address for a Contact object. </summary>
        public string PrivateAddressCountry
        { get { try { return GetAddress(GetLand(), 1); } catch (Exception) { ; } return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }


        /// <summary>  IOMContact.PrivateAddressPostalCode: Returns the postal code of the Private Address for a Contact object. </summary>
        public string PrivateAddressPostalCode
        { get { return GetAddress("PLZ", 1); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PrivateAddressState: Not provided, returns null. </summary>
        public string PrivateAddressState
        { get { return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.PrivateAddressStreet: Returns the private address street address. </summary>
        public string PrivateAddressStreet
        { get { return GetAddress(GetStrasse(), 1); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.RadioTelephoneNumber: Returns the radio telephone number for an Contact object. </summary>
        public string RadioTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneRadio"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.SIPAddress: Not provided, returns null. </summary>
        public string SIPAddress
        { get { return null; }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.TTYTTDTelephoneNumber: Returns the telecommunications device for the deaf (TDD) or text telephone (TTY) telephone number for an Contact object. </summary>
        public string TTYTTDTelephoneNumber
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Telefon, EGlobals.GetLPDAPFieldKey("telephoneTTYTTD"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.WebPageURL: Returns the URL for the business web site page for an Contact object. </summary>
        public string WebPageURL
        { get { return GetKommunikationsVerbindungByIndex(KommunikationsMedium.Internet, EGlobals.GetLPDAPFieldKey("url"), true); }
          set { throw new System.Exception("The method or operation is not implemented."); }
        }

        /// <summary>  IOMContact.GetBinaryFieldValue: Not supported. </summary>
        public object GetBinaryFieldValue(string bstrKey)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }


        /// <summary>  IOMContact.GetFieldValue: Returns the value of a custom field. </summary>
        public string GetFieldValue(string bstrKey)
        {
            // custom0 gives the current group as XML, or "" if the group is missing. custom1 and
            // custom2 return the note (Notiz) of the first matching connection rather than its
            // number, and they do not depend on gbCommunicationDetailsUseStdGl.
            switch (bstrKey)
            {
                case "custom0":
                    {
                        ESortedKVItemGoup V = (ESortedKVItemGoup)_KVItems[_keyCurrent];
                        return V != null ? V.GetXml() : "";
                    }
                case "custom1":
                    return GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.Geschäftsleitungstelefon, false);
                case "custom2":
                    return GetKommunikationsVerbindungByArt(KommunikationsMedium.Telefon, VerwendungszweckArt.StandardTelefon, false);
            }
            return "";
        }

        /// <summary>  IOMContact.SetBinaryFieldValue: Not supported. </summary>
        public void SetBinaryFieldValue(string bstrKey, object varValue)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>  IOMContact.SetFieldValue: Not supported. </summary>
        public void SetFieldValue(string bstrKey, string bstrValue)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ------------------- Liest aus dem Datenobjekt den gewünschten Wert aus --------------------

        /// <summary>
        /// iIndex is the slot key that EGlobals.GetLPDAPFieldKey returns. Telephone, fax, e-mail
        /// and internet each number their slots from 0, so the medium is needed to pick the right
        /// table.
        /// </summary>
        protected string GetKommunikationsVerbindungByIndex(KommunikationsMedium medium, int iIndex, bool bNumber = true)
        {
            return _KVItems.GetCurrentKVByMedium(_keyCurrent, medium, iIndex, bNumber);
        }

        /// <summary>
        /// Returns the first connection of the given medium whose purpose list contains art,
        /// searching every remaining group in the table's enumeration order and not only the
        /// current group. Returns null when nothing matches.
        /// </summary>
        protected string GetKommunikationsVerbindungByArt(KommunikationsMedium medium, VerwendungszweckArt art, bool bNumber = true)
        {
            foreach (DictionaryEntry item in _KVItems)
            {
                ESortedKVItemGoup IKG = (ESortedKVItemGoup)item.Value;
                if (IKG != null)
                {
                    List<EKVEntry> l = null;
                    switch (medium)
                    {
                        case KommunikationsMedium.Telefon: l = IKG.lstTelefon; break;
                        case KommunikationsMedium.Fax: l = IKG.lstFax; break;
                        case KommunikationsMedium.EMail: l = IKG.lstEMail; break;
                        case KommunikationsMedium.Internet: l = IKG.lstInternet; break;
                    }
                    if (l != null)
                        foreach (EKVEntry entry in l)
                        {
                            if (entry._Verwendungszwecke != null)
                                foreach (int V in entry._Verwendungszwecke)
                                {
                                    if (V == (int)art)
                                    {
                                        return bNumber ? entry.Nummer : entry.Notiz;
                                    }
                                }
                        }
                }
            }
            return null;
        }
        #endregion

    }
}
