/*
 * Lets the user edit a chain of adjustments on a Dokument and see the resulting totals as they
 * change. Init loads the stored amounts into fields and controls, splitting each value into a
 * magnitude in the edit box and a sign held by a +/- radio pair. Every user edit updates the
 * signed fields, then Calc writes them into the Dokument, lets it recompute and derives the
 * subtotals, and MapToControls renders them. Handlers ignore events from controls without keyboard
 * focus, so EditValue changes made in code do not re-enter them. OK writes amounts and captions
 * back, recalculates and saves the Dokument before closing.
 */
using SelteFen.DAL;
using SelteFen.Konfig;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using SelteFen.AppDataSettings;
using SelteFen.Windows.Localization;

namespace SelteFen.Windows;

/// <summary>
/// Interaktionslogik für RabattWindow.xaml
/// </summary>
public partial class RabattWindow
{
    /// <summary>
    /// Set only by Init, which must run before the window is shown, because Calc, MapToControls and
    /// the button handlers all dereference it.
    /// </summary>
    private Dokument _dokument = null!;

    internal decimal? USt { get; set; }

    /// <summary>
    /// Signed fraction, not a percentage number: 0.10 means +10% and appears as 10% through the p2
    /// mask. Null means no adjustment. It is applied to the article sum.
    /// </summary>
    internal decimal? Prozent { get; set; }

    /// <summary>
    /// Signed fraction applied to Zwischensumme2, so it works on the total left after the first
    /// percentage and the first fixed amount.
    /// </summary>
    internal decimal? Prozent2 { get; set; }

    /// <summary>
    /// Amount produced by Prozent in the current price mode, rounded to two decimals; Calc
    /// refreshes only the member that matches the mode.
    /// </summary>
    internal decimal? ProzentBetragBrutto { get; set; }

    internal decimal? ProzentBetragNetto { get; set; }

    internal decimal? Prozent2BetragBrutto { get; set; }

    internal decimal? Prozent2BetragNetto { get; set; }

    /// <summary>
    /// Subtotals of the chain: article sum plus the percentage amount, then plus the fixed amount,
    /// then plus the second percentage amount, then plus the second fixed amount.
    /// </summary>
    internal decimal? Zwischensumme { get; set; }

    internal decimal? Zwischensumme2 { get; set; }

    internal decimal? Zwischensumme3 { get; set; }

    internal decimal? Zwischensumme4 { get; set; }

    internal decimal? Zwischensumme4Netto { get; set; }

    /// <summary>
    /// Each fixed amount is kept in both gross and net form, converted through AnteilUst, so
    /// switching the price mode can show the other form without the user entering it again.
    /// </summary>
    internal decimal? FixbetragBrutto { get; set; }

    internal decimal? FixbetragNetto { get; set; }

    internal decimal? Fixbetrag2Brutto { get; set; }

    internal decimal? Fixbetrag2Netto { get; set; }

    internal decimal? Endsumme { get; set; }

    internal decimal? SummeNetto { get; set; }

    internal string? FixbetragText { get; set; }

    internal string? Fixbetrag2Text { get; set; }

    internal string? ProzentText { get; set; }

    internal string? Prozent2Text { get; set; }

    /// <summary>
    /// Signed fraction for the net-based deduction; the Dokument computes the resulting amount,
    /// which is read back as NettoAbschlagBetragCalc.
    /// </summary>
    internal decimal? ProzentNetto { get; set; }

    internal string? ProzentNettoText { get; set; }

    internal decimal? ZwischensummeNetto { get; set; }

    internal decimal? ZwischensummeUSt { get; set; }

    internal decimal? ZwischensummeBrutto { get; set; }

    /// <summary>
    /// Amount of the net-based deduction as computed by the Dokument, shown in the row after
    /// Brutto.
    /// </summary>
    internal decimal? ZwischensummeIRPF { get; set; }

    /// <summary>
    /// Net-to-gross ratio of the article totals. Gross becomes net by multiplying and net becomes
    /// gross by dividing: with net 1000 and gross 1190 the ratio is about 0.8403, so a gross fixed
    /// amount of -119 becomes a net -100.
    /// </summary>
    internal decimal? AnteilUst { get; set; }

