/*
 * Runs one upload session against the accounting service. Connecting signs in and builds a shared
 * HttpClient. Uploading sends receipt files and rendered invoice PDFs for the bookings, then
 * generates the booking export file, imports it and polls the import job until it ends.
 * Disconnecting revokes both tokens. Session objects and the log text are static, so a window
 * opened later reuses the sign-in and gets the earlier log back. Import outcomes are appended to
 * AppSettings.DatevExtfTransactions as "id;job;result#" entries, which ExtfTransactionHistory parses to
 * find earlier imports of the same export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using DevExpress.XtraReports.UI;
using SelteFen.AppDataSettings;
using SelteFen.API.Datev;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Reports;
using DatevAccountingClientApp.API.AccountingBuchungsstapel;
using DatevAccountingClientApp.API.AccountingDocuments;
using DatevAccountingClientApp.API.AccountingExtfFiles;
using DatevAccountingClientApp.API.Accounting;
using IdentityModel;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using System.Data.Entity.Validation;
using System.Net.Http;
using static SelteFen.AppDataSettings.AppData;



namespace SelteFen.Windows;

public partial class UploadDatevWindow : DXWindow
{
	/// <summary>
	/// Shared session state for every instance of the window. LoggedIn turns true only after the
	/// client data and the document types have both loaded, and LoggedOut resets every property in
	/// this block.
	/// </summary>
	public static bool LoggedIn { get; set; }
    /// <summary>
    /// Built in BtnConnectClick on the login's refresh handler, with the client-id and bearer
    /// headers set as defaults. Every API call in the upload path passes this instance.
    /// </summary>
    public static HttpClient? HttpClient { get; set; }
    public static Datev_BLL? DatevApi { get; set; }
    public static LoginResult? LoginResult { get; set; }
    public static Client? Client { get; set; }
    public static ICollection<DocumentType>? DocumentTypes { get; set; }
    /// <summary>
    /// A default DateTime means there is no session: SetConnData then shows an empty label, and
    /// LoggedOut sets this sentinel again.
    /// </summary>
    public static DateTime RefreshTokenExpiration { get; set; }

    /// <summary>
    /// Carries the log text from one window instance to the next: it is written on Closed, replayed
    /// through Append in the constructor and emptied by Clear.
    /// </summary>
    private static string? LogSave { get; set; }
    /// <summary>
    /// These read the text boxes live, so they return the text as typed, not the CleanUp result
    /// that SaveBeraterAndMandantNummer stores.
    /// </summary>
    public string DatevBerater => TbBeraterNummer.Text;
    public string DatevMandant => TbMandantNummer.Text;
    private const string BitteStellenSieDenBeraterNummerUndMandantNummerImEinstellungenBasisEinstellungen = "Bitte stellen Sie den Berater-Nummer und Mandant-Nummer im Einstellungen/Basis-Einstellungen!";
    /// <summary>
    /// The caller's bookings. The same list drives the receipt grouping and is bound into the
    /// export file.
    /// </summary>
    private readonly List<Buchung> _buchungs;
    /// <summary>
    /// Period bounds passed unchanged to ExportDatevWindow when the export file is generated.
    /// </summary>
    private readonly DateTime? _datumStart;
    private readonly DateTime? _datumEnd;
    /// <summary>
    /// The constructor sets these two to opposite values; only IsExtfUpload makes the upload button
    /// visible.
    /// </summary>
    private bool IsExtfUpload;
    private bool IsBelegUpload;
    private readonly List<Dokument>? _dokuments;
    private readonly DokumentTyp? _dokumenttyp;
    /// <summary>
    /// Progress counters for one upload run: totalTasks is set at the start of the run and
    /// UpdateProgress advances completedTasks.
    /// </summary>
    private double totalTasks = 0;
    private double completedTasks = 0;
    /// <summary>
    /// A new source is created for each upload run; BtnCancelUploadClick cancels whichever run is
    /// current.
    /// </summary>
    private CancellationTokenSource? _cts;

    public UploadDatevWindow(List<Buchung> pBuchungs, DateTime? pDatumStart = null, DateTime? pDatumEnd = null, bool pExtfUpload = false)
    {

        _buchungs = pBuchungs;
        _datumStart = pDatumStart;
        _datumEnd = pDatumEnd;
        IsExtfUpload = pExtfUpload;
        IsBelegUpload = !pExtfUpload;

        // InitializeComponent must run before the next two calls, because they write to the named
        // text boxes and buttons.
        InitializeComponent();
        FillBeraterAndMandantNummer();
        SetControlsByLogStatusAndBuchungenOrDok();
        // Restores the log from an earlier window. Append puts one timestamp in front of the whole
        // saved block.
        if (!string.IsNullOrWhiteSpace(LogSave))
        {
            Append(LogSave);
        }

        // The handler saves the log and the numbers however the window is closed: by the close
        // button, by Escape through IsCancel, or from the title bar.
        Closed += UploadDatevWindow_Closed;
    }

    private void UploadDatevWindow_Closed(object? sender, EventArgs e)
    {
        LogSave = tbLog.Text;
        SaveBeraterAndMandantNummer();
    }

    private void FillBeraterAndMandantNummer()
    {
        // Fills the fields with the persisted numbers, so they survive between sessions.
        TbBeraterNummer.Text = AppSettings.DatevBerater;
        TbMandantNummer.Text = AppSettings.DatevMandant;
    }
    private void SaveBeraterAndMandantNummer()
    {
       // The values are cleaned before they are persisted. These stored values are what
       // BtnConnectClick checks for emptiness.
        AppSettings.DatevBerater = TbBeraterNummer.Text.CleanUp();
        AppSettings.DatevMandant = TbMandantNummer.Text.CleanUp();
        AppSettings.Save();
    }
    private async void BtnConnectClick(object sender, RoutedEventArgs e)
    {
        try
        {
            // Persists first, so the check below tests the cleaned, saved values rather than the
            // raw text.
            SaveBeraterAndMandantNummer();

            if (string.IsNullOrWhiteSpace(AppSettings.DatevBerater) || string.IsNullOrWhiteSpace(AppSettings.DatevMandant))
            {
                MessageBox.ShowError("Bitte setzen Sie die Mandantennummer und die Beraternummer, bevor Sie eine Verbindung zur DATEV-API herstellen!");
                return;
            }

            // Clear also empties LogSave, so a new connect starts with an empty history.
            Clear();
            AppendLine("DATEV verbinden...");
			DatevApi = new Datev_BLL(AppSettings.DatevBerater, AppSettings.DatevMandant);
			LoginResult = await DatevApi.AuthenticateAsync();
			// On an authentication error, nothing after this point is built and the window stays
			// logged out.
			if (LoginResult is not null && LoginResult.IsError)
			{
				AppendLine(LoginResult.Error);
				AppendLine("Bitte überprüfen Sie, ob Sie die DATEV-Zugangsdaten in den Einstellungen/18. DATEV eingerichtet haben!");
                Common.LogDatevExceptionString(LoginResult.Error);

				return;
			}
			AppendLine("Verbunden, Verbindung aktiv...");
            // The expiry is not read from the token response. It is a fixed 39600 seconds counted
            // from the moment of connecting, and it is shown both in the label and in the log.
            const int expiresIn = 39600;
			RefreshTokenExpiration = DateTime.Now.AddSeconds(expiresIn);
			AppendLine($"Benutzer: {LoginResult.User?.Identity?.Name},\r\nRef. Token-Ablauf: {RefreshTokenExpiration:G}"); 
			// The refresh handler becomes the pipeline of the shared client, so every later
			// request goes through it. The bearer header holds the access token from login time.
			HttpClient = new HttpClient(LoginResult.RefreshTokenHandler);
			HttpClient.DefaultRequestHeaders.Add("X-DATEV-Client-Id", Datev_BLL.ClientId);
			HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", LoginResult.AccessToken);
			// The client data and the document types must both load before LoggedIn is set. If
			// either call throws, the catch below runs and the window stays logged out.
			// CheckPermissions needs both values.
			Client = await DatevApi.GetClientAsync(HttpClient);
			WriteOutClientData(Client);
			DocumentTypes = await DatevApi.GetDokumentTypes(HttpClient);
            LoggedIn = true;
			WriteOutDocumentTypeData(DocumentTypes);
			// This runs after LoggedIn is set, so the buttons, the labels and the permission check
			// reflect the new session.
			SetControlsByLogStatusAndBuchungenOrDok();

			// GetUserInfo catches its own errors, so a failure there leaves the session connected.
			await GetUserInfo();
		}
		catch (Exception ex)
        {
            Common.LogDatevException(ex);
            // Lower-cased prefix match. This message is answered with a hint about the consultant
            // and client numbers instead of the generic exception box.
            if (ex.Message.ToLower().StartsWith("the specified resource was not found."))
            {
                var xMsg = "Bitte überprüfen Sie, ob Ihre Mandantennummer und Beraternummer gesetzt und korrekt sind!";
                AppendLine(xMsg);
                MessageBox.ShowError(xMsg);
                return;
            }

            AppendLine(ex.CreateExceptionMessage());
            ex.ShowExceptionMessageBox();
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }
    private void SetConnData()
    {
        // Both labels are cleared when there is no session, because the name is null-propagated
        // and the expiry uses the default-date sentinel.
        LbConnName.Content = LoginResult?.User?.Identity?.Name;
        LbTokenExpTime.Content = RefreshTokenExpiration!= new DateTime() ? RefreshTokenExpiration.ToString("G") : "";

    }
    /// <summary>
    /// Renders the document through the report for its type into a PDF in the work folder and
    /// uploads it as "Rechnungsausgang". It then stores the returned ID on the document, writes a
    /// history entry and updates it in the database. A document that already has an ID is skipped
    /// unless uploadAll is set; for example, DatevDokID "abc" with uploadAll false only writes a
    /// log line.
    /// </summary>
    private async Task UploadDokToDatev(Dokument vDok, bool uploadAll = false, CancellationToken token = default)
    {
        // The report is loaded even when the upload is skipped below.
        var reportXtraReportBase = ReportHelper.ReadReport((DokumentTyp)vDok.Typ.Value);
        var xDokID = vDok.DatevDokID;
        // Uploads when the document has no ID yet or when "all" mode forces it. A forced upload
        // replaces the stored ID with the new one.
        if(string.IsNullOrEmpty(xDokID) | uploadAll)
        {
            // The file name comes from the document name, so two documents with the same name
            // write to the same PDF path one after the other.
            var vPath = Extensions.GetWorkPath($@"{vDok.Name.MakePathName()}.pdf");

            Common.WriteToPdf(vDok, reportXtraReportBase, vPath);

            // Exceptions are not caught here; they propagate to BtnUploadExtfClick and end the
            // whole run.
            var xResult = await DatevApi.UploadDocumentAsync(HttpClient, vPath, "Rechnungsausgang", token);
            vDok.DatevDokID = xResult.Id;
            DokumentDal.WriteHistorie(vDok, "DATEV-Upload, ID: " + xResult.Id, false);
            DokumentDal.Update(vDok);

            AppendLine($"Upload erfolgreich, ID: {xResult.Id} {Path.GetFileName(vPath)}");

        }
        else
        {
            AppendLine(vDok.Name + $" : Der Upload ist fehlgeschlagen, da er bereits zuvor hochgeladen wurde, ID: {xDokID}");

        }

    }
    private async void BtnUploadExtfClick(object sender, RoutedEventArgs e)
    {

        try
        {
            // Swaps the upload button for the cancel button during the run; the finally block
            // swaps them back.
            BtnCancel.Visibility = Visibility.Visible;
            BtnUploadExtf.Visibility = Visibility.Collapsed;
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            SaveBeraterAndMandantNummer();
            Mouse.OverrideCursor = Cursors.Wait;
            UploadProgressBar.Value = 0;
            completedTasks = 0;
            LCUploadProgressBar.Visibility = Visibility.Visible;
            // True unless "Nur EXTF-Datei" is checked. When true, documents are uploaded first and
            // the export follows. vUploadAll is true only with "Alle Belege", which re-uploads
            // items that already have an ID.
            var xBelegeOnly = RbEXTFCsv.IsChecked != true;
            var vUploadAll = RbAll.IsChecked == true;

            if (xBelegeOnly)
            {
                // Bookings without a linked document are grouped by receipt file name, so a file
                // shared by several bookings is uploaded once. Bookings with a document are
                // grouped by DokumentID. Example: bookings A and B share "a.pdf" and C links
                // document 7, which gives one file group, one document group and a totalTasks of
                // 3.
                var xGroupedBuchungs = _buchungs.Where(x => !x.DokumentID.HasValue).GroupBy(x => x.BelegDateiname).ToList();
                var vGroupedByDokId = _buchungs.Where(x => x.DokumentID.HasValue).GroupBy(x => x.DokumentID).ToList();
                // The extra 1 is the export step. Example: 4 file groups and 2 document groups
                // give 7, and each finished group adds about 14.3 percent.
                totalTasks = xGroupedBuchungs.Count + vGroupedByDokId.Count + 1;
                foreach (var vBuchungGroup in xGroupedBuchungs)
                {
                    // Cancellation is checked only between groups, so an upload that has already
                    // started finishes first.
                    token.ThrowIfCancellationRequested();
                    // Assign the DatevDokID of the first Buchung to the others in the group
                    var vFirstBuchung = vBuchungGroup.FirstOrDefault();
                    if (vFirstBuchung != null)
                    {
                        // Only the first booking of a group uploads; the others take over its ID
                        // below.
                        await UploadBelegToDatev(vFirstBuchung, vUploadAll, token);

                        foreach (var vBuchung in vBuchungGroup.Skip(1))
                        {
                            // Copies the ID and persists it with a history entry only where it
                            // differs, so a rerun leaves unchanged bookings alone. If the first
                            // booking's upload was skipped, its existing ID, possibly null, is the
                            // one copied.
                            if (vFirstBuchung.DatevDokID != vBuchung.DatevDokID)
                            {
                                vBuchung.DatevDokID = vFirstBuchung.DatevDokID;
                                BuchungDal.WriteHistorie(vBuchung, "DATEV-Upload, ID: " + vBuchung.DatevDokID, false);
                                BuchungDal.Update(vBuchung);
                            }
                        }
                    }

                    UpdateProgress();
                }
                foreach (var vBuchungGroup in vGroupedByDokId.ToList())
                {
                    token.ThrowIfCancellationRequested();
                    // Assign the DatevDokID of the first Buchung to the others in the group
                    var vFirstBuchung = vBuchungGroup.FirstOrDefault();
                    if (vFirstBuchung != null)
                    {
                        
                        // Looks the document up in the cached AppData.DokumentList. A missing
                        // document is only logged, and its group still counts toward progress.
                        var vDok = AppData.DokumentList.GetById(vFirstBuchung.DokumentID.Value);
                        if (vDok != null)
                        {
                            await UploadDokToDatev(vDok, vUploadAll, token);
                            // In this loop the IDs are set on the booking objects only; there is
                            // no BuchungDal.Update or history entry for them.
                            vFirstBuchung.DatevDokID = vDok.DatevDokID;
                            foreach (var vBuchung in vBuchungGroup.Skip(1))
                            {
                                if (vFirstBuchung.DatevDokID != vBuchung.DatevDokID)
                                {
                                    vBuchung.DatevDokID = vFirstBuchung.DatevDokID;
                                }
                            }

                        }
                        else
                        {
                            Common.LogDatevExceptionString(
                                "Kein Dokument gefunden für buchung: " + vFirstBuchung.Text + ", " +
                                vFirstBuchung.BelegDateiname + ")");
                        }

                    }

                    UpdateProgress();
                }





            } else{
                // In export-only mode the export is the single step.
                totalTasks = 1;
            }

            token.ThrowIfCancellationRequested();

            // The cursor is reset before the export because ExportExtfCsv may ask questions in
            // message boxes; it sets the wait cursor again itself.
            Mouse.OverrideCursor = null;
            await ExportExtfCsv(token);
            // completedTasks is raised here and again inside UpdateProgress, so it ends at
            // totalTasks plus 1 and the clamp holds the bar at 100. Example: with totalTasks 1 it
            // reaches 2, which is 200 percent, and is shown as 100.
            completedTasks++;
            UpdateProgress();
            await Task.Delay(100,token);
            LCUploadProgressBar.Visibility = Visibility.Collapsed;

        }
        catch (OperationCanceledException)
        {
            MessageBox.ShowInformation("Der Vorgang wurde erfolgreich abgebrochen.", "Abgebrochen");
        }
        catch (Exception ex)
        {
            Common.HandleException(ex);
            Common.ShowExceptionMessageBox(ex);
        }
        finally
        {
            Mouse.OverrideCursor = null;
            BtnCancel.Visibility = Visibility.Collapsed;
            BtnUploadExtf.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Advances one step and sets the bar to completedTasks / totalTasks in percent. Example: 2 of
    /// 5 gives 40.
    /// </summary>
    private void UpdateProgress()
    {
        completedTasks++;
        double percentage = (completedTasks / totalTasks);
        UploadProgressBar.Value = percentage*100;
        // Clamps to 100 once the steps run out, which also covers the extra increment after the
        // export.
        if (completedTasks >= totalTasks)
        {
            UploadProgressBar.Value = 100;
        }
    }

    /// <summary>
    /// Generates the export file with a hidden ExportDatevWindow, checks the transaction history
    /// for an earlier import with the same ExtfID, then imports the file and polls the job. Each
    /// outcome appends "ExtfID;JobId;" plus S, P or F and '#' to AppSettings.DatevExtfTransactions.
    /// </summary>
    private async Task ExportExtfCsv(CancellationToken token)
    {
        var vDatevWindow = new ExportDatevWindow(_datumStart, _datumEnd, true)
        {
            Owner = GetWindow(this)
        };
        // ExtfID is read from this window after GenerateExtfFile, and it is the key for the
        // history check below.
        vDatevWindow.DataBind(_buchungs);
        var filename = "EXTF_" + Helpers.GetFileNameDate("DATEV-Export") + ".csv";
        var vFilePath = Path.Combine(Extensions.GetWorkPath(""), filename);
        vDatevWindow.GenerateExtfFile(vFilePath);
        // The caller's finally block clears this cursor.
        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
            token.ThrowIfCancellationRequested();
            // The whole history string is parsed on each run. Example: "X;J1;P#X;J1;S#" gives key
            // X with two entries, P then S.
            var vUploadedEXTFTransactions =  new ExtfTransactionHistory(AppSettings.DatevExtfTransactions);
            string? vJobId;
            if (vUploadedEXTFTransactions.ContainsKey(vDatevWindow.ExtfID))
            {
                var xUploadedEXTFTransactions = vUploadedEXTFTransactions.GetValues(vDatevWindow.ExtfID);
                // If any earlier import for this ExtfID succeeded, the user is asked; Yes falls
                // through to a new import.
                if (xUploadedEXTFTransactions.Any(x => x.Result == "S"))
                {
                    var vResult = MessageBox.ShowQuestion("Sie haben für diesen Zeitraum bereits im Buchungsdatenservice hochgeladen.\r\nMöchten Sie ihn wirklich erneut hochladen?");
                    if(vResult != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                else
                {
                    // Otherwise only the first recorded job for the key is checked again, and its
                    // current status decides what happens next.
                    vJobId = xUploadedEXTFTransactions.FirstOrDefault()?.JobId;
                    var xJob = await DatevApi.GetJob(HttpClient, vJobId, token);
                    token.ThrowIfCancellationRequested();
                    var xLog = MakeLog(xJob);
                    AppendLine(xLog);
                    Common.LogToDatevLog(xLog);
                    // On success an S entry is added and the method returns without importing.
                    // That return skips the AppSettings.Save below, so the entry is persisted by
                    // the next Save, for example on window close.
                    if (xJob.Result == JobResult.Succeeded)
                    {
                        var xLogEntry = vDatevWindow.ExtfID + ";" + vJobId + ";";

                        AppSettings.DatevExtfTransactions += xLogEntry + "S#";

                        MessageBox.ShowInformation("Job bereits erfolgreich!\r\n" + xLog);

                        return;

                    }
                    // For Pending or Failed, Yes clears vJobId and falls through to a new import.
                    // Any other result falls through without asking.
                    if (xJob.Result.ToString() == JobResult.Pending.ToString())
                    {
                        var vResult = MessageBox.ShowQuestion("Sie haben für diesen Zeitraum bereits im Buchungsdatenservice hochgeladen. Job wird bearbeitet!\r\nMöchten Sie ihn wirklich erneut hochladen? ");
                        if (vResult != MessageBoxResult.Yes) return;
                        vJobId = null;
                    } else if (xJob.Result == JobResult.Failed)
                    {
                        var vResult = MessageBox.ShowQuestion("Sie haben für diesen Zeitraum bereits im Buchungsdatenservice hochgeladen. Die Jobverarbeitung ist fehlgeschlagen!\r\nMöchten Sie ihn wirklich erneut hochladen?");
                        if (vResult != MessageBoxResult.Yes) return;
                        vJobId = null;
                    }
                }

            }
            token.ThrowIfCancellationRequested();
            // Starts a new import. The job ID is the last segment of the Location header, so a
            // missing header gives an empty ID.
            var xResult = await DatevApi.ImportExtfFileAsync(HttpClient, vFilePath,token);
            var vNewJobId = GetLastPartOfUri(xResult.Headers?.Location?.ToString());
            // vTextLog is the prefix of a history entry; a result letter and '#' complete it.
            var vTextLog = $"{vDatevWindow.ExtfID};{vNewJobId};";
            var vText = vTextLog + $"\r\nUpload erfolgreich, Verarbeitung steht noch aus: {vFilePath}!";
            AppendLine(vText);
            Common.LogToDatevLog(vText);
            var vJobReady = false;
            var vPendingLogged = false;
            do
            {
                var vJob = await DatevApi.GetJob(HttpClient, vNewJobId, token);
                // vJobId is reused here as the text of this poll's status line. A result other
                // than the three handled leaves it null, AppendLine then writes an empty line, and
                // polling continues.
                vJobId = null;
                if (vJob.Result.ToString() == JobResult.Pending.ToString())
                {
                    vJobId = $"{vTextLog}\r\nFile: {vJob.Filename},Timestamp: {vJob.Timestamp},\r\nStatus: {vJob.Result}";
                    // P is recorded once per import however many polls occur. The final S or F is
                    // appended later, so one import can leave both "…;P#" and "…;S#".
                    if (!vPendingLogged)
                    {
                        AppSettings.DatevExtfTransactions += vTextLog + "P#";
                        vPendingLogged = true;
                    }
                } else if (vJob.Result == JobResult.Failed)
                {
                    vJobId = $"{vTextLog}\r\nFile: {vJob.Filename},Timestamp: {vJob.Timestamp},\r\nStatus: {vJob.Result},\r\nError: {LogValidationDetails(vJob.Validation_details)}";
                    AppSettings.DatevExtfTransactions += vTextLog + "F#";
                    MessageBox.ShowError("Die extf-Datei wurde verarbeitet, aber die Datei ist beschädigt:\r\n" + LogValidationDetails(vJob.Validation_details));

                    vJobReady = true;

                } else if (vJob.Result == JobResult.Succeeded)
                {
                    vJobId = $"{vTextLog}\r\nFile: {vJob.Filename},Timestamp: {vJob.Timestamp}," + $"\r\nStatus: {vJob.Result}, \r\nFiscal year begin: {vJob.Fiscal_year_begin},\r\nDate from: {vJob.Date_from},\r\nDate to: {vJob.Date_to}";
                    AppSettings.DatevExtfTransactions += vTextLog + "S#";
                    vJobReady = true;
                }
                // The delay also runs after the final poll, so the last status line and the
                // success box appear one polling interval after the job ends. A setting of 0 polls
                // back to back.
                await Task.Delay(TimeSpan.FromSeconds(AppSettings.DatevExtfJobPollingSeconds),token);

                AppendLine(vJobId);
                Common.LogToDatevLog(vJobId);
                if (vJob.Result == JobResult.Succeeded)
                {
                    MessageBox.ShowInformation("Die extf-Datei wurde erfolgreich verarbeitet.");
                }

            } while (!vJobReady);
            // Persists every entry that the loop appended.
            Common.LogToDatevLog(vText);
            AppSettings.Save();



        }
        catch (Exception ex)
        {
            Common.LogDatevException(ex);
            AppendLine($"Update-Fehler: {vFilePath} - {WrapText(ex.Message, 100)}");
            // Matches the service's error text and adds the hint to set the consultant and client
            // numbers.
            if (ex.Message.Contains("The requested client does not exist"))
            {
                AppendLine(BitteStellenSieDenBeraterNummerUndMandantNummerImEinstellungenBasisEinstellungen);
            }
            AppSettings.Save();
            throw;
        }





    }

    /// <summary>
    /// Returns the last path segment after trimming trailing slashes. Example: "a/b/jobs/123/"
    /// gives "123"; null or empty input gives an empty string.
    /// </summary>
    private static string? GetLastPartOfUri(string? uri)
    {
        if (string.IsNullOrEmpty(uri))
            return string.Empty;
        var parts = uri.TrimEnd('/').Split('/');
        if (parts.Length == 0)
            return string.Empty;
        return parts[parts.Length - 1];
    }

    /// <summary>
    /// Returns indented JSON of the validation details, with Affected_elements renamed to
    /// AffectedElements. Null details give an empty string, so the error box still shows its fixed
    /// text.
    /// </summary>
    private static string? LogValidationDetails(ValidationDetails? details)
    {
        if (details == null) return "";
        var logObj = new
        {
            details.Type,
            details.Title,
            details.Detail,
            AffectedElements = details.Affected_elements,
            details.AdditionalProperties
        };
        var xJson = JsonConvert.SerializeObject(logObj, Formatting.Indented);
        return xJson;
    }


    /// <summary>
    /// Enables the upload button if at least one of three checks passes: the "Buchungsdatenservice"
    /// service, or the "accounting:documents" scope together with each of the two document types.
    /// Every failed check adds a line, and the lines are logged together. Example: only the service
    /// is present, so the button is enabled and two lines are logged.
    /// </summary>
    private void CheckPermissions(Client? client, ICollection<DocumentType>? documentTypes)
    {
        var vControlsEnabled = false;
        var vErrorMsg = new StringBuilder();
        if (LoggedIn)
        {
            // While logged in, missing client data or document types disable the button without
            // logging anything.
            if (client is null || documentTypes is null)
            {
                BtnUploadExtf.IsEnabled = false;
                return;
            }

            // Matches by service name and skips null entries in the list.
            if (client.Services.Any(x => x is not null && x.Name == "Buchungsdatenservice"))
            {
                vControlsEnabled = true;
            }
            else
            {
                vErrorMsg.AppendLine(
                    "Berechtigung fehlt! (Buchungsdatenservice:\"datev:accounting:extf-files-import\")");
            }

            // The scope may come from any service, not only from the one checked above.
            if (client.Services.Any(x => x.Scopes.Any(z => z == "accounting:documents")) &&
                documentTypes.Any(x => x.Name == "Rechnungseingang"))
            {
                vControlsEnabled = true;
            }
            else
            {
                vErrorMsg.AppendLine(
                    "Berechtigung fehlt! (Belegbilderservice Rechnungswesen: \"accounting:documents\", documentType: Rechnungseingang)");
            }

            if (client.Services.Any(x => x.Scopes.Any(z => z == "accounting:documents")) &&
                documentTypes.Any(x => x.Name == "Rechnungsausgang"))
            {
                vControlsEnabled = true;
            }
            else
            {
                vErrorMsg.AppendLine(
                    "Berechtigung fehlt! (Belegbilderservice Rechnungswesen: \"accounting:documents\", , documentType: Rechnungsausgang)");
            }

            var vError = vErrorMsg.ToString();
            if (!string.IsNullOrWhiteSpace(vError))
            {
                AppendLine(vError);
            }

        }

        // When not logged in, vControlsEnabled stays false, so the button is always disabled.
        if (!vControlsEnabled)
        {
            BtnUploadExtf.IsEnabled = false;
            return;
        }

        BtnUploadExtf.IsEnabled = true;
    }

    private void WriteOutDocumentTypeData(ICollection<DocumentType> documentTypes)
    {
       
        // One line per type, as "Name - Category".
        AppendLine("Dokumenttypen:\r\n" + string.Join(Environment.NewLine, documentTypes.Select(x => x.Name + " - " + x.Category)));
        AppendLine("");
    }

    private void WriteOutClientData(Client vClient)
    {
        // Writes the client name and ID and both numbers, followed by one line per service from
        // FlattenServices.
        AppendLine($"Kunde: {vClient.Name}, ID: {vClient.Id}," +
                          $"Berater: {vClient.Consultant_number},Kunde: {vClient.Client_number}");
        AppendLine($"Services:\r\n{FlattenServices(vClient.Services)}");
    }

    private void SetControlsByLogStatusAndBuchungenOrDok()
    {
        // The upload button is visible only in export mode. Its enabled state is set below.
        if (IsExtfUpload)
        {
            BtnUploadExtf.Visibility = Visibility.Visible;
        } else if (IsBelegUpload)
        {
            BtnUploadExtf.Visibility = Visibility.Collapsed;
        }
        else
        {
            BtnUploadExtf.Visibility = Visibility.Collapsed;
        }
        // IsEnabled is set to true first and CheckPermissions at the end may turn it off again, so
        // this order matters. The number fields are locked while logged in, because Datev_BLL was
        // created from their values at connect time.
        if(LoggedIn)
        {
            BtnConnect.Visibility = Visibility.Collapsed;
            BtnDisconnect.Visibility = Visibility.Visible;
            SpAuthorized.Visibility = Visibility.Visible;
            TbBeraterNummer.IsEnabled = false;
            TbMandantNummer.IsEnabled = false;
            BtnUploadExtf.IsEnabled = true;
        }
        else
        {
            BtnDisconnect.Visibility = Visibility.Collapsed;
            BtnConnect.Visibility = Visibility.Visible;
            SpAuthorized.Visibility = Visibility.Collapsed;
            BtnUploadExtf.IsEnabled = false;
            TbBeraterNummer.IsEnabled = true;
            TbMandantNummer.IsEnabled = true;
        }
        SetConnData();
        CheckPermissions(Client, DocumentTypes);
    }
    private void BtnAbbruchClick(object sender, RoutedEventArgs e)
    {
        try
        {
            // This is reached both by the button and by Escape through IsCancel. Errors while
            // closing are logged and shown.
            DialogResult = false;
            Close();
        }
        catch (Exception ex)
        {
            Common.LogDatevException(ex);
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Appends without a line break and prefixes "dd.MM.yyyy HH:mm:ss: ". Blank text appends
    /// nothing.
    /// </summary>
    public void Append(string text)
    {
        var xText = "";
        if (!string.IsNullOrWhiteSpace(text))
        {
            xText = $"{DateTime.Now:dd.MM.yyyy HH:mm:ss}: {text}";
        }
        tbLog.AppendText(xText);
    }

    /// <summary>
    /// Same prefix as Append, followed by a line break. Blank or null text writes a bare line
    /// break, which is used for spacing.
    /// </summary>
    public void AppendLine(string text)
    {
        var xText = "";
        if (!string.IsNullOrWhiteSpace(text))
        {
            xText = $"{DateTime.Now:dd.MM.yyyy HH:mm:ss}: {text}";
        }
        tbLog.AppendText(xText + Environment.NewLine);
    }
    /// <summary>
    /// Clears both the visible log and the copy that would be restored in the next window.
    /// </summary>
    public void Clear()
    {
        tbLog.Clear();
        LogSave = string.Empty;
    }
    /// <summary>
    /// One line per service, as "Name [scope1, scope2]". A service with null or empty scopes shows
    /// its name only.
    /// </summary>
    public static StringBuilder FlattenServices(ICollection<Service> services)
    {
        var sb = new StringBuilder();

        foreach (var service in services)
        {
            sb.Append(service.Name);

            if (service.Scopes != null && service.Scopes.Count > 0)
            {
                sb.Append(" [" + string.Join(", ", service.Scopes) + "]");
            }

            sb.AppendLine();
        }

        return sb;
    }
    /// <summary>
    /// Greedy word wrap that counts one separating space for every word, even the first on a line.
    /// Example with max 10 and "aaaa bbbb cccc": 5 ≤ 10, then 9 ≤ 10 gives "aaaa bbbb", then 14
    /// &gt; 10 breaks, giving "aaaa bbbb\ncccc". A word of max length or more is never split and
    /// gets a break before it, even at the start.
    /// </summary>
    public static string WrapText(string? text, int maxLineLength)
    {
        var sb = new StringBuilder();
        var words = text.Split(' ');
        var currentLineLength = 0;

        foreach (var word in words)
        {
     
            if (currentLineLength + word.Length + 1 > maxLineLength)
            {
                sb.AppendLine();
                currentLineLength = 0;
            }

            if (currentLineLength > 0)
            {
                sb.Append(" ");
                currentLineLength++;
            }

            sb.Append(word);
            currentLineLength += word.Length;
        }

        return sb.ToString();
    }
    private async void BtnDisconnectClick(object sender, RoutedEventArgs e)
    {
        // Looks up the revocation endpoint, revokes the refresh token and then the access token,
        // logging each request and response, and ends the local session.
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;



            // Create HTTP client
            using var vClient = new HttpClient();

            // Get the discovery document to find the revocation endpoint
            var vDisco = await vClient.GetDiscoveryDocumentAsync(
                new DiscoveryDocumentRequest
                {
                    Address = Datev_BLL.Authority,
                    Policy =

                        new DiscoveryPolicy
                        {
                            ValidateEndpoints = false,
                            ValidateIssuerName = false, 
                            RequireHttps = true
                        }
                });
            // If discovery fails, the method returns before LoggedOut, so the window stays marked
            // as logged in.
            if (vDisco.IsError)
            {
                AppendLine(vDisco.Error);
                return;
            }
            // A revocation failure is only logged and does not stop the next call or LoggedOut.
            var vRefreshTokenRevokeRequest = new TokenRevocationRequest
            {
                Address = vDisco.RevocationEndpoint,
                ClientId = Datev_BLL.ClientId,
                ClientSecret = Datev_BLL.ClientSecret,
                Token = LoginResult.RefreshToken,
                TokenTypeHint = "refresh_token",
                ClientCredentialStyle = ClientCredentialStyle.AuthorizationHeader
            };

            // Logged before sending; the Authorization header is left out of the log.
            LogHttpRequest(vRefreshTokenRevokeRequest);

            // Revoke the refresh token
            var vRefreshTokenRevokeResponse = await vClient.RevokeTokenAsync(vRefreshTokenRevokeRequest);

            LogHttpResponse(vRefreshTokenRevokeResponse);

            if (vRefreshTokenRevokeResponse.IsError)
            {
                var xMsg = $"Fehler beim Refresh-Token-Widerruf: {vRefreshTokenRevokeResponse.Error}";
                AppendLine(xMsg);

                Common.LogDatevExceptionString(xMsg);
            }
            else
            {
                var xMsg = $"Erfolgreich abgemeldet. Refresh-Token wurde erfolgreich widerrufen.";
                AppendLine(xMsg);
            }

            var vAccessTokenRevokeRequest = new TokenRevocationRequest
            {
                Address = vDisco.RevocationEndpoint,
                ClientId = Datev_BLL.ClientId,
                ClientSecret = Datev_BLL.ClientSecret,
                Token = LoginResult.AccessToken,
                TokenTypeHint = "access_token",
                ClientCredentialStyle = ClientCredentialStyle.AuthorizationHeader
            };

            LogHttpRequest(vAccessTokenRevokeRequest);

            // Revoke the access token
            var vAccessTokenRevokeResponse = await vClient.RevokeTokenAsync(vAccessTokenRevokeRequest);

            LogHttpResponse(vAccessTokenRevokeResponse);

            if (vAccessTokenRevokeResponse.IsError)
            {
                var xMsg = $"Fehler beim Access-Token-Widerruf: {vAccessTokenRevokeResponse.Error}";
                AppendLine(xMsg);
                Common.LogDatevExceptionString(xMsg);
            }
            else
            {
                var xMsg = $"Erfolgreich abgemeldet. Access-Token wurde erfolgreich widerrufen.";
                AppendLine(xMsg);
            }




            // Reached once both revocation calls have returned, whatever their results.
            LoggedOut();

        }
        catch (Exception ex)
        {
            Common.LogDatevException(ex);
            AppendLine(ex.CreateExceptionMessage());
            ex.ShowExceptionMessageBox();
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Drops all session objects, sets the date back to the sentinel and refreshes the controls,
    /// which disables upload and unlocks the number fields.
    /// </summary>
    private void LoggedOut()
    {
		HttpClient?.Dispose();
		HttpClient = null;
		DatevApi = null;
		LoginResult = null;
		Client = null;
		DocumentTypes = null;
		RefreshTokenExpiration = new DateTime();
		LoggedIn = false;
        SetControlsByLogStatusAndBuchungenOrDok();
    }

    /// <summary>
    /// Every append moves the caret to the end and scrolls there. The log box also takes focus.
    /// </summary>
    private void TbLog_TextChanged(object sender, TextChangedEventArgs e)
    {
        tbLog.Focus();
        tbLog.CaretIndex = tbLog.Text.Length;
        tbLog.ScrollToEnd();
    }
    /// <summary>
    /// Fetches the user-info claims with the login's access token and writes each claim to the log.
    /// It handles its own errors, so BtnConnectClick is not affected by a failure here.
    /// </summary>
    async Task GetUserInfo()
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            using var vClient = new HttpClient();


            var vDisco = await vClient.GetDiscoveryDocumentAsync(
                new DiscoveryDocumentRequest
                {
                    Address = Datev_BLL.Authority,
                    Policy =

                        new DiscoveryPolicy
                        {
                            ValidateEndpoints = false,
                            ValidateIssuerName = false,
                            RequireHttps = true
                        }
                });

            // On a discovery error, the message is logged and nothing else is requested.
            if (vDisco.IsError)
            {
                AppendLine(vDisco.Error);
                return;
            }


            var vUserInfoRequest = new UserInfoRequest
            {
                Address = vDisco.UserInfoEndpoint,
                Token = LoginResult.AccessToken,
                ClientCredentialStyle = ClientCredentialStyle.AuthorizationHeader
            };

            LogHttpRequest(vUserInfoRequest);
            // Call UserInfo endpoint
            var vUserInfoResponse = await vClient.GetUserInfoAsync(vUserInfoRequest);
            
            LogHttpResponse(vUserInfoResponse);


            if (vUserInfoResponse.IsError)
            {
                AppendLine("Fehler beim Abrufen der Benutzerinformationen: " + vUserInfoResponse.Error);
                Common.LogDatevExceptionString(vUserInfoResponse.Error);


                return;
            }

            AppendLine("Benutzerinformationen erfolgreich abgerufen.");
            // A claim that is missing shows only its label.
            AppendLine("Name: " + vUserInfoResponse.Claims.FirstOrDefault(c => c.Type == "name")?.Value);
            AppendLine("Vorname: " + vUserInfoResponse.Claims.FirstOrDefault(c => c.Type == "given_name")?.Value);
            AppendLine("Nachname: " + vUserInfoResponse.Claims.FirstOrDefault(c => c.Type == "family_name")?.Value);
            AppendLine("E-Mail: " + vUserInfoResponse.Claims.FirstOrDefault(c => c.Type == "email")?.Value);
            AppendLine("DATEV oder Büromitglied: " + vUserInfoResponse.Claims.FirstOrDefault(c => c.Type == "is_member")?.Value);
            AppendLine("Konto-ID: " + vUserInfoResponse.Claims.FirstOrDefault(c => c.Type == "account_id")?.Value);
            AppendLine("Sub: " + vUserInfoResponse.Claims.FirstOrDefault(c => c.Type == "sub")?.Value);
        }
        catch (Exception ex)
        {
            Common.LogDatevException(ex);
            AppendLine(ex.CreateExceptionMessage());
            ex.ShowExceptionMessageBox();
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    private void BtnShowEXTFTransactionLogClick(object sender, RoutedEventArgs e)
    {
        try
        {
            // The viewer gets the raw history string as it is stored in the settings.
            var xWindow = new DatevExtfTransactionViewerWindow(AppSettings.DatevExtfTransactions)
            {
                Owner = GetWindow(this)
            };
            xWindow.Show();

        }
        catch (Exception ex)
        {
            Common.HandleException(ex);
            Common.ShowExceptionMessageBox(ex);
        }
    }

    /// <summary>
    /// Uploads a booking's receipt file as "Rechnungseingang" and stores the returned ID with a
    /// history entry. A booking without a file name, or one that already has an ID without
    /// uploadAll, is only logged.
    /// </summary>
    private async Task UploadBelegToDatev(Buchung vBuchung, bool uploadAll, CancellationToken token)
    {
        if (!string.IsNullOrWhiteSpace(vBuchung.BelegDateiname))
        {
            if (string.IsNullOrEmpty(vBuchung.DatevDokID) | uploadAll)
            {
                var vPath = Extensions.GetBelegePath(vBuchung.BelegDateiname);
                if (!File.Exists(vPath))
                {
                    // If the file is not on disk, the stored attachment is first written to the
                    // expected path, so the check below can find it.
                    var xAnhang = AnhangDal.ReadBuchAnhang(vBuchung);
                    if (xAnhang is not null)
                    {
                        SubControls.AttachmentControl.TryDownloadAttachmentFromDb(xAnhang, vPath);
                    }
                }

                // A missing file is both logged and shown in a blocking error box for each
                // booking, and the run continues with the next group.
                if (File.Exists(vPath))
                {
                    // Upload exceptions propagate to BtnUploadExtfClick and end the run.
                    var xResult = await DatevApi.UploadDocumentAsync(HttpClient, vPath, "Rechnungseingang", token);
                    vBuchung.DatevDokID = xResult.Id;
                    BuchungDal.WriteHistorie(vBuchung, "DATEV-Upload, ID: " + xResult.Id, false);
                    BuchungDal.Update(vBuchung);

                    AppendLine($"Upload erfolgreich, ID: {xResult.Id} {Path.GetFileName(vPath)}");
                }
                else
                {
                    AppendLine(vBuchung.Text + ": Die Datei " + vBuchung.BelegDateiname + " exisitiert nicht am Pfad " +
                               vPath + ". \r\nBitte kontrollieren Sie den Pfad.");
                    MessageBox.ShowError(vBuchung.Text + ": Die Datei " + vBuchung.BelegDateiname +
                                         " exisitiert nicht am Pfad " + vPath +
                                         ". \r\nBitte kontrollieren Sie den Pfad.");
                }
            }
            else
            {
                AppendLine(vBuchung.Text +
                           $" : Der Upload ist fehlgeschlagen, da er bereits zuvor hochgeladen wurde, ID: {vBuchung.DatevDokID}");
            }
        }
        else
        {
            AppendLine(vBuchung.Text + " : Es gibt keine Beleg");
        }
    }


    /// <summary>
    /// Writes the method, address, client-id and headers to the service log file. Authorization
    /// headers are skipped so credentials stay out of the log, and a body longer than 1000
    /// characters is replaced by a placeholder.
    /// </summary>
    private void LogHttpRequest(TokenRevocationRequest request)
    {
        var xTimeStr = DateTime.Now.ToString("G");
        var logBuilder = new StringBuilder();
        logBuilder.AppendLine("HTTP-REQUEST");
        logBuilder.AppendLine("Time: " + xTimeStr);
        logBuilder.AppendLine($"{request.Method} {request.Address}");
        logBuilder.AppendLine("X-DATEV-Client-Id: " + Datev_BLL.ClientId);
        logBuilder.AppendLine("Headers:");
        foreach (var header in request.Headers)
        {
            if (!header.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase))
            {
                logBuilder.AppendLine($"{header.Key}: {string.Join(", ", header.Value)}");
            }
        }
        logBuilder.AppendLine("TokenTypeHint: " + request.TokenTypeHint);
        if (request.Content != null)
        {
            var body = request.Content.ReadAsStringAsync().Result;
            logBuilder.AppendLine("Body:");
            logBuilder.AppendLine(body.Length > 1000 ? "[Body omitted for size]" : body);
        }
        Common.LogToDatevLog(logBuilder.ToString());
    }

    /// <summary>
    /// Logs the status, the error, the headers and the raw body. A body longer than 1000 characters
    /// is replaced by a placeholder.
    /// </summary>
    private void LogHttpResponse(TokenRevocationResponse response)
    {
        var xTimeStr = DateTime.Now.ToString("G");
        var logBuilder = new StringBuilder();
        logBuilder.AppendLine("HTTP-RESPONSE");
        logBuilder.AppendLine("Time: " + xTimeStr);
        logBuilder.AppendLine("Status: " + (response.IsError ? "Error" : "Success"));
        logBuilder.AppendLine("Error: " + response.Error);
        if (response.HttpResponse != null)
        {
            logBuilder.AppendLine("Headers:");
            foreach (var header in response.HttpResponse.Headers)
            {
                logBuilder.AppendLine($"{header.Key}: {string.Join(", ", header.Value)}");
            }
            var rawResponseString = response.HttpResponse.Content.ReadAsStringAsync().Result;
            logBuilder.AppendLine("Body:");
            logBuilder.AppendLine(rawResponseString.Length > 1000 ? "[Body omitted for size]" : rawResponseString);
        }
        Common.LogToDatevLog(logBuilder.ToString());
    }

    /// <summary>
    /// Same layout as the revocation request log, without the body and the token type hint.
    /// </summary>
    private void LogHttpRequest(UserInfoRequest request)
    {
        var xTimeStr = DateTime.Now.ToString("G");
        var logBuilder = new StringBuilder();
        logBuilder.AppendLine("HTTP-REQUEST");
        logBuilder.AppendLine("Time: " + xTimeStr);
        logBuilder.AppendLine($"{request.Method} {request.Address}");
        logBuilder.AppendLine("X-DATEV-Client-Id: " + Datev_BLL.ClientId);
        logBuilder.AppendLine("Headers:");
        foreach (var header in request.Headers)
        {
            if (!header.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase))
            {
                logBuilder.AppendLine($"{header.Key}: {string.Join(", ", header.Value)}");
            }
        }
        Common.LogToDatevLog(logBuilder.ToString());
    }

    /// <summary>
    /// Logs the status, the error and the response headers only; the body, which holds the user
    /// claims, is not written.
    /// </summary>
    private void LogHttpResponse(UserInfoResponse response)
    {
        var xTimeStr = DateTime.Now.ToString("G");
        var logBuilder = new StringBuilder();
        logBuilder.AppendLine("HTTP-RESPONSE");
        logBuilder.AppendLine("Time: " + xTimeStr);
        logBuilder.AppendLine("Status: " + (response.IsError ? "Error" : "Success"));
        logBuilder.AppendLine("Error: " + response.Error);
        if (response.HttpResponse != null)
        {
            logBuilder.AppendLine("Headers:");
            foreach (var header in response.HttpResponse.Headers)
            {
                logBuilder.AppendLine($"{header.Key}: {string.Join(", ", header.Value)}");
            }
        }
        Common.LogToDatevLog(logBuilder.ToString());
    }
    /// <summary>
    /// Formats a job as a fixed German-labelled block for both the window log and the log file.
    /// Dates use yyyy-MM-dd.
    /// </summary>
    public string MakeLog(DatevAccountingClientApp.API.AccountingExtfFiles.Job vJob)
    {
        var logBuilder = new StringBuilder();
        logBuilder.AppendLine("Jobdetails:");
        logBuilder.AppendLine("-----------------------------------");
        logBuilder.AppendLine("Id: " + vJob.Id);
        logBuilder.AppendLine("Dateiname: " + vJob.Filename);
        logBuilder.AppendLine($"Geschäftsjahresbeginn: {vJob.Fiscal_year_begin:yyyy-MM-dd}");
        logBuilder.AppendLine("Anwendungsname des Kunden: " + vJob.Client_application_display_name);
        logBuilder.AppendLine("Anbieter der Kundenanwendung: " + vJob.Client_application_vendor);
        logBuilder.AppendLine("Version der Kundenanwendung: " + vJob.Client_application_version);
        logBuilder.AppendLine($"Datenkategorie-Id: {vJob.Data_category_id}");
        logBuilder.AppendLine($"Datum von: {vJob.Date_from:yyyy-MM-dd}");
        logBuilder.AppendLine($"Datum bis: {vJob.Date_to:yyyy-MM-dd}");
        logBuilder.AppendLine("Bezeichnung: " + vJob.Label);
        logBuilder.AppendLine($"Anzahl der Buchungssätze: {vJob.Number_of_accounting_records}");
        logBuilder.AppendLine("Referenz-Id: " + vJob.Reference_id);
        logBuilder.AppendLine($"Ergebnis: {vJob.Result}");
        logBuilder.AppendLine($"Zeitstempel: {vJob.Timestamp:yyyy-MM-dd HH:mm:ss}");
        // Null validation details serialize as the text "null".
        logBuilder.AppendLine("Validierungsdetails: " + JsonConvert.SerializeObject(vJob.Validation_details, Formatting.Indented));
        if (vJob.AdditionalProperties != null && vJob.AdditionalProperties.Count > 0)
        {
            logBuilder.AppendLine("Zusätzliche Eigenschaften:");
            foreach (var prop in vJob.AdditionalProperties)
            {
                logBuilder.AppendLine($"  {prop.Key}: {prop.Value}");
            }
        }
        logBuilder.AppendLine("-----------------------------------");
        return logBuilder.ToString();
    }
    /// <summary>
    /// Opens the link through the shell, then marks the local session as logged out without
    /// revoking any tokens. If the link cannot be opened, the inner catch shows the error and
    /// LoggedOut is skipped.
    /// </summary>
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        try
        {
            try
            {
                Common.LogToDatevLog("Der Benutzer(" + LoginResult?.User?.Identity?.Name +
                                     ") startet im DATEV-System den Trennvorgang über den Link \"Verbundene Anwendungen\".");
                AppendLine("Verbundene Anwendungen...");
                Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
                LoggedOut();
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Die URL konnte nicht geöffnet werden: " + ex.Message, "Fehler");
            }


        }
        catch (Exception ex)
        {
            Common.LogDatevException(ex);
            ex.ShowExceptionMessageBox();
        }
    }

    private void Hyperlink_OpenLogfile(object sender, RequestNavigateEventArgs e)
    {
        try
        {

            // The log file is expected next to the executing assembly; OpenFileIfExists is given
            // that path whether or not it exists.
            var xPathToLogfile = Path.Combine(Common.GetExecutingAssemblyPath(), "SelteFen-Datev-Logfile.log");

            Helpers.OpenFileIfExists(xPathToLogfile);

        }
        catch (Exception ex)
        {
            Common.HandleException(ex);
            Common.ShowExceptionMessageBox(ex);


        }
    }

    private void BtnSaveClick(object sender, RoutedEventArgs e)
    {
        try
        {
            var xSaveFileDialog = new SaveFileDialog
            {
                FileName = "Datev benutzer log",
                DefaultExt = ".txt",
                Filter = "Text documents (*.txt)|*.txt|All files (*.*)|*.*"
            };

            // Writes the visible log text, then opens the saved file.
            if (xSaveFileDialog.ShowDialog() == true)
            {
                var xPath = xSaveFileDialog.FileName;
                File.WriteAllText(xPath, tbLog.Text);

                Helpers.OpenFileIfExists(xPath);
            }

        }
        catch (Exception ex)
        {
            Common.HandleException(ex);
            Common.ShowExceptionMessageBox(ex);


        }
    }

    private void BtnCancelUploadClick(object sender, RoutedEventArgs e)
    {
        try
        {
            // _cts is null when no upload has started yet, and then nothing happens.
            _cts?.Cancel();
        }
        catch (Exception ex)
        {
            Common.HandleException(ex);
            Common.ShowExceptionMessageBox(ex);
        }
    }

    /// <summary>
    /// Parses the history string into lists keyed by ExtfID. Entries are separated by '#' and have
    /// three ';' fields: key, job ID and result letter.
    /// </summary>
    public class ExtfTransactionHistory
    {
        private Dictionary<string, List<ResultEntry>> data;

        // Constructor that takes the input string and parses it
        public ExtfTransactionHistory(string input)
        {
            data = new Dictionary<string, List<ResultEntry>>();
            ParseInput(input);
        }

        // Method to parse the input string and store it in a dictionary
        private void ParseInput(string input)
        {
            // Example: "X;J1;P#Y;J2;F#X;J1;S#" gives X with [J1/P, J1/S] and Y with [J2/F]. Empty
            // segments, such as the one after the final '#', are skipped.
            var entries = input.Split('#'); // Split by the '#' character

            foreach (var entry in entries)
            {
                if (string.IsNullOrWhiteSpace(entry)) continue; // Skip empty entries

                var parts = entry.Split(';'); // Split each entry by the ';' character
                var key = parts[0]; // First part is the key
                var jobId = parts[1]; // Second part is the JobId
                var result = parts[2]; // Third part is the Result

                var resultEntry = new ResultEntry
                {
                    JobId = jobId,
                    Result = result
                };

                // Entries keep their order in the string, so FirstOrDefault in ExportExtfCsv
                // returns the oldest job recorded for a key.
                if (data.ContainsKey(key))
                {
                    data[key].Add(resultEntry); // Add the new entry to the list for the existing key
                }
                else
                {
                    data[key] = new List<ResultEntry> { resultEntry }; // Create a new list for a new key
                }
            }
        }

        // Method to check if a key exists
        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        // Method to retrieve a list of ResultEntries by key
        public List<ResultEntry> GetValues(string key)
        {
            // Returns null for an unknown key; ExportExtfCsv calls this only after ContainsKey
            // returns true.
            if (data.TryGetValue(key, out var values))
            {
                return values; // Return the list of ResultEntries if key exists
            }
            return null; // Return null if key is not found
        }

        // Inner class to hold the JobId and Result
        public class ResultEntry
        {
            public string JobId { get; set; }
            /// <summary>
            /// Holds the letter written by ExportExtfCsv: "S", "P" or "F".
            /// </summary>
            public string Result { get; set; }
        }
    }
}
