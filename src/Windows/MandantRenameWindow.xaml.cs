using System;
using System.Collections.Generic;
using System.Windows;

namespace SelteFen.Windows
{
    /// <summary>
    /// Interaction logic for MandantRenameWindow.xaml
    /// </summary>
    public partial class MandantRenameWindow
    {

        #region ====== Properties ======

        private List<CompanyFileEntry> _companyList;

        /// <summary>
        /// Get the New mandant name.
        /// </summary>
        public string NewMandantName { get { return tbNewMandantName.Text; } }

        #endregion

        #region ====== Constructor ======

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="vList"></param>
        public MandantRenameWindow(List<CompanyFileEntry> vList)
        {
            _companyList = vList;

            InitializeComponent();
        }

        #endregion

        #region ====== Event methods ======

        /// <summary>
        /// If User clcik on ok button, then set as dialogresult with true.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!MandantCreateWindow.IsMandantNameRightForRegex(NewMandantName))
                {
                    return;
                }
                if (MandantCreateWindow.CheckCompanyNameAlreadyExists(_companyList, NewMandantName))
                {
                    return;
                }
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                Konfig.Common.HandleException(ex);
                Konfig.Common.ShowExceptionMessageBox(ex);
            }
        }
        /// <summary>
        /// If user click on Cancel button, then set dialog with false.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAbbruchClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion

    }
}
