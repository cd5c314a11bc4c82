/*
 * Collects GRAMS spectrum files for one import and stacks them into one matrix. The constructor
 * opens the UDI session that every later call uses. Each added file is checked, added and imported
 * in that session under the next file index, and that index is kept on its list item's Tag so
 * SetMatrix can pull the file's rows, row names and column names back out of the session. Adding a
 * file clears MatrixAlreadyCreated, so a caller can tell that an earlier stacked matrix no longer
 * matches the list. OK only closes the dialog when at least one file is listed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Picks GRAMS files for import: each added file is read in the dialog's UDI session and listed with its size;
    /// SetMatrix stacks the spectra of all listed files into combinedMatrix. The session stays open for the caller
    /// (GRAMS closes it through wrapper once it has the matrix).
    /// </summary>
    internal class frmGrams : Form
    {
        private IApplication app;
        public GramsUDIWrapper wrapper;
        public IMatrix combinedMatrix;
        public bool MatrixAlreadyCreated;
        private int nextFileIndex;
        private ListView lvwFiles;
        private ListViewColumnSorter sorter = new ListViewColumnSorter();
        private Button btnAdd, btnRemove, btnOK, btnCancel;

        public frmGrams(IApplication app, string udiPath)
        {
            this.app = app;
            InitializeComponent();
            // The session is opened here, before any file can be added, because AddFile and
            // SetMatrix call straight into it.
            wrapper = new GramsUDIWrapper(udiPath);
            wrapper.OpenUDI();
        }

        private void InitializeComponent()
        {
            lvwFiles = new ListView { Name = "lvwFiles", View = View.Details, FullRowSelect = true, Left = 8, Top = 8, Width = 464, Height = 220,
                                      Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, ListViewItemSorter = sorter };
            foreach (string column in new[] { "File", "Samples", "Points", "First X", "Last X" })
                lvwFiles.Columns.Add(column, column == "File" ? 160 : 70);
            lvwFiles.ColumnClick += lvwFiles_ColumnClick;
            btnAdd = new Button { Name = "btnAdd", Text = "&Add...", Left = 8, Top = 236, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnRemove = new Button { Name = "btnRemove", Text = "&Remove", Left = 88, Top = 236, Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnOK = new Button { Name = "btnOK", Text = "OK", Left = 316, Top = 236, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Left = 396, Top = 236, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            btnAdd.Click += delegate { AddFiles(); };
            btnRemove.Click += delegate { foreach (ListViewItem item in lvwFiles.SelectedItems) lvwFiles.Items.Remove(item); };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { lvwFiles, btnAdd, btnRemove, btnOK, btnCancel });
            Text = "Import GRAMS";
            ClientSize = new System.Drawing.Size(480, 268);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
        }

        private void AddFiles()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "GRAMS Files (*.spc)|*.spc", Multiselect = true, InitialDirectory = app.GetLastSelectedPath() })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (string fileName in dialog.FileNames)
                    AddFile(fileName);
                // The folder of the first selected file becomes the next starting folder.
                app.SetLastSelectedPath(Path.GetDirectoryName(dialog.FileName));
            }
        }

        /// <summary>Reads the file into the session and lists it; a file the library cannot read is left out.</summary>
        private void AddFile(string fileName)
        {
            bool isValid;
            // A nonzero return from the library counts as failure, and AddFile runs only after
            // IsValidFile has succeeded and reported the file valid.
            if (wrapper.IsValidFile(fileName, true, out isValid) != 0 || !isValid || wrapper.AddFile(fileName) != 0)
            {
                app.SetStatusBarTextBlink("Not a GRAMS file: " + Path.GetFileName(fileName), 0);
                return;
            }
            // The index is taken before Import, so a file whose import or header read fails still
            // uses up its index and is not listed; Tag values can therefore have gaps.
            int fileIndex = nextFileIndex++;
            // GetHeader fills the one-element array passed to it.
            THeader[] header = new THeader[1];
            if (wrapper.Import(fileIndex, true) != 0 || wrapper.GetHeader(fileIndex, header) != 0)
                return;
            ListViewItem item = new ListViewItem(new[] { Path.GetFileName(fileName), header[0].NumSams.ToString(), header[0].NumXVar.ToString(),
                                                         header[0].FirstX.ToString(), header[0].LastX.ToString() });
            item.Tag = fileIndex;
            lvwFiles.Items.Add(item);
            MatrixAlreadyCreated = false;
        }

        private void lvwFiles_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the sorted column again flips it to descending, and any other click sorts
            // ascending: with column 2 ascending, a click on 2 gives descending, then a click on 3
            // gives ascending on 3.
            sorter.Order = (e.Column == sorter.SortColumn && sorter.Order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            sorter.SortColumn = e.Column;
            lvwFiles.Sort();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With an empty list OK does nothing and the dialog stays open.
            if (lvwFiles.Items.Count == 0)
                return;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Stacks the spectra of the listed files, in list order, with the first file's variables. A file with another
        /// number of points cannot be stacked: then combinedMatrix stays null.
        /// </summary>
        public void SetMatrix()
        {
            MatrixAlreadyCreated = true;
            combinedMatrix = null;
            List<float[]> rows = new List<float[]>();
            List<string> rowNames = new List<string>();
            string[] columnNames = null;
            // Items follow the list's current sort, so a column sort also changes the stacking
            // order and which file names the matrix.
            foreach (ListViewItem item in lvwFiles.Items)
            {
                int fileIndex = (int)item.Tag;
                int nRows, nCols;
                wrapper.GetNumberOfRows(fileIndex, out nRows);
                wrapper.GetNumberOfXCols(fileIndex, out nCols);
                // The first file fixes the column names and width that every later file must
                // match.
                if (columnNames == null)
                {
                    columnNames = new string[nCols];
                    wrapper.GetColNames(fileIndex, columnNames);
                }
                else if (nCols != columnNames.Length)
                    return;
                // The loop takes row i from offset i*nCols of the flat array: with 500 points, row
                // 2 starts at element 1000.
                float[] data = new float[nRows * nCols];
                string[] names = new string[nRows];
                wrapper.GetDataArray(fileIndex, data);
                wrapper.GetRowNames(fileIndex, 0, names);
                for (int i = 0; i < nRows; i++)
                {
                    float[] row = new float[nCols];
                    Array.Copy(data, i * nCols, row, 0, nCols);
                    rows.Add(row);
                }
                rowNames.AddRange(names);
            }
            IMatrix matrix = new Matrix(Path.GetFileNameWithoutExtension(lvwFiles.Items[0].Text), DataType.Spectra, rows.Count, columnNames.Length);
            matrix.SetHeaderCount(0, 1);
            matrix.SetHeaderCount(1, 1);
            matrix.SetHeaders(0, 0, rowNames.ToArray());
            matrix.SetHeaders(1, 0, columnNames);
            for (int j = 0; j < columnNames.Length; j++)
                matrix.SetColumnDataType(j, DataType.SpectralX);
            for (int i = 0; i < rows.Count; i++)
                for (int j = 0; j < columnNames.Length; j++)
                    matrix.SetElement(rows[i][j], i, j);
            // The range string is 1-based: 500 columns give "1-500".
            matrix.CreateColumnRange("X", "1-" + columnNames.Length);
            combinedMatrix = matrix;
        }

        public string GetImportedFileNames()
        {
            List<string> names = new List<string>();
            foreach (ListViewItem item in lvwFiles.Items)
                names.Add(item.Text);
            // Returns the listed names joined by ", ", in list order.
            return string.Join(", ", names.ToArray());
        }
    }
}
