/*
 * Adds a string extension that reports true for null, empty or whitespace-only text.
 */
using System;

namespace MediSecureProxy
{
    static public class Extensions
    {
        static public bool IsNullOrEmptyWhitespace(this string value)
        {
            if (value == null) return true;
            if (value.Trim() == string.Empty) return true;
            return false;
        }
    }
}
