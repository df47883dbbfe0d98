/*
 * Opens the import window with a WizardParameters object built from the chosen target (customers
 * or products) and navigates its frame to StartPage with that object. WizardParameters holds the
 * import settings: target, source kind (CSV or Excel), file path, delimiter and Excel sheet name.
 * PreviewDataPage reads the source settings from it to load the file. MapFieldsPage reads the
 * target from it to choose the field list and the import page.
 */
using DevExpress.Xpf.Core;
using SelteFen.Import.Localization;
using System.Windows.Controls;

namespace SelteFen.Import
{
    public partial class ImportWizard : DXWindow
    {
        private readonly WizardParameters parameters;

        public ImportWizard(WizardExportTarget pExportTarget)
        {
            Title = ImportPagesResource.ImportWizard;
            InitializeComponent();

            parameters = new WizardParameters(pExportTarget);

            StartPage vStartPage = new StartPage(parameters);
            _NavigationFrame.Navigate(vStartPage);
        }
    }




    public class WizardParameters
    {
        public WizardParameters(WizardExportTarget pExportType, WizardImportSource pImportSource)
        {
            ExportType = pExportType;
            ImportSource = pImportSource;
        }

        /// <summary>
        /// With this constructor, ImportSource keeps its default enum value and FilePath, Delimiter
        /// and ExcelTabName stay null until they are assigned.
        /// </summary>
        public WizardParameters(WizardExportTarget pExportType)
        {
            ExportType = pExportType;
        }

        public WizardExportTarget ExportType { get; set; }

        public WizardImportSource ImportSource { get; set; }
        
        public string FilePath { get; set; }
        
        public string Delimiter { get; set; }
        
        public string ExcelTabName { get; set; }
    }

    public class WizardReturnEventArgs
    {
        public WizardResult Result;

        public WizardReturnEventArgs(WizardResult wizardResult)
        {
            Result = wizardResult;
        }
    }
}
