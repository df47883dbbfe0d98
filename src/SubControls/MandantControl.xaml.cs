/*
 * Hosts a two-column form of text and combo editors whose values live in this control's own string
 * dependency properties. A hosting screen binds its record fields to those properties and gets
 * edits back through two-way bindings. The control sets itself as the DataContext of its content root, which is
 * how each editor's binding in the XAML finds the matching property. Every editor's
 * EditValueChanged goes through one handler into the ValueChanged event. The single button only
 * raises RegenerateKopfFubzAbsClicked, so both change tracking and regeneration are left to
 * subscribers, and the control itself keeps no other state and does no validation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using Action = System.Action;

namespace SelteFen.SubControls
{
    public partial class MandantControl : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Every field is registered the same way: a string with default null and
        /// BindsTwoWayByDefault, so a host binding on it writes user edits back to its source
        /// without stating Mode=TwoWay. Adding a field takes three matching pieces: a registration
        /// here, a wrapper below with the same name passed to nameof, and a labelled editor in the
        /// XAML whose binding path is that name. A mismatched name fails silently, because WPF
        /// binding errors are only traced and never thrown.
        /// </summary>
        public static readonly DependencyProperty MandantNameProperty = DependencyProperty.Register(nameof(MandantName), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantAnschriftProperty = DependencyProperty.Register(nameof(MandantAnschrift), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantPostfachProperty = DependencyProperty.Register(nameof(MandantPostfach), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantOrtProperty = DependencyProperty.Register(nameof(MandantOrt), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantPlzProperty = DependencyProperty.Register(nameof(MandantPlz), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantLandProperty = DependencyProperty.Register(nameof(MandantLand), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantTelefonProperty = DependencyProperty.Register(nameof(MandantTelefon), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantEmailProperty = DependencyProperty.Register(nameof(MandantEmail), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantKontaktProperty = DependencyProperty.Register(nameof(MandantKontakt), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantKontoInhaberProperty = DependencyProperty.Register(nameof(MandantKontoInhaber), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantLieferantennummerProperty = DependencyProperty.Register(nameof(MandantLieferantennummer), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantKuerzelProperty = DependencyProperty.Register(nameof(MandantKuerzel), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantIbanProperty = DependencyProperty.Register(nameof(MandantIban), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantBicProperty = DependencyProperty.Register(nameof(MandantBic), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantUidProperty = DependencyProperty.Register(nameof(MandantUid), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantSteuernummerProperty = DependencyProperty.Register(nameof(MandantSteuernummer), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantBBGPartnernummerProperty = DependencyProperty.Register(nameof(MandantBBGPartnernummer), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantFilialeProperty = DependencyProperty.Register(nameof(MandantFiliale), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantElectronicAddressProperty = DependencyProperty.Register(nameof(MandantElectronicAddress), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantDatevBeraterProperty = DependencyProperty.Register(nameof(MandantDatevBerater), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantDatevMandantProperty = DependencyProperty.Register(nameof(MandantDatevMandant), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantGlobalIDProperty = DependencyProperty.Register(nameof(MandantGlobalID), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MandantGlobalIDSchemaProperty = DependencyProperty.Register(nameof(MandantGlobalIDSchema), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Like the other combo-backed fields (Land and Global ID Schema), the payment type is a
        /// plain string, and because its editor is text-editable the stored value need not be one
        /// of the list items.
        /// </summary>
        public static readonly DependencyProperty MandantZahlungTypProperty = DependencyProperty.Register(nameof(MandantZahlungTyp), typeof(string), typeof(MandantControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. WPF bindings and the XAML loader
        /// call those directly and skip the wrappers, so logic placed in a setter would not run on
        /// user edits; it would have to go into property metadata callbacks.
        /// </summary>
        public string MandantName { get { return (string)GetValue(MandantNameProperty); } set { SetValue(MandantNameProperty, value); } }
        public string MandantAnschrift { get { return (string)GetValue(MandantAnschriftProperty); } set { SetValue(MandantAnschriftProperty, value); } }
        public string MandantPostfach { get { return (string)GetValue(MandantPostfachProperty); } set { SetValue(MandantPostfachProperty, value); } }
        public string MandantOrt { get { return (string)GetValue(MandantOrtProperty); } set { SetValue(MandantOrtProperty, value); } }
        public string MandantPlz { get { return (string)GetValue(MandantPlzProperty); } set { SetValue(MandantPlzProperty, value); } }
        public string MandantLand { get { return (string)GetValue(MandantLandProperty); } set { SetValue(MandantLandProperty, value); } }
        public string MandantTelefon { get { return (string)GetValue(MandantTelefonProperty); } set { SetValue(MandantTelefonProperty, value); } }
        public string MandantEmail { get { return (string)GetValue(MandantEmailProperty); } set { SetValue(MandantEmailProperty, value); } }
        public string MandantKontakt { get { return (string)GetValue(MandantKontaktProperty); } set { SetValue(MandantKontaktProperty, value); } }
        public string MandantKontoInhaber { get { return (string)GetValue(MandantKontoInhaberProperty); } set { SetValue(MandantKontoInhaberProperty, value); } }
        public string MandantLieferantennummer { get { return (string)GetValue(MandantLieferantennummerProperty); } set { SetValue(MandantLieferantennummerProperty, value); } }
        public string MandantKuerzel { get { return (string)GetValue(MandantKuerzelProperty); } set { SetValue(MandantKuerzelProperty, value); } }
        public string MandantIban { get { return (string)GetValue(MandantIbanProperty); } set { SetValue(MandantIbanProperty, value); } }
        public string MandantBic { get { return (string)GetValue(MandantBicProperty); } set { SetValue(MandantBicProperty, value); } }
        public string MandantUid { get { return (string)GetValue(MandantUidProperty); } set { SetValue(MandantUidProperty, value); } }
        public string MandantSteuernummer { get { return (string)GetValue(MandantSteuernummerProperty); } set { SetValue(MandantSteuernummerProperty, value); } }
        public string MandantBBGPartnernummer { get { return (string)GetValue(MandantBBGPartnernummerProperty); } set { SetValue(MandantBBGPartnernummerProperty, value); } }
        public string MandantFiliale { get { return (string)GetValue(MandantFilialeProperty); } set { SetValue(MandantFilialeProperty, value); } }
        public string MandantElectronicAddress { get { return (string)GetValue(MandantElectronicAddressProperty); } set { SetValue(MandantElectronicAddressProperty, value); } }
        public string MandantDatevBerater { get { return (string)GetValue(MandantDatevBeraterProperty); } set { SetValue(MandantDatevBeraterProperty, value); } }
        public string MandantDatevMandant { get { return (string)GetValue(MandantDatevMandantProperty); } set { SetValue(MandantDatevMandantProperty, value); } }
        public string MandantGlobalID { get { return (string)GetValue(MandantGlobalIDProperty); } set { SetValue(MandantGlobalIDProperty, value); } }
        public string MandantGlobalIDSchema { get { return (string)GetValue(MandantGlobalIDSchemaProperty); } set { SetValue(MandantGlobalIDSchemaProperty, value); } }
        public string MandantZahlungTyp { get { return (string)GetValue(MandantZahlungTypProperty); } set { SetValue(MandantZahlungTypProperty, value); } }
        #endregion

        #region Events
        /// <summary>
        /// Raised on each editor value change with the editor, not this control, as sender, and
        /// with the editor's own EditValueChangedEventArgs, carrying old and new value, passed
        /// through as received.
        /// </summary>
        public event EventHandler<EditValueChangedEventArgs> ValueChanged;
        /// <summary>
        /// Raised only by the button at the bottom of the form; the control changes none of its own
        /// properties in response, so any regenerated texts come from the subscriber.
        /// </summary>
        public event EventHandler<RoutedEventArgs> RegenerateKopfFubzAbsClicked;
        #endregion

        public MandantControl()
        {
            // DataContext is set on the content root after InitializeComponent so the editor bindings
            // resolve against this instance, while the control itself keeps the DataContext it
            // inherits from its host.
            InitializeComponent();
            if (Content is FrameworkElement root) root.DataContext = this;
        }

        /// <summary>
        /// Shared EditValueChanged handler for every editor in the XAML. The null-conditional
        /// invoke means that changes made while nobody is subscribed are not reported at all.
        /// </summary>
        private void SetDirty(object pSender, EditValueChangedEventArgs pE) => ValueChanged?.Invoke(pSender, pE);
        
        /// <summary>
        /// Forwards the button's Click sender and args as they are; with no subscriber the click
        /// has no effect.
        /// </summary>
        private void RegenerateKopfFubzAbsClick(object pSender, RoutedEventArgs pE) => RegenerateKopfFubzAbsClicked?.Invoke(pSender, pE);
    }
}
