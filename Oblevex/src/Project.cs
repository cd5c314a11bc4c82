using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Oblevex
{
    /// <summary>
    /// Holds the project's top-level entries, each an IResult whose root node item is either a
    /// matrix or a nested result. The matrix and result counters are kept by AddResult and the
    /// Remove methods rather than recomputed, so those methods must stay in step with
    /// projectCollection.
    /// </summary>
    public class Project :IProject 
    {
        private string name = string.Empty;
        List<IResult> projectCollection;
        string logfilename;
        int resultCount;
        int matrixCount;
        Dictionary<string, string> metaData=null;
        DateTime lastNameTime = DateTime.MinValue;



        public Project()
        {
            InitializeProject();
        }
        

        void InitializeProject()
        {
            resultCount = 0;
            matrixCount = 0;
            projectCollection = new List<IResult>();
            metaData = new Dictionary<string, string>();
            SetLogFilename();
        }

        /// <summary>
        /// Obsolete, use IApplication.Audit instead
        /// </summary>
        /// <param name="log"></param>
        public void AppendLog(string log)
        {
            throw new Exception("this function is obsolete now, use IApplication.Audit instead");
        }

        /// <summary>
        /// Adds an action result
        /// </summary>
        /// <param name="result"></param>
        public void AddResult(IResult result)
        {
            if (result == null)
                return;
            else
            {
                // Adding the same instance twice throws instead of being ignored, whereas a null
                // result is ignored silently.
                if (!projectCollection.Contains(result))
                {
                    projectCollection.Add(result);
                    // A root item that is neither a matrix nor a result is still stored, but no
                    // counter is incremented and no internal name is assigned.
                    if (result.GetRootNode().Item is IMatrix)
                    {
                        matrixCount = matrixCount + 1;
                        IMatrix Mat = (IMatrix)result.GetRootNode().Item;
                        AddMatrixInternalName(Mat);
                        return;
                    }
                    else if (result.GetRootNode().Item is IResult)
                    {

                        resultCount = resultCount + 1;
                        IResult childResult = (IResult)result.GetRootNode().Item;
                        // Only the child result's direct matrices get a timestamp name here;
                        // deeper matrices are reached only by the recursive renaming below.
                        for (int i = 0; i < childResult.GetMatrixCount(); i++)
                        {
                            IMatrix mat = (IMatrix)childResult.GetMatrix(i);
                            AddMatrixInternalName(mat);
                        }
                        if (result.GetMetadata("internalname") == null)
                        {
                            result.SetMetadata("internalname", NextInternalName());
                        }
                        // Runs after the internal name is assigned so that child matrices are
                        // stamped with their parent's name. Note that it reads the child result's
                        // internal name, not the name just set on the outer result.
                        AppendInternalNameToAllMatrices(childResult.GetRootNode(), childResult.GetInternalName());
                        return;
                    }
                }
                else
                {
                    throw new Exception("Result/matrix already exist");
                }
            }
        }
        /// <summary>
        /// This function appends the internal name of the name to all its children matrices.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="intName"></param>
        private void AppendInternalNameToAllMatrices(Node node, string intName)
        {
            // Any text after the last underscore in the matrix's internal name is kept, and the
            // part before it is replaced. For example, "A_3" under parent "P" becomes "P_3", and
            // "M" with no underscore becomes "P_M".
            if (node.Item is IMatrix)
            {
                IMatrix mat = node.Item as IMatrix;
                string matIntName = mat.GetInternalName();
                int itemIndex = matIntName.LastIndexOf('_');
                if (itemIndex == -1)
                {
                    mat.SetInternalName(intName + "_" + matIntName);
                }
                else
                {
                    mat.SetInternalName(intName + matIntName.Substring(itemIndex, matIntName.Length - itemIndex));
                }
            }
            else
            {
                // Recursion stops at the first matrix on each branch; nodes that are not matrices
                // and have no children are skipped.
                if (node.Children != null && node.Children.Count > 0)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        AppendInternalNameToAllMatrices(node.Children[i], intName);
                    }
                }
            }
        }

     

        void SetLogFilename()
        {
            
            // Keeps drawing random temp names until one is not an existing directory.
            string logfilename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            while (Directory.Exists(logfilename))
            {
                logfilename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            }
        this.logfilename = logfilename;

        // This overwrites the temp path chosen above, so the log name in use is always
        // ActionLog.txt in the executable's folder.
        this.logfilename = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "ActionLog.txt");
        }
       

       
        /// <summary>
        /// This function adds internal name to the matrix. If it is already having an internal name does not add one. 
        /// </summary>
        /// <param name="matrix"></param>
        void AddMatrixInternalName(IMatrix matrix)
        {
            if (matrix.GetMetadata("internalname") == null)
            {
                matrix.SetMetadata("internalname", NextInternalName());
            }
        }

        /// <summary>
        /// The internal name of a result or matrix: the padded time of one clock read, at least a
        /// millisecond after the last name given, so no two names are alike. For example
        /// 2024-03-05 07:08:09.045 gives "20240305070809045".
        /// </summary>
        string NextInternalName()
        {
            DateTime now = DateTime.Now;
            lastNameTime = now < lastNameTime.AddMilliseconds(1) ? lastNameTime.AddMilliseconds(1) : now;
            return lastNameTime.ToString("yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Gets the  no of Imatrix ojects in the root node plus sub node calculated while adding the item 
        /// </summary>
        /// <returns></returns>
        public int GetMatrixCount()
        {
            return matrixCount;
        }

        /// <summary>
        /// Gets the  no of IResult ojects in the project while adding the item 
        /// </summary>
        /// <returns></returns>
        public int GetResultCount()
        {
            return resultCount;
        }

       /// <summary>
       /// Gets the Imatrix object avilable for the specifed matrix number while traversing the project tree (non recursive)
       /// </summary>
       /// <param name="index"></param>
       /// <returns></returns>
        public IMatrix GetMatrix(int index)
        {
            // A negative index falls through the loop and returns null. The index counts only
            // matrix roots, in the order they were added.
            if (index >= matrixCount)
            {
                return null;
            }
            else
            {
                int i = 0;
                for(int j=0; j<projectCollection.Count; j++)
                {
                    if (projectCollection[j].GetRootNode().Item is IMatrix)
                    {
                        if (index == i)
                        {
                            IMatrix mat = (IMatrix)projectCollection[j].GetRootNode().Item;
                            return mat;
                        }
                        else
                        {
                            i = i + 1;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the  specific IMatrix object  based on the name sent (non recursive)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns> 
        public IMatrix GetMatrix(string name)
        {
            for(int i=0; i<projectCollection.Count; i++)
            {
                if (projectCollection[i].GetRootNode().Item  is IMatrix)
                {
                    IMatrix mat = (IMatrix)(projectCollection[i].GetRootNode().Item);
                    // Matching is case-insensitive under the current culture, unlike
                    // GetResult(string) and RemoveMatrix, which compare ordinally.
                    if (mat.GetName().Equals(name,StringComparison.CurrentCultureIgnoreCase))
                    {
                        return mat;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the  specific IMatrix object  based on the internal name sent (non recursive)
        /// </summary>
        /// <param name="internalName"></param>
        /// <returns></returns> 
        public IMatrix GetMatrixByInternalName(string internalName)
        {
            for (int i = 0; i < projectCollection.Count; i++)
            {
                if (projectCollection[i].GetRootNode().Item is IMatrix)
                {
                    IMatrix mat = (IMatrix)(projectCollection[i].GetRootNode().Item);
                    // Only top-level matrix roots are searched; matrices inside results are not
                    // found here.
                    if (mat.GetInternalName() == internalName)
                    {
                        return mat;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get the parent result of a matrix by the internal name specified. This function does not take recursive children into consideration
        /// </summary>
        /// <param name="internalName"></param>
        /// <returns></returns>
        public IResult GetResultOfMatrix(string internalName)
        {
            // Returns the wrapper result whose root item is the matrix, not a nested analysis
            // result.
            for (int i = 0; i < projectCollection.Count; i++)
            {
                if (projectCollection[i].GetRootNode().Item is IMatrix)
                {
                    IMatrix mat = (IMatrix)(projectCollection[i].GetRootNode().Item);
                    if (mat.GetInternalName() == internalName)
                    {
                        return projectCollection[i];
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the IResult object at the specified index (non recursive)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IResult GetResult(int index)
        {
            if (index >= resultCount)
            {
                return null;
            }
            else
            {
                int i = 0;
                for (int j = 0; j < projectCollection.Count; j++)
                {
                    if (projectCollection[j].GetRootNode().Item is IResult)
                    {
                        if (index == i)
                        {
                            // Returns the wrapper itself, not the nested IResult held in its root
                            // node.
                            IResult result = (IResult)projectCollection[j];
                            return result;
                        }
                        else
                        {
                            i = i + 1;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the specific IResult object based on the name sent(non recursive). 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IResult GetResult(string name)
        {
            for (int i = 0; i < projectCollection.Count; i++)
            {
                if (projectCollection[i].GetRootNode().Item is IResult)
                {
                    IResult result = projectCollection[i];
                    if (result.GetName() == name)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

       /// <summary>
       /// Returns Iresult based on the internal name sent 
       /// </summary>
       /// <param name="internalname"></param>
       /// <returns></returns>
        public IResult GetResultByInternalName(string internalname)
        {
            for (int i = 0; i < projectCollection.Count; i++)
            {
                if (projectCollection[i].GetRootNode().Item is IResult)
                {
                    IResult result = projectCollection[i];
                    if (result.GetInternalName() == internalname)
                    {
                        return result;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Sets the metadata information in the project file
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetMetadata(string key, string value)
        {
            if (metaData == null)
            {
                metaData = new  Dictionary<string,string>();
            }
            // A null or empty key is ignored silently. A null value is allowed and is written as
            // an empty attribute by GetXML.
            if ((key != null) && (key != string.Empty))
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
        /// Gets the metadata information in the project file
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetMetadata(string key)
        {
            // Throws if Close has not been called but metaData is null; in practice the
            // constructor always creates the dictionary.
            if ((key != null) && (key != string.Empty) && metaData.ContainsKey(key))
            {
                return metaData[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the metadata information in the project file
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetAllMetadata()
        {
            // Returns the live dictionary, so callers' changes alter the project's metadata
            // directly.
            return metaData;
        }

        /// <summary>
        /// Removes the metadata information in the project file
        /// </summary>
        /// <param name="key"></param>
         /// <returns></returns>
        public bool RemoveMetadata(string key)
        {
            if ((key != null) && (key != string.Empty) && metaData.ContainsKey(key))
            {
                metaData.Remove(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the project name
        /// </summary>
        /// <param name="projectName"></param>
        public void SetName(string projectName)
        {
            // A null or empty name leaves the current name unchanged.
            if (projectName != null && projectName != string.Empty)
            {
                name = projectName;
            }
        }
        /// <summary>
        /// Gets the project name
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return this.name;
        }
         
        /// <summary>
        /// Removes an  IMatrix object  from the root node plus sub nodes based on the name sent (non recursive)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool RemoveMatrix(string name)
        {
            for (int i = 0; i < projectCollection.Count; i++)
            {
                if (projectCollection[i].GetRootNode().Item is IMatrix)
                {
                    IMatrix mat = (IMatrix)(projectCollection[i].GetRootNode().Item);
                    // Only the first top-level matrix with this exact name is removed, and the
                    // counter is decremented with it.
                    if (mat.GetName() == name)
                    {
                        projectCollection.RemoveAt(i);
                        matrixCount = matrixCount - 1;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes an IResult object from the project based on the name sent(non recursive)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool RemoveResult(string name)
        {
            for (int i = 0; i < projectCollection.Count; i++)
            {
                if (projectCollection[i].GetRootNode().Item is IResult)
                {
                    IResult result = projectCollection[i];
                    if (result.GetName() == name)
                    {
                        projectCollection.RemoveAt(i);
                        resultCount = resultCount - 1;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// does signed protect
        /// </summary>
        /// <param name="password"></param>
        public void SignProtect(string password)
        {
        }
        /// <summary>
        /// Does encryption in the project file
        /// </summary>
        /// <param name="key"></param>
        public void EncryptProtect(string key)
        {
        }
        /// <summary>
        /// Loads the project
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool Load(string fileName)
        {
            return false;
        }

        /// <summary>
        /// Load the password protected project.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Load(string fileName, string password) 
        {
            return false;
        }

        /// <summary>
        /// Gets the XML content in the project file loaded.
        /// </summary>
        /// <returns></returns>
        public string GetXML()
        {
            // Writes into memory and then reads the stream back from the start. The reader
            // auto-detects the UTF-8 byte order mark, so it is not included in the returned text.
            using (MemoryStream ms = new MemoryStream())
            using (XmlTextWriter Xwriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8))
            {
                Xwriter.Indentation = 4;
                Xwriter.Formatting = Formatting.Indented;
                Xwriter.WriteStartDocument();
                Xwriter.WriteStartElement("project");
                AddAtribute(Xwriter, "name", name);
                AddAtribute(Xwriter, "matrixcount", matrixCount);
                AddAtribute(Xwriter, "modelcount", resultCount);
           
                // The type and datatype attributes come from the shared Xutility setting, not from
                // anything stored in this instance.
                AddAtribute(Xwriter, "type", (int)Xutility.ProjectType);
               
                if (Xutility.ProjectType == Xutility.FileType.File)
                {
                    AddAtribute(Xwriter, "datatype", 0);
                }

                Xwriter.WriteStartElement("metadata");
                // Each metadata key becomes an attribute name, so a key that is not a valid XML
                // name makes the writer throw.
                foreach (KeyValuePair<string, string> item in metaData)
                {
                    if (item.Value == null)
                    {
                        AddAtribute(Xwriter, item.Key, string.Empty);
                    }
                    else
                    {
                        AddAtribute(Xwriter, item.Key, item.Value);
                    }
                }
                
                Xwriter.WriteEndElement();


                Xwriter.WriteEndElement();
                Xwriter.WriteEndDocument();
                // Flush must come before reading the stream back, or the buffered XML would be
                // missing from the result.
                Xwriter.Flush();
                string line;
                using (StreamReader reader = new StreamReader(ms, System.Text.Encoding.UTF8, true))
                {
                    ms.Seek(0, SeekOrigin.Begin);
                    line = reader.ReadToEnd();
                    reader.Close();
                }
                return line;
            }
        }

        void AddAtribute(XmlWriter Xwriter, string key, object value)
        {
            Xwriter.WriteStartAttribute(key);
            Xwriter.WriteValue(value);
            Xwriter.WriteEndAttribute();
        }

        public bool IsValidSignature()
        {
            return false;
        }

        /// <summary>
        /// Closes the project
        /// </summary>
        /// <returns></returns>
        /// 
        public void Close()
        {
            // The counters are not reset here, so after Close GetMatrixCount and GetResultCount
            // still report the old totals while the lookups find nothing.
            metaData.Clear();
            projectCollection.Clear();
        }


    }
}
