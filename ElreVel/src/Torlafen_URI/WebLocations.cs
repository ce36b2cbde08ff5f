/*
 * Provides fixed store web addresses for three regions as read-only static properties.
 */
namespace ElreVel.Torlafen_URI
{
    public static class WebLocations
    {
        public static string AuStore => "http://store.labelvendor-au.example";
        public static string EuStore => "http://labelvendor-eu.example";
        public static string UsStore => "http://labelvendor.example";
    }
}
