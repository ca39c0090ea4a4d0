using System;

namespace DraneVio.Content.OGC
{
    /// <summary>
    /// Contains helper methods usefull for multiple Handlers and Sources
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Splits versin string in to array
        /// </summary>
        /// <param name="version">Version string</param>
        /// <returns>3 length array containing numbers</returns>
        public static Int32[] VersionParts(string version)
        {
            // The result always has three elements, and missing or unparsable parts stay 0. "1.3"
            // gives [1,3,0], and "1.x.0" gives [1,0,0] because parsing stops at the first failure.
            Int32[] result = new Int32[3];
            if (string.IsNullOrEmpty(version))
                return result;
            try
            {
                string[] str = version.Split('.');
                if (str.Length > 0)
                    result[0] = Int32.Parse(str[0]);
                if (str.Length > 1)
                    result[1] = Int32.Parse(str[1]);
                if (str.Length > 2)
                    result[2] = Int32.Parse(str[2]);
            }
            catch { }
            return result;
        }
    }
}
