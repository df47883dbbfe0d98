/*
 * Edits the formatted text of one position, with the docking layout bound to that position. The OK
 * handler passes the edited and the current text to TexteDal, which returns the text record to
 * keep. Only if that record differs is RtfTextID repointed and DialogResult set to true, which
 * tells the caller to save. The other button just closes and leaves the position unchanged.
 */
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows.Localization;
using DevExpress.Xpf.Core;
using System;
using System.Windows;

namespace SelteFen.Windows
{
   public partial class RTFDetailWindow
   {
      public Position CurrentPos { get; set; }

      public RTFDetailWindow(Position pPosition)
      {
         CurrentPos = pPosition;

         InitializeComponent();
         // This needs the named control, which exists only after InitializeComponent.
         DockLayoutManager.DataContext = CurrentPos;
      }


//***********************************************************
      #region Event-Handler
      //***********************************************************
      private void BtnCancelClick(object pSender, RoutedEventArgs pE)
      {
          try
         {
            Close();
         }
         catch (Exception vEx)
         {
            vEx.HandleException();
            vEx.ShowExceptionMessageBox();
         }
      }


      //***********************************************************
      private void BtnOkClick(object pSender, RoutedEventArgs pE)
      {
         var vSaveNeeded = false;
         try
         {
            var vNewRtfText = rtfText.Text;
            var vOldRtfText = CurrentPos.RtfTextMem;
            var vText       = TexteDal.CreateNewAndTryToDeleteOldTextForPosition(vNewRtfText, vOldRtfText, CurrentPos);

            // A null result clears RtfTextID through vText?.ID.
            if (vText != vOldRtfText)
            {
               CurrentPos.RtfTextID = vText?.ID;
               vSaveNeeded = true;
            }

            if (vSaveNeeded)
               DialogResult = true;

            Close();
         }
         catch (Exception vEx)
         {
            vEx.HandleException();
            vEx.ShowExceptionMessageBox();
         }
      }
      #endregion
   }
}
