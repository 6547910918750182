using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EICOMContactLib;
using Xunit;
using Server = EDatevReplicatorSDDInterop.EDatevReplicatorSDDInterop;

/// <summary>
/// The tests' own store for the SDD stand-in, written beside the tests and named by DATEV_SDD_DATA,
/// and the client's calls on it.
/// </summary>
static class Store
{
    public const string Defaults = "<root><CommunicationDetailsAsDisplayName enabled=\"true\" /><CommunicationDetailsUseStdGl enabled=\"true\" /></root>";

    public static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sdd-test");

    public static void Use(string kontaktDetails, string telefonie = "")
    {
        Write("Datev.Sdd.Contract.Browse.1.2", "KontaktDetail", "<KontaktDetails>" + kontaktDetails + "</KontaktDetails>");
        Write("Datev.Inst.Contract.1.0", "TELEFONIE", "<INSTITUTIONEN>" + telefonie + "</INSTITUTIONEN>");
        Environment.SetEnvironmentVariable("DATEV_SDD_DATA", Folder);
    }

    static void Write(string contract, string element, string xml)
    {
        Directory.CreateDirectory(Path.Combine(Folder, contract));
        File.WriteAllText(Path.Combine(Folder, contract, element + ".xml"), xml);
    }

    public static string Kontakt(string id, string langname, int typ, string anschrift, params string[] kommunikationen)
    {
        return "<KontaktDetail ID=\"" + id + "\"><Kontakt><Typ>" + typ + "</Typ><Kurzname>" + langname.Split(',')[0] + "</Kurzname>"
            + "<Langname>" + langname + "</Langname>" + anschrift + string.Concat(kommunikationen) + "</Kontakt></KontaktDetail>";
    }

    public static string Telefonie(string id, string name, string anschrift, params string[] kommunikationen)
    {
        return "<TELEFONIE ID=\"" + id + "\"><Name>" + name + "</Name>" + anschrift + string.Concat(kommunikationen) + "</TELEFONIE>";
    }

    /// <summary>
    /// An address; its kind goes into Adressart (contacts) and Art (institutions).
    /// </summary>
    public static string Anschrift(string art, string strassePostfach, string plz, string ort)
    {
        return "<Anschrift><Adressart>" + art + "</Adressart><Art>" + art + "</Art><StrassePostfach>" + strassePostfach + "</StrassePostfach>"
            + "<PLZ>" + plz + "</PLZ><Ort>" + ort + "</Ort><Nation>DE</Nation></Anschrift>";
    }

    public static string Kommunikation(int medium, string nummer, string notiz = null, params int[] arten)
    {
        return "<Kommunikation><Medium>" + medium + "</Medium><Nummer>" + nummer + "</Nummer>"
            + (notiz == null ? "" : "<Notiz>" + notiz + "</Notiz>")
            + string.Concat(arten.Select(art => "<Verwendungszweck Art=\"" + art + "\" />")) + "</Kommunikation>";
    }

    public static IContactSrv2 Open(string configuration = Defaults)
    {
        IContactSrv2 srv = new Server();
        Assert.Equal(E_RESULT_CODES.eOK, srv.OpenSourceDatabase(configuration, ""));
        return srv;
    }

    /// <summary>
    /// Walks GetContactFirst and GetContactNext to the null contact and reads each contact as it
    /// comes: the contacts of one record are one object, moved on by the walk.
    /// </summary>
    public static List<T> Walk<T>(IContactSrv2 srv, Func<IECOMContact, T> read)
    {
        List<T> contacts = new List<T>();
        IECOMContact contact;
        Assert.Equal(E_RESULT_CODES.eOK, srv.GetContactFirst(out contact));
        while (contact != null)
        {
            contacts.Add(read(contact));
            Assert.Equal(E_RESULT_CODES.eOK, srv.GetContactNext(out contact));
        }
        return contacts;
    }
}
