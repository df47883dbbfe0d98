using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraRichEdit.API.Native;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Tests.Start;
using Xunit;

namespace SelteFen.Tests.Settings
{
    /// <summary>
    /// The jobs of the settings screen through the settings and data-layer code it calls, in its
    /// order: Save (AppSettings.SaveAsync, then the reload), the text blocks New/Standard/Delete
    /// (DokTextDal and the cache refresh) and the switch to another SQL CE database file. (After the
    /// switch the screen runs DbHelpers.UpdateEf3Db and AppData.LoadAllDataAndNotify on the new
    /// file through EF, whose SQL CE provider has no stand-in: not run here.)
    /// </summary>
    public class SettingsScreenTests
    {
        [Fact]
        public async Task Save_AChangedSetting_IsStoredAndReadBackAfterTheReload()
        {
            TestDatabase.EnsureCreated();
            await AppData.ReloadEinstellungenAsync();
            var vAlt = AppSettings.Sachbearbeiter;
            var vTag = Guid.NewGuid().ToString("N");
            try
            {
                AppSettings.Sachbearbeiter = "Erster " + vTag;
                await AppSettings.SaveAsync(null);
                await AppData.ReloadEinstellungenAsync();
                Assert.Equal("Erster " + vTag, AppSettings.Sachbearbeiter);

                // A stored setting changed again is written over its row; an unsaved change is
                // gone after the reload.
                AppSettings.Sachbearbeiter = "Zweiter " + vTag;
                await AppSettings.SaveAsync(null);
                AppSettings.Sachbearbeiter = "nicht gespeichert";
                await AppData.ReloadEinstellungenAsync();
                Assert.Equal("Zweiter " + vTag, AppSettings.Sachbearbeiter);
                Assert.Single(EinstellungDal.Read(null), pX => pX.Name == nameof(AppSettings.Sachbearbeiter));
            }
            finally
            {
                AppSettings.Sachbearbeiter = vAlt;
                AppSettings.Save();
            }
        }

        [Fact]
        public async Task Textbausteine_NewSetAsStandardAndDeleted_TheStandardMovesToTheRemainingText()
        {
            TestDatabase.EnsureCreated();
            AppData.LoadAllDataAndNotify();
            const DokumentTyp vTyp = DokumentTyp.Rechnung9;
            const DokumentTextTyp vTextTyp = DokumentTextTyp.Extratext;
            string Rtf(string pText) => RtfHelpers.RtfText(pText, ParagraphAlignment.Left, AppSettings.FontName, AppSettings.FontSize);
            DokText Liste(int pId) => AppData.DokTextList.Single(pX => pX.ID == pId);
            bool Gespeichert(int? pTextId) { using (var vCtx = new DbDal("DbDal")) return vCtx.Texte.Any(pX => pX.ID == pTextId); }

            // New: the first text of its kind becomes the standard; a second one of the same name is numbered.
            var vA = await DokTextDal.CreateAsync("Zahlungshinweis", vTyp, vTextTyp, Rtf("Text A"));
            var vB = await DokTextDal.CreateAsync("Zahlungshinweis", vTyp, vTextTyp, Rtf("Text B"));
            await AppData.RefreshAsync(AppData.CacheToRefresh.DokumentTexte, AppData.CacheToRefresh.Text);
            Assert.True(Liste(vA.ID).Standard);
            Assert.Equal("Zahlungshinweis(2)", Liste(vB.ID).Name);
            Assert.False(Liste(vB.ID).Standard);
            Assert.Equal(Rtf("Text B"), Liste(vB.ID).Text);

            // Save with "Standard" ticked and a new text: B is the standard, its old text is gone.
            var vAlterText = Liste(vB.ID).RtfTextID;
            await DokTextDal.UpdateAsync(Liste(vB.ID), "Hinweis B", Rtf("Text B neu"), true, vTyp, vTextTyp, true);
            await AppData.RefreshAsync(AppData.CacheToRefresh.DokumentTexte, AppData.CacheToRefresh.Text);
            Assert.True(Liste(vB.ID).Standard);
            Assert.False(Liste(vA.ID).Standard);
            Assert.Equal("Hinweis B", Liste(vB.ID).Name);
            Assert.Equal(Rtf("Text B neu"), Liste(vB.ID).Text);
            Assert.False(Gespeichert(vAlterText));

            // Delete the standard text and make the remaining one the standard.
            var vGeloescht = Liste(vB.ID);
            await DokTextDal.DeleteAsync(new List<DokText> { vGeloescht });
            DokTextDal.SetDefault(Liste(vA.ID), vTyp, vTextTyp);
            await AppData.ReadChangedDokTextAsync(null, true);
            Assert.DoesNotContain(AppData.DokTextList, pX => pX.ID == vB.ID);
            Assert.False(Gespeichert(vGeloescht.RtfTextID));
            Assert.True(Liste(vA.ID).Standard);
        }

        [Fact]
        public void Datenbankwechsel_BetweenTwoSqlCeFiles_AndBack()
        {
            TestDatabase.EnsureCreated();
            ClientConfiguration.Ensure();
            var vDir = Path.Combine(Path.GetTempPath(), "SelteFen-" + Guid.NewGuid().ToString("N"));
            var vA = Path.Combine(vDir, "A", "SelteFenDatabase.sdf");
            var vB = Path.Combine(vDir, "B", "SelteFenDatabase.sdf");
            Directory.CreateDirectory(Path.GetDirectoryName(vA));
            Directory.CreateDirectory(Path.GetDirectoryName(vB));
            var vConnectionString = DbHelpers.GetConnectionString();
            var vIni = Constants.IniFilePath;
            Constants.IniFilePath = Path.Combine(vDir, Constants.IniFileName);
            try
            {
                DbHelpers.CreateNewDatabaseEf3SqlCe(vA);
                DbHelpers.CreateNewDatabaseEf3SqlCe(vB);
                using (var vConnection = new SqlCeConnection(DbHelpers.GetCeConnectionStringFromPath(vB)))
                {
                    vConnection.Open();
                    new SqlCeCommand("INSERT INTO [Einstellungen] ([Name], [Value]) VALUES ('Datenbank', 'B')", vConnection).ExecuteNonQuery();
                }
                DbHelpers.SetEF3SqlCeConnectionString(vA);
                DbHelpers.SetEF3SqlCeConnectionString(vB);

                Assert.True(DbHelpers.RunSqlCompact);
                Assert.Equal(vB, DbHelpers.GetAbsoluteConnectionStringPath());
                Assert.Equal(1, Zeilen());
                UserSettings.Load();
                Assert.Equal(DbHelpers.GetConnectionString(), UserSettings.ConnectionString);

                // Back to the previous file, as the screen does when the new one fails to load.
                DbHelpers.SetEF3SqlCeConnectionString(vA);
                Assert.Equal(vA, DbHelpers.GetAbsoluteConnectionStringPath());
                Assert.Equal(0, Zeilen());
            }
            finally
            {
                DbHelpers.SetConnectionString(vConnectionString);
                Constants.IniFilePath = vIni;
                UserSettings.Load();
                Directory.Delete(vDir, true);
            }
        }

        /// <summary>Rows of the marker setting in the database the connection string names.</summary>
        private static int Zeilen()
        {
            using (var vConnection = new SqlCeConnection(DbHelpers.GetEntityConnectionStringConnectionString()))
            {
                vConnection.Open();
                return Convert.ToInt32(new SqlCeCommand("SELECT COUNT(*) FROM [Einstellungen] WHERE [Name] = 'Datenbank'", vConnection).ExecuteScalar());
            }
        }
    }
}
