/*
 * Declares the integer codes and fixed-layout structs for describing the matrices, file kinds,
 * variables, samples and sets found in multivariate analysis files such as PCA, PLS, MLR and MCR
 * results. There are no methods, so nothing here reads or converts data. The enums give names to
 * raw Int32 codes. The structs fix field order and size so that they can be marshaled to and from
 * unmanaged memory. Their string and array fields are inlined at fixed lengths.
 */
#pragma warning disable
using System;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Input
{
  #region Enumerators
  /// <summary> Enumerator describing Unscrambler bat matrix file types </summary>
  public enum TMatrixID
  {
    /// <summary>
    /// From -11 to -24 each EXP code is the negation of the RES code with the same suffix, e.g.
    /// midEXPXCALTOT -11 against midRESXCALTOT 11. The four codes from -25 to -28 break that rule,
    /// because their RES counterparts sit at 137 to 140.
    /// </summary>
    midEXPPRIXVALVAR = -28,
    midEXPSECXVALVAR = -27,
    midEXPPRIXCALVAR = -26,
    midEXPSECXCALVAR = -25,
    midEXPYVALTOTCVS = -24,
    midEXPXVALTOTCVS = -23,
    midEXPYVALSAMP = -22,
    midEXPYCALSAMP = -21,
    midEXPXVALSAMP = -20,
    midEXPXCALSAMP = -19,
    midEXPYVALVAR = -18,
    midEXPYCALVAR = -17,
    midEXPXVALVAR = -16,
    midEXPXCALVAR = -15,
    midEXPYVALTOT = -14,
    midEXPYCALTOT = -13,
    midEXPXVALTOT = -12,
    midEXPXCALTOT = -11,
    /// <summary>
    /// Nothing is declared from -10 to -2, so a cast from any of those values gives an unnamed
    /// TMatrixID.
    /// </summary>
    midUNDEFINED = -1,
    midRAWDATA = 0,
    midXRAW = 1,
    midYRAW = 2,
    midLEVELLEDVARS = 3,
    midYREFERENCE = 4,
    midXWEIGHT = 5,
    midYWEIGHT = 6,
    midXWEIGHTED = 7,
    midYWEIGHTED = 8,
    midXCENT = 9,
    midYCENT = 10,
    midRESXCALTOT = 11,
    midRESXVALTOT = 12,
    midRESYCALTOT = 13,
    midRESYVALTOT = 14,
    midRESXCALVAR = 15,
    midRESXVALVAR = 16,
    midRESYCALVAR = 17,
    midRESYVALVAR = 18,
    midRESXCALSAMP = 19,
    midRESXVALSAMP = 20,
    midRESYCALSAMP = 21,
    midRESYVALSAMP = 22,
    midRESXVALTOTCVS = 23,
    midRESYVALTOTCVS = 24,
    midEXTRAVAL = 25,
    midHICALMEAN = 26,
    midPAX = 27,
    midWAX = 28,
    midQAY = 29,
    midTAI = 30,
    midUAI = 31,
    midSQUSUM = 32,
    midHI = 33,
    midHX = 34,
    midXBIAS = 35,
    midYBIAS = 36,
    midEIX = 37,
    midFIY = 38,
    midB = 39,
    midB0 = 40,
    midBDIAGNOSIS = 41,
    midBW = 42,
    midB0W = 43,
    midBDIAGNOSISW = 44,
    midYPREDCAL = 45,
    midYPREDVAL = 46,
    midRMSECAL = 47,
    midRMSEVAL = 48,
    midPCXVARCORR = 49,
    midSTUDENTRES = 50,
    midYPREDSTDERR = 51,
    midMULTCORRCAL = 52,
    midMULTCORRVAL = 53,
    midBSTDERROR = 54,
    midBSTDERROR0 = 55,
    midTFPVALUES = 56,
    midTFPVALUES0 = 57,
    midSTATNSAMP = 58,
    midSTATMEAN = 59,
    midSTATSDEV = 60,
    midSTATCORR = 61,
    midSTATPERCENTILE = 62,
    midSTATPRECISION = 63,
    midMULTCOMPNSAMP = 64,
    midMULTCOMPMEAN = 65,
    midMULTCOMPT = 66,
    midEFFECTS = 67,
    midFVALEFF = 68,
    midPVALEFF = 69,
    midSIGLEVELEFF = 70,
    midTVALCURV = 71,
    midPVALCURV = 72,
    midPERCENTILEPRED = 73,
    midPERCENTILEMEAS = 74,
    midANOVATAB = 75,
    midANOVATAB0 = 76,
    /// <summary>
    /// The value 77 is skipped between midANOVATAB0 and this member.
    /// </summary>
    midB0UNCENTLINMOD = 78,
    midMODCHECK = 79,
    midLACKOFFIT = 80,
    midMMSPTCOORD = 81,
    midMMSYPRED = 82,
    midMMSCODE = 83,
    midCANONDIR = 84,
    midEIGENVALUES = 85,
    midYPREDICTED = 86,
    midYDEVIATION = 87,
    midYREFPRED = 88,
    midANOVASUM = 89,
    midEXTRAVALPRED = 90,
    midMOSIHI = 91,
    midS0 = 92,
    midSI = 93,
    midSIS0 = 94,
    midMODELPOWER = 95,
    midDISCRPOWER = 96,
    midMODDISTANCE = 97,
    midMSCMEAN = 98,
    midMSCMEANVAR = 99,
    midMSCACOEFF = 100,
    midMSCBCOEFF = 101,
    midWEIGHTIS = 102,
    midCENTIS = 103,
    midMEMBERS = 104,
    /// <summary>
    /// Each sum is fixed at compile time. Every member from here to midROTMATRIX equals its written
    /// base plus 2, so this one is 107, which leaves 105 and 106 unused after midMEMBERS.
    /// </summary>
    midJACKROTWAX = 105 + 1 + 1,
    midJACKROTPAX = 106 + 1 + 1,
    midJACKROTQAY = 107 + 1 + 1,
    midJACKROTTAI = 108 + 1 + 1,
    midJACKBW = 109 + 1 + 1,
    midJACKVARWAX = 110 + 1 + 1,
    midJACKVARPAX = 111 + 1 + 1,
    midJACKVARQAY = 112 + 1 + 1,
    midJACKVARTAI = 113 + 1 + 1,
    midJACKVARBW = 114 + 1 + 1,
    midJACKSIGNIFW = 115 + 1 + 1,
    midJACKSIGNIFP = 116 + 1 + 1,
    midJACKSIGNIFQ = 117 + 1 + 1,
    midJACKSIGNIFB = 118 + 1 + 1,
    midHOTELLINGT2 = 119 + 1 + 1,
    midHOTELLINGT2LIM = 120 + 1 + 1,
    /// <summary>
    /// The written base 121 is skipped, so 123 is unused between midHOTELLINGT2LIM (122) and this
    /// member (124).
    /// </summary>
    midXCENTVPVS = 122 + 1 + 1,
    midXWEIGHTVPVS = 123 + 1 + 1,
    midWAXVP = 124 + 1 + 1,
    midWAXVS = 125 + 1 + 1,
    midRESXVPVSCAL = 126 + 1 + 1,
    midRESXVPCAL = 127 + 1 + 1,
    midRESXVSCAL = 128 + 1 + 1,
    midRESXVPVSVAL = 129 + 1 + 1,
    midRESXVPVAL = 130 + 1 + 1,
    midRESXVSVAL = 131 + 1 + 1,
    midB3WAYPLS = 132 + 1 + 1,
    mid3DXRAW = 133 + 1 + 1,
    midWAXK = 134 + 1 + 1,
    midRESPRIXVALVAR = 135 + 1 + 1,
    midRESSECXVALVAR = 136 + 1 + 1,
    midRESPRIXCALVAR = 137 + 1 + 1,
    midRESSECXCALVAR = 138 + 1 + 1,
    midEXPXCALTOTPER = 139 + 1 + 1,
    midEXPXVALTOTPER = 140 + 1 + 1,
    midPCYVARCORR = 141 + 1 + 1,
    midXWEIGHTPRI = 142 + 1 + 1,
    midXWEIGHTSEC = 143 + 1 + 1,
    midEMSCOFFSETCOEFFS = 144 + 1 + 1,
    midEMSCCHANNELCOEFFS = 145 + 1 + 1,
    midEMSCSQCHANNELCOEFFS = 146 + 1 + 1,
    midEMSCSQSPECTRUMCOEFFS = 147 + 1 + 1,
    midEMSCBADSPECTRUMCOEFFS = 148 + 1 + 1,
    midEMSCGOODSPECTRUMCOEFFS = 149 + 1 + 1,
    midEMSCSLOPECOEFFS = 150 + 1 + 1,
    midEMSCREFSAMPLE = 151 + 1 + 1,
    midEMSCGOODSAMPLES = 152 + 1 + 1,
    midEMSCBADSAMPLES = 153 + 1 + 1,
    midEMSCCHANNELWEIGHTSAMPLES = 154 + 1 + 1,

    midCONC = 155 + 1 + 1,
    midSPEC = 156 + 1 + 1,
    midRESMCRSAMP = 157 + 1 + 1,
    midRESMCRVAR = 158 + 1 + 1,
    midRESMCRTOT = 159 + 1 + 1,
    midRESPCASAMP = 160 + 1 + 1,
    midRESPCAVAR = 161 + 1 + 1,
    midRESPCATOT = 162 + 1 + 1,
    /// <summary>
    /// The written base 163 is skipped, so 165 is unused and this member is 166.
    /// </summary>
    midROTMATRIX = 164 + 1 + 1,
    /// <summary>
    /// The codes from here on are written as plain literals with no offset, which leaves 167 to 179
    /// unused.
    /// </summary>
    midINLIERLIM = 180,
    midMINMAHDIST = 181,

    /// <summary>
    /// These four codes stand well apart from the contiguous range above and follow no offset
    /// pattern.
    /// </summary>
    midMODDISTM = 1000,
    midTAICLASSM = 1100,
    midHICLASSM = 1200,
    midEILO = 2000
  }
  /// <summary>
  /// The codes are grouped by their tens digit rather than by declaration order, e.g. MCR (1012)
  /// sits numerically beside PCA even though it is declared later. All values are explicit, so
  /// reordering the members leaves every code unchanged.
  /// </summary>
  public enum fileType
  {
    /* General statistics */
    STATISTICS = 1010,
    /* General PCA */
    PCA = 1011,
    /* General designed experiments */
    ANALYSIS_OF_EFFECTS = 1020,
    RESPONSE_SURFACE = 1021,
    /* General multiple variable regression */
    MLR = 1040, PLS1 = 1041, PLS2 = 1042, PCR = 1043, MSC = 1050,
    EMSC = 1051,
    /* General prediction or classification */
    PROJECTION = 1029,
    PREDICTION = 1030,
    CLASSIFICATION = 1031,
    MCR = 1012,       //  Used for projection of new data onto an MCR model
                      //  Used for prediction of samples with a trilinear PLS model
    ThreeDPLS = 1044,
    ThreeDPrediction = 1032
  }
  /// <summary>
  /// The codes are sparse. Casting an Int32 that matches none of them gives an unnamed value, not
  /// an error.
  /// </summary>
  public enum variableType
  {
    Empty = 0,
    Category = 15,
    Continuous = 16
  }
  #endregion

  #region Structs
  /// <summary>
  /// OmitVarSet is marshaled inline as a fixed buffer of 5000 characters. A longer string is
  /// truncated to fit with its terminator.
  /// </summary>
  public struct TEMSCData
  {
    public Int32 lModOffset;
    public Int32 lModChannel;
    public Int32 lModSqChannel;
    public Int32 lModSqSpectrum;
    public Int32 lModSlope;
    public Int32 lMeanCenter;
    public Int32 lWeightIter;
    public float fGoodWeighting;
    public float fBadWeighting;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5000)]
    public string OmitVarSet;
  }

  /// <summary>
  /// This struct is internal, unlike its neighbours. It has four sequential Int32 fields, 16 bytes
  /// in all, and no marshaling attributes.
  /// </summary>
  internal struct TRecalcInfo {
      public Int32 uncertaintyTest;
      public Int32 cvMethod, numOfSegments, categoryVar;
  }


  /// <summary>.UNSCRAMBLER FILE STRUCTURES</summary>
  public struct TVarProps
  {
    /// <summary>
    /// TVarProps is made up of 21 four-byte Int32 and float fields, 84 bytes laid out in
    /// declaration order. Inserting or reordering a field shifts the offset of every field after
    /// it.
    /// </summary>
    public Int32 lMarked, lKeptOut,
                  lLockLevel, lVectorNumber,
                  lWeightCode;
    public float WeightConstant_A;
    public float WeightConstant_B;
    // data type of variable: Empty,general,spectrum
    public Int32 lVariableType;
    // data type of variable: code, continuous
    public Int32 lDataType;
    // Predictor or response variable
    public Int32 lVariableLevelType;
    // Category number. id of grouping variable
    public Int32 lSubGroupVariableNumber;
    public Int32 lDesignGroup;
    public Int32 lFormat;
    public Int32 lWidth;
    public Int32 lPrecision;
    public Int32 lPixelWidth;
    public Int32 lMeasurementFlag;
    public Int32 lMeasurementIndex;
    public Int32 lNum_Measurements;
    public Int32 nNumLevelEntries;
    public Int32 lType;
  }


  public struct TSampleProps
  {
    /// <summary>
    /// The first seven fields repeat TVarProps in the same order and types. Five Int32 fields and a
    /// 40-character inline name follow.
    /// </summary>
    public Int32 lMarked, lKeptOut,
                  lLockLevel, lVectorNumber,
                  lWeightCode;
    public float WeightConstant_A;
    public float WeightConstant_B;
    public Int32 lTestSampleCode;
    public Int32 lCrossValidationSegment;
    public Int32 lSampleType;
    public Int32 lReferencePointNum;
    public Int32 lReplicateNum;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
    public string wLevelName;
  }

  /// <summary>
  /// Values holds only an address, whose width depends on the process bitness, so the struct size
  /// differs between 32-bit and 64-bit. Nothing in this struct frees the memory it points to.
  /// </summary>
  public struct TTransInfo
  {
    public Int32 nCount;
    public IntPtr Values;
  }

  public struct TSet
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
    public string SetName;
    public Int32 lSetType;                          /* 0 = test; 1 = validation, 2 = calibration */
    public Int32 lSetDataType;                      /* 0 = raw, 1 = result */
    /// <summary>
    /// Like OmitVarSet, Interval is inlined at 5000 characters.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5000)]
    public string Interval;
    public Int32 lInteractionEffectEntries;
    /// <summary>
    /// The array is marshaled inline as eight Int32 values, 32 bytes. A default TSet leaves the
    /// managed field null.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public Int32[] lReserved;
  }
  #endregion

}
