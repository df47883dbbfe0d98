// Stand-in for the DevExpress rich text editors and their document API (DevExpress.Xpf.RichEdit,
// DevExpress.XtraRichEdit.*; not served by any package registry). The WPF editor hosts a WPF
// RichTextBox: its document gives its text as RTF, its default font follows
// DefaultCharacterProperties, and ContentChanged is raised when the text changes. The WinForms
// editor is a plain control that the program only creates and hands on.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Export;

namespace DevExpress.XtraRichEdit
{
    /// <summary>The WinForms rich text editor.</summary>
    public class RichEditControl : System.Windows.Forms.Control
    {
    }

    public class SpellCheckerOptions
    {
        public bool AutoDetectDocumentCulture { get; set; } = true;
    }

    /// <summary>File options of a rich text document.</summary>
    public class FileOptions
    {
    }
}

namespace DevExpress.XtraRichEdit.Export
{
    public class RtfDocumentExporterOptions
    {
        public bool ExportTheme { get; set; } = true;
    }

    public class RichEditDocumentExportOptions
    {
        public RtfDocumentExporterOptions RtfOptions { get; } = new RtfDocumentExporterOptions();
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    public enum ParagraphAlignment { Left }

    /// <summary>A range of a document's content.</summary>
    public class DocumentRange
    {
        internal DocumentRange(TextPointer pStart, TextPointer pEnd)
        {
            Start = pStart;
            End = pEnd;
        }

        internal TextPointer Start { get; }
        internal TextPointer End { get; }
    }

    /// <summary>Default font of a document: applied to the editor showing it.</summary>
    public class CharacterPropertiesBase
    {
        private readonly Control _editor;

        internal CharacterPropertiesBase(Control pEditor) { _editor = pEditor; }

        public string FontName
        {
            get => _editor.FontFamily?.Source;
            set => _editor.FontFamily = new FontFamily(value);
        }

        /// <summary>Size in points.</summary>
        public float? FontSize
        {
            get => (float)(_editor.FontSize * 72d / 96d);
            set { if (value.HasValue) _editor.FontSize = value.Value * 96d / 72d; }
        }
    }

    /// <summary>The document of a rich text editor.</summary>
    public class Document
    {
        private readonly RichTextBox _editor;

        internal Document(RichTextBox pEditor)
        {
            _editor = pEditor;
            DefaultCharacterProperties = new CharacterPropertiesBase(pEditor);
        }

        public CharacterPropertiesBase DefaultCharacterProperties { get; }

        public DocumentRange Range => new DocumentRange(_editor.Document.ContentStart, _editor.Document.ContentEnd);

        /// <summary>Replaces the whole document with the given RTF (null or empty: an empty document).</summary>
        public string RtfText
        {
            set
            {
                var vRange = new TextRange(_editor.Document.ContentStart, _editor.Document.ContentEnd);
                if (string.IsNullOrEmpty(value))
                    vRange.Text = string.Empty;
                else
                    using (var vStream = new MemoryStream(System.Text.Encoding.Default.GetBytes(value)))
                        vRange.Load(vStream, DataFormats.Rtf);
            }
        }

        /// <summary>The content of the range as RTF.</summary>
        public string GetRtfText(DocumentRange range, RtfDocumentExporterOptions options)
        {
            using (var vStream = new MemoryStream())
            {
                new TextRange(range.Start, range.End).Save(vStream, DataFormats.Rtf);
                return System.Text.Encoding.Default.GetString(vStream.ToArray());
            }
        }
    }
}

namespace DevExpress.Xpf.RichEdit
{
    /// <summary>A rich text editor (a WPF RichTextBox) with its document and the bar manager of its toolbars.</summary>
    public class RichEditControl : Control
    {
        public static readonly DependencyProperty BarManagerProperty =
            DependencyProperty.Register(nameof(BarManager), typeof(BarManager), typeof(RichEditControl));

        private readonly RichTextBox _editor = new RichTextBox { AcceptsTab = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

        static RichEditControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RichEditControl), new FrameworkPropertyMetadata(typeof(RichEditControl)));
            IsTabStopProperty.OverrideMetadata(typeof(RichEditControl), new FrameworkPropertyMetadata(false));
        }

        public RichEditControl()
        {
            AddVisualChild(_editor);
            Document = new Document(_editor);
            _editor.TextChanged += (s, e) => ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ContentChanged;

        /// <summary>The bar manager of the editor's toolbars: the one set, else the one the editor sits in.</summary>
        public BarManager BarManager
        {
            get
            {
                if (GetValue(BarManagerProperty) is BarManager vManager) return vManager;
                DependencyObject vParent = this;
                while (vParent != null && !(vParent is BarManager)) vParent = LogicalTreeHelper.GetParent(vParent);
                return (BarManager)vParent;
            }
            set => SetValue(BarManagerProperty, value);
        }

        public Document Document { get; }

        public RichEditDocumentExportOptions ExportOptions { get; } = new RichEditDocumentExportOptions();

        /// <summary>The assigned checker turns on the WPF spell check of the editor.</summary>
        public object SpellChecker
        {
            get => _spellChecker;
            set
            {
                _spellChecker = value;
                SpellCheck.SetIsEnabled(_editor, value != null);
            }
        }

        private object _spellChecker;

        public SpellCheckerOptions SpellCheckerOptions { get; } = new SpellCheckerOptions();

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _editor;
    }
}

namespace DevExpress.Xpf.SpellChecker
{
    /// <summary>
    /// The spell checker of the rich text editors: assigned to an editor or handed to Check, it
    /// underlines misspelled words through the WPF spell check of that editor.
    /// </summary>
    public class SpellChecker
    {
        public System.Globalization.CultureInfo Culture { get; set; }

        public void Check(object control)
        {
            if (control is DevExpress.Xpf.RichEdit.RichEditControl vEditor)
                vEditor.SpellChecker = this;
            else if (control is System.Windows.Controls.Primitives.TextBoxBase vTextBox)
                SpellCheck.SetIsEnabled(vTextBox, true);
        }
    }
}
