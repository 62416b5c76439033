using HtmlAgilityPack;

namespace GoogleSitesPlugin.GSites
{
    /// <summary>
    /// Utiltity class to create a html document using a visitor/visitable pattern.
    /// This class allows you to build an html document programatically
    /// and constructs it in a safe way
    /// </summary>
    public class HtmlVisitor
    {
        /// <summary>
        /// Constructor to create an instance of the visitor with HtmlDocument as the target document
        /// </summary>
        /// <param name="document">The HtmlDocument for object to write to</param>
        internal HtmlVisitor (HtmlDocument document)
        {
            // Starts at the document root, which is the only position where IsValid is true.
            this.Document = document;
            this.CurrentNode = document.DocumentNode;
        } // End Constructor HtmlVisitor

        /// <summary>
        /// The html document associated with the visitor
        /// </summary>
        internal HtmlDocument Document { get; private set; }

        /// <summary>
        /// The current node that we are visiting in the html document
        /// </summary>
        public HtmlNode CurrentNode { get; private set; }

        /// <summary>
        /// Is the current state of the visitor "safe" and complete. This will be true
        /// only when we return to the document root node (effectively after entering and leaving elements)
        /// </summary>
        internal bool IsValid { get { return this.CurrentNode == this.Document.DocumentNode; } }

        /// <summary>
        /// Create a child element with the name of elementName
        /// </summary>
        /// <param name="elementName">The String name of the element to enter</param>
        public void EnterElement (string elementName)
        {
            // The new element becomes the current node, so each EnterElement must be paired with a
            // LeaveElement for the walk to end back at the root.
            HtmlNode new_node = this.Document.CreateElement(elementName);
            this.CurrentNode.AppendChild(new_node);
            this.CurrentNode = new_node;
        } // End Method EnterElement

        /// <summary>
        /// Leave the current children node context and go up one level in the html document
        /// </summary>
        /// <returns>True: if it was a valid transition up (not above the document root node) otherwise <br />
        /// False: Returned if you attempt to move up above the root node</returns>
        public bool LeaveElement ()
        {
            // The document root has no parent, so an extra LeaveElement stops there and returns
            // false instead of throwing.
            if (this.CurrentNode.ParentNode != null)
            {
                this.CurrentNode = this.CurrentNode.ParentNode;
                return true;
            } // End if null check

            return false;
        } // End Method LeaveElement

        /// <summary>
        /// Set the attribute value of the current node
        /// </summary>
        /// <param name="name">String name of the attribute to set</param>
        /// <param name="value">Object value of the attribute to set.  Object will be converted
        /// to a string with "ToString()" see .NET documentation on formatting / overriding ToString for more help</param>
        public void SetAttributeValue (string name, object value)
        {
            // Throws NullReferenceException when value is null; callers must pass a non-null
            // object.
            this.CurrentNode.SetAttributeValue(name, value.ToString());
        } // End Method SetAttributeValue

        /// <summary>
        /// Set the inner InnerHTML value of the current node.
        /// This will convert reserved &lt; and &gt; characters to their html entities.
        /// Valid html values like &lt;a href="http://www.google.com">Some Text>&lt;/a> are still possible
        /// using this method to set inner html value.
        /// </summary>
        /// <param name="value">The string value to set for the inner html of the current node</param>
        public void SetInnerHTML (string value)
        {
            // Entitizes the text before assigning it, unlike assigning InnerHtml directly, so
            // reserved characters in page names are escaped.
            this.CurrentNode.InnerHtml = HtmlAgilityPack.HtmlEntity.Entitize(value, false, true);
        } // End Method SetInnerHTML

        /// <summary>
        /// Static member defining the html default font face
        /// </summary>
        public static string s_DefaultFontFace = "verdana, sans-serif";
    } // End Class HtmlVisitor
}
