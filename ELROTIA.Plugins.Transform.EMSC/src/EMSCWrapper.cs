/*
 * Exposes a native spectral-correction library in corenumeric.dll to managed code through
 * P/Invoke. Each public method forwards its arguments straight to one native export and returns
 * that export's result unchanged, or widened from int to long. The wrapper has no instance fields,
 * and the native functions take no handle. Any state kept between the set, compute and get calls
 * therefore lives inside the native library and is shared by every EMSCWrapper instance in the
 * process. Params is a separate value type that groups the inputs, ranges and flags for one run.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class EMSCWrapper
    {
        public static int DLL_OK = 1;
        public static int DLL_NOT_LOADED = 2;

        /// <summary>
        /// No EntryPoint is given on any import, so each extern's C# name is the exact symbol
        /// looked up in corenumeric.dll. Renaming one raises EntryPointNotFoundException on its
        /// first call, not at startup.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_Init();
        [DllImport("corenumeric.dll")]
        private static extern void EMSC_Terminate();
        [DllImport("corenumeric.dll")]
        private static extern void EMSC_SetBadSpectra(TMatrix pBadSpectra, float badWeight);
        [DllImport("corenumeric.dll")]
        private static extern void EMSC_SetChWgts(TMatrix chWgts, int nWeightIter);
        [DllImport("corenumeric.dll")]
        private static extern void EMSC_SetGoodSpectra(TMatrix pGoodSpectra, float goodWeight);
        [DllImport("corenumeric.dll")]
        private static extern void EMSC_SetOmitVars(TMatrix pOmitVars);
        [DllImport("corenumeric.dll")]
        private static extern void EMSC_SetRefSpectra(TMatrix pRefSpectra);
        [DllImport("corenumeric.dll")]
        private static extern void EMSC_SetTestset(TMatrix pTestSet);
        /// <summary>
        /// Unlike its neighbours, this one binds to an export named just Compute, with no EMSC_
        /// prefix. That is why the public wrapper carries a different name, Emsc_Compute.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int Compute(TMatrix pMatrix, int modOffset, int modChannel, int modSqChannel, int modSqSpectrum, int modSlope);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetMSCMean(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetBadSpectra(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetBadSpectrumCoeffs(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetGoodSpectra(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetGoodSpectrumCoeffs(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetChWgts(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetChannelCoeffs(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetOffsetCoeffs(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetRefSpectra(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetSlopeCoeffs(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetSqChannelCoeffs(TMatrix pData);
        [DllImport("corenumeric.dll")]
        private static extern int EMSC_GetSqSpectrumCoeffs(TMatrix pData);

        /// <summary>
        /// The native int result is widened to long without being checked against DLL_OK or
        /// DLL_NOT_LOADED here. The DLL is loaded by whichever extern is called first, and a
        /// missing DLL surfaces as DllNotFoundException at that point.
        /// </summary>
        public long Init()
        {
            return EMSC_Init();
        }

        public void Terminate()
        {
            EMSC_Terminate();
        }

        public void SetBadSpectra(TMatrix pBadSpectra, float badWeight)
        {
            EMSC_SetBadSpectra(pBadSpectra, badWeight);
        }

        public void SetChWgts(TMatrix chWgts, int nWeightIter)
        {
            EMSC_SetChWgts(chWgts, nWeightIter);
        }

        public void SetGoodSpectra(TMatrix pGoodSpectra, float goodWeight)
        {
            EMSC_SetGoodSpectra(pGoodSpectra, goodWeight);
        }

        public void SetOmitVars(TMatrix pOmitVars)
        {
            EMSC_SetOmitVars(pOmitVars);
        }

        public void SetRefSpectra(TMatrix pRefSpectra)
        {
            EMSC_SetRefSpectra(pRefSpectra);
        }

        public void SetTestset(TMatrix pTestSet)
        {
            EMSC_SetTestset(pTestSet);
        }

        /// <summary>
        /// The five int mode arguments pass through in the same order as the native signature.
        /// Swapping two of them compiles silently because they share a type. The int status is
        /// widened to long.
        /// </summary>
        public long Emsc_Compute(TMatrix pMatrix, int modOffset, int modChannel, int modSqChannel, int modSqSpectrum, int modSlope)
        {
            return Compute(pMatrix, modOffset, modChannel, modSqChannel, modSqSpectrum, modSlope);
        }

        /// <summary>
        /// Each getter hands pData to native code, and its int status is returned as is, so callers
        /// must check it themselves.
        /// </summary>
        public int GetBadSpectra(TMatrix pData)
        {
            return EMSC_GetBadSpectra(pData);
        }

        public int GetMSCMean(TMatrix pData)
        {
            return EMSC_GetMSCMean(pData);
        }

        public int GetBadSpectrumCoeffs(TMatrix pData)
        {
            return EMSC_GetBadSpectrumCoeffs(pData);
        }

        public int GetGoodSpectra(TMatrix pData)
        {
            return EMSC_GetGoodSpectra(pData);
        }

        /// <summary>
        /// The public name is spelled out, while the native export keeps the short
        /// EMSC_GetRefSpectra.
        /// </summary>
        public int GetReferenceSpectra(TMatrix pData)
        {
            return EMSC_GetRefSpectra(pData);
        }

        public int GetGoodSpectrumCoeffs(TMatrix pData)
        {
            return EMSC_GetGoodSpectrumCoeffs(pData);
        }

        public int GetChannelCoeffs(TMatrix pData)
        {
            return EMSC_GetChannelCoeffs(pData);
        }

        /// <summary>
        /// Maps to the native EMSC_GetChWgts, which pairs with SetChWgts rather than with a
        /// GetChannelWeights export.
        /// </summary>
        public int GetChannelWeights(TMatrix pData)
        {
            return EMSC_GetChWgts(pData);
        }

        public int GetOffsetCoeffs(TMatrix pData)
        {
            return EMSC_GetOffsetCoeffs(pData);
        }

        public int GetSlopeCoeffs(TMatrix pData)
        {
            return EMSC_GetSlopeCoeffs(pData);
        }

        public int GetSqChannelCoeffs(TMatrix pData)
        {
            return EMSC_GetSqChannelCoeffs(pData);
        }

        public int GetSqSpectrumCoeffs(TMatrix pData)
        {
            return EMSC_GetSqSpectrumCoeffs(pData);
        }
    }

    /// <summary>
    /// Params is a struct, so assigning it copies the fields. The List and IMatrix fields are
    /// references, though, so a copy still shares those objects with the original.
    /// </summary>
    public struct Params
    {
        // emsc parameters.
        public IMatrix fullInputMatrix;
        public List<int> fRowRange, fColRange;
        public IMatrix fInputMatrix, fTestSamples, fOmitVariables, fRefSpectra, fGoodSpectra, fBadSpectra, fChWgts;
        public int fModOffset, fModSlope, fChNumber, fSqChNumber, fSqSpectrum, fWeightIter;
        public float fGoodWgt, fBadWgt;
        public List<int> fRangeRef, fRangeGood, fRangeBad;

        /// <summary>
        /// isEMSC is a plain bool that defaults to false, like every other field of a struct
        /// created with default or new Params().
        /// </summary>
        public bool isEMSC;

        public List<int> fLstRange;
        public string omitVarRange, testSamplerange;
    }
}
