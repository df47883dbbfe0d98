/*
 * Shows progress for a long-running conversion and can be cancelled from it. The percentage, row
 * status, error count and error text are bindable properties that raise PropertyChanged, and the
 * window binds to itself, so the XAML refreshes whenever a caller sets them. Callers push progress
 * through the update methods and report failures through AppendToExceptions. Cancelling goes
 * through a CancellationTokenSource that the caller assigns. When the work ends,
 * CloseWindowOrHideIfErrors either closes the window or reopens it modally so the collected errors
 * can be read.
 */
using System;
using System.Threading;
using System.Windows;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Controls;

namespace SelteFen.Windows
{
    /// <summary>
    /// Interaction logic for ConverterLoadingWindow.xaml
    /// </summary>
    public partial class ConverterLoadingWindow : INotifyPropertyChanged
    {
        private decimal _loadingPercentageValue;
        public decimal LoadingPercentageValue
        {
            get => _loadingPercentageValue;
            set
            {
                _loadingPercentageValue = value;
                OnPropertyChanged();
            }
        }

        private string _rowsStatus;
        public string RowsStatus
        {
            get => _rowsStatus;
            set
            {
                _rowsStatus = value;
                OnPropertyChanged();
            }
        }
        
        private int _noOfErrors;
        public int NoOfErrors
        {
            get => _noOfErrors;
            set
            {
                _noOfErrors = value;
                OnPropertyChanged();
            }
        }

        private string _errorText;
        public string ErrorText
        {
            get => _errorText;
            set
            {
                _errorText = value;
                OnPropertyChanged();
            }
        }
        

        public CancellationTokenSource CancellationTokenSource { get; set; }
        
        public ConverterLoadingWindow()
        {
            InitializeComponent();

            // Application.Current can be null, hence the null-conditional; the owner is only set
            // when the main window is a MainWindow.
            var vWindow = Application.Current?.MainWindow;

            try
            {
                if (vWindow is MainWindow)
                {
                    Owner = vWindow;
                }
            }
            catch (Exception vE)
            {
                Konfig.Common.HandleException(vE, true, "Window type: " + vWindow?.GetType());
            }

            // Set after InitializeComponent so the bindings resolve against this window's own
            // properties.
            DataContext = this;
        }
        
        private void BtnCancelClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // Cancellation only signals the token; the work observing it decides when to stop.
                // If the caller never assigned the source, the resulting exception goes to
                // HandleException.
                CancellationTokenSource.Cancel();
            }
            catch (Exception vE)
            {
                Konfig.Common.HandleException(vE);
            }
        }

        public void UpdateParameters(string pRowsStatus, decimal? pPercentage = null)
        {
            RowsStatus = pRowsStatus;

            // A null percentage leaves the bar where it is, so callers can update only the status
            // text.
            if (pPercentage != null)
            {   
               LoadingPercentageValue = pPercentage.Value;
            }
        }

        public void UpdatePerc(decimal pPercentage)
        {
            LoadingPercentageValue = pPercentage;
        }

        public void UpdateStatusAndPerc(string pRowsStatus, decimal? pPercentage = null)
        {
            RowsStatus = pRowsStatus;

            if (pPercentage != null)
            {
                UpdatePerc(pPercentage.Value);
            }
        }

        #region INotify OnPropertyChange members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the property name, so the RowsStatus setter raises
        /// "RowsStatus" without passing it.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string pPropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion

        public void AppendToExceptions(string pExceptionMessage)
        {
            // The visibility change is marshalled through the dispatcher so this method can be
            // called from a worker thread; the property updates below raise PropertyChanged on the
            // calling thread.
            Application.Current.Dispatcher.Invoke(() => { this.ErrorGrid.Visibility = Visibility.Visible; });

            NoOfErrors++;
            // A newline is added only between messages: "A" then "B" yields "A", newline, "B".
            if (!String.IsNullOrEmpty(ErrorText))
            {
                ErrorText += Environment.NewLine;
            }

            ErrorText += pExceptionMessage;
        }

        public void HideAbbruchBtnAndShowBeendenBtn()
        {
            BtnCancel.Visibility = Visibility.Hidden;
            BtnClose.Visibility = Visibility.Visible;
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void CloseWindowOrHideIfErrors()
        {
            // ShowDialog can only be called on a hidden window, so the window is hidden first. The
            // buttons are then swapped so the user dismisses it with Close, and the caller blocks
            // until that happens.
            if (NoOfErrors > 0)
            {
                Hide();
                HideAbbruchBtnAndShowBeendenBtn();
                ShowDialog();
            }
            else
            {
                Close();
            }
        }
    }
}
