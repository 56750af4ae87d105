// Stand-in for the decoder of strings the program hides from a reader. It decodes nothing and
// returns no text: every call throws, and the paths through it stay as the code wrote them.
using System;

namespace l2vD8Fitdl8qSVEp19
{
    public static class mEqmoE9UxRmX9ogcto
    {
        public static string qZdWvqGMnV(int index)
        {
            throw new NotSupportedException("Hidden string " + index + " is not decoded.");
        }
    }
}
