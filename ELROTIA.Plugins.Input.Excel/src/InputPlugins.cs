/*
 * Defines a callback signature that passes a sender and an integer sheet number.
 */
using System.Windows.Forms;


namespace ELROTIA.Plugins.Input
{
    public delegate void SheetChangedHandler(object sender, int sheetNumber);


    
}
