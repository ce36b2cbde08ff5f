namespace PrinterLibrary.Modules
{
    /// <summary>
    /// Production tests and feed corrections.
    /// </summary>
    public class ProductionInfo
    {
        private readonly IProductionStatus _status;
        private readonly IPrinterConnection _connection;

        public ProductionInfo(IProductionStatus status, IPrinterConnection connection)
        {
            _status = status;
            _connection = connection;
        }

        public byte AverageSpeed => _status.AverageSpeed;
        public sbyte FrhhHorizontal => _status.FrhhHorizontal;
        public sbyte FrhhVertical => _status.FrhhVertical;

        public bool SetHorizontalFrhh(sbyte value)
        {
            return _connection.Send(_status.SetHorizontalFrhhCommand(value));
        }

        public bool SetVerticalFrhh(sbyte value)
        {
            return _connection.Send(_status.SetVerticalFrhhCommand(value));
        }
    }
}
