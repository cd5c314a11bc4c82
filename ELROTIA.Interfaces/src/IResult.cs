using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Outcome of an analysis. It holds named matrices and a node tree, and keeps a display name
    /// and an internal name separate.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Return matrix associated with the result for the given index
        /// </summary>
        /// <param name="name">Name of Matrix</param>
        /// <returns>Corresponding matrix with name. Return null if name does not match.</returns>
        IMatrix GetMatrix(String name);

        /// <summary>
        /// Return matrix associated with the result for the given index
        /// </summary>
        /// <param name="name">Index of Matrix</param>
        /// <returns>Matrix positioned at index.</returns>
        IMatrix GetMatrix(int index);

        /// <summary>
        /// Returns number of matrix associated with the result
        /// </summary>
        /// <returns></returns>
        int GetMatrixCount();

        /// <summary>
        /// Set or Append meta-data
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void SetMetadata(String key, String value);

        /// <summary>
        /// Gets the Meta data 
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
        /// Removes Meta data
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        Boolean RemoveMetadata(String key);

        /// <summary>
        /// Sets result name
        /// </summary>
        /// <param name="name"></param>
        void SetName(String name);

        /// <summary>
        /// Sets internal name
        /// Use this method ONLY for setting the original internal name of a loaded result file
        /// Calling this method afterwards SetName will cause Name and Internal name be different
        /// </summary>
        /// <param name="internalName"></param>
        void SetInternalName(String internalName);

        /// <summary>
        /// Returns result name
        /// </summary>
        /// <returns></returns>
        String GetName();

        /// <summary>
        /// Returns internal name
        /// </summary>
        /// <returns></returns>
        String GetInternalName();

        /// <summary>
        /// Returns result root node.
        /// </summary>
        /// <returns></returns>
        Node GetRootNode();

        /// <summary>
        /// Sets the child node in the given parent node
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        void AddChildNode(Node parent, Node child);

        /// <summary>
        /// Adds the given node as a root node
        /// Root node must be the very first entry
        /// </summary>
        /// <param name="root"></param>
        void AddRootNode(Node root);

        /// <summary>
        /// Save result as XML file
        /// </summary>
        /// <param name="fileName"></param>
        ErrorType SaveXML(String fileName);

        /// <summary>
        /// The design is kept as an untyped object. Callers cast the value returned by GetDesign to
        /// the type they stored.
        /// </summary>
        void AddDesign(Object des);

        Object GetDesign();

        /// <summary>
        /// Lists the pretreatments applied to the result's data. getExtraInfo asks for extra
        /// detail.
        /// </summary>
        List<String> GetAppliedPretreatments(IApplication appRef, bool getExtraInfo);

        /// <summary>
        /// Returns the widest range as an array of strings.
        /// </summary>
        string[] GetMaximumRange();

        /// <summary>
        /// Links file information to the result. GetFileInfo reads it back.
        /// </summary>
        void SetFileInfo(TFileInfo info);

        TFileInfo GetFileInfo();
    }
}
