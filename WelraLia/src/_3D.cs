/*
 * Pairs index and information strings with an isMvc3D flag, and the type name starts with an
 * underscore because C# identifiers cannot begin with a digit.
 */
namespace WelraLia
{
    public struct _3D
    {
        public string index;
        public string information;
        public bool isMvc3D;
    }
}
