// Stand-in for the Telerik RadControls for WPF data layer (Telerik.Windows.Data): the filter, sort and group
// descriptors a grid applies to its rows, and the aggregate types of a group.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsGreaterThan,
    }

    /// <summary>Keeps a row whose Member value compares to Value as Operator says.</summary>
    public class FilterDescriptor
    {
        public string Member { get; set; }

        public FilterOperator Operator { get; set; }

        public object Value { get; set; }

        public bool IsCaseSensitive { get; set; }

        internal bool Matches(object item)
        {
            object value = GridViewDataControl.Eval(new Binding(Member), item);
            int compared;
            try
            {
                compared = value is string || value == null || Value == null
                    ? string.Compare(Convert.ToString(value, CultureInfo.CurrentCulture), Convert.ToString(Value, CultureInfo.CurrentCulture), !IsCaseSensitive, CultureInfo.CurrentCulture)
                    : Comparer<object>.Default.Compare(value, Convert.ChangeType(Value, value.GetType(), CultureInfo.CurrentCulture));
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is ArgumentException)
            {
                compared = string.Compare(value.ToString(), Value.ToString(), !IsCaseSensitive, CultureInfo.CurrentCulture);
            }

            return compared > 0;
        }
    }

    public class SortDescriptor
    {
        public string Member { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }

    public class GroupDescriptor
    {
        public string Member { get; set; }
    }

    public abstract class AggregateFunction
    {
        public string FunctionName { get; set; }
    }

    public class AggregateResult
    {
        public string FunctionName { get; internal set; }

        public object FormattedValue { get; internal set; }
    }

    /// <summary>A group of rows with the results of its aggregate functions.</summary>
    public class QueryableCollectionViewGroup
    {
        public IEnumerable<AggregateResult> AggregateResults { get; internal set; }
    }
}
