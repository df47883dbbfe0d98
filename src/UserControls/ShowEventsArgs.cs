/*
 * Subclasses RoutedEventArgs so the request travels through WPF routed events, as plain mutable
 * fields the sender fills and handlers read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SelteFen.Konfig;

namespace SelteFen.UserControls
{
    public class ShowEventsArgs : RoutedEventArgs
    {
        // Allgemeine Variablen
        internal ControlType ControlType;
        public ControlAction Action;


        //Control von dem ich komme
        internal ControlType CallingControl;
        public int? CallingId;

        // Select Variablen:

        public int? SelectId;
        public int? OpenId;

        /// <summary>
        /// Null when no status filter is set; each nullable date below may likewise be missing.
        /// </summary>
        public List<DokumentStatus> DokumentStatuses;
        public DateTime? SelectedStartDate;
        public DateTime? SelectedEndDate;
    }
}
