/*
 * Holds the state of the document screen: fixed XML settings file names, focus request flags, the
 * last date filter choice, preview and report state, print objects, a selection capture switch,
 * flags for the four edited texts and a drag start point. This part declares fields only, so the
 * code that reads and sets them lies elsewhere in the class.
 */
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit;
using SelteFen.Konfig;
using SelteFen.Reports;
using SelteFen.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using MenuItem = System.Windows.Controls.MenuItem;

namespace SelteFen.UserControls
{
    public partial class DokumentUserControl : INotifyPropertyChanged
    {
        #region Variablen
        #region globale Variablen
        /// <summary>
        /// Public constants, so other code can use these XML file names without an instance of this
        /// control.
        /// </summary>
        public const string DokumentPageSettingsK = "DokumentPageSettingsK.xml";
        public const string DokumentGridSettingsK = "DokumentGridSettingsK.xml";
        public const string KundeStep1SettingsK = "KundeStep1SettingsK.xml";
        public const string KundeStep1Settings2K = "KundeStep1Settings2K.xml";
        public const string ProduktStep2SettingsK = "ProduktStep2SettingsK.xml";
        public const string ProduktStep2Settings2K = "ProduktStep2Settings2K.xml";
        public const string TexteStep3SettingsK = "TexteStep3SettingsK.xml";
        public const string KommentarStep4SettingsK = "KommentarStep4SettingsK.xml";
        /// <summary>
        /// Ends in a hyphen, so any text appended to it stays separated from the prefix.
        /// </summary>
        public const string ReportDokumentPreFixK = "ReportsDokument-";


        /// <summary>
        /// The three focus flags start false, so no field is asked to take focus until code sets
        /// one.
        /// </summary>
        bool SetSearchFieldFocus;
        bool SetKundeSearchFocus;
        bool SetProduktFieldFocus;


        /// <summary>
        /// The last date filter choice starts at index 0 with both dates null, meaning no date
        /// bound is held yet.
        /// </summary>
        private int cbDatumFilterLastSelectedIndex = 0;
        private DateTime? tbDatumVonLastSelectedValue = null;
        private DateTime? tbDatumBisLastSelectedValue = null;
        #endregion
        #region Variablen Vorschau
        /// <summary>
        /// Null means no product id is held.
        /// </summary>
        private int? _tmpPositionProduktId = null;

        private bool _isInit;
        private XtraReport _currentReport;
        // zuvor gewähltes Dokument
        private DokumentTyp? prevDokumentTyp;
        private DokumentTyp _currentDokumentTyp;
        private ControlType _controlType;
        private ListCollectionView _view;
        #endregion
        #region Drucken
        /// <summary>
        /// Static, so one link is shared by every instance of this control in the process.
        /// </summary>
        private static PrintableControlLink _printableControlLink;
        private PrinterSettings _prnSettings;
        #endregion
        #region Ziparchive
        /// <summary>
        /// Starts false, so selection capture is on until something sets this.
        /// </summary>
        private bool _stopCapturingSelection = false;
        #endregion

        #region text-überwachung (sonst kann die letzte änderung nicht gespeichert werden)

        /// <summary>
        /// All four text flags start false and stay so until the matching text changes.
        /// </summary>
        bool HaupttextChanged = false;
        bool KopftextChanged = false;
        bool ExtratextChanged = false;
        bool SchlusstextChanged = false;
        #endregion


        #endregion
        #region Datagrid

        /// <summary>
        /// Starts at the default point (0, 0) until a drag start is recorded.
        /// </summary>
        private Point _dragStartPoint;

        #endregion
    }
}
