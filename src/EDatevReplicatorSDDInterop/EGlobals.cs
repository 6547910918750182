/*
 * Process-wide static state shared by the server and the converters. It holds the store
 * identifiers, the option flags set from configuration, the filter expression, and tables that map
 * numeric indexes to LDAP-style field names. GetLPDAPFieldKey builds the tables on first use and
 * then looks up the index for a field name.
 */
using System;
using System.Collections;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// Constants
    /// </summary>
    class EGlobals
    {
        public static string DATEV_ADRESSATEN = "DATEV_Adressaten";
        public static string DATEV_INSTITUTIONEN = "DATEV_Institutionen";

        /// <summary>
        /// Each table maps a 0-based index to a field name, and the trailing numbers give each
        /// table's entry count.
        /// </summary>
        public static Hashtable eldapTelefon = null;     //12
        public static Hashtable eldapEmail = null;       //3
        public static Hashtable eldapFax = null;         //2
        public static Hashtable eldapInternet = null;    //1

        /// <summary>
        /// Both flags default to true. Because they are static, a value set while parsing one
        /// configuration stays in effect for later opens and other instances.
        /// </summary>
        public static bool gbCommunicationDetailsUseStdGl = true;
        public static bool gbCommunicationDetailsAsDisplayName = true;

        public static string sFilterExpression = "";

        /// <summary>
        /// sucht die LDAP Schlüssel aus den Hashtables und 
        /// gibt deren Index zurück
        /// </summary>
        /// <param name="sLDAPField"></param>
        /// <returns></returns>
        public static int GetLPDAPFieldKey(string sLDAPField)
        {
            // Searches the telephone, fax, e-mail and internet tables in that order and returns
            // the first matching index. Indexes overlap between tables: "mail" and
            // "telephoneNumber" both give 0, so the medium must be known separately. An unknown
            // name also returns 0.
            InitLDAPFields();
            foreach (int k in eldapTelefon.Keys)
                if (eldapTelefon[k].ToString() == sLDAPField)
                    return k;
            foreach (int k in eldapFax.Keys)
                if (eldapFax[k].ToString() == sLDAPField)
                    return k;
            foreach (int k in eldapEmail.Keys)
                if (eldapEmail[k].ToString() == sLDAPField)
                    return k;
            foreach (int k in eldapInternet.Keys)
                if (eldapInternet[k].ToString() == sLDAPField)
                    return k;
            return 0;
        }

        #region ------------implementation---------------
        public static void InitLDAPFields()
        {
            // wenn die Hashtables schon mit den Schlüsselfeldern initialisiert sind - fertig
            if (eldapTelefon != null)
                return;
            // Only eldapTelefon is tested, so all four tables are built together on the first
            // call.
            eldapTelefon = new Hashtable();
            eldapTelefon[0] = "telephoneNumber";
            eldapTelefon[1] = "otherTelephone";
            eldapTelefon[2] = "homephone";
            eldapTelefon[3] = "otherHomePhone";
            eldapTelefon[4] = "telephoneISDN";
            eldapTelefon[5] = "telephoneCallback";
            eldapTelefon[6] = "telephoneAssistant";
            eldapTelefon[7] = "mobile";
            eldapTelefon[8] = "telephoneCar";
            eldapTelefon[9] = "telephoneRadio";
            eldapTelefon[10] = "pager";
            eldapTelefon[11] = "telephoneTTYTTD";

            eldapEmail = new Hashtable();
            eldapEmail[0] = "mail";
            eldapEmail[1] = "mail2";
            eldapEmail[2] = "mail3";

            eldapFax = new Hashtable();
            eldapFax[0] = "facsimileTelephoneNumber";
            eldapFax[1] = "otherFacsimileTelephoneNumber";

            eldapInternet = new Hashtable();
            eldapInternet[0] = "url";
        }

        #endregion

        #region -------------------- constants --------------------
        public const string NOT_IMPLEMENTED_EXCEPTION = "The method or operation is not implemented.";

        /// <summary>
        /// These equal the entry counts of the four tables above.
        /// </summary>
        public const int KvHandledTelefon = 12;
        public const int KvHandledFax = 2;
        public const int KvHandledEmail = 3;
        public const int KvHandledInternet = 1;

        public const string EMPTYNOTIZ = "<empty notiz>";

        #endregion

        #region -------------------- implementation ---------------
        /// <summary>
        /// Mandanten support is fixed off, so MandantenEnabled always returns false.
        /// </summary>
        private const bool MANDANTEN_ENABLED = false;

        public static bool MandantenEnabled()
        {
            return MANDANTEN_ENABLED;
        }
        #endregion

    }
}
