/*
 * Exposes the print offsets and edge-scan settings held in the alignment status record, and
 * changes them by sending the commands that record builds over the printer connection.
 */
using System;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The print offsets and edge scan of a label printer, as the last status gave them.
    /// </summary>
    public class Alignment : PrinterModule<IAlignmentStatus>
    {
        public Alignment(IAlignmentStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        /// <summary>
        /// The getters read the status record given at construction and send nothing to the
        /// printer.
        /// </summary>
        public double CutterOffset => Status.CutterOffset;
        public double HorizontalOffset => Status.HorzOffset;
        public double PresentOffset => Status.PresentOffset;
        public bool ScanEdgesEnabled => Status.ScanEnabled;
        public int ScanEdgesSkipCount => Status.ScanSkipCount;
        public double TopOfFormOffset => Status.TOFOffset;

        public void SetCutterOffset(double value)
        {
            // The offset is rounded to an integer with Math.Round's default banker's rounding, so
            // 2.5 becomes 2 and 3.5 becomes 4. Setters here discard the result of Send, unlike
            // those in LabelFeed.
            Connection.Send(Status.SetCutterOffsetCommand((int)Math.Round(value)));
        }

        public void SetHorzOffset(double value)
        {
            Connection.Send(Status.SetHorizontalOffsetCommand((int)Math.Round(value)));
        }

        public void SetPresentOffset(double value)
        {
            Connection.Send(Status.SetPresentOffsetCommand((int)Math.Round(value)));
        }

        public void SetScanEdgesEnabled(bool enabled)
        {
            Connection.Send(Status.SetHorizontalScanEnabledCommand(enabled));
        }

        public void SetScanEdgesSkipCount(int count)
        {
            // The skip count is passed through as given, with no rounding or range check here.
            Connection.Send(Status.SetHorizontalScanSkipCountCommand(count));
        }

        public void SetTOFOffset(double value)
        {
            Connection.Send(Status.SetTofOffsetCommand((int)Math.Round(value)));
        }
    }
}
