/*
 * Edits a three-component vector blueprint variable as an X/Y/Z triplet. When the base class
 * commits the three floats, they are written back as one Vector3 directly to the variable's Value,
 * not through the document's command stack.
 */
using System.Drawing;

using DortaLor;
using UiLibrary.Styles;
using BelraLor;

using Rectangle = System.Drawing.Rectangle;

namespace Genome.AnimEditor.Controls.AnimationPreviewEditor
{
    internal sealed class Vector3PropertyListItem : TripletPropertyListItem
    {
        #region Constructors
        public Vector3PropertyListItem(PropertyList owner, AnimationBlueprintVector3Variable variable)
            : base(owner, variable, @"X", @"Y", @"Z")
        {

        }
        #endregion

        #region Overrides

        protected override void OnCommitValue(float x, float y, float z)
        {
            ((AnimationBlueprintVector3Variable)Variable).Value = new Vector3(x, y, z);
        }
        #endregion //Overrides
    }
}
