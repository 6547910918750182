/*
 * Exercises the server's read side in process: opening the store, walking contacts to the null
 * one, reaching them by position, the two configuration flags, and how record fields and numbers
 * are mapped. Most tests share one store of a person, a person with noted numbers, and an
 * institution.
 */
using System.Linq;
using System.Xml.Linq;
using EICOMContactLib;
using Xunit;
using Server = EDatevReplicatorSDDInterop.EDatevReplicatorSDDInterop;

public class ContactSourceTests
{
    const string Person = "3F2504E0-4F89-11D3-9A0C-0305E82C3301";
    const string Noted = "16FD2706-8BAF-433B-82EB-8C7FADA847DA";

    /// <summary>
    /// Under the defaults, Noted's two numbers, noted Büro and Privat, give two contacts, so the
    /// walk yields Person, Noted, Noted1 and 9198.
    /// </summary>
    static void UsePersonNotedAndInstitution()
    {
        Store.Use(
            Store.Kontakt(Person, "Meier, Anna", 1, Store.Anschrift("HA", "Hauptstraße 1", "90402", "Nürnberg"),
                Store.Kommunikation(2, "anna.meier@example.org"))
            + Store.Kontakt(Noted, "Schmidt, Peter", 1, "",
                Store.Kommunikation(1, "030 555100", "Büro", 1), Store.Kommunikation(1, "0170 5551234", "Privat")),
            Store.Telefonie("9198", "Finanzamt Nürnberg-Nord", "", Store.Kommunikation(1, "0911 3998-0")));
    }

    [Fact]
    public void OpenAndWalk_ContactsThenInstitutionsThenNull()
    {
        UsePersonNotedAndInstitution();
        IContactSrv2 srv = Store.Open();

        var contacts = Store.Walk(srv, c => new
        {
            c.EntryIDStore, c.EntryID, c.FirstName, c.LastName, c.Company,
            c.BusinessAddressStreet, c.BusinessAddressPostalCode, c.BusinessAddressCity, c.EMail,
        });

        // Contacts from DATEV_Adressaten come before institutions from DATEV_Institutionen, and a
        // record's extra contact takes its ID with a counter appended.
        Assert.Equal(new[] { "DATEV_Adressaten", "DATEV_Adressaten", "DATEV_Adressaten", "DATEV_Institutionen" }, contacts.Select(c => c.EntryIDStore));
        Assert.Equal(new[] { Person, Noted, Noted + "1", "9198" }, contacts.Select(c => c.EntryID));
        var person = contacts[0];
        Assert.Equal("Anna", person.FirstName);
        Assert.Equal("Meier", person.LastName);
        // The Langname is split at the comma into last and first name, while Company keeps it
        // whole.
        Assert.Equal("Meier, Anna", person.Company);
        Assert.Equal("Hauptstraße 1", person.BusinessAddressStreet);
        Assert.Equal("90402", person.BusinessAddressPostalCode);
        Assert.Equal("Nürnberg", person.BusinessAddressCity);
        Assert.Equal("anna.meier@example.org", person.EMail);
        Assert.Equal(E_RESULT_CODES.eOK, srv.CloseSourceDatabase());
    }

    /// <summary>
    /// A server made without COM and never opened answers eFALSE with a null contact, and leaves a
    /// message for GetLastError.
    /// </summary>
    [Fact]
    public void GetContactFirst_BeforeOpen_FailsWithLastError()
    {
        IContactSrv2 srv = new Server();
        IECOMContact contact;

        Assert.Equal(E_RESULT_CODES.eFALSE, srv.GetContactFirst(out contact));

        Assert.Null(contact);
        string error;
        srv.GetLastError(out error);
        Assert.False(string.IsNullOrEmpty(error));
    }

