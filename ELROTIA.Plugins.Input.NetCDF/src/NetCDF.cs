/*
 * Imports one matrix from a NetCDF file into the host application through a native library
 * wrapper, acting as an input plugin. ReadData gets the file path from a file dialog or from the
 * parameter dictionary, then ImportData lists the stored items in a form, lets the user choose a
 * data matrix and optional sample and variable label sets, and fetches each chosen item. The data
 * matrix is built first by CreateMatrix, and SetHeaders then attaches labels to it, so both depend
 * on the shared outputMatrix field. Initialize must run before ReadData because status text,
 * refresh and audit calls go through the stored application.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ELROTIA.Plugins.Input
{
  /// <summary>
  /// This plugin imports data from NetCDF(*.cdf) files
  /// </summary>
  public class NetCDF : ELROTIA.Interfaces.IInput, ELROTIA.Interfaces.IPlugin
  {

    /// <summary>
    /// Host application given to Initialize; ImportData and ReadData call it for status bar text,
    /// refresh and audit, so Initialize must run first.
    /// </summary>
    private ELROTIA.Interfaces.IApplication app;
    /// <summary>
    /// Matrix under construction; CreateMatrix assigns it and SetHeaders writes into it, so headers
    /// can only be set after the data matrix exists.
    /// </summary>
    private ELROTIA.Interfaces.IMatrix outputMatrix;
    private ELROTIA.Interfaces.IResult result;
    private NetCDFWrapper wrapper;
    frmNetCDF frmMat;
    /// <summary>
    /// The native library path is resolved beside the running executable; ImportData does nothing
    /// and returns null when no file exists there.
    /// </summary>
    string dllPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "NetCDFUDI.dll");
    private string fileName = string.Empty;
    /// <summary>
    /// -1 marks the idle state: ImportData only starts when it holds -1 and resets it to -1 on
    /// every exit path, so the next import is not blocked. Negative results from the wrapper are
    /// treated as errors.
    /// </summary>
    private long errCode = -1;

    /// <summary>
    /// Scratch buffers and dimensions reused by every fetch in ImportData; each fetch overwrites
    /// them.
    /// </summary>
    private float[] values;
    private string[] strValues;
    private int rows;
    private int cols;

    #region Private Member Functions

    /// <summary>
    /// Imports the data from a *.cdf file and returns a matrix created from it.
    /// </summary>
    /// <param name="filename">Name of the *.cdf file</param>
    /// <returns>The matrix created from the data</returns>
    private ELROTIA.Interfaces.IMatrix ImportData(string filename)
    {
      int matCount = 0;
      fileName = filename;
      values = null;
      outputMatrix = null;
      try
      {
        // Without the library file, or when errCode is not -1, the whole try block is skipped and
        // the method returns null at its end without any status message.
        if ((File.Exists(dllPath)) && (errCode == -1))
        {
          bool isValid = false;
          wrapper = new NetCDFWrapper(dllPath);
          wrapper.IsValidFile(filename, out isValid);
          // throw null raises a NullReferenceException, which the catch below turns into a status
          // bar message.
          if (!isValid)
            throw null;
          TMatInfo[] values1 = null;
          // values1 receives the item descriptions used below: a name pointer, a type code and row
          // and column counts.
          errCode = wrapper.GetMatInfo(fileName, ref matCount, ref values1);
          if (errCode < 0)
            throw null;
          frmMat = new frmNetCDF(app);
          frmMat.SetMatInfo(values1);
          // Type 2 items are text and are listed with a column count of 1 because only their row
          // count is used, e.g. 5 text rows show as "5,1".
          if (values1.Length > 0)
          {
            for (int count = 0; count < values1.Length; count++)
            {
              // Names arrive as pointers to ANSI strings and are converted again on each pass for
              // comparison.
              string matName = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(values1[count].pszMatName);
              if (values1[count].iType != 2)
              {
                frmMat.lstMatrix.Add(matName);
                frmMat.lstMat.Add(values1[count].nRows.ToString() + "," + values1[count].nCols.ToString());
              }
              else
              {
                frmMat.lstMatrix.Add(matName);
                frmMat.lstMat.Add(values1[count].nRows.ToString() + "," + "1");
              }
            }
            // If the dialog is not confirmed nothing is fetched and outputMatrix stays null, so
            // null is returned.
            if (frmMat.ShowDialog() == DialogResult.OK)
            {
              Cursor.Current = Cursors.WaitCursor;
              app.SetStatusBarText("Importing data from NetCDF file, Please wait...", 0);
              app.Refresh();
              for (int count1 = 0; count1 < values1.Length; count1++)
              {
                string matName = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(values1[count1].pszMatName);
                // Matching is by exact name; if several items share the chosen name, each is
                // fetched in turn and the last one becomes outputMatrix.
                if (matName == frmMat.GetMatrixName())
                {
                  if (values1[count1].iType != 2)
                  {
                    // checked makes an overflowing rows times cols product throw OverflowException
                    // instead of producing a wrapped size; the catch reports it like any other
                    // failure.
                    values = new float[checked(values1[count1].nRows * values1[count1].nCols)];
                    rows = values1[count1].nRows;
                    cols = values1[count1].nCols;
                    errCode = wrapper.GetNumMat(frmMat.GetMatrixName(), values);
                    if (errCode < 0)
                      throw null;
                    // CreateMatrix stores its result in outputMatrix; its return value is not used
                    // here.
                    CreateMatrix(rows, cols, values);
                  }
                  else
                  {
                    rows = values1[count1].nRows;
                    strValues = new string[rows];
                    errCode = wrapper.GetTextMat(frmMat.GetMatrixName(), strValues);
                    if (errCode < 0)
                      throw null;
                    CreateMatrix(rows, 1, strValues);
                  }
                }
              }
              // Label sets are read in a second pass so the data matrix from the first pass
              // already exists when SetHeaders writes into it. Both names are checked for each
              // item, so one item may serve as both sample and variable labels.
              for (int count1 = 0; count1 < values1.Length; count1++)
              {
                string matName = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(values1[count1].pszMatName);
                
                if (matName == frmMat.GetSampleName())
                {
                  if (values1[count1].iType != 2)
                  {
                    values = new float[checked(values1[count1].nRows * values1[count1].nCols)];
                    rows = values1[count1].nRows;
                    cols = values1[count1].nCols;
                    errCode = wrapper.GetNumMat(frmMat.GetSampleName(), values);
                    if (errCode < 0)
                      throw null;
                    SetHeaders(0, rows, cols, values);
                  }
                  else
                  {
                    rows = values1[count1].nRows;
                    strValues = new string[rows];
                    errCode = wrapper.GetTextMat(frmMat.GetSampleName(), strValues);
                    if (errCode < 0)
                      throw null;
                    // Text sample labels become a single header set holding rows entries, since
                    // cols is passed as 1.
                    SetHeaders(0, rows, 1, strValues);
                  }

                }
                if (matName == frmMat.GetVariableName())
                {
                  if (values1[count1].iType != 2)
                  {
                    values = new float[checked(values1[count1].nRows * values1[count1].nCols)];
                    rows = values1[count1].nRows;
                    cols = values1[count1].nCols;
                    errCode = wrapper.GetNumMat(frmMat.GetVariableName(), values);
                    if (errCode < 0)
                      throw null;
                    SetHeaders(1, rows, cols, values);
                  }
                  else
                  {
                    rows = values1[count1].nRows;
                    strValues = new string[rows];
                    errCode = wrapper.GetTextMat(frmMat.GetVariableName(), strValues);
                    if (errCode < 0)
                      throw null;
                    // Rows and cols are swapped here so dimension 1 also gets a single header set
                    // holding rows entries.
                    SetHeaders(1, 1, rows, strValues);
                  }
                }
              }
            }
          }
          else
          {
            app.SetStatusBarTextBlink("  File not supported", 0);
          }
          // Native state from this read is released and errCode reset before returning, also when
          // no matrix was chosen.
          wrapper.CleanMat();
          errCode = -1;
          return outputMatrix;
        }
      }
      catch
      {
        // DLL_NOT_LOADED gives a fixed message; otherwise the wrapper, if created, supplies the
        // text of its last error, and an empty message is shown when neither applies.
        string errorString = "";
        if (errCode == NetCDFWrapper.DLL_NOT_LOADED)
          errorString = "Dll not found";
        else if (wrapper != null)
          wrapper.GetError(ref errorString);
        app.SetStatusBarTextBlink(errorString, 0);
        errCode = -1;
        return null;
      }
      errCode = -1;
      return null;
    }

    /// <summary>
    /// Sets the headers to the matrix.
    /// </summary>
    /// <param name="dim">dimension to which the headers are to be set</param>
    /// <param name="rows">rows in the data</param>
    /// <param name="cols">columns in the data</param>
    /// <param name="values">data of the headers</param>
    private void SetHeaders(int dim, int rows, int cols, string[] values)
    {
      // Dimension 0 gets cols header sets of rows entries each, dimension 1 gets rows sets of cols
      // entries. values is read consecutively, so for dim 0 with rows 3 and cols 2, set 0 takes
      // values[0..2] and set 1 takes values[3..5]. If values is null only the header count is set.
      int iCount = 0;
      if (dim == 0)
        outputMatrix.SetHeaderCount(0, cols);
      else
        outputMatrix.SetHeaderCount(1, rows);
      if (values != null)
      {
        if (dim == 0)
        {
          for (int i = 0; i < cols; i++)
          {
            for (int j = 0; j < rows; j++)
            {
              outputMatrix.SetHeader(dim, i, j, values[iCount]);
              iCount++;
            }
          }
        }
        else
        {
          for (int i = 0; i < rows; i++)
          {
            for (int j = 0; j < cols; j++)
            {
              outputMatrix.SetHeader(dim, i, j, values[iCount]);
              iCount++;
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets the headers to the matrix.
    /// </summary>
    /// <param name="dim">dimension to which the headers are to be set</param>
    /// <param name="rows">rows in the data</param>
    /// <param name="cols">columns in the data</param>
    /// <param name="values">data of the headers</param>
    private void SetHeaders(int dim, int rows, int cols, float[] values)
    {
      // Same layout and null handling as the text overload, for numeric labels.
      int iCount = 0;
      if (dim == 0)
        outputMatrix.SetHeaderCount(0, cols);
      else
        outputMatrix.SetHeaderCount(1, rows);
      if (values != null)
      {
        if (dim == 0)
        {
          for (int i = 0; i < cols; i++)
          {
            for (int j = 0; j < rows; j++)
            {
              outputMatrix.SetHeader(dim, i, j, values[iCount]);
              iCount++;
            }
          }
        }
        else
        {
          for (int i = 0; i < rows; i++)
          {
            for (int j = 0; j < cols; j++)
            {
              outputMatrix.SetHeader(dim, i, j, values[iCount]);
              iCount++;
            }
          }
        }
      }
    }

    /// <summary>
    /// Creates the actual output matrix
    /// </summary>
    /// <returns>Matrix created from the data</returns>
    private ELROTIA.Interfaces.IMatrix CreateMatrix(int rows, int cols, float[] values)
    {
      // Data is laid out row by row: element (i, j) comes from values[i * cols + j], e.g. with
      // cols 4, element (1, 2) reads values[6]. Numeric data gives a General matrix named after
      // the matrix chosen in the form.
      outputMatrix = new ELROTIA.Interfaces.Matrix(frmMat.GetMatrixName(), ELROTIA.Interfaces.DataType.General, rows, cols);
      int iCount = 0;
      
      for (long i = 0; i < rows; i++)
      {
        for (long j = 0; j < cols; j++)
        {
          outputMatrix.SetElement(values[iCount], i, j);
          iCount++;
        }
      }
      return outputMatrix;
    }

    /// <summary>
    /// Creates the actual output matrix
    /// </summary>
    /// <returns>Matrix created from the data</returns>
    private ELROTIA.Interfaces.IMatrix CreateMatrix(int rows, int cols, string[] values)
    {
      // Text data gives a Class matrix; the fill order matches the numeric overload.
      outputMatrix = new ELROTIA.Interfaces.Matrix(frmMat.GetMatrixName(), ELROTIA.Interfaces.DataType.Class, rows, cols);
      int iCount = 0;
      
      for (long i = 0; i < rows; i++)
      {
        for (long j = 0; j < cols; j++)
        {
          outputMatrix.SetElement(values[iCount], i, j);
          iCount++;
        }
      }
      return outputMatrix;
    }

    #endregion

    #region IInput Members

    public ELROTIA.Interfaces.IResult ReadData(Dictionary<string, string> parameter)
    {
      // This local shadows the fileName field; the field is set by ImportData and is the one
      // written into the audit text.
      string fileName = string.Empty;

      // Open file dialog
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Filter = "NetCDF Files|*.CDF;*.nc|All Files (*.*)|*.*";
      dialog.Title = "Import NetCDF";

      result = null;
      string strAudit = string.Empty;

      // "showdialog" set to "true" asks the user for a file. Any other non-null value uses the
      // "filename" entry, checking its extension only when no wrapper exists yet. Without the key,
      // "filename" is used and must pass IsValid. The Dictionary indexer throws
      // KeyNotFoundException when "filename" is absent.
      if (parameter.ContainsKey("showdialog") && parameter["showdialog"] != null)
      {
        if (parameter["showdialog"] == "true")
        {
          if (dialog.ShowDialog() == DialogResult.OK)
          {
            fileName = dialog.FileName;
          }
          else
          {
            return null;
          }
        }
        else
        {
          fileName = parameter["filename"];
          if (wrapper == null && !IsValid(fileName))
          {
            return null;
          }
        }
      }
      else
      {
        fileName = parameter["filename"];
        if (!IsValid(fileName))
        {
          return null;
        }
      }

      // A null matrix here covers a cancelled form, a failed read or a missing library; result
      // then stays null.
      ELROTIA.Interfaces.IMatrix matrix = ImportData(fileName);
      if (matrix != null)
      {
        // The result is named after the matrix and holds it as its single root node.
        result = new ELROTIA.Interfaces.Result(matrix.GetName());
        ELROTIA.Interfaces.Node root = new ELROTIA.Interfaces.Node(matrix);
        result.AddRootNode(root);

        strAudit = strAudit + "Data imported from NetCDF file " + this.fileName + " of size " + matrix.GetSize(0).ToString() + "x" + matrix.GetSize(1).ToString();
      }
      // Audit is called even when the import failed, in that case with an empty string.
      app.Audit(strAudit);
      return result;
    }

    public bool IsValid(string filename)
    {
      // Only the extension is checked, case-insensitively through ToLower, so "DATA.NC" passes;
      // file contents are not read here.
      if ((Path.GetExtension(filename).ToLower() == ".cdf") || (Path.GetExtension(filename).ToLower() == ".nc"))
        return true;
      else
        return false;
    }
    #endregion

    #region IPlugin Members

    public string GetShortName()
    {
      return "NetCDF File reader";
    }

    public string GetDescription()
    {
      return "Reads NetCDF files";
    }

    public string GetMenuText()
    {
      return "&NetCDF...";
    }

    public string GetHintText()
    {
      return "Imports NetCDF files";
    }

    /// <summary>
    /// Only stores the application reference and always reports success.
    /// </summary>
    public bool Initialize(ELROTIA.Interfaces.IApplication app)
    {
      this.app = app;
      return true;
    }

    public void Refresh(Dictionary<string, string> type)
    {
    }

    /// <summary>
    /// Drops cached references so a later import starts fresh; the application reference is kept.
    /// </summary>
    public void Terminate()
    {
      frmMat = null;
      outputMatrix = null;
      result = null;
      wrapper = null;
    }

    public string GetVersion()
    {
      return "1.0";
    }

    public Image GetIcon()
    {
      return Properties.Resources.netcdf_16;
    }

    public bool Activate(Dictionary<string, string> parameter)
    {
      return true;
    }

    #endregion
  }
}