    public RabattWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Loads state from pDokument. The order matters because Calc and MapToControls at the end read
    /// the radio buttons and fields that are set above them.
    /// </summary>
    internal void Init(Dokument pDokument)
    {
        var zeroDivisorResult = 1;
        _dokument = pDokument;
        // The ratio must exist before the fixed amounts below are converted between gross and net.
        AnteilUst = pDokument.ArtikelNetto.Divide(pDokument.ArtikelBrutto, zeroDivisorResult);
        USt = pDokument.ArtikelUst;
        Prozent = pDokument.ZuAbSchlagBetrag1;
        FixbetragText = pDokument.ZuAbSchlagText2;
        ProzentText = pDokument.ZuAbSchlagText1;
        Prozent2Text = pDokument.ZuAbSchlagText3;
        Fixbetrag2Text = pDokument.ZuAbSchlagText4;
        Prozent2 = pDokument.ZuAbSchlagBetrag3;
        // Edit boxes show only the magnitude; the sign is carried by the +/- radio buttons chosen
        // further down.
        tbProzent.EditValue = Prozent.ToAbsolute();
        tbProzent2.EditValue = Prozent2.ToAbsolute();
        // Stored amounts 2 and 4 count as gross when the document uses gross prices or has no
        // IstBrutto flag yet, and as net otherwise; the other form is derived through AnteilUst.
        if (pDokument.UseBruttoPreise || pDokument.IstBrutto is null)
        {
            FixbetragBrutto = pDokument.ZuAbSchlagBetrag2;
            FixbetragNetto = FixbetragBrutto * AnteilUst;

            Fixbetrag2Brutto = pDokument.ZuAbSchlagBetrag4;
            Fixbetrag2Netto = Fixbetrag2Brutto * AnteilUst;
        }
        else
        {
            FixbetragNetto = pDokument.ZuAbSchlagBetrag2;
            FixbetragBrutto = FixbetragNetto / AnteilUst;

            Fixbetrag2Netto = pDokument.ZuAbSchlagBetrag4;
            Fixbetrag2Brutto = Fixbetrag2Netto / AnteilUst;
        }
        tbFixbetrag.EditValue = (pDokument.UseBruttoPreise ? FixbetragBrutto : FixbetragNetto).ToAbsolute();
        tbFixbetrag2.EditValue = (pDokument.UseBruttoPreise ? Fixbetrag2Brutto : Fixbetrag2Netto).ToAbsolute();

        // Calc later reads rbPreiseBrutto to decide which branch runs, so the mode must be
        // selected before the first Calc.
        if (pDokument.UseBruttoPreise)
        {
            rbPreiseBrutto.IsChecked = pDokument.UseBruttoPreise;
        }
        else
        {
            rbPreiseNetto.IsChecked = true;
        }
        ProzentNettoText = pDokument.NettoAbSchlagText1;
        ProzentNetto = pDokument.NettoAbschlagBetrag;
        tbProzentNetto.EditValue = ProzentNetto.ToAbsolute();

        // Positive values select +, zero or negative values select -, and null leaves both buttons
        // unchecked, which the edit handlers then treat like +.
        if (Prozent is > 0)
        {
            rbProzentPlus.IsChecked = true;
        } 
        else if (Prozent is { })
        {
            rbProzentMinus.IsChecked = true;
        }

        if (Prozent2 is > 0)
        {
            rbProzent2Plus.IsChecked = true;
        }
        else if (Prozent2 is { })
        {
            rbProzent2Minus.IsChecked = true;
        }

        // The sign of the fixed amount is read from its gross form in either price mode.
        if (FixbetragBrutto is > 0)
        {
            rbFixbetragPlus.IsChecked = true;
        }
        else if (FixbetragBrutto is { })
        {
            rbFixbetragMinus.IsChecked = true;
        }

        if (Fixbetrag2Brutto is > 0)
        {
            rbFixbetrag2Plus.IsChecked = true;
        }
        else if (Fixbetrag2Brutto is { })
        {
            rbFixbetrag2Minus.IsChecked = true;
        }

        // A lifted comparison with null is false, and the second test also fails for null, so a
        // missing deduction leaves both buttons unchecked.
        if (ProzentNetto > 0)
        {
            rbProzentNettoPlus.IsChecked = true;
        }
        else if (ProzentNetto is { })
        {
            rbProzentNettoMinus.IsChecked = true;
        }

        // Caption lists come from settings or from existing documents; an empty stored caption
        // falls back to a default label.
        tbProzentText.ItemsSource = AppSettingsListBoxes.Rabattpercentages;
        if (string.IsNullOrWhiteSpace(ProzentText))
        {
            tbProzentText.Text = RabattWindowRes.Rabatt;
        }
        else
        {
            tbProzentText.Text = ProzentText;
        }

        tbProzent2Text.ItemsSource = AppData.GetZuAbSchlagProzent2(AppData.DokumentList);
        if (string.IsNullOrWhiteSpace(Prozent2Text))
        {
            tbProzent2Text.Text = RabattWindowRes.Rabatt;
        }
        else
        {
            tbProzent2Text.Text = Prozent2Text;
        }

        tbFixbetragText.ItemsSource = AppSettingsListBoxes.RabattfixBetrag;
        if (string.IsNullOrWhiteSpace(FixbetragText))
        {
            tbFixbetragText.Text = RabattWindowRes.Abschlag;
        }
        else
        {
            tbFixbetragText.Text = FixbetragText;
        }

        tbFixbetrag2Text.ItemsSource = AppData.GetZuAbSchlagBetrag2(AppData.DokumentList);
        if (string.IsNullOrWhiteSpace(Fixbetrag2Text))
        {
            tbFixbetrag2Text.Text = RabattWindowRes.Abschlag;
        }
        else
        {
            tbFixbetrag2Text.Text = Fixbetrag2Text;
        }


        // The caption of the net-based deduction falls back to the literal IRPF when none is
        // stored.
        tbProzentNettoText.ItemsSource = AppData.GetNettoAbschlagBetrag(AppData.DokumentList);
        if (string.IsNullOrWhiteSpace(ProzentNettoText))
        {
            tbProzentNettoText.Text = "IRPF";
        }
        else
        {
            tbProzentNettoText.Text = ProzentNettoText;
        }

        // Calc must run before MapToControls, which only renders the values that Calc computed.
        Calc();
        MapToControls();
        tbProzent.Focus();
    }

