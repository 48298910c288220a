/*
 * Turns an enum's members into Id/Value pairs, Value being the Description attribute or else the
 * member name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ThriftToWebService.Services.Util
{
    public static class EnumHelper
    {
        /// <summary>
        /// withNone false drops members whose integer value is 0; a value beyond int range makes
        /// Convert.ToInt32 throw OverflowException.
        /// </summary>
        public static IList<object> GetAsIdValueList<T>(bool withNone) where T : struct
        {
            return Enum.GetValues(typeof(T))
                       .Cast<T>()
                       .Where(x => withNone || Convert.ToInt32(x) != 0)
                       .Select(x => (object)new { Id = Convert.ToInt32(x), Value = GetDescription(x) })
                       .ToList();
        }

        /// <summary>
        /// E.g. a member Red marked [Description("Bright red")] gives "Bright red", an unmarked one
        /// gives "Red".
        /// </summary>
        private static string GetDescription<T>(T value)
        {
            var attribute = typeof(T).GetField(value.ToString())
                                     .GetCustomAttributes(typeof(DescriptionAttribute), false)
                                     .FirstOrDefault() as DescriptionAttribute;
            return attribute?.Description ?? value.ToString();
        }
    }
}
