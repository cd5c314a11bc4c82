using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public enum CMessageBoxOutput
    {
        /// <summary>
        /// Values are distinct single bits, so they can be combined as flags.
        /// </summary>
        YES    = 0x02,
        YESALL = 0x04,
        NO     = 0x08,
        NOALL  = 0x10,
        OK = YES, All = YESALL, No = NO, NoToAll = NOALL
    }

    //Enums necessary to return values from Matrix import/export/creation functions
    public enum ErrorType
	{
		Success,
        OutOfMemory,
        Fail,
        INVALIDNODE,
        OK = Success,
        Ok = Success, IOException = 4, GenericSaveError = 5, InvalidPath = 6, GenericOpenError = 7, FileNotFound = 8, FileFormatInvalid = 9
    }; // end of ErrorType

    public enum AuthenticationStatus
    {
        None,
        Success,
        NoMoreUser,
        InvalidUser,
        InvalidPassword,
        Expired,
        Failed

    };

    /// <summary>
    /// X and Y select the axis and R, C and P select the header kind; the T forms are the
    /// transformed counterparts.
    /// </summary>
    public enum HeaderCopyType
    {
        None,
        XRH,//xAxis, RowHeader,
        XCH,//xAxis, ColumnHeader,
        XPH,//xAxis, Pattern Header,
        YRH,//yAxis, RowHeader,
        YCH,//yAxis, ColumnHeader,
        YPH,//yAxis, PatternHeader
        XTRH,//xAxis, Transformed RowHeader,
        XTCH,//xAxis, Transformed ColumnHeader,
        XTPH,//xAxis, Pattern Header,
        YTRH,//yAxis, Transformed RowHeader,
        YTCH,//yAxis, Transformed ColumnHeader,
        YTPH,//yAxis, PatternHeader
        Copy = None//headers without a mapping are copied inline
    }

    public enum CustomLayoutType
    {
        TwoHorizontal,
        TwoVertical,
        Four,
        TwoHor = TwoHorizontal, TwoVer = TwoVertical
    }

	//Enums necessary to return values from Matrix import/export/creation functions
	public enum DataType
	{
		Double,
		String,
        DateTime,
        None,
        Category,
        Float = Double,
        TString = String,
        REAL = Double, Real = Double, Integer = Double,
        DiscreteVariable = Category,
        FLOAT = Double, STRING = String, numceric = Double, DATE = DateTime, MIXED = None, BOOL = 5,
        Numeric = Double, Mixed = None, Categorical = Category,
        SINGLE = Double, Data = Double, Information = String,
        // Names used by the matrix plots (ELROTIA.Plugins.MatrixViewer.Plots)
        DOUBLE = Double, CATEGORY = Category, INT = Double, INTEGER = Double, INTVALUE = None, Boolean = BOOL, Text = String, SymbolicText = String, DATE_TIME = DateTime, OBJECT = None, RAWDATA = Double, Complex = 6, COMPLEX = Complex, DATASET = 7, APPLYRES = 8, FLAGS = 9,
        // Names used by the grid editor (ELROTIA.Plugins.MatrixViewer.Grid)
        Date = DateTime, Datetime = DateTime, DATETIME = DateTime, NUMERIC = Double, Number = Double, Int = Double,
        TEXT = String, Character = String, Warning = String, Logical = Category, Enum = Category, List = Category,
        Unassigned = None, Unknown = None, UNKNOWN = None,
        // Names used by the ASCII and Matlab export
        StringType = String, CategoryType = Category, Time = DateTime,
        // Names used by the MLR wrapper: real data, and the text of the segment list
        real = Double, discriminatory = String,
        // Names used by the import plugins (ASCII, Excel, GRAMS, NetCDF): numbers, text, spectra and their X/Y columns
        numeric = Double, text = String, Single = Double, General = Double, Class = String, Spectra = Double, SpectralX = Double, SpectralY = Double,
        Matrix = Double,
        // Name used by the statistical tests: their result tables
        DataTypeDouble = Double,
        // Names used by the result plots (ELROTIA.Plugins.ResultViewer)
        MPREAL = Double, Byte = Double, Bit = BOOL, BIT = BOOL, BOOLEAN = BOOL, Char = String, HYBRID = None,
        // Names used by the LDA classification (ELROTIA.Plugins.Predict.LDA): a matrix of class scores with a class column
        Classification = None, Regular = Double, Nominal = Category,
        // Names used by the design plugin: the design table (columns of their own types), its level categories, run numbers and responses
        DATATABLE = None, DOUBLECATEGORY = Category, INTVEC = Double
	};

    /// <summary>
    /// Mirrors the Win32 copy-data layout with every field as a 32-bit int, so pointer fields only
    /// fit a 32-bit process.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public int dwData;
        public int cpData;
        public int lpData;
    }

    /// <summary>
    /// isEnable carries the new enabled state of the apply action.
    /// </summary>
    public delegate void ApplyChangedHandler (object sender, bool isEnable);

    public interface IAnalysis
    {
        IResult Analyze(Dictionary<string, string> parameter);
    } //End of IAnalysis
}//End of namespace
