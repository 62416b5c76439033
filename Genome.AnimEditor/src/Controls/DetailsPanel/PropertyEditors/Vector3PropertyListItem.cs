/*
 * A Vector3 editor row built on the triplet editor, with the labels X, Y and Z. When a changed
 * triple is committed, it packs the three floats into a Vector3 and issues a modify command. The
 * command targets the attached blueprint Vector3 variable when one is set, otherwise the Vector3
 * property.
 */
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.DataModel.Property;
using BelraLor;
using UiLibrary.Documents;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType(typeof(Vector3Property))]
    internal sealed class Vector3PropertyListItem : TripletPropertyListItem
    {
        #region ctor

        public Vector3PropertyListItem(PropertyValuesListControl parent, Vector3Property property) : base(parent, property, "X", "Y", "Z")
        {
        }

        #endregion

        #region Overrides
        
        protected override void OnCommitValue(float x, float y, float z)
        {
            if (AnimationBlueprintResourceVariable != null)
            {
                // Throws if the attached variable is not a Vector3 variable.
                var variable = (DortaLor.AnimationBlueprintVector3Variable)AnimationBlueprintResourceVariable;
                parent.Owner.CurrentDocument.Commands.Do(new ModifyBlueprintResourceVector3VariableCommand(variable, new Vector3(x, y, z)));
            }
            else
            {
                parent.Owner.CurrentDocument.Commands.Do(new ModifyVector3PropertyCommand((Vector3Property)property, new Vector3(x, y, z)));
            }
        }

        #endregion
    }
}
