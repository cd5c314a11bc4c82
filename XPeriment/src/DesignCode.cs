/*
 * Holds a design type together with integer level, factor, fraction and resolution values.
 */
using System.Windows.Forms;

namespace XPeriment
{
	public class DesignCode
	{
		public DesignType type;
		public int levelCount;
		public int factorCount;
		public int fraction;
		public int resolution;
	}
}
