/*
 * Holds filterName, keyNumber and start as strings, while SearchResult keeps its own start as an
 * int.
 */
namespace WelraLia
{
    public struct KeyName
    {
        public string filterName;
        public string keyNumber;
        public string start;
    }
}
