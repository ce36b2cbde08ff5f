namespace PrinterLibrary.Modules
{
    /// <summary>
    /// Production tests and feed corrections.
    /// </summary>
    public class ProductionInfo : PrinterModule<IProductionStatus>
    {
        public ProductionInfo(IProductionStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public byte AverageSpeed => Status.AverageSpeed;
        public sbyte FrhhHorizontal => Status.FrhhHorizontal;
        public sbyte FrhhVertical => Status.FrhhVertical;

        public bool SetHorizontalFrhh(sbyte value)
        {
            return Connection.Send(Status.SetHorizontalFrhhCommand(value));
        }

        public bool SetVerticalFrhh(sbyte value)
        {
            return Connection.Send(Status.SetVerticalFrhhCommand(value));
        }
    }
}