    /// <summary>
    /// Writes computed fields into the text blocks without calculating anything. The first block
    /// follows the price mode, while subtotals and totals are shown as Calc left them. Percentage
    /// amounts that are null or zero show an empty cell instead of a formatted zero.
    /// </summary>
    private void MapToControls()
    {
        if (rbPreiseBrutto.IsChecked.GetValueOrDefault(false))
        {
            tbArtikelsumme.Text = $"{_dokument.ArtikelBrutto:c2}";
            tbFixBetragVal.Text = $"{FixbetragBrutto:c2}";
            tbFixBetragVal2.Text = $"{Fixbetrag2Brutto:c2}";
            tbProzentVal.Text = ProzentBetragBrutto is { } && ProzentBetragBrutto != 0 ? $"{ProzentBetragBrutto:c2}" : null;
            tbProzent2Val.Text = Prozent2BetragBrutto is { } && Prozent2BetragBrutto != 0 ? $"{Prozent2BetragBrutto:c2}" : null;
        }
        else
        {
            tbArtikelsumme.Text = $"{_dokument.ArtikelNetto:c2}";
            tbFixBetragVal.Text = $"{FixbetragNetto:c2}";
            tbFixBetragVal2.Text = $"{Fixbetrag2Netto:c2}";
            tbProzentVal.Text = ProzentBetragNetto is { } && ProzentBetragNetto  != 0 ? $"{ProzentBetragNetto:c2}" : null;
            tbProzent2Val.Text = Prozent2BetragNetto is { } && Prozent2BetragNetto != 0 ?  $"{Prozent2BetragNetto:c2}" : null;
        }




        tbZwischensumme.Text = $"{Zwischensumme:c2}";
        tbZwischensumme2.Text = $"{Zwischensumme2:c2}";
        tbZwischensumme3.Text = $"{Zwischensumme3:c2}";
        tbZwischensumme4.Text = $"{Zwischensumme4:c2}";

        tbZwischensummeNetto.Text = $"{ZwischensummeNetto:c2}";
        tbZwischensummeUSt.Text = $"{ZwischensummeUSt:c2}";
        tbZwischensummeBrutto.Text = $"{ZwischensummeBrutto:c2}";
        tbZwischensummeIRPG.Text = $"{ZwischensummeIRPF:c2}";

        tbEndsumme.Text = $"{Endsumme:c2}";

    }

