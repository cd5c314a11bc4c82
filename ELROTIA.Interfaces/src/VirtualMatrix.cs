namespace ELROTIA.Interfaces {
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// General class for Virtual Matrix.
  /// The virtual matrix gives us the ability to access a main matrix together with attached matrices as one matrix, attached either by rows or by columns.
  /// </summary>
  public class VirtualMatrix : IMatrix {
    #region variables
    /// <summary>
    /// The main matrix.
    /// </summary>
    IMatrix mainMatrix;
    string name = string.Empty;
    string intName = string.Empty;
    /// <summary>
    /// Represent the merge type
    /// </summary>
    MatrixAttachType attachType;

    DataType type;
    long rowCount;
    long colCount;
    /// <summary>
    /// Attached matrices in order, not including the main matrix; global indices are computed from
    /// the main matrix first, then each entry in this list.
    /// </summary>
    List<IMatrix> matrixList = new List<IMatrix>();
    #endregion
    #region constructors
    /// <summary>
    /// Constructor should get matrices
    /// </summary>
    /// <param name="attachType"></param>
    /// <param name="name"></param>
    /// <param name="mainMatrix"></param>
    /// <param name="matrices"></param>
    public VirtualMatrix(string name, IMatrix mainMatrix, MatrixAttachType attachType, params IMatrix[] matrices) {
      // The params constructor adds only along the attach dimension and never widens the other
      // one. In column mode rowCount stays at the main matrix height even when an attached matrix
      // is taller, unlike AddMatrix.
      this.mainMatrix = mainMatrix;
      this.name = name;
      this.attachType = attachType;
      rowCount = mainMatrix.GetSize(0);
      colCount = mainMatrix.GetSize(1);

      if (attachType == MatrixAttachType.rows) {
        foreach (IMatrix mat in matrices) {
          rowCount += mat.GetSize(0);
          matrixList.Add(mat);
        }
      } else {
        foreach (IMatrix mat in matrices) {
          colCount += mat.GetSize(1);
          matrixList.Add(mat);
        }
      }
    }

    /// <summary>
    /// These constructors leave mainMatrix null; the first AddMatrix call makes its argument the
    /// main matrix. Until then, most reads throw.
    /// </summary>
    public VirtualMatrix(MatrixAttachType mergeType) {
      attachType = mergeType;
    }

    public VirtualMatrix() {
      attachType = MatrixAttachType.rows;
    }
    #endregion

    #region IValueContainer Members

    /// <summary>
    /// Get matrix range
    /// </summary>
    /// <param name="matrixRowRangeIndex"></param>
    /// <param name="matrixColumnRangeIndex"></param>
    /// <returns></returns>
    public MatrixRange GetRange(int matrixRowRangeIndex, int matrixColumnRangeIndex) {
      return null;
    }

    /// <summary>
    /// Get matrix range
    /// </summary>
    /// <param name="rowRange"></param>
    /// <param name="colRange"></param>
    /// <returns></returns>
    public MatrixRange GetRange(MatrixRowRange rowRange, MatrixColumnRange colRange) {
      return null;
    }

    /// <summary>
    /// Add a matrix to the virtual matrix, rows or columns, depending on the type of the virtual matrix.
    /// </summary>
    /// <param name="mat">matrix to add</param>
    public void AddMatrix(IMatrix mat) {
      if (mat != null) {
        // The first matrix added becomes the main matrix and sets both sizes; later ones extend
        // the attach dimension.
        if (mainMatrix == null) {
          mainMatrix = mat;
          rowCount = mat.GetSize(0);
          colCount = mat.GetSize(1);
        } else {
          matrixList.Add(mat);
          if (attachType == MatrixAttachType.rows) {
            rowCount += mat.GetSize(0);
          } else {
            // In column mode the height grows to the tallest matrix. Shorter parts then have empty
            // rows, which GetElement reports as NaN.
            if (rowCount < mat.GetSize(0))
              rowCount = mat.GetSize(0);
            colCount += mat.GetSize(1);
          }
        }
      }
    }

    /// <summary>
    /// Recomputes both sizes from the current sizes of each part after they have changed, keeping
    /// the same order and main matrix. Null entries are skipped by AddMatrix.
    /// </summary>
    public void RefreshMatrix() {
      IMatrix temp = this.mainMatrix;
      List<IMatrix> otherMatrixList = new List<IMatrix>();
      foreach (IMatrix m in this.matrixList)
        otherMatrixList.Add(m);
      this.rowCount = 0;
      this.colCount = 0;
      this.mainMatrix = null;
      this.matrixList.Clear();
      this.AddMatrix(temp);
      foreach (IMatrix m in otherMatrixList)
        AddMatrix(m);
    }

    /// <summary>
    /// Merge this matrix up or down with other matrix
    /// </summary>
    /// <param name="mat">Matrix to merge</param>
    /// <returns></returns>
    public IMatrix MergeUpDown(IMatrix mat) {
      return null;
    }

    /// <summary>
    /// clone itself
    /// </summary>
    /// <returns></returns>
    public IMatrix Clone() {
      return null;
    }

    /// <summary>
    /// clone itself without and with metadata
    /// </summary>
    /// <returns></returns>
    public IMatrix Clone(bool addmetadata) {
      return null;
    }

    public IMatrix CopySubsetMatrix(IMatrix subsetMatrix, List<int> rowIndices, List<int> colIndices) {
      return null;
    }

    public void UpdateMatrix(IMatrix mat) {
      return;
    }

    /// <summary>
    /// Get the data type of the column specified.
    /// </summary>
    /// <param name="columnIndex">column to get the data type of</param>
    /// <returns>the data type of the column specified</returns>
    public DataType GetColumnDataType(int columnIndex) {
      DataType type = DataType.Double;
      if (attachType != MatrixAttachType.rows) {
        if (columnIndex < mainMatrix.GetSize(1)) {
          return mainMatrix.GetColumnDataType(columnIndex);
        } else {
          // Running offset: for main columns 0-4 and attached widths 3 and 2, column 6 falls in
          // the first attached matrix at local index 6-8+3 = 1.
          int ncol = (int)mainMatrix.GetSize(1);
          foreach (IMatrix mat in matrixList) {
            ncol += (int)mat.GetSize(1);
            if (columnIndex < ncol) {
              return mat.GetColumnDataType(columnIndex - ncol + (int)mat.GetSize(1));
            }
          }
        }
      } else {
        return mainMatrix.GetColumnDataType(columnIndex);
      }
      // Reached only for a column past the total width in column mode, which is reported as Double
      // instead of throwing.
      return type;
    }

    /// <summary>
    /// Set the data type for the column specified.
    /// </summary>
    /// <param name="columnIndex">column to set the data type of</param>
    /// <param name="type">data type to set</param>
    public void SetColumnDataType(int columnIndex, DataType type) {
    }

    /// <summary>
    /// Get the data type of this island
    /// </summary>
    /// <returns>the DataType for this island</returns>
    public DataType GetDataType() {
      // The type stored by SetDataType is never read back; the main matrix's type is always
      // returned.
      return mainMatrix.GetDataType();
    }

    /// <summary>
    /// Set the data type of this island
    /// </summary>
    /// <param name="type">the type to set to the island</param>
    public void SetDataType(DataType type) {
      this.type = type;
    }

    /// <summary>
    /// Set the name of this Matrix
    /// </summary>
    /// <param name="name">the name of this matrix</param>
    public void SetName(string name) {
      this.name = name;
    }

    /// <summary>
    /// Set the name and internal name of this Matrix
    /// </summary>
    /// <param name="name">the name of this matrix</param>
    public void SetName(string name, string internalName) {
      this.name = name;
      intName = internalName;
    }

    /// <summary>
    /// Set the name of internal file in layer
    /// </summary>
    /// <param name="name"></param>
    public void SetInternalName(string name) {
      intName = name;
    }

    /// <summary>
    /// Get the name of this Matrix
    /// </summary>
    /// <returns>the name of this matrix</returns>
    public string GetName() {
      return name;
    }

    /// <summary>
    /// Get the internal name of this Matrix
    /// </summary>
    /// <returns>the internal name of this matrix</returns>
    public string GetInternalName() {
      return intName;
    }

    /// <summary>
    /// Get and set the number of headers along a dimension
    /// </summary>
    /// <param name="dim">dimension to get or set header count on</param>
    public int GetHeaderCount(int dim) {
      return mainMatrix.GetHeaderCount(dim);
    }
    public void SetHeaderCount(int dim, int numHeaders) {
      mainMatrix.SetHeaderCount(dim, numHeaders);
    }

    /// <summary>
    /// Set the type of headers on a dimension
    /// </summary>
    /// <param name="dim">dimension to set header type on</param>
    /// <param name="headerIndex">header to set type on</param>
    /// <param name="headerType">type of headers to set</param>
    public void SetHeaderType(int dim, int headerIndex, DataType headerType) {
      mainMatrix.SetHeaderType(dim, headerIndex, headerType);
    }

    /// <summary>
    /// get the type of a header on a dimension
    /// </summary>
    /// <param name="dim">dimension to get header type on</param>
    /// <param name="headerIndex">header to get type on</param>
    /// <returns>the type of header of the specified header and dimension</returns>
    public DataType GetHeaderType(int dim, int headerIndex) {
      return mainMatrix.GetHeaderType(dim, headerIndex);
    }

    /// <summary>
    /// Sets the header in dimension dim of level headerindex to value
    /// </summary>
    /// <param name="dim">Dimension to set headers on</param>
    /// <param name="header">Index of header</param>
    /// <param name="value">Value to set header to</param>
    public void SetHeaders(int dim, int headerIndex, object[] value) {
      mainMatrix.SetHeaders(dim, headerIndex, value);
    }

    /// <summary>
    /// Gets the values of headers in dimension dim at index headerindex
    /// </summary>
    /// <param name="dim">bidimension the headervalues belongs to</param>
    /// <param name="headername">the headername to return as object</param>
    public object[] GetHeaders(int dim, int headerindex) {
      if (attachType == MatrixAttachType.rows) {
        if (dim == 0) {
          object[] temp = new object[this.rowCount];
          int count = 0;
          object[] first = mainMatrix.GetHeaders(dim, headerindex);
          first.CopyTo(temp, count);
          count = first.Length;
          foreach (IMatrix mat in this.matrixList) {
            object[] temp2 = null;
            // An attached matrix with fewer header levels contributes null entries, so the
            // combined array still has exactly rowCount items.
            if (headerindex < mat.GetHeaderCount(dim))
              temp2 = mat.GetHeaders(dim, headerindex);
            else {
              temp2 = new object[mat.GetSize(dim)];
            }
            temp2.CopyTo(temp, count);
            count += temp2.Length;
          }
          return temp;
        } else
          return mainMatrix.GetHeaders(dim, headerindex);
      } else if (attachType == MatrixAttachType.columns) {
        if (dim == 1) {
          // Sized from colCount, so CopyTo throws if the parts' header arrays together are longer
          // than the recorded column total.
          object[] temp = new object[this.colCount];
          int count = 0;
          object[] first = mainMatrix.GetHeaders(dim, headerindex);
          first.CopyTo(temp, count);
          count = first.Length;
          foreach (IMatrix mat in this.matrixList) {
            object[] temp2 = mat.GetHeaders(dim, headerindex);
            temp2.CopyTo(temp, count);
            count += temp2.Length;
          }
          return temp;
        } else
          return mainMatrix.GetHeaders(dim, headerindex);
      }
      return null;
    }

    /// <summary>
    /// Sets the header in dimension dim, at headerindex at elementindex to value
    /// </summary>
    /// <param name="dim">Dimension in wich header is to be found</param>
    /// <param name="headerIndex">Index of header to search</param>
    /// <param name="elementIndex">Index of element to search in</param>
    /// <param name="value">Value to set</param>
    public void SetHeader(int dim, int headerIndex, int elementIndex, object value) {
      mainMatrix.SetHeader(dim, headerIndex, elementIndex, value);
    }

    /// <summary>
    /// Gets the value of header in dimension dim at index headerindex
    /// </summary>
    /// <param name="dim">Searchdimension</param>
    /// <param name="headerIndex">Header index</param>
    /// <param name="elementIndex">Index of element to search in</param>
    /// <returns>the value of the header</returns>
    public object GetHeader(int dim, int headerIndex, int elementIndex) {
      if (attachType == MatrixAttachType.rows) {
        if (dim == 0) {
          if (elementIndex >= mainMatrix.GetSize(0)) {
            int nrow = (int)mainMatrix.GetSize(0);
            foreach (IMatrix mat in matrixList) {
              nrow += (int)mat.GetSize(0);
              if (elementIndex < nrow) {
                return mat.GetHeader(dim, headerIndex, elementIndex - nrow + (int)mat.GetSize(0));
              }
            }
          } else {
            return mainMatrix.GetHeader(dim, headerIndex, elementIndex);
          }
        } else {
          return mainMatrix.GetHeader(dim, headerIndex, elementIndex);
        }
      } else {
        if (dim == 1) {
          if (elementIndex >= mainMatrix.GetSize(1)) {
            int ncol = (int)mainMatrix.GetSize(1);
            foreach (IMatrix mat in matrixList) {
              ncol += (int)mat.GetSize(1);
              if (elementIndex < ncol) {
                return mat.GetHeader(dim, headerIndex, elementIndex - ncol + (int)mat.GetSize(1));
              }
            }
          } else {
            return mainMatrix.GetHeader(dim, headerIndex, elementIndex);
          }
        } else {
          return mainMatrix.GetHeader(dim, headerIndex, elementIndex);
        }
      }
      // An index beyond every part falls through to its own number as text instead of throwing.
      return elementIndex.ToString();
    }

    /// <summary>
    /// Get the size of this.island along the dimension dim
    /// </summary>
    /// <param name="dim">the dimension to get size of</param>
    /// <returns></returns>
    public long GetSize(int dim) {
      if (dim == 0)
        return rowCount;
      if (dim == 1)
        return colCount;
      return 0;
    }

    public long GetSize(int dim, bool afterkeepout) {
      return GetSize(dim);
    }

    /// <summary>
    /// Get the element count of this island (the number of elements).
    /// </summary>
    /// <returns>the number of elements</returns>
    public long GetElementCount() {
      return rowCount * colCount;
    }

    /// <summary>
    /// Get the dimension count of this island (How many dimensions this island have. Usually this will be 2).
    /// </summary>
    /// <returns>the dimension count</returns>
    public int GetDimensionCount() {
      return 2;
    }

    /// <summary>
    /// Reshape the island
    /// </summary>
    /// <param name="indices"></param>
    /// <returns>true if success</returns>
    public bool Reshape(params long[] indices) {
      return false;
    }

    public void SetSelection(List<int>[] selection) {
      return;
    }

    public List<int>[] GetSelection() {
      return null;
    }

    /// <summary>
    /// Sets an element to the specified index
    /// </summary>
    /// <param name="d">input data</param>
    /// <param name="indexes">the index of the element to set</param>
    public void SetElement(object value, params long[] indexes) {
      return;
    }

    /// <summary>
    /// Get an element an the index specified.
    /// </summary>
    /// <param name="indexes">the index of the element to get</param>
    /// <returns>the element at the specified index</returns>
    public object this[long row, long column] { get { return GetElement(row, column); } }

    public object GetElement(params long[] indexes) {
      if (indexes.Length == 2) {
        long nrow = indexes[0];
        long ncol = indexes[1];
        if (attachType == MatrixAttachType.rows) {
          // In row mode the width is the main matrix's width; any column past it reads as null.
          if (ncol >= mainMatrix.GetSize(1)) {
            return null;
          } else {
            if (nrow < mainMatrix.GetSize(0)) {
              return mainMatrix.GetElement(nrow, ncol);
            } else {
              long rownum = mainMatrix.GetSize(0);
              foreach (IMatrix mat in matrixList) {
                int n = (int)mat.GetSize(0);
                rownum += n;
                try {
                  // n - rownum + nrow is the local row: with main height 10 and attached heights 4
                  // then 6, global row 15 maps to the second attached matrix at row 6-20+15 = 1.
                  if (nrow < rownum)
                    return mat.GetElement(n - rownum + nrow, ncol);
                } catch (Exception) {
                  // Single.NaN (a float) is returned, not a double, so callers comparing types see
                  // System.Single.
                  return Single.NaN;
                }
              }
            }
            return null;
          }
        } else {
          if (ncol < mainMatrix.GetSize(1)) {
            // Rows below the main matrix but within the overall height are padding and read as
            // NaN. The <= bound also treats row rowCount itself as padding.
            if (nrow <= rowCount && nrow >= mainMatrix.GetSize(0))
              return Single.NaN;
            else
              return mainMatrix.GetElement(nrow, ncol);
          } else {
            long col = mainMatrix.GetSize(1);
            foreach (IMatrix mat in matrixList) {
              int n = (int)mat.GetSize(1);
              col += n;
              try {
                // Rows past the height of the matrix that holds the requested column are padding
                // and read as NaN.
                if (ncol < col && nrow <= rowCount && nrow >= mat.GetSize(0))
                  return Single.NaN;
                if (ncol < col)
                  return mat.GetElement(nrow, n - col + ncol);
              } catch {
                return Single.NaN;
              }
            }
          }
        }
        return null;
      }
      return null;
    }

    public void SetRawDataArray(IntPtr values) {
      throw new Exception("The method or operation is not implemented.");
    }

    public IntPtr GetRawDataArray() {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Create a new range with a name and a selection string
    /// </summary>
    /// <param name="name"></param>
    /// <param name="selection"></param>
    /// <returns>the matrixrange</returns>
    public MatrixRange CreateRange(string name, List<int>[] selection) {
      return null;
    }

    public MatrixRange CreateRange(string name, string[] selection) {
      return null;
    }

    public MatrixRangeAbstract CreateRowRange(string name, string selection) {
      return null;
    }

    public MatrixRangeAbstract CreateColumnRange(string name, string selection) {
      return null;
    }

    public MatrixRange GetRange(int index) {
      return null;
    }

    public MatrixRange GetRange(string name) {
      return null;
    }

    public List<MatrixRange> GetRanges() {
      return null;
    }

    public void RemoveRange(int index) {
    }

    public void RemoveRange(string name) {
    }

    public int GetRangeCount() {
      return 0;
    }

    public void AddRange(MatrixRangeAbstract range) {
    }

    public List<MatrixRowRange> GetRowRanges() {
      return null;
    }

    public List<MatrixColumnRange> GetColumnRanges() {
      return null;
    }

    public bool IsNAN(params long[] indexes) {
      // The type is fixed to Double, so the default branch is never reached; a null element (an
      // index out of range) is not NaN.
      DataType type = DataType.Double;
      object o = GetElement(indexes);
      float fl;
      switch (type) {
        case DataType.Double:
          if (o != null && Single.TryParse(o.ToString(), out fl)) {
            if (Single.IsNaN(fl))
              return true;
          }
          break;
        default:
          return true;
      }
      return false;
    }

    public bool IsINF(params long[] indexes) {
      return false;
    }

    public void SetEditable(bool editable) {
      return;
    }

    public bool IsEditable() {
      return false;
    }

    #region Metadata
    public void SetMetadata(string key, string value) {
      return;
    }

    public string GetMetadata(string key) {
      return null;
    }

    public Dictionary<string, string> GetAllMetadata() {
      return mainMatrix.GetAllMetadata();
    }

    public bool RemoveMetadata(string key) {
      return false;
    }

    #endregion
    public string GetLogString() {
      return string.Empty;
    }
    public void SetLogString(string log) {
      return;
    }
    public bool SaveCSV(string filename) {
      return false;
    }

    public ErrorType SaveModifiedName(string path, ref long index, XmlTextWriter xWriter) {
      throw new Exception("The method or operation is not implemented.");
    }

    public ErrorType Write(string path, ref long index, XmlTextWriter xWriter, bool writeDeclearation, HeaderCopyType[] hrDataType) {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion

    #region IValueContainer Members

    public void RemoveRange(MatrixRangeAbstract name) {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion

    #region IValueContainer Members


    public void SetFileInfo(object obj) {
      throw new Exception("The method or operation is not implemented.");
    }

    public bool FileNode {
      get {
        throw new Exception("The method or operation is not implemented.");
      }
      set {
        throw new Exception("The method or operation is not implemented.");
      }
    }

    #endregion

    #region IValueContainer Members

    public bool IsVirtual() {
      return false;
    }

    public void IsVirtual(bool isVirtual) {
      return;
    }
    #endregion

    #region IValueContainer Members

    public void SetPath(string path) {
      return;
    }

    public string GetPath(string path) {
      return null;
    }

    #endregion


    public void LoadData(string path) {
      return;
    }

    public string GetPath() {
      return null;
    }

    public void ClearRowRange() {
      return;
    }

    public void ClearColumnRange() {
      return;
    }

    #region IValueContainer Members


    public void SetLayerName(string name) {
      return;
    }

    public string GetLayerName() {
      return null;
    }

    #endregion

    #region IValueContainer Members

    public IResult ApplyPretreatment(Dictionary<string, string> parameters, IApplication mainAppRef) {
      return null;
    }

    #endregion

    #region IValueContainer Members

    public bool IsAllMissing(int dim, int index) {
      return false;
    }

    public bool IsAllMissing() {
      return false;
    }

    public bool IsConstant(int dim, int index) {
      return false;
    }

    #endregion

    #region IValueContainer Members


    public void AddKeepOut(string keepout, int type, bool isAppend) {
      return;
    }

    public void RemoveKeepOut(string keepout, int type) {
      return;
    }

    public string GetKeepOut(int type) {
      return null;
    }

    public void SetAutomaticKeepOut(int dimension, KeepOutType keepouttype) {
      return;
    }

    public bool HasMissing(int dimension, int index) {
      return false;
    }

    #endregion

    #region IMatrix Members

    public int GetCategory(int index, ref List<Category> categoryList, ref int[] columnData) {
      return -1;
    }

    public int SetCategory(int index, List<Category> catList, int[] columnData) {
      return -1;
    }

    public List<string> GetAppliedPretreatments(IApplication appRef, bool getExtraInfo) {
      return null;
    }

    public bool IsValidColumnRange(string colrange) {
      return false;
    }

    public bool IsValidRowRange(string rowRange) {
      return false;
    }

    public void ConvertToCategory(int columnIndex) {
      return;
    }

    public void SetDesignXML(string designxml) {
      throw new Exception("The method or operation is not implemented.");
    }

    public string GetDesignXML() {
      throw new Exception("The method or operation is not implemented.");
    }

    public IMatrix GetMatrixWithoutKeepouts() {
      return null;
    }

    #endregion

    #region Parent-child
    public IMatrix GetParentMatrix() {
      return null;
    }

    public void SetParentMatrix(IMatrix pMat) {
      return;
    }
    #endregion
  }
}
