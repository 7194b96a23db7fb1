/*
 * Plain data holders: an artist with file counts for its own and a foreign collection, plus a list
 * of genre and count pairs.
 */
using System;
using System.Collections.Generic;

namespace MOP
{
    public class ArtistGenreCount
    {
        public String artist { get; set; }

        public int countFilesInOwnColl { get; set; }
        public int countFilesInForeignColl {get; set;}

        /// <summary>
        /// No initializer or constructor sets this list, so it is null until a caller assigns one.
        /// </summary>
        public List<GenreCount> genreCountList{get; set;}
    }

    public class GenreCount
    {
        public GenreCount() { }
        public GenreCount(String genre, int count)
        {
            this.genre = genre;
            this.count = count;
        }

        public String genre { get; set; }
        public int count { get; set; }
    }
}
