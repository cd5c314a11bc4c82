// Stands in for the Windows-only COM interop assembly Microsoft.mshtml (Internet Explorer's document model):
// only the interfaces the help window (Oblevex's HelpSearch) casts the WebBrowser's DOM objects to.
// Mono's WebBrowser objects do not implement them, so those casts fail and the help window skips the highlighting.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);
    }

    public interface HTMLDocument
    {
        IHTMLSelectionObject selection { get; }
    }

    public interface IHTMLSelectionObject
    {
        object createRange();
        void empty();
    }

    public interface IHTMLTxtRange
    {
        void collapse(bool Start);
        bool findText(string String, int count, int Flags);
        void select();
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface IHTMLScriptElement
    {
        string text { get; set; }
    }
}
