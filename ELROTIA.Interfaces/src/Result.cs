/*
 * Holds an analysis result as a tree of nodes: the root carries the result name and points back at
 * this object, and matrices are leaves, either directly under the root or under named group nodes,
 * alongside a string metadata map. The path constructor either parses a saved XML file or, when no
 * such file exists, treats the string as the name of an empty result. Parsing reads the model
 * name, metadata, tab-separated header rows and matrix elements into that tree. SaveXML writes the
 * same layout back in the order the reader expects: model attributes, metadata, HeaderData, then
 * matrices and groups. Matrices are found by internal name, prefixed with the result's own
 * internal name, or by depth-first position, and static helpers parse semicolon-separated
 * KEY=value metadata that describes pretreatments and column ranges.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;

namespace ELROTIA.Interfaces
{
	/// <summary>
	/// Implements IResult. Its state is the node tree in root, the metaData dictionary and, for
	/// file-mode matrices, the list of binary chunks written so far.
	/// </summary>
	public class Result : IResult
	{
		/// <summary>
		/// Root of the tree. InitializeResult sets its Item to this Result, and AddRootNode can
		/// replace it wholesale.
		/// </summary>
		private Node root;        
		/// <summary>
		/// One entry per matrix appended by SetFileMode, in write order; the last entry's pos plus
		/// length is where the next matrix starts.
		/// </summary>
		private List<TFileInfo> fileInfo = new List<TFileInfo>();
		/// <summary>
		/// Design object; only AddDesign and GetDesign touch it.
		/// </summary>
		private object des;
		/// <summary>
		/// Scratch counter for FindMatrix(Node, int), shared across calls; GetMatrix(int) resets it
		/// to zero before each search so positions start at the first matrix.
		/// </summary>
		private int matrixCount;
		/// <summary>
		/// Null after the parameterless constructor until InitializeResult or SetMetadata creates
		/// it.
		/// </summary>
		private Dictionary<string, string> metaData;
		/// <summary>
		/// Writer and reader copied into every TFileInfo that SetFileMode records; SetFileMode
		/// writes through binfilew, so it must be open by then.
		/// </summary>
		private BinaryWriter binfilew;
		private BinaryReader binfiler;
		/// <summary>
		/// Single TFileInfo for the result as a whole, set and read by SetFileInfo and GetFileInfo;
		/// separate from the fileInfo list.
		/// </summary>
		private TFileInfo info;

		#region Constructors
		/// <summary>
		/// The argument is read two ways: an existing file path is parsed as saved XML, and
		/// anything else becomes the result name, which InitializeResult rejects if blank.
		/// </summary>
		public Result(string result)
		{
			if (File.Exists(result))
			{
				FileStream stream = File.OpenRead(result);
				XmlTextReader reader = new XmlTextReader(stream);
				// With normalization off, white space in values is kept as written rather than
				// normalized.
				reader.Normalization = false;
				// XmlReader both names the result, through InitializeResult, and fills the tree
				// and metadata; the reader and stream are closed after it returns.
				XmlReader(reader, result);
				reader.Close();
				stream.Close();
			}
			else
			{
				InitializeResult(result);
			}
		}

		/// <summary>
		/// Leaves root and metaData null. Callers must supply a root with AddRootNode before using
		/// members that read it, such as GetName or GetMatrix.
		/// </summary>
		public Result()
		{
		}

		public override string ToString()
		{
			return GetName();
		}

        /// <summary>
        /// Walks the document once, top to bottom. The model element's first attribute becomes the
        /// result name, HeaderData children fill dataArrays and keepOutArray, metadata children go
        /// into metaData, and matrix and group elements become nodes. The header arrays are passed
        /// to every Matrix built later, so HeaderData must come before the matrices it describes,
        /// which is the order SaveXML writes.
        /// </summary>
        private void XmlReader(XmlTextReader reader, string path)
        {
            // Skips the XML declaration and leading white space so the check below sees the
            // document element.
            reader.MoveToContent();
            if (reader.Name == "model" && reader.HasAttributes)
            {
                // Get the model name from the attribute
                reader.MoveToFirstAttribute();
                // Takes whichever attribute comes first; SaveXML writes name first, so this is the
                // model name. InitializeResult also makes a fresh root and metadata map, so it
                // must run before anything is attached below.
                InitializeResult(reader.Value);                
            }
            // One slot per header block. The twelve header elements below use indexes 0 to 11,
            // with row, column and property slots for X, Y, Xtest and Ytest in turn. A slot stays
            // null when its element is missing or empty.
            ArrayList[] dataArrays = new ArrayList[Enum.GetNames(typeof(HeaderCopyType)).Length - 1];
            // KO attribute of each header block, indexed like dataArrays. It stays null when the
            // block is empty or when the unsfile metadata is true.
            string[] keepOutArray = new string[Enum.GetNames(typeof(HeaderCopyType)).Length - 1];
            
            // The loop starts after the model element, where MoveToContent left the reader, so
            // model itself is never treated as a group.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Read header data
                    if (reader.Name == "HeaderData")
                    {
                        // An empty <HeaderData/> has no children, so header reading is skipped and
                        // every slot stays null.
                        if (!reader.IsEmptyElement)
                        {
                            while (reader.Read())
                            {
                                bool isUnDeflated = false;
                                // Looked up again for every node, so only an unsfile entry already
                                // read from a metadata element earlier in the file has any effect;
                                // SaveXML writes metadata before HeaderData. A blank or missing
                                // value leaves the flag false, and a non-boolean value makes
                                // Convert.ToBoolean throw.
                                string unsFileAttrib = GetMetadata("unsfile");
                                if ((unsFileAttrib != null) && (unsFileAttrib.CompareTo(string.Empty) != 0))
                                {
                                    isUnDeflated = Convert.ToBoolean(unsFileAttrib);
                                }
                                if (reader.Name == "XRH")
                                {
                                    if (!reader.IsEmptyElement)
                                    {
                                        // When unsfile is true the KO attribute is not read and
                                        // the slot stays null.
                                        if (!isUnDeflated)
                                        {
                                            reader.MoveToAttribute("KO");
                                            keepOutArray[0] = reader.Value;
                                            // Returns from the attribute to the element so the
                                            // Read loop below walks the block's children.
                                            reader.MoveToElement();
                                        }                                        
                                        dataArrays[0] = new ArrayList();
                                        // Each data child holds one header row as tab-separated
                                        // text, and all rows are appended into one flat list. For
                                        // example, rows "a\tb" and "c\td" give a, b, c, d, so row
                                        // boundaries are not kept in the list.
                                        while (reader.Read())
                                        {
                                            if (reader.Name == "data")
                                            {
                                                string[] data = reader.ReadString().Split('\t');
                                                dataArrays[0].AddRange(data);                                                
                                            }
                                            else if (reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                // Leaves the block at its closing tag and goes back
                                                // to scanning HeaderData's children.
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (reader.Name == "XCH")
                                {
                                    if (!reader.IsEmptyElement)
                                    {
                                        // Same reading as XRH, into slot 1; the remaining blocks
                                        // differ only in tag name and slot.
                                        dataArrays[1] = new ArrayList();
                                        if (!isUnDeflated)
                                        {
                                            reader.MoveToAttribute("KO");
                                            keepOutArray[1] = reader.Value;
                                            reader.MoveToElement();
                                        }
                                        while (reader.Read())
                                        {
                                            if (reader.Name == "data")
                                            {
                                                string[] data = reader.ReadString().Split('\t');
                                                dataArrays[1].AddRange(data);
                                            }
                                            else if (reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (reader.Name == "XPH")
                                {
                                    if (!reader.IsEmptyElement)
                                    {
                                        dataArrays[2] = new ArrayList();
                                        if (!isUnDeflated)
                                        {
                                            reader.MoveToAttribute("KO");
                                            keepOutArray[2] = reader.Value;
                                            reader.MoveToElement();
                                        }
                                        while (reader.Read())
                                        {
                                            if (reader.Name == "data")
                                            {
                                                string[] data = reader.ReadString().Split('\t');
                                                dataArrays[2].AddRange(data);
                                            }
                                            else if (reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (reader.Name == "YRH")
                                {
                                    if (!reader.IsEmptyElement)
                                    {
                                        dataArrays[3] = new ArrayList();
                                        if (!isUnDeflated)
                                        {
                                            reader.MoveToAttribute("KO");
                                            keepOutArray[3] = reader.Value;
                                            reader.MoveToElement();
                                        }
                                        while (reader.Read())
                                        {
                                            if (reader.Name == "data")
                                            {
                                                string[] data = reader.ReadString().Split('\t');
                                                dataArrays[3].AddRange(data);
                                            }
                                            else if (reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (reader.Name == "YCH")
                                {
                                    if (!reader.IsEmptyElement)
                                    {
                                        dataArrays[4] = new ArrayList();
                                        if (!isUnDeflated)
                                        {
                                            reader.MoveToAttribute("KO");
                                            keepOutArray[4] = reader.Value;
                                            reader.MoveToElement();
                                        }
                                        while (reader.Read())
                                        {
                                            if (reader.Name == "data")
                                            {
                                                string[] data = reader.ReadString().Split('\t');
                                                dataArrays[4].AddRange(data);
                                            }
                                            else if (reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (reader.Name == "YPH")
                                {
                                    if (!reader.IsEmptyElement)
                                    {
                                        dataArrays[5] = new ArrayList();
                                        if (!isUnDeflated)
                                        {
                                            reader.MoveToAttribute("KO");
                                            keepOutArray[5] = reader.Value;
                                            reader.MoveToElement();
                                        }
                                        while (reader.Read())
                                        {
                                            if (reader.Name == "data")
                                            {
                                                string[] data = reader.ReadString().Split('\t');
                                                dataArrays[5].AddRange(data);
                                            }
                                            else if (reader.NodeType == XmlNodeType.EndElement)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
								else if (reader.Name == "XTRH")
								{
									if (!reader.IsEmptyElement)
									{
										// Slots 6 to 11 hold the Xtest and Ytest blocks, in the
										// same row, column, property order as X and Y.
										dataArrays[6] = new ArrayList();
										if (!isUnDeflated)
										{
											reader.MoveToAttribute("KO");
											keepOutArray[6] = reader.Value;
											reader.MoveToElement();
										}
										while (reader.Read())
										{
											if (reader.Name == "data")
											{
												string[] data = reader.ReadString().Split('\t');
												dataArrays[6].AddRange(data);
											}
											else if (reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
										}
									}
								}
								else if (reader.Name == "XTCH")
								{
									if (!reader.IsEmptyElement)
									{
										dataArrays[7] = new ArrayList();
										if (!isUnDeflated)
										{
											reader.MoveToAttribute("KO");
											keepOutArray[7] = reader.Value;
											reader.MoveToElement();
										}
										while (reader.Read())
										{
											if (reader.Name == "data")
											{
												string[] data = reader.ReadString().Split('\t');
												dataArrays[7].AddRange(data);
											}
											else if (reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
										}
									}
								}
								else if (reader.Name == "XTPH")
								{
									if (!reader.IsEmptyElement)
									{
										dataArrays[8] = new ArrayList();
										if (!isUnDeflated)
										{
											reader.MoveToAttribute("KO");
											keepOutArray[8] = reader.Value;
											reader.MoveToElement();
										}
										while (reader.Read())
										{
											if (reader.Name == "data")
											{
												string[] data = reader.ReadString().Split('\t');
												dataArrays[8].AddRange(data);
											}
											else if (reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
										}
									}
								}
								else if (reader.Name == "YTRH")
								{
									if (!reader.IsEmptyElement)
									{
										dataArrays[9] = new ArrayList();
										if (!isUnDeflated)
										{
											reader.MoveToAttribute("KO");
											keepOutArray[9] = reader.Value;
											reader.MoveToElement();
										}
										while (reader.Read())
										{
											if (reader.Name == "data")
											{
												string[] data = reader.ReadString().Split('\t');
												dataArrays[9].AddRange(data);
											}
											else if (reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
										}
									}
								}
								else if (reader.Name == "YTCH")
								{
									if (!reader.IsEmptyElement)
									{
										dataArrays[10] = new ArrayList();
										if (!isUnDeflated)
										{
											reader.MoveToAttribute("KO");
											keepOutArray[10] = reader.Value;
											reader.MoveToElement();
										}
										while (reader.Read())
										{
											if (reader.Name == "data")
											{
												string[] data = reader.ReadString().Split('\t');
												dataArrays[10].AddRange(data);
											}
											else if (reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
										}
									}
								}
								else if (reader.Name == "YTPH")
								{
									if (!reader.IsEmptyElement)
									{
										dataArrays[11] = new ArrayList();
										if (!isUnDeflated)
										{
											reader.MoveToAttribute("KO");
											keepOutArray[11] = reader.Value;
											reader.MoveToElement();
										}
										while (reader.Read())
										{
											if (reader.Name == "data")
											{
												string[] data = reader.ReadString().Split('\t');
												dataArrays[11].AddRange(data);
											}
											else if (reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
										}
									}
								}
								else if (reader.NodeType == XmlNodeType.EndElement)
								{
									// HeaderData's own end tag ends header reading. The reader
									// stays on it, so the checks below see an end element and skip
									// it.
									break;
								}
                            }
                        }
                    }
                    // A plain if, not else if, so this also runs on whatever node header reading
                    // left the reader on, as well as on each new element.
                    if (reader.Name == "metadata" && reader.HasAttributes == false)
                    {
                        while (reader.Read())
                        {
                            // Stops at metadata's own end tag; map end tags are passed over
                            // because they are not elements.
                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "metadata")
                            {
                                break;
                            }
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // Each child is a map element whose first attribute is the key and
                                // whose text is the value. SetMetadata replaces an earlier value
                                // for the same key and drops blank keys.
                                reader.MoveToFirstAttribute();
                                string key = reader.Value;
                                string value = reader.ReadString();
                                SetMetadata(key, value);
                            }
                        }
                    }
                    else if (reader.Name == "matrix" && !reader.IsEmptyElement)
                    {
                        // A matrix directly under the model element.
                        IMatrix m = null;
                        reader.MoveToAttribute("id");
                        string id = reader.Value;
                        reader.MoveToElement();
                        // Keeps only the part after the last underscore, so "run1_x" gives "x". An
                        // id with no underscore is used whole, because LastIndexOf returns -1 and
                        // the substring starts at 0.
                        id = id.Substring(id.LastIndexOf('_')+1);
                        // Matrices whose suffix is exactly x, y, xtest or ytest are built without
                        // the keep-out strings. Every other suffix, including an upper-case "X",
                        // also receives keepOutArray.
                        if ((id.CompareTo("x") == 0) || (id.CompareTo("y") == 0) || (id.CompareTo("xtest") == 0) || (id.CompareTo("ytest") == 0))
                        {                                
                            m = new Matrix(reader, this, dataArrays);
                        }
                        else
                        {                                
                            m = new Matrix(reader, this, dataArrays, keepOutArray);
                        }                            
                        // Matrix nodes attach straight to the root, alongside group nodes.
                        Node n = new Node(m);                            
                        
                        AddChildNode(GetRootNode(), n);
                    }
                    else if (reader.Name != "view" || reader.HasAttributes)
                    {
                        // Apart from the metadata and matrix branches, only a view element without
                        // attributes and a Plots element with attributes are passed over; every
                        // other element is read as a group.
                        if (reader.Name != "Plots" || reader.HasAttributes == false)
                        {
                            // Any other element holds a group of matrices
                            if (reader.NodeType != XmlNodeType.EndElement && !reader.IsEmptyElement)
                            {
                                string name = reader.Name;
                                Node n = null;
                                // From the element, MoveToNextAttribute lands on the first
                                // attribute. SaveXML writes a group tag with spaces removed and
                                // the original name as that attribute, so "Score Plots" comes back
                                // from the attribute rather than from the tag "ScorePlots".
                                if (reader.MoveToNextAttribute())
                                {
                                    n = new Node(reader.Value);
                                }
                                else
                                {
                                    n = new Node(reader.Name);                                
                                }

                                // A null Item marks the node as a group; SaveXML tells groups from
                                // matrices by this null Item.
                                n.Item = null;
                                AddChildNode(GetRootNode(), n);
                                // Returns from the attribute to the element so Read below walks
                                // the group's children.
                                reader.MoveToContent();

                                // Every node read before the group's end tag is handed to a Matrix
                                // constructor, so the loop relies on each child being a matrix
                                // element that the constructor reads through to its end.
                                while (reader.Read())
                                {
                                    // Compares with the name saved before any attribute was
                                    // visited, since reader.Name changes as the reader moves.
                                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
                                    {
                                        break;
                                    }

                                    IMatrix m = null;
                                    reader.MoveToAttribute("id");
                                    string id = reader.Value;
                                    reader.MoveToElement();
                                    id = id.Substring(id.LastIndexOf('_')+1);
                                    if ((id.CompareTo("x") == 0) || (id.CompareTo("y") == 0) || (id.CompareTo("xtest") == 0) || (id.CompareTo("ytest") == 0))
                                    {                                    
                                        m = new Matrix(reader, this, dataArrays);
                                    }
                                    else
                                    {                                
                                        m = new Matrix(reader, this, dataArrays, keepOutArray);
                                    }                                
                                    Node n1 = new Node(m);
                                    // Group members hang one level below the root, so a tree built
                                    // here is never deeper than root, group, matrix.
                                    AddChildNode(n, n1);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        
        #region Result
        /// <summary>
        /// Shared by the constructor and XmlReader. It replaces root and metaData, so any earlier
        /// tree or metadata on this object is dropped. A blank or whitespace-only name throws, and
        /// a null name throws from Trim.
        /// </summary>
        private void InitializeResult(string resultName)
		{
			if (resultName.Trim() == string.Empty)
			{
				throw new Exception("Result name should not be empty");
			}

			root = new Node();
			root.Name = resultName;
			// Pointing the root back at this Result keeps it apart from matrices, because
			// FindMatrix and MatrixCount stop only at nodes whose Item is an IMatrix.
			root.Item = this;
			metaData = new Dictionary<string, string>();  
		}

		/// <summary>
		/// Creates the map on first use, so it works after the parameterless constructor. Null or
		/// empty keys are ignored silently, and an existing key has its value replaced, so the last
		/// write wins.
		/// </summary>
		public void SetMetadata(string key, string value)
		{
			if (metaData == null)
			{
				metaData = new Dictionary<string, string>();
			}

			if (key != null && key != string.Empty)
			{
                if (!metaData.ContainsKey(key))
				{
					metaData.Add(key, value);
				}
				else
				{
					metaData[key] = value;
				}
			}			
		}

		/// <summary>
		/// Returns null for a blank key, a missing key or a missing map; a stored null value also
		/// comes back as null, so callers cannot tell these cases apart.
		/// </summary>
		public string GetMetadata(string key)
		{
            if (key != null && key != string.Empty && metaData != null && metaData.ContainsKey(key))
			{
				return metaData[key];
			}

			return null;
		}

		/// <summary>
		/// Returns the live dictionary rather than a copy, so a caller's changes show up in this
		/// result and in SaveXML.
		/// </summary>
		public Dictionary<string, string> GetAllMetadata()
		{			
			return metaData;
		}

		/// <summary>
		/// Returns true only when the key was present and has been removed; blank keys return
		/// false.
		/// </summary>
		public bool RemoveMetadata(string key)
		{
            if ((key != null) && (key != string.Empty) && (metaData.ContainsKey(key)))
            {
                metaData.Remove(key);
                return true;
            }
            return false;
		}

		/// <summary>
		/// Blank names throw, as in InitializeResult. When AddRootNode has made a matrix node the
		/// root, the matrix is renamed too so both names stay in step.
		/// </summary>
		public void SetName(string name)
		{
			if (name.Trim() == string.Empty)
			{
				throw new Exception("Result name should not be empty");
			}

			if (String.Compare(root.Name, name) != 0)
			{
				root.Name = name;
			}

			if (root.Item != null && root.Item is IMatrix)
			{
				((IMatrix)root.Item).SetName(name);
			}
		}

		/// <summary>
		/// Stores the prefix that GetMatrix(string) puts before matrix names. A null or blank value
		/// is replaced by the current local time fields joined without separators or zero padding;
		/// for example, hour 9 and minute 5 add "95". The map is written directly, so it must
		/// already exist.
		/// </summary>
		public void SetInternalName(string internalName)
		{
			if (internalName == null || internalName.Trim().Length == 0)
			{
				internalName = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() +
				System.DateTime.Now.Day.ToString() + System.DateTime.Now.Hour.ToString() +
				System.DateTime.Now.Minute.ToString() + System.DateTime.Now.Second.ToString() +
				System.DateTime.Now.Millisecond.ToString();
			}

            if (metaData.ContainsKey("internalname"))
            {
                metaData["internalname"] = internalName;
            }
            else
            {
                metaData.Add("internalname", internalName);                
            }
		}

        /// <summary>
        /// Gets the name of the result
        /// </summary>
        public string GetName()
		{
			// Reads the root node, so it reflects SetName and AddRootNode.
			return root.Name;
		}

		/// <summary>
		/// Get the metadata "internalname" of the result
		/// </summary>
		public string GetInternalName()
		{            
            // Reads the internalname entry written by SetInternalName or loaded from metadata;
            // null when absent.
            if (metaData.ContainsKey("internalname"))
            {
                return metaData["internalname"].ToString();
            }

			return null;
		}

		/// <summary>
		/// Get the root node of the tree
		/// </summary>
		public Node GetRootNode()
		{
			return root;
		}        

		/// <summary>
		/// Adds the node to the result tree hierarchy.
		/// </summary>
		/// <param name="parent">The child will be placed under this parent.</param>
		/// <param name="child">Th node to be added to the tree.</param>
		public void AddChildNode(Node parent, Node child)
		{
			// A null child is ignored. The parent is not checked and must be a real node, such as
			// GetRootNode() after InitializeResult.
			if (child != null)
			{
				parent.AddChildNode(child);
			}
		}

		/// <summary>
		/// Switches the matrix mode to file mode.
		/// </summary>
		/// <param name="child">The matrix whose data items will be written to the file.</param>
		public unsafe void SetFileMode(Node child)
		{
			// Nodes that are not matrices, and matrices whose FileNode flag is false, are left
			// alone.
			IMatrix m = child.Item as IMatrix;

			if (m != null)
			{
				if (m.FileNode)
				{
					// Chunks are laid end to end, each starting where the last recorded one ends.
					// For example, after a first matrix of 100 floats at pos 0 with length 400,
					// the next starts at 400.
					long currFileLength = 0;
					if (fileInfo.Count > 0)
					{
						TFileInfo info = fileInfo[fileInfo.Count - 1];
						currFileLength = info.pos + info.length;
					}
					// Seeks from the beginning each time, so the position comes only from the
					// fileInfo list, not from where the writer happens to be.
					binfilew.Seek((int)currFileLength, SeekOrigin.Begin);

					// Reads the matrix buffer directly as 32-bit floats; GetElementCount must not
					// exceed what the raw array holds.
					float* dataArray = (float*)m.GetRawDataArray().ToPointer();
					long elementCount = m.GetElementCount();

					for (long i = 0; i < elementCount; i++)
					{
						// Each value is written as a 4-byte float, which matches the length
						// computed below.
						binfilew.Write((float)Convert.ToDouble(*(dataArray + i)));
					}

					// Records where this matrix's data lives and hands the same record to the
					// matrix through SetFileInfo.
					TFileInfo info1 = new TFileInfo();
					info1.binw = binfilew;
					info1.binr = binfiler;
					info1.pos = currFileLength;
					// Byte length at 4 bytes per element, so 100 elements give 400.
					info1.length = elementCount * sizeof(float);
					fileInfo.Add(info1);
					m.SetFileInfo(info1);
				}
			}
		}

		/// <summary>
		/// Graft a fresh node into the tree as root node.
		/// </summary>
		/// <param name="r">Incoming root node of the tree.</param>
		public void AddRootNode(Node r)
		{
			// A null argument leaves the current tree in place. Otherwise the whole tree is
			// replaced, and the new root's Item need not be this Result.
			if (r != null)
			{
				root = r;
			}
		}

		/// <summary>
		/// Return a matrix with the specified name.
		/// </summary>
		/// <param name="name">Corresponds to the unique internal name attribute of the matrix added to the model.</param>
		/// <returns>Matrix associated to the name argument.</returns>
		public IMatrix GetMatrix(string name)
		{
			// An empty child list means there are no matrices; a null list falls through to the
			// search, which checks for it.
			if (root.Children != null && root.Children.Count == 0)
			{
				return null;
			}
			// Matrix internal names carry the result's internal name as a prefix, so "x" becomes
			// "abc_x" when the internal name is "abc". Without an internal name the bare name is
			// searched.
			string resName = GetInternalName();
			if(!string.IsNullOrEmpty(resName))
				name = GetInternalName() + "_" + name;
			return FindMatrix(root, name);
		}

		/// <summary>
		/// Return a matrix with the specified index.
		/// </summary>
		/// <param name="index">Corresponds to the index type of associative array containing the matrices.</param>
		/// <returns>Matrix associated to the name argument.</returns>
		public IMatrix GetMatrix(int index)
		{
			if (root.Children != null && root.Children.Count == 0)
			{
				return null;
			}
			// Positions count from zero in depth-first order across the root's children and their
			// group members, so the counter must start at zero for each lookup.
			matrixCount = 0;
			return FindMatrix(root, index);
		}

		/// <summary>
		/// Gets the total number of matrices in the results tree.
		/// </summary>
		public int GetMatrixCount()
		{
			// Uses the same traversal as FindMatrix(Node, int), so valid indexes for
			// GetMatrix(int) run from zero to one less than this count.
			return MatrixCount(root, 0);
		}

		/// <summary>
		/// Writes the result to a XML file.
		/// </summary>
		/// <param name="fileName">Destination file.</param>
		public ErrorType SaveXML(string fileName)
		{
			// Failures come back as ErrorType, not exceptions: OutOfMemoryException maps to
			// OutOfMemory, any other exception to Fail, and a failed matrix Write returns its own
			// code.
			try
			{
				// Formatting.None adds no indentation, so the writer puts no white space between
				// elements for the reader's group loop to meet.
				using (XmlTextWriter Xwriter = new XmlTextWriter(fileName, Encoding.UTF8))
				{
					//Set the formatting of the XML
					Xwriter.Formatting = Formatting.None;

					//Set the root element
					string mdlName = GetName();
                    string prgVersion; // Added for versioning of the XML file format
                    
                    Xwriter.WriteStartDocument();
					Xwriter.WriteStartElement("model");
					
                    // name comes first among the model attributes because XmlReader takes the
                    // first attribute as the result name.
                    AddAtribute(Xwriter, "name", mdlName);

					// The plugin and version attributes come from the creator and version metadata
					// and are written as empty strings when those entries are absent.
					string creator = string.Empty;
					if (metaData != null && metaData.ContainsKey("creator"))
					{
						creator = metaData["creator"];
					}
					AddAtribute(Xwriter, "plugin", creator);

                    // Added for versioning of the XML file format
                    prgVersion = string.Empty;
                    if (metaData != null && metaData.ContainsKey("version"))
                    {
                        prgVersion = metaData["version"];
                    }
                    AddAtribute(Xwriter, "version", prgVersion);

					//Write result as a model. Include metadata and matrices.
					Xwriter.WriteStartElement("metadata");
					// Every entry becomes a map element with a key attribute and the value as
					// text, the shape the metadata branch of XmlReader reads back; null values
					// become empty text.
					foreach (KeyValuePair<string, string> pair in metaData)
					{
						Xwriter.WriteStartElement("map");
						AddAtribute(Xwriter, "key", pair.Key);
						if (pair.Value == null)
						{
							Xwriter.WriteValue(string.Empty);
						}
						else
						{
							Xwriter.WriteValue(pair.Value);
						}
						Xwriter.WriteEndElement();
					}
					Xwriter.WriteEndElement();

					// Only the X, Y, Xtest and Ytest matrices add headers, and a missing one is
					// simply left out of HeaderData.
					Xwriter.WriteStartElement("HeaderData");

					//Include X row, column and property headers information
					IMatrix x;           
                    // Tries the lower-case name first, then upper case. Both go through GetMatrix,
                    // so the internal-name prefix applies.
                    x = GetMatrix("x");
                    if (x == null)
                    {
                        x = GetMatrix("X");
                    }
					if (x != null)
					{                        
                        Xwriter.WriteStartElement("XRH");
                        // Row headers use index 0, column headers 1 and property headers 2 for
                        // GetKeepOut, GetHeaderCount and GetHeaders.
                        Xutility.AddAttribute(Xwriter, "KO", x.GetKeepOut(0));
                        // Each header entry becomes one data element whose values are joined with
                        // tabs, the separator XmlReader splits on, and null values are written as
                        // empty strings. For example, values a, null, c give "a\t\tc".
                        for (int i = 0; i < x.GetHeaderCount(0); i++)
                        {
                            Xwriter.WriteStartElement("data");
                            object[] data = x.GetHeaders(0, i);
                            for (int j = 0; j < data.Length; j++)
                            {
                                string header = data[j] == null ? string.Empty : data[j].ToString();
                                if (j != data.Length - 1)
                                    Xwriter.WriteValue(string.Format("{0}\t", header));
                                else
                                    Xwriter.WriteValue(header);
                            }
                            Xwriter.WriteEndElement();
                        }
                        Xwriter.WriteEndElement();
						
						Xwriter.WriteStartElement("XCH");
                        Xutility.AddAttribute(Xwriter, "KO", x.GetKeepOut(1));
                        for (int i = 0; i < x.GetHeaderCount(1); i++)
                        {
                            Xwriter.WriteStartElement("data");
                            object[] data = x.GetHeaders(1, i);
                            for (int j = 0; j < data.Length; j++)
                            {
                                string header = data[j] == null ? string.Empty : data[j].ToString();
                                if (j != data.Length - 1)
                                    Xwriter.WriteValue(string.Format("{0}\t", header));
                                else
                                    Xwriter.WriteValue(header);
                            }
                            Xwriter.WriteEndElement();
                        }
                        Xwriter.WriteEndElement();
						
						Xwriter.WriteStartElement("XPH");
                        // A null property keep-out is written as an empty KO attribute, while the
                        // row and column keep-outs are passed straight through.
                        if (x.GetKeepOut(2) == null)
							Xutility.AddAttribute(Xwriter, "KO", string.Empty);
						else
							Xutility.AddAttribute(Xwriter, "KO", x.GetKeepOut(2));
                        
                        for (int i = 0; i < x.GetHeaderCount(2); i++)
                        {
                            Xwriter.WriteStartElement("data");
                            object[] data = x.GetHeaders(2, i);
                            for (int j = 0; j < data.Length; j++)
                            {
                                string header = data[j] == null ? string.Empty : data[j].ToString();
                                if (j != data.Length - 1)
                                    Xwriter.WriteValue(string.Format("{0}\t", header));
                                else
                                    Xwriter.WriteValue(header);
                            }
                            Xwriter.WriteEndElement();
                        }
						Xwriter.WriteEndElement();						
					}


					//Include Y row, column and property headers information
					IMatrix y;
                    y = GetMatrix("y");
                    if (y == null)
                    {
                        y = GetMatrix("Y");
                    }
					if (y != null)
					{
						Xwriter.WriteStartElement("YRH");
                        Xutility.AddAttribute(Xwriter, "KO", y.GetKeepOut(0));
                        for (int i = 0; i < y.GetHeaderCount(0); i++)
                        {
                            Xwriter.WriteStartElement("data");
                            object[] data = y.GetHeaders(0, i);
                            for (int j = 0; j < data.Length; j++)
                            {
                                string header = data[j] == null ? string.Empty : data[j].ToString();
                                if (j != data.Length - 1)
                                    Xwriter.WriteValue(string.Format("{0}\t", header));
                                else
                                    Xwriter.WriteValue(header);
                            }
                            Xwriter.WriteEndElement();
                        }
						Xwriter.WriteEndElement();

						Xwriter.WriteStartElement("YCH");
                        Xutility.AddAttribute(Xwriter, "KO", y.GetKeepOut(1));
                        for (int i = 0; i < y.GetHeaderCount(1); i++)
                        {
                            Xwriter.WriteStartElement("data");
                            object[] data = y.GetHeaders(1, i);
                            for (int j = 0; j < data.Length; j++)
                            {
                                string header = data[j] == null ? string.Empty : data[j].ToString();
                                if (j != data.Length - 1)
                                    Xwriter.WriteValue(string.Format("{0}\t", header));
                                else
                                    Xwriter.WriteValue(header);
                            }
                            Xwriter.WriteEndElement();
                        }
						Xwriter.WriteEndElement();
						
						Xwriter.WriteStartElement("YPH");
                        if (y.GetKeepOut(2) == null)
							Xutility.AddAttribute(Xwriter, "KO", string.Empty);
						else
							Xutility.AddAttribute(Xwriter, "KO", y.GetKeepOut(2));
                        
                        for (int i = 0; i < y.GetHeaderCount(2); i++)
                        {
                            Xwriter.WriteStartElement("data");
                            object[] data = y.GetHeaders(2, i);
                            for (int j = 0; j < data.Length; j++)
                            {
                                string header = data[j] == null ? string.Empty : data[j].ToString();
                                if (j != data.Length - 1)
                                    Xwriter.WriteValue(string.Format("{0}\t", header));
                                else
                                    Xwriter.WriteValue(header);
                            }
                            Xwriter.WriteEndElement();
                        }
						Xwriter.WriteEndElement();
					}
					
					
					//Include Xtest row, column and property headers information
					IMatrix xtest;
					xtest = GetMatrix("xtest");
                    if (xtest == null)
                    {
                        xtest = GetMatrix("Xtest");
                    }
					if (xtest != null)
					{
						// Xtest gets row and property blocks only, XTRH and XTPH; no XTCH is
						// written, though XmlReader accepts one.
						Xwriter.WriteStartElement("XTRH");
						Xutility.AddAttribute(Xwriter, "KO", xtest.GetKeepOut(0));
						for (int i = 0; i < xtest.GetHeaderCount(0); i++)
						{
							Xwriter.WriteStartElement("data");
							object[] data = xtest.GetHeaders(0, i);
							for (int j = 0; j < data.Length; j++)
							{
								string header = data[j] == null ? string.Empty : data[j].ToString();
								if (j != data.Length - 1)
									Xwriter.WriteValue(string.Format("{0}\t", header));
								else
									Xwriter.WriteValue(header);
							}
							Xwriter.WriteEndElement();
						}
						Xwriter.WriteEndElement();
						
						Xwriter.WriteStartElement("XTPH");
						if (xtest.GetKeepOut(2) == null)
							Xutility.AddAttribute(Xwriter, "KO", string.Empty);
						else
							Xutility.AddAttribute(Xwriter, "KO", xtest.GetKeepOut(2));

						for (int i = 0; i < xtest.GetHeaderCount(2); i++)
						{
							Xwriter.WriteStartElement("data");
							object[] data = xtest.GetHeaders(2, i);
							for (int j = 0; j < data.Length; j++)
							{
								string header = data[j] == null ? string.Empty : data[j].ToString();
								if (j != data.Length - 1)
									Xwriter.WriteValue(string.Format("{0}\t", header));
								else
									Xwriter.WriteValue(header);
							}
							Xwriter.WriteEndElement();
						}
						Xwriter.WriteEndElement();						
					}
					//Include Ytest row, column and property headers information
					IMatrix ytest;
					ytest = GetMatrix("ytest");
                    if (ytest == null)
                    {
                        ytest = GetMatrix("Ytest");
                    }
					if (ytest != null)
					{
						// Ytest likewise writes YTRH and YTPH but no YTCH.
						Xwriter.WriteStartElement("YTRH");
						Xutility.AddAttribute(Xwriter, "KO", ytest.GetKeepOut(0));
						for (int i = 0; i < ytest.GetHeaderCount(0); i++)
						{
							Xwriter.WriteStartElement("data");
							object[] data = ytest.GetHeaders(0, i);
							for (int j = 0; j < data.Length; j++)
							{
								string header = data[j] == null ? string.Empty : data[j].ToString();
								if (j != data.Length - 1)
									Xwriter.WriteValue(string.Format("{0}\t", header));
								else
									Xwriter.WriteValue(header);
							}
							Xwriter.WriteEndElement();
						}
						Xwriter.WriteEndElement();

						Xwriter.WriteStartElement("YTPH");
						if (ytest.GetKeepOut(2) == null)
							Xutility.AddAttribute(Xwriter, "KO", string.Empty);
						else
							Xutility.AddAttribute(Xwriter, "KO", ytest.GetKeepOut(2));

						for (int i = 0; i < ytest.GetHeaderCount(2); i++)
						{
							Xwriter.WriteStartElement("data");
							object[] data = ytest.GetHeaders(2, i);
							for (int j = 0; j < data.Length; j++)
							{
								string header = data[j] == null ? string.Empty : data[j].ToString();
								if (j != data.Length - 1)
									Xwriter.WriteValue(string.Format("{0}\t", header));
								else
									Xwriter.WriteValue(header);
							}
							Xwriter.WriteEndElement();
						}
						Xwriter.WriteEndElement();						
					}
					
					Xwriter.WriteEndElement();

					// One offset is passed by reference to every matrix Write, so each call starts
					// from the value the previous call left.
					long offset = 0;
					if (root.Children != null && root.Children.Count > 0)
					{
						foreach (Node child in root.Children)
						{
							if (child.Item != null)
							{
								IMatrix figureMatrix1 = child.Item as IMatrix;
								// A non-null Item that is not an IMatrix is skipped and written
								// neither as a matrix nor as a group.
								if (figureMatrix1 == null)
									continue;                                    
                                

                                // Matrices are switched to read-only before writing and stay
                                // read-only after the save, including when it stops partway.
                                figureMatrix1.SetEditable(false); // Read only
                                // Header types are chosen from the matrix's internal name through
                                // Xutility. Write also gets a path made of "_result\" and the
                                // destination's file name only.
                                HeaderCopyType[] type1 = Xutility.GetMappedHeaderType(figureMatrix1.GetInternalName());
								//This will be the first figure matrix
								ErrorType ET = figureMatrix1.Write(string.Format("_result\\{0}", Path.GetFileName(fileName)), ref offset, Xwriter, false, type1);                                
								if (ET != ErrorType.Success)
								{
									// On the first failed matrix the writer is closed, the code is
									// returned, and later matrices are not written.
									Xwriter.Close();
									return ET;
								}
							}
							else
							{
								// Group nodes become elements named after the node with spaces
								// removed, so "Score Plots" becomes <ScorePlots name="Score
								// Plots">, and XmlReader restores the name from the attribute.
								string modelType1 = child.Name.Replace(" ", "");
								Xwriter.WriteStartElement(modelType1);
								AddAtribute(Xwriter, "name", child.Name);

								if (child.Children.Count > 0)
								{
									foreach (Node child2 in child.Children)
									{
										// Only IMatrix children of a group are written; any other
										// child, including a nested group, is skipped.
										IMatrix figureMatrix2 = child2.Item as IMatrix;
										if (figureMatrix2 != null)
										{
                                            figureMatrix2.SetEditable(false); // Read only
                                            HeaderCopyType[] type2 = Xutility.GetMappedHeaderType(figureMatrix2.GetInternalName());
											ErrorType ETT = figureMatrix2.Write(string.Format("_result\\{0}", System.IO.Path.GetFileName(fileName)), ref offset, Xwriter, false, type2);
											if (ETT != ErrorType.Success)
											{
												Xwriter.Close();
												return ETT;
											}
										}
									}
								}
								Xwriter.WriteEndElement();
							}
						}
					}

					Xwriter.WriteEndElement();					
					Xwriter.WriteEndDocument();
					Xwriter.Flush();
					Xwriter.Close();
					return ErrorType.Success;	// Write Success
				}
			}
			catch (System.OutOfMemoryException e)
			{
				// Only the stack trace is logged here; the general case below also logs the
				// message.
				Logger.Log(e.StackTrace, LogLevel.debug);
				return ErrorType.OutOfMemory;	// Write Failed - Out of memory
			}
			catch (Exception e)
			{
				Logger.Log(e.Message + Environment.NewLine + e.StackTrace, LogLevel.debug);
				return ErrorType.Fail;	// Write Failed
			}
		}

		/// <summary>
		/// Utility method to add attributes to the XML data structure.
		/// </summary>
		/// <param name="Xwriter">Current XML writer.</param>
		/// <param name="key">Attribute key.</param>
		/// <param name="value">Attribute value.</param>
		void AddAtribute(XmlWriter Xwriter, string key, object value)
		{
			// Used for the name, plugin, version and key attributes; header KO attributes go
			// through Xutility.AddAttribute instead.
			Xwriter.WriteStartAttribute(key);
			Xwriter.WriteValue(value);
			Xwriter.WriteEndAttribute();
		}
		#endregion

		#region IResult Members

		/// <summary>
		/// Store the design used for generating the result.
		/// </summary>
		/// <param name="de">Design object to be stored.</param>
		public void AddDesign(object de)
		{
			// Replaces any earlier design.
			des = de;
		}

		/// <summary>
		/// Get the design stored in the result.
		/// </summary>
		/// <returns>Design object stored in the result. Returns null if design does not exist.</returns>
		public object GetDesign()
		{
			return des;
		}

        /// <summary>
        /// Lists the automatic pretreatments described in a metadata map that need not belong to
        /// any Result. numpretreat gives a count N, and the entries pretreatment1 to pretreatmentN
        /// hold semicolon-separated KEY=value lists. An entry is listed only when its CREATOR names
        /// a plugin that the plugin manager finds and that reports IsAutopretreatment.
        /// </summary>
        public static List<string> GetAppliedPretreatments(IApplication appRef, Dictionary<string,string> recalcMetadata)
        {
            List<string> trans = new List<string>();

            int numPretreat = 0;
            // A missing, null, non-numeric or less-than-one count gives an empty list rather than
            // an error.
            if (recalcMetadata != null && recalcMetadata.ContainsKey("numpretreat") && recalcMetadata["numpretreat"] != null &&
                int.TryParse(recalcMetadata["numpretreat"], out numPretreat) && numPretreat >= 1)
            {
                for (int i = 1; i <= numPretreat; i++)
                {
                    string pretreatment = @"pretreatment" + i.ToString();
                    // Missing or null entries between 1 and N are skipped, so gaps in the
                    // numbering are tolerated.
                    if (recalcMetadata.ContainsKey(pretreatment) && recalcMetadata[pretreatment] != null)
                    {
                        string preatment = recalcMetadata[pretreatment];
                        string[] paramArray = ParseString(preatment);
                        string plName = GetParameterValue("CREATOR", paramArray);
                        IPlugin plugin = appRef.GetPluginManager().GetPluginByName(plName);
                        if (plugin != null)
                        {
                            // The plugin found must implement ITransform; otherwise the cast
                            // throws InvalidCastException.
                            ITransform trans1 = ((ITransform)plugin);
                            if (trans1.IsAutopretreatment())
                            {
                                // Builds "TRANS, Row range : ROWRANGE, Column range : COLRANGE,
                                // URS". For example, TRANS=log, ROWRANGE=1-10, COLRANGE=2-5 and
                                // URS=u give "log, Row range : 1-10, Column range : 2-5, u"; a
                                // missing key adds nothing, since concatenating null adds an empty
                                // string.
                                string trString = GetParameterValue("TRANS", paramArray);                                
                                trString += ", Row range : ";
                                trString += GetParameterValue("ROWRANGE", paramArray);
                                trString += ", Column range : ";
                                trString += GetParameterValue("COLRANGE", paramArray);
                                trString += ", ";
                                trString += @GetParameterValue("URS", paramArray);
                                trans.Add(trString);
                            }
                        }
                    }
                }
            }
            return trans;
        }

        /// <summary>
        /// Same walk as the static overload, but over this result's own metadata; when getExtraInfo
        /// is false each item is only the TRANS value.
        /// </summary>
        public List<string> GetAppliedPretreatments(IApplication appRef, bool getExtraInfo)
        {
            List<string> trans = new List<string>();

            Dictionary<string, string> metadata = GetAllMetadata();            
            int numPretreat = 0;            
            if (metadata != null && metadata.ContainsKey("numpretreat") && metadata["numpretreat"] != null &&
                int.TryParse(metadata["numpretreat"],out numPretreat) && numPretreat >= 1)
            {
                for (int i = 1; i <= numPretreat; i++)
                {
                    string pretreatment = "pretreatment" + i.ToString();                   
                    if (metadata.ContainsKey(pretreatment) && metadata[pretreatment] != null)
                    {
                        string preatment = metadata[pretreatment];
                        string[] paramArray = ParseString(preatment);                        
                        string plName = GetParameterValue("CREATOR", paramArray);
                        IPlugin plugin = appRef.GetPluginManager().GetPluginByName(plName);
                        if (plugin != null)
                        {
							ITransform trans1 = ((ITransform)plugin);
							if (trans1.IsAutopretreatment())
							{
								string trString = GetParameterValue("TRANS", paramArray);
								if (getExtraInfo)
								{
									trString += ", Row range : ";
									trString += GetParameterValue("ROWRANGE", paramArray);
									trString += ", Column range : ";
									trString += GetParameterValue("COLRANGE", paramArray);
									trString += ", ";
									trString += @GetParameterValue("URS", paramArray);
								}
								trans.Add(trString);
							}
                        }
                    }
                }
            }
            return trans;
        }

        /// <summary>
        /// Splits a KEY=value list on semicolons and drops empty pieces, so "A=1;;B=2;" gives "A=1"
        /// and "B=2". Null input returns null, which GetParameterValue treats as no match.
        /// </summary>
        private static string[] ParseString(string preatmentString)
        {
            if (preatmentString != null)
            {
                return preatmentString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }

        /// <summary>
        /// Returns the first matching entry's value, or null when the parameter, the array or a
        /// match is missing. The "=" is part of the prefix, so asking for TRANS does not match
        /// "TRANSX=1".
        /// </summary>
        private static string GetParameterValue(string parameter, string[] paramArray)
        {
            if (parameter != null && paramArray != null && paramArray.Length > 0)
            {
                foreach(string s in paramArray)
                {
                    // The match ignores case and leading spaces, and the substring is taken from
                    // the trimmed entry. For example, " TRANS=log" returns "log".
                    if (s.Trim().StartsWith(parameter + "=", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return s.Trim().Substring(parameter.Length + 1);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a KEY=value list into a dictionary, splitting each piece at its first "=", so
        /// "A=1=2" gives key A and value "1=2"; keys are not trimmed. Each piece must contain "="
        /// and keys must be unique, or Substring or Add throws, and null input makes ParseString
        /// return null so the loop throws.
        /// </summary>
        public static Dictionary<string, string> GetModelInfo(string metadata)
        {
            Dictionary<string, string> modelInfo = new Dictionary<string, string>();
            string[] mdataArray = ParseString(metadata);
            string key, value;
            foreach (string s in mdataArray)
            {
                key = s.Substring(0, s.IndexOf('='));
                value = s.Substring(s.IndexOf('=') + 1);
                modelInfo.Add(key, value);
            }
            return modelInfo;
        }

        /// <summary>
        /// True when there are no registered pretreatment column ranges, or when all of them are
        /// the same string and equal the XRANGE entry of the originalrange metadata.
        /// </summary>
        public static bool AreAllRangesSame(IResult model)
        {
            List<string> pretreatRanges = GetPretreatColRanges(model);            
            if (pretreatRanges.Count == 0)
            {
                return true;
            }
            
            string[] mdataArray = ParseString(model.GetMetadata("originalrange"));
            string modelXRange = GetParameterValue("XRANGE", mdataArray);            
            return CompareColumnRanges(pretreatRanges, modelXRange);            
        }

        /// <summary>
        /// Collects COLRANGE from each pretreatmentI whose zero-based position I-1 appears in the
        /// pretreatregistered list; for example, a list holding 0 and 2 selects pretreatment1 and
        /// pretreatment3. Entries without COLRANGE add null.
        /// </summary>
        private static List<string> GetPretreatColRanges(IResult model)
        {
            List<string> colRanges = new List<string>();

            Dictionary<string, string> metadata = model.GetAllMetadata();
            int numPretreat = 0;
            if (metadata != null && metadata.ContainsKey("numpretreat") && metadata["numpretreat"] != null &&
                int.TryParse(metadata["numpretreat"], out numPretreat) && numPretreat >= 1)
            {
                for (int i = 1; i <= numPretreat; i++)
                {
                    // Parsed again on every pass of the loop. pretreatregistered must be present
                    // once numpretreat is at least one, or the dictionary indexer throws
                    // KeyNotFoundException.
                    List<int> registeredPretreat = RangeParserControl.GetList(metadata["pretreatregistered"]);
                    if (registeredPretreat.Contains(i - 1))
                    {
                        string pretreatment = "pretreatment" + i.ToString();
                        if (metadata.ContainsKey(pretreatment) && metadata[pretreatment] != null)
                        {
                            string preatment = metadata[pretreatment];
                            string[] paramArray = ParseString(preatment);
                            string crange = GetParameterValue("COLRANGE", paramArray);
                            colRanges.Add(crange);
                        }
                    }
                }
            }
            return colRanges;
        }

        /// <summary>
        /// Compares plain strings, not parsed ranges, so "2-5" and "2 - 5" differ. Every entry must
        /// equal the first and the first must equal the model's XRANGE; an empty list gives true.
        /// </summary>
        private static bool CompareColumnRanges(List<string> columnRanges, string modelXRange)
        {
            if (columnRanges.Count > 0)
            {
                string crange = columnRanges[0];
                for (int i = 1; i < columnRanges.Count; i++)
                {
                    if (!columnRanges[i].Equals(crange))
                    {
                        return false;
                    }
                }

                if (!crange.Equals(modelXRange))
                {
                    return false;
                }
            }
            return true;
        }


        #endregion

        #region Utilities
        /// <summary>
        /// Depth-first search using exact, case-sensitive string equality on internal names. The
        /// first match in child order wins, and a matrix node's own children are not searched.
        /// </summary>
        private IMatrix FindMatrix(Node node, string name)
		{
			if (node.Item is IMatrix && ((IMatrix)node.Item).GetInternalName() == name)
			{
				IMatrix matrix = node.Item as IMatrix;
				return matrix;
			}
			else if (node.Children != null && node.Children.Count > 0)
			{
				for (int i = 0; i < node.Children.Count; i++)
				{
					IMatrix m = FindMatrix(node.Children[i], name);
					if (m != null)
					{
						return m;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Pre-order count of matrix nodes in the matrixCount field, where each matrix that is not
		/// the target increments it. For root children A (a matrix) and G (a group holding B and
		/// C), index 2 visits A (count 0 to 1), then B (1 to 2), then returns C.
		/// </summary>
		private IMatrix FindMatrix(Node node, int index)
		{
			if (node.Item is IMatrix)
			{
				if (matrixCount == index)
				{                    
					return (IMatrix)node.Item;
				}
				else
				{
					matrixCount++;
				}
			}
			else if (node.Children != null && node.Children.Count > 0)
			{
				for (int i = 0; i < node.Children.Count; i++)
				{
					IMatrix im = FindMatrix(node.Children[i], index);
					if (im != null)
					{
						return im;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Adds one per matrix node and threads the running total through the recursion; group
		/// nodes and the root add nothing themselves.
		/// </summary>
		private int MatrixCount(Node node, int count)
		{
			if (node.Item is IMatrix)
			{
				count++;
				return count;
			}
			else if (node.Children != null && node.Children.Count > 0)
			{
				for (int i = 0; i < node.Children.Count; i++)
				{
					count = MatrixCount(node.Children[i], count);
				}
			}
			return count;
		}

		/// <summary>
		/// Returns two range strings. range[0] is the original X range minus its keep-out plus each
		/// registered pretreatment's COLRANGE, and range[1] runs from "1-" to one past the last
		/// column in range[0]. Without registered pretreatments, range[0] comes from mappedrange
		/// instead and range[1] stays empty. Both stay empty when pretreatments are registered but
		/// numpretreat is missing or not a number.
		/// </summary>
		public string[] GetMaximumRange()
		{
			string[] range = new string[2];
			range[0] = string.Empty;
			range[1] = string.Empty;

			int numPretreat = 0;
			string registered = GetMetadata("pretreatregistered");
			List<int> registeredPretreat = RangeParserControl.GetList(registered);
			if (registeredPretreat.Count > 0)
			{
				if (GetMetadata("numpretreat") != null && int.TryParse(GetMetadata("numpretreat"), out numPretreat))
				{
					string originalRange = GetMetadata("originalrange");
					string[] paramList1 = ParseString(originalRange);
					string xOrgRange = GetParameterValue("XRANGE", paramList1);
					string xOrgKO = GetParameterValue("XKO", paramList1);

					string maxRange = RangeParserControl.GetSubtractedRange(xOrgRange, xOrgKO);
					range[0] = maxRange;

					// pretreatregistered holds zero-based positions; adding one aligns them with
					// the 1-based pretreatmentI keys, the same mapping GetPretreatColRanges makes
					// with I-1.
					for (int i = 0; i < registeredPretreat.Count; i++)
						registeredPretreat[i]++;

					for (int i = 1; i <= numPretreat; i++)
					{
						if (registeredPretreat.Contains(i))
						{
							string pretreatment = @"pretreatment" + i.ToString();
							string pretreatPref = GetMetadata(pretreatment);
							string[] paramList = ParseString(pretreatPref);

							string pCRange = GetParameterValue("COLRANGE", paramList);

							range[0] = RangeParserControl.GetAddedRange(range[0], pCRange);
						}
					}
					List<int> allCols = RangeParserControl.GetList(range[0]);
					// Uses the last element of the parsed list, so if it is 49 the result is
					// "1-50"; an empty list here makes the index -1 and throws.
					range[1] = "1" + "-" + (allCols[allCols.Count - 1] + 1).ToString();
				}
			}
			else
			{
				string mappedRange = GetMetadata("mappedrange");
				string[] mapList = ParseString(mappedRange);
				string mXRange = GetParameterValue("XRANGE", mapList);
				string mXKO = GetParameterValue("XKO", mapList);

				string maxRange = RangeParserControl.GetSubtractedRange(mXRange, mXKO);
				range[0] = maxRange;
			}



			return range;
		}

		/// <summary>
		/// Independent of SetFileMode, which hands its records to matrices rather than storing them
		/// here.
		/// </summary>
		public void SetFileInfo(TFileInfo info)
		{
			this.info = info;
		}

		public TFileInfo GetFileInfo()
		{
			return info;
		}
		#endregion
	}
}
