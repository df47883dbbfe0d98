/*
 * Edits saved document texts: a combo box lists the entries, and the selected entry's text is
 * shown either in a rich-text editor or in a plain text box, depending on IsTextBoxEditor.
 * Selecting an entry loads its name and text into the active editor, and an empty or unrecognised
 * selection clears them. Button clicks and content changes are not acted on here but passed on
 * through events, so the hosting view does the saving, creating and deleting.
 */
namespace SelteFen.SubControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DAL;
    using Konfig;

    public partial class RichTextOrTextBoxEditorUc
    {
        public event EventHandler RichTextContentChanged;
        public event EventHandler TextBoxContentChanged;
        public event RoutedEventHandler Delete;
        public event RoutedEventHandler Create;
        public event RoutedEventHandler StandardClicked;

        /// <summary>
        /// Defaults to false, so the rich-text editor is used unless the host sets this property;
        /// only the editor it names is shown.
        /// </summary>
        public static readonly DependencyProperty IsTextBoxEditorProperty = DependencyProperty.Register(
            "IsTextBoxEditor", typeof(bool), typeof(RichTextOrTextBoxEditorUc), new PropertyMetadata(default(bool), (pD, pE) =>
            {
                var vUc = (RichTextOrTextBoxEditorUc)pD;
                vUc.rtfTextControl.Visibility = (bool)pE.NewValue ? Visibility.Collapsed : Visibility.Visible;
                vUc.tbEmailText.Visibility = (bool)pE.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }));

        public bool IsTextBoxEditor
        {
            get
            {
                return (bool)this.GetValue(IsTextBoxEditorProperty);
            }
            set
            {
                this.SetValue(IsTextBoxEditorProperty, value);
            }
        }

        public RichTextOrTextBoxEditorUc()
        {
            this.InitializeComponent();
            // Binding expressions inside the control resolve against its own properties because it
            // is its own data context.
            this.DataContext = this;
        }

        private void SelectedIndexChanged(object pSender, RoutedEventArgs pRoutedEventArgs)
        {
            this.HandleSelectedIndexChanged();
        }

        private void HandleSelectedIndexChanged()
        {
            try
            {
                // The wait cursor is set before loading and always reset in the finally block,
                // even when loading throws.
                Mouse.OverrideCursor = Cursors.Wait;

                // Only the editor that matches IsTextBoxEditor is filled; the other editor keeps
                // whatever content it had before.
                if (this.cbList.SelectedItem is DokText dokText)
                {
                    this.tbName.Text = dokText.Name;
                    if (!this.IsTextBoxEditor)
                    {
                        this.rtfTextControl.SetRtfText(dokText.Text);
                    }
                    else
                    {
                        this.tbEmailText.Text = dokText.Text;
                    }
                }
                else
                {
                    this.ClearControls();
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void RtfContentChanged(object pSender, RoutedEventArgs pE)
        {
            this.RichTextContentChanged?.Invoke(this, pE);
        }

        private void StandardClick(object pSender, RoutedEventArgs pE)
        {
            // These button events pass the clicked control as sender, while the content-change
            // events pass this control.
            this.StandardClicked?.Invoke(pSender, pE);
        }

        private void DeleteClick(object pSender, RoutedEventArgs pE)
        {
            this.Delete?.Invoke(pSender, pE);
        }

        private void NewClick(object pSender, RoutedEventArgs pE)
        {
            this.Create?.Invoke(pSender, pE);
        }

        private void TextBoxChanged(object pSender, TextChangedEventArgs pE)
        {
            this.TextBoxContentChanged?.Invoke(this, pE);
        }

        public bool NewBtnEnabled
        {
            set
            {
                this.BtnNew.IsEnabled = value;
            }
        }

        /// <summary>
        /// Clears only the combo box text, leaving the name box and editor untouched; ClearControls
        /// clears those.
        /// </summary>
        public void Clear()
        {
            this.cbList.Text = string.Empty;
        }

        /// <summary>
        /// Resets the name box and only the editor that matches IsTextBoxEditor.
        /// </summary>
        public void ClearControls()
        {
            this.tbName.Text = string.Empty;
            if (!this.IsTextBoxEditor)
            {
                this.rtfTextControl.SetRtfText(string.Empty);
            }
            else
            {
                this.tbEmailText.Text = string.Empty;
            }
        }
    }
}
