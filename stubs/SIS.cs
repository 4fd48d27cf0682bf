// Stand-in for the SIS purchase system's DBManager: each currency's amount is kept in PlayerPrefs,
// and no product is bought unless a test marks it.
using System.Collections.Generic;
using UnityEngine;

namespace SIS
{
    public class DBManager
    {
        /// <summary>
        /// Product ids that count as bought; only a test's own call adds to it.
        /// </summary>
        public static readonly HashSet<string> purchased = new HashSet<string>();

        public static int GetFunds(string currency) => PlayerPrefs.GetInt(currency);

        public static void SetFunds(string currency, int amount) => PlayerPrefs.SetInt(currency, amount);

        public static bool isPurchased(string id) => purchased.Contains(id);
    }
}
