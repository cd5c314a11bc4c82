using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Tab control that displays an IResult. It can offer several views and adds its own menu when
    /// active.
    /// </summary>
    public interface IResultViewer
    {
        /// <summary>
        /// Set Result for analysis.
        /// </summary>
        /// <param name="result">IResult object that contiains result matrix and tabulated values.</param>
        /// <returns></returns>
        Boolean SetResult(IResult result);

        /// <summary>
        /// Get Result
        /// </summary>
        /// <returns></returns>
        IResult GetResult();

        /// <summary>
        /// Get name of the viewer.
        /// </summary>
        /// <returns></returns>
        String GetName();

        /// <summary>
        /// Refresh outputs
        /// </summary>
        void Refresh();

        /// <summary>
        /// Set active view from viewer options;
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        Boolean SetActiveView(Int32 option);

        /// <summary>
        /// Get list of options of the viewer.
        /// </summary>
        /// <returns></returns>
        String[] GetViewerOptions();

        /// <summary>
        /// Return the index of the active view
        /// </summary>
        /// <returns></returns>
        Int32 GetActiveView();

        /// <summary>
        /// Stores any tab data as an untyped object. Callers cast the value returned by GetTabInfo.
        /// </summary>
        void SetTabInfo(Object tabInfo);

        Object GetTabInfo();

        /// <summary>
        /// Called when the viewer becomes the active tab. LostFocus is its counterpart when the tab
        /// is left.
        /// </summary>
        void GotFocus();

        void LostFocus();

        /// <summary>
        /// Adds the viewer's own menu entries. RemoveMenu takes them away again.
        /// </summary>
        void AddMenu();

        void RemoveMenu();

        /// <summary>
        /// Marked indices for each dimension, one list per dimension.
        /// </summary>
        List<Int32>[] GetMarkedList();
    }
}
