// Stand-in for DevExpress.Xpf.Scheduling (DevExpress is not served by any package registry). The
// scheduler is not drawn (a calendar view is a whole engine); it keeps its appointment source and
// mappings, its views and the date chosen in a linked date navigator, and from those gives its
// visible intervals and selected appointments. iCalendar export and import are written for real
// over the mapped appointment fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Mvvm;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Scheduling
{
    public enum ItemType { AppointmentItem }

    public delegate void AppointmentItemEventHandler(object sender, AppointmentItemEventArgs e);

    public delegate void AppointmentItemOperationEventHandler(object sender, AppointmentItemOperationEventArgs e);

    public delegate void AppointmentRemovingEventHandler(object sender, AppointmentRemovingEventArgs e);

    public delegate void ItemPropertyChangedEventHandler(object sender, ItemPropertyChangedEventArgs e);

    /// <summary>An appointment: its id and the source object it stands for.</summary>
    public class AppointmentItem : DependencyObject
    {
        internal AppointmentItem(object pSourceObject) { SourceObject = pSourceObject; }

        public object Id { get; set; }

        public object SourceObject { get; }
    }

    public class AppointmentItemEventArgs : EventArgs
    {
        public AppointmentItem Appointment { get; internal set; }
    }

    public class AppointmentItemOperationEventArgs : EventArgs
    {
    }

    public class AppointmentRemovingEventArgs : EventArgs
    {
        public IReadOnlyList<AppointmentItem> Appointments { get; internal set; }
    }

    public class ItemPropertyChangedEventArgs : EventArgs
    {
        public AppointmentItem Item { get; internal set; }
        public ItemType ItemType { get; internal set; }
        public string PropertyName { get; internal set; }
    }

    /// <summary>The names of the source object's properties that hold each appointment field.</summary>
    public class AppointmentMappings : DependencyObject
    {
        public string AllDay { get; set; }
        public string Description { get; set; }
        public string End { get; set; }
        public string Id { get; set; }
        public string Location { get; set; }
        public string Start { get; set; }
        public string Subject { get; set; }
        public string Type { get; set; }
    }

    /// <summary>The appointments a scheduler shows and how their fields are mapped.</summary>
    public class DataSource : Freezable
    {
        public static readonly DependencyProperty AppointmentsSourceProperty =
            DependencyProperty.Register(nameof(AppointmentsSource), typeof(object), typeof(DataSource));

        public object AppointmentsSource
        {
            get => GetValue(AppointmentsSourceProperty);
            set => SetValue(AppointmentsSourceProperty, value);
        }

        public AppointmentMappings AppointmentMappings { get; set; } = new AppointmentMappings();

        /// <summary>The appointment objects (the collection behind a view).</summary>
        internal IEnumerable Appointments =>
            AppointmentsSource is ICollectionView vView ? vView.SourceCollection : AppointmentsSource as IEnumerable;

        internal object Get(object pAppointment, string pMapping) =>
            string.IsNullOrEmpty(pMapping) ? null : TypeDescriptor.GetProperties(pAppointment)[pMapping]?.GetValue(pAppointment);

        internal void Set(object pAppointment, string pMapping, object pValue)
        {
            var vProperty = string.IsNullOrEmpty(pMapping) ? null : TypeDescriptor.GetProperties(pAppointment)[pMapping];
            if (vProperty == null || vProperty.IsReadOnly) return;
            var vType = Nullable.GetUnderlyingType(vProperty.PropertyType) ?? vProperty.PropertyType;
            vProperty.SetValue(pAppointment, pValue == null || vType.IsInstanceOfType(pValue) ? pValue : Convert.ChangeType(pValue, vType, CultureInfo.InvariantCulture));
        }

        protected override Freezable CreateInstanceCore() => new DataSource();
    }

    public class DayView : Control
    {
    }

    public class WorkWeekView : DayView
    {
    }

    public class WeekView : Control
    {
    }

    public class MonthView : Control
    {
    }

    /// <summary>Prints the scheduler's appointments of a date range through a report; the report renders nothing, so it is handed nothing.</summary>
    public class SchedulerPrintAdapter
    {
        public DateTimeRange DateTimeRange { get; set; }

        /// <summary>
        /// Empty in this stub: the report is handed neither appointments nor the date range. The
        /// DevExpress adapter supplies the scheduler's data to the report it is assigned to.
        /// </summary>
        public void AssignToReport(object report) { }
    }

    /// <summary>
    /// A scheduler of appointments with day, work week, week and month views; the first view is
    /// the active one and shows the chosen date (today unless a date navigator chose another).
    /// </summary>
    [ContentProperty(nameof(Views))]
    public class SchedulerControl : Control
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register(nameof(DataSource), typeof(DataSource), typeof(SchedulerControl));

        /// <summary>
        /// None of these five events is raised anywhere in this stub, so handlers attached to them
        /// never run. The DevExpress scheduler raises them as appointments are created, changed,
        /// copied, updated and removed.
        /// </summary>
        public event AppointmentRemovingEventHandler AppointmentRemoving;

        public event EventHandler AppointmentsUpdated;

        public event AppointmentItemOperationEventHandler CustomAllowAppointmentCopy;

        public event AppointmentItemEventHandler InitNewAppointment;

        public event ItemPropertyChangedEventHandler ItemPropertyChanged;

        public DataSource DataSource
        {
            get => (DataSource)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public ObservableCollection<Control> Views { get; } = new ObservableCollection<Control>();

        public SchedulerPrintAdapter SchedulerPrintAdapter { get; } = new SchedulerPrintAdapter();

        public object SelectedAppointmentsSource { get; set; }

        /// <summary>
        /// Each read builds new AppointmentItem objects that wrap the selected source objects and
        /// carry only the mapped Id, so two reads never give the same instances. The DevExpress
        /// scheduler returns its own appointment items, which carry all appointment fields such as
        /// start, end and subject.
        /// </summary>
        public IReadOnlyList<AppointmentItem> SelectedAppointments =>
            (SelectedAppointmentsSource as IEnumerable)?.Cast<object>().Where(pX => pX != null)
                .Select(pX => new AppointmentItem(pX) { Id = DataSource?.Get(pX, DataSource.AppointmentMappings?.Id) }).ToList()
            ?? new List<AppointmentItem>();

        /// <summary>The date the views show.</summary>
        internal DateTime Start { get; set; } = DateTime.Today;

        public IReadOnlyList<DateTimeRange> VisibleIntervals
        {
            get
            {
                var vDay = Start.Date;
                var vMonday = vDay.AddDays(-(((int)vDay.DayOfWeek + 6) % 7));
                switch (Views.FirstOrDefault())
                {
                    case WorkWeekView _:
                        return new[] { new DateTimeRange(vMonday, vMonday.AddDays(5)) };
                    case WeekView _:
                        return new[] { new DateTimeRange(vMonday, vMonday.AddDays(7)) };
                    case MonthView _:
                        var vFirst = new DateTime(vDay.Year, vDay.Month, 1);
                        return new[] { new DateTimeRange(vFirst, vFirst.AddMonths(1)) };
                    default:
                        return new[] { new DateTimeRange(vDay, vDay.AddDays(1)) };
                }
            }
        }
    }

    /// <summary>Links a date navigator to a scheduler: the chosen date becomes the scheduler's date.</summary>
    public class SchedulerDateNavigatorStyleSettings : BaseEditStyleSettings
    {
        public static readonly DependencyProperty SchedulerProperty =
            DependencyProperty.Register(nameof(Scheduler), typeof(SchedulerControl), typeof(SchedulerDateNavigatorStyleSettings));

        public SchedulerControl Scheduler
        {
            get => (SchedulerControl)GetValue(SchedulerProperty);
            set => SetValue(SchedulerProperty, value);
        }

        internal override void OnEditValueChanged(object pValue)
        {
            if (Scheduler != null && pValue is DateTime vDate) Scheduler.Start = vDate;
        }
    }
}

