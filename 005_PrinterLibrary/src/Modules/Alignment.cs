using System;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The print offsets and edge scan of a label printer, as the last status gave them.
    /// </summary>
    public class Alignment
    {
        private readonly IAlignmentStatus _status;
        private readonly IPrinterConnection _connection;

        public Alignment(IAlignmentStatus status, IPrinterConnection connection)
        {
            _status = status;
            _connection = connection;
        }

        public double CutterOffset => _status.CutterOffset;
        public double HorizontalOffset => _status.HorzOffset;
        public double PresentOffset => _status.PresentOffset;
        public bool ScanEdgesEnabled => _status.ScanEnabled;
        public int ScanEdgesSkipCount => _status.ScanSkipCount;
        public double TopOfFormOffset => _status.TOFOffset;

        public void SetCutterOffset(double value)
        {
            _connection.Send(_status.SetCutterOffsetCommand((int)Math.Round(value)));
        }

        public void SetHorzOffset(double value)
        {
            _connection.Send(_status.SetHorizontalOffsetCommand((int)Math.Round(value)));
        }

        public void SetPresentOffset(double value)
        {
            _connection.Send(_status.SetPresentOffsetCommand((int)Math.Round(value)));
        }

        public void SetScanEdgesEnabled(bool enabled)
        {
            _connection.Send(_status.SetHorizontalScanEnabledCommand(enabled));
        }

        public void SetScanEdgesSkipCount(int count)
        {
            _connection.Send(_status.SetHorizontalScanSkipCountCommand(count));
        }

        public void SetTOFOffset(double value)
        {
            _connection.Send(_status.SetTofOffsetCommand((int)Math.Round(value)));
        }
    }
}
