// Stand-in for the mshtml COM interop assembly, which no registry serves: COM declarations of just
// the members the app calls, with the interface ids and dispatch ids of the Windows SDK's mshtml
// headers. Calls go through IDispatch, so the browser's own document answers them.
namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLStyle
    {
        [DispId(-2147413102)]
        string overflow { get; set; }
    }

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        [DispId(-2147418104)]
        IHTMLElement parentElement { get; }

        [DispId(-2147418038)]
        IHTMLStyle style { get; }

        [DispId(-2147417611)]
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
    }

    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        [DispId(1004)]
        IHTMLElement body { get; }

        [DispId(1012)]
        string title { get; set; }
    }

    /// <summary>
    /// The document's dispatch interface (DispHTMLDocument), which the browser's document implements.
    /// </summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(HTMLDocumentClass))]
    public interface HTMLDocument : IHTMLDocument2
    {
        [DispId(1075)]
        IHTMLElement documentElement { get; }
    }

    [ComImport, Guid("25336920-03F9-11CF-8FD0-00AA00686F13")]
    public class HTMLDocumentClass
    {
    }
}
