using System;
using System.Collections.Generic;
using System.Xml;

namespace ELROTIA.Interfaces
{
    #region Enumerations

    /// <summary>
    /// Tells which kind of project node, matrix or result, may act as the source of an operation.
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// No association
        /// </summary>
        None = 0,
        /// <summary>
        /// Source node is a matrix
        /// </summary>
        Matrix,
        /// <summary>
        /// Source node is a result
        /// </summary>
        Result,
        /// <summary>
        /// Both matrix and result can be source nodes
        /// </summary>
        Both,
    }

    /// <summary>
    /// Values are single bits, so several keepout kinds can be combined with a bitwise OR, for
    /// example Category | Constant = 0x22. The value 0x1 is not used.
    /// </summary>
    public enum KeepOutType
    {
        Category = 0x2,
        String = 0x4,
        DateTime = 0x8,
        AllMissing = 0x10,
        Constant = 0x20,
        HasMissing = 0x40,
        ZeroColumns = Constant,
        // Rows that hold no data; columns marked bad or kept out by the user (the latter two have
        // no automatic rule: user keep-outs are already dropped by GetMatrixWithoutKeepouts).
        Invalid = AllMissing, BadVariable = 0x80, User = 0x100,
        // Names used by the regression dialogs (MLR, LPLS)
        AllMissingValuesForElement = AllMissing, Missing = AllMissing, Zeros = Constant,
        AutomaticallyRemovedConstant = Constant, Bad = BadVariable, Excluded = User,
        // Names used by MCR: rows or columns with no data
        Empty = AllMissing,
        // Names used by descriptive statistics: raw data keeps rows with some missing values
        // (they are counted) and drops only empty rows, and variables that are empty or not numbers
        Raw = AllMissing, RawVariables = AllMissing | Category | String | DateTime,
        NONE = 0
    }
    #endregion
    /// <summary>
    /// 
    /// 
    /// Data indexing should check for NAN[] or INFINITY[] to be as Keepouts.
    /// 
    /// </summary>
    public interface IMatrix
    {
        /// <summary>
        /// Create new instance of Copy of this matrix
        /// </summary>
        /// <returns></returns>
        IMatrix Clone();

        /// <summary>
        /// Create new instance of Copy of this matrix
        /// </summary>
        /// <returns></returns>
        IMatrix Clone(bool addmetadata);

        /// <summary>
        /// Builds the subset of this matrix given by the listed row and column indices.
        /// </summary>
        IMatrix CopySubsetMatrix(IMatrix subsetMatrix, List<int> rowIndices, List<int> colIndices);

        /// <summary>
        /// Replaces all datamembers (excpet index headers and name) from the given one
        /// If number of rows is different, rowranges are cleared
        /// </summary>
        /// <param name="mat"></param>
        void UpdateMatrix(IMatrix mat);

        /// <param name="columnIndex">-1: All columns.</param>
        /// <returns></returns>
        DataType GetColumnDataType(int columnIndex);

        /// <param name="columnIndex">-1: All columns.</param>
        /// <returns></returns>
        void SetColumnDataType(int columnIndex, DataType type);

        /// <summary>
        /// Get data type (Data / Prior)
        /// </summary>
        /// <returns></returns>
        DataType GetDataType();

        /// <summary>
        /// Set data type (Data / Prior)
        /// </summary>
        /// <param name="type"></param>
        void SetDataType(DataType type);

        /// <summary>
        /// Set name.
        /// </summary>
        /// <param name="name"></param>
        void SetName(String name);

        /// <summary>
        /// Set name with an internal name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="internalName"></param>
        void SetName(String name, String internalName);

        /// <summary>
        /// Set internal name, so that every
        /// matrix can be identified by unique handle
        /// </summary>
        /// <param name="name"></param>
        void SetInternalName(String name);

        /// <summary>
        /// Get name
        /// </summary>
        /// <returns></returns>
        String GetName();

        /// <summary>
        /// Get Internal name
        /// </summary>
        /// <returns></returns>
        String GetInternalName();

        /// <summary>
        /// Get number of column (dim=0) or row (dim=1) headers
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        int GetHeaderCount(int dim);

        /// <summary>
        /// Set the number of headers for a given dimension. Can be cleared and/or increased.
        /// </summary>
        /// <param name="dim">Dimension: 0 for columns, 1 for rows</param>
        /// <param name="numHeaders">Number of headers to keep</param>
        void SetHeaderCount(int dim, int numHeaders);

        /// <summary>
        /// Set header type for all headers in given dimension
        /// </summary>
        /// <param name="dim">Dimension: 0 for columns, 1 for rows</param>
        /// <param name="headerIndex">Index of header</param>
        /// <param name="headerType">Header type</param>
        void SetHeaderType(int dim, int headerIndex, DataType headerType);

        /// <param name="dim">Dimension: 0 for columns, 1 for rows</param>
        /// <param name="headerIndex">Index of header</param>
        /// <returns></returns>
        DataType GetHeaderType(int dim, int headerIndex);

        /// <summary>
        /// Set headers for a given header number and dimension
        /// </summary>
        /// <param name="dim">Dimension: 0 for columns, 1 for rows</param>
        /// <param name="headerIndex">Index of header</param>
        /// <param name="value"></param>
        void SetHeaders(int dim, int headerIndex, object[] value);

        /// <summary>
        /// Get header for given header index and dimension (column=0, row=1)
        /// </summary>
        /// <param name="dim">Dimension: 0 for columns, 1 for rows</param>
        /// <param name="headerindex">HeaderIndex for the given dimension</param>
        /// <returns></returns>
        Object[] GetHeaders(int dim, int headerindex);

        /// <summary>
        /// Set individual header element
        /// </summary>
        /// <param name="dim">Dimension 0/1=column/row header</param>
        /// <param name="headerIndex">ith column/row</param>
        /// <param name="elementIndex">jth element in the column/row</param>
        /// <param name="value"></param>
        void SetHeader(int dim, int headerIndex, int elementIndex, Object value);

        /// <summary>
        /// Set individual header element
        /// </summary>
        /// <param name="dim">Dimension 0/1=column/row header</param>
        /// <param name="headerIndex">ith column/row</param>
        /// <param name="elementIndex">jth element in the column/row</param>
        /// <returns></returns>
        Object GetHeader(int dim, int headerIndex, int elementIndex);

        /// <summary>
        /// Get size of the matrix in given dimension (column=0, row=1)
        /// </summary>
        /// <param name="dim">Dimension: 0 for columns, 1 for rows</param>
        /// <returns></returns>
        long GetSize(int dim);

        /// <summary>
        /// Returns total number of rows or columns of the matrix
        /// </summary>
        /// <param name="dim">Dimension: 0 for columns, 1 for rows</param>
        /// <param name="bkeepout">"true" means consider keepouts, "false" otherwise</param>
        /// <returns></returns>
        long GetSize(int dim, bool bkeepout);

        /// <summary>
        /// Get total number of elements in the matrix counting keepouts.
        /// </summary>
        /// <returns>number of elements</returns>
        long GetElementCount();

        /// <summary>
        /// Return number of dimension of the matrix
        /// </summary>
        /// <returns></returns>
        int GetDimensionCount();

        /// <summary>
        /// Re-orders the matrix with new order of indices
        /// </summary>
        /// <param name="indices"></param>
        bool Reshape(params long[] indices);

        /// <summary>
        /// Returns a set of selected indicees for each of the dimensions
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        void SetSelection(List<int>[] selection);

        /// <summary>
        /// Set an array of selections for each of the dimensions of the matrix
        /// Set as empty list for whole dimension selection
        /// This class uses the reference of the given data type.
        /// </summary>
        /// <param name="selection">List of integer values to be selected. Only one hashtable</param>
        List<int>[] GetSelection();

        /// <summary>
        /// Set matrix value at the given indexes. Generic function
        /// </summary>
        /// <param name="value"></param>
        /// <param name="indexes"></param>
        void SetElement(Object value, params long[] indexes);

        /// <summary>
        /// Get matrix element value at the given indicees
        /// </summary>
        /// <param name="indexes"></param>
        /// <returns></returns>
        Object GetElement(params long[] indexes);

        /// <summary>
        /// The element at row and column of a two-dimensional matrix (GetElement)
        /// </summary>
        Object this[long row, long column] { get; }

        /// <summary>
        /// Set new data array using Java object reference
        /// </summary>
        /// <param name="values"></param>
        void SetRawDataArray(IntPtr values);

        /// <summary>
        /// Set internal data array. Recommended to copy the data from another
        /// matrix, if both uses same java "data"
        /// </summary>
        /// <returns></returns>
        IntPtr GetRawDataArray();

        /// <summary>
        /// Associate a file info with this matrix object
        /// </summary>
        /// <param name="obj"></param>
        void SetFileInfo(Object obj);

        /// <summary>
        /// Creates a matrix range based on given selection
        /// </summary>
        /// <param name="name"></param>
        /// <param name="selection"></param>
        /// <returns></returns>
        MatrixRange CreateRange(String name, List<int>[] selection);

        /// <summary>
        /// Create a range based on given partcipation. 
        /// Partcipation format: a++++++b, a--b,
        /// a = start dimension
        /// b = end dimension
        /// there must be succesive "+"s before "-" sign
        /// </summary>
        /// <param name="name"></param>
        /// <param name="partcipation"></param>
        /// <returns></returns>
        MatrixRange CreateRange(String name, String[] selection);

        /// <summary>
        /// Builds a row range from the text form of a selection. IsValidRowRange checks that text
        /// first.
        /// </summary>
        MatrixRangeAbstract CreateRowRange(String name, String selection);

        /// <summary>
        /// Builds a column range from the text form of a selection. IsValidColumnRange checks that
        /// text first.
        /// </summary>
        MatrixRangeAbstract CreateColumnRange(String name, String selection);

        /// <summary>
        /// Return the range at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        MatrixRange GetRange(int index);

        /// <summary>
        /// Returns the matrixRow at the given index
        /// </summary>
        /// <param name="index">index for row range</param>
        /// <returns></returns>   
        MatrixRange GetRange(String name);

        /// <summary>
        /// Returns a range built out of given row and column range
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        /// <returns></returns>
        MatrixRange GetRange(int matrixRowRangeIndex, int matrixColumnRangeIndex);

        /// <summary>
        /// Combines one row range and one column range into a single two-dimensional range.
        /// </summary>
        MatrixRange GetRange(MatrixRowRange rowRange, MatrixColumnRange colRange);

        /// <summary>
        /// Returns all ranges in one go
        /// </summary>
        /// <returns></returns>
        List<MatrixRange> GetRanges();

        /// <summary>
        /// Returns the matrixRow at the given index
        /// </summary>
        /// <param name="index">index for row range</param>
        /// <returns></returns>
        void RemoveRange(int index);

        /// <summary>
        /// Remove range with a given name
        /// </summary>
        /// <param name="name"></param>
        void RemoveRange(String name);

        /// <summary>
        /// Remove given range
        /// </summary>
        /// <param name="name"></param>
        void RemoveRange(MatrixRangeAbstract name);

        /// <summary>
        /// Returns the number of rows ranges associated with the matrix
        /// </summary>
        /// <returns></returns>
        int GetRangeCount();

        /// <summary>
        /// Appends given empty range to the current list of ranges
        /// </summary>
        /// <param name="range"></param>
        void AddRange(MatrixRangeAbstract range);

        /// <summary>
        /// Return row ranges associated with this matrix
        /// </summary>
        /// <returns></returns>
        List<MatrixRowRange> GetRowRanges();

        /// <summary>
        /// Return column ranges associated with this matrix
        /// </summary>
        /// <returns></returns>
        List<MatrixColumnRange> GetColumnRanges();

        /// <summary>
        /// Returns "true" if the element is NAN (not-a-number). false otherwise.
        /// </summary>
        /// <returns></returns>
        bool IsNAN(params long[] indexes);

        /// <summary>
        /// Returns "true" if the element is INF (positive or negative infinity). false otherwise.
        /// </summary>
        /// <returns></returns>
        bool IsINF(params long[] indexes);

        /// <summary>
        /// Returns "true" if, on the given dimension and the index, the column or row
        /// all consists of missing values. Useful for keepout checks
        /// </summary>
        /// <param name="dim"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        bool IsAllMissing(int dim, int index);

        /// <summary>
        /// Returns true if this Matrix contains no data.
        /// </summary>
        /// <returns></returns>
        bool IsAllMissing();

        /// <summary>
        /// Returns "true" if, on the given dimension and the index, the column or row
        /// has at least one missing value. Useful for keepout checks
        /// </summary>
        /// <returns></returns>
        bool HasMissing(int dimension, int index);

        /// <summary>
        /// Returns "true" if, on the given dimension and the index, the column or row
        /// all have the same value. Useful for keepout checks
        /// </summary>
        /// <returns></returns>
        bool IsConstant(int dim, int index);

        #region Layer Methods
        /// <summary>
        /// Turn on/off editable flag of the data. Note that the system does not do any checks.
        /// User is responsible for the status of the flag (read-only/editable)
        /// </summary>
        /// <param name="editable"></param>
        void SetEditable(Boolean editable);

        /// <summary>
        /// Set the layer Name
        /// </summary>
        /// <param name="name"></param>
        void SetLayerName(String name);

        /// <summary>
        /// Get Layer Name
        /// </summary>
        /// <returns></returns>
        String GetLayerName();

        /// <summary>
        /// Get editable flag
        /// </summary>
        /// <returns></returns>
        Boolean IsEditable();
        #endregion

        #region MetaData Methods
        /// <summary>
        /// Set or Append meta-data
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void SetMetadata(String key, String value);

        /// <summary>
        /// Get Meta data 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        String GetMetadata(String key);

        /// <summary>
        /// Get all meta-data
        /// </summary>
        /// <returns></returns>
        Dictionary<String, String> GetAllMetadata();

        /// <summary>
        /// Returns whether the key was present and has been removed.
        /// </summary>
        Boolean RemoveMetadata(String key);
        #endregion

        #region Log Methods
        /// <summary>
        /// Get Current Log Data Type
        /// </summary>
        /// <returns></returns>
        String GetLogString();

        /// <summary>
        /// Set Current Log Data Type
        /// </summary>
        /// <param name="dt"></param>
        void SetLogString(string log);
        #endregion

        /// <summary>
        /// Save the matrix to file in CSV format. Delimiter is comma (",")
        /// </summary>
        /// <param name="filename"></param>
        Boolean SaveCSV(String filename);

        /// <summary>
        /// Saves the matrix into the xml stream in UNSS format
        /// </summary>
        /// <param name="xWriter">XML text writer</param>
        /// <param name="slicer">slicer enumeration</param>
        ErrorType Write(String path, ref long index, XmlTextWriter xWriter, Boolean writeDeclearation, HeaderCopyType[] hrDataType);

        /// <summary>
        /// Stores the design as an XML string on the matrix. GetDesignXML returns it.
        /// </summary>
        void SetDesignXML(String designxml);

        String GetDesignXML();

        /// <summary>
        /// Removes every row range. UpdateMatrix also clears row ranges when the number of rows
        /// changes.
        /// </summary>
        void ClearRowRange();

        /// <summary>
        /// Removes every column range of the matrix.
        /// </summary>
        void ClearColumnRange();

        /// <summary>
        /// type is an int, not a KeepOutType, so callers pass the flag value as a number. When
        /// isAppend is false, the new keepout replaces the existing keepout of that type.
        /// </summary>
        void AddKeepOut(string keepout, int type, bool isAppend);

        /// <summary>
        /// dimension follows the rule used throughout this interface: 0 for columns, 1 for rows.
        /// </summary>
        void SetAutomaticKeepOut(int dimension, KeepOutType keepOutType);

        /// <summary>
        /// Removes a keepout of the given type. GetKeepOut returns the current keepout of a type as
        /// a string.
        /// </summary>
        void RemoveKeepOut(string keepout, int type);
        string GetKeepOut(int type);

        /// <summary>
        /// Apply the pretreatment list on the current matrix
        /// </summary>
        /// <param name="parameters">pretreatment xml string</param>
        IResult ApplyPretreatment(Dictionary<String, String> parameters, IApplication mainAppRef);

        /// <summary>
        /// Get category values of a column. If there are no category, this method returns 0
        /// and the return array will be null.
        /// </summary>
        /// <param name="index">Column index </param>
        /// <param name="categoryList">List that contains all the categories of this column</param>
        /// <returns>Data values of this column as categorized data</returns>
        int GetCategory(int index, ref List<Category> categoryList, ref int[] columnData);

        /// <summary>
        /// Mirror of GetCategory. Writes a category list and the coded column values back to the
        /// column at index.
        /// </summary>
        int SetCategory(int index, List<Category> categoryList, int[] columnData);

        /// <summary>
        /// Get the last string from the log string that contains the list of pretreatments 
        /// </summary>
        /// <returns></returns>
        List<String> GetAppliedPretreatments(IApplication appRef, bool getExtraInfo);

        /// <summary>
        /// Determines if the node in the app is the same as the matrix object
        /// </summary>
        bool FileNode { get; set; }

        /// <summary>
        /// Check to see if the column range input is correct
        /// </summary>
        /// <param name="colrange"></param>
        /// <returns></returns>
        bool IsValidColumnRange(string colrange);

        /// <summary>
        /// Row counterpart of IsValidColumnRange. Call it before CreateRowRange.
        /// </summary>
        bool IsValidRowRange(string rowRange);

        /// <summary>
        /// convert a column to category if data type is integer and number of unique 
        /// values is less than ${max_category_count}%
        /// </summary>
        /// <param name="matrix"></param>
        void ConvertToCategory(int columnIndex);

        /// <summary>
        /// Creates a clone of this object with only included variables and samples defined by current model
        /// </summary>
        /// <returns>New matrix object</returns>
        IMatrix GetMatrixWithoutKeepouts();

        /// <summary>
        /// Gets the parent matrix reference. Returns itself if there are no parents
        /// </summary>
        /// <returns>Parent matrix</returns>
        IMatrix GetParentMatrix();

        /// <summary>
        /// Set the parent of a matrix and adds the matrix as a subset to the parent
        /// </summary>
        /// <param name="pMat">Pointer to the parent object</param>
        void SetParentMatrix(IMatrix pMat);
    }
}
