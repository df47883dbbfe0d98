/*
 * Code-behind for a read-only panel showing e-invoice data: it appends validation text, picks the
 * starting tab, and saves and restores the column layouts of three grids. SaveLayout and
 * RestoreLayout build each file path from the same file-name constant and the given ControlType,
 * so a layout comes back only when restored with the ControlType it was saved under.
 * ShowValidationTab is bound in the markup to the validation tab's visibility.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.UserControls;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaction logic for ERechnungXmlDataControl.xaml
    /// </summary>
    public partial class ERechnungXmlDataControl : UserControl
    {
        public ERechnungXmlDataControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// File names that Extensions.GetSettingsPath combines with a ControlType; save and restore
        /// both rely on these exact values.
        /// </summary>
        public const string GcRabatteSettingsK = "GcRabatteSettingsK.xml";
        public const string GcUstSettingsK = "GcUstSettingsK.xml";
        public const string GcPosSettingsK = "GcPosSettingsK.xml";

        public static readonly DependencyProperty ShowValidationTabProperty = DependencyProperty.Register(
            nameof(ShowValidationTab),
            typeof(bool),
            typeof(ERechnungXmlDataControl),
            new PropertyMetadata(false)
        );

        public bool ShowValidationTab
        {
            get { return (bool)GetValue(ShowValidationTabProperty); }
            set { SetValue(ShowValidationTabProperty, value); }
        }

        public void SetValidationTb(string pValidationTb)
        {
            // Text is appended rather than replaced, so repeated calls add to earlier results.
            TbValidationRes.Text += pValidationTb;
        }

        public void SetSelectedTab(bool pNeedToSetValidationTab)
        {
            // Index 0 is the validation group and 1 the seller group, following the tab order in
            // the markup.
            if (pNeedToSetValidationTab)
            {
                TabbedLayoutGroup.SelectedTabIndex = 0;
            }
            else
            {
                TabbedLayoutGroup.SelectedTabIndex = 1;
            }
        }

        public void SaveLayout(ControlType pControlType)
        {
            GcPos.SaveLayoutToXml(Extensions.GetSettingsPath(GcPosSettingsK, pControlType));
            GcUst.SaveLayoutToXml(Extensions.GetSettingsPath(GcUstSettingsK, pControlType));
            GcRabatte.SaveLayoutToXml(Extensions.GetSettingsPath(GcRabatteSettingsK, pControlType));
        }

        public void RestoreLayout(ControlType pControlType)
        {
            // With this setting off, stored files are ignored and the grids keep their
            // markup-defined columns.
            if (UserSettings.RestoreLayout)
            {
                Common.Dbg("ImportERechnung.RestoreLayoutFromXml 1");
                string posPath = Extensions.GetSettingsPath(GcPosSettingsK, pControlType);
                // Each file is checked separately, so a grid whose layout was never saved keeps
                // its default while the others are restored.
                if (File.Exists(posPath))
                {
                    GcPos.RestoreLayoutFromXml(posPath);
                }
                string ustPath = Extensions.GetSettingsPath(GcUstSettingsK, pControlType);
                if (File.Exists(ustPath))
                {
                    GcUst.RestoreLayoutFromXml(ustPath);
                }
                string rabattePath = Extensions.GetSettingsPath(GcRabatteSettingsK, pControlType);
                if (File.Exists(rabattePath))
                {
                    GcRabatte.RestoreLayoutFromXml(rabattePath);
                }
                Common.Dbg("ImportERechnung.RestoreLayoutFromXml 2");
            }
        }
    }
}
