// Stand-in for the platform's account helpers (VALNEVIK.Huxley.Utilities.JalviBex.Account).
using System.Linq;

namespace VALNEVIK.Huxley.Utilities.JalviBex.Account
{
    public static class AccountUtility
    {
        /// <summary>The digits of a numeric identifier: "1-1100" gives "11100".</summary>
        public static string GetAccountNumberFromIdentifier(string identifier) =>
            new string(identifier.Where(char.IsDigit).ToArray());

        public static int GetIntAccountNumberFromIdentifier(string identifier) =>
            int.Parse(GetAccountNumberFromIdentifier(identifier));
    }
}