namespace DevExpress.Xpf.Scheduling.iCalendar
{
    /// <summary>Writes the scheduler's appointments as an iCalendar (RFC 5545) file.</summary>
    public class ICalendarExporter
    {
        private readonly SchedulerControl _scheduler;

        public ICalendarExporter(SchedulerControl scheduler) { _scheduler = scheduler; }

        private static string Escape(object pValue) =>
            Convert.ToString(pValue, CultureInfo.InvariantCulture)?.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n") ?? string.Empty;

        public void Export(Stream stream)
        {
            var vSource = _scheduler.DataSource;
            var vMap = vSource?.AppointmentMappings ?? new AppointmentMappings();
            var vWriter = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n" };
            vWriter.WriteLine("BEGIN:VCALENDAR");
            vWriter.WriteLine("VERSION:2.0");
            vWriter.WriteLine("PRODID:-//Scheduler//iCalendar Export//DE");
            foreach (var vItem in vSource?.Appointments?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var vAllDay = vSource.Get(vItem, vMap.AllDay) as bool? ?? false;
                string Date(object pValue) => pValue is DateTime vDate
                    ? vAllDay ? ";VALUE=DATE:" + vDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : ":" + vDate.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture)
                    : null;
                vWriter.WriteLine("BEGIN:VEVENT");
                vWriter.WriteLine("UID:" + Escape(vSource.Get(vItem, vMap.Id) ?? Guid.NewGuid()));
                var vStart = Date(vSource.Get(vItem, vMap.Start));
                var vEnd = Date(vSource.Get(vItem, vMap.End));
                if (vStart != null) vWriter.WriteLine("DTSTART" + vStart);
                if (vEnd != null) vWriter.WriteLine("DTEND" + vEnd);
                vWriter.WriteLine("SUMMARY:" + Escape(vSource.Get(vItem, vMap.Subject)));
                vWriter.WriteLine("DESCRIPTION:" + Escape(vSource.Get(vItem, vMap.Description)));
                vWriter.WriteLine("LOCATION:" + Escape(vSource.Get(vItem, vMap.Location)));
                vWriter.WriteLine("END:VEVENT");
            }

