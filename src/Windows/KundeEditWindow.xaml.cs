/*
 * Hosts a customer edit control in a dialog and writes the control's mapped customer through the
 * data layer, then refreshes the cached list-box settings. Any edit in the control marks the
 * dialog dirty. Before it jumps to custom-field settings, a document or a product, a handler asks
 * once whether to save, raises the static ShowControl event with the target view and closes.
 * Because the event is static, each subscriber gets requests from every open instance.
 */
using System;

using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.Reports.EventArgsHelpers;
using SelteFen.UserControls;

namespace SelteFen.Windows
{
	public partial class KundeEditWindow
	{
		/// <summary>
		/// Becomes true only after UpdateAsync and the refresh finish without throwing, so callers
		/// can read it once the dialog closes.
		/// </summary>
		public bool IsSaved;
		/// <summary>
		/// Set by any edit in the control and cleared after the save question, whatever the answer.
		/// </summary>
		private bool _isDirty;
		/// <summary>
		/// Set by the first edit in the control and kept: after a save the caller then takes the
		/// changed customer's address into its document instead of only reloading.
		/// </summary>
		public bool RoutedActionChanged { get; private set; }
		public static event EventHandler<ShowEventsArgs> ShowControl;

		public KundeEditWindow()
		{
			InitializeComponent();

			KundeEditControl.NeedProduktListReload = true;
		}

		public void SetDataContext(DAL.Kunde pKunde)
		{
			DataContext = pKunde;
		}

		private async void BtnExitClick(object pSender, RoutedEventArgs pE)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				await SaveAsync();

				// SaveAsync reports its own exceptions and does not rethrow, so only IsSaved
				// tells the two cases apart, and the dialog stays open when the update throws.
				if (IsSaved)
					DialogResult = true;
			}
			catch (Exception ex)
			{
				Common.HandleException(ex, true, null);
				Common.ShowExceptionMessageBox(ex);
			}
			finally
			{
				// Runs on every path, so the wait cursor never stays after a save or an error.
				Mouse.OverrideCursor = null;
			}
		}

		private async void OnFreieFelderClicked(object pSender, RoutedEventArgs pE)
		{
			try
			{
				// Awaited first so that any save finishes before the main window switches views.
				await AskSaveIfDirty();

				var lShowEventsArgs = new ShowEventsArgs()
				{
					ControlType = ControlType.SettingsControl,
					Action = ControlAction.SettingsFreieFelder
				};
				ShowControl?.Invoke(pSender, lShowEventsArgs);
				Close();
			}
			catch (Exception e)
			{
				Common.HandleException(e, true, null);
				Common.ShowExceptionMessageBox(e);
			}
		}

		private async void OnOpenDokumentClicked(object pSender, DokumentEventArgs pE)
		{
			try
			{
				await AskSaveIfDirty();

				var lSelectedDokument = pE?.Dokument;
				if (lSelectedDokument != null)
				{
					if (lSelectedDokument.Typ != null)
					{
						var lShowEventsArgs = new ShowEventsArgs()
						{
							ControlType = Helpers.GetUserControlName((DokumentTyp)lSelectedDokument.Typ),
							Action = ControlAction.ActionOpen,
							OpenId = lSelectedDokument.ID
						};
						ShowControl?.Invoke(pSender, lShowEventsArgs);
					}
				}
				// Runs even when there is no document or its type is null, so the dialog closes
				// without any view request.
				Close();
			}
			catch (Exception e)
			{
				Common.HandleException(e, true, null);
				Common.ShowExceptionMessageBox(e);
			}
		}

		private async void OnOpenProduktClicked(object pSender, ProduktPositionHistorieRoutedEventArgs pE)
		{
			try
			{
				await AskSaveIfDirty();

				var lSelectedProdukt = pE?.ProduktPositionHistorieViewItem.Produkt;
				if (lSelectedProdukt != null)
				{
					var lShowEventsArgs = new ShowEventsArgs()
					{
						ControlType = ControlType.ProduktControl,
						Action = ControlAction.ActionOpen,
						OpenId = lSelectedProdukt.ID
					};
					ShowControl?.Invoke(pSender, lShowEventsArgs);
				}
				Close();
			}
			catch (Exception e)
			{
				Common.HandleException(e, true, null);
				Common.ShowExceptionMessageBox(e);
			}
		}

		private void BtnCancelClick(object pSender, RoutedEventArgs pE)
		{
			Close();
		}

		private async Task SaveAsync()
		{
			try
			{
				// Datensatz speichern
				await DAL.KundeDal.UpdateAsync(KundeEditControl.MapKunde());

				AppSettingsListBoxes.Refresh(true);
				IsSaved = true;
			}
			catch (Exception ex)
			{
				Common.HandleException(ex, true, null);
				Common.ShowExceptionMessageBox(ex);
			}
		}

		private void KundeEditControl_OnEditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
		{
			_isDirty = true;
			RoutedActionChanged = true;
		}

		internal async Task AskSaveIfDirty()
		{
			if (_isDirty)
			{
				// Datensatz speichern
				var lMessage = await Task.Run(() => Helpers.GetQuestionSaveResult(false, false));
				if (lMessage == MessageBoxResult.Yes)
					await SaveAsync();

				// Cleared even when the answer is not Yes, so later jumps do not ask again.
				_isDirty = false;
			}
		}
	}
}