    /// <summary>
    /// Pushes the current signed values into the Dokument and calls CalcAll, then rebuilds the
    /// visible chain from the article sum in the chosen mode. Example: article sum 1000, Prozent
    /// 0.10 gives 100 and 1100, fixed -100 gives 1000, Prozent2 -0.05 gives -50 and 950, second
    /// fixed -50 gives 900. Null percentages count as 0 and null fixed amounts add nothing.
    /// </summary>
    internal void Calc()
    {
        _dokument.ZuAbSchlagBetrag1 = Prozent; // 10%
        _dokument.ZuAbSchlagBetrag3 = Prozent2; // -5%

        _dokument.NettoAbschlagBetrag = ProzentNetto;

        // IstBrutto is set before CalcAll so the Dokument computes with the amounts in the form
        // written just above.
        if (rbPreiseBrutto.IsChecked.GetValueOrDefault(false))
        {
            _dokument.ZuAbSchlagBetrag2 = FixbetragBrutto; // -100
            _dokument.ZuAbSchlagBetrag4 = Fixbetrag2Brutto; // -50

            _dokument.IstBrutto = true;
            _dokument.CalcAll();
            
            // 10% von 1.000
            ProzentBetragBrutto = (_dokument.ArtikelBrutto * (Prozent ?? 0)).RoundTo2Decimal();

            // 1.000 + 100
            Zwischensumme = _dokument.ArtikelBrutto + ProzentBetragBrutto;

            // 1.100 - 100
            Zwischensumme2 = (Zwischensumme ?? 0) + (FixbetragBrutto ?? 0);

            // The second percentage is taken of Zwischensumme2, not of the article sum, so it
            // compounds on the earlier adjustments.
            Prozent2BetragBrutto = (Zwischensumme2 * (Prozent2 ?? 0)).RoundTo2Decimal();

            // 1.000 + 100 - 50
            Zwischensumme3 = Zwischensumme2 + Prozent2BetragBrutto;

            // 1.050 - 50
            Zwischensumme4 = Zwischensumme3 + (Fixbetrag2Brutto ?? 0);

            // The Netto row comes from the Dokument's own result, not from Zwischensumme4.
            Zwischensumme4Netto = _dokument.Netto;
            ZwischensummeNetto = Zwischensumme4Netto;
        }
        else
        {
            _dokument.ZuAbSchlagBetrag2 =
                FixbetragNetto;
            _dokument.ZuAbSchlagBetrag4 =
                Fixbetrag2Netto;


            _dokument.IstBrutto = false;
            _dokument.CalcAll();

            // 10% von 1.000
            ProzentBetragNetto = (_dokument.ArtikelNetto * (Prozent ?? 0)).RoundTo2Decimal();

            // 1.000 + 100
            Zwischensumme = _dokument.ArtikelNetto + ProzentBetragNetto;

            // 1.100 - 100
            Zwischensumme2 = (Zwischensumme ?? 0) + (FixbetragNetto ?? 0);

            // In net mode the second percentage likewise applies to Zwischensumme2.
            Prozent2BetragNetto = (Zwischensumme2 * (Prozent2 ?? 0)).RoundTo2Decimal();

            // 1.000 + 100 - 50
            Zwischensumme3 = Zwischensumme2 + Prozent2BetragNetto;

            // 1.050 - 50
            Zwischensumme4 = Zwischensumme3 + (Fixbetrag2Netto ?? 0);

            Zwischensumme4Netto = _dokument.Netto;
            ZwischensummeNetto = Zwischensumme4Netto;
        }
        
        // In both modes the total rows are taken from the Dokument after CalcAll.
        ZwischensummeNetto = _dokument.Netto;
        ZwischensummeUSt = _dokument.GesamtUst;
        // The Brutto row leaves out the net-based deduction, which has its own row; Endsumme is
        // the Dokument's GesamtPreisBrutto.
        ZwischensummeBrutto = _dokument.Brutto - (_dokument.NettoAbschlagBetragCalc ?? 0);
        ZwischensummeIRPF = _dokument.NettoAbschlagBetragCalc;
        Endsumme = _dokument.GesamtPreisBrutto;
    }

