/*
 * Gathers one search response: the key, start and count, and separate hit arrays for all, movies,
 * tvs and collections.
 */
using System;

namespace WelraLia
{
    public struct SearchResult
    {
        public int status;
        public String key;
        public int start;
        public int count;
        public int searchType;
        public SearchResultAll[] all;
        public SearchResultMovies[] movies;
        public SearchResultTvs[] tvs;
        public SearchResultCollections[] collections;
        /// <summary>
        /// Each size is a separate field that is not tied to the matching array's Length, and unset
        /// arrays stay null.
        /// </summary>
        public int allSize;
        public int movieSize;
        public int tvSize;
        public int collectionSize;
    }
}
