using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace Oblevex
{
    public partial class SVMWrapper
    {
        /// <summary>
        /// Makes a column of predicted class codes into a category column with the classes of Y. The
        /// codes are the labels the model was trained on, which are the positions in Y's category list
        /// (a category cell holds that position), so they index the list directly.
        /// </summary>
        private void MakeIntoCategory(IMatrix mat, List<Category> classCat)
        {
            int[] index = new int[mat.GetSize(0)];
            for (int i = 0; i < index.Length; i++)
                index[i] = Convert.ToInt32(mat.GetElement(new long[] { i, 0 }));
            // A copy of the list, since SetCategory keeps the list it is given.
            List<Category> categories = new List<Category>();
            foreach (Category c in classCat)
                categories.Add(new Category { Label = c.Label, Value = c.Value });
            mat.SetDataType(DataType.Category);
            mat.SetCategory(0, categories, index);
        }
    }
}
