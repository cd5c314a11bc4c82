using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Selection modes for viewers. Row, Column, Range and All match the selectionType values that
    /// ShowRangeEditor expects.
    /// </summary>
    public enum SelectionType
    {
        All = 0,
        Row,
        Column,
        Range,
        None,
        FilterSelection,
        MULTIPLE,
        RowSelection = Row,
        GeneralSelection = Range,
        SelectAll = All,
        // Names used by the matrix plots (ELROTIA.Plugins.MatrixViewer.Plots): samples are rows, variables are columns
        Sample = Row, SampleSelection = Row, Rows = Row, ROW = Row, RowXcol = Row, Variable = Column, VARIABLE = Column, VariableSelection = Column, NONE = None,
        // Names used by the grid editor (ELROTIA.Plugins.MatrixViewer.Grid): one cell, or a block of cells
        Element = Range, Multiple = MULTIPLE,
        // Name used by the DOE grid (ELROTIA.Plugins.ResultViewer)
        DisabledSelection = None,
        // Names used by the PCR and PLS result viewers: lines and the sample axis pick samples
        Line = Row, X_AXIS = Row, SelectOnlyY = Row, Both = Range,
        // Name used by the DOE PLS result viewer on its line plots
        MultipleSelection = MULTIPLE
    }

    /// <summary>
    /// Raised with the viewer as sender, so a handler can read that viewer's selection.
    /// </summary>
    public delegate void PointsSelectedHandler(IMatrixViewer sender);

    /// <summary>
    /// Grid or plot control that shows a matrix or a range of one. IPlotLinker can link several of
    /// these viewers together.
    /// </summary>
    public interface IMatrixViewer
    {
        /// <summary>
        /// Raised when the user selects points in the viewer.
        /// </summary>
        event PointsSelectedHandler PointsSelected;

        /// <summary>
        /// Read-only. Use Focus() to move focus to the viewer.
        /// </summary>
        Boolean Focused
        {
            get;
        }

        /// <summary>
        /// sets the control to be focus since focus property of xtragrid does not focus even Focus called
        /// </summary>
        /// <returns></returns>
        Boolean Focus();

        /// <summary>
        /// Returns the image of the matrix viewer control
        /// </summary>
        /// <param name="frmt"></param>
        /// <returns></returns>
        Image GetImage(ImageFormat frmt);

        /// <summary>
        /// Metadata belonging to the viewer itself, kept apart from the metadata of the matrix.
        /// </summary>
        void SetMetadata(Dictionary<string, string> metaData);

        void SetMetadata(string key, string value);

        Dictionary<string, string> GetAllMetadata();

        string GetMetadata(string key);
       
        /// <summary>
        /// Specifies the matrix to visualize data
        /// </summary>
        /// <param name="mat"></param>
        /// <returns>True if successful</returns>
        Boolean SetMatrix(IMatrix mat);

        /// <summary>
        /// Set a local grid data as input matrix. This is mainly for IMatrixViewer
        /// to be used in wizard where the data grid needs to be altered.
        /// Each row in data corresponds to a column in grid (data cannot be empty
        /// if headers types are used). Therefore data[x].length = grid column length - headertype count.
        /// if header type then the first cell is ignored.
        /// </summary>
        /// <param name="data">Data entry into the grid, null to clear.</param>
        /// <returns>0 - successful, 1 - data length not the same as grid, -1 failed</returns>
        int SetData(Object[][] data);

        /// <summary>
        /// Returns an array of data entry. See "SetData" for more information.
        /// </summary>
        /// <returns></returns>
        Object[][] GetData();

        /// <summary>
        /// Set the data for the viewer
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        Boolean SetMatrix(IMatrix mat, Dictionary<string, string> metadata);

        /// <summary>
        /// Set the matrix for the viewer
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        Boolean ShowViewerDialog(SelectionType viewerSelType);

        /// <summary>
        /// Specifies the matrix range to visualize data
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        Boolean SetMatrixRange(MatrixRange range);

        /// <summary>
        /// Returns matrix associated with the matrix viewer
        /// </summary>
        /// <returns></returns>
        IMatrix GetMatrix();

        /// <summary>
        /// Returns range associated with the matrix viewer
        /// </summary>
        /// <returns></returns>
        MatrixRange GetMatrixRange();

        /// <summary>
        /// Refresh
        /// </summary>
        void Refresh(Dictionary<string, string> type);

        /// <summary>
        /// Get matrix viewer name
        /// </summary>
        /// <returns></returns>
        String GetName();

        /// <summary>
        /// Get current selection of the underlying matrix
        /// </summary>
        /// <returns></returns>
        List<int>[] GetSelection();

        /// <summary>
        /// Update current selection of the viewer and the underlying matrix
        /// </summary>
        /// <param name="list"></param>
        void SetSelection(List<int>[] list);

        /// <summary>
        /// Returns the current selection mode. SetSelectionType changes it.
        /// </summary>
        SelectionType GetSelectionType();

        void SetSelectionType(SelectionType selType);

        /// <summary>
        /// Undo from this matrix viewer
        /// </summary>
        void Undo();

        /// <summary>
        /// Redo from this matrix viewer
        /// </summary>
        void Redo();

        /// <summary>
        /// Just makes the control read-only for all operations
        /// </summary>
        /// <param name="isReadOnly"></param>
        void SetReadonly(Boolean isReadOnly);

        /// <summary>
        /// Returns the viewer state serialised as an XML string.
        /// </summary>
        String GetXML();

        /// <summary>
        /// Pushes edits made in the viewer back to the underlying matrix.
        /// </summary>
        void UpdateMatrix();
    }
}
