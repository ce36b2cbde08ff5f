/*
 * Gives typed access to named per-user values that ApplicationSettingsBase stores and reloads
 * between runs. Each property reads and writes the base indexer, using its own name as the key.
 * Plain values start from their DefaultSettingValue text, which is parsed into the property's
 * type. The three XML-serialized objects have no default text, so their getters create an empty
 * instance and store it on the first read. Changes stay in memory until the base class's Save is
 * called.
 */
using System;
using System.Configuration;
using ElreVel;
using PrintHub.ViewModel;

namespace PrintHub.Properties
{
    /// <summary>
    /// The program's user settings, saved per user between runs.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that reads and writes from several threads are
        /// serialized. Code that needs the settings reads them through Default rather than creating
        /// its own copy.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool BetaUpdates
        {
            // The key is nameof(BetaUpdates), so renaming a property changes its stored key, and a
            // value saved under the old name is no longer read back.
            get => (bool)this[nameof(BetaUpdates)];
            set => this[nameof(BetaUpdates)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("10")]
        public int FilterChangeFrequency
        {
            get => (int)this[nameof(FilterChangeFrequency)];
            set => this[nameof(FilterChangeFrequency)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool GeneratePrinterStatusXML
        {
            get => (bool)this[nameof(GeneratePrinterStatusXML)];
            set => this[nameof(GeneratePrinterStatusXML)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("en-US")]
        public string Language
        {
            get => (string)this[nameof(Language)];
            set => this[nameof(Language)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int LastFilterChangeAt
        {
            get => (int)this[nameof(LastFilterChangeAt)];
            set => this[nameof(LastFilterChangeAt)] = value;
        }

        /// <summary>
        /// The default text is parsed as a DateTime, so a user who has never checked for updates
        /// starts from that fixed value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2000-01-01")]
        public DateTime LastUpdateCheck
        {
            get => (DateTime)this[nameof(LastUpdateCheck)];
            set => this[nameof(LastUpdateCheck)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LaunchMinimizedDuringPrint
        {
            get => (bool)this[nameof(LaunchMinimizedDuringPrint)];
            set => this[nameof(LaunchMinimizedDuringPrint)] = value;
        }

        /// <summary>
        /// The brand this installation runs as.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("Torlafen")]
        public PrintHubOem Oem => (PrintHubOem)this[nameof(Oem)];

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OnlineOnly
        {
            get => (bool)this[nameof(OnlineOnly)];
            set => this[nameof(OnlineOnly)] = value;
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public StatisticDictionary PrinterStatistics
        {
            // When no value is stored yet, the getter assigns a new StatisticDictionary through
            // the indexer. The assignment expression returns that object, so callers never get
            // null and later reads return the same instance.
            get => (StatisticDictionary)this[nameof(PrinterStatistics)] ?? (StatisticDictionary)(this[nameof(PrinterStatistics)] = new StatisticDictionary());
            set => this[nameof(PrinterStatistics)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("en-US")]
        public string QuoteCurrencyCulture
        {
            get => (string)this[nameof(QuoteCurrencyCulture)];
            set => this[nameof(QuoteCurrencyCulture)] = value;
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public SaveLocationSettings SaveLocations
        {
            get => (SaveLocationSettings)this[nameof(SaveLocations)] ?? (SaveLocationSettings)(this[nameof(SaveLocations)] = new SaveLocationSettings());
            set => this[nameof(SaveLocations)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShutDownAfterPrinting
        {
            get => (bool)this[nameof(ShutDownAfterPrinting)];
            set => this[nameof(ShutDownAfterPrinting)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("en-US")]
        public string UICurrencyCulture
        {
            get => (string)this[nameof(UICurrencyCulture)];
            set => this[nameof(UICurrencyCulture)] = value;
        }

        /// <summary>
        /// The default text "7.00:00:00" parses as 7 days, 0 hours, 0 minutes and 0 seconds.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("7.00:00:00")]
        public TimeSpan UpdateCheckSpan
        {
            get => (TimeSpan)this[nameof(UpdateCheckSpan)];
            set => this[nameof(UpdateCheckSpan)] = value;
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public WindowConfig WindowConfig
        {
            get => (WindowConfig)this[nameof(WindowConfig)] ?? (WindowConfig)(this[nameof(WindowConfig)] = new WindowConfig());
            set => this[nameof(WindowConfig)] = value;
        }

        /// <summary>
        /// The folders the save dialogs opened last.
        /// </summary>
        [Serializable]
        public class SaveLocationSettings
        {
            /// <summary>
            /// A property missing from the stored XML keeps this initializer value, the user's
            /// Documents folder, because the serializer constructs the object before filling it.
            /// </summary>
            public string CostReportLocation { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            public string SupportReportLocation { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }
    }
}
