/*
 * Wraps a DevExpress rich-text editor with a formatting toolbar and reports edits through the
 * bubbling ContentChanged routed event. Three paths raise it: any non-edit toolbar item click, any
 * mouse press inside the editor, and document changes made while the editor holds keyboard focus.
 * Those document changes also set RtfText to Text, the document as RTF without theme data. When
 * the editor becomes visible, the application font settings become the document defaults. A
 * spell checker can be attached once from the shared RechtschreibChecker instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit.Export;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using System.Windows.Controls;

// ReSharper disable once StringLiteralTypo
// ReSharper disable once IdentifierTypo
namespace SelteFen.SubControls
{
    public partial class RtfTextControl
    {
        #region Delegates

        public delegate void ContentChangedEventHandler(object pSender, RoutedEventArgs pE);

        #endregion

        #region Konstanten

        /// <summary>
        /// Used by Text so the exported RTF leaves out theme information, matching the editor's own
        /// export setting.
        /// </summary>
        private readonly RtfDocumentExporterOptions _options = new RtfDocumentExporterOptions { ExportTheme = false };

        /// <summary>
        /// True while an edit is handed to RtfText, so the document is not loaded again from it.
        /// </summary>
        private bool _isEditing;

        #endregion

        #region Initialisation

        public RtfTextControl()
        {
            InitializeComponent();

            rtfControl.ExportOptions.RtfOptions.ExportTheme = false;
            rtfControl.SpellCheckerOptions.AutoDetectDocumentCulture = false;

           

            // Edit items such as font name and size are skipped, so only clickable items (bold,
            // undo, colours, alignment) raise ContentChanged on click.
            foreach (var item in rtfControl.BarManager.Items)
            {
                if (item is BarEditItem)
                {
                    continue;
                }
                item.ItemClick += Item_ItemClick;
            }
        }

        #endregion

        #region RoutedEvents

        public static RoutedEvent? ContentChangedEvent = EventManager.RegisterRoutedEvent("RtfTextControlContentChangedEvent", RoutingStrategy.Bubble, typeof(ContentChangedEventHandler), typeof(RtfTextControl));


        // Provide CLR accessors for the event
        public event ContentChangedEventHandler ContentChanged
        {
            add => AddHandler(ContentChangedEvent, value);
            remove => RemoveHandler(ContentChangedEvent, value);
        }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty RtfTextProperty = DependencyProperty.Register(
            nameof(RtfText), typeof(string), typeof(RtfTextControl),
            new PropertyMetadata(null, (pD, pE) => { if (!((RtfTextControl)pD)._isEditing) ((RtfTextControl)pD).rtfControl.Document.RtfText = (string)pE.NewValue; }));

        #endregion

        #region Properties

        /// <summary>
        /// Returns the whole document range as RTF markup, not plain text.
        /// </summary>
        public string Text
        {
            get => rtfControl.Document.GetRtfText(rtfControl.Document.Range, _options);
        }

        public string RtfText
        {
            get => (string)GetValue(RtfTextProperty);
            set => SetValue(RtfTextProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises ContentChanged on every change of IsMouseDirectlyOver, in both directions.
        /// </summary>
        private void RtfTextControl_IsMouseDirectlyOverChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            RaiseChanged();
        }

        private void Item_ItemClick(object sender, ItemClickEventArgs e)
        {
            RaiseChanged();
        }

        private void rtfControl_IsVisibleChanged(object pSender, DependencyPropertyChangedEventArgs pE)
        {
            // Skipped in the designer, where AppSettings is not applied.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            if (pE.NewValue != null && (bool)pE.NewValue)
            {
                try
                {
                    rtfControl.Document.DefaultCharacterProperties.FontName = AppSettings.FontName;
                    // Clamps the configured size to 4–200: a setting of 250 gives 200, 2 gives 4,
                    // 12 stays 12. A value Convert.ToInt32 cannot read throws, and the exception
                    // is logged and shown.
                    rtfControl.Document.DefaultCharacterProperties.FontSize =
                        Math.Min(Math.Max(Convert.ToInt32(AppSettings.FontSize), 4), 200);
                }
                catch (Exception ex)
                {
                    Common.HandleException(ex);
                    Common.ShowExceptionMessageBox(ex);
                }
            }
        }

        /// <summary>
        /// Calling it twice with the same string still produces a property change. The first
        /// assignment of null makes the second assignment a real change of value. A null argument
        /// is assigned directly.
        /// </summary>
        public void SetRtfText(string? pNewText = null)
        {
            if (pNewText != null)
            {
                // Sonst der Bindung des Dependency Property bekommt Änderung nicht mit. Wohl ein Bug
                RtfText = null;
            }

            RtfText = pNewText;
        }

        public void SetSpellChecker()
        {

            // An already assigned spell checker is kept; only an empty slot gets the shared
            // instance.
            if (rtfControl.SpellChecker == null) { 
            rtfControl.SpellChecker = RechtschreibChecker.Spellchecker;
            }
        }

        public bool IsSpellCheckerSet()
        {
            // Also false while rtfControl is still null, before InitializeComponent.
            return rtfControl != null && rtfControl.SpellChecker != null;
        }

        private void RtfControl_OnContentChanged(object pSender, EventArgs pE)
        {
            // Content changes made without keyboard focus in the editor, such as loading a
            // document from code, neither reach RtfText nor raise ContentChanged.
            if (pSender is RichEditControl { IsKeyboardFocusWithin: true })
            {
                _isEditing = true;
                RtfText = Text;
                _isEditing = false;
                RaiseChanged();
            }
        }

       

        private void RaiseChanged() => RaiseEvent(new RoutedEventArgs(ContentChangedEvent));

        /// <summary>
        /// Attached to every RichEditControl in this control through the style. Any mouse press
        /// counts as a change, even when nothing is edited.
        /// </summary>
        private void DXWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            RaiseChanged();
        }

        

        #endregion
    }
}
