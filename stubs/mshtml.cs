// Stand-in for the mshtml COM interop: a small in-memory document with the members the app
// calls, so the code builds and runs where the browser's COM library is missing.
namespace mshtml
{
    using System.Collections.Generic;

    public interface IHTMLStyle
    {
        string overflow { get; set; }
    }

    public interface IHTMLElement
    {
        IHTMLElement parentElement { get; }

        IHTMLStyle style { get; }

        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
    }

    public interface IHTMLDocument2
    {
        string title { get; set; }

        IHTMLElement body { get; }
    }

    public class HTMLStyle : IHTMLStyle
    {
        public string overflow { get; set; }
    }

    public class HTMLElement : IHTMLElement
    {
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
        private readonly HTMLStyle elementStyle = new HTMLStyle();

        public HTMLElement(IHTMLElement parent)
        {
            parentElement = parent;
        }

        public IHTMLElement parentElement { get; private set; }

        public IHTMLStyle style
        {
            get { return elementStyle; }
        }

        /// <summary>
        /// lFlags 1 makes the name case-sensitive, as in the browser.
        /// </summary>
        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1)
        {
            attributes[lFlags == 1 ? strAttributeName : strAttributeName.ToLowerInvariant()] = AttributeValue;
        }
    }

    public class HTMLDocument : IHTMLDocument2
    {
        public HTMLDocument()
        {
            title = string.Empty;
            documentElement = new HTMLElement(null);
            body = new HTMLElement(documentElement);
        }

        public string title { get; set; }

        public IHTMLElement documentElement { get; private set; }

        public IHTMLElement body { get; private set; }
    }
}
