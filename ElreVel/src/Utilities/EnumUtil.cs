/*
 * Helpers that list every value of an enum type, either lazily or as a materialised list, and that
 * read the text of a value's Description attribute. The generic constraint admits any struct, so
 * the IsEnum check is what rejects non-enum structs at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElreVel.Utilities
{
    public static class EnumUtil
    {
        public static IEnumerable<TEnum> ToEnumerable<TEnum>() where TEnum : struct, IConvertible
        {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("T must be of type System.Enum");
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
        }

        public static IList<TEnum> ToList<TEnum>() where TEnum : struct, IConvertible
        {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("T must be of type System.Enum");
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>().ToList();
        }

        public static string GetEnumDescription(Enum value)
        {
            var fieldInfo = value.GetType().GetField(value.ToString());

            var attributes =
                (System.ComponentModel.DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            // With no Description attribute the value's name is returned, so Direction.Up gives
            // "Up".
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }
}
