namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The ink cartridge the LX910 family ships with.
    /// </summary>
    public class JunoCartridge : ICartridgeValue
    {
        public CartridgeType Brand => CartridgeType.Juno;

        /// <summary>
        /// Spits of the fullest colour that empty a new cartridge.
        /// </summary>
        public ulong MaxSpitCount => 400000000;

        /// <summary>
        /// Share of the ink still left when the printer calls the cartridge empty.
        /// </summary>
        public double PercentAtEmpty => 0.05;

        public InkJetType Type => InkJetType.Ink;
    }
}
