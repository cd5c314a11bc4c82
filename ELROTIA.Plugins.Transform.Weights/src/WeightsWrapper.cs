using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Applies per-variable weights (WeightWrapper in ELROTIA.Components computes them): in place, every value of
    /// column j of data is multiplied by weight j of the 1 x columns weights matrix. Missing
    /// values stay missing.
    /// </summary>
    public class WeightsWrapper
    {
        public unsafe void ComputeWeighted(TMatrix data, TMatrix weights)
        {
            float* x = (float*)data.aData.ToPointer();
            float* w = (float*)weights.aData.ToPointer();
            int planes = data.NumPlanes > 0 ? data.NumPlanes : 1;
            for (int i = 0; i < data.NumRows; i++)
                for (int j = 0; j < data.NumColumns; j++)
                    for (int k = 0; k < planes; k++)
                        x[((long)i * data.NumColumns + j) * planes + k] *= w[j];
        }
    }
}
