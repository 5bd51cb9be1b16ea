namespace Infusion.DataObjects.Reporting
{
    using System;
    using System.Collections;

    /// <summary>A date-range parameter of a report: the range entered, and the preset ranges offered.</summary>
    public class DOParameterBase : DOBase
    {
        private DateTime? dateTimeValue;
        private DateTime? dateTimeValueTo;

        public string Name { get; set; }

        /// <summary>The first day of the range.</summary>
        public DateTime? DateTimeValue
        {
            get { return dateTimeValue; }
            set { SetField(ref dateTimeValue, value); }
        }

        /// <summary>The last day of the range.</summary>
        public DateTime? DateTimeValueTo
        {
            get { return dateTimeValueTo; }
            set { SetField(ref dateTimeValueTo, value); }
        }

        /// <summary>The choices of the range drop-down: the string of a custom range first, then the presets (DOReportParameterValue).</summary>
        public IList DateRangeOptions { get; set; }
    }

    /// <summary>A preset date range, such as "Last month", worked out for today.</summary>
    public class DOReportParameterValue : DOBase
    {
        public string Name { get; set; }

        public DateTime? DateTimeValue { get; set; }

        public DateTime? DateTimeValueTo { get; set; }

        /// <summary>The name, as the drop-down shows it.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
