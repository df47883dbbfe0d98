/*
 * Lets the user pick one document type with a set of radio buttons and reports the choice through
 * SelectionChanged. Every button's Checked event runs DokumentChanged, which maps the button to
 * its DokumentTyp and notifies subscribers only after the control has loaded once. The first load
 * hides the order, delivery-note and credit-note buttons in the Standard version and preselects
 * Rechnung. Check sets the selection from code, and CheckWithoutSelectionChangedNotification does
 * the same while keeping one chosen handler from hearing about it.
 */
namespace SelteFen.SubControls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using AppDataSettings;
    using Konfig;

    /// <summary>
    /// Interaction logic for DokumentSelectControl.xaml
    /// </summary>
    public partial class DokumentSelectControl
    {
        /// <summary>
        /// Stays false until the first Loaded has made its preselection; while it is false,
        /// DokumentChanged raises no SelectionChanged, so Check calls made before loading notify
        /// nobody.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// The event argument is the chosen DokumentTyp itself rather than an EventArgs object.
        /// </summary>
        public event EventHandler<DokumentTyp> SelectionChanged;

        public DokumentSelectControl()
        {
            this.InitializeComponent();
        }

        protected virtual void OnSelectionChanged(DokumentTyp e)
        {
            // Uses the null-conditional operator, so with no subscribers nothing is called.
            this.SelectionChanged?.Invoke(this, e);
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // In the designer the version lookup and the preselection are skipped, so the design
            // surface shows the buttons as the XAML declares them.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Only the Standard version changes visibility; every other version keeps all buttons
            // visible. Hidden buttons can still be checked through Check.
            switch (VersionSettings.Version)
            {
                case VersionCodes.Standard:
                    {
                        this.rbAuftrag.Visibility = Visibility.Collapsed;
                        this.rbLieferschein.Visibility = Visibility.Collapsed;
                        this.rbGutschrift.Visibility = Visibility.Collapsed;
                        break;
                    }
            }

            // Loaded can fire more than once, for example when the control is re-added to the
            // visual tree, so the flag stops a later load from replacing the user's choice with
            // Rechnung.
            if (this._isInit == false)
            {
                // This raises Checked and runs DokumentChanged synchronously while _isInit is
                // still false, so the default selection produces no SelectionChanged.
                this.rbRechnung.IsChecked = true;
                this._isInit = true;
            }
        }

        /// <summary>
        /// Clears every button except rbAlle, then checks the one matching pDokumentTyp. Because
        /// the target button was just cleared, setting it to true always raises Checked, even when
        /// that type was already selected, so after loading each call notifies subscribers.
        /// </summary>
        public void Check(DokumentTyp pDokumentTyp)
        {
            this.rbAngebot.IsChecked = false;
            this.rbRechnung.IsChecked = false;
            this.rbRechnung2.IsChecked = false;
            this.rbRechnung3.IsChecked = false;
            this.rbRechnung4.IsChecked = false;
            this.rbRechnung5.IsChecked = false;
            this.rbRechnung6.IsChecked = false;
            this.rbRechnung7.IsChecked = false;
            this.rbRechnung8.IsChecked = false;
            this.rbRechnung9.IsChecked = false;
            this.rbRechnung10.IsChecked = false;
            this.rbAuftrag.IsChecked = false;
            this.rbLieferschein.IsChecked = false;
            this.rbGutschrift.IsChecked = false;
            this.rbBestellung.IsChecked = false;
            this.rbBrief.IsChecked = false;
            this.rbWareneingang.IsChecked = false;
            this.rbOffenerAuftrag.IsChecked = false;
            this.rbERechnung.IsChecked = false;

            // DokumentTyp.Alle and any value without a case check nothing: the other buttons stay
            // cleared, rbAlle keeps its current state, and no Checked event fires.
            switch (pDokumentTyp)
            {
                case DokumentTyp.Angebot:
                    this.rbAngebot.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung:
                    this.rbRechnung.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung2:
                    this.rbRechnung2.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung3:
                    this.rbRechnung3.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung4:
                    this.rbRechnung4.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung5:
                    this.rbRechnung5.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung6:
                    this.rbRechnung6.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung7:
                    this.rbRechnung7.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung8:
                    this.rbRechnung8.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung9:
                    this.rbRechnung9.IsChecked = true;
                    break;
                case DokumentTyp.Rechnung10:
                    this.rbRechnung10.IsChecked = true;
                    break;
                case DokumentTyp.Auftragsbestätigung:
                    this.rbAuftrag.IsChecked = true;
                    break;
                case DokumentTyp.Lieferschein:
                    this.rbLieferschein.IsChecked = true;
                    break;
                case DokumentTyp.Gutschrift:
                    this.rbGutschrift.IsChecked = true;
                    break;
                case DokumentTyp.Bestellung:
                    this.rbBestellung.IsChecked = true;
                    break;
                case DokumentTyp.Brief:
                    this.rbBrief.IsChecked = true;
                    break;
                case DokumentTyp.Wareneingang:
                    this.rbWareneingang.IsChecked = true;
                    break;
                case DokumentTyp.OffenerAuftrag:
                    this.rbOffenerAuftrag.IsChecked = true;
                    break;
                case DokumentTyp.ERechnung:
                    this.rbERechnung.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Detaches pMethod, checks the type, then reattaches it, so only that handler misses the
        /// notification while other subscribers still receive SelectionChanged. If pMethod was not
        /// subscribed, the removal does nothing and the final line subscribes it.
        /// </summary>
        public void CheckWithoutSelectionChangedNotification(EventHandler<DokumentTyp> pMethod, DokumentTyp currentDokumentTyp)
        {
            this.SelectionChanged -= pMethod;
            this.Check(currentDokumentTyp);
            this.SelectionChanged += pMethod;
        }

        /// <summary>
        /// Checked fires only when a button becomes checked and never when one is unchecked, so a
        /// change of selection gives one call, for the newly checked button.
        /// </summary>
        private void DokumentChanged(object sender, RoutedEventArgs e)
        {
            // Starts as Alle, so rbAlle and any sender that is not one of the named buttons both
            // report Alle.
            var dokumentTyp = DokumentTyp.Alle;

            if (sender is RadioButton rb)
            {
                // Each test compares by reference against one named button, so exactly one branch
                // can match a given sender.
                if (rb.Equals(this.rbAlle))
                {
                    dokumentTyp = DokumentTyp.Alle;
                }
                else if (rb.Equals(this.rbAngebot))
                {
                    dokumentTyp = DokumentTyp.Angebot;
                }
                else if (rb.Equals(this.rbAuftrag))
                {
                    dokumentTyp = DokumentTyp.Auftragsbestätigung;
                }
                else if (rb.Equals(this.rbRechnung))
                {
                    dokumentTyp = DokumentTyp.Rechnung;
                }
                else if (rb.Equals(this.rbRechnung2))
                {
                    dokumentTyp = DokumentTyp.Rechnung2;
                }
                else if (rb.Equals(this.rbRechnung3))
                {
                    dokumentTyp = DokumentTyp.Rechnung3;
                }
                else if (rb.Equals(this.rbRechnung4))
                {
                    dokumentTyp = DokumentTyp.Rechnung4;
                }
                else if (rb.Equals(this.rbRechnung5))
                {
                    dokumentTyp = DokumentTyp.Rechnung5;
                }
                else if (rb.Equals(this.rbRechnung6))
                {
                    dokumentTyp = DokumentTyp.Rechnung6;
                }
                else if (rb.Equals(this.rbRechnung7))
                {
                    dokumentTyp = DokumentTyp.Rechnung7;
                }
                else if (rb.Equals(this.rbRechnung8))
                {
                    dokumentTyp = DokumentTyp.Rechnung8;
                }
                else if (rb.Equals(this.rbRechnung9))
                {
                    dokumentTyp = DokumentTyp.Rechnung9;
                }
                else if (rb.Equals(this.rbRechnung10))
                {
                    dokumentTyp = DokumentTyp.Rechnung10;
                }
                else if (rb.Equals(this.rbLieferschein))
                {
                    dokumentTyp = DokumentTyp.Lieferschein;
                }
                else if (rb.Equals(this.rbBestellung))
                {
                    dokumentTyp = DokumentTyp.Bestellung;
                }
                else if (rb.Equals(this.rbBrief))
                {
                    dokumentTyp = DokumentTyp.Brief;
                }
                else if (rb.Equals(this.rbWareneingang))
                {
                    dokumentTyp = DokumentTyp.Wareneingang;
                }
                else if (rb.Equals(this.rbOffenerAuftrag))
                {
                    dokumentTyp = DokumentTyp.OffenerAuftrag;
                }
                else if (rb.Equals(this.rbGutschrift))
                {
                    dokumentTyp = DokumentTyp.Gutschrift;
                }
                else if (rb.Equals(this.rbERechnung))
                {
                    dokumentTyp = DokumentTyp.ERechnung;
                }
            }

            // Before the first load the mapping still runs but nothing is reported. Afterwards,
            // for example, a user click on rbBrief maps to DokumentTyp.Brief and SelectionChanged
            // receives Brief.
            if (this._isInit)
            {
                this.OnSelectionChanged(dokumentTyp);
            }
        }
    }
}
