/*
 * Code-behind for an invoice-series settings panel. Its state is a set of dependency properties
 * that the XAML binds to through a DataContext pointing at the control itself. User actions are
 * not handled here: button clicks and editor changes are re-raised as public events with the
 * original sender and args, and the host does the work. Every text change, from either editor
 * kind, funnels into the single ValueChanged event.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace SelteFen.SubControls
{
    public partial class RechnungkreiseControl
    {
        public event System.EventHandler<RoutedEventArgs> RechnungImportClick;
        public event System.EventHandler<RoutedEventArgs> RechnungPreviewClick;
        public event System.EventHandler<RoutedEventArgs> RechnungVorlageClick;
        public event System.EventHandler<RoutedEventArgs> RechnungEditVorlageClick;
        /// <summary>
        /// Raised from two handlers: DevExpress editor changes pass real args, but plain TextBox
        /// changes pass null. Handlers must accept null args and should read the new value from the
        /// sender.
        /// </summary>
        public event System.EventHandler<EditValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Typed as object, so any content or view model can be passed in for the XAML to host; no
        /// type check is made here.
        /// </summary>
        public static readonly DependencyProperty MandantControlProperty = DependencyProperty.Register("MandantControl", typeof(object), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        public static readonly DependencyProperty MandantLogoTexteControlProperty = DependencyProperty.Register("MandantLogoTexteControl", typeof(object), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        public static readonly DependencyProperty EmailSettingsProperty = DependencyProperty.Register("EmailSettings", typeof(string), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        public static readonly DependencyProperty RkNameProperty = DependencyProperty.Register("RkName", typeof(string), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        /// <summary>
        /// FrameworkPropertyMetadata with no flags gives the same behaviour as the plain
        /// PropertyMetadata used by the other properties.
        /// </summary>
        public static readonly DependencyProperty RechnungVorlagePfadProperty = DependencyProperty.Register("RechnungVorlagePfad", typeof(string), typeof(RechnungkreiseControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty WaehrungProperty = DependencyProperty.Register("Waehrung", typeof(string), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        public static readonly DependencyProperty RechnungNummerProperty = DependencyProperty.Register("RechnungNummer", typeof(string), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        public static readonly DependencyProperty RechnungBetreffProperty = DependencyProperty.Register("RechnungBetreff", typeof(string), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        public static readonly DependencyProperty RechnungTextProperty = DependencyProperty.Register("RechnungText", typeof(string), typeof(RechnungkreiseControl), new PropertyMetadata(null));
        /// <summary>
        /// The two bool properties default to false; the string and object properties default to
        /// null until the host sets them.
        /// </summary>
        public static readonly DependencyProperty RechnungLagerProperty = DependencyProperty.Register("RechnungLager", typeof(bool), typeof(RechnungkreiseControl), new PropertyMetadata(false));
        public static readonly DependencyProperty RkShowInUmsatzübersichtProperty = DependencyProperty.Register("RkShowInUmsatzübersicht", typeof(bool), typeof(RechnungkreiseControl), new PropertyMetadata(false));

        public bool RkShowInUmsatzübersicht
        {
            get => (bool)GetValue(RkShowInUmsatzübersichtProperty);
            set => SetValue(RkShowInUmsatzübersichtProperty, value);
        }

        public bool RechnungLager
        {
            get => (bool)GetValue(RechnungLagerProperty);
            set => SetValue(RechnungLagerProperty, value);
        }

        public string RechnungText
        {
            get => (string)GetValue(RechnungTextProperty);
            set => SetValue(RechnungTextProperty, value);
        }

        public string RechnungBetreff
        {
            get => (string)GetValue(RechnungBetreffProperty);
            set => SetValue(RechnungBetreffProperty, value);
        }

        public string RechnungNummer
        {
            get => (string)GetValue(RechnungNummerProperty);
            set => SetValue(RechnungNummerProperty, value);
        }

        public string Waehrung
        {
            get => (string)GetValue(WaehrungProperty);
            set => SetValue(WaehrungProperty, value);
        }

        public string RechnungVorlagePfad
        {
            get => (string)GetValue(RechnungVorlagePfadProperty);
            set => SetValue(RechnungVorlagePfadProperty, value);
        }

        public string RkName
        {
            get => (string)GetValue(RkNameProperty);
            set => SetValue(RkNameProperty, value);
        }

        public string EmailSettings
        {
            get => (string)GetValue(EmailSettingsProperty);
            set => SetValue(EmailSettingsProperty, value);
        }

        public object MandantLogoTexteControl
        {
            get { return GetValue(MandantLogoTexteControlProperty); }
            set { SetValue(MandantLogoTexteControlProperty, value); }
        }

        public object MandantControl
        {
            get { return GetValue(MandantControlProperty); }
            set { SetValue(MandantControlProperty, value); }
        }

        public RechnungkreiseControl()
        {
            // The control is its own DataContext, which replaces any inherited one. Bindings
            // placed on this control's properties by a parent, with no explicit Source or
            // ElementName, therefore resolve against the control rather than the parent's data.
            // Setting it before InitializeComponent means the XAML bindings start out with it.
            DataContext = this;
            InitializeComponent();
        }

        private void BtnRechnungPreviewClick(object sender, RoutedEventArgs e)
        {
            // The sender passed on is the clicked button, not this control, so handlers that need
            // the control must keep their own reference.
            RechnungPreviewClick?.Invoke(sender, e);
        }

        private void BtnRechnungVorlageClick(object sender, RoutedEventArgs e)
        {
            RechnungVorlageClick?.Invoke(sender, e);
        }

        private void TextEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ValueChanged?.Invoke(sender, e);
        }

        private void BtnRechnungEditVorlageClick(object sender, RoutedEventArgs e)
        {
            RechnungEditVorlageClick?.Invoke(sender, e);
        }

        private void BtnRechnungImportClick(object sender, RoutedEventArgs e)
        {
            RechnungImportClick?.Invoke(sender, e);
        }

        private void TextBoxChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Passes null instead of the TextChangedEventArgs, because the event is typed for
            // EditValueChangedEventArgs.
            ValueChanged?.Invoke(sender, null);
        }
    }
}
