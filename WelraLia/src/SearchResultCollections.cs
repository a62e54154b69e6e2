/*
 * Pairs the KeyName of one collection hit with its summary.
 */
namespace WelraLia
{
    public struct SearchResultCollections
    {
        public KeyName keyName;
        public SearchAggregation aggregation;
    }
}
