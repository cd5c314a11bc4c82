using System;
using System.IO;

namespace ELROTIA.Interfaces
{
	// Temporary file information
	public class TFileInfo  // tfi
	{
		public string name;    // String
		public long pos;             // Current position
		public long length;          // File length
        public BinaryReader binr;  // Active binary reader
        public BinaryWriter binw;  // Active binary writer

		public TFileInfo()
		{
			name = string.Empty;
			length = 0;
			pos = 0;
			binr = null;
            binw = null;
		}
	}
}//ns
