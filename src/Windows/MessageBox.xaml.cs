/*
 * The program's message dialog: text, caption, an optional detail text behind an expander, the
 * buttons of a MessageBoxButton (plus Cancel on request) and an optional check box whose state
 * the caller reads from CbxIsChecked. The static Show* methods build and show one; called from a
 * thread that is no UI thread (no STA), they show it on a thread of their own and wait for it.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class MessageBox : Window
    {
        /// <summary>
        /// The button set given to the constructor. The Closing handler reads it to decide whether
        /// a close without any button counts as OK.
        /// </summary>
        private readonly MessageBoxButton _button;

        /// <summary>
        /// The answer; None when the window was closed without a button of a Yes/No question.
        /// </summary>
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.None;

        /// <summary>
        /// State of the check box, or null when no check box was shown.
        /// </summary>
        public bool? CbxIsChecked => cbxCheck.Visibility == Visibility.Visible ? cbxCheck.IsChecked ?? false : (bool?)null;

        /// <summary>
        /// The constructor only builds the window. Nothing appears until ShowMessage or
        /// ShowQuestionWithCheckBox calls ShowDialog. pDefaultResult picks the button that Enter
        /// presses.
        /// </summary>
        public MessageBox(Window pOwner, string pText, string pCaption, string pDetail, MessageBoxButton pButton,
            MessageBoxImage pImage, MessageBoxResult pDefaultResult, MessageBoxOptions pOptions = MessageBoxOptions.None,
            bool pShowCancel = false, bool pShowCheckBox = false)
        {
            InitializeComponent();

            _button = pButton;
            // WPF refuses an owner that was never shown or that belongs to another thread's
            // dispatcher. Such an owner is dropped, like a null one, and the dialog is centred on
            // the screen instead.
            if (pOwner != null && pOwner.IsVisible && pOwner.Dispatcher.CheckAccess())
                Owner = pOwner;
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Title = string.IsNullOrEmpty(pCaption) ? "SelteFen" : pCaption;
            tbText.Text = pText;
            tbDetail.Text = pDetail;
            // The expander appears only for real extra text. A null, empty or blank detail, or one
            // equal to the main text, leaves it collapsed, so ShowQuestion's default "" shows no
            // expander.
            expDetail.Visibility = string.IsNullOrWhiteSpace(pDetail) || pDetail == pText ? Visibility.Collapsed : Visibility.Visible;
            cbxCheck.Visibility = pShowCheckBox ? Visibility.Visible : Visibility.Collapsed;
            // Without an owner, nothing keeps the dialog above the program's windows, so it is
            // made topmost. Any MessageBoxOptions value other than None forces the same.
            Topmost = pOptions != MessageBoxOptions.None || Owner == null;

            // Yes and No always appear together. Example: ShowQuestion uses YesNo, so Yes and No
            // show, OK stays hidden, and Cancel shows only when pShowCancel is true.
            btnYes.Visibility = btnNo.Visibility = pButton is MessageBoxButton.YesNo or MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
            btnOk.Visibility = pButton is MessageBoxButton.OK or MessageBoxButton.OKCancel ? Visibility.Visible : Visibility.Collapsed;
            // Cancel can be added to any set. ShowWarning with pShowCancel gives OK plus Cancel
            // even though its set is OK.
            btnCancel.Visibility = pShowCancel || pButton is MessageBoxButton.OKCancel or MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;

            btnYes.IsDefault = pDefaultResult == MessageBoxResult.Yes;
            btnNo.IsDefault = pDefaultResult == MessageBoxResult.No;
            // OK is the Enter button of a plain OK message whatever pDefaultResult says. Yes or No
            // becomes the Enter button only when it is named as the default.
            btnOk.IsDefault = pDefaultResult == MessageBoxResult.OK || pButton == MessageBoxButton.OK;
            // Escape maps to Cancel only when Cancel can be seen.
            btnCancel.IsCancel = btnCancel.Visibility == Visibility.Visible;

            imgIcon.Source = GetIcon(pImage);
            // A MessageBoxImage without a system icon, such as None, yields null. The image is
            // then collapsed so it takes no space.
            imgIcon.Visibility = imgIcon.Source == null ? Visibility.Collapsed : Visibility.Visible;

            // Closing the window counts as Cancel where Cancel is offered, and as OK for a
            // plain message.
            Closing += (pSender, pArgs) =>
            {
                // A button has already set Result through Close before the window closes. This
                // check therefore only fills in closes by the title bar or Alt+F4, and a Yes/No
                // dialog without Cancel keeps None in that case.
                if (Result == MessageBoxResult.None)
                    Result = btnCancel.Visibility == Visibility.Visible ? MessageBoxResult.Cancel
                        : _button == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.None;
            };
        }

        #region Anzeigen

        /// <summary>
        /// Shows the question with a check box (text pCheckBoxText, state pIsChecked). With
        /// pCheckLager set, the check box is about stock and shown only when stock is kept for
        /// pDokumentTyp; otherwise CbxIsChecked stays null.
        /// </summary>
        public MessageBoxResult ShowQuestionWithCheckBox(string pCheckBoxText, bool pIsChecked, bool pCheckLager, DokumentTyp? pDokumentTyp)
        {
            // These lines override the check box state that the constructor set from
            // pShowCheckBox, so they must run before the dialog is shown.
            cbxCheck.Content = pCheckBoxText;
            cbxCheck.IsChecked = pIsChecked;
            // With pCheckLager false the box always shows; otherwise IsLagerDokumentTyp decides. A
            // hidden box makes CbxIsChecked null even though IsChecked was set.
            cbxCheck.Visibility = !pCheckLager || IsLagerDokumentTyp(pDokumentTyp) ? Visibility.Visible : Visibility.Collapsed;

            ShowDialog();
            return Result;
        }

        /// <summary>
        /// Shows the dialog and returns the answer.
        /// </summary>
        public MessageBoxResult ShowMessage()
        {
            // Blocks until the dialog closes. After that, the Closing handler leaves Result at
            // None only for a Yes/No set without Cancel.
            ShowDialog();
            return Result;
        }

        /// <summary>
        /// The dialog has no owner, so it always opens centred and topmost. The Enter button
        /// follows the set: Yes for YesNo and YesNoCancel, OK otherwise, so OKCancel defaults to
        /// OK.
        /// </summary>
        public static MessageBoxResult Show(string pText, string pCaption = "", MessageBoxButton pButton = MessageBoxButton.OK, MessageBoxImage pImage = MessageBoxImage.None)
        {
            var vDefault = pButton is MessageBoxButton.YesNo or MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK;
            return Run(() => new MessageBox(null, pText, pCaption, null, pButton, pImage, vDefault).ShowMessage());
        }

        public static MessageBoxResult ShowQuestion(string pText, string pCaption = "", string pDetail = "", bool pShowCancel = false)
        {
            return ShowQuestion(null, pText, pCaption, pDetail, pShowCancel);
        }

        public static MessageBoxResult ShowQuestion(Window pOwner, string pText, string pCaption = "", string pDetail = "", bool pShowCancel = false,
            MessageBoxOptions pOptions = MessageBoxOptions.None)
        {
            // The active window is looked up inside the lambda, on the thread that actually shows
            // the dialog. On a helper thread that lookup gives null, and the dialog has no owner.
            return Run(() => new MessageBox(pOwner ?? GetActiveWindow(), pText, pCaption, pDetail, MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.Yes, pOptions, pShowCancel).ShowMessage());
        }

        public static MessageBoxResult ShowInformation(string pText, string pCaption = "", string pDetail = "")
        {
            return Run(() => new MessageBox(GetActiveWindow(), pText, pCaption, pDetail, MessageBoxButton.OK,
                MessageBoxImage.Information, MessageBoxResult.OK).ShowMessage());
        }

        public static MessageBoxResult ShowInformation(Window pOwner, string pText, string pCaption)
        {
            // Unlike the other ShowInformation, a null owner is not replaced by the active window;
            // the constructor then centres the dialog.
            return Run(() => new MessageBox(pOwner, pText, pCaption, null, MessageBoxButton.OK,
                MessageBoxImage.Information, MessageBoxResult.OK).ShowMessage());
        }

        public static MessageBoxResult ShowError(string pText, string pCaption = "", string pDetail = "")
        {
            return Run(() => new MessageBox(GetActiveWindow(), pText, pCaption, pDetail, MessageBoxButton.OK,
                MessageBoxImage.Error, MessageBoxResult.OK).ShowMessage());
        }

        public static MessageBoxResult ShowWarning(string pText, string pCaption = "", string pDetail = "", bool pShowCancel = false,
            MessageBoxOptions pOptions = MessageBoxOptions.None, bool pShowCheckBox = false)
        {
            return Run(() => new MessageBox(GetActiveWindow(), pText, pCaption, pDetail, MessageBoxButton.OK,
                MessageBoxImage.Warning, MessageBoxResult.OK, pOptions, pShowCancel, pShowCheckBox).ShowMessage());
        }

        /// <summary>
        /// Runs the dialog on the calling thread when it can host windows (STA); otherwise on a
        /// new STA thread, waiting for the answer.
        /// </summary>
        private static MessageBoxResult Run(Func<MessageBoxResult> pShow)
        {
            // WPF windows need an STA thread. Any STA caller, UI thread or not, shows the dialog
            // directly and blocks in ShowDialog.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                return pShow();

            // Stays None when the dialog throws, since the exception is only logged inside the
            // thread.
            var vResult = MessageBoxResult.None;
            var vThread = new Thread(() =>
            {
                try
                {
                    vResult = pShow();
                }
                catch (Exception ex)
                {
                    Common.LogException(ex);
                }
            });
            vThread.SetApartmentState(ApartmentState.STA);
            vThread.Start();
            // The caller blocks here until the dialog closes, so every Show* method returns its
            // answer synchronously on any thread.
            vThread.Join();
            return vResult;
        }

        #endregion

        #region Hilfsmethoden

        private static Window GetActiveWindow()
        {
            var vApp = Application.Current;
            // Application.Windows may only be read on the application's dispatcher thread. From
            // any other thread, or without an Application, no owner is offered.
            if (vApp == null || !vApp.Dispatcher.CheckAccess())
                return null;

            // The first active window wins. When none is active, for example with the program in
            // the background, MainWindow is used, and that can itself be null.
            foreach (Window vWindow in vApp.Windows)
            {
                if (vWindow.IsActive)
                    return vWindow;
            }

            return vApp.MainWindow;
        }

        private static bool IsLagerDokumentTyp(DokumentTyp? pDokumentTyp)
        {
            // With stock keeping switched off, no type counts, so the check box is hidden whenever
            // pCheckLager is set.
            if (!AppSettings.UsesLager)
                return false;

            // A null type, or one not listed, falls to the default arm and counts as no stock
            // document.
            return pDokumentTyp switch
            {
                DokumentTyp.Angebot => AppSettings.LagerAngebot,
                DokumentTyp.Rechnung => AppSettings.LagerRechnung,
                DokumentTyp.Rechnung2 => AppSettings.LagerRechnung2,
                DokumentTyp.Rechnung3 => AppSettings.LagerRechnung3,
                DokumentTyp.Rechnung4 => AppSettings.LagerRechnung4,
                DokumentTyp.Rechnung5 => AppSettings.LagerRechnung5,
                DokumentTyp.Rechnung6 => AppSettings.LagerRechnung6,
                DokumentTyp.Rechnung7 => AppSettings.LagerRechnung7,
                DokumentTyp.Rechnung8 => AppSettings.LagerRechnung8,
                DokumentTyp.Rechnung9 => AppSettings.LagerRechnung9,
                DokumentTyp.Rechnung10 => AppSettings.LagerRechnung10,
                DokumentTyp.Auftragsbestätigung => AppSettings.LagerAuftrag,
                DokumentTyp.Gutschrift => AppSettings.LagerGutschrift,
                DokumentTyp.Lieferschein => AppSettings.LagerLieferschein,
                DokumentTyp.Bestellung => AppSettings.LagerBestellung,
                DokumentTyp.Wareneingang => AppSettings.LagerWareneingang,
                DokumentTyp.OffenerAuftrag => AppSettings.LagerOffenerAuftrag,
                DokumentTyp.Registrierkasse => AppSettings.LagerRegistrierkasse,
                _ => false
            };
        }

        private static BitmapSource GetIcon(MessageBoxImage pImage)
        {
            // MessageBoxImage's aliases share these values (Hand and Stop with Error, Exclamation
            // with Warning, Asterisk with Information), so they map to the same icons.
            System.Drawing.Icon vIcon = pImage switch
            {
                MessageBoxImage.Error => System.Drawing.SystemIcons.Error,
                MessageBoxImage.Warning => System.Drawing.SystemIcons.Warning,
                MessageBoxImage.Question => System.Drawing.SystemIcons.Question,
                MessageBoxImage.Information => System.Drawing.SystemIcons.Information,
                _ => null
            };

            return vIcon == null
                ? null
                : Imaging.CreateBitmapSourceFromHIcon(vIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Result is set before DialogResult because assigning DialogResult closes the modal window
        /// and raises Closing, which must already see the answer. Yes and OK close with true, No
        /// and Cancel with false.
        /// </summary>
        private void Close(MessageBoxResult pResult)
        {
            Result = pResult;
            DialogResult = pResult != MessageBoxResult.Cancel && pResult != MessageBoxResult.No;
        }

        private void BtnYesClick(object pSender, RoutedEventArgs pE) => Close(MessageBoxResult.Yes);
        private void BtnNoClick(object pSender, RoutedEventArgs pE) => Close(MessageBoxResult.No);
        private void BtnOkClick(object pSender, RoutedEventArgs pE) => Close(MessageBoxResult.OK);
        private void BtnCancelClick(object pSender, RoutedEventArgs pE) => Close(MessageBoxResult.Cancel);

        #endregion
    }
}
