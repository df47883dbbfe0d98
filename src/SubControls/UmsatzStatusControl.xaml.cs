/*
 * Counts documents and sums their gross amounts per payment status, then writes the results into
 * the panel's text blocks. A change of DataContext starts the calculation. The sorting into open,
 * due, paid and cancelled buckets runs on a worker task, and after the await the figures are
 * written on the calling UI thread. Documents whose status fits no bucket still count toward the
 * total row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SelteFen.DAL;

namespace SelteFen.SubControls
{
    public partial class UmsatzStatusControl
    {
        #region Initialisation

        public UmsatzStatusControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ermittelt die Anzahl der Dokumente je Status insgesamt
        /// </summary>
        public async Task CalculateAndDisplaySummen(IEnumerable<Dokument>? pDokument)
        {
            // Returns without touching the text blocks, so earlier figures stay on screen.
            if (pDokument is null)
            {
                return;
            }

            List<Dokument> offeneDokument = new();
            List<Dokument> faelligeDokument = new();
            List<Dokument> bezahlteDokument = new();
            List<Dokument> storniertDokument = new();

            // Materialised once, so the worker task and the later sums read the same snapshot.
            var vList = pDokument.ToList();

            // The bucket lists are filled only inside this task and read only after it completes.
            await Task.Run(() =>
            {

                foreach (Dokument vDokument in vList)
                {
                    // Status is compared as an int. Each pair maps a base status and its storno
                    // variant to one row; other values fall into no bucket.
                    switch (vDokument.Status)
                    {
                        case (int)EDokumentStatus.Neu:
                        case (int)EDokumentStatus.NeuZumStorno:
                            offeneDokument.Add(vDokument);
                            break;
                        case (int)EDokumentStatus.Fällig:
                        case (int)EDokumentStatus.FälligZumStorno:
                            faelligeDokument.Add(vDokument);
                            break;
                        case (int)EDokumentStatus.Bezahlt:
                        case (int)EDokumentStatus.BezahltZumStorno:
                            bezahlteDokument.Add(vDokument);
                            break;
                        case (int)EDokumentStatus.Storniert:
                        case (int)EDokumentStatus.Teilstorno:
                            storniertDokument.Add(vDokument);
                            break;

                    }
                }
            });

            // An empty bucket blanks both its count and its amount instead of showing zero. The
            // same rule applies to the three rows below.
            if (offeneDokument.Count > 0)
            {
                tbStatusOffenAnzahl.Text = $"{offeneDokument.Count:d}";
                tbStatusOffenText.Text = $"{offeneDokument.Sum(pX => pX.GesamtPreisBrutto):n2}";
            }
            else
            {
                tbStatusOffenAnzahl.Text = null;
                tbStatusOffenText.Text = null;
            }

            if (faelligeDokument.Count > 0)
            {
                tbStatusFaelligAnzahl.Text = $"{faelligeDokument.Count:d}";
                tbStatusFaelligText.Text = $"{faelligeDokument.Sum(pX => pX.GesamtPreisBrutto):n2}";
            }
            else
            {
                tbStatusFaelligAnzahl.Text = null;
                tbStatusFaelligText.Text = null;
            }

            if (bezahlteDokument.Count > 0)
            {
                tbStatusBezahltAnzahl.Text = $"{bezahlteDokument.Count:d}";
                tbStatusBezahltText.Text = $"{bezahlteDokument.Sum(pX => pX.GesamtPreisBrutto):n2}";
            }
            else
            {
                tbStatusBezahltAnzahl.Text = null;
                tbStatusBezahltText.Text = null;
            }

            if (storniertDokument.Count > 0)
            {
                tbStatusStorniertAnzahl.Text = $"{storniertDokument.Count:d}";
                tbStatusStorniertText.Text = $"{storniertDokument.Sum(pX => pX.GesamtPreisBrutto):n2}";
            }
            else
            {
                tbStatusStorniertAnzahl.Text = null;
                tbStatusStorniertText.Text = null;
            }

            // Example: documents with 100 (Neu), 50 (Bezahlt) and 20 (unlisted status) give Offen
            // 1/100.00, Bezahlt 1/50.00 and Gesamt 3/170.00, formatted with the current culture.
            tbStatusGesamtAnzahl.Text = $"{pDokument.Count():d}";
            tbStatusGesamtText.Text = $"{vList.Sum(pX => pX.GesamtPreisBrutto):n2}";
        }

        #endregion

        #region Eventhandler

        private async void UmsatzStatusControl_OnDataContextChanged(object pSender, DependencyPropertyChangedEventArgs pE)
        {
            // A DataContext of any type other than List<Dokument> becomes null here, which leaves
            // the previous figures in place.
            var vDomainObjectList = DataContext as List<Dokument>;

            await CalculateAndDisplaySummen(vDomainObjectList);
        }

        #endregion

    }
}
