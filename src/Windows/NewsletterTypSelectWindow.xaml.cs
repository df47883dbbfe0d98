/*
 * Dialog after a newsletter CSV import: lists the e-mail addresses read and asks which newsletter
 * state the matching customers get. OK sets SelectedNewsletterTyp (null for "Keine Angabe") and
 * closes with true; Abbrechen closes with false.
 */
using System.Collections.Generic;
using System.Windows;
using SelteFen.DAL;

namespace SelteFen.Windows
{
    public partial class NewsletterTypSelectWindow
    {
        public NewsletterTyp? SelectedNewsletterTyp { get; set; }

        public NewsletterTypSelectWindow(List<string> pEmails)
        {
            InitializeComponent();

            tbTitel.Text = pEmails.Count + " E-Mail";
            lbEmails.ItemsSource = pEmails;
        }

        private void BtnExitClick(object sender, RoutedEventArgs e)
        {
            if (rbAngemeldet.IsChecked == true)
                SelectedNewsletterTyp = NewsletterTyp.Angemeldet;
            else if (rbAbgemeldet.IsChecked == true)
                SelectedNewsletterTyp = NewsletterTyp.Abgemeldet;
            else
                SelectedNewsletterTyp = null;

            DialogResult = true;
        }

        private void BtnAbbruchClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
