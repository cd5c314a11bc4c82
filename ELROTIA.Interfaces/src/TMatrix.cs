using System;
using System.Runtime.InteropServices;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Matrix as the native numerical core sees it: float32 data, row-major, plane index fastest.
    /// id 2000 marks an output whose buffer native code sizes and owns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class TMatrix
    {
        public int id;
        public int NumRows;
        public int NumColumns;
        public int NumPlanes;
        public IntPtr aData;
    }
}