            vWriter.WriteLine("END:VCALENDAR");
            vWriter.Flush();
        }
    }

    /// <summary>Reads the events of an iCalendar file and adds them as new appointments to the scheduler's source.</summary>
    public class ICalendarImporter
    {
        private readonly SchedulerControl _scheduler;

        public ICalendarImporter(SchedulerControl scheduler) { _scheduler = scheduler; }

        private static string Unescape(string pValue) =>
            pValue.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");

        private static DateTime? ParseDate(string pValue)
        {
            var vUtc = pValue.EndsWith("Z", StringComparison.OrdinalIgnoreCase);
            var vText = pValue.TrimEnd('Z', 'z');
            if (!DateTime.TryParseExact(vText, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var vDate))
                return null;
            return vUtc ? DateTime.SpecifyKind(vDate, DateTimeKind.Utc).ToLocalTime() : vDate;
        }

        public void Import(Stream stream)
        {
            var vSource = _scheduler.DataSource;
            if (!(vSource?.Appointments is IList vList)) return;
            var vMap = vSource.AppointmentMappings ?? new AppointmentMappings();
            var vType = vList.GetType().GetInterfaces().Concat(new[] { vList.GetType() })
                .FirstOrDefault(pX => pX.IsGenericType && pX.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0]
                ?? vList.Cast<object>().FirstOrDefault()?.GetType();
            if (vType == null) return;

            // Folded lines continue with a space or tab (RFC 5545, 3.1).
            var vLines = new List<string>();
            using (var vReader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                string vLine;
                while ((vLine = vReader.ReadLine()) != null)
                {
                    if ((vLine.StartsWith(" ") || vLine.StartsWith("\t")) && vLines.Count > 0) vLines[vLines.Count - 1] += vLine.Substring(1);
                    else vLines.Add(vLine);
                }
            }

            Dictionary<string, string> vEvent = null;
            foreach (var vLine in vLines)
            {
                if (vLine.Equals("BEGIN:VEVENT", StringComparison.OrdinalIgnoreCase)) { vEvent = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); continue; }
                if (vEvent == null) continue;
                if (vLine.Equals("END:VEVENT", StringComparison.OrdinalIgnoreCase))
                {
                    var vItem = Activator.CreateInstance(vType);
                    var vStart = vEvent.TryGetValue("DTSTART", out var vStartText) ? ParseDate(vStartText) : null;
                    var vEnd = vEvent.TryGetValue("DTEND", out var vEndText) ? ParseDate(vEndText) : vStart;
                    vSource.Set(vItem, vMap.Start, vStart);
                    vSource.Set(vItem, vMap.End, vEnd);
                    vSource.Set(vItem, vMap.AllDay, vStartText != null && vStartText.Length == 8);
                    if (vEvent.TryGetValue("SUMMARY", out var vSummary)) vSource.Set(vItem, vMap.Subject, Unescape(vSummary));
                    if (vEvent.TryGetValue("DESCRIPTION", out var vDescription)) vSource.Set(vItem, vMap.Description, Unescape(vDescription));
                    if (vEvent.TryGetValue("LOCATION", out var vLocation)) vSource.Set(vItem, vMap.Location, Unescape(vLocation));
                    vList.Add(vItem);
                    vEvent = null;
                    continue;
                }

                var vColon = vLine.IndexOf(':');
                if (vColon <= 0) continue;
                var vName = vLine.Substring(0, vColon).Split(';')[0];
                if (!vEvent.ContainsKey(vName)) vEvent[vName] = vLine.Substring(vColon + 1);
            }
        }
    }
}
