/*
 * A process-wide settings holder created once in the static constructor and reached through
 * Instance. It keeps the user folder path, a country dictionary and the current country, which is
 * stored in lower case.
 */
namespace MusicTelevision
{
    using System;
    using System.Collections.Generic;

    using BelsaTra.Utils;

    public class MusicTelevisionGlobals
    {
        public static MusicTelevisionGlobals Instance { get; private set; }

        static MusicTelevisionGlobals()
        {
            Instance = new MusicTelevisionGlobals();
        }

        public string MusicTelevisionUserFolderPath { get; set; }

        public SortedList<string, string> CountryDictionary { get; set; }

        private string currentCountry;

        public string CurrentCountry
        {
            get
            {
                return currentCountry;
            }
            set
            {
                currentCountry = value;
                // Null and empty values are stored as given. Any other value is lowered with the
                // current culture, so "DE" is stored as "de".
                if (!String.IsNullOrEmpty(currentCountry))
                {
                    currentCountry = currentCountry.ToLower();
                }
            }
        }
    }
}