    /// <summary>
    /// Captions are kept only for adjustments that have an amount, so a cleared amount also clears
    /// its stored caption. Amounts are written in the form that matches the price mode, and the
    /// Dokument is recalculated and saved. DialogResult becomes true only after the save succeeds,
    /// so on an exception the window stays open and the error is shown.
    /// </summary>
    private async void BtnExitClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            ProzentText = Prozent is {} ? tbProzentText.Text : null;
            // The null test uses the gross form even in net mode; the handlers set or clear both
            // forms together.
            FixbetragText = FixbetragBrutto is {} ? tbFixbetragText.Text : null;
            Prozent2Text =  Prozent2 is {} ? tbProzent2Text.Text : null;
            Fixbetrag2Text = Fixbetrag2Brutto is {} ? tbFixbetrag2Text.Text : null;
            ProzentNettoText =  ProzentNetto is {} ? tbProzentNettoText.Text : null;

            _dokument.ZuAbSchlagBetrag1 = Prozent;
            _dokument.ZuAbSchlagText1 = ProzentText;
            _dokument.ZuAbSchlagText2 = FixbetragText;

            _dokument.ZuAbSchlagBetrag3 = Prozent2;
            _dokument.ZuAbSchlagText3 = Prozent2Text;
            _dokument.ZuAbSchlagText4 = Fixbetrag2Text;

            _dokument.NettoAbschlagBetrag = ProzentNetto;
            _dokument.NettoAbSchlagText1 = ProzentNettoText;

            if (rbPreiseBrutto.IsChecked.GetValueOrDefault(false))
            {
                _dokument.IstBrutto = true;
                _dokument.ZuAbSchlagBetrag2 = FixbetragBrutto;
                _dokument.ZuAbSchlagBetrag4 = Fixbetrag2Brutto;
            }
            else
            {
                _dokument.IstBrutto = false;
                _dokument.ZuAbSchlagBetrag2 = FixbetragNetto;
                _dokument.ZuAbSchlagBetrag4 = Fixbetrag2Netto;
            }

            _dokument.Calc();

            // Awaited, so the dialog closes only once the update has completed.
            await DokumentDal.UpdateAsync(_dokument);

            DialogResult = true;
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Closes with false and saves nothing. Values that Calc already wrote into the Dokument object
    /// during editing are not reset here.
    /// </summary>
    private void BtnAbbruchClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            DialogResult = false;
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Takes a typed value. The focus guard drops changes made in code, such as those from Init or
    /// from a cleared caption. The entry is treated as a magnitude and gets the sign of the +/-
    /// pair, so a negative entry with + selected is stored as positive.
    /// </summary>
    private void tbProzent_EditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            Prozent = pE.NewValue.ToDecimal();
            if (rbProzentMinus.IsChecked.GetValueOrDefault(false))
            {
                if (Prozent > 0)
                {
                    Prozent = -Prozent;
                }
            }
            else
            {
                if (Prozent < 0)
                {
                    Prozent = -Prozent;
                }
            }

