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
    }
}
