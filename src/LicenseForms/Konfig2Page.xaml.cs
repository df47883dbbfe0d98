/*
 * Shows the second setup step, where the company data are entered (stored on Weiter or
 * Speichern), the company logo is picked or removed and stored in AppSettings at once, and
 * header, footer and sender data can be generated. In setup mode, Weiter
 * opens MainWindow and Zurück returns to KonfigPage; any other close ends the process. With
 * pIsMandantPage the navigation buttons give way to Speichern, and closing never ends the process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using SelteFen.AppDataSettings;

namespace SelteFen.LicenseForms
{
	public partial class Konfig2Page : DXWindow
	{
		#region props

		public bool MandantPage;
		private bool _closedFine;

		#endregion

		#region Konstructor

		internal Konfig2Page(bool pIsMandantPage = false)
		{
			MandantPage = pIsMandantPage;

			if (MandantPage) WindowStartupLocation = WindowStartupLocation.CenterOwner;

			InitializeComponent();

			Closed += StartPage_Closed;

			if (MandantPage)
			{
				BtnBack.Visibility = Visibility.Collapsed;
				BtnLoad.Visibility = Visibility.Collapsed;
				BtnSave.Visibility = Visibility.Visible;
				// In this mode the window is a dialog inside the running application, so closing
				// it must not trigger the exit in StartPage_Closed.
				_closedFine = true;
			}
		}

		#endregion

		#region Events

		/// <summary>
		///     Closed Event, beendet die Anwendung, wenn die Maske nicht regulär geschlossen wurde
		/// </summary>
		private void StartPage_Closed(object sender, EventArgs e)
		{
			if (!_closedFine) Environment.Exit(0);
		}

		/// <summary>
		///     PageLoaded Event
		/// </summary>
		private void PageLoaded(object pSender, RoutedEventArgs pE)
		{
			try
			{
				RbDe0.Text = AppSettings.MandantName;
				TeKuerzel.Text = AppSettings.MandantKuerzel;
				RbDe1.Text = AppSettings.MandantAnschrift;
				TeMandantPlz.Text = AppSettings.MandantPlz;
				TeMandantOrt.Text = AppSettings.MandantOrt;
				TeMandantLand.Text = AppSettings.MandantLand;
				TeMandantEmail.Text = AppSettings.MandantEmail;
				TeMandantTelefon.Text = AppSettings.MandantTelefon;
				TeMandantUid.Text = AppSettings.MandantUid;
				TeIban.Text = AppSettings.MandantIban;
				TeBic.Text = AppSettings.MandantBic;
				// Load errors are only logged, leaving the image empty without a message box.
				BildImage.Source = Konfig.Common.BitmapImageFromBuffer(AppSettings.Logo);
            }
			catch (Exception ex)
			{
				Konfig.Common.HandleException(ex);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		///     Weiter Click Event
		/// </summary>
		private void BtnWeiterClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				// Set before Close so the Closed handler does not end the process along with the
				// new main window.
				_closedFine = true;
				Mouse.OverrideCursor = Cursors.Wait;
				Konfig.Common.ShowSplash();
				Hide();

				SaveMandant();
				GenerateKopfFubzAbsender();

				Konfig.Helpers.ShowWindowAndHideSplash(new MainWindow(), true);
				Close();
			}
			catch (Exception ex)
			{
				Konfig.Common.HandleException(ex);
				Konfig.Common.HideSplash();
				_closedFine = false;
				Show();
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		///		Schreibt die Firmendaten der Eingabefelder in die Einstellungen
		/// </summary>
		private void SaveMandant()
		{
			AppSettings.MandantName = RbDe0.Text;
			AppSettings.MandantKuerzel = TeKuerzel.Text;
			AppSettings.MandantAnschrift = RbDe1.Text;
			AppSettings.MandantPlz = TeMandantPlz.Text;
			AppSettings.MandantOrt = TeMandantOrt.Text;
			AppSettings.MandantLand = TeMandantLand.Text;
			AppSettings.MandantEmail = TeMandantEmail.Text;
			AppSettings.MandantTelefon = TeMandantTelefon.Text;
			AppSettings.MandantUid = TeMandantUid.Text;
			AppSettings.MandantIban = TeIban.Text;
			AppSettings.MandantBic = TeBic.Text;
		}

        private void GenerateKopfFubzAbsender()
		{
			// IsChecked is a nullable bool; an indeterminate state counts as unchecked.
			if (ChkKopfzeile.IsChecked.GetValueOrDefault())
			{
				Konfig.Common.Generate_Kopf_Fubz_Absender();
			}
		}

		/// <summary>
		///		BackClick Event
		/// </summary>
		private void BtnBackClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				_closedFine = true;
				// Since this page is itself a Window, GetWindow returns this instance.
				var window = Window.GetWindow(this);
				window?.Hide();
				var form = new KonfigPage();
				form.Show();
				window?.Close();
			}
			catch (Exception ex)
			{
				Konfig.Common.HandleException(ex);
			}
		}

		/// <summary>
		/// Bild hinzufügen
		/// </summary>
		private void BtnAddBildClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				var ofg = new OpenFileDialog
				{
					Title = UserControls.Localization.ProduktResource.PleaseSelectAnImage,
					Filter = UserControls.Localization.SettingsUserControlResource.Bilder + " |*.jpg;*.jpeg;*.bmp;*.png;| " + AppDataSettings.Localization.AppSettings.AlleDateien + "|*.*"
				};

				if (ofg.ShowDialog().GetValueOrDefault())
				{
					var source = Konfig.Helpers.MakeImageFromUri(ofg.FileName);
					// If no image could be made from the file, the previous image stays and is
					// what gets stored below; the as-cast yields null for any source that is not a
					// BitmapImage.
					if (source != null) BildImage.Source = source;
					AppSettings.Logo = Konfig.Common.BufferFromImage(BildImage.Source as System.Windows.Media.Imaging.BitmapImage);
					// The logo is persisted immediately, independent of Speichern or Weiter.
					AppSettings.Save();
				}
			}
			catch (Exception ex)
			{
				Konfig.Common.HandleException(ex);
				Konfig.Common.ShowExceptionMessageBox(ex);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
        }

		/// <summary>
		/// Bild löschen
		/// </summary>
		private void BtnDeleteBildClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				BildImage.Source = null;

				AppSettings.Logo = null;

				AppSettings.Save();
            }
            catch (Exception ex)
			{
				Konfig.Common.HandleException(ex);
				Konfig.Common.ShowExceptionMessageBox(ex);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
        }

		/// Event für die Speicherung von der Eingabe
		private void BtnSaveClick(object sender, RoutedEventArgs e)
		{
			try
			{
				// Setting DialogResult requires the window to have been opened with ShowDialog;
				// the caller then receives true.
				DialogResult = true;
				SaveMandant();
				GenerateKopfFubzAbsender();
				Close();

				AppSettings.Save();
            }
            catch (Exception ex)
			{
				Konfig.Common.HandleException(ex);
				Konfig.Common.ShowExceptionMessageBox(ex);
			}
		}
        #endregion
    }
}
