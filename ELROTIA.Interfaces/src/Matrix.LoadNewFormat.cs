/*
 * Builds a Matrix from its XML description by reading an XmlTextReader forward once, from the
 * matrix start element to its matching end element. The start element's attributes set the name,
 * data type and extents. When the first content node is not a matrix element with attributes, a
 * one-cell string "warnings" matrix is set up instead. A dispatch loop then matches each child
 * element name and fills metadata, per-column types, category lists, cell values, string tables,
 * binary file data, headers, ranges and design XML; Xutility.ProjectType decides whether cells
 * come from tab-separated plane text or from a binary file beside the XML. Headers are either
 * given inline or copied from the caller's Headers lists, skipping the positions named in
 * keepoutInfo. Blocks are applied in document order, so for a mixed-type matrix columdatatype has
 * to come before plane.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.IO;
using ELROTIA.Interfaces;

namespace ELROTIA.Interfaces
{
	/// <summary>
	/// The Matrix class is used to store the numeric information for a Matrix node.
	/// </summary>
	public partial class Matrix : IMatrix
	{
		#region Matrix Serialization

		/// <summary>
		/// Loads the Matrix from a new format Matrix XML.
		/// </summary>
		/// <param name="reader">The XMLReader which has the XML data.</param>
		private unsafe void LoadNewMatrixFormat(System.Xml.XmlTextReader reader, ArrayList[] Headers, string[] keepoutInfo)
		{
			//move to element
			reader.MoveToContent();


            //little bit of code to process the Matrix start element
            if (reader.Name == "matrix" && reader.HasAttributes)
            {
                // Collects the matrix element's attributes by name, so the lookups below do not
                // depend on attribute order. The keys size and editable must be present, and name
                // and datatype must also be present whenever size has two or three parts. A
                // missing key makes the indexer throw KeyNotFoundException, which ends the load.
                Dictionary<string, string> attributeDictionary = new Dictionary<string, string>();
                // MoveToNextAttribute walks the attributes in document order and returns false
                // after the last one; the next Read call then moves on past the element.
                while (reader.MoveToNextAttribute())
                {
                    attributeDictionary.Add(reader.Name, reader.Value);
                }

                //size
                string[] size = attributeDictionary["size"].Split(new string[] { "X" }, StringSplitOptions.RemoveEmptyEntries);
                // size holds the extents joined by X. For example, "100X20" splits into
                // {"100","20"} for a 2D matrix and "100X20X3" into three parts for a 3D one; empty
                // pieces are dropped, so "100XX20" still gives two parts. Any other part count
                // leaves the matrix uninitialized. XML projects set up storage with
                // InitializeMatrix and fill it later from plane text. BIN projects use
                // InitializeMatrixFromFile, and their values come from the data element instead.
                if (Xutility.ProjectType == Xutility.FileType.XML)
                {
                    if (size.Length == 2)
                    {
                        string name = attributeDictionary["name"];
                        // The datatype attribute is matched to a DataType name ignoring case, so
                        // "double" and "Double" both work. An unknown name throws
                        // ArgumentException, and long.Parse throws on a non-numeric extent.
                        DataType datatype = (DataType)Enum.Parse(typeof(DataType), attributeDictionary["datatype"], true);
                        // Extents are passed in the order they appear in size. The plane reader
                        // writes rows at the first index and bounds each row by matrixSize[1], so
                        // the first extent is the row count and the second the column count.
                        InitializeMatrix(name, datatype, new long[] { long.Parse(size[0]), long.Parse(size[1]) });
                    }
                    else if (size.Length == 3)
                    {
                        string name = attributeDictionary["name"];
                        DataType datatype = (DataType)Enum.Parse(typeof(DataType), attributeDictionary["datatype"], true);
                        // For 3D, the third extent is the plane count, which matches the third
                        // index planeCount used when 3D cells are written.
                        InitializeMatrix(name, datatype, new long[] { long.Parse(size[0]), long.Parse(size[1]), long.Parse(size[2]) });
                    }
                }
                else if (Xutility.ProjectType == Xutility.FileType.BIN)
                {
                    // Same branching as the XML case, but storage is prepared with
                    // InitializeMatrixFromFile, because the values are read later from the binary
                    // file named by the data element.
                    if (size.Length == 2)
                    {
                        string name = attributeDictionary["name"];
                        DataType datatype = (DataType)Enum.Parse(typeof(DataType), attributeDictionary["datatype"], true);
                        InitializeMatrixFromFile(name, datatype, new long[] { long.Parse(size[0]), long.Parse(size[1]) });
                    }
                    else if (size.Length == 3)
                    {
                        string name = attributeDictionary["name"];
                        DataType datatype = (DataType)Enum.Parse(typeof(DataType), attributeDictionary["datatype"], true);
                        // After initialization, the editable attribute is parsed with bool.Parse
                        // into isEditable. That flag later decides whether BIN values are copied
                        // into memory or left in an open file.
                        InitializeMatrixFromFile(name, datatype, new long[] { long.Parse(size[0]), long.Parse(size[1]), long.Parse(size[2]) });
                    }
                }

                //retrieve the editable attribute
                isEditable = bool.Parse(attributeDictionary["editable"]);
            }
            else
            {
                // Reached when the first content node is not a matrix element carrying attributes.
                // The object becomes a one-by-one string matrix tagged through the viewer and type
                // metadata as a warnings grid. The editable attribute is not consulted on this
                // path.
                this.InitializeMatrix("warnings", DataType.String, new long[] { 1, 1 });
                this.SetHeaderCount(0, 0);
                this.SetHeaderCount(0, 1);
                this.SetEditable(false);
                this.SetMetadata("viewer", "grideditor");
                this.SetMetadata("type", "warnings");
            }

            // Main dispatch loop. Each Read advances one node, and each recognised element name
            // has its own inner loop that consumes the block up to its end tag, so the outer loop
            // resumes after that block. Unrecognised elements, text and whitespace are passed
            // over. The loop ends on the matrix end element or at the end of input.
            while (reader.Read())
			{
				// Only element nodes start a block; the matrix end tag is handled by the final
				// else branch.
				if(reader.NodeType == System.Xml.XmlNodeType.Element)
				{	
					// A metadata element without attributes holds a list of child elements. In
					// each child, the first attribute's value is the key and the text is the
					// value; for example, a child whose first attribute is rowkeepout and whose
					// text is T stores rowkeepout = T.
					if(reader.Name == "metadata" && !reader.HasAttributes)
					{
						while(reader.Read())
						{
							// Stops at the closing metadata tag; without this check the loop would
							// keep reading the rest of the matrix as metadata entries.
							if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "metadata")
								break;

							// Each child element of metadata is one entry; whitespace and text
							// nodes between children are skipped.
							if(reader.NodeType == System.Xml.XmlNodeType.Element)
							{
								//read the attribute for key
								reader.MoveToFirstAttribute();
								// Only the first attribute is used, whatever its name, and its
								// value becomes the key.
								string key = reader.Value;

								//read the text for value
								string val = reader.ReadString();

								//set the metadata
								this.SetMetadata(key, val);

								//check for rowkeepout or columnkeepout keys
								if(key == "rowkeepout")
								{
									// Beyond the metadata entry set just above, the rowkeepout,
									// columnkeepout and plnkeepout values are also copied into
									// their own fields. Every other key lives only in the metadata
									// table.
									this.rowKeepOut = val;
								}
								else if(key == "columnkeepout")
								{
									this.columnKeepOut = val;
								}
								else if (key == "plnkeepout")
								{
									this.plnKeepout = val;
								}
							}
						}
					}

					//if the dataType is null, we need to load a dataType for each of the columns
					else if(reader.Name == "columdatatype" && dataType == DataType.None)
					{
						// This block is read only when the matrix type is DataType.None (mixed
						// columns); for a single-type matrix, the outer loop passes over the
						// element. An empty element has no end tag, so without this skip the inner
						// loop would never meet a columdatatype end element and would consume the
						// rest of the document.
						if( reader.IsEmptyElement)
							continue;

						// Reads column entries until the closing columdatatype tag.
						while(reader.Read())
						{
							if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "columdatatype")
								break;

							if(reader.NodeType == System.Xml.XmlNodeType.Element)
							{
								//read the attribute for column
								reader.MoveToFirstAttribute();
								// The first attribute gives the zero-based column index into
								// columnDataType. An index outside the array throws
								// IndexOutOfRangeException, and a non-numeric value throws
								// FormatException.
								int column = Convert.ToInt32(reader.Value);


								// The text is a DataType name, matched case-sensitively, unlike
								// the matrix datatype attribute. After the block ends, every
								// column still at None becomes Double; for example, with five
								// columns and entries only for columns 0 and 3, columns 1, 2 and 4
								// become Double.
								string datatype = reader.ReadString();
								//set the datatype array
								this.columnDataType[column] = (DataType)Enum.Parse(typeof(DataType),datatype);
							}
						}

						//set any null datatype to datatype::double
						for(int i=0; i<columnDataType.Length; i++)
						{
							//if the datatype is null, we are setting defaults as double
							if(columnDataType[i] == DataType.None)
								columnDataType[i] = DataType.Double;
						}
					}

                    else if (reader.Name == "Category" && !reader.HasAttributes)
                    {
                        // The category table is created on first use and reused if several
                        // Category blocks appear, so their column lists collect in one table keyed
                        // by column index.
                        if (catList == null)
                            catList = new Dictionary<int, List<Category>>();

                        //read the categories here
                        while (reader.Read())
                        {
                            // Ends the Category block at its closing tag.
                            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "Category")
                                break;

                            // Each child element of Category starts one column's list, which runs
                            // until the matching Column end tag.
                            if (reader.NodeType == System.Xml.XmlNodeType.Element)
                            {
                                //read the attribute for column
                                reader.MoveToFirstAttribute();
                                // The first attribute is the column the following categories
                                // belong to; non-numeric text throws FormatException.
                                int column = Convert.ToInt32(reader.Value);
                                // A fresh list for each column, with entries kept in document
                                // order.
                                List<Category> list = new List<Category>();

                                // Tracks whether this column already holds a NaN-valued category,
                                // which decides whether one is appended after the list is read.
                                bool hasMissingCategory = false;
                                //read all the cat lists
                                while (reader.Read())
                                {
                                    // Each element met before the Column end tag is one category
                                    // entry.
                                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "Column")
                                        break;

                                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        // One Category per child element: the value comes from its
                                        // first attribute and the label from its text.
                                        Category c = new Category();

                                        //read the attribute for column
                                        reader.MoveToFirstAttribute();
                                        float value;
                                        // The value is parsed as a float with invariant culture,
                                        // so "2.5" reads as 2.5 whatever the machine's locale.
                                        if (float.TryParse(reader.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                                        {
                                            c.Value = value;
                                        }
                                        else
                                        {
                                            // Text that cannot be parsed becomes -1, and -1 does
                                            // not count as the missing-value marker.
                                            c.Value = -1f;
                                        }

                                        // The literal "NaN" parses to NaN, so a column that lists
                                        // its own NaN entry is marked as already having the
                                        // missing-value category.
                                        if (float.IsNaN(c.Value))
                                        {
                                            hasMissingCategory = true;
                                        }
                                        // The element text becomes the label for this value.
                                        string label = reader.ReadString();
                                        c.Label = label;

                                        list.Add(c);
                                    }
                                }
                                // Ensures each column list holds at least one NaN entry. If none
                                // was read, a category with value NaN and an empty label is
                                // appended last; for example, input values 0 and 1 give the list
                                // 0, 1, NaN, while 0, NaN, 1 is kept as read.
                                if (!hasMissingCategory)
                                {
                                    Category c1 = new Category();
                                    c1.Value = Single.NaN;
                                    c1.Label = string.Empty;
                                    list.Add(c1);
                                }
                                // Adding a column that is already present throws
                                // ArgumentException, so each column may appear once across all
                                // Category blocks.
                                catList.Add(column, list);
                            }
                        }
                    }
					//read the Matrix
					else if(reader.Name == "plane" && !reader.HasAttributes && Xutility.ProjectType == Xutility.FileType.XML)
					{
						//we will read the Matrix in row major rep
						//this makes the memory copy a lot more convenient

						int planeCount = 0;
						// Plane block, read only in XML projects. Every child element of plane is
						// one plane, numbered from 0 in document order, and each element inside it
						// up to the data end tag is one row. Values go to [row, column] in 2D
						// matrices and to [row, column, plane] in 3D ones.
						while(reader.Read())
						{

							// Ends the plane block; by then planeCount equals the number of planes
							// read.
							if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "plane")
								break;

							// Any element directly inside plane starts a new plane, and rowCount
							// restarts at 0 for it.
							if(reader.NodeType == System.Xml.XmlNodeType.Element)
							{
								int rowCount=0;
								// The row loop ends only at a closing data tag, so each child of
								// plane is expected to be a data element holding the rows.
								while(reader.Read())
								{
									//if we are out of the data Matrix, break
									if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "data")
										break;

									// Only element nodes are rows; whitespace between row elements
									// is skipped.
									if(reader.NodeType == System.Xml.XmlNodeType.Element)
									{

										// dimension is compared with 2 and 3 only; for any other
										// value the row elements are stepped over without storing
										// anything.
										if(dimension == 2)
										{
											// ReadString returns the row element's text and moves
											// past it; for example, "1.5\t2\tabc" is a three-cell
											// row.
											string dataRows = reader.ReadString();

											// Splitting on tab keeps empty entries, so "1\t\t3"
											// gives three cells with an empty middle one and
											// column positions are preserved.
											string[] columns = dataRows.Split(new string[] {"\t"}, StringSplitOptions.None);

											//fill up to the row size, if the data doesn't exist
											for(int j=0; j<matrixSize[1]; j++)
											{
												//account for jagged row arrays
												//if the row doesn't exist, we will fill it in with an empty string
												if( j > columns.Length - 1 )
												{
													// Rows shorter than matrixSize[1] are padded; for
													// example, with four columns and the row "1.5\t2",
													// columns 2 and 3 get an empty string. Cells past
													// matrixSize[1] in a longer row are ignored, because
													// the loop stops at the column count.
													string noString = string.Empty;
													SetElement(noString, new long[]{rowCount, j});
													continue;
												}

												// A single-type matrix uses its own dataType for
												// every cell. A mixed one (None) takes the column's
												// type from columnDataType, which is why
												// columdatatype must be read before plane.
												DataType dt = dataType;

												//for mixed datatypes
												if(dataType == DataType.None)
												{
													//find dataType for the current column
													dt = columnDataType[j];
												}

												//write the elements to our Matrix storage structure
												if(dt == DataType.Double)
												{
													//attempt to parse the datatype and if there is an error, set value to NaN
													float result;
													// Uses NumberStyles.Any with invariant culture, so
													// thousands separators and exponents such as
													// "1,234.5" or "1e3" are accepted. The value is kept
													// as a single-precision float, and unparsable text,
													// including an empty cell, becomes NaN without
													// raising an error.
													if(float.TryParse(columns[j], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
													{
														//set the value
														SetElement(result, new long[]{rowCount, j});
													}
													else
													{
														//set the value
														SetElement(float.NaN, new long[]{rowCount, j});
													}
												}
												else if(dt == DataType.Category)
												{
													// Category cells store the code as an int when the
													// text is numeric; for example, "2" is stored as 2.
													int intResult;

													//if we have a int
													if(int.TryParse(columns[j], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out intResult))
													{
														//set the value
														SetElement(intResult, new long[]{rowCount, j});
													}
													//else we have a string
													else
													{
														// Non-numeric category text is kept as-is; for
														// example, "red" stays a string, so one column can
														// hold both ints and strings.
														SetElement(columns[j], new long[]{rowCount, j});		
													}
												}
												else if (dt == DataType.DateTime)
												{
													// DateTime cells are parsed with invariant culture
													// and no style flags.
													DateTime dateTimeResult;

													//if we have a result
													if(DateTime.TryParse(columns[j], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateTimeResult))
													{
														//set the value
														SetElement(dateTimeResult, new long[]{rowCount, j});
													}
													//else we have a string
													else
													{
														// Text that is not a valid date is stored unchanged
														// as a string in the same cell.
														SetElement(columns[j], new long[]{rowCount, j});
													}
												}
												//if the dataType is a string
												else
												{
													// Every other type, including String, stores the
													// cell text unchanged.
													SetElement(columns[j], new long[]{rowCount, j});
												}
											}
											// Advanced once per row element, so the n-th row
											// element in a plane is written to row n-1.
											rowCount++;
										}//end of if(dimension == 2)
										else if(dimension == 3)
										{
											string dataRows = reader.ReadString();

											// Same parsing as the 2D branch, with the current
											// plane number added as the third index.
											string[] columns = dataRows.Split(new string[] {"\t"}, StringSplitOptions.None);

											//fill up to the row size, if the data doesn't exist
											for(int j=0; j<matrixSize[1]; j++)
											{
												//account for jagged row arrays
												//if the row doesn't exist, we will fill it in with an empty value
												if( j > columns.Length - 1 )
												{
                                                    // Unlike the 2D branch, missing cells at the end of
                                                    // a 3D row are set to null rather than an empty
                                                    // string.
                                                    SetElement(null, new long[] { rowCount, j, planeCount });
													continue;
												}

												// The per-column type lookup for mixed matrices
												// works the same way as in 2D.
												DataType dt = dataType;

												//for mixed datatypes
												if(dataType == DataType.None)
												{
													//find dataType for the current column
													dt = columnDataType[j];
												}

												//write the elements to our Matrix storage structure
												if(dt == DataType.Double)
												{
													//attempt to parse the datatype and if there is an error, set value to NaN
													float result;
													// Double cells follow the same float parsing and NaN
													// fallback as in 2D.
													if(float.TryParse(columns[j], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
													{
														//set the value
														SetElement(result, new long[]{rowCount, j, planeCount});
													}
													else
													{
														//set the value
														SetElement(float.NaN, new long[]{rowCount, j, planeCount});
													}
												}
												else if(dt == DataType.Category)
												{
													// Category cells store an int when numeric and
													// otherwise the raw text, as in 2D.
													int intResult;

													//if we have a int
													if(int.TryParse(columns[j], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out intResult))
													{
														//set the value
														SetElement(intResult, new long[]{rowCount, j, planeCount});
													}
													//else we have a string
													else
													{
														SetElement(columns[j], new long[]{rowCount, j, planeCount});		
													}
												}
												else if (dt == DataType.DateTime)
												{
													// DateTime cells fall back to the raw text when
													// parsing fails, as in 2D.
													DateTime dateTimeResult;

													//if we have a result
													if(DateTime.TryParse(columns[j], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateTimeResult))
													{
														//set the value
														SetElement(dateTimeResult, new long[]{rowCount, j, planeCount});
													}
													//else we have a string
													else
													{
														SetElement(columns[j], new long[]{rowCount, j, planeCount});
													}

												}
												//if the dataType is a string
												else
												{
													SetElement(columns[j], new long[]{rowCount, j, planeCount});
												}
											}
											// Counts rows within the current plane only; the count
											// restarts when the next plane begins.
											rowCount++;

										}//end of else if(dimension == 3)
									}
								}
								// Counts planes as their elements close, so the next plane writes
								// to the following third index.
								planeCount++;
							}
						}

					}//end of else if(reader.Name == "plane")
                    //write the text Matrix
                    else if (reader.Name == "Text" && !reader.HasAttributes && Xutility.ProjectType == Xutility.FileType.BIN)
                    {

                        // Text block, read only in BIN projects. Each child's first attribute is
                        // an integer index and its text is the string stored under that index in
                        // matStrData. The table is created on first use and shared across Text
                        // blocks.
                        if (matStrData == null)
                            matStrData = new Dictionary<int, string>();

                        //read the Matrix
                        while (reader.Read())
                        {

                            // Ends the Text block at its closing tag.
                            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "Text")
                                break;

                            if (reader.NodeType == System.Xml.XmlNodeType.Element)
                            {

                                reader.MoveToFirstAttribute();
                                // A non-numeric index attribute throws FormatException from
                                // Convert.ToInt32.
                                int index = Convert.ToInt32(reader.Value);

                                string val = reader.ReadString();

                                // An index seen twice, in this block or in an earlier one, makes
                                // Dictionary.Add throw ArgumentException.
                                matStrData.Add(index, val);
                            }
                        }
                    }
                    else if (reader.Name == "data" && reader.HasAttributes && Xutility.ProjectType == Xutility.FileType.BIN)
                    {
                        // data block, read only in BIN projects. The element's first two
                        // attributes, read by position, give the binary file name and the byte
                        // offset of this matrix's values in that file.
                        if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "data")
                            return;
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            // The first attribute, whatever its name, is taken as the file name.
                            reader.MoveToFirstAttribute();
                            string name = reader.Value;

                            // A relative name is resolved against Xutility.DecompressFolder;
                            // Path.Combine returns an absolute name unchanged.
                            name = Path.Combine(Xutility.DecompressFolder, name);

                            reader.MoveToNextAttribute();
                            // position is the byte offset inside the file where this matrix's
                            // values begin.
                            int position = Convert.ToInt32(reader.Value);
                            // checked makes an element count above int range throw
                            // OverflowException instead of wrapping. The count sizes both the
                            // recorded byte length and the in-memory copy.
                            int rowCol = checked((int)GetElementCount());

                            // Values are loaded only while no unmanaged buffer exists, so a matrix
                            // whose buffer is already allocated ignores further data elements.
                            if (matrixData == IntPtr.Zero)
                            {
                                #region File created per Matrix
                                // Read-only matrices (isEditable false) are not copied into
                                // memory. A BinaryReader on the file stays open, is described by a
                                // TFileInfo holding its position and length, and filemode is set
                                // to true. Editable matrices read every value into an unmanaged
                                // float buffer, close the file and set filemode to false.
                                if (!isEditable)
                                {

                                    #region File per Metabolite


                                    // When a parent exists, its matrices share one reader. The
                                    // first matrix to load opens the file and registers its
                                    // TFileInfo on the parent, and later matrices reuse that
                                    // reader and the file name stored there.
                                    if (parent != null)
                                    {
                                        // GetFileInfo returns null until some matrix has
                                        // registered a reader, and that is what decides between
                                        // opening the file and reusing one.
                                        TFileInfo parentFileInfo = parent.GetFileInfo();
                                        if (parentFileInfo == null)
                                        {
                                            // Opened read-only with FileShare.Read, so others may
                                            // open the same file for reading. The stream stays
                                            // open after this method returns, because it is held
                                            // in matfileinfo and binfiler.
                                            FileStream mapStreamRepSize = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read);
                                            BinaryReader bReader = new BinaryReader(mapStreamRepSize);

                                            bReader.BaseStream.Seek(0, SeekOrigin.Begin);

                                            // A new TFileInfo is made for each matrix, even when
                                            // the reader is shared, so each matrix keeps its own
                                            // position and length.
                                            matfileinfo = new TFileInfo();

                                            matfileinfo.binr = bReader;
                                            binfiler = bReader;
                                            matfileinfo.pos = 0;
                                            // length is the matrix's byte size as floats, 4 bytes
                                            // per element; for example, a 100 by 20 matrix has
                                            // 2000 elements and 8000 bytes.
                                            matfileinfo.length = rowCol * Marshal.SizeOf(typeof(float));
                                            matfileinfo.name = name;
                                            // Registering on the parent is what lets later sibling
                                            // matrices take the reuse branch below.
                                            parent.SetFileInfo(matfileinfo);
                                        }
                                        else
                                        {

                                            // Reuses the parent's open reader and takes the file
                                            // name recorded by the parent, so every sibling reads
                                            // from one stream. The offset from this data element
                                            // marks where this matrix's values start.
                                            matfileinfo = new TFileInfo();
                                            matfileinfo.binr = parentFileInfo.binr;
                                            binfiler = parentFileInfo.binr;
                                            matfileinfo.pos = position;

                                            matfileinfo.name = parentFileInfo.name;
                                            matfileinfo.length = rowCol * Marshal.SizeOf(typeof(float)); ;
                                        }

                                    }
                                    else
                                    {
                                        // Without a parent, the matrix opens its own reader on the
                                        // named file and records it only in its own fields.
                                        FileStream mapStreamRepSize = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read);
                                        BinaryReader bReader = new BinaryReader(mapStreamRepSize);

                                        bReader.BaseStream.Seek(0, SeekOrigin.Begin);

                                        matfileinfo = new TFileInfo();
                                        matfileinfo.binr = bReader;
                                        binfiler = bReader;
                                        matfileinfo.pos = 0;
                                        matfileinfo.length = rowCol * Marshal.SizeOf(typeof(float));
                                        matfileinfo.name = name;
                                    }
                                    #endregion


                                    // On this path matrixData stays unallocated and the values
                                    // remain in the open file, which filemode true records.
                                    filemode = true;

                                }
                                #endregion
                                else
                                {
                                    #region File per Norm
                                    // Editable matrices get a private copy of the values, read
                                    // once from the file.
                                    FileStream mapStreamRepSize = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read);
                                    BinaryReader binReader = new BinaryReader(mapStreamRepSize);


                                    // Memory from AllocHGlobal is not visible to the garbage
                                    // collector, so its size is reported here; the call is skipped
                                    // when the matrix has no elements.
                                    if (rowCol > 0) GC.AddMemoryPressure((long)rowCol * (long)Marshal.SizeOf(typeof(float)));

                                    // Allocates rowCol floats of unmanaged memory. The checked
                                    // product throws OverflowException when the byte count exceeds
                                    // int range, that is, above 536,870,911 elements.
                                    matrixData = Marshal.AllocHGlobal(checked(rowCol * (Marshal.SizeOf(typeof(float)))));

                                    // Typed pointer over the new buffer; element j of the file
                                    // goes to slot j, so the buffer keeps the file's element
                                    // order.
                                    float* ptr_row_r = (float*)(matrixData).ToPointer();

                                    // Reading starts at the data element's offset rather than at
                                    // the start of the file.
                                    binReader.BaseStream.Seek(position, SeekOrigin.Begin);

                                    // The buffer is filled while this instance's lock is held, so
                                    // other code that locks the same object waits until every
                                    // value is written.
                                    lock (this)
                                    {
                                        // Reads exactly rowCol values; a file holding fewer values
                                        // after position makes BinaryReader throw
                                        // EndOfStreamException.
                                        for (int j = 0; j < rowCol; ++j)
                                        {
                                            // Xutility.DataType selects the element size on disk:
                                            // 0 reads 4-byte floats, and any other value reads
                                            // 8-byte doubles narrowed to float, so a stored double
                                            // 0.1 becomes the nearest float.
                                            if (Xutility.DataType == 0)  // float
                                            {

                                                ptr_row_r[j] = binReader.ReadSingle();
                                            }
                                            else if (Xutility.DataType == 1) // double
                                            {
                                                ptr_row_r[j] = (float)binReader.ReadDouble();
                                            }
                                            else
                                            {
                                                ptr_row_r[j] = (float)binReader.ReadDouble();
                                            }

                                        }
                                    }
                                    // Closing the reader also closes its FileStream, so on this
                                    // path nothing keeps the file open.
                                    binReader.Close();
                                    #endregion

                                    // Here the values live in matrixData and the file is closed,
                                    // which filemode false records.
                                    filemode = false;

                                }
                            }

                        }
                    }
                    //we are loading the headers
                    else if (reader.Name == "headers" && reader.HasAttributes)
                    {
                        // headers block. The first attribute lists header-type counts per
                        // dimension joined by X; for example, "2X1" sets two header types for
                        // dimension 0 and one for dimension 1. Empty entries are kept here, so a
                        // trailing X makes int.Parse throw.
                        reader.MoveToFirstAttribute();
                        string[] rowColSize = reader.Value.Split(new string[] { "X" }, StringSplitOptions.None);
                        for (int i = 0; i < rowColSize.Length; i++)
                        {
                            // A non-numeric count throws FormatException, and since this part has
                            // no catch the load ends.
                            SetHeaderCount(i, int.Parse(rowColSize[i]));
                        }
                        // Reads headerref and header children until the headers end tag. Each
                        // child either copies headers from the caller's Headers lists or supplies
                        // them inline.
                        while (reader.Read())
                        {
                            // Only headerref and header elements are acted on; any other child is
                            // stepped over.
                            if (reader.NodeType == System.Xml.XmlNodeType.Element)
                            {
                                if (reader.Name == "headerref")
                                {
                                    // headerDatatype lists one DataType name per header type,
                                    // separated by |; for example, "String|Double" describes two
                                    // header types. Its entry count drives every copy loop below.
                                    reader.MoveToAttribute("headerDatatype");
                                    string[] hDataTy = reader.Value.Split('|');
                                    // Stays null for HeaderCopyType.None, which copies no values.
                                    object[] hList = null;

                                    reader.MoveToAttribute("dim");
                                    // dim names the dimension whose headers are filled. It also
                                    // picks matrixSize[headerIndex], the number of values kept for
                                    // each header type.
                                    int headerIndex = Convert.ToInt32(reader.Value);

                                    // The element text names the HeaderCopyType, matched ignoring
                                    // case. None only sets header types, and each other case picks
                                    // one of the caller's Headers lists to copy from.
                                    HeaderCopyType hCopyType = (HeaderCopyType)Enum.Parse(typeof(HeaderCopyType), reader.ReadString(), true);

                                    switch (hCopyType)
                                    {
                                        case HeaderCopyType.None:

                                            for (int i = 0; i < hDataTy.Length; i++)
                                            {
                                                // Header type names are matched case-sensitively; an
                                                // unknown name throws ArgumentException, and since
                                                // headerref handling has no catch the whole load
                                                // ends.
                                                SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                            }
                                            break;
                                        // XRH through YPH copy from Headers[0] through Headers[5]
                                        // and take keepout positions from the keepoutInfo entry
                                        // with the same index. A null keepoutInfo array or a null
                                        // entry means no positions are skipped.
                                        case HeaderCopyType.XRH:
                                            // The source list is flat. Header type i occupies one
                                            // run of matrixSize[headerIndex] plus keepout-count
                                            // values, one value per source position.
                                            hList = (object[])(Headers[0].ToArray());

                                            //keepoutInfo
                                            List<int> noncommonListx;
                                            if (keepoutInfo != null && keepoutInfo[0] != null)
                                            {
                                                // RangeParserControl.GetList turns the keepout
                                                // string into the list of source positions to leave
                                                // out.
                                                noncommonListx = RangeParserControl.GetList(keepoutInfo[0]);
                                            }
                                            else
                                            {
                                                noncommonListx = new List<int>();
                                            }

                                            // One pass per header type named in headerDatatype:
                                            // its type is set first, then its values are copied.
                                            for (int i = 0; i < hDataTy.Length; i++)
                                            {
                                                SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                int headTyIndex = 0;
                                                // Walks every source position of header type i and
                                                // copies only those not kept out, packing them into
                                                // consecutive target slots. For example, with
                                                // matrixSize[headerIndex] = 3 and keepout {1}, each
                                                // run holds 4 values; for i = 1, source entries 4, 6
                                                // and 7 go to slots 0, 1 and 2, and entry 5 is
                                                // skipped.
                                                for (int j = 0; j < matrixSize[headerIndex] + noncommonListx.Count; j++)
                                                {
                                                    if (noncommonListx.IndexOf(j) == -1)
                                                    {
                                                        // The source index is i times the full run length
                                                        // plus j. headTyIndex counts only kept positions, so
                                                        // when every keepout position lies inside the run,
                                                        // it ends at matrixSize[headerIndex].
                                                        SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonListx.Count) + j]);
                                                        headTyIndex++;
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.XCH:
                                            // Same copy as XRH, reading Headers[1] with
                                            // keepoutInfo[1].
                                            hList = (object[])(Headers[1].ToArray());
                                            if (keepoutInfo != null && keepoutInfo[1] != null)
                                            {
                                                noncommonListx = RangeParserControl.GetList(keepoutInfo[1]);
                                            }
                                            else
                                            {
                                                noncommonListx = new List<int>();
                                            }
                                            for (int i = 0; i < hDataTy.Length; i++)
                                            {
                                                SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                int headTyIndex = 0;
                                                for (int j = 0; j < matrixSize[headerIndex] + noncommonListx.Count; j++)
                                                {
                                                    if (noncommonListx.IndexOf(j) == -1)
                                                    {
                                                        SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonListx.Count) + j]);
                                                        headTyIndex++;
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.XPH:
                                            // Same copy as XRH, reading Headers[2] with
                                            // keepoutInfo[2].
                                            hList = (object[])(Headers[2].ToArray());
                                            if (keepoutInfo != null && keepoutInfo[2] != null)
                                            {
                                                noncommonListx = RangeParserControl.GetList(keepoutInfo[2]);
                                            }
                                            else
                                            {
                                                noncommonListx = new List<int>();
                                            }
                                            for (int i = 0; i < hDataTy.Length; i++)
                                            {
                                                SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                int headTyIndex = 0;
                                                for (int j = 0; j < matrixSize[headerIndex] + noncommonListx.Count; j++)
                                                {
                                                    if (noncommonListx.IndexOf(j) == -1)
                                                    {
                                                        SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonListx.Count) + j]);
                                                        headTyIndex++;
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.YRH:
                                            // Same copy as XRH, reading Headers[3] with
                                            // keepoutInfo[3].
                                            hList = (object[])(Headers[3].ToArray());
                                            if (keepoutInfo != null && keepoutInfo[3] != null)
                                            {
                                                noncommonListx = RangeParserControl.GetList(keepoutInfo[3]);
                                            }
                                            else
                                            {
                                                noncommonListx = new List<int>();
                                            }
                                            for (int i = 0; i < hDataTy.Length; i++)
                                            {
                                                SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                int headTyIndex = 0;
                                                for (int j = 0; j < matrixSize[headerIndex] + noncommonListx.Count; j++)
                                                {
                                                    if (noncommonListx.IndexOf(j) == -1)
                                                    {
                                                        SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonListx.Count) + j]);
                                                        headTyIndex++;
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.YCH:
                                            // Same copy as XRH, reading Headers[4] with
                                            // keepoutInfo[4].
                                            hList = (object[])(Headers[4].ToArray());
                                            if (keepoutInfo != null && keepoutInfo[4] != null)
                                            {
                                                noncommonListx = RangeParserControl.GetList(keepoutInfo[4]);
                                            }
                                            else
                                            {
                                                noncommonListx = new List<int>();
                                            }
                                            for (int i = 0; i < hDataTy.Length; i++)
                                            {
                                                SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                int headTyIndex = 0;
                                                for (int j = 0; j < matrixSize[headerIndex] + noncommonListx.Count; j++)
                                                {
                                                    if (noncommonListx.IndexOf(j) == -1)
                                                    {
                                                        SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonListx.Count) + j]);
                                                        headTyIndex++;
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.YPH:
                                            // Same copy as XRH, reading Headers[5] with
                                            // keepoutInfo[5].
                                            hList = (object[])(Headers[5].ToArray());
                                            if (keepoutInfo != null && keepoutInfo[5] != null)
                                            {
                                                noncommonListx = RangeParserControl.GetList(keepoutInfo[5]);
                                            }
                                            else
                                            {
                                                noncommonListx = new List<int>();
                                            }
                                            for (int i = 0; i < hDataTy.Length; i++)
                                            {
                                                SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                int headTyIndex = 0;
                                                for (int j = 0; j < matrixSize[headerIndex] + noncommonListx.Count; j++)
                                                {
                                                    if (noncommonListx.IndexOf(j) == -1)
                                                    {
                                                        SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonListx.Count) + j]);
                                                        headTyIndex++;
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.XTRH:
                                            #region Merging _HH property
                                            // XTRH uses Headers[6] and keepoutInfo[6] when that
                                            // list exists. When it is null, it falls back to the
                                            // XRH source, Headers[0] with keepoutInfo[0]. The copy
                                            // itself matches the loops above.
                                            if (Headers[6] != null)
                                            {

                                                hList = (object[])(Headers[6].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[6] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[6]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }

                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Fallback when Headers[6] is null: the list and
                                                // keepout entry at index 0 are used instead.
                                                hList = (object[])(Headers[0].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[0] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[0]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }

                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion
                                            break;
                                        case HeaderCopyType.XTCH:
                                            // XTCH uses Headers[7] and keepoutInfo[7], falling
                                            // back to Headers[1] and keepoutInfo[1] when
                                            // Headers[7] is null.
                                            if (Headers[7] != null)
                                            {
                                                hList = (object[])(Headers[7].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[7] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[7]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }

                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                hList = (object[])(Headers[1].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[1] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[1]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }

                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.XTPH:
                                            // XTPH uses Headers[8] and keepoutInfo[8], falling
                                            // back to Headers[2] and keepoutInfo[2] when
                                            // Headers[8] is null.
                                            if (Headers[8] != null)
                                            {
                                                hList = (object[])(Headers[8].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[8] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[8]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                hList = (object[])(Headers[2].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[2] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[2]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.YTRH:
                                            // YTRH uses Headers[9] and keepoutInfo[9], falling
                                            // back to Headers[3] and keepoutInfo[3] when
                                            // Headers[9] is null.
                                            if (Headers[9] != null)
                                            {
                                                hList = (object[])(Headers[9].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[9] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[9]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                hList = (object[])(Headers[3].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[3] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[3]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.YTCH:
                                            // YTCH uses Headers[10] and keepoutInfo[10], falling
                                            // back to Headers[4] and keepoutInfo[4] when
                                            // Headers[10] is null.
                                            if (Headers[10] != null)
                                            {
                                                hList = (object[])(Headers[10].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[10] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[10]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                hList = (object[])(Headers[4].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[4] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[4]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        case HeaderCopyType.YTPH:
                                            // YTPH uses Headers[11] and keepoutInfo[11], falling
                                            // back to Headers[5] and keepoutInfo[5] when
                                            // Headers[11] is null.
                                            if (Headers[11] != null)
                                            {
                                                hList = (object[])(Headers[11].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[11] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[11]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                hList = (object[])(Headers[5].ToArray());

                                                //keepoutInfo
                                                List<int> noncommonList;
                                                if (keepoutInfo != null && keepoutInfo[5] != null)
                                                {
                                                    noncommonList = RangeParserControl.GetList(keepoutInfo[5]);
                                                }
                                                else
                                                {
                                                    noncommonList = new List<int>();
                                                }
                                                for (int i = 0; i < hDataTy.Length; i++)
                                                {
                                                    SetHeaderType(headerIndex, i, (DataType)Enum.Parse(typeof(DataType), hDataTy[i]));

                                                    int headTyIndex = 0;
                                                    for (int j = 0; j < matrixSize[headerIndex] + noncommonList.Count; j++)
                                                    {
                                                        if (noncommonList.IndexOf(j) == -1)
                                                        {
                                                            SetHeader(headerIndex, i, headTyIndex, hList[i * (matrixSize[headerIndex] + noncommonList.Count) + j]);
                                                            headTyIndex++;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }

                                // Inline header. The headertype and index attributes fill the same
                                // two SetHeaderType arguments that dim and the loop counter fill
                                // for headerref. An optional datatype attribute sets the type, and
                                // the text holds the tab-separated header values.
                                if (reader.Name == "header")
                                {
								
									Dictionary<string, string> headerAttributes = new Dictionary<string, string>();

									// Collects every attribute by name, so their order in the file
									// does not matter here.
									while(reader.MoveToNextAttribute())
									{
										headerAttributes.Add(reader.Name, reader.Value);
									}
								
									string headerList = reader.ReadString();

									// Any failure while applying this header, such as a missing
									// headertype or index, a non-numeric value or an unknown
									// datatype, is caught and ignored. Reading then continues with
									// the next child.
									try
                                {
                                    // The tab split keeps empty entries, so "a\t\tc" yields three
                                    // header values with an empty middle one.
                                    string[] headerListArray = headerList.Split(new string[] { "\t" }, StringSplitOptions.None);

                                    int ht = int.Parse(headerAttributes["headertype"]);
                                    int i = int.Parse(headerAttributes["index"]);

                                    // Header values default to String when no datatype attribute
                                    // is given.
                                    DataType hdt = DataType.String;

                                    if (headerAttributes.ContainsKey("datatype"))
                                    {
                                        // Matched case-sensitively against DataType names; an
                                        // unknown name throws, and the catch below skips this
                                        // header.
                                        hdt = (DataType)Enum.Parse(typeof(DataType), headerAttributes["datatype"]);
                                    }

                                    SetHeaderType(ht, i, hdt);
									
									if(headerListArray.Length < ((object[])this.headerList[ht][i]).Length)
									{
										string[] filledHeader = new string[((object[])this.headerList[ht][i]).Length];
										Array.Copy(headerListArray, filledHeader, headerListArray.Length);
										SetHeaders(ht, i, headerListArray);
									}
									else
									{
										SetHeaders(ht, i, headerListArray);
									}
                                }
                                catch
                                {
                                }
								
								}
								
                            }
                            else if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "headers")
                                break;
                        }

                       

                    }
					//load the range list
					else if(reader.Name == "ranges" && !reader.HasAttributes)
					{
						// Each child of ranges describes one range through attributes read
						// strictly by position: first the kind (0 row, 1 column, 2
						// two-dimensional), then the name, then the range text or texts, then a
						// color. Reordering the attributes in the file changes their meaning.
						while(reader.Read())
						{
							// Ends the ranges block at its closing tag.
							if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "ranges")
								break;

							if(reader.NodeType == System.Xml.XmlNodeType.Element)
							{
								//read the attribute which is the key
								reader.MoveToFirstAttribute();
								// int.Parse throws on a non-numeric kind, and kinds other than 0,
								// 1 and 2 are passed over.
								int i = int.Parse(reader.Value);

								if(i == 0) //we have a row range
								{
									// Row range: name, range text and color attributes, in that
									// order.
									MatrixRowRange r = new MatrixRowRange();
									
									reader.MoveToNextAttribute();
									r.Name = reader.Value;
									
									reader.MoveToNextAttribute();
									r.Range = reader.Value;
									
									reader.MoveToNextAttribute();
									System.ComponentModel.TypeConverter tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
									// The color text is converted with the Color type converter in
									// invariant culture, so names such as Red and component lists
									// such as "255, 0, 0" are both accepted.
									r.Color = (System.Drawing.Color)tc.ConvertFromInvariantString(reader.Value);

									this.AddRange(r);
								}
								else if(i == 1)
								{
									// Column range: same attribute layout as a row range.
									MatrixColumnRange r = new MatrixColumnRange();
									
									reader.MoveToNextAttribute();
									r.Name = reader.Value;
									
									reader.MoveToNextAttribute();
									r.Range = reader.Value;
									
									reader.MoveToNextAttribute();
									System.ComponentModel.TypeConverter tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
									r.Color = (System.Drawing.Color)tc.ConvertFromInvariantString(reader.Value);

                                    this.AddRange(r);
                                }
								else if(i == 2)
								{
									//read the name
									reader.MoveToNextAttribute();
									// For this kind the attribute order is name, x range, y range,
									// color.
									string name = reader.Value;

									//read x and y range
									reader.MoveToNextAttribute();
									string x = reader.Value;
									reader.MoveToNextAttribute();
									string y = reader.Value;
									// A two-dimensional range is built from its x and y range
									// strings together with a reference to this matrix.
									MatrixRange r = new MatrixRange(name, new string[] {x, y}, this);

									//read the color of the range
									reader.MoveToNextAttribute();
									System.ComponentModel.TypeConverter tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
									// Unlike row and column ranges, the color here is stored as
									// HighlightColor.
									r.HighlightColor = (System.Drawing.Color)tc.ConvertFromInvariantString(reader.Value);

									this.AddRange(r);
								}
							}
						}
					}
					else if(reader.Name == "designdata"){
						// designdata: the element's inner XML is prefixed with an XML declaration
						// and a newline, then stored through SetDesignXML.
						string designXMl= "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+Environment.NewLine;
                        // ReadInnerXml consumes the whole element, end tag included, and leaves
                        // the reader on the node that follows, which may already be the matrix end
                        // element.
                        string innerXml = reader.ReadInnerXml();
                        // An element with no content yields an empty string, so nothing is stored
                        // and any earlier design XML is left as it was.
                        if (innerXml != null && innerXml != string.Empty)
                        {
                            designXMl += innerXml; 
                            SetDesignXML(designXMl);
                        }
                        // The reader already sits on the node after designdata, so the outer Read
                        // would step over a matrix end element here; this check catches that case
                        // and ends the load.
                        if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "matrix")
                            break;
                    }
				}
				//here, we are at the end of one matrix
				else if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "matrix")
					break;
			}
		}
		#endregion
	}
}
