/*
 * Defines a link between Boolean sockets. Begin and End hide the base properties and cast the
 * stored ends to Boolean output and input sockets, and Clone copies the link through the copy
 * constructor.
 */
namespace Genome.DataModel.CommonGraph.Links
{
    using BelraLor.Graph;
    using Attributes;
    using Sockets;

    public class BooleanLink : Link
    {
        #region Constructors
        public BooleanLink(Graph graph)
            : base(graph)
        {

        }
        public BooleanLink(BooleanLink link)
            : base(link)
        {

        }
        #endregion
        #region Properties
        public new BooleanOutputSocket Begin
        {
            get
            {
                return (BooleanOutputSocket)base.Begin;
            }
            set
            {
                // Only this typed setter limits what can be assigned; a caller holding the link as
                // a Link can still store any socket through the base property.
                base.Begin = value;
            }
        }
        public new BooleanInputSocket End
        {
            get
            {
                return (BooleanInputSocket)base.End;
            }
            set
            {
                base.End = value;
            }
        }
        #endregion
        #region Methods
        public override Connection Clone()
        {
            return new BooleanLink(this);
        }
        #endregion
    }
}
