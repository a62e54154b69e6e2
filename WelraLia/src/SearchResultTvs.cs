/*
 * Pairs the KeyName of one TV hit with its summary.
 */
namespace WelraLia
{
    public struct SearchResultTvs
    {
        public KeyName keyName;
        public SearchAggregation aggregation;
    }
}
