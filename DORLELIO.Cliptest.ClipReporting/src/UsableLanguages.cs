/*
 * Exposes the integer values of the Languages enum as a cached list, filled on first access and
 * reused afterwards.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.ClipReporting
{
    static class UsableLanguages
    {
        /// <summary>
        /// Each member's integer value is what LanguageList reports, so adding a member adds its
        /// number to the list.
        /// </summary>
        public enum Languages
        {
            English_USA = 1033,
            Serbian_Latin = 2074
        }
        private static List<int> newPropertyValue = new List<int>();
        /// <summary>
        /// Each read returns the same cached list instance, so changes a caller makes to it are
        /// seen by every later caller.
        /// </summary>
        public static List<int> LanguageList => confLanguages();

        private static List<int> confLanguages()
        {
            // Rebuilt only when empty, which covers the first call and any caller that cleared it;
            // for example the first read adds 1033 and then 2074.
            if (newPropertyValue.Count <= 0)
            {
                newPropertyValue.Clear();
                var enumerator = Enum.GetValues(typeof(Languages)).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        int current = Conversions.ToInteger(enumerator.Current);
                        newPropertyValue.Add(current);
                    }
                }
                finally
                {
                    if (enumerator is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
            }
            return newPropertyValue;
        }
    }

}
