/*
 * Pairs the KeyName of one movie hit with its summary.
 */
namespace WelraLia
{
    public struct SearchResultMovies
    {
        public KeyName keyName;
        public SearchAggregation aggregation;
    }
}
