// Stand-in for the decoder of strings the program hides from a reader. It decodes nothing and
// returns no text: every call throws, and the paths through it stay as the code wrote them.
using System;

namespace BravoNia
{
    public static class StringDecoder
    {
        public static string Decode(int index)
        {
            throw new NotSupportedException("Hidden string " + index + " is not decoded.");
        }
    }
}
