/*
 * Holds an inclusive pair of integer bounds; nothing enforces Start <= End, so callers swap or
 * clamp.
 */
using System;

namespace ELROTIA.Interfaces
{
    public class Range
    {
        private int start;
        private int end;

        public int Start
        {
            get { return start; }
            set { start = value; }
        }

        public int End
        {
            get { return end; }
            set { end = value; }
        }

        public Range(int s, int e)
        {
            start = s;
            end = e;
        }
    }
}
