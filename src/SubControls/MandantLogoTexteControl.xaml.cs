/*
 * Shows the logo image and three rich-text editors for header, sender line and footer, all bound
 * to this control's own dependency properties because the control is its own DataContext. Adding a
 * logo is left entirely to the AddBildClick subscriber. Removing one clears Logo here before
 * DeleteBildClick is raised. Edits in any of the three text editors are re-raised as ValueChanged
 * with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Action = System.Action;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaction logic for MandantLogoTexteControl.xaml
    /// </summary>
    public partial class MandantLogoTexteControl : UserControl
    {
        #region Properties

        /// <summary>
        /// Unlike the three texts, Logo is not two-way by default, so a host binding needs
        /// Mode=TwoWay to receive the null written by the remove button. The Image shows the bytes
        /// through WPF's standard conversion of byte[] to an image source.
        /// </summary>
        public static readonly DependencyProperty LogoProperty = DependencyProperty.Register("Logo", typeof(byte[]), typeof(MandantLogoTexteControl), new FrameworkPropertyMetadata(null));

        public byte[] Logo
        {
            get { return (byte[])GetValue(LogoProperty); }
            set { SetValue(LogoProperty, value); }
        }

        public static readonly DependencyProperty KopfzeileProperty = DependencyProperty.Register("Kopfzeile", typeof(string), typeof(MandantLogoTexteControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Kopfzeile
        {
            get { return (string)GetValue(KopfzeileProperty); }
            set { SetValue(KopfzeileProperty, value); }
        }

        public static readonly DependencyProperty AbsenderProperty = DependencyProperty.Register("Absender", typeof(string), typeof(MandantLogoTexteControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Absender
        {
            get { return (string)GetValue(AbsenderProperty); }
            set { SetValue(AbsenderProperty, value); }
        }

        public static readonly DependencyProperty FusszeileProperty = DependencyProperty.Register("Fusszeile", typeof(string), typeof(MandantLogoTexteControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Fusszeile
        {
            get { return (string)GetValue(FusszeileProperty); }
            set { SetValue(FusszeileProperty, value); }
        }

        #endregion

        #region Events

        public event EventHandler<RoutedEventArgs> AddBildClick;
        public event EventHandler<RoutedEventArgs> DeleteBildClick;
        public event EventHandler<RoutedEventArgs> ValueChanged;

        #endregion

        public MandantLogoTexteControl()
        {
            DataContext = this;
            InitializeComponent();
        }

        private void BtnAddBildClick(object sender, RoutedEventArgs e)
        {
            // Only forwards the click; Logo changes only if the subscriber assigns it.
            AddBildClick?.Invoke(sender, e);
        }

        private void BtnDeleteBildClick(object sender, RoutedEventArgs e)
        {
            // Cleared before the event is raised, so a subscriber already sees a null Logo.
            Logo = null;
            DeleteBildClick?.Invoke(sender, e);
        }

        private void RtfControlMarkDirty(object pSender, System.Windows.RoutedEventArgs pE)
        {
            // The editor's sender is dropped and OnValueChanged raises with this control as
            // sender, so a subscriber cannot tell which of the three texts changed.
            OnValueChanged(pE);
        }

        protected virtual void OnValueChanged(System.Windows.RoutedEventArgs pE)
        {
            ValueChanged?.Invoke(this, pE);
        }
    }
}
