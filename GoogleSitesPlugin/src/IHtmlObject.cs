using System;

namespace GoogleSitesPlugin.GSites
{
    /// <summary>
    /// Base class for a object that supports a visitor paradigm
    /// in creating an html document.
    /// </summary>
    public abstract class IHtmlObject
    {
        /// <summary>
        /// Private method responsible for the core actions in visiting and building the content
        /// of an html document
        /// </summary>
        /// <param name="visitor">HtmlVisitor that is being used (passed by object, but assumes single threaded write access internally)</param>
        /// <returns>True if a valid html document was built (all open nodes returned to their original state)
        /// <br /> or
        /// False if there was a problem building the document</returns>
        protected abstract bool HtmlVisit (HtmlVisitor visitor);

        /// <summary>
        /// The name of the page's parent on google sites
        /// </summary>
        public virtual string ParentPageName { get; }

        /// <summary>
        /// The name of the page on google sites
        /// </summary>
        public virtual string PageName { get; }

        /// <summary>
        /// The title of the page on google sites
        /// </summary>
        public virtual string PageTitle { get; }

        /// <summary>
        /// Start the visiting process
        /// </summary>
        /// <param name="visitor">Visitor to use to visit this elements children</param>
        /// <returns>True if built document is valid; otherwise False</returns>
        public bool Visit (HtmlVisitor visitor)
        {
            // Pre and post visits always run even if HtmlVisit fails, so the open elements they
            // manage are still closed.
            bool result = true;
            HtmlPreVisit(visitor);
            result &= HtmlVisit(visitor);
            HtmlPostVisit(visitor);
            // The result also depends on the visitor being back at the root, which catches an
            // unbalanced Enter/Leave inside HtmlVisit.
            return result && visitor.IsValid;
        } // End Func Visit

        /// <summary>
        /// Do work that needs to be done before visiting the content of the page
        /// when generating an html document
        /// </summary>
        /// <param name="visitor">Visitor object used to visit the document.</param>
        protected void HtmlPreVisit (HtmlVisitor visitor)
        {
            // Builds an Atom entry of kind webpage; the namespace attributes are set directly on
            // the node since they are fixed values.
            visitor.EnterElement("entry");
            visitor.CurrentNode.SetAttributeValue("xmlns", "http://www.w3.org/2005/Atom");
            visitor.CurrentNode.SetAttributeValue("xmlns:sites", "http://schemas.google.com/sites/2008");

            visitor.EnterElement("category");
            visitor.CurrentNode.SetAttributeValue("scheme", "http://schemas.google.com/g/2005#kind");
            visitor.CurrentNode.SetAttributeValue("term", "http://schemas.google.com/sites/2008#webpage");
            visitor.CurrentNode.SetAttributeValue("label", "webpage");
            visitor.LeaveElement(); // category

            visitor.EnterElement("title");
            // PageTitle is assigned through SetInnerHTML, which entitizes it.
            visitor.SetInnerHTML(PageTitle);
            visitor.LeaveElement(); // title

            visitor.EnterElement("content");
            visitor.CurrentNode.SetAttributeValue("type", "xhtml");
            visitor.EnterElement("div");
            // Leaves two elements open (content and div); HtmlVisit writes page content inside the
            // div and HtmlPostVisit closes both.
            visitor.CurrentNode.SetAttributeValue("xmlns", "http://www.w3.org/1999/xhtml");
            // LeaveElement not called here - HtmlVisit and HtmlPostVisit methods will deal with their and our own child objects.
        } // End Method HtmlPreVisit

        /// <summary>
        /// Do work that needs to be done after visiting content in the page when
        /// generating an html document
        /// </summary>
        /// <param name="visitor">Visitor object used to visit the document</param>
        protected void HtmlPostVisit (HtmlVisitor visitor)
        {
            // Must close exactly the div and content opened in HtmlPreVisit; if HtmlVisit left
            // nodes open, these calls close the wrong elements and IsValid turns false.
            visitor.LeaveElement(); //div
            visitor.LeaveElement(); // content
            // The page name follows content inside the entry, converted to URL form.
            visitor.EnterElement("sites:pageName");
            visitor.SetInnerHTML(GSitesUtility.PageNameToURLFormat(this.PageName));
            visitor.LeaveElement(); // sites:pageName
            visitor.LeaveElement(); // entry
        } // End Method HtmlPostVisit
    } // End Class IHtmlObject
}
