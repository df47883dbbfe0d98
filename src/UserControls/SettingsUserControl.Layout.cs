/*
 * Builds the whole settings screen in code: a DockPanel with a button footer docked at the bottom
 * and a DockLayoutManager whose DocumentGroup receives one scrollable DocumentPanel per settings
 * page. InitializeComponent walks the pages in a fixed order and uses three local helpers that
 * share two cursors, the current page StackPanel and the current LayoutGroup. Editors wrapped in
 * MarkDirtyOnEdit report every value change to TextEditMarkDirty. Buttons, links and check boxes
 * get their Click handlers through WithClick, CreateButton or CreateLink. Many controls are
 * created without being kept in a field and are reachable only through the visual tree.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.SubControls;

namespace SelteFen.UserControls
{
    public partial class SettingsUserControl : UserControl, INotifyPropertyChanged
    {
        #region Layout elements

        /// <summary>
        /// Assigned to this as the first step of InitializeComponent, so it never refers to another
        /// instance.
        /// </summary>
        internal SettingsUserControl SettingsUC;
        /// <summary>
        /// Root of the screen: its LayoutRoot is panelsLayoutGroup, which holds only
        /// panelsDocumentGroup, and NewPage appends every page panel to that DocumentGroup.
        /// </summary>
        internal DockLayoutManager mainManger;
        internal LayoutGroup panelsLayoutGroup;
        internal DocumentGroup panelsDocumentGroup;

        internal DocumentPanel dpHome;
        internal DocumentPanel dpBasisEinstellungen;
        /// <summary>
        /// A plain WPF TextBox rather than a DevExpress edit, so it is not wired to
        /// TextEditMarkDirty and edits here do not mark the settings as changed.
        /// </summary>
        internal TextBox ZugferdKositStandardNamespace;

        internal DocumentPanel dpDokument;
        internal DocumentPanel dpTexte;
        internal DokumentSelectControl DokumentZeilenSelectControl;
        internal LayoutGroup lgTextGroup;
        internal RichTextOrTextBoxEditorUc KopftextUc, HaupttextUc, ExtratextUc, SchlusstextUc, EmailUc;
        internal Button btnImportTexte, btnExportTexte;

        internal DocumentPanel dpNummern;
        /// <summary>
        /// AddNumberRow appends these to the numbers grid in call order, so each row's index is its
        /// call position: rowAngebot is 0, rowRechnung 1, and so on up to rowOffenerAuftrag at 12.
        /// </summary>
        internal RowDefinition rowAngebot, rowRechnung, rowAuftrag, rowLieferschein, rowGutschrift, rowKunde, rowProdukt,
            rowVertrag, rowBestellung, rowMahnung, rowBriefe, rowWareneingang, rowOffenerAuftrag;
        internal TextEdit tbAngebottext, tbBetreffAngebot, tbAngebotnummer;
        internal TextEdit tbRechnungtext, tbBetreffRechnung, tbRechnungnummer;
        internal TextEdit tbAuftragtext, tbBetreffAuftrag, tbAuftragnummer;
        internal TextEdit tbLieferscheintext, tbBetreffLieferschein, tbLieferscheinnummer;
        internal TextEdit tbGutschrifttext, tbBetreffGutschrift, tbGutschriftnummer;
        internal TextEdit tbKundetext, tbBetreffKunde, tbKundenummer;
        internal TextEdit tbProdukttext, tbBetreffProdukt, tbProduktnummer;
        internal TextEdit tbVertragtext, tbBetreffVertrag, tbVertragnummer;
        internal TextEdit tbBestellungtext, tbBetreffBestellung, tbBestellungnummer;
        internal TextEdit tbMahnungtext, tbBetreffMahnung, tbMahnungnummer;
        internal TextEdit tbBrieftext, tbBetreffBrief, tbBriefnummer;
        internal TextEdit tbWareneingangtext, tbBetreffWareneingang, tbWareneingangnummer;
        internal TextEdit tbOffenerAuftragtext, tbBetreffOffenerAuftrag, tbOffenerAuftragnummer;
        internal CheckEdit chkBlog;
        internal TextEdit tbKultur;
        /// <summary>
        /// RadioButtons are not BaseEdit controls, so they mark the settings as changed through
        /// RadioButtonMarkDirty on Click instead of EditValueChanged.
        /// </summary>
        internal RadioButton rbCurrLeft, rbCurrRight;
        internal TextEdit tbWaehrung;
        internal ComboBoxEdit tbXMLAnhang;

        internal DocumentPanel dpUSt;
        internal CheckEdit chkVerrechneUst;

        internal DocumentPanel dpReportDesigner;
        internal TextEdit tbAngebotVorlagenPfad, tbRechnungVorlagenPfad, tbAuftragVorlagenPfad, tbLieferscheinVorlagenPfad,
            tbGutschriftVorlagenPfad, tbBestellungVorlagenPfad, tbBriefVorlagenPfad, tbWareneingangVorlagenPfad,
            tbOffenerAuftragVorlagenPfad, tbVorlagenVerzeichnisPfad;
        internal Button btnRestorVorlagen, btnSaveVorlagen;
        internal TextEdit tbVorlagenFilterDokumente, tbVorlagenFilterAusgaben, tbVorlagenFilterKasse,
            tbVorlagenFilterReports, tbVorlagenFilterProdukte, tbVorlagenFilterKunden;
        internal Button btnOpenVorlageGridWindow;

        internal DocumentPanel dpPfad;
        internal RadioButton rBSqlWindowsAuth;
        internal TextEdit tbDatabasePath;
        internal Button Btn;
        /// <summary>
        /// Created without MarkDirtyOnEdit, so changes to it never mark the settings as changed.
        /// </summary>
        internal TextEdit tbDatenbankVersion;
        internal LayoutGroup lgNetzwerk;
        internal TextEdit tbAttachmentsVerzeichnis;
        internal Button AttachmentsClearBtn;
        internal TextEdit tbSicherungVerzeichnisPfad;
        internal TextEdit tbBelegeVerzeichnis;
        internal Button BelegeClearBtn;
        internal TextEdit tbWorkingPfadApp;
        internal Button BtnAppfPfadApp;
        /// <summary>
        /// This second set of path fields is wired to the UserSettings variants of the clear,
        /// select and open handlers. The fields above use the handlers without that suffix.
        /// </summary>
        internal TextEdit tbAttachmentsVerzeichnis2;
        internal TextEdit tbSicherungVerzeichnisPfad2;
        internal TextEdit tbBelegeVerzeichnis2;
        internal Button BelegeClearBtn2;
        internal TextEdit tbWorkingPfad;
        internal Button BtnWorkingPfad;
        internal TextEdit TeSqlLocalDConnString;
        /// <summary>
        /// The script box and the two password boxes below are plain TextBoxes with no dirty
        /// marking.
        /// </summary>
        internal TextBox TbScriptToRun;

        internal DocumentPanel dpUpgrade;
        internal LayoutGroup LgLicenseModules;
        internal EnterLicenceControl enterLicenceControl;
        /// <summary>
        /// The module and feature check boxes held in fields are added without dirty marking. Only
        /// the unnamed check boxes placed after each of them are wired to TextEditMarkDirty.
        /// chkGobSperre handles only Checked, so unchecking it does not call ShowGobLockChecked.
        /// </summary>
        internal CheckEdit chkEasyFirmaStandard, chkEasyFirmaPremium, chkEasyFirmaUltimate;
        internal CheckEdit chkShowRechnungskreise, chkShowERechnung, chkShowDatev, chkGobSperre;
        internal CheckEdit CeDemoDeleteEinstellungen, CeDemoDeleteDokTexte, CeDemoDeleteData;
        internal TextBox TbPassword1, TbPassword2;

        internal DocumentPanel dpFreieFelder;
        /// <summary>
        /// Most free-field editors are added without MarkDirtyOnEdit, so editing them raises no
        /// change mark from this file.
        /// </summary>
        internal TextEdit tbDokFeld1, tbDokFeld2, tbDokFeld3, tbDokFeld4, tbDokFeld5, tbDokFeld6;
        internal ListboxFillValuesControl TeDokFeld1, TeDokFeld2, TeDokFeld3, TeDokFeld4, TeDokFeld5,
            TeDokFeld6, TeDokFeld7, TeDokFeld8, TeDokFeld9, TeDokFeld10, TeDokFeld11, TeDokFeld12, TeDokFeld13,
            TeDokFeld14, TeDokFeld15, TeDokFeld16, TeDokFeld17, TeDokFeld18, TeDokFeld19, TeDokFeld20;
        internal TextEdit tbDokZahl1, tbDokZahl2, tbDokZahl3, tbDokZahl4, tbDokZahl5, tbDokZahl6, tbDokZahl7,
            tbDokZahl8, tbDokZahl9, tbDokZahl10;
        internal TextEdit tbDokDatum1, tbDokDatum2, tbDokDatum3, tbDokDatum4, tbDokDatum5, tbDokDatum6;
        internal TextEdit tbProduktFeld1, tbProduktFeld2, tbProduktFeld3, tbProduktFeld4, tbProduktFeld5,
            tbProduktFeld6, tbProduktFeld7, tbProduktFeld8, tbProduktFeld9, tbProduktFeld10, tbProduktFeld11,
            tbProduktFeld12, tbProduktFeld13, tbProduktFeld14, tbProduktFeld15, tbProduktFeld16, tbProduktFeld17,
            tbProduktFeld18, tbProduktFeld19, tbProduktFeld20;
        internal ListboxFillValuesControl TeProdFeld1, TeProdFeld2, TeProdFeld3, TeProdFeld4, TeProdFeld5,
            TeProdFeld6, TeProdFeld7, TeProdFeld8, TeProdFeld9, TeProdFeld10, TeProdFeld11, TeProdFeld12,
            TeProdFeld13, TeProdFeld14, TeProdFeld15, TeProdFeld16, TeProdFeld17, TeProdFeld18, TeProdFeld19,
            TeProdFeld20;
        internal TextEdit tbProduktZahl1, tbProduktZahl2, tbProduktZahl3, tbProduktZahl4, tbProduktZahl5,
            tbProduktZahl6, tbProduktZahl7, tbProduktZahl8, tbProduktZahl9, tbProduktZahl10;
        internal TextEdit tbProduktDatum1, tbProduktDatum2, tbProduktDatum3, tbProduktDatum4, tbProduktDatum5,
            tbProduktDatum6;
        internal TextEdit tbKundeFeld1, tbKundeFeld2, tbKundeFeld3, tbKundeFeld4, tbKundeFeld5, tbKundeFeld6,
            tbKundeFeld7, tbKundeFeld8, tbKundeFeld9, tbKundeFeld10, tbKundeFeld11, tbKundeFeld12, tbKundeFeld13,
            tbKundeFeld14, tbKundeFeld15, tbKundeFeld16, tbKundeFeld17, tbKundeFeld18, tbKundeFeld19, tbKundeFeld20;
        internal ListboxFillValuesControl TeKundeFeld1, TeKundeFeld2, TeKundeFeld3, TeKundeFeld4, TeKundeFeld5,
            TeKundeFeld6, TeKundeFeld7, TeKundeFeld8, TeKundeFeld9, TeKundeFeld10, TeKundeFeld11, TeKundeFeld12,
            TeKundeFeld13, TeKundeFeld14, TeKundeFeld15, TeKundeFeld16, TeKundeFeld17, TeKundeFeld18,
            TeKundeFeld19, TeKundeFeld20;
        internal TextEdit tbKundeZahl1, tbKundeZahl2, tbKundeZahl3, tbKundeZahl4, tbKundeZahl5, tbKundeZahl6,
            tbKundeZahl7, tbKundeZahl8, tbKundeZahl9, tbKundeZahl10;
        internal TextEdit tbKundeDatum1, tbKundeDatum2, tbKundeDatum3, tbKundeDatum4, tbKundeDatum5, tbKundeDatum6;

        internal DocumentPanel dpListboxes;
        internal ListboxFillValuesControl tEAndrede, TeTitel, TeZahlungsziel, TePLZ, TeOrt, TeLand, TeGruppe,
            TeKategorie, TeEinheit, TeLieferbedingungen, TeRabattFixbetrag, TeRabattPercentages, TeSachbearbeiter;
        /// <summary>
        /// TeKontonummer is placed by hand in its own LayoutControlItem and LayoutGroup, bypassing
        /// Add, so LcKontonummmer exists as a field that other code can reach directly.
        /// </summary>
        internal LayoutControlItem LcKontonummmer;
        internal ListboxFillValuesControl TeKontonummer;
        internal ListboxFillValuesControl TeZeiterfassungBetreff, TeZeiterfassungOrt, TeZeiterfassungBeschreibung;

        internal DocumentPanel dpAll;
        internal CheckEdit ckUseMandantNameInSaveFileName, ckShowBruttoNettoOnDokument, ckShowNettoAbschlag;
        internal TextEdit tbAgbsPath;
        /// <summary>
        /// CheckBoxes, like the RadioButtons, report changes through RadioButtonMarkDirty on Click.
        /// </summary>
        internal CheckBox ckAngebot, ckRechnung, ckAuftrag, ckLieferschein, ckGutschrift, ckBestellungen, ckWareneingang;
        internal ComboBoxEdit cbFontName;
        internal TextEdit tbFontSize, tbAnredeFrau, tbAnredeMann, tbAnredeDefault;
        internal CheckEdit cbMailPersoenlicheAnrede2;
        /// <summary>
        /// A plain WPF ComboBox that shares one row with btnDelete. Neither of them marks the
        /// settings as changed.
        /// </summary>
        internal ComboBox ComboBoxDokumentsYears;
        internal Button btnDelete;

        internal DocumentPanel dpMahnungen;
        /// <summary>
        /// Each reminder level has its own Click handler instead of RadioButtonMarkDirty, so
        /// selecting a level does not, through this file, mark the settings as changed.
        /// </summary>
        internal RadioButton rbZahlungserinnerung, rbErsteMahnung, rbLetzteMahnung;
        internal TextEdit tbMahnungVorlagenPfad, tbMahnungBezeichnung, tbMahnungFrist, tbMahnungZinsen, tbMahnungGebühr;
        internal RichTextOrTextBoxEditorUc MahnungKopftextUc, MahnungHaupttextUc, MahnungExtratextUc,
            MahnungSchlusstexUc, MahnungEmailUc;

        internal DocumentPanel dpEinnahmenAusgaben;
        internal TextEdit tbKontenplanErtrag, tbKontenplanErtragskontoEu0Prozent, tbKontenplanErtragskontoAusland0Prozent,
            tbKontenplanSonstigerErtrag, tbKontenplaZahlungsmittel, tbKontenplanPrivat, tbGeleisteteAnzahlungen,
            tbKontenplanGutschriften, tbKontenplanVerbindlichkeitenGutschrift, tbKontenplanGutschriftkontoEu0Prozent,
            tbKontenplanGutschriftontoAusland0Prozent, tbKontenplanGebühren, tbKontenplanBuchungen, tbKontenplanSkonto,
            tbKontenplanOffeneForderung, tbKontenplanVorsteuer, tbAbschreibung, tbKontenplanUmsatzsteuer,
            tbAnlagenkonten, tbKontenplanAusgaben;
        /// <summary>
        /// Unlike the account fields above it, the chart-type selector is not wired to
        /// TextEditMarkDirty.
        /// </summary>
        internal ComboBoxEdit cbImportKontenplanTyp;
        internal CheckEdit ckAusgabenAlsoAuftrage;

        internal DocumentPanel dpRegistrierkasse;
        /// <summary>
        /// LGRegKasseAustriaSettings is nested inside LgRegKassaType, and every cash register
        /// control is added to the nested group.
        /// </summary>
        internal LayoutGroup LgRegKassaType, LGRegKasseAustriaSettings;
        internal SelteFen.SubControls.KassaMainDataControl KassaMainDataControl;
        internal TextEdit tbRegistrierkasseVorlagePfad;
        internal RtfTextControl tbRegistrierkasseKopftext, tbRegistrierkasseFusstext;
        internal TextEdit tbRegKassaBezahlarten, tbRegKassenZahlGrund, tbRegKassenKontonummer, tbRegKassaKontoEntnahmen;
        internal CheckEdit chkRegKassenUseBarcode;
        internal TextEdit tbRegistrierkasseVorlagePfadEntnahme;

        internal DocumentPanel dpAmazonAPI;
        internal ComboBoxEdit CbMarketplaceIds;
        internal ComboBox CbAmazonKopftext, CbAmazonHaupttext, CbAmazonExtratext2, CbAmazonSchlusstext;

        internal DocumentPanel dpRechnungskreis;
        /// <summary>
        /// Stacked on the page in numeric order, from Rk2Control first to Rk10Control last.
        /// </summary>
        internal RechnungkreiseControl Rk2Control, Rk3Control, Rk4Control, Rk5Control, Rk6Control, Rk7Control,
            Rk8Control, Rk9Control, Rk10Control;

        internal DocumentPanel dpERechnung;
        internal TextEdit tbERechnungtext, tbBetreffERechnung, tbERechnungnummer;
        internal TextEdit tbERechnungVorlagenPfad;
        internal TextEdit tbERechnungVerzeichnis;
        internal Button ERechnungClearBtn;

        internal DocumentPanel dpDatev;

        /// <summary>
        /// Lives in the footer next to the save button, so it stays visible whichever page is
        /// selected.
        /// </summary>
        internal DokumentVorschauToolBar Vorschau;

        #endregion

        #region Layout

        /// <summary>
        /// Builds the tree top-down. NewPage creates a fresh StackPanel inside a ScrollViewer,
        /// appends the panel to panelsDocumentGroup and clears the group. NewGroup adds a nested
        /// DockLayoutManager to the page and makes its LayoutGroup current. Add puts an element
        /// into the current group as a LayoutControlItem if there is one, otherwise onto the page,
        /// and then returns it typed. A group therefore stays current until the next NewPage, and
        /// calling Add before the first NewPage would dereference a null page.
        /// </summary>
        public void InitializeComponent()
        {
            StackPanel page = null;
            LayoutGroup group = null;

            T Add<T>(T element) where T : UIElement
            {
                if (group != null)
                    group.Items.Add(new LayoutControlItem { Control = element });
                else
                    page.Children.Add(element);
                return element;
            }

            void NewPage(DocumentPanel panel)
            {
                page = new StackPanel();
                panel.Content = new ScrollViewer
                {
                    Content = page,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto
                };
                panelsDocumentGroup.Items.Add(panel);
                group = null;
            }

            void NewGroup(LayoutGroup layoutGroup)
            {
                page.Children.Add(new DockLayoutManager { LayoutRoot = layoutGroup });
                group = layoutGroup;
            }

            SettingsUC = this;

            var root = new System.Windows.Controls.DockPanel();
            var footer = new StackPanel { Orientation = Orientation.Horizontal };
            System.Windows.Controls.DockPanel.SetDock(footer, System.Windows.Controls.Dock.Bottom);
            root.Children.Add(footer);

            mainManger = new DockLayoutManager();
            panelsLayoutGroup = new LayoutGroup();
            panelsDocumentGroup = new DocumentGroup();
            mainManger.LayoutRoot = panelsLayoutGroup;
            panelsLayoutGroup.Items.Add(panelsDocumentGroup);
            root.Children.Add(mainManger);
            Content = root;

            #region Home / Basis

            dpHome = new DocumentPanel();
            NewPage(dpHome);

            dpBasisEinstellungen = new DocumentPanel();
            NewPage(dpBasisEinstellungen);
            ZugferdKositStandardNamespace = Add(new TextBox());
            Add(CreateButton(BtnRechnung1PreviewClick));
            Add(CreateLogoControl(BtnAddBildClick, ""));
            Add(CreateMandantControl("")).RegenerateKopfFubzAbsClicked += BtnRegenerateKopfFubzAbsClick;

            #endregion

            #region Dokument / Texte

            dpDokument = new DocumentPanel();
            NewPage(dpDokument);

            dpTexte = new DocumentPanel();
            NewPage(dpTexte);
            DokumentZeilenSelectControl = Add(new DokumentSelectControl());
            DokumentZeilenSelectControl.SelectionChanged += DokumentZeilenSelectControl_OnSelectionChanged;
            lgTextGroup = new LayoutGroup();
            NewGroup(lgTextGroup);
            KopftextUc = Add(new RichTextOrTextBoxEditorUc());
            HaupttextUc = Add(new RichTextOrTextBoxEditorUc());
            ExtratextUc = Add(new RichTextOrTextBoxEditorUc());
            SchlusstextUc = Add(new RichTextOrTextBoxEditorUc());
            EmailUc = Add(new RichTextOrTextBoxEditorUc { IsTextBoxEditor = true });
            WireTextEditor(KopftextUc, KopftextNewClick, KopftextDeleteClick, KopftextStandardClick);
            WireTextEditor(HaupttextUc, HaupttextNewClick, HaupttextDeleteClick, HaupttextStandardClick);
            WireTextEditor(ExtratextUc, ExtratextNewClick, ExtratextDeleteClick, ExtratextStandardClick);
            WireTextEditor(SchlusstextUc, SchlusstextNewClick, SchlusstextDeleteClick, SchlusstextStandardClick);
            WireTextEditor(EmailUc, EMailNewClick, EMailDeleteClick, EMailStandardClick);
            btnImportTexte = CreateButton(BtnImportTexte_OnClick);
            btnExportTexte = CreateButton(BtnExportTexte_OnClick);
            Add(CreateRow(btnImportTexte, btnExportTexte));

            #endregion

            #region Nummern

            dpNummern = new DocumentPanel();
            NewPage(dpNummern);
            var numbers = Add(new Grid());
            for (int column = 0; column < 3; column++)
                numbers.ColumnDefinitions.Add(new ColumnDefinition());

            rowAngebot = new RowDefinition();
            rowRechnung = new RowDefinition();
            rowAuftrag = new RowDefinition();
            rowLieferschein = new RowDefinition();
            rowGutschrift = new RowDefinition();
            rowKunde = new RowDefinition();
            rowProdukt = new RowDefinition();
            rowVertrag = new RowDefinition();
            rowBestellung = new RowDefinition();
            rowMahnung = new RowDefinition();
            rowBriefe = new RowDefinition();
            rowWareneingang = new RowDefinition();
            rowOffenerAuftrag = new RowDefinition();

            tbAngebottext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffAngebot = MarkDirtyOnEdit(new TextEdit());
            tbAngebotnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowAngebot, tbAngebottext, tbBetreffAngebot, tbAngebotnummer);

            tbRechnungtext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffRechnung = MarkDirtyOnEdit(new TextEdit());
            tbRechnungnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowRechnung, tbRechnungtext, tbBetreffRechnung, tbRechnungnummer);

            tbAuftragtext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffAuftrag = MarkDirtyOnEdit(new TextEdit());
            tbAuftragnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowAuftrag, tbAuftragtext, tbBetreffAuftrag, tbAuftragnummer);

            tbLieferscheintext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffLieferschein = MarkDirtyOnEdit(new TextEdit());
            tbLieferscheinnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowLieferschein, tbLieferscheintext, tbBetreffLieferschein, tbLieferscheinnummer);

            tbGutschrifttext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffGutschrift = MarkDirtyOnEdit(new TextEdit());
            tbGutschriftnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowGutschrift, tbGutschrifttext, tbBetreffGutschrift, tbGutschriftnummer);

            tbKundetext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffKunde = MarkDirtyOnEdit(new TextEdit());
            tbKundenummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowKunde, tbKundetext, tbBetreffKunde, tbKundenummer);

            tbProdukttext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffProdukt = MarkDirtyOnEdit(new TextEdit());
            tbProduktnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowProdukt, tbProdukttext, tbBetreffProdukt, tbProduktnummer);

            tbVertragtext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffVertrag = MarkDirtyOnEdit(new TextEdit());
            tbVertragnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowVertrag, tbVertragtext, tbBetreffVertrag, tbVertragnummer);

            tbBestellungtext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffBestellung = MarkDirtyOnEdit(new TextEdit());
            tbBestellungnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowBestellung, tbBestellungtext, tbBetreffBestellung, tbBestellungnummer);

            tbMahnungtext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffMahnung = MarkDirtyOnEdit(new TextEdit());
            tbMahnungnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowMahnung, tbMahnungtext, tbBetreffMahnung, tbMahnungnummer);

            tbBrieftext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffBrief = MarkDirtyOnEdit(new TextEdit());
            tbBriefnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowBriefe, tbBrieftext, tbBetreffBrief, tbBriefnummer);

            tbWareneingangtext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffWareneingang = MarkDirtyOnEdit(new TextEdit());
            tbWareneingangnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowWareneingang, tbWareneingangtext, tbBetreffWareneingang, tbWareneingangnummer);

            tbOffenerAuftragtext = MarkDirtyOnEdit(new TextEdit());
            tbBetreffOffenerAuftrag = MarkDirtyOnEdit(new TextEdit());
            tbOffenerAuftragnummer = MarkDirtyOnEdit(new TextEdit());
            AddNumberRow(numbers, rowOffenerAuftrag, tbOffenerAuftragtext, tbBetreffOffenerAuftrag, tbOffenerAuftragnummer);

            chkBlog = Add(MarkDirtyOnEdit(new CheckEdit()));
            tbKultur = Add(MarkDirtyOnEdit(new TextEdit()));
            rbCurrLeft = WithClick(new RadioButton(), RadioButtonMarkDirty);
            rbCurrRight = WithClick(new RadioButton(), RadioButtonMarkDirty);
            Add(CreateRow(rbCurrLeft, rbCurrRight));
            tbWaehrung = Add(MarkDirtyOnEdit(new TextEdit()));
            tbXMLAnhang = Add(MarkDirtyOnEdit(new ComboBoxEdit()));

            #endregion

            #region USt

            dpUSt = new DocumentPanel();
            NewPage(dpUSt);
            Add(CreateRow(
                WithClick(new RadioButton(), RadioButtonMarkDirty),
                WithClick(new RadioButton(), RadioButtonMarkDirty)));
            chkVerrechneUst = Add(MarkDirtyOnEdit(new CheckEdit()));
            for (int i = 0; i < 55; i++)
                Add(MarkDirtyOnEdit(new TextEdit()));

            #endregion

            #region Vorlagen

            dpReportDesigner = new DocumentPanel();
            NewPage(dpReportDesigner);

            tbAngebotVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbAngebotVorlagenPfad,
                CreateButton(AngebotVorlageClick), CreateButton(AngebotEditClick), CreateButton(AngebotImportClick)));

            tbRechnungVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbRechnungVorlagenPfad,
                CreateButton(BtnRechnungVorlageClick), CreateButton(RechnungEditClick), CreateButton(RechnungImportClick)));

            tbAuftragVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbAuftragVorlagenPfad,
                CreateButton(AuftragVorlageClick), CreateButton(AuftragEditClick), CreateButton(AuftragImportClick)));

            tbLieferscheinVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbLieferscheinVorlagenPfad,
                CreateButton(LieferscheinVorlageClick), CreateButton(LieferscheinEditClick), CreateButton(LieferscheinImportClick)));

            tbGutschriftVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbGutschriftVorlagenPfad,
                CreateButton(GutschriftVorlageClick), CreateButton(GutschriftEditClick), CreateButton(GutschriftImportClick)));

            tbBestellungVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbBestellungVorlagenPfad,
                CreateButton(BestellungVorlageClick), CreateButton(BestellungEditClick), CreateButton(BestellungImportClick)));

            tbBriefVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbBriefVorlagenPfad,
                CreateButton(BriefVorlageClick), CreateButton(BriefEditClick), CreateButton(BriefImportClick)));

            tbWareneingangVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbWareneingangVorlagenPfad,
                CreateButton(WareneingangVorlageClick), CreateButton(WareneingangEditClick), CreateButton(WareneingangImportClick)));

            tbOffenerAuftragVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbOffenerAuftragVorlagenPfad,
                CreateButton(OffenerAuftragVorlageClick), CreateButton(OffenerAuftragEditClick), CreateButton(OffenerAuftragImportClick)));

            tbVorlagenVerzeichnisPfad = MarkDirtyOnEdit(new TextEdit());
            btnRestorVorlagen = CreateButton(BtnRestoreVorlagenClick);
            btnSaveVorlagen = CreateButton(BtnSaveVorlageClick);
            Add(CreateRow(tbVorlagenVerzeichnisPfad,
                CreateButton(BtnClearVorlagenVerzeichnisPfadClick),
                CreateButton(BtnSelectVorlagenVerzeichnisPfadClick),
                btnRestorVorlagen,
                btnSaveVorlagen));

            tbVorlagenFilterDokumente = Add(MarkDirtyOnEdit(new TextEdit()));
            tbVorlagenFilterAusgaben = Add(MarkDirtyOnEdit(new TextEdit()));
            tbVorlagenFilterKasse = Add(MarkDirtyOnEdit(new TextEdit()));
            tbVorlagenFilterReports = Add(MarkDirtyOnEdit(new TextEdit()));
            tbVorlagenFilterProdukte = Add(MarkDirtyOnEdit(new TextEdit()));
            tbVorlagenFilterKunden = Add(MarkDirtyOnEdit(new TextEdit()));
            btnOpenVorlageGridWindow = Add(CreateButton(BtnOpenVorlageGridWindow_OnClick));

            #endregion

            #region Pfade / Datenbank

            dpPfad = new DocumentPanel();
            NewPage(dpPfad);
            rBSqlWindowsAuth = Add(new RadioButton());
            Add(CreateRow(MarkDirtyOnEdit(new TextEdit()), CreateButton(BtnSearchLocalServer)));
            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(MarkDirtyOnEdit(new PasswordBoxEdit()));
            Add(CreateRow(CreateButton(ImportSqlServerCredentials), CreateButton(ExportSqlServerCredentials)));
            Add(MarkDirtyOnEdit(new CheckEdit()));
            Add(CreateButton(BtnImportAnhaengeClick));
            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(CreateRow(
                CreateButton(BtnCopyEF3SqlCeToEF3SqlServer),
                CreateButton(BtnCopyEF3SqlToEF3SqlCe),
                CreateButton(BtnUseSqlServer),
                CreateButton(BtnCreateSqlServerDb)));

            tbDatabasePath = MarkDirtyOnEdit(new TextEdit());
            Btn = CreateButton(BtnRestoreDefaultDatenbankPfad);
            Add(CreateRow(tbDatabasePath, Btn,
                CreateButton(BtnSelectSqlCeConnectionClick),
                CreateButton(BtnUseCeConnString)));

            tbDatenbankVersion = new TextEdit();
            Add(CreateRow(tbDatenbankVersion, CreateButton(BtnDbOptimizeClick), CreateButton(BtnDbVerifyClick)));

            lgNetzwerk = new LayoutGroup();
            NewGroup(lgNetzwerk);
            Add(CreateButton(BtnSelectNetzwerkClick));

            tbAttachmentsVerzeichnis = MarkDirtyOnEdit(new TextEdit());
            AttachmentsClearBtn = CreateButton(BtnClearAttachmentsVerzeichnisPfadClick);
            Add(CreateRow(tbAttachmentsVerzeichnis, AttachmentsClearBtn,
                CreateButton(BtnSelectAttachmentsVerzeichnisPfadClick),
                CreateButton(BtnOpenAttachmentsVerzeichnisPfadClick)));

            Add(CreateRow(MarkDirtyOnEdit(new TextEdit()),
                CreateButton(BtnClearVorlagenVerzeichnisPfadClick),
                CreateButton(BtnSelectVorlagenVerzeichnisPfadClick),
                CreateButton(BtnOpenVorlagenVerzeichnisPfadClick)));

            tbSicherungVerzeichnisPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbSicherungVerzeichnisPfad,
                CreateButton(BtnClearSicherungVerzeichnisPfadClick),
                CreateButton(BtnSelectSicherungVerzeichnisPfadClick),
                CreateButton(BtnOpenSicherungVerzeichnisPfadClick)));

            tbBelegeVerzeichnis = MarkDirtyOnEdit(new TextEdit());
            BelegeClearBtn = CreateButton(BtnClearBelegeVerzeichnisPfadClick);
            Add(CreateRow(tbBelegeVerzeichnis, BelegeClearBtn,
                CreateButton(BtnSelectBelegeVerzeichnisPfadClick),
                CreateButton(BtnOpenBelegeVerzeichnisPfadClick)));

            tbWorkingPfadApp = MarkDirtyOnEdit(new TextEdit());
            BtnAppfPfadApp = CreateButton(BtnClearAppSettingsWorkingPfadClick);
            Add(CreateRow(tbWorkingPfadApp, BtnAppfPfadApp,
                CreateButton(BtnSelectAppSettingsWorkingPfadClick),
                CreateButton(BtnOpenAppSettingsWorkingPfadClick)));

            tbAttachmentsVerzeichnis2 = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbAttachmentsVerzeichnis2,
                CreateButton(BtnClearAttachmentsVerzeichnisPfadUserSettingsClick),
                CreateButton(BtnSelectAttachmentsVerzeichnisPfadUserSettingsClick),
                CreateButton(BtnOpenAttachmentsVerzeichnisPfadUserSettingsClick)));

            Add(CreateRow(MarkDirtyOnEdit(new TextEdit()),
                CreateButton(BtnClearVorlagenVerzeichnisPfadUserSettingsClick),
                CreateButton(BtnSelectVorlagenVerzeichnisPfadUserSettingsClick),
                CreateButton(BtnOpenVorlagenVerzeichnisPfadUserSettingsClick)));

            tbSicherungVerzeichnisPfad2 = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbSicherungVerzeichnisPfad2,
                CreateButton(BtnClearSicherungVerzeichnisPfadUserSettingsClick),
                CreateButton(BtnSelectSicherungVerzeichnisPfadUserSettingsClick),
                CreateButton(BtnOpenSicherungVerzeichnisPfadUserSettingsClick)));

            tbBelegeVerzeichnis2 = MarkDirtyOnEdit(new TextEdit());
            BelegeClearBtn2 = CreateButton(BtnClearBelegeVerzeichnisPfadUserSettingsClick);
            Add(CreateRow(tbBelegeVerzeichnis2, BelegeClearBtn2,
                CreateButton(BtnSelectBelegeVerzeichnisPfadUserSettingsClick),
                CreateButton(BtnOpenBelegeVerzeichnisPfadUserSettingsClick)));

            tbWorkingPfad = MarkDirtyOnEdit(new TextEdit());
            BtnWorkingPfad = CreateButton(BtnClearUserSettingsWorkingPfadClick);
            Add(CreateRow(tbWorkingPfad, BtnWorkingPfad,
                CreateButton(BtnSelectUserSettingsWorkingPfadClick),
                CreateButton(BtnOpenUserSettingsWorkingPfadClick)));

            TeSqlLocalDConnString = Add(MarkDirtyOnEdit(new TextEdit()));
            Add(CreateRow(
                CreateButton(BtnCopyEF3CeToEF3LocalSql),
                CreateButton(BtnCopyEF3LocalSqlToEF3Ce),
                CreateButton(BtnUseLocalDbConnString)));

            TbScriptToRun = Add(new TextBox());
            Add(CreateRow(CreateButton(BtnRunScriptClick), CreateButton(BtnChangeNotfallModusClick)));

            #endregion

            #region Upgrade / Lizenz

            dpUpgrade = new DocumentPanel();
            NewPage(dpUpgrade);
            LgLicenseModules = new LayoutGroup();
            NewGroup(LgLicenseModules);
            enterLicenceControl = Add(new EnterLicenceControl());
            enterLicenceControl.LicenceValidated += EnterLicenceControl_OnLicenceValidated;

            chkEasyFirmaStandard = Add(new CheckEdit());
            for (int i = 0; i < 5; i++)
                Add(MarkDirtyOnEdit(new CheckEdit()));

            chkEasyFirmaPremium = Add(new CheckEdit());
            for (int i = 0; i < 4; i++)
                Add(MarkDirtyOnEdit(new CheckEdit()));

            chkEasyFirmaUltimate = Add(new CheckEdit());
            for (int i = 0; i < 6; i++)
                Add(MarkDirtyOnEdit(new CheckEdit()));

            chkShowRechnungskreise = Add(new CheckEdit());
            for (int i = 0; i < 9; i++)
                Add(MarkDirtyOnEdit(new CheckEdit()));

            chkShowERechnung = Add(new CheckEdit());
            Add(MarkDirtyOnEdit(new CheckEdit()));

            chkShowDatev = Add(new CheckEdit());
            Add(MarkDirtyOnEdit(new CheckEdit()));

            chkGobSperre = Add(new CheckEdit());
            chkGobSperre.Checked += ShowGobLockChecked;

            CeDemoDeleteEinstellungen = Add(MarkDirtyOnEdit(new CheckEdit()));
            CeDemoDeleteDokTexte = Add(MarkDirtyOnEdit(new CheckEdit()));
            CeDemoDeleteData = Add(MarkDirtyOnEdit(new CheckEdit()));
            Add(CreateButton(BtnDeleteDatabaseDataClick));

            // Outside LgLicenseModules, which the lock collapses, so a locked page can be unlocked.
            group = null;
            TbPassword1 = Add(new TextBox());
            TbPassword2 = Add(new TextBox());
            Add(CreateRow(CreateButton(BtnMenuSperrenClick), CreateButton(BtnMenuEntsperrenClick)));

            #endregion

            #region Freie Felder

            dpFreieFelder = new DocumentPanel();
            NewPage(dpFreieFelder);

            tbDokFeld1 = Add(new TextEdit());
            TeDokFeld1 = Add(new ListboxFillValuesControl());
            tbDokFeld2 = Add(new TextEdit());
            TeDokFeld2 = Add(new ListboxFillValuesControl());
            tbDokFeld3 = Add(new TextEdit());
            TeDokFeld3 = Add(new ListboxFillValuesControl());
            tbDokFeld4 = Add(new TextEdit());
            TeDokFeld4 = Add(new ListboxFillValuesControl());
            tbDokFeld5 = Add(new TextEdit());
            TeDokFeld5 = Add(new ListboxFillValuesControl());
            tbDokFeld6 = Add(new TextEdit());
            TeDokFeld6 = Add(new ListboxFillValuesControl());
            TeDokFeld7 = Add(new ListboxFillValuesControl());
            TeDokFeld8 = Add(new ListboxFillValuesControl());
            TeDokFeld9 = Add(new ListboxFillValuesControl());
            TeDokFeld10 = Add(new ListboxFillValuesControl());
            TeDokFeld11 = Add(new ListboxFillValuesControl());
            TeDokFeld12 = Add(new ListboxFillValuesControl());
            TeDokFeld13 = Add(new ListboxFillValuesControl());
            TeDokFeld14 = Add(new ListboxFillValuesControl());
            TeDokFeld15 = Add(new ListboxFillValuesControl());
            TeDokFeld16 = Add(new ListboxFillValuesControl());
            TeDokFeld17 = Add(new ListboxFillValuesControl());
            TeDokFeld18 = Add(new ListboxFillValuesControl());
            TeDokFeld19 = Add(new ListboxFillValuesControl());
            TeDokFeld20 = Add(new ListboxFillValuesControl());

            tbDokZahl1 = Add(new TextEdit());
            tbDokZahl2 = Add(new TextEdit());
            tbDokZahl3 = Add(new TextEdit());
            tbDokZahl4 = Add(new TextEdit());
            tbDokZahl5 = Add(new TextEdit());
            tbDokZahl6 = Add(new TextEdit());
            tbDokZahl7 = Add(new TextEdit());
            tbDokZahl8 = Add(new TextEdit());
            tbDokZahl9 = Add(new TextEdit());
            tbDokZahl10 = Add(new TextEdit());

            tbDokDatum1 = Add(new TextEdit());
            tbDokDatum2 = Add(new TextEdit());
            tbDokDatum3 = Add(new TextEdit());
            tbDokDatum4 = Add(new TextEdit());
            tbDokDatum5 = Add(new TextEdit());
            tbDokDatum6 = Add(new TextEdit());

            tbProduktFeld1 = Add(new TextEdit());
            TeProdFeld1 = Add(new ListboxFillValuesControl());
            tbProduktFeld2 = Add(new TextEdit());
            TeProdFeld2 = Add(new ListboxFillValuesControl());
            tbProduktFeld3 = Add(new TextEdit());
            TeProdFeld3 = Add(new ListboxFillValuesControl());
            tbProduktFeld4 = Add(new TextEdit());
            TeProdFeld4 = Add(new ListboxFillValuesControl());
            tbProduktFeld5 = Add(new TextEdit());
            TeProdFeld5 = Add(new ListboxFillValuesControl());
            tbProduktFeld6 = Add(new TextEdit());
            TeProdFeld6 = Add(new ListboxFillValuesControl());
            tbProduktFeld7 = Add(new TextEdit());
            TeProdFeld7 = Add(new ListboxFillValuesControl());
            tbProduktFeld8 = Add(new TextEdit());
            TeProdFeld8 = Add(new ListboxFillValuesControl());
            tbProduktFeld9 = Add(new TextEdit());
            TeProdFeld9 = Add(new ListboxFillValuesControl());
            tbProduktFeld10 = Add(new TextEdit());
            TeProdFeld10 = Add(new ListboxFillValuesControl());
            tbProduktFeld11 = Add(new TextEdit());
            TeProdFeld11 = Add(new ListboxFillValuesControl());
            tbProduktFeld12 = Add(new TextEdit());
            TeProdFeld12 = Add(new ListboxFillValuesControl());
            tbProduktFeld13 = Add(new TextEdit());
            TeProdFeld13 = Add(new ListboxFillValuesControl());
            tbProduktFeld14 = Add(new TextEdit());
            TeProdFeld14 = Add(new ListboxFillValuesControl());
            tbProduktFeld15 = Add(new TextEdit());
            TeProdFeld15 = Add(new ListboxFillValuesControl());
            tbProduktFeld16 = Add(new TextEdit());
            TeProdFeld16 = Add(new ListboxFillValuesControl());
            tbProduktFeld17 = Add(new TextEdit());
            TeProdFeld17 = Add(new ListboxFillValuesControl());
            tbProduktFeld18 = Add(new TextEdit());
            TeProdFeld18 = Add(new ListboxFillValuesControl());
            tbProduktFeld19 = Add(new TextEdit());
            TeProdFeld19 = Add(new ListboxFillValuesControl());
            tbProduktFeld20 = Add(new TextEdit());
            TeProdFeld20 = Add(new ListboxFillValuesControl());

            tbProduktZahl1 = Add(new TextEdit());
            tbProduktZahl2 = Add(new TextEdit());
            tbProduktZahl3 = Add(new TextEdit());
            tbProduktZahl4 = Add(new TextEdit());
            tbProduktZahl5 = Add(new TextEdit());
            tbProduktZahl6 = Add(new TextEdit());
            tbProduktZahl7 = Add(new TextEdit());
            tbProduktZahl8 = Add(new TextEdit());
            tbProduktZahl9 = Add(new TextEdit());
            tbProduktZahl10 = Add(new TextEdit());

            tbProduktDatum1 = Add(new TextEdit());
            tbProduktDatum2 = Add(new TextEdit());
            tbProduktDatum3 = Add(new TextEdit());
            tbProduktDatum4 = Add(MarkDirtyOnEdit(new TextEdit()));
            tbProduktDatum5 = Add(new TextEdit());
            tbProduktDatum6 = Add(new TextEdit());

            tbKundeFeld1 = Add(new TextEdit());
            TeKundeFeld1 = Add(new ListboxFillValuesControl());
            tbKundeFeld2 = Add(new TextEdit());
            TeKundeFeld2 = Add(new ListboxFillValuesControl());
            tbKundeFeld3 = Add(new TextEdit());
            TeKundeFeld3 = Add(new ListboxFillValuesControl());
            tbKundeFeld4 = Add(new TextEdit());
            TeKundeFeld4 = Add(new ListboxFillValuesControl());
            tbKundeFeld5 = Add(new TextEdit());
            TeKundeFeld5 = Add(new ListboxFillValuesControl());
            tbKundeFeld6 = Add(new TextEdit());
            TeKundeFeld6 = Add(new ListboxFillValuesControl());
            tbKundeFeld7 = Add(new TextEdit());
            TeKundeFeld7 = Add(new ListboxFillValuesControl());
            tbKundeFeld8 = Add(new TextEdit());
            TeKundeFeld8 = Add(new ListboxFillValuesControl());
            tbKundeFeld9 = Add(new TextEdit());
            TeKundeFeld9 = Add(new ListboxFillValuesControl());
            tbKundeFeld10 = Add(new TextEdit());
            TeKundeFeld10 = Add(new ListboxFillValuesControl());
            tbKundeFeld11 = Add(new TextEdit());
            TeKundeFeld11 = Add(new ListboxFillValuesControl());
            tbKundeFeld12 = Add(new TextEdit());
            TeKundeFeld12 = Add(new ListboxFillValuesControl());
            tbKundeFeld13 = Add(new TextEdit());
            TeKundeFeld13 = Add(new ListboxFillValuesControl());
            tbKundeFeld14 = Add(new TextEdit());
            TeKundeFeld14 = Add(new ListboxFillValuesControl());
            tbKundeFeld15 = Add(new TextEdit());
            TeKundeFeld15 = Add(new ListboxFillValuesControl());
            tbKundeFeld16 = Add(new TextEdit());
            TeKundeFeld16 = Add(new ListboxFillValuesControl());
            tbKundeFeld17 = Add(new TextEdit());
            TeKundeFeld17 = Add(new ListboxFillValuesControl());
            tbKundeFeld18 = Add(new TextEdit());
            TeKundeFeld18 = Add(new ListboxFillValuesControl());
            tbKundeFeld19 = Add(new TextEdit());
            TeKundeFeld19 = Add(new ListboxFillValuesControl());
            tbKundeFeld20 = Add(new TextEdit());
            TeKundeFeld20 = Add(new ListboxFillValuesControl());

            tbKundeZahl1 = Add(new TextEdit());
            tbKundeZahl2 = Add(new TextEdit());
            tbKundeZahl3 = Add(new TextEdit());
            tbKundeZahl4 = Add(new TextEdit());
            tbKundeZahl5 = Add(new TextEdit());
            tbKundeZahl6 = Add(new TextEdit());
            tbKundeZahl7 = Add(new TextEdit());
            tbKundeZahl8 = Add(new TextEdit());
            tbKundeZahl9 = Add(new TextEdit());
            tbKundeZahl10 = Add(new TextEdit());

            tbKundeDatum1 = Add(new TextEdit());
            tbKundeDatum2 = Add(new TextEdit());
            tbKundeDatum3 = Add(new TextEdit());
            tbKundeDatum4 = Add(new TextEdit());
            tbKundeDatum5 = Add(new TextEdit());
            tbKundeDatum6 = Add(new TextEdit());

            #endregion

            #region Auswahllisten

            dpListboxes = new DocumentPanel();
            NewPage(dpListboxes);
            tEAndrede = Add(new ListboxFillValuesControl());
            TeTitel = Add(new ListboxFillValuesControl());
            TeZahlungsziel = Add(new ListboxFillValuesControl());
            TePLZ = Add(new ListboxFillValuesControl());
            TeOrt = Add(new ListboxFillValuesControl());
            TeLand = Add(new ListboxFillValuesControl());
            TeGruppe = Add(new ListboxFillValuesControl());
            TeKategorie = Add(new ListboxFillValuesControl());
            TeEinheit = Add(new ListboxFillValuesControl());
            TeLieferbedingungen = Add(new ListboxFillValuesControl());
            TeRabattFixbetrag = Add(new ListboxFillValuesControl());
            TeRabattPercentages = Add(new ListboxFillValuesControl());
            TeSachbearbeiter = Add(new ListboxFillValuesControl());

            LcKontonummmer = new LayoutControlItem();
            TeKontonummer = new ListboxFillValuesControl();
            LcKontonummmer.Control = TeKontonummer;
            var accountGroup = new LayoutGroup();
            accountGroup.Items.Add(LcKontonummmer);
            page.Children.Add(new DockLayoutManager { LayoutRoot = accountGroup });

            TeZeiterfassungBetreff = Add(new ListboxFillValuesControl());
            TeZeiterfassungOrt = Add(new ListboxFillValuesControl());
            TeZeiterfassungBeschreibung = Add(new ListboxFillValuesControl());

            #endregion

            #region Allgemein

            dpAll = new DocumentPanel();
            NewPage(dpAll);
            for (int i = 0; i < 4; i++)
                Add(MarkDirtyOnEdit(new TextEdit()));
            for (int i = 0; i < 8; i++)
                Add(MarkDirtyOnEdit(new CheckEdit()));

            ckUseMandantNameInSaveFileName = Add(MarkDirtyOnEdit(new CheckEdit()));
            ckShowBruttoNettoOnDokument = Add(MarkDirtyOnEdit(new CheckEdit()));
            ckShowNettoAbschlag = Add(MarkDirtyOnEdit(new CheckEdit()));
            for (int i = 0; i < 14; i++)
                Add(MarkDirtyOnEdit(new CheckEdit()));

            Add(CreateButton(BtnImportAnhaengeClick));
            for (int i = 0; i < 5; i++)
                Add(MarkDirtyOnEdit(new CheckEdit()));

            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(MarkDirtyOnEdit(new ComboBoxEdit()));
            Add(MarkDirtyOnEdit(new ComboBoxEdit()));
            Add(MarkDirtyOnEdit(new TextEdit()));

            tbAgbsPath = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbAgbsPath, CreateButton(SelectAgbClick)));

            Add(MarkDirtyOnEdit(new CheckEdit()));
            Add(MarkDirtyOnEdit(new CheckEdit()));
            for (int i = 0; i < 3; i++)
                Add(MarkDirtyOnEdit(new TextEdit()));

            ckAngebot = Add(WithClick(new CheckBox(), RadioButtonMarkDirty));
            ckRechnung = Add(WithClick(new CheckBox(), RadioButtonMarkDirty));
            ckAuftrag = Add(WithClick(new CheckBox(), RadioButtonMarkDirty));
            ckLieferschein = Add(WithClick(new CheckBox(), RadioButtonMarkDirty));
            ckGutschrift = Add(WithClick(new CheckBox(), RadioButtonMarkDirty));
            ckBestellungen = Add(WithClick(new CheckBox(), RadioButtonMarkDirty));
            ckWareneingang = Add(WithClick(new CheckBox(), RadioButtonMarkDirty));

            Add(MarkDirtyOnEdit(new CheckEdit()));
            Add(MarkDirtyOnEdit(new CheckEdit()));

            cbFontName = Add(MarkDirtyOnEdit(new ComboBoxEdit()));
            tbFontSize = Add(MarkDirtyOnEdit(new TextEdit()));
            tbAnredeFrau = Add(MarkDirtyOnEdit(new TextEdit()));
            tbAnredeMann = Add(MarkDirtyOnEdit(new TextEdit()));
            tbAnredeDefault = Add(MarkDirtyOnEdit(new TextEdit()));
            cbMailPersoenlicheAnrede2 = Add(MarkDirtyOnEdit(new CheckEdit()));

            ComboBoxDokumentsYears = new ComboBox();
            btnDelete = CreateButton(BtnDeleteClick);
            Add(CreateRow(ComboBoxDokumentsYears, btnDelete));

            Add(MarkDirtyOnEdit(new TextEdit()));
            var checkEdit = Add(MarkDirtyOnEdit(new CheckEdit()));
            checkEdit.Checked += CheckEdit_OnChecked;
            checkEdit.Unchecked += CheckEdit_OnChecked;
            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(CreateButton(BtnClearEmailMaskClick));
            Add(MarkDirtyOnEdit(new CheckEdit()));
            Add(MarkDirtyOnEdit(new CheckEdit()));
            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(MarkDirtyOnEdit(new TextEdit()));

            #endregion

            #region Mahnungen

            dpMahnungen = new DocumentPanel();
            NewPage(dpMahnungen);
            rbZahlungserinnerung = WithClick(new RadioButton(), RbZahlungserinnerung_OnClick);
            rbErsteMahnung = WithClick(new RadioButton(), RbErsteMahnung_OnClick);
            rbLetzteMahnung = WithClick(new RadioButton(), RbLetzteMahnung_OnClick);
            Add(CreateRow(rbZahlungserinnerung, rbErsteMahnung, rbLetzteMahnung));

            tbMahnungVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbMahnungVorlagenPfad,
                CreateButton(MahnungVorlageClick), CreateButton(MahnungEditClick), CreateButton(MahnungImportClick)));

            tbMahnungBezeichnung = Add(MarkDirtyOnEdit(new TextEdit()));
            tbMahnungFrist = Add(MarkDirtyOnEdit(new TextEdit()));
            tbMahnungZinsen = Add(MarkDirtyOnEdit(new TextEdit()));
            tbMahnungGebühr = Add(MarkDirtyOnEdit(new TextEdit()));

            MahnungKopftextUc = Add(new RichTextOrTextBoxEditorUc());
            MahnungHaupttextUc = Add(new RichTextOrTextBoxEditorUc());
            MahnungExtratextUc = Add(new RichTextOrTextBoxEditorUc());
            MahnungSchlusstexUc = Add(new RichTextOrTextBoxEditorUc());
            MahnungEmailUc = Add(new RichTextOrTextBoxEditorUc { IsTextBoxEditor = true });
            WireTextEditor(MahnungKopftextUc, MahnungKopftextNewClick, MahnungKopftextDeleteClick, MahnungKopftextStandardClick);
            WireTextEditor(MahnungHaupttextUc, MahnungHaupttextNewClick, MahnungHaupttextDeleteClick, MahnungHaupttextStandardClick);
            WireTextEditor(MahnungExtratextUc, MahnungExtratextNewClick, MahnungExtratextDeleteClick, MahnungExtratextStandardClick);
            WireTextEditor(MahnungSchlusstexUc, MahnungSchlusstextNewClick, MahnungSchlusstextDeleteClick, MahnungSchlusstextStandardClick);
            WireTextEditor(MahnungEmailUc, MahnungEMailNewClick, MahnungEMailDeleteClick, MahnungEMailStandardClick);

            #endregion

            #region Einnahmen / Ausgaben

            dpEinnahmenAusgaben = new DocumentPanel();
            NewPage(dpEinnahmenAusgaben);
            tbKontenplanErtrag = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanErtragskontoEu0Prozent = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanErtragskontoAusland0Prozent = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanSonstigerErtrag = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplaZahlungsmittel = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanPrivat = Add(MarkDirtyOnEdit(new TextEdit()));
            tbGeleisteteAnzahlungen = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanGutschriften = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanVerbindlichkeitenGutschrift = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanGutschriftkontoEu0Prozent = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanGutschriftontoAusland0Prozent = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanGebühren = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanBuchungen = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanSkonto = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanOffeneForderung = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanVorsteuer = Add(MarkDirtyOnEdit(new TextEdit()));
            tbAbschreibung = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanUmsatzsteuer = Add(MarkDirtyOnEdit(new TextEdit()));
            tbAnlagenkonten = Add(MarkDirtyOnEdit(new TextEdit()));
            tbKontenplanAusgaben = Add(MarkDirtyOnEdit(new TextEdit()));
            Add(CreateButton(BtnKontenÜbernahmeClick));

            cbImportKontenplanTyp = new ComboBoxEdit();
            Add(CreateRow(cbImportKontenplanTyp,
                CreateButton(BtnImportKontenplanClick),
                CreateButton(BtnExportKontenplanClick)));

            ckAusgabenAlsoAuftrage = Add(MarkDirtyOnEdit(new CheckEdit()));
            Add(CreateLink(BtnGoToEaClick));

            #endregion

            #region Registrierkasse

            dpRegistrierkasse = new DocumentPanel();
            NewPage(dpRegistrierkasse);
            LgRegKassaType = new LayoutGroup();
            NewGroup(LgRegKassaType);
            LGRegKasseAustriaSettings = new LayoutGroup();
            LgRegKassaType.Items.Add(LGRegKasseAustriaSettings);
            group = LGRegKasseAustriaSettings;

            KassaMainDataControl = Add(new SelteFen.SubControls.KassaMainDataControl());
            KassaMainDataControl.EditValueChanged += TextEditMarkDirty;

            tbRegistrierkasseVorlagePfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbRegistrierkasseVorlagePfad,
                CreateButton(BtnSelectRegistrierkassenVorlagenVerzeichnisPfadClick)));

            tbRegistrierkasseKopftext = Add(new RtfTextControl());
            tbRegistrierkasseFusstext = Add(new RtfTextControl());
            tbRegistrierkasseKopftext.ContentChanged += RtfControlMarkDirty;
            tbRegistrierkasseFusstext.ContentChanged += RtfControlMarkDirty;
            tbRegKassaBezahlarten = Add(MarkDirtyOnEdit(new TextEdit()));
            tbRegKassenZahlGrund = Add(MarkDirtyOnEdit(new TextEdit()));
            tbRegKassenKontonummer = Add(MarkDirtyOnEdit(new TextEdit()));
            tbRegKassaKontoEntnahmen = Add(MarkDirtyOnEdit(new TextEdit()));
            chkRegKassenUseBarcode = Add(MarkDirtyOnEdit(new CheckEdit()));

            tbRegistrierkasseVorlagePfadEntnahme = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbRegistrierkasseVorlagePfadEntnahme,
                CreateButton(BtnSelectRegistrierkassenVorlagenVerzeichnisEntnahmePfadClick)));

            Add(CreateButton(BtnRegistrierkasseJahreswechselClick));
            Add(CreateLink(BtnGoToRegistrierkasseClick));
            Add(CreateButton(BtnShowRegisterKasseReportPreview));

            #endregion

            #region Amazon API

            dpAmazonAPI = new DocumentPanel();
            NewPage(dpAmazonAPI);
            for (int i = 0; i < 7; i++)
                Add(MarkDirtyOnEdit(new TextEdit()));
            CbMarketplaceIds = Add(MarkDirtyOnEdit(new ComboBoxEdit()));
            Add(CreateRow(CreateButton(ImportAWSSPAPICredentials), CreateButton(ExportAWSSPAPICredentials)));
            CbAmazonKopftext = Add(new ComboBox { DisplayMemberPath = "Name" });
            CbAmazonHaupttext = Add(new ComboBox { DisplayMemberPath = "Name" });
            CbAmazonExtratext2 = Add(new ComboBox { DisplayMemberPath = "Name" });
            CbAmazonSchlusstext = Add(new ComboBox { DisplayMemberPath = "Name" });

            #endregion

            #region Rechnungskreise

            dpRechnungskreis = new DocumentPanel();
            NewPage(dpRechnungskreis);
            Rk2Control = Add(new RechnungkreiseControl());
            Rk3Control = Add(new RechnungkreiseControl());
            Rk4Control = Add(new RechnungkreiseControl());
            Rk5Control = Add(new RechnungkreiseControl());
            Rk6Control = Add(new RechnungkreiseControl());
            Rk7Control = Add(new RechnungkreiseControl());
            Rk8Control = Add(new RechnungkreiseControl());
            Rk9Control = Add(new RechnungkreiseControl());
            Rk10Control = Add(new RechnungkreiseControl());
            WireRechnungkreis(Rk2Control, BtnRechnung2VorlageClick, BtnRechnung2EditClick, BtnRechnung2PreviewClick, Rechnung2ImportClick, BtnAddBildRechnung2Click, "2");
            WireRechnungkreis(Rk3Control, BtnRechnung3VorlageClick, BtnRechnung3EditClick, BtnRechnung3PreviewClick, Rechnung3ImportClick, BtnAddBildRechnung3Click, "3");
            WireRechnungkreis(Rk4Control, Rechnung4VorlageClick, BtnRechnung4EditClick, BtnRechnung4PreviewClick, Rechnung4ImportClick, BtnAddBildRechnung4Click, "4");
            WireRechnungkreis(Rk5Control, BtnRechnung5VorlageClick, BtnRechnung5EditClick, BtnRechnung5PreviewClick, BtnRechnung5ImportClick, BtnAddBildRechnung5Click, "5");
            WireRechnungkreis(Rk6Control, BtnRechnung6VorlageClick, BtnRechnung6EditClick, BtnRechnung6PreviewClick, BtnRechnung6ImportClick, BtnAddBildRechnung6Click, "6");
            WireRechnungkreis(Rk7Control, BtnRechnung7VorlageClick, BtnRechnung7EditClick, BtnRechnung7PreviewClick, BtnRechnung7ImportClick, BtnAddBildRechnung7Click, "7");
            WireRechnungkreis(Rk8Control, BtnRechnung8VorlageClick, BtnRechnung8EditClick, BtnRechnung8PreviewClick, BtnRechnung8ImportClick, BtnAddBildRechnung8Click, "8");
            WireRechnungkreis(Rk9Control, BtnRechnung9VorlageClick, BtnRechnung9EditClick, BtnRechnung9PreviewClick, BtnRechnung9ImportClick, BtnAddBildRechnung9Click, "9");
            WireRechnungkreis(Rk10Control, BtnRechnung10VorlageClick, BtnRechnung10EditClick, BtnRechnung10PreviewClick, BtnRechnung10ImportClick, BtnAddBildRechnung10Click, "10");

            #endregion

            #region E-Rechnung

            dpERechnung = new DocumentPanel();
            NewPage(dpERechnung);
            tbERechnungtext = Add(MarkDirtyOnEdit(new TextEdit()));
            tbBetreffERechnung = Add(MarkDirtyOnEdit(new TextEdit()));
            tbERechnungnummer = Add(MarkDirtyOnEdit(new TextEdit()));
            Add(MarkDirtyOnEdit(new TextEdit()));

            tbERechnungVorlagenPfad = MarkDirtyOnEdit(new TextEdit());
            Add(CreateRow(tbERechnungVorlagenPfad,
                CreateButton(BtnERechnungVorlageClick), CreateButton(ERechnungEditClick), CreateButton(ERechnungImportClick)));

            tbERechnungVerzeichnis = MarkDirtyOnEdit(new TextEdit());
            ERechnungClearBtn = CreateButton(BtnClearERechnungVerzeichnisPfadClick);
            Add(CreateRow(tbERechnungVerzeichnis, ERechnungClearBtn,
                CreateButton(BtnSelectERechnungVerzeichnisPfadClick),
                CreateButton(BtnOpenERechnungVerzeichnisPfadClick)));

            Add(MarkDirtyOnEdit(new CheckEdit()));

            #endregion

            #region Datev

            dpDatev = new DocumentPanel();
            NewPage(dpDatev);
            Add(MarkDirtyOnEdit(new DateEdit()));
            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(MarkDirtyOnEdit(new TextEdit()));
            Add(CreateRow(
                CreateButton(BtnShowEXTFTransactionLogClick),
                CreateButton(BtnDeleteEXTFTransactionLogClick)));

            #endregion

            footer.Children.Add(CreateButton(BtnSaveClick));
            Vorschau = new DokumentVorschauToolBar();
            Vorschau.EditVorlage += VorschauEditVorlage;
            Vorschau.SendMail += SendMailClick;
            footer.Children.Add(Vorschau);

            BindListboxFillValues();
            BindNamedEditors();
            BindRenamedEditors();
        }

        /// <summary>
        /// Hands the editor's New, Delete and Standard buttons to the screen's text handlers, and
        /// its content changes to OnRichTextOrTextBoxContentChanged, which sets the change flag of
        /// the editor that sent it.
        /// </summary>
        private void WireTextEditor(RichTextOrTextBoxEditorUc pEditor, RoutedEventHandler pNew,
            RoutedEventHandler pDelete, RoutedEventHandler pStandard)
        {
            pEditor.Create += pNew;
            pEditor.Delete += pDelete;
            pEditor.StandardClicked += pStandard;
            pEditor.RichTextContentChanged += OnRichTextOrTextBoxContentChanged;
            pEditor.TextBoxContentChanged += OnRichTextOrTextBoxContentChanged;
        }

        /// <summary>
        /// Hands one invoice series' template buttons to its handlers, marks the screen dirty on
        /// its edits, joins its fields two-way to the settings of that series and gives it a
        /// company and a logo control for the company data, logo and texts of that series.
        /// </summary>
        private void WireRechnungkreis(RechnungkreiseControl pControl, EventHandler<RoutedEventArgs> pVorlage,
            EventHandler<RoutedEventArgs> pEdit, EventHandler<RoutedEventArgs> pPreview,
            EventHandler<RoutedEventArgs> pImport, EventHandler<RoutedEventArgs> pAddBild, string pNummer)
        {
            pControl.RechnungVorlageClick += pVorlage;
            pControl.RechnungEditVorlageClick += pEdit;
            pControl.RechnungPreviewClick += pPreview;
            pControl.RechnungImportClick += pImport;
            pControl.ValueChanged += TextEditMarkDirty;
            pControl.SetBinding(RechnungkreiseControl.RkNameProperty, SettingBinding($"Rk{pNummer}Name", BindingMode.TwoWay));
            pControl.SetBinding(RechnungkreiseControl.RechnungNummerProperty, SettingBinding($"Rechnung{pNummer}nummer", BindingMode.TwoWay));
            pControl.SetBinding(RechnungkreiseControl.RechnungBetreffProperty, SettingBinding("BetreffRechnung" + pNummer, BindingMode.TwoWay));
            pControl.SetBinding(RechnungkreiseControl.RechnungTextProperty, SettingBinding($"Rechnung{pNummer}text", BindingMode.TwoWay));
            pControl.SetBinding(RechnungkreiseControl.WaehrungProperty, SettingBinding("Waehrung" + pNummer, BindingMode.TwoWay));
            pControl.SetBinding(RechnungkreiseControl.EmailSettingsProperty, SettingBinding("EmailSettingsRechnung" + pNummer, BindingMode.TwoWay, typeof(UserSettings)));
            pControl.SetBinding(RechnungkreiseControl.RechnungLagerProperty, SettingBinding("LagerRechnung" + pNummer, BindingMode.TwoWay));
            pControl.SetBinding(RechnungkreiseControl.RkShowInUmsatzübersichtProperty, SettingBinding($"Rk{pNummer}ShowInUmsatzübersicht", BindingMode.TwoWay));
            pControl.MandantControl = CreateMandantControl(pNummer);
            pControl.MandantLogoTexteControl = CreateLogoControl(pAddBild, pNummer);
        }

        /// <summary>
        /// Each company field is bound two-way to the AppSettings property of its name followed by
        /// pNummer ("" for the main company); the main company's DATEV numbers, which have no
        /// Mandant setting, to DatevBerater and DatevMandant.
        /// </summary>
        private MandantControl CreateMandantControl(string pNummer)
        {
            var vControl = new MandantControl();
            foreach (var vFeld in typeof(MandantControl).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
            {
                var vProperty = (DependencyProperty)vFeld.GetValue(null);
                var vName = vProperty.Name + pNummer;
                vControl.SetBinding(vProperty, SettingBinding(typeof(AppSettings).GetProperty(vName) != null ? vName : vName.Substring("Mandant".Length), BindingMode.TwoWay));
            }
            vControl.ValueChanged += TextEditMarkDirty;
            return vControl;
        }

        /// <summary>
        /// Binds each editor field whose name, without its prefix (tb, chk, ck, cb; tbDok stands
        /// for Dokument), is that of an AppSettings property, in any case, two-way to that setting.
        /// The account lists that the import fills line by line and Save stores joined with ";"
        /// stay with FillFromSettings and Save.
        /// </summary>
        private void BindNamedEditors()
        {
            var vKontenlisten = new[] { nameof(tbKontenplanErtragskontoEu0Prozent), nameof(tbKontenplanErtragskontoAusland0Prozent),
                nameof(tbKontenplanPrivat), nameof(tbKontenplanOffeneForderung), nameof(tbKontenplanVorsteuer),
                nameof(tbKontenplanUmsatzsteuer), nameof(tbAnlagenkonten), nameof(tbKontenplanAusgaben) };
            foreach (var vFeld in typeof(SettingsUserControl).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var vName = Regex.Replace(Regex.Replace(vFeld.Name, "^(tb|chk|ck|cb)", ""), "^Dok(?=Feld|Zahl|Datum)", "Dokument");
                var vSetting = typeof(AppSettings).GetProperty(vName, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (vSetting == null || Array.IndexOf(vKontenlisten, vFeld.Name) >= 0)
                    continue;
                if (vFeld.GetValue(this) is BaseEdit vEdit)
                    vEdit.SetBinding(BaseEdit.EditValueProperty, SettingBinding(vSetting.Name, BindingMode.TwoWay));
                else if (vFeld.GetValue(this) is TextBox vTextBox)
                    vTextBox.SetBinding(TextBox.TextProperty, SettingBinding(vSetting.Name, BindingMode.TwoWay));
            }
        }

        /// <summary>
        /// Binds the editors whose setting is spelled otherwise than their name two-way to that
        /// setting: the stock switches by their IsChecked, the others by their EditValue.
        /// </summary>
        private void BindRenamedEditors()
        {
            var vEditoren = new (Control Editor, string Setting)[]
            {
                (tbKundenummer, nameof(AppSettings.Kundennummer)),
                (tbVertragtext, nameof(AppSettings.VertragsNameVorlage)),
                (tbBetreffVertrag, nameof(AppSettings.VertragsBetreff)),
                (tbVertragnummer, nameof(AppSettings.VertragsNummer)),
                (tbBestellungtext, nameof(AppSettings.BestellungNameVorlage)),
                (tbMahnungtext, nameof(AppSettings.MahnungNameVorlage)),
                (tbBrieftext, nameof(AppSettings.BriefNameVorlage)),
                (tbWareneingangtext, nameof(AppSettings.WareneingangNameVorlage)),
                (tbOffenerAuftragtext, nameof(AppSettings.OffenerAuftragNameVorlage)),
                (ckAngebot, nameof(AppSettings.LagerAngebot)),
                (ckRechnung, nameof(AppSettings.LagerRechnung)),
                (ckAuftrag, nameof(AppSettings.LagerAuftrag)),
                (ckLieferschein, nameof(AppSettings.LagerLieferschein)),
                (ckGutschrift, nameof(AppSettings.LagerGutschrift)),
                (ckBestellungen, nameof(AppSettings.LagerBestellung)),
                (ckWareneingang, nameof(AppSettings.LagerWareneingang)),
                (chkBlog, nameof(AppSettings.OpenBlog)),
                (tbKontenplanSkonto, nameof(AppSettings.KontenplanOffeneSkonto)),
                (tbRegKassaKontoEntnahmen, nameof(AppSettings.RegKassenKontonummerEntnahme))
            };
            foreach (var (vEditor, vSetting) in vEditoren)
                vEditor.SetBinding(vEditor is CheckBox ? CheckBox.IsCheckedProperty : BaseEdit.EditValueProperty,
                    SettingBinding(vSetting, BindingMode.TwoWay));
        }

        /// <summary>
        /// Logo, header, sender and footer are bound two-way to AppSettings.Logo, Kopfzeile,
        /// Absender and Fusszeile followed by pNummer ("" for the main ones), so a chosen logo
        /// shows at once and the remove button's null reaches the setting.
        /// </summary>
        private MandantLogoTexteControl CreateLogoControl(EventHandler<RoutedEventArgs> pAddBild, string pNummer)
        {
            var vControl = new MandantLogoTexteControl();
            vControl.SetBinding(MandantLogoTexteControl.LogoProperty, SettingBinding("Logo" + pNummer, BindingMode.TwoWay));
            vControl.SetBinding(MandantLogoTexteControl.KopfzeileProperty, SettingBinding("Kopfzeile" + pNummer, BindingMode.TwoWay));
            vControl.SetBinding(MandantLogoTexteControl.AbsenderProperty, SettingBinding("Absender" + pNummer, BindingMode.TwoWay));
            vControl.SetBinding(MandantLogoTexteControl.FusszeileProperty, SettingBinding("Fusszeile" + pNummer, BindingMode.TwoWay));
            vControl.AddBildClick += pAddBild;
            vControl.DeleteBildClick += BtnDeleteBildClick;
            vControl.ValueChanged += RtfControlMarkDirty;
            return vControl;
        }

        /// <summary>
        /// A binding to the static AppSettings (or pSettings) property of that name; both raise
        /// StaticPropertyChanged, so the target follows every change of the setting.
        /// </summary>
        private static Binding SettingBinding(string pName, BindingMode pMode, Type pSettings = null)
        {
            return new Binding { Path = new PropertyPath("(0)", (pSettings ?? typeof(AppSettings)).GetProperty(pName)), Mode = pMode };
        }

        /// <summary>
        /// Returns the same instance so it can be nested inside Add and field assignments. It is an
        /// instance method because TextEditMarkDirty is, and each call adds one more subscription.
        /// </summary>
        private T MarkDirtyOnEdit<T>(T edit) where T : BaseEdit
        {
            edit.EditValueChanged += TextEditMarkDirty;
            return edit;
        }

        /// <summary>
        /// Constrained to ButtonBase so the same helper serves Button, RadioButton and CheckBox. It
        /// returns the argument with its type unchanged.
        /// </summary>
        private static T WithClick<T>(T button, RoutedEventHandler handler)
            where T : System.Windows.Controls.Primitives.ButtonBase
        {
            button.Click += handler;
            return button;
        }

        private static Button CreateButton(RoutedEventHandler handler)
        {
            return WithClick(new Button(), handler);
        }

        /// <summary>
        /// A Hyperlink is inline content, not a UIElement, so it is wrapped in a TextBlock before
        /// it can go through Add or CreateRow.
        /// </summary>
        private static TextBlock CreateLink(RoutedEventHandler handler)
        {
            var link = new Hyperlink();
            link.Click += handler;
            return new TextBlock(link);
        }

        /// <summary>
        /// Children appear left to right in argument order. A WPF element can have only one parent,
        /// so any element passed here must not also be added elsewhere.
        /// </summary>
        private static StackPanel CreateRow(params UIElement[] elements)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var element in elements)
                row.Children.Add(element);
            return row;
        }

        /// <summary>
        /// Each call appends one grid row and fills columns 0, 1 and 2 from the cells in order. For
        /// example, the fourth call gets row index 3, and its text, subject and number editors land
        /// in columns 0, 1 and 2.
        /// </summary>
        private static void AddNumberRow(Grid grid, RowDefinition row, params UIElement[] cells)
        {
            // The row must be added before Count is read, so that Count minus one is the index of
            // the row just added.
            grid.RowDefinitions.Add(row);
            int rowIndex = grid.RowDefinitions.Count - 1;
            for (int column = 0; column < cells.Length; column++)
            {
                Grid.SetRow(cells[column], rowIndex);
                Grid.SetColumn(cells[column], column);
                grid.Children.Add(cells[column]);
            }
        }

        #endregion
    }
}
