// Stand-in for the platform's resource-backed lookups (VALNEVIK.Huxley.Core.Utilities): the
// countries (ISO 3166-1) and the states and territories of Australia (ISO 3166-2:AU), each read
// from a plain code<TAB>name list shipped with these stand-ins (Data/*.tsv).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VALNEVIK.Huxley.Core.Utilities
{
    internal static class CodeAndNameList
    {
        /// <summary>The list's names and codes, each mapped to its code; case is ignored.</summary>
        public static IDictionary<string, string> Load(string resourceName)
        {
            var codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var reader = new StreamReader(typeof(CodeAndNameList).Assembly.GetManifestResourceStream(resourceName)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var fields = line.Split('\t');
                    codes[fields[0]] = fields[0];
                    codes[fields[1]] = fields[0];
                }
            }

            return codes;
        }
    }

    public static class CountryResourceHelper
    {
        private static readonly IDictionary<string, string> Codes = CodeAndNameList.Load("Countries.tsv");

        /// <summary>The two-letter code of a country given by name or code ("Australia" gives "AU"), or null.</summary>
        public static string GetCountryCode(string country) =>
            country != null && Codes.TryGetValue(country.Trim(), out var code) ? code : null;

        public static bool IsCountryValid(string country) => GetCountryCode(country) != null;

        /// <summary>The code of a country given by name or code; none or an unknown one is Australia ("AU").</summary>
        public static string GetCountryCodeOrDefault(string country) => GetCountryCode(country) ?? "AU";
    }

    public static class StatesOfAustraliaResourceHelper
    {
        private static readonly IDictionary<string, string> Codes = CodeAndNameList.Load("StatesOfAustralia.tsv");

        /// <summary>Whether the text names a state or territory of Australia, by name ("Victoria") or code ("VIC").</summary>
        public static bool IsStateValid(string state) => state != null && Codes.ContainsKey(state.Trim());

        /// <summary>The code of a state or territory given by name or code ("Victoria" gives "VIC"), or null.</summary>
        public static string GetStatesOfAustraliaCode(string state) =>
            state != null && Codes.TryGetValue(state.Trim(), out var code) ? code : null;

        /// <summary>The code of a state or territory given by name or code, or the text as given when it names none.</summary>
        public static string TryMapToAustralianStateCode(string state) => GetStatesOfAustraliaCode(state) ?? state;
    }
}
