// Stand-in for the DevExpress data, filtering, utility, MVVM, XPO and drawing types that the program
// uses (DevExpress is not served by any package registry). Criteria operators filter grid rows for
// real; the XPO session is an ORM engine and is not rebuilt: a query over it yields no objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DevExpress.Data
{
    public enum CustomSummaryProcess { Start, Calculate }

    public enum SummaryItemType { Count, Sum, Custom }

    public enum UnboundColumnType { Decimal }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

    public class CustomSummaryEventArgs : EventArgs
    {
        internal CustomSummaryEventArgs(CustomSummaryProcess pProcess, object pItem, object pFieldValue, object pTotalValue)
        {
            SummaryProcess = pProcess;
            Item = pItem;
            FieldValue = pFieldValue;
            TotalValue = pTotalValue;
        }

        public CustomSummaryProcess SummaryProcess { get; }
        public object Item { get; }
        public object FieldValue { get; }
        public bool IsTotalSummary => true;
        public object TotalValue { get; set; }
    }

    /// <summary>Gives report designers readable names for a data source and its fields.</summary>
    public interface IDisplayNameProvider
    {
        string GetDataSourceDisplayName();
        string GetFieldDisplayName(string[] fieldAccessors);
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>A filter condition on row values; rows are read through a field accessor.</summary>
    public abstract class CriteriaOperator
    {
        internal abstract bool Fit(Func<string, object> pGetValue);

        /// <summary>The one field the condition tests, or null when it tests several.</summary>
        internal abstract string FieldName { get; }

        public static implicit operator CriteriaOperator(string pValue) => new OperandValue(pValue);

        public static CriteriaOperator operator |(CriteriaOperator pLeft, CriteriaOperator pRight)
        {
            if (pLeft is null) return pRight;
            if (pRight is null) return pLeft;
            return new GroupOperator(false, pLeft, pRight);
        }

        internal static CriteriaOperator And(CriteriaOperator pLeft, CriteriaOperator pRight)
        {
            if (pLeft is null) return pRight;
            if (pRight is null) return pLeft;
            return new GroupOperator(true, pLeft, pRight);
        }
    }

    internal sealed class OperandValue : CriteriaOperator
    {
        internal OperandValue(object pValue) { Value = pValue; }
        internal object Value { get; }
        internal override string FieldName => null;
        internal override bool Fit(Func<string, object> pGetValue) => true;
        public override bool Equals(object obj) => obj is OperandValue o && Equals(o.Value, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
        public override string ToString() => Convert.ToString(Value);
    }

    internal sealed class GroupOperator : CriteriaOperator
    {
        private readonly bool _and;
        private readonly CriteriaOperator[] _operands;

        internal GroupOperator(bool pAnd, params CriteriaOperator[] pOperands)
        {
            _and = pAnd;
            _operands = pOperands;
        }

        internal override string FieldName
        {
            get
            {
                var vNames = _operands.Select(pX => pX.FieldName).Distinct().ToList();
                return vNames.Count == 1 ? vNames[0] : null;
            }
        }

        internal override bool Fit(Func<string, object> pGetValue) =>
            _and ? _operands.All(pX => pX.Fit(pGetValue)) : _operands.Any(pX => pX.Fit(pGetValue));
    }

    /// <summary>True for rows whose field value equals one of the operands.</summary>
    public class InOperator : CriteriaOperator
    {
        private readonly string _propertyName;

        public InOperator(string propertyName, IEnumerable values)
        {
            _propertyName = propertyName;
            foreach (var vValue in values)
                Operands.Add(vValue as CriteriaOperator ?? new OperandValue(vValue));
        }

        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();

        internal override string FieldName => _propertyName;

        internal override bool Fit(Func<string, object> pGetValue)
        {
            var vValue = pGetValue(_propertyName);
            return Operands.OfType<OperandValue>().Any(pX => Equals(pX.Value, vValue)
                || (pX.Value != null && vValue != null && Convert.ToString(pX.Value) == Convert.ToString(vValue)));
        }
    }
}

namespace DevExpress.Utils
{
    /// <summary>Types that report layouts may name when they are read back; the stand-in reads no layouts, so none needs trusting.</summary>
    public static class DeserializationSettings
    {
        public static void RegisterTrustedClass(Type type) { }
    }
}

namespace DevExpress.Utils.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var vItem in items)
                collection.Add(vItem);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var vItem in source)
                action(vItem);
        }
    }
}

namespace DevExpress.Mvvm
{
    public struct DateTimeRange
    {
        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute) { _execute = execute; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter is T vValue ? vValue : default);
    }
}

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>Behaviour attached to an element of type T.</summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}

namespace DevExpress.Xpo
{
    /// <summary>A unit of work of the XPO object-relational layer. The layer itself is not rebuilt.</summary>
    public class Session
    {
    }

    /// <summary>LINQ query over the persistent objects of a session. No objects are stored, so it yields none.</summary>
    public class XPQuery<T> : IQueryable<T>
    {
        private readonly IQueryable<T> _source = Enumerable.Empty<T>().AsQueryable();

        public XPQuery(Session session) { }

        Type IQueryable.ElementType => _source.ElementType;
        System.Linq.Expressions.Expression IQueryable.Expression => _source.Expression;
        IQueryProvider IQueryable.Provider => _source.Provider;
        public IEnumerator<T> GetEnumerator() => _source.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind { A4 }
}
