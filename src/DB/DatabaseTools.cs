/*
 * Copies fields from loosely typed server rows into typed variables and reports whether anything
 * changed. Each UpdateData overload writes its target only when the source holds a usable value
 * that differs from the current one. Callers can therefore decode partial rows without losing the
 * fields a row omits. The numeric overloads share ToLong, which accepts a boxed long or any value
 * whose invariant-culture text parses as an integer or a float.
 */
using System;
using System.Collections;
using System.Globalization;

namespace DB
{
    public static class DatabaseTools
    {
        /// <summary>
        /// A missing key reads as null from the Hashtable, so it fails ToLong and leaves value
        /// untouched.
        /// </summary>
        public static bool UpdateData(Hashtable data, string key, ref long value)
        {
            long result;
            if (data == null || !ToLong(data[key], out result) || result == value)
            {
                return false;
            }
            value = result;
            return true;
        }

        /// <summary>
        /// Because value starts at 0, a field that is present and equal to 0 returns false, exactly
        /// like a missing one.
        /// </summary>
        public static bool UpdateData(object data, string key, out long value)
        {
            value = 0;
            Hashtable hashtable = data as Hashtable;
            return hashtable != null && UpdateData(hashtable, key, ref value);
        }

        /// <summary>
        /// Compares by ToString, so a stored 5 and a current "5" count as unchanged and return
        /// false.
        /// </summary>
        public static bool UpdateData(Hashtable data, string key, ref string value)
        {
            if (data == null || data[key] == null || data[key].ToString() == value)
            {
                return false;
            }
            value = data[key].ToString();
            return true;
        }

        /// <summary>
        /// Unlike the other overloads, returns true whenever an ArrayList is present, even if it is
        /// the instance already held.
        /// </summary>
        public static bool UpdateData(Hashtable data, string key, ref ArrayList value)
        {
            ArrayList result = data == null ? null : data[key] as ArrayList;
            if (result == null)
            {
                return false;
            }
            value = result;
            return true;
        }

        public static bool UpdateData(string text, ref long value)
        {
            long result;
            if (!ToLong(text, out result) || result == value)
            {
                return false;
            }
            value = result;
            return true;
        }

        /// <summary>
        /// Goes through the long overload, so text equal to the current int returns false and
        /// leaves value as it was.
        /// </summary>
        public static bool UpdateData(string text, ref int value)
        {
            long result = value;
            if (!UpdateData(text, ref result))
            {
                return false;
            }
            value = (int)result;
            return true;
        }

        private static bool ToLong(object data, out long value)
        {
            value = 0;
            if (data == null)
            {
                return false;
            }
            if (data is long)
            {
                value = (long)data;
                return true;
            }
            // Values that are not longs, such as a boxed int or a string, are turned into
            // invariant text before parsing.
            string text = Convert.ToString(data, CultureInfo.InvariantCulture);
            double number;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return true;
            }
            // Fractional text is truncated toward zero: "12.9" gives 12 and "-3.7" gives -3.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                value = (long)number;
                return true;
            }
            return false;
        }
    }
}
