/*
 * Lists one currency for each distinct symbol among the specific cultures, each carried by the
 * first culture found with that symbol. Two entries are equal when their symbols match, so
 * comparing and selecting entries looks at the symbol alone.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElreVel.UI.WPF
{
    /// <summary>
    /// A currency by the culture that writes it.
    /// </summary>
    public class CurrencyInfo
    {
        public CurrencyInfo(CultureInfo culture)
        {
            AssociatedCulture = culture;
        }

        public CultureInfo AssociatedCulture { get; }

        public string CurrencySymbol => AssociatedCulture.NumberFormat.CurrencySymbol;

        /// <summary>
        /// One entry for each currency symbol of the specific cultures.
        /// </summary>
        public static List<CurrencyInfo> GetCurrencies()
        {
            // Grouping by symbol keeps the first culture of each group, so which culture names a
            // shared symbol depends on the order that GetCultures returns.
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .GroupBy(c => c.NumberFormat.CurrencySymbol)
                .Select(g => new CurrencyInfo(g.First()))
                .OrderBy(c => c.CurrencySymbol)
                .ToList();
        }

        public override bool Equals(object obj)
        {
            return obj is CurrencyInfo other && other.CurrencySymbol == CurrencySymbol;
        }

        public override int GetHashCode()
        {
            return CurrencySymbol.GetHashCode();
        }

        public override string ToString()
        {
            return $"{CurrencySymbol} ({AssociatedCulture.DisplayName})";
        }
    }
}
