/*
 * Converts bools to and from text; parseBool accepts true or false in any letter case.
 */
using System;

namespace DradeVia
{
    public class Bool
    {
        public static string toString(bool value)
        {
            return value.ToString();
        }
        public static bool parseBool(string value)
        {
            return Convert.ToBoolean(value);
        }
    }
}