    /// <summary>
    /// Positions count from 0 in walk order: 2 is Noted's second contact and 3 the institution,
    /// while 4 (one past the last) and -1 both give eINDEXOUTOFRANGE with a null contact.
    /// </summary>
    [Fact]
    public void GetContactAt_PositionOfTheWalk_OutOfRangePastIt()
    {
        UsePersonNotedAndInstitution();
        IContactSrv2 srv = Store.Open();
        Store.Walk(srv, c => c.EntryID);
        IECOMContact contact;

        Assert.Equal(E_RESULT_CODES.eOK, srv.GetContactAt(2, out contact));
        Assert.Equal(Noted + "1", contact.EntryID);
        Assert.Equal(E_RESULT_CODES.eOK, srv.GetContactAt(3, out contact));
        Assert.Equal("9198", contact.EntryID);
        Assert.Equal(E_RESULT_CODES.eINDEXOUTOFRANGE, srv.GetContactAt(4, out contact));
        Assert.Null(contact);
        Assert.Equal(E_RESULT_CODES.eINDEXOUTOFRANGE, srv.GetContactAt(-1, out contact));
        Assert.Null(contact);
    }

    [Fact]
    public void Configuration_FlagsOff_OneContactPerRecordAndNoStandardNumber()
    {
        UsePersonNotedAndInstitution();
        // Here the flags are switched off by FALSE in an attribute and by 0 as element text, so
        // Noted stays one contact with its Langname as DisplayName and no primary number.
        IContactSrv2 srv = Store.Open("<root><CommunicationDetailsAsDisplayName enabled=\"FALSE\" /><CommunicationDetailsUseStdGl>0</CommunicationDetailsUseStdGl></root>");

        var contacts = Store.Walk(srv, c => new { c.EntryID, c.DisplayName, c.PrimaryTelephoneNumber });

        Assert.Equal(new[] { Person, Noted, "9198" }, contacts.Select(c => c.EntryID));
        Assert.Equal("Schmidt, Peter", contacts[1].DisplayName);
        Assert.Equal("", contacts[1].PrimaryTelephoneNumber);

        // Reopening with the defaults gives Noted, second in the walk, its purpose-1 number back.
        srv = Store.Open();
        Assert.Equal("030 555100", Store.Walk(srv, c => c.PrimaryTelephoneNumber)[1]);
    }

    [Fact]
    public void ContactFields_CompanyNumbersByPurposeAndCustomFields()
    {
        // The note is written as &amp; because Store pastes text into the XML unescaped; the
        // parsed note below reads it back as Fax & Empfang.
        Store.Use(Store.Kontakt(Person, "Muster GmbH", 2, "",
            Store.Kommunikation(1, "089 987650", "Zentrale", 1),
            Store.Kommunikation(1, "089 987651", "Geschäftsleitung", 4),
            Store.Kommunikation(5, "089 987659", "Fax &amp; Empfang"),
            Store.Kommunikation(3, "www.muster.example")));
        IContactSrv2 srv = Store.Open("<root><CommunicationDetailsAsDisplayName enabled=\"false\" /><CommunicationDetailsUseStdGl enabled=\"true\" /></root>");
        IECOMContact contact;
        Assert.Equal(E_RESULT_CODES.eOK, srv.GetContactFirst(out contact));

        // For this Typ 2 record, first and last name stay null. Numbers go by purpose and medium:
        // purpose 1 to the primary number, purpose 4 to the company main number, medium 5 to fax
        // and medium 3 to the web page.
        Assert.Null(contact.FirstName);
        Assert.Null(contact.LastName);
        Assert.Equal("Muster GmbH", contact.Company);
        Assert.Equal("089 987650", contact.PrimaryTelephoneNumber);
        Assert.Equal("089 987651", contact.CompanyMainTelephoneNumber);
        Assert.Equal("089 987659", contact.FaxBusiness);
        Assert.Equal("www.muster.example", contact.WebPageURL);
        // custom1 and custom2 hold the notes of the purpose-4 and purpose-1 numbers, and custom0
        // holds an XML text that pairs each field with its value on tab-indented lines and carries
        // the notes.
        Assert.Equal("Geschäftsleitung", contact.GetFieldValue("custom1"));
        Assert.Equal("Zentrale", contact.GetFieldValue("custom2"));
        string xml = contact.GetFieldValue("custom0");
        Assert.Contains("<field>facsimileTelephoneNumber</field>\n\t<value>089 987659</value>", xml);
        Assert.Contains("<field>url</field>\n\t<value>www.muster.example</value>", xml);
        Assert.Contains("Fax & Empfang", XElement.Parse(xml).Descendants("note").Select(note => note.Value));
    }
}
