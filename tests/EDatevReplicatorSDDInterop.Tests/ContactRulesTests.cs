/*
 * Checks how SDD records turn into phone slots, addresses and extra contacts: each test writes a
 * store with Store.Use, opens a server with the default configuration and walks it with
 * Store.Walk, reading each contact as it comes. The last test also watches the logs folder for
 * contact dumps.
 */
using System;
using System.IO;
using System.Linq;
using EICOMContactLib;
using Xunit;

public class ContactRulesTests
{
    const string Person = "3F2504E0-4F89-11D3-9A0C-0305E82C3301";
    const string Other = "7C9E6679-7425-40DE-944B-E07FC1F90AE7";

    /// <summary>
    /// Gathers the twelve phone properties and drops the empty ones, so the length counts the
    /// numbers a contact carries.
    /// </summary>
    static string[] PhoneSlots(IECOMContact c)
    {
        return new[]
        {
            c.PhoneBusiness, c.PhoneBusiness2, c.PhoneHome, c.PhoneHome2, c.ISDNTelephoneNumber, c.CallbackTelephoneNumber,
            c.AssistantTelephoneNumber, c.PhoneMobile, c.CarTelephoneNumber, c.RadioTelephoneNumber, c.PagerTelephoneNumber, c.TTYTTDTelephoneNumber,
        }.Where(s => s != "").ToArray();
    }

    /// <summary>
    /// Builds count telephone entries (medium 1) with no purpose, numbered from 01 and sharing one
    /// note: Phones("030 ", 3) yields 030 01, 030 02 and 030 03.
    /// </summary>
    static string[] Phones(string prefix, int count, string notiz = null)
    {
        return Enumerable.Range(1, count).Select(i => Store.Kommunikation(1, prefix + i.ToString("00"), notiz)).ToArray();
    }

    /// <summary>
    /// Of Anna's three numbers only the unmarked one lands in her slots; the one with purpose 1
    /// (StandardTelefon) becomes the primary number, and the one with purpose 6 shows in none of
    /// her slots. The institution's number fills a slot of its own contact.
    /// </summary>
    [Fact]
    public void PhoneSlots_HoldOrdinaryNumbers_StandardNumberByPurpose()
    {
        Store.Use(
            Store.Kontakt(Person, "Meier, Anna", 1, "",
                Store.Kommunikation(1, "0911 1", null, 1), Store.Kommunikation(1, "0911 2"), Store.Kommunikation(1, "0170 3", null, 6)),
            Store.Telefonie("9198", "Finanzamt Nürnberg-Nord", "", Store.Kommunikation(1, "0911 3998-0")));

        var contacts = Store.Walk(Store.Open(), c => new { Slots = PhoneSlots(c), c.PrimaryTelephoneNumber });

        Assert.Equal(new[] { "0911 2" }, contacts[0].Slots);
        Assert.Equal("0911 1", contacts[0].PrimaryTelephoneNumber);
        Assert.Equal(new[] { "0911 3998-0" }, contacts[1].Slots);
    }

    /// <summary>
    /// A PF address gets "Postfach " before its box number, for contacts and institutions alike,
    /// while an HA street is kept as written.
    /// </summary>
    [Fact]
    public void BusinessAddressStreet_PostOfficeBoxGetsItsPrefix()
    {
        Store.Use(
            Store.Kontakt(Person, "Huber, Klaus", 1, Store.Anschrift("PF", "12 34 56", "93047", "Regensburg"))
            + Store.Kontakt(Other, "Meier, Anna", 1, Store.Anschrift("HA", "Hauptstraße 1", "90402", "Nürnberg")),
            Store.Telefonie("9162", "Finanzamt München", Store.Anschrift("PF", "20 09 26", "80009", "München")));

        var streets = Store.Walk(Store.Open(), c => c.BusinessAddressStreet);

        Assert.Equal(new[] { "Postfach 12 34 56", "Hauptstraße 1", "Postfach 20 09 26" }, streets);
    }

    /// <summary>
    /// Twelve slots per contact: 30 unnoted numbers fill 12, 12 and 6 across the IDs Person,
    /// Person1 and Person2, and none is lost. With 15 numbers noted Büro and 15 noted Privat, each
    /// note group splits on its own into 12 and 3, giving four contacts.
    /// </summary>
    [Fact]
    public void Overflow_SplitsPastTheCaps_AndKeepsEveryGroupsEntries()
    {
        Store.Use(Store.Kontakt(Person, "Meier, Anna", 1, "", Phones("030 ", 30)));

        var contacts = Store.Walk(Store.Open(), c => new { c.EntryID, Slots = PhoneSlots(c) });

        Assert.Equal(new[] { Person, Person + "1", Person + "2" }, contacts.Select(c => c.EntryID));
        // Sorted, as the test fixes the sizes of the split but not which contact takes which.
        Assert.Equal(new[] { 6, 12, 12 }, contacts.Select(c => c.Slots.Length).OrderBy(n => n));
        Assert.Equal(30, contacts.SelectMany(c => c.Slots).Distinct().Count());

        Store.Use(Store.Kontakt(Person, "Meier, Anna", 1, "", Phones("030 ", 15, "Büro").Concat(Phones("089 ", 15, "Privat")).ToArray()));

        contacts = Store.Walk(Store.Open(), c => new { c.EntryID, Slots = PhoneSlots(c) });

        Assert.Equal(4, contacts.Count);
        Assert.Equal(30, contacts.SelectMany(c => c.Slots).Distinct().Count());
    }

    [Fact]
    public void DumpContact_ContactWhoseIdDoesNotFitItsStore_IsLoggedAndDumped()
    {
        string sLogs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
        // Stale dumps are deleted first, so Single below sees only the file this run writes.
        Func<string[]> dumps = () => Directory.Exists(sLogs) ? Directory.GetFiles(sLogs, "EDatevSDDReplicatorDll_KontaktDetail_*.txt") : new string[0];
        foreach (string sDump in dumps())
            File.Delete(sDump);
        Store.Use(Store.Kontakt(Person, "Meier, Anna", 1, ""), Store.Telefonie("9198", "Finanzamt Nürnberg-Nord", ""));

        Store.Walk(Store.Open(), c => c.EntryID);

        Assert.Empty(dumps());

        // An ID unlike the GUIDs of the first run is expected to leave exactly one dump that names
        // it.
        Store.Use(Store.Kontakt("K-4711", "Meier, Anna", 1, ""));

        Store.Walk(Store.Open(), c => c.EntryID);

        Assert.Contains("K-4711", File.ReadAllText(Assert.Single(dumps())));
    }
}
