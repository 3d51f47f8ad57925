using System;

namespace DORSANEX.CommonLibrary
{
    /// <summary>
    /// Parsing of text read from the database: the parsed value, or the given default when the
    /// text doesn't parse.
    /// </summary>
    public static class StringExtensions
    {
        public static Guid ToGuid(this string text, Guid defaultValue)
        {
            Guid value;
            return Guid.TryParse(text, out value) ? value : defaultValue;
        }

        public static int ToInt(this string text, int defaultValue)
        {
            int value;
            return int.TryParse(text, out value) ? value : defaultValue;
        }

        public static decimal ToDecimal(this string text, decimal defaultValue)
        {
            decimal value;
            return decimal.TryParse(text, out value) ? value : defaultValue;
        }

        public static bool ToBool(this string text, bool defaultValue)
        {
            bool value;
            return bool.TryParse(text, out value) ? value : defaultValue;
        }
    }
}
