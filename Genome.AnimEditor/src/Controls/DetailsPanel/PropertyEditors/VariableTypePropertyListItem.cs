/*
 * Combo-box editor for a variable's type. Each type name is drawn with a coloured square swatch,
 * both in the drop-down list and in the closed item. The swatch colour comes from a static table
 * keyed by display name, which the first instance fills. Choosing a different type looks for graph
 * nodes that use the variable, asks for confirmation if any exist, then runs
 * ModifyVariableTypePropertyCommand on the current document. Failures are reported through the
 * tool framework's message service and are not rethrown.
 */
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Attributes;
using Genome.AnimEditor.Commands;
using Genome.AnimEditor.Documents;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.Property;
using Genome.DataModel.Variables;
using System;
using System.Collections.Generic;
using System.Drawing;
using EditorFramework;
using UiLibrary.Styles;
using UiLibrary.Properties;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    [PropertyType( typeof( VariableTypeProperty ) )]
    internal sealed class VariableTypePropertyListItem : ComboBoxPropertyListItem
    {
        private VariableTypeProperty VariableTypeProperty
        {
            get { return (VariableTypeProperty)property; }
        }

        public VariableTypePropertyListItem( PropertyValuesListControl parent, VariableTypeProperty property )
            : base( parent, property, true )
        {
            // The table is static and shared, so only the first instance fills it; without this
            // check later instances would hit duplicate-key exceptions from Add.
            if( displayNamesToColors.Any() )
            {
                return;
            }

            // Keys must match the combo item text and property.ValueAsString exactly, because both
            // drawing methods index the table directly and a name that is missing throws
            // KeyNotFoundException. Every swatch uses alpha 196, so it is partly transparent.
            displayNamesToColors.Add( "String", Color.FromArgb( 196, 255, 0, 213 ) );
            displayNamesToColors.Add( "FixedString", Color.FromArgb( 196, 233, 58, 133 ) );
            displayNamesToColors.Add( "Integer", Color.FromArgb( 196, 62, 228, 207 ) );
            displayNamesToColors.Add( "Float", Color.FromArgb( 196, 193, 255, 101 ) );
            displayNamesToColors.Add( "Boolean", Color.FromArgb( 196, 181, 0, 0 ) );
            displayNamesToColors.Add( "Vector3", Color.FromArgb( 196, 245, 195, 25 ) );
            displayNamesToColors.Add( "Rotator3", Color.FromArgb( 196, 161, 180, 255 ) );
            displayNamesToColors.Add( "Animation Sequence", Color.FromArgb( 196, 0, 166, 240 ) );
            displayNamesToColors.Add( "Short Name Reference", Color.FromArgb( 196, 91, 124, 238 ) );
        }

        protected override void OnValueCommited( object value )
        {
            var valueAsType = (Type)value;
            // Choosing the type already set does nothing, so no prompt and no command.
            if( valueAsType != VariableTypeProperty.Value )
            {
                var currentDocument = parent.Owner.CurrentDocument;
                // The property's owner must be a Variable; the query compares graph nodes against
                // it.
                var prevVariable = (Variable)property.Owner;

                // Searches every graph under Graphs.Descendants for variable nodes bound to this
                // variable; the query is deferred and runs at the Any call below.
                var graphItems =
                    from graph in currentDocument.AnimationBlueprint.Graphs.Descendants
                    from item in graph.Items
                    where item is IVariableNode && ( (IVariableNode)item ).Variable == prevVariable
                    select item;

                if( graphItems.Any() )
                {
                    // The prompt appears only when dependent nodes exist; answering No returns
                    // before anything changes.
                    if( MessageBox.Show( "Dependent graph nodes will be recreated! Do you confirm?", "Warning",
                        MessageBoxButtons.YesNo ) == DialogResult.No )
                    {
                        return;
                    }
                }

                // Both building and running the command sit inside the try, so a failure in either
                // posts an error with the message and stack trace. If no message service is set,
                // the null-conditional call drops it silently.
                try
                {
                    var command = new ModifyVariableTypePropertyCommand( currentDocument.AnimationBlueprint, VariableTypeProperty, valueAsType );
                    currentDocument.Commands.Do( command );
                }
                catch( Exception ex )
                {
                    AlnoTix.ToolFramework.Instance.MessageService?.PostErrorMessage( string.Format(
                        "Can't modify variable type property.\nDetailed message:\n{0}\nStack trace:\n{1}",
                        ex.Message, ex.StackTrace ) );
                }
            }
        }

        protected override void OnComboBoxDrawItem( System.Windows.Forms.ComboBox comboBox, DrawItemEventArgs drawItemEventArgs )
        {
            // A negative index means there is no item to draw, and indexing Items with it would
            // throw.
            if( drawItemEventArgs.Index < 0 )
            {
                return;
            }

            if( ( drawItemEventArgs.State & DrawItemState.Selected ) == DrawItemState.Selected )
            {
                using( SolidBrush brush = new SolidBrush( StyleManager.CurrentStyle.CheckBoxSelectedBackColor ) )
                {
                    drawItemEventArgs.Graphics.FillRectangle( brush, drawItemEventArgs.Bounds );
                }
            }
            else
            {
                using( SolidBrush brush = new SolidBrush( comboBox.BackColor ) )
                {
                    drawItemEventArgs.Graphics.FillRectangle( brush, drawItemEventArgs.Bounds );
                }
            }

            // The text starts Bounds.Height + 1 pixels in, leaving a square slot for the swatch:
            // with an item 16 px high at X = 0, the swatch covers x 1 to 15 (14 px wide) and the
            // text begins at x 17.
            string itemText = comboBox.GetItemText( comboBox.Items[ drawItemEventArgs.Index ] );
            using( SolidBrush brush = new SolidBrush( comboBox.ForeColor ) )
            {
                drawItemEventArgs.Graphics.DrawString( itemText, drawItemEventArgs.Font, brush,
                    new PointF( drawItemEventArgs.Bounds.X + drawItemEventArgs.Bounds.Height + 1,
                    drawItemEventArgs.Bounds.Y ) );
            }
            
            using( SolidBrush brush = new SolidBrush( displayNamesToColors[ itemText ] ) )
            {
                drawItemEventArgs.Graphics.FillRectangle( brush, drawItemEventArgs.Bounds.X + 1, 
                    drawItemEventArgs.Bounds.Top + 1, drawItemEventArgs.Bounds.Height - 2,
                    drawItemEventArgs.Bounds.Height - 2 );
            }
        }

        /// <summary>
        /// Paints the closed item by hand: background, a separator line of width ItemMargin along
        /// the bottom, the current type name, a colour swatch, and a drop-down arrow when the item
        /// is editable. Nothing is drawn while Bounds is empty.
        /// </summary>
        public override void Draw( Graphics graphics )
        {
            if( !Bounds.IsEmpty )
            {
                using( Pen pen = new Pen( StyleManager.CurrentStyle.AttributeSeparatorColor, ItemMargin ) )
                {
                    using( SolidBrush brush = new SolidBrush( StyleManager.CurrentStyle.AttributeBackColor ) )
                    {
                        graphics.FillRectangle( brush, Bounds );
                    }
                    graphics.DrawLine( pen, Bounds.Left, Bounds.Bottom, Bounds.Right - 1, Bounds.Bottom );

                    using( Font font = new Font( "Segoe UI", 8 ) )
                    {
                        using( SolidBrush textBrush = new SolidBrush( StyleManager.CurrentStyle.TextForeColor ) )
                        {
                            using( StringFormat format = new StringFormat
                            {
                                Alignment = StringAlignment.Near,
                                LineAlignment = StringAlignment.Near,
                                Trimming = StringTrimming.EllipsisCharacter,
                                FormatFlags = StringFormatFlags.LineLimit
                            } )
                            {
                                // The text box area is shifted right by one item height to clear
                                // the swatch: Bounds (0, 20, 200, 18) gives a rectangle at x 18, y
                                // 21, 182 wide and 18 high, and ellipsis trimming shortens names
                                // that do not fit.
                                RectangleF rect = new RectangleF( Bounds.X + Bounds.Height, Bounds.Y + 1,
                                    Bounds.Width - Bounds.Height, Bounds.Height );

                                graphics.DrawString( property.ValueAsString, font, textBrush, rect, format );
                            }
                        }
                    }
                }
                // The swatch here is Height - 3 square, inset one pixel: an item 18 px high gets a
                // 15 px square at Left + 1, Top + 1.
                using( SolidBrush brush = new SolidBrush( displayNamesToColors[ property.ValueAsString ] ) )
                {
                    graphics.FillRectangle( brush, Bounds.Left + 1, Bounds.Top + 1, Bounds.Height - 3,
                        Bounds.Height - 3 );
                }

                if( !ReadOnly )
                {
                    // The arrow is placed at Bounds.Width minus the arrow image width, flush with
                    // the right side, and is left out for read-only items.
                    graphics.DrawImage( Resources.DownArrow, new Point( Bounds.Width - Resources.DownArrow.Width,
                        Bounds.Top ) );
                }
            }
        }

        /// <summary>
        /// Shared by all instances, keyed by type display name, and filled once by the first
        /// constructor call.
        /// </summary>
        private static readonly Dictionary<string, Color> displayNamesToColors = new Dictionary<string, Color>();
    }
}
