namespace Infusion.DataObjects.Reporting
{
    /// <summary>A report and its layout (the designer's .rpx file).</summary>
    public class DOReportLayout : DOBase
    {
        private byte[] layout;

        public int ReportId { get; set; }

        public string Name { get; set; }

        public byte[] Layout
        {
            get { return layout; }
            set { SetField(ref layout, value); }
        }
    }
}
