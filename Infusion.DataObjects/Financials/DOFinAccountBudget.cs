/*
 * Holds one account's budget as twelve period fields, each set through SetField, so a change
 * raises PropertyChanged for that period alone. GetPeriods and SetPeriods let callers work on the
 * periods as an array in period order rather than property by property, e.g. reading all twelve,
 * changing some, and writing them back.
 */
namespace Infusion.DataObjects.Financials
{
    using Infusion.DataObjects.GridResults.Financials;

    /// <summary>An account's budget for each of the twelve periods of the financial year.</summary>
    public class DOFinAccountBudget : DOBase
    {
        private double period1;
        private double period2;
        private double period3;
        private double period4;
        private double period5;
        private double period6;
        private double period7;
        private double period8;
        private double period9;
        private double period10;
        private double period11;
        private double period12;

        public DOFinAccountGLResult Account { get; set; }

        public double Period1 { get { return period1; } set { SetField(ref period1, value); } }

        public double Period2 { get { return period2; } set { SetField(ref period2, value); } }

        public double Period3 { get { return period3; } set { SetField(ref period3, value); } }

        public double Period4 { get { return period4; } set { SetField(ref period4, value); } }

        public double Period5 { get { return period5; } set { SetField(ref period5, value); } }

        public double Period6 { get { return period6; } set { SetField(ref period6, value); } }

        public double Period7 { get { return period7; } set { SetField(ref period7, value); } }

        public double Period8 { get { return period8; } set { SetField(ref period8, value); } }

        public double Period9 { get { return period9; } set { SetField(ref period9, value); } }

        public double Period10 { get { return period10; } set { SetField(ref period10, value); } }

        public double Period11 { get { return period11; } set { SetField(ref period11, value); } }

        public double Period12 { get { return period12; } set { SetField(ref period12, value); } }

        /// <summary>The twelve periods in order.</summary>
        public double[] GetPeriods()
        {
            // A new array on each call; changing it leaves the budget as it is until the array is
            // passed back to SetPeriods.
            return new[] { Period1, Period2, Period3, Period4, Period5, Period6, Period7, Period8, Period9, Period10, Period11, Period12 };
        }

        /// <summary>Sets the twelve periods in order.</summary>
        public void SetPeriods(double[] periods)
        {
            // Index 0 is Period1 and index 11 is Period12; a shorter array throws
            // IndexOutOfRangeException after the earlier periods are already set (length 5 sets
            // Period1 to Period5, then fails), and entries past index 11 are ignored. Only periods
            // whose value differs raise PropertyChanged, so SetPeriods(GetPeriods()) raises none.
            Period1 = periods[0];
            Period2 = periods[1];
            Period3 = periods[2];
            Period4 = periods[3];
            Period5 = periods[4];
            Period6 = periods[5];
            Period7 = periods[6];
            Period8 = periods[7];
            Period9 = periods[8];
            Period10 = periods[9];
            Period11 = periods[10];
            Period12 = periods[11];
        }
    }
}
