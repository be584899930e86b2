/*
 * Converts enum values to and from text, preferring a member's Description attribute over its
 * name. Parse first compares the input with each member's description, lowercasing both when
 * ignoreCase is set, and only then falls back to Enum.Parse on member names, which throws
 * ArgumentException when nothing matches.
 */
using System;

using System.Reflection;
using System.ComponentModel;

namespace Ionic
{
    internal sealed class EnumUtil
    {
        private EnumUtil() { }

        internal static string GetDescription(System.Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes =
              (DescriptionAttribute[])fi.GetCustomAttributes(
              typeof(DescriptionAttribute),
              false);

            // Only the first Description counts; a member without one returns its own name.
            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        internal static object Parse(Type enumType, string stringRepresentation)
        {
            return Parse(enumType, stringRepresentation, false);
        }

        internal static object Parse(Type enumType,
                                string stringRepresentation,
                                bool ignoreCase)
        {
            if (ignoreCase)
                stringRepresentation = stringRepresentation.ToLower();

            foreach (System.Enum enumVal in System.Enum.GetValues(enumType))
            {
                string description = GetDescription(enumVal);
                if (ignoreCase)
                    description = description.ToLower();
                if (description == stringRepresentation)
                    return enumVal;
            }

            return System.Enum.Parse(enumType, stringRepresentation, ignoreCase);
        }
    }
}
