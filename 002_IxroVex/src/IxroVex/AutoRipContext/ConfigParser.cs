/*
 * Turns a configuration string of whole numbers separated by spaces, commas, tabs or newlines into
 * a list. Tokens that int.Parse rejects, such as letters or values beyond the int range, are
 * skipped, so "384, x,512" yields [384, 512].
 */
using System;
using System.Collections.Generic;

namespace IxroVex.AutoRipContext
{
    class ConfigParser
    {
        public static List<int> ParseConfigLimitsString(string configString) {
            List<int> result = new List<int>();
            char[] separators = { ' ', ',', '\t', '\n' };

            foreach (string s in configString.Split(separators)) {
                if (!string.IsNullOrEmpty(s)) {
                    try {
                        int limit = int.Parse(s);
                        result.Add(limit);
                    }
                    catch (Exception) {
                    }
                }
            }

            return result;
        }
    }
}
