/*
 * Every test first calls TestDatabase.EnsureCreated and AppData.LoadAllDataAndNotify, so the
 * database exists and the AppData caches match it before any DAL call. The DAL methods write the
 * database and also update those caches; the tests check both. They read the cache through AppData
 * lists and the stored rows through a fresh DbDal context, which bypasses the cache. Rows are
 * created fresh in each test, and template names carry a GUID, so tests can share one database.
 */
using System;
using System.Linq;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Dal
{
    /// <summary>
    /// Bookings, texts and attachments through BuchungDal, TexteDal and AnhangDal on the test
    /// database. (Document and customer attachments go through AnhangDal.AddAnhangAsync and
    /// ReadAsync, EF async queries that the net40 EntityFramework build of the tests lacks.)
    /// </summary>
    public class BuchungTexteAnhangDalTests
    {
        [Fact]
        public void Ausgabe_CreatedWithNextNumberAndTheStandardVat_ThenEditedWithHistory()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();

            // The counter is read before Create: the new booking takes this number and the stored
            // counter moves up by one.
            var vNummer = AppSettings.Ausgabennummer;
            var vBuchung = BuchungDal.Create(BuchungTyp.Ausgabe);

            Assert.True(vBuchung.ID > 0);
            Assert.Equal(vNummer, vBuchung.Nummer);
            Assert.Equal(AppSettings.StandardUst, vBuchung.Ust);
            // The settings are re-read from the database before the counter is compared, since
            // Create stores the incremented value there.
            AppData.ReloadEinstellungen(true);
            Assert.Equal(vNummer + 1, AppSettings.Ausgabennummer);

            vBuchung.Konto = "4930";
            vBuchung.Netto = 42.10m;
            // WriteHistorie saves the changed Konto and Netto together with a history line that
            // ends in "- Geändert " with a trailing space.
            BuchungDal.WriteHistorie(vBuchung, "Geändert");

            // Read with both arguments null, the saved booking appears exactly once.
            var vGespeichert = Assert.Single(BuchungDal.ReadBuchungenAll(null, null), pX => pX.ID == vBuchung.ID);
            Assert.Equal("4930", vGespeichert.Konto);
            Assert.Equal(42.10m, vGespeichert.Netto);
            Assert.EndsWith("- Geändert ", vGespeichert.Historie);
        }

        [Fact]
        public void Dokumenttext_ReplacedByANewText_TheOldTextIsDeleted_ABlankTextClearsTheSlot()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            // A new offer; its KopftextMem is passed as the old text of the first call.
            var vDok = DokumentDal.CreatePhysical(DokumentTyp.Angebot);
            var vRtf1 = RtfHelpers.RtfText("Kopf eins", DevExpress.XtraRichEdit.API.Native.ParagraphAlignment.Left, "Arial", 10);
            var vRtf2 = RtfHelpers.RtfText("Kopf zwei", DevExpress.XtraRichEdit.API.Native.ParagraphAlignment.Left, "Arial", 10);

            // The method returns the new text row. The caller still has to set KopftextID and save
            // the document itself.
            var vText1 = TexteDal.CreateNewAndTryToDeleteOldTextForDokument(vRtf1, vDok.KopftextMem, vDok, DokumentTextTyp.Kopftext);
            vDok.KopftextID = vText1.ID;
            DokumentDal.Update(vDok);
            Assert.Equal(vRtf1, AppData.TexteList.GetById(vText1.ID).TextVal);
            // The same RTF as the current text returns that same instance, and no row is added.
            Assert.Same(vText1, TexteDal.CreateNewAndTryToDeleteOldTextForDokument(vRtf1, vText1, vDok, DokumentTextTyp.Kopftext));

            // A different RTF creates a new row. The old row is deleted, as the context check at
            // the end shows.
            var vText2 = TexteDal.CreateNewAndTryToDeleteOldTextForDokument(vRtf2, vText1, vDok, DokumentTextTyp.Kopftext);
            vDok.KopftextID = vText2.ID;
            DokumentDal.Update(vDok);
            Assert.NotEqual(vText1.ID, vText2.ID);

            // Whitespace-only text returns null. It clears KopftextID on the document in memory
            // and in the database.
            Assert.Null(TexteDal.CreateNewAndTryToDeleteOldTextForDokument(" ", vText2, vDok, DokumentTextTyp.Kopftext));
            Assert.Null(vDok.KopftextID);

            // A fresh context reads the stored rows, not the cached ones.
            using (var vCtx = new DbDal("DbDal"))
            {
                Assert.False(vCtx.Texte.Any(pX => pX.ID == vText1.ID || pX.ID == vText2.ID));
                Assert.Null(vCtx.Dokumente.Single(pX => pX.ID == vDok.ID).KopftextID);
            }
        }

        [Fact]
        public void Anhaenge_OfABookingAProductAndTheTemplates_AddedReadAndRemoved()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();

            // Receipt of an expense, as the expenses screen stores it in the database.
            var vBuchung = BuchungDal.Create(BuchungTyp.Ausgabe);
            AnhangDal.AddAnhang(vBuchung, new Anhang { Datum = DateTime.Now, Name = "beleg.pdf", Value = new byte[] { 1, 2, 3 }, Typ = (short)AnhangTyp.FileInFolder });
            Assert.Equal(new byte[] { 1, 2, 3 }, AnhangDal.ReadBuchAnhang(vBuchung).Value);
            // An unsaved copy with ID -1 that points at the booking through OriginalBuchungId gets
            // the same attachment.
            Assert.Equal(new byte[] { 1, 2, 3 }, AnhangDal.ReadBuchAnhang(new Buchung { ID = -1, OriginalBuchungId = vBuchung.ID }).Value);
            AnhangDal.RemoveAnhang(vBuchung);
            // After RemoveAnhang, reading gives null instead of an empty attachment.
            Assert.Null(AnhangDal.ReadBuchAnhang(vBuchung));

            // File of a product, as the product editor adds it.
            var vProdukt = ProduktDal.CreatePhysical();
            AnhangDal.AddAnhang(vProdukt, new Anhang { Datum = DateTime.Now, Name = "datenblatt.pdf", Value = new byte[] { 4 }, Typ = (short)AnhangTyp.Produkt });
            // Product attachments are read by product ID as a list, here with exactly one entry.
            var vAnhang = Assert.Single(AnhangDal.ReadProdAnhang(vProdukt.ID));
            Assert.Equal("datenblatt.pdf", vAnhang.Name);
            AnhangDal.RemoveAnhang(vProdukt, vAnhang);
            Assert.Empty(AnhangDal.ReadProdAnhang(vProdukt.ID));

            // Templates kept in the database (template grid): add, rename, delete.
            var vVorlage = new Anhang { Datum = DateTime.Now, Name = "vorlage-" + Guid.NewGuid().ToString("N"), Value = new byte[] { 5 }, Typ = (short)AnhangTyp.Vorlage };
            AnhangDal.Add(vVorlage);
            vVorlage.Name += ".repx";
            // Since the template already has an ID, AddOrUpdate updates its name instead of adding
            // a second row.
            AnhangDal.AddOrUpdate(vVorlage);
            using (var vCtx = new DbDal("DbDal"))
                Assert.EndsWith(".repx", vCtx.Anhaenge.Single(pX => pX.ID == vVorlage.ID).Name);
            // Delete takes a collection and removes the row from the database.
            AnhangDal.Delete(new[] { vVorlage });
            using (var vCtx = new DbDal("DbDal"))
                Assert.False(vCtx.Anhaenge.Any(pX => pX.ID == vVorlage.ID));
        }
    }
}