            // Every change ends with the same pair of calls: Calc, then MapToControls.
            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Clearing the caption removes the first percentage and empties its box;
    /// tbProzent_EditValueChanged ignores that change because focus is in the combo box. A
    /// non-empty caption only triggers a recalculation.
    /// </summary>
    private void tbProzentText_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }


            if (string.IsNullOrWhiteSpace(tbProzentText.Text))
            {
                Prozent = null;
                tbProzent.EditValue = null;
            }
           
            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Stores the typed value in the form of the current price mode, signs it from the +/- pair,
    /// then derives the other form.
    /// </summary>
    private void tbFixbetrag_EditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (rbPreiseBrutto.IsChecked.GetValueOrDefault(false))
            {
                FixbetragBrutto = pE.NewValue.ToDecimal();
                if (rbFixbetragMinus.IsChecked.GetValueOrDefault(false))
                {
                    if (FixbetragBrutto > 0)
                    {
                        FixbetragBrutto = -FixbetragBrutto;
                    }
                }
                else
                {
                    if (FixbetragBrutto < 0)
                    {
                        FixbetragBrutto = -FixbetragBrutto;
                    }
                }

                // Keeping net in step matters for RbPreiseClick and for saving in net mode.
                FixbetragNetto = FixbetragBrutto * AnteilUst;
            }
            else
            {
                FixbetragNetto = pE.NewValue.ToDecimal();
                if (rbFixbetragMinus.IsChecked.GetValueOrDefault(false))
                {
                    if (FixbetragNetto > 0)
                    {
                        FixbetragNetto = -FixbetragNetto;
                    }
                }
                else
                {
                    if (FixbetragNetto < 0)
                    {
                        FixbetragNetto = -FixbetragNetto;
                    }
                }

                // Net becomes gross by dividing: at a ratio of about 0.8403, a net -100 gives a
                // gross of about -119.
                FixbetragBrutto = FixbetragNetto / AnteilUst;
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Clearing the caption drops both forms of the first fixed amount and empties its box.
    /// </summary>
    private void tbFixbetragText_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tbFixbetragText.Text))
            {
                FixbetragBrutto = null;
                FixbetragNetto = null;
                tbFixbetrag.EditValue = null;
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Has no focus guard, so it always recalculates in the new mode. Afterwards the fixed-amount
    /// boxes are refilled with the magnitude in the new form, so -119 gross shows as 100 net at a
    /// ratio of about 0.8403; the handlers of those boxes ignore these changes through their focus
    /// guard. The wait cursor is reset in finally even when Calc throws.
    /// </summary>
    private void RbPreiseClick(object pSender, RoutedEventArgs pE)
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;

            Calc();
            MapToControls();

            if (rbPreiseBrutto.IsChecked.GetValueOrDefault(false))
            {
                tbFixbetrag.EditValue = FixbetragBrutto.ToAbsolute();
                tbFixbetrag2.EditValue = Fixbetrag2Brutto.ToAbsolute();
            }
            else
            {
                tbFixbetrag.EditValue = FixbetragNetto.ToAbsolute();
                tbFixbetrag2.EditValue = Fixbetrag2Netto.ToAbsolute();
            }
            
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// Shared by the + and - buttons of both the first percentage row and the first fixed-amount
    /// row, so it re-signs both values from their pairs; null values stay null.
    /// </summary>
    private void rbProzente_Click(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (rbProzentMinus.IsChecked.GetValueOrDefault(false))
            {
                if (null != Prozent)
                {
                    Prozent = -Math.Abs(Prozent.Value);
                }
            }
            else
            {
                if (null != Prozent)
                {
                    Prozent = Math.Abs(Prozent.Value);
                }
            }

            if (rbFixbetragMinus.IsChecked.GetValueOrDefault(false))
            {
                if (null != FixbetragBrutto)
                {
                    FixbetragBrutto = -Math.Abs(FixbetragBrutto.Value);
                    // Net is recomputed from gross in either price mode.
                    FixbetragNetto = FixbetragBrutto * AnteilUst;
                }
            }
            else
            {
                if (null != FixbetragBrutto)
                {
                    FixbetragBrutto = Math.Abs(FixbetragBrutto.Value);
                    FixbetragNetto = FixbetragBrutto * AnteilUst;
                }
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Applies the same re-signing to the second percentage row and the second fixed-amount row,
    /// which share this handler.
    /// </summary>
    private void rbProzente2_Click(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (rbProzent2Minus.IsChecked.GetValueOrDefault(false))
            {
                if (null != Prozent2)
                {
                    Prozent2 = -Math.Abs(Prozent2.Value);
                }
            }
            else
            {
                if (null != Prozent2)
                {
                    Prozent2 = Math.Abs(Prozent2.Value);
                }
            }

            if (rbFixbetrag2Minus.IsChecked.GetValueOrDefault(false))
            {
                if (null != Fixbetrag2Brutto)
                {
                    Fixbetrag2Brutto = -Math.Abs(Fixbetrag2Brutto.Value);
                    Fixbetrag2Netto = Fixbetrag2Brutto * AnteilUst;
                }
            }
            else
            {
                if (null != Fixbetrag2Brutto)
                {
                    Fixbetrag2Brutto = Math.Abs(Fixbetrag2Brutto.Value);
                    Fixbetrag2Netto = Fixbetrag2Brutto * AnteilUst;
                }
            }


            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Works like tbFixbetrag_EditValueChanged but for the second fixed amount, which is added
    /// after the second percentage.
    /// </summary>
    private void tbFixbetrag2_EditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (rbPreiseBrutto.IsChecked.GetValueOrDefault(false))
            {
                Fixbetrag2Brutto = pE.NewValue.ToDecimal();
                if (rbFixbetrag2Minus.IsChecked.GetValueOrDefault(false))
                {
                    if (Fixbetrag2Brutto > 0)
                    {
                        Fixbetrag2Brutto = -Fixbetrag2Brutto;
                    }
                }
                else
                {
                    if (Fixbetrag2Brutto < 0)
                    {
                        Fixbetrag2Brutto = -Fixbetrag2Brutto;
                    }
                }
                Fixbetrag2Netto = Fixbetrag2Brutto * AnteilUst;
            }
            else
            {
                Fixbetrag2Netto = pE.NewValue.ToDecimal();
                if (rbFixbetrag2Minus.IsChecked.GetValueOrDefault(false))
                {
                    if (Fixbetrag2Netto > 0)
                    {
                        Fixbetrag2Netto = -Fixbetrag2Netto;
                    }
                }
                else
                {
                    if (Fixbetrag2Netto < 0)
                    {
                        Fixbetrag2Netto = -Fixbetrag2Netto;
                    }
                }

                Fixbetrag2Brutto = Fixbetrag2Netto / AnteilUst;
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Clearing the caption drops both forms of the second fixed amount and empties its box.
    /// </summary>
    private void tbFixbetrag2Text_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tbFixbetrag2Text.Text))
            {

                Fixbetrag2Brutto = null;
                Fixbetrag2Netto = null;
                tbFixbetrag2.EditValue = null;
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Clearing the caption removes the second percentage and empties its box; a non-empty caption
    /// only recalculates.
    /// </summary>
    private void tbProzent2Text_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }


            if (string.IsNullOrWhiteSpace(tbProzent2Text.Text))
            {
                Prozent2 = null;
                tbProzent2.EditValue = null;
            }



            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Uses the same sign handling as the first percentage; the value becomes the percentage
    /// applied to Zwischensumme2.
    /// </summary>
    private void tbProzent2_EditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            Prozent2 = pE.NewValue.ToDecimal();
            if (rbProzent2Minus.IsChecked.GetValueOrDefault(false))
            {
                if (Prozent2 > 0)
                {
                    Prozent2 = -Prozent2;
                }
            }
            else
            {
                if (Prozent2 < 0)
                {
                    Prozent2 = -Prozent2;
                }
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Re-signs the net-based deduction from its +/- pair; these buttons change only this one
    /// value.
    /// </summary>
    private void rbProzentNetto_Click(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (rbProzentNettoMinus.IsChecked.GetValueOrDefault(false))
            {
                if (null != ProzentNetto)
                {
                    ProzentNetto = -Math.Abs(ProzentNetto.Value);
                }
            }
            else
            {
                if (null != ProzentNetto)
                {
                    ProzentNetto = Math.Abs(ProzentNetto.Value);
                }
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Unlike the other edit handlers, this one checks the control text for an empty box and then
    /// uses null instead of a parsed value. Sign comparisons with null are false, so null stays
    /// null.
    /// </summary>
    private void tbProzentNetto_EditValueChanged(object pSender, DevExpress.Xpf.Editors.EditValueChangedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tbProzentNetto.Text))
            {
                ProzentNetto = null;
            }
            else
            {
                ProzentNetto = pE.NewValue.ToDecimal();
            }

            if (rbProzentNettoMinus.IsChecked.GetValueOrDefault(false))
            {
                if (ProzentNetto > 0)
                {
                    ProzentNetto = -ProzentNetto;
                }
            }
            else
            {
                if (ProzentNetto < 0)
                {
                    ProzentNetto = -ProzentNetto;
                }
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }

    /// <summary>
    /// Clearing the caption removes the net-based deduction and empties its box.
    /// </summary>
    private void tbProzentNettoText_SelectedIndexChanged(object pSender, RoutedEventArgs pE)
    {
        try
        {
            if (pSender is UIElement element && !element.IsKeyboardFocusWithin)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(tbProzentNettoText.Text))
            {
                ProzentNetto = null;
                tbProzentNetto.EditValue = null;
            }

            Calc();
            MapToControls();
        }
        catch (Exception ex)
        {
            ex.HandleException();
            ex.ShowExceptionMessageBox();
        }
    }
}
