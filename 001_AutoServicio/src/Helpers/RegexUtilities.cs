using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace AutoServicio.Helpers
{
    /// <summary>
    /// Checks the shape of an e-mail address: a local part, an "@" and a domain with a dot.
    /// </summary>
    public static class RegexUtilities
    {
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(
                    email,
                    @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                    RegexOptions.IgnoreCase,
                    TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
