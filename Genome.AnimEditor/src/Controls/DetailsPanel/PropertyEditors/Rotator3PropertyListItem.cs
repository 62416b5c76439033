/*
 * Inline editor for Rotator3Property values, registered through the attribute and shown as three
 * fields labelled Pitch, Yaw and Roll by the triplet base class. A commit builds a Rotator3 from
 * the three numbers and runs it as a command on the current document. When the item is bound to a
 * blueprint resource variable, the command changes that variable instead of the property.
 */
using Genome.DataModel.Property;
using System.Windows.Forms;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors;
using Genome.AnimEditor.Commands;
using DortaLor;
using Genome.AnimEditor.Attributes;
using BelraLor;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType( typeof( Rotator3Property ) )]
    internal sealed class Rotator3PropertyListItem : TripletPropertyListItem
    {
        #region Constructors

        public Rotator3PropertyListItem( PropertyValuesListControl parent, Rotator3Property property )
            : base( parent, property, "Pitch", "Yaw", "Roll" )
        {
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// x, y and z arrive in the label order given to the base constructor, so they map to
        /// pitch, yaw and roll.
        /// </summary>
        protected override void OnCommitValue( float x, float y, float z )
        {
            if( AnimationBlueprintResourceVariable != null )
            {
                // The bound variable must be a Rotator3 variable; any other kind makes this cast
                // throw.
                AnimationBlueprintRotator3Variable variable =
                    (AnimationBlueprintRotator3Variable)AnimationBlueprintResourceVariable;
                parent.Owner.CurrentDocument.Commands.Do(
                   new ModifyBlueprintResourceRotator3VariableCommand( variable, new Rotator3( x, y, z ) ) );
            }
            else
            {
                // The change runs through the document's Commands.Do instead of being assigned
                // directly to the property.
                parent.Owner.CurrentDocument.Commands.Do( new ModifyRotator3PropertyCommand(
                    (Rotator3Property)property, new Rotator3( x, y, z ) ) );
            }
        }

        #endregion
    }
}
