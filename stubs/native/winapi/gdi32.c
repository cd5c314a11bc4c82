/* Stand-in for gdi32.dll (Windows) under Mono on Linux, built as libgdi32.so.
 * Only the functions the program declares (ClipBoardHelper in ELROTIA.Plugins.MatrixViewer.Plots, metafile to clipboard):
 *   CopyEnhMetaFile    returns no copy, so the caller skips the clipboard
 *   DeleteEnhMetaFile  deletes nothing: the handle belongs to libgdiplus' Metafile here */
void *CopyEnhMetaFile(void *source, const char *file_name) { return 0; }
int DeleteEnhMetaFile(void *metafile) { return 0; }
