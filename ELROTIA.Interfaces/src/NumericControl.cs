using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// The number box of the dialogs (decimal Value, Minimum, Maximum, Increment, ValueChanged).
    /// </summary>
    public class NumericControl : NumericUpDown
    {
    }
}
