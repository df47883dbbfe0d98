/*
 * Message window with a text and a row of optional buttons that the caller makes visible: OK
 * ("one"), Abbrechen ("two") and Archivieren ("archiv"), beside an "ignore" checkbox. The
 * clicked button's word is left in Result and closes the window; closing it otherwise leaves
 * Result null.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelteFen.UserControls
{
    public partial class GenericMessageBox
    {
        public string Result { get; private set; }

        /// <summary>The message text (the window's own content holds text and buttons).</summary>
        public new object Content
        {
            get => tbContent.Text;
            set => tbContent.Text = value?.ToString();
        }

        public GenericMessageBox()
        {
            InitializeComponent();

            ButtonsSaveRek.BtnOk.Click += (pSender, pE) => CloseWith("one");
            ButtonsSaveRek.BtnAbbrechen.Click += (pSender, pE) => CloseWith("two");
            ButtonsSaveRek.BtnArchivieren.Click += (pSender, pE) => CloseWith("archiv");
        }

        private void CloseWith(string pResult)
        {
            Result = pResult;
            Close();
        }
    }

    /// <summary>The button row of GenericMessageBox; every element starts collapsed.</summary>
    public class GenericMessageBoxButtons : StackPanel
    {
        public CheckBox CbIgnoreOptional { get; } = new CheckBox { Content = "Nicht mehr fragen", Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };

        public Button BtnOk { get; } = new Button { Content = "OK", Width = 90, Margin = new Thickness(0, 0, 8, 0), Visibility = Visibility.Collapsed };

        public Button BtnArchivieren { get; } = new Button { Content = "Archivieren", Width = 90, Margin = new Thickness(0, 0, 8, 0), Visibility = Visibility.Collapsed };

        public Button BtnAbbrechen { get; } = new Button { Content = "Abbrechen", Width = 90, Visibility = Visibility.Collapsed };

        public GenericMessageBoxButtons()
        {
            Orientation = Orientation.Horizontal;
            Children.Add(CbIgnoreOptional);
            Children.Add(BtnOk);
            Children.Add(BtnArchivieren);
            Children.Add(BtnAbbrechen);
        }
    }
}
