/*
 * Writes a matrix to a delimited text file: optional column-header lines, then one line per sample
 * (dimension 0), holding optional row-header cells and then each variable's (dimension 1) value.
 * The constructor only stores settings, and WriteAscii does all the work. It creates or overwrites
 * the file and returns true after closing the stream. Header names are wrapped in the name quote
 * and values in the number quote.
 */
using ELROTIA;
using ELROTIA.Interfaces;


namespace ELROTIA.Plugins.Output
{
	internal class CSVWriter
	{
		private IMatrix exportMatrix;
		private string fileName;
		private string delimeter;

		private bool varList = false;
		private bool samList = false;
		private string nameQuote;
		private string numQuote;
		private string missVal;

		public CSVWriter(IMatrix matrix, string filename, string del, bool varlist, bool samlist, string namequote, 
			string numquote, string missvaltext)
		{
			this.exportMatrix = matrix;
			this.fileName = filename;
			this.delimeter = del;

			this.nameQuote = namequote;
			this.numQuote = numquote;
			this.varList = varlist;
			this.samList = samlist;
			this.missVal = missvaltext;
		}

		public bool WriteAscii()
		{
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
			System.IO.StreamWriter stream = fileInfo.CreateText();
			

			long noSam = this.exportMatrix.GetSize(0);
			long noVar = this.exportMatrix.GetSize(1);

			string buffer = string.Empty;
			
			long headerCount = this.exportMatrix.GetHeaderCount(1);
			string delim = string.Empty;
			

			// One line is written per dimension-1 header level, so a matrix with two header levels
			// gets two header lines before the data.
			if (this.varList == true)
			{
				for (long hd = 0; hd < headerCount; hd++)
				{
					buffer = string.Empty;
					
					if (this.samList == true)
					{
						// Empty leading cells pad the header line over the row-header columns, so
						// with two row-header levels and "," the line starts with ",," before the
						// first name.
						for (long hc = 0; hc < this.exportMatrix.GetHeaderCount(0); hc++)
							buffer += delimeter;
					}

					for (long i = 0; i < noVar; i++)
					{
						if (i > 0) delim = delimeter;

						string thisHeader = ((object[])exportMatrix.GetHeaders(1, (int)hd )).GetValue(i) == null ? string.Empty : ((object[])exportMatrix.GetHeaders(1, (int)hd ))
							.GetValue(i).ToString();

						buffer += delim + this.nameQuote + thisHeader + this.nameQuote ;
					}

					stream.WriteLine(buffer);
					// delim is only ever set inside the loop, never cleared, so it must be reset
					// here or the next line would start with a separator.
					delim = string.Empty;
				}
			}

			string thisRow = string.Empty;
			delim = string.Empty;

			for (long j = 0; j < noSam; j++)
			{
				buffer = string.Empty;
				if (this.samList == true)
				{
					long noRow = this.exportMatrix.GetHeaderCount(0);
					for (long k = 0; k < noRow; k++)
					{
						if (k > 0) delim = delimeter;

                        // Checking to see if any of the sample row header contains null values,
                        // this is somewhay a special case, but it would crash if it is not
                        // handled

						string thisHeader = ((object[])exportMatrix.GetHeaders(0, (int)k)).GetValue(j) == null ? string.Empty : ((object[])exportMatrix.GetHeaders(0, (int)k))
							.GetValue(j).ToString();

						buffer += delim + this.nameQuote + thisHeader + this.nameQuote ;
					}
				}

				thisRow = string.Empty;
				for (int i = 0; i < noVar; i++)
				{
					// When row headers were written, the first value also needs a separator after
					// them.
					if (i > 0 || this.samList) delim = delimeter;

					if (exportMatrix.IsNAN(new long[] {j, i}) == true || this.exportMatrix.GetElement(new long[] {j, i}) == null)
					{
						// Missing cells in string columns get the configured missing-value text.
						// Other columns fall back to Convert.ToString of the element, which gives
						// an empty string for null.
						if (exportMatrix.GetColumnDataType(i) == DataType.StringType)
						{
							thisRow = missVal;
						}
						else
						{
							thisRow = System.Convert.ToString(this.exportMatrix.GetElement(new long[] {j, i}) );
						}
					}
					else
					{
						// Category cells are written as their numeric Value, not as a label.
						if (this.exportMatrix.GetColumnDataType(i) == DataType.CategoryType)
						{
							Category category = this.exportMatrix.GetElement(new long[]{ j, i}) as Category;

							float cat = category.Value;

							thisRow = "" + cat;
						}
						else
						{
							thisRow = System.Convert.ToString(this.exportMatrix.GetElement(new long[] {j, i}) ); 
						}
					}
					
					
					buffer += delim + this.numQuote +  thisRow + this.numQuote;
				}

				stream.WriteLine(buffer);
				delim = string.Empty;
			}

			stream.Close();
			return true;
		}
	}
}
