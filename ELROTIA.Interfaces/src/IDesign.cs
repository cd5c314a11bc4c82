using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Plugin contract for building and editing designs. Both methods return null on cancel, so
    /// callers must check for null before adding the result.
    /// </summary>
    public interface IDesign
    {
        /// <summary>
        /// Creates a new design. Returns null if canceled
        /// </summary>
        /// <returns></returns>
        IResult GenerateDesign(Dictionary<string, string> parameter, IMatrix input);

        /// <summary>
        /// Lauches the GUI to modify the existing design. Returns null if canceled
        /// </summary>
        /// <returns></returns>
        IResult ModifyDesign();
    }
}
