/*
 * Loads and holds a 2D or 3D matrix of values, read from a matrix XML element, with its metadata,
 * headers, categories and ranges. Values live either in an unmanaged row-major float buffer or, in
 * file mode, in a binary file reached through a TFileInfo that a parent result can share among its
 * matrices. LoadOldMatrixFormat reads the element's attributes to size the matrix, then walks the
 * child elements until the closing matrix tag. Text projects take values from tab-separated plane
 * rows; binary projects take them from a data file that is copied into memory for editable
 * matrices and read on demand otherwise. getRowData and getColumnData return a single row or
 * column of a 2D matrix, and the finalizer frees the buffer and closes and deletes a data file
 * this matrix does not share with its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// This class implements the matrix data object. This object
    /// is only created while reading the metadata files. 
    /// The results window uses this object to show/display/modify
    /// the matrix data. Ideal usage of this object is
    /// read it from metadata file during startup time.
    /// while doing so, the rowheader and columnheader
    /// information corresponding to the matix should be
    /// also setup.
    /// </summary>
    public partial class Matrix : IMatrix
    {
        private string matrixName          = string.Empty;
        private string layerName = "PC";         
        private IMatrix               parentMatrix;
        private DataType              dataType;
        private DataType[]            columnDataType;
        private int                   dimension            = 0;
        /// <summary>
        /// Extent of each dimension: index 0 is the row count and index 1 the column count, as the
        /// bounds checks in getRowData and getColumnData use them; a third entry counts planes.
        /// </summary>
        private long[]                matrixSize;
        private long[]                matrixSizeR;
        private string                logString            = string.Empty;
        private string                rowKeepOut           = string.Empty;
        private string                columnKeepOut        = string.Empty;
        private string                plnKeepout           = string.Empty;
        /// <summary>
        /// Unmanaged block of floats from Marshal.AllocHGlobal, laid out row by row. IntPtr.Zero
        /// means no buffer, which is the case in file mode. The finalizer frees it.
        /// </summary>
        public IntPtr                 matrixData           = IntPtr.Zero;
        /// <summary>
        /// Maps an integer index to a text value. It is filled from the String element of binary
        /// projects.
        /// </summary>
        private Dictionary<int,string> matStrData;
        private bool                  isEditable           = true;
        /// <summary>
        /// One list of header slots per header type. The loader casts each entry to object[] to
        /// compare its length with incoming header text.
        /// </summary>
        private ArrayList[]           headerList;
        private DataType[][]          headerTypes;
        private Dictionary<string,string> metaData          ;
        /// <summary>
        /// Two-part ranges built from type 2 entries of the ranges element.
        /// </summary>
        private List<MatrixRange>     ranges;
        /// <summary>
        /// Row and column range lists start empty, so adding to them never needs a null check.
        /// </summary>
        private List<MatrixRowRange>    rowRanges = new List<MatrixRowRange>();
        private List<MatrixColumnRange> colRanges = new List<MatrixColumnRange>();
        private string                designXML            = string.Empty;
        /// <summary>
        /// Set to false by both XML constructors.
        /// </summary>
        private bool                  isVirtual;

        public long                   showlayer = 0;
        public bool                   showLevel = false;

        private IResult               parent;

        /// <summary>
        /// Describes where this matrix's values sit in a binary file: the reader, the byte offset,
        /// the byte length and the file name. It is either registered on the parent result as the
        /// shared file info, or it is a copy pointing at the parent's reader.
        /// </summary>
        private TFileInfo             matfileinfo;

        private BinaryWriter          binfilew;
        private BinaryReader          binfiler;

        /// <summary>
        /// Column index mapped to that column's categories. After loading, each list holds at least
        /// one entry whose value is NaN.
        /// </summary>
        private Dictionary<int, List<Category>> catList;

        /// <summary>
        /// True when values are read from the binary file on demand instead of from matrixData.
        /// getRowData switches on it.
        /// </summary>
        private bool                  filemode = false;

        /// <summary>
        /// Imports RtlMoveMemory, which copies Length bytes from Source to Destination in unmanaged
        /// memory.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        static extern void CopyMemory(IntPtr Destination, IntPtr Source, uint Length);

        /// <summary>
        /// Constructor. The indices specify the size of the abstract
        /// matrix. also the array should have non-zero sizes in all
        /// dimensions.
        /// </summary>
        public Matrix(string name, DataType dataType, params long[] indices)
        {
            // Sizes come in the order of matrixSize, so the first number is the row count.
            InitializeMatrix(name, dataType, indices);
        }

        public Matrix(string name, DataType dataType, bool filemode, params long[] indices)
        {
            // Same as the constructor above, but also passes the filemode flag on to
            // InitializeMatrix.
            InitializeMatrix(name, dataType, filemode, indices);
        }

        ~Matrix()
        {
            // Releases the unmanaged value buffer if one was allocated.
            if (matrixData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(matrixData);                
            }
            // Removes the same amount of pressure the loader adds, which is element count times 4
            // bytes. The count > 0 guard matters because GC.RemoveMemoryPressure, like
            // AddMemoryPressure, rejects values that are not positive.
            long count = GetElementCount();
            if (count > 0)
            {
                GC.RemoveMemoryPressure(count * Marshal.SizeOf(typeof(float)));
            }

            // The data file of a result is shared by all its matrices through the result's file
            // info, so it is left open for the others.
            if (matfileinfo != null && matfileinfo.name != string.Empty
                && (parent == null || parent.GetFileInfo() == null || parent.GetFileInfo().binr != matfileinfo.binr))
            {
                // Each reader and writer is closed once and its field cleared, so this TFileInfo
                // no longer holds a handle to a closed stream.
                if (matfileinfo.binr != null)
                    matfileinfo.binr.Close();
                matfileinfo.binr = null;
                if (matfileinfo.binw != null)
                    matfileinfo.binw.Close();
                matfileinfo.binw = null;
                // The data file is deleted unless its extension is exactly ".unsb" (the comparison
                // is case-sensitive). Any failure is swallowed, because an exception escaping a
                // finalizer terminates the process.
                try
                {
                   if (Path.GetExtension(matfileinfo.name).CompareTo(".unsb") != 0)
                       File.Delete(matfileinfo.name);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Constructor. This constructor is used at the beginning to
        /// readt the matrix data from a xmlfile pointed by the
        /// parameter reader.  XMLTextReader is created from the
        /// externally. This function assumes that the reader is
        /// pointing to the matrix node and attributesx already read
        /// in the reader object.
        /// </summary>
        public Matrix(XmlTextReader reader, IResult parent, ArrayList[] headers) : this(reader, parent, headers, null)
        {
        }

        /// <summary>
        /// parent is assigned before LoadMatrix runs, so loading steps can reach the result's file
        /// info. keepoutInfo may be null, which is what the three-argument constructor passes.
        /// </summary>
        public Matrix(XmlTextReader reader, IResult parent, ArrayList[] headers, string[] keepoutInfo)
        {
            isVirtual = false;
            this.parent = parent;
            LoadMatrix(reader, headers, keepoutInfo);
        }
                
        /// <summary>
        /// get column data at "index" position.
        /// </summary>
        /// <param name="index">column position</param>
        /// <returns>coulumn array</returns>
        public object[] getColumnData(int index)
        {
            // Works for 2D matrices only. It reads through GetElement, so it serves both in-memory
            // and file-mode matrices.
            if (dimension != 2)
            {
                throw new Exception("Supports 2D matrix as of now");
            }
            if (index < 0 || index >= matrixSize[1])
            {
                throw new Exception("invalid column index");
            }
            // One entry per row. For example, on a 3x4 matrix getColumnData(2) returns the
            // elements (0,2), (1,2) and (2,2).
            object[] colValue = new object[matrixSize[0]];
            for (int i = 0; i < matrixSize[0]; i++)
            {
                colValue[i] = GetElement(i,index);
            }
            return colValue;
        }
         
        /// <summary>
        /// get row data at position idx
        /// </summary>
        /// <param name="index">row psition</param>
        /// <returns>row data</returns>
        public unsafe object[] getRowData(int index)
        {
            // Works for 2D matrices only, and only the row index is checked before the values are
            // read.
            if (dimension != 2)
            {
                throw new Exception("Supports 2D matrix as of now");
            }
            if (index < 0 || index >= matrixSize[0])
            {
                throw new Exception("invalid row index");
            }
            object[] rowValue = new object[matrixSize[1]];
            // A file-mode matrix has no buffer, so each element is fetched through GetElement.
            if (filemode == true)
            {
                for (int i = 0; i < matrixSize[1]; i++)
                {
                    rowValue[i] = GetElement(index, i);
                }
            }
            else
            {
                // Row-major layout: element (r, c) sits at offset r * columns + c. With 4 columns,
                // row 2 occupies floats 8 through 11.
                float* rowData = (float*)matrixData.ToPointer();
                for (int i = 0; i < matrixSize[1]; i++)
                {
                    // Each value is boxed as a float, whatever the matrix's declared data type.
                    rowValue[i] = rowData[index * matrixSize[1] + i];

                }
            }
            return rowValue;
        }
        /// <summary>
        /// Reads one matrix element and all its children, stopping at the closing matrix tag. The
        /// reader may start on leading whitespace or declarations, which MoveToContent skips. The
        /// project type in Xutility decides whether values come from text rows or from a binary
        /// data file.
        /// </summary>
        private unsafe void LoadOldMatrixFormat(XmlTextReader reader, ArrayList[] Headers, string[] keepoutInfo)
        {
            reader.MoveToContent();
            // A matrix element with attributes describes a sized matrix. Any other node produces a
            // placeholder 1x1 warnings matrix.
            if (reader.Name == "matrix" && reader.HasAttributes)
            {
                // Collects every attribute by name. A missing size, name, datatype or editable
                // attribute then throws KeyNotFoundException.
                Dictionary<string, string> attribs = new Dictionary<string, string>();
                while (reader.MoveToNextAttribute())
                    attribs.Add(reader.Name, reader.Value);

                // The size is written as rows X columns, optionally followed by X planes, with an
                // uppercase X. For example, "10X3" gives 10 rows and 3 columns. Any other part
                // count leaves the matrix uninitialized.
                string[] sizes = attribs["size"].Split(new string[] { "X" }, StringSplitOptions.RemoveEmptyEntries);

                // Text projects allocate the matrix here and fill it later from the plane element.
                if (((Xutility.FileType)Xutility.ProjectType) == Xutility.FileType.TXT)
                {

                    if (sizes.Length == 2)
                    {
                        // Data type names are matched without regard to case.
                        this.InitializeMatrix(attribs["name"],
                            (DataType)(Enum.Parse(typeof(DataType), attribs["datatype"], true)),
                                   long.Parse(sizes[0]),
                                   long.Parse(sizes[1]));
                    }
                    else if (sizes.Length == 3)
                    {
                        InitializeMatrix(attribs["name"],
                            (DataType)(Enum.Parse(typeof(DataType), attribs["datatype"], true)),
                                  long.Parse(sizes[0]),
                                  long.Parse(sizes[1]),
                                  long.Parse(sizes[2]));
                    }

                }
                else if (((Xutility.FileType)Xutility.ProjectType) == Xutility.FileType.BIN)
                {
                    if (sizes.Length == 2)
                    {
                        InitializeMatrixFromFile(attribs["name"],
                            (DataType)(Enum.Parse(typeof(DataType), attribs["datatype"], true)),
                                   long.Parse(sizes[0]),
                                   long.Parse(sizes[1]));
                    }
                    else if (sizes.Length == 3)
                    {
                        InitializeMatrixFromFile(attribs["name"],
                            (DataType)(Enum.Parse(typeof(DataType), attribs["datatype"], true)),
                                  long.Parse(sizes[0]),
                                  long.Parse(sizes[1]),
                                  long.Parse(sizes[2]));
                    }
                }

                // bool.Parse accepts "true" or "false" in any case. This flag later decides
                // whether binary data is copied into memory or read from the file on demand.
                isEditable = bool.Parse(attribs["editable"]);
            }
            else
            {
                // Placeholder matrix: a single string cell with no headers, read-only, and tagged
                // through metadata for the grid editor viewer.
                InitializeMatrix("warnings", DataType.String, 1, 1);
                SetHeaderCount(0, 0);
                SetHeaderCount(0, 1);
                SetEditable(false);

                SetMetadata("viewer", "grideditor");
                SetMetadata("type", "warnings");
            }
            // Walks the children of the matrix. Each branch below consumes its element up to that
            // element's own end tag.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Each metadata child carries its key in its first attribute and its value as
                    // text content. Three keys are also copied into the keepout fields.
                    if (reader.Name == "metadata" && !reader.HasAttributes)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "metadata")
                            {
                                break;
                            }
                            
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                reader.MoveToFirstAttribute();
                                string key = reader.Value;
                                
                                // ReadString returns the element's text content and leaves the
                                // reader on that element's end tag.
                                string val = reader.ReadString();
                                SetMetadata(key, val);
                                if (key == "rowkeepout")
                                {
                                    rowKeepOut = val;
                                }
                                else if (key == "columnkeepout")
                                {
                                    columnKeepOut = val;
                                }
                                else if (key == "plnkeepout")
                                {
                                    plnKeepout = val;
                                }
                            }
                        }
                    }
                    else if (reader.Name == "columdatatype" && dataType == DataType.None)
                    {
                        int index = 0;
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "columdatatype")
                            {
                                break;
                            }
                            
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                reader.MoveToFirstAttribute();
                                columnDataType[index] = (DataType)(Enum.Parse(typeof(DataType), reader.Value));
                                index++;
                            }
                        }
                    }
                    else if (reader.Name == "Category" && !reader.HasAttributes)
                    {
                        if (catList == null)
                        {
                            catList = new Dictionary<int, List<Category>>();
                        }
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Category")
                            {
                                break;
                            }
                            
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                reader.MoveToFirstAttribute();
                                int index = Convert.ToInt32(reader.Value);
                                List<Category> cats = new List<Category>();
                                bool hasMissingCategory = false;
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Column")
                                    {
                                        break;
                                    }
                                    
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        Category cat = new Category();
                                        reader.MoveToFirstAttribute();
                                        cat.Value = (float)Convert.ToDouble(reader.Value);
                                        if (float.IsNaN(cat.Value))
                                        {
                                            hasMissingCategory = true;
                                        }
                                        reader.MoveToNextAttribute();
                                        cat.Label = reader.Value;
                                        cats.Add(cat);
                                    }
                                }
                                // Makes sure each category list can represent a missing value. For
                                // example, the entries (1, "Low") and (2, "High") become Low,
                                // High, (NaN, "").
                                if (!hasMissingCategory)
                                {
                                    Category cat = new Category();
                                    cat.Value = float.NaN;
                                    cat.Label = string.Empty;
                                    cats.Add(cat);
                                }
                                // A repeated column index makes Dictionary.Add throw
                                // ArgumentException.
                                catList.Add(index, cats);
                            }
                        }
                    }
                    else if (reader.Name == "plane" && !reader.HasAttributes 
                        && ((Xutility.FileType)Xutility.ProjectType == Xutility.FileType.TXT))
                    {
                        int planecount = 0;
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "plane")
                            {
                                break;
                            }
                            
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                int rowcount = 0;
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "data")
                                    {
                                        break;
                                    }
                                    
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        // A 2D matrix ignores the plane counter, so every row
                                        // lands in the single plane.
                                        if (dimension == 2)
                                        {
                                            string dataval = reader.ReadString();
                                            
                                            // StringSplitOptions.None keeps empty fields so that
                                            // values stay in their columns. For example, "1\t\t3"
                                            // splits into "1", "" and "3".
                                            string[] valarr = dataval.Split(new string[] { "\t" }, StringSplitOptions.None);

                                            for (int j = 0; j < matrixSize[1]; j++)
                                            {
                                                // Missing trailing fields become empty strings, and
                                                // fields beyond the column count are ignored. For
                                                // example, with 4 columns the row "1\t2" leaves
                                                // columns 2 and 3 empty.
                                                if (j > valarr.Length - 1)
                                                {
                                                    SetElement(string.Empty, rowcount, j);
                                                }
                                                else
                                                {
                                                    // When the matrix type is None, the type of column j
                                                    // decides how the field is parsed.
                                                    DataType dt = dataType;
                                                    if (dataType == DataType.None)
                                                    {
                                                        dt = columnDataType[j];
                                                    }
                                                    if (dt == DataType.Double )
                                                    {
                                                        float value;

                                                        // Numbers are stored as float and parsed with the
                                                        // invariant culture, so "." is the decimal
                                                        // separator. Text that does not parse becomes NaN,
                                                        // the same marker the category lists use for a
                                                        // missing value.
                                                        if (float.TryParse(valarr[j], System.Globalization.NumberStyles.Any,
                                                            System.Globalization.CultureInfo.InvariantCulture, out value))
                                                        {
                                                            SetElement(value, rowcount, j);
                                                        }
                                                        else
                                                        {
                                                            SetElement(float.NaN, rowcount, j);
                                                        }
                                                    }
                                                    else if (dt == DataType.Category)
                                                    {
                                                        int value;


                                                        // Category cells hold integer codes. Text that is
                                                        // not an integer is stored unchanged as a string.
                                                        if (int.TryParse(valarr[j], System.Globalization.NumberStyles.Any,
                                                            System.Globalization.CultureInfo.InvariantCulture, out value))
                                                        {
                                                            SetElement(value, rowcount, j);
                                                        }
                                                        else
                                                        {
                                                            SetElement(valarr[j], rowcount, j);
                                                        }
                                                    }
                                                    else if (dt == DataType.DateTime)
                                                    {
                                                        DateTime value;
                                                        // Dates are parsed with the invariant culture. Text
                                                        // that does not parse is kept as a string.
                                                        if (DateTime.TryParse(valarr[j], 
                                                            System.Globalization.CultureInfo.InvariantCulture,
                                                            System.Globalization.DateTimeStyles.None, out value))
                                                        {
                                                            SetElement(value, rowcount, j);
                                                        }
                                                        else
                                                        {
                                                            SetElement(valarr[j], rowcount, j);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Every other type keeps the raw field text.
                                                        SetElement(valarr[j], rowcount, j);
                                                    }
                                                }
                                            }

                                            // The row counter advances once per row element and is
                                            // not compared with the row count.
                                            rowcount++;
                                        }
                                        else if (dimension == 3)
                                        {
                                            // The 3D path follows the same parsing rules, with the
                                            // plane counter as the third coordinate.
                                            string dataval = reader.ReadString();

                                            string[] valarr = dataval.Split(new string[] { "\t" }, StringSplitOptions.None);

                                            for (int j = 0; j < matrixSize[1]; j++)
                                            {
                                                // In 3D, missing trailing fields are stored as null,
                                                // whereas the 2D path stores empty strings.
                                                if (j > valarr.Length - 1)
                                                {
                                                    SetElement(null, rowcount, j, planecount);
                                                }
                                                else
                                                {
                                                    DataType dt = dataType;
                                                    if (dataType == DataType.None)
                                                    {
                                                        dt = columnDataType[j];
                                                    }
                                                    if (dt == DataType.Double)
                                                    {
                                                        float value;
                                                        if (float.TryParse(valarr[j], System.Globalization.NumberStyles.Any,
                                                                        System.Globalization.CultureInfo.InvariantCulture, out value))
                                                        {
                                                            SetElement(value, rowcount, j, planecount);
                                                        }
                                                        else
                                                        {
                                                            SetElement(float.NaN, rowcount, j,planecount) ;
                                                        }
                                                    }
                                                    else if (dt == DataType.Category)
                                                    {
                                                        int value;

                                                        if (int.TryParse(valarr[j], System.Globalization.NumberStyles.Any,
                                                            System.Globalization.CultureInfo.InvariantCulture, out value))
                                                        {
                                                            SetElement(value, rowcount, j, planecount);
                                                        }
                                                        else
                                                        {
                                                            SetElement(valarr[j], rowcount, j, planecount);
                                                        }
                                                    }
                                                    else if (dt == DataType.DateTime)
                                                    {
                                                        DateTime value;
     
                                                        if (DateTime.TryParse(valarr[j],
                                                            System.Globalization.CultureInfo.InvariantCulture,
                                                            System.Globalization.DateTimeStyles.None, out value))
                                                        {
                                                            SetElement(value, rowcount, j, planecount);
                                                        }
                                                        else
                                                        {
                                                            SetElement(valarr[j], rowcount, j, planecount);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SetElement(valarr[j], rowcount, j, planecount);
                                                    }
                                                }
                                            }
                                            rowcount++;
                                        }
                                    }
                                }
                                // Moves to the next plane after each plane child is consumed.
                                planecount++;
                            }
                        }
                    }
                    else if (reader.Name == "String" && !reader.HasAttributes
                        && ((Xutility.FileType)Xutility.ProjectType == Xutility.FileType.BIN))
                    {
                        if (matStrData == null)
                        {
                            matStrData = new Dictionary<int, string>();
                        }
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "String")
                            {
                                break;
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                reader.MoveToFirstAttribute();
                                int indx = Convert.ToInt32(reader.Value);
                                reader.MoveToNextAttribute();
                                string text = reader.Value;
                                matStrData.Add(indx, text);
                            }
                        }
                    }
                    else if (reader.Name == "data" && reader.HasAttributes
                        && ((Xutility.FileType)Xutility.ProjectType == Xutility.FileType.BIN))
                    {
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "data")
                            break;
                        if (reader.NodeType == XmlNodeType.Element)
                        {                            
                            reader.MoveToFirstAttribute();                            
                            string foldr = reader.Value;
                            foldr = Path.Combine(Xutility.DecompressFolder, foldr);
                            reader.MoveToNextAttribute();
                            int pos = Convert.ToInt32(reader.Value);
                            // The byte size, count * 4, must fit in an int because it feeds
                            // AllocHGlobal and the memory-pressure calls. This caps a matrix at
                            // 536,870,911 elements; for example, 1000x1000 needs 4,000,000 bytes.
                            long elementCount = GetElementCount();
                            if (elementCount < 0 || elementCount > int.MaxValue / Marshal.SizeOf(typeof(float)))
                            {
                                throw new InvalidDataException("invalid matrix size");
                            }
                            int count = (int)elementCount;
                            // Values are loaded only while no buffer exists, so a later data
                            // element does not replace an existing buffer.
                            if (matrixData == IntPtr.Zero)
                            {
                                // A read-only matrix is not copied into memory. It switches to
                                // file mode and reads values from the file through matfileinfo.
                                if (!isEditable)
                                {
                                    // Without a parent neither file path runs, so filemode stays
                                    // false and no buffer is allocated.
                                    if (parent != null)
                                    {
                                        TFileInfo info = parent.GetFileInfo();
                                        // The first read-only matrix of a result opens the file,
                                        // records offset 0, and registers its file info on the
                                        // parent so later matrices reuse the same reader.
                                        if (info == null)
                                        {
                                            // FileShare.Read lets other readers open the same data
                                            // file at the same time.
                                            FileStream ff = new FileStream(foldr, FileMode.Open, 
                                                FileAccess.Read, FileShare.Read);
                                            BinaryReader br = new BinaryReader(ff);
                                            br.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                                            matfileinfo = new TFileInfo();
                                            matfileinfo.binr = br;
                                            binfiler = br;
                                            matfileinfo.pos = 0;
                                            // Byte length of this matrix's values. For example,
                                            // 10x3 floats take 120 bytes.
                                            matfileinfo.length = count * Marshal.SizeOf(typeof(float));
                                            matfileinfo.name = foldr;
                                            parent.SetFileInfo(matfileinfo);
                                        }
                                        else   // if there is file info already in the result file use it.
                                        {
                                            // Shares the parent's reader but records this matrix's
                                            // own offset. Because the two readers are the same,
                                            // the finalizer leaves the file open.
                                            matfileinfo = new TFileInfo();
                                            matfileinfo.binr = info.binr;
                                            binfiler = info.binr;
                                            matfileinfo.pos = pos;
                                            matfileinfo.name = info.name;
                                            matfileinfo.length = count * Marshal.SizeOf(typeof(float));
                                        }
                                        filemode = true;
                                    }
                                }
                                else
                                {
                                    // An editable matrix gets its own stream. The whole block is
                                    // copied into the buffer, and then the stream is closed.
                                    FileStream f = new FileStream(foldr, FileMode.Open, FileAccess.Read, FileShare.Read);
                                    BinaryReader r = new BinaryReader(f);
                                    if (count > 0)
                                    {
                                        // Pressure is registered only for a positive byte count,
                                        // because GC.AddMemoryPressure rejects anything else. The
                                        // finalizer removes the same amount.
                                        GC.AddMemoryPressure(count * Marshal.SizeOf(typeof(float)));
                                    }
                                    matrixData = Marshal.AllocHGlobal(count * 4);
                                    float* rowData = (float*)matrixData.ToPointer();
                                    // Seeks to this matrix's offset before reading its values.
                                    r.BaseStream.Seek(pos, System.IO.SeekOrigin.Begin);
                                    // Fills the buffer while holding the lock on this instance, so
                                    // other code that locks on the matrix does not see it
                                    // half-filled.
                                    lock (this)
                                    {
                                        for (int i = 0; i < count; i++)
                                        {
                                            // A global setting picks the on-disk element width: 0
                                            // means 4-byte floats, and any other value means
                                            // 8-byte doubles narrowed to float. For example, 120
                                            // doubles occupy 960 bytes from the offset.
                                            if (Xutility.DataType == 0)
                                            {
                                                rowData[i] = r.ReadSingle();
                                            }
                                            else if (Xutility.DataType == 1)
                                            {
                                                rowData[i] = (float)r.ReadDouble();
                                            }
                                            else
                                            {
                                                rowData[i] = (float)r.ReadDouble();
                                            }
                                        }
                                    }
                                    // Closing the reader also closes its stream. Clearing filemode
                                    // makes getRowData read from the buffer.
                                    r.Close();
                                    filemode = false;
                                }
                            }
                        }
                    }
                    else if (reader.Name == "headers" && reader.HasAttributes)
                    {
                        reader.MoveToFirstAttribute();
                        string head = reader.Value;
                        string[] szs = head.Split(new string[] { "X" }, StringSplitOptions.None);
                        for (int i = 0; i < szs.Length; i++)
                        {
                            SetHeaderCount(i, int.Parse(szs[i]));
                        }
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "headers")
                            {
                                break;
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {                                
                                // Each header child names its headertype and index, with an
                                // optional datatype that defaults to String. Its text content is a
                                // tab-separated list of header values.
                                Dictionary<string, string> attribs = new Dictionary<string, string>();
                                while (reader.MoveToNextAttribute())
                                    attribs.Add(reader.Name, reader.Value);
                                string value = reader.ReadString();
                                // Any failure in a single header entry, such as a missing
                                // attribute, a bad number or an out-of-range index, is swallowed
                                // and only that entry is skipped.
                                try
                                {
                                    string[] headersString = value.Split(new string[] { "\t" }, StringSplitOptions.None);

                                    int htype = int.Parse(attribs["headertype"]);
                                    int index = int.Parse(attribs["index"]);
                                    DataType dtype = DataType.String;
                                    if (attribs.ContainsKey("datatype"))
                                    {
                                        dtype = (DataType)(Enum.Parse(typeof(DataType), attribs["datatype"]));
                                    }
                                   
                                    SetHeaderType(htype, index, dtype);
                                    // Values are applied only when at least as many fields as
                                    // slots arrive. For example, 3 fields for a 5-slot header set
                                    // the type but leave the values unchanged.
                                    if(headersString.Length >=((object[]) headerList[htype][index]).Length)
                                        SetHeaders(htype, index, headersString);
                                }
                                catch 
                                {
                                }
                            }
                        }
                    }
                    else if (reader.Name == "ranges" && !reader.HasAttributes)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ranges")
                            {
                                break;
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                reader.MoveToFirstAttribute();
                                int typeint = int.Parse(reader.Value);
                                if (typeint == 0)
                                {
                                    MatrixRangeAbstract rr = new MatrixRowRange();
                                    reader.MoveToNextAttribute();
                                    rr.Name = reader.Value;
                                    reader.MoveToNextAttribute();
                                    rr.Range = reader.Value;
                                    reader.MoveToNextAttribute();
                                    // ColorConverter reads names such as "Red" or component lists
                                    // such as "255, 0, 0" with the invariant culture. An
                                    // unreadable value throws.
                                    TypeConverter cc = TypeDescriptor.GetConverter(typeof(Color));
                                    rr.Color = (Color)cc.ConvertFromInvariantString(reader.Value);
                                    AddRange(rr);
                                }
                                else if (typeint == 1)
                                {
                                    MatrixRangeAbstract rr = new MatrixColumnRange();
                                    reader.MoveToNextAttribute();
                                    rr.Name = reader.Value;
                                    reader.MoveToNextAttribute();
                                    rr.Range = reader.Value;
                                    reader.MoveToNextAttribute();
                                    TypeConverter cc = TypeDescriptor.GetConverter(typeof(Color));
                                    rr.Color = (Color)cc.ConvertFromInvariantString(reader.Value);
                                    AddRange(rr);
                                }
                                else if (typeint == 2)
                                {
                                    reader.MoveToNextAttribute();
                                    string name = reader.Value;
                                    reader.MoveToNextAttribute();
                                    string range = reader.Value;
                                    reader.MoveToNextAttribute();
                                    string range2 = reader.Value;
                                    // The two-part range is given this matrix, and its highlight
                                    // color is read from the attribute after the two ranges.
                                    MatrixRange rr = new MatrixRange(name, new string[] { range, range2 }, this);
                                    reader.MoveToNextAttribute();
                                    TypeConverter cc = TypeDescriptor.GetConverter(typeof(Color));
                                    rr.HighlightColor = (Color)cc.ConvertFromInvariantString(reader.Value);
                                    AddRange(rr);
                                }
                            }
                        }
                    }
                    else if (reader.Name == "designdata")
                    {
                        // ReadInnerXml returns the element's content without a declaration, so a
                        // UTF-8 declaration is prepended. Empty content leaves the design XML
                        // unchanged.
                        string decxml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine;
                        string str = reader.ReadInnerXml();
                        if (str != null && str != string.Empty)
                        {
                            decxml = decxml + str;
                            SetDesignXML(decxml);
                        }
                        // ReadInnerXml has already moved past designdata. If the reader now sits
                        // on the closing matrix tag, the loop must stop here, because another Read
                        // would move beyond this matrix.
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "matrix")
                        {
                            break;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "matrix")
                {
                    // Stops on the closing matrix tag and leaves the reader positioned on it.
                    break;
                }
            }
        }
    }
}
