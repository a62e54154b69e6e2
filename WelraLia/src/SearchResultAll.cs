/*
 * Pairs the KeyName of one hit in the all list with its summary.
 */
namespace WelraLia
{
    public struct SearchResultAll
    {
        public KeyName keyName;
        public SearchAggregation aggregation;
    }
}
