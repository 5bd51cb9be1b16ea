namespace Infusion.CommonUtilities
{
    using System;

    /// <summary>Values the whole client agrees on.</summary>
    public static class GlobalConstants
    {
        /// <summary>Stands for "no date": a date field holding it is treated as empty.</summary>
        public static readonly DateTime MinimumDate = new DateTime(1900, 1, 1);
    }
}
