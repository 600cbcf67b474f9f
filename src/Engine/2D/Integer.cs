/*
 * Converts ints to and from text; parseInt throws on text that Convert.ToInt32 rejects.
 */
using System;

namespace DradeVia
{
    public class Integer
    {
        public static string toString(int value)
        {
            return(value.ToString());
        }

        public static int parseInt(string value)
        {
            return (System.Convert.ToInt32(value));
        }

    }
}
