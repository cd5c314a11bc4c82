/*
 * Holds a project's results and matrices, reached by index, by display name or by internal name,
 * alongside string metadata, a project name and an appended log. A project loads from a file with
 * or without a password, renders as XML, can be signed or encrypted, checks its signature and
 * closes.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public interface IProject
    {
        #region Results
        Int32 GetResultCount();

        IResult GetResult(Int32 index);

        IResult GetResult(string resultName);

        IResult GetResultByInternalName(String internalname);
        #endregion

        #region Matrices
        Int32 GetMatrixCount();

        IMatrix GetMatrix(Int32 matrixIndex);

        IMatrix GetMatrix(String name);

        /// <summary>
        /// Uses the unique handle set through IMatrix.SetInternalName rather than the display name.
        /// </summary>
        IMatrix GetMatrixByInternalName(String internalName);

        IResult GetResultOfMatrix(String internalName);
        #endregion

        #region Meta-data
        void SetMetadata(String key, String value);

        String GetMetadata(String key);

        Dictionary<String, String> GetAllMetadata();

        Boolean RemoveMetadata(String key);
        #endregion

        #region 
        void SetName(String projectName);

        String GetName();
        #endregion

        void AddResult(IResult result);

        Boolean RemoveResult(String resultName);

        void SignProtect(String password);

        void EncryptProtect(String key);

        Boolean RemoveMatrix(String matrixName);

        Boolean Load(String fileName);

        Boolean Load(String fileName, String password);

        String GetXML();

        Boolean IsValidSignature();

        void AppendLog(string log);

        void Close();
    }
}
