/*
 * Abstract base for property editors that edit a value as text in a TextBox laid over the item. A
 * click creates the box, shows it in the parent list, fills it with the bound variable's text or
 * the property's string value, and selects it all. Enter or Tab hands the text to the subclass
 * through OnTextCommited and closes the box. Escape closes it without committing, and losing
 * focus, or disposing the item, removes it. Subclasses can filter single keystrokes with
 * IsValidKey and the whole text with IsValidText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Genome.AnimEditor.Menus;
using UiLibrary.Styles;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors;
using BelraLor.Property;
using UiLibrary.Properties;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    internal abstract class TextPropertyListItem : PropertyListItem
    {
        #region Constructors

        /// <summary>
        /// textMaxLength becomes the TextBox MaxLength and defaults to 100 characters.
        /// </summary>
        protected TextPropertyListItem( PropertyValuesListControl parent, Property property,
            int textMaxLength = 100 )
            : base( parent, property )
        {
            this.textMaxLength = textMaxLength;
        }

        #endregion

        #region Methods

        protected abstract void OnTextCommited( string text );

        public override void OnClick( Point location )
        {
            CreateTextBox();

            textBox.ContextMenuStrip = new TextBoxContextMenu( textBox );
            parent.ShowControl( textBox );

            // When the item is bound to a blueprint resource variable, that variable's text is
            // edited instead of the property value.
            textBox.Text = AnimationBlueprintResourceVariable != null ? AnimationBlueprintResourceVariable.Text :
                property.ValueAsString;
            textBox.Focus();
            // Selecting everything after focusing means the first keystroke replaces the old
            // value.
            textBox.SelectAll();

            // A named method is used here, not a lambda, so DeleteTextBox can unsubscribe it
            // again.
            textBox.LostFocus += LostFocus;
            textBox.PreviewKeyDown += ( sender, args ) =>
            {
                // PreviewKeyDown is used because Tab normally moves focus and never reaches
                // KeyDown; both Return and Tab commit.
                if( args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab )
                {
                    OnTextCommited( textBox.Text );
                    parent.RemoveControl( textBox );
                }
                else if( args.KeyCode == Keys.Escape )
                {
                    parent.RemoveControl( textBox );
                }
            };

            textBox.KeyPress += ( sender, args ) =>
            {
                if( !IsValidKey( args.KeyChar ) )
                {
                    // Marking the event handled drops the character before it reaches the text.
                    args.Handled = true;
                }
            };

            textBox.TextChanged += ( sender, args ) =>
            {
                if( !IsValidText( textBox.Text ) )
                {
                    // Undo rolls back the last edit, so text that fails validation, such as a
                    // paste, is reverted as a whole.
                    textBox.Undo();
                }
            };
        }

        protected virtual bool IsValidKey( char keyChar )
        {
            return true;
        }

        protected virtual bool IsValidText( string text )
        {
            return true;
        }

        private void LostFocus( object sender, EventArgs args )
        {
            DeleteTextBox();
        }

        public override void Dispose()
        {
            DeleteTextBox();
            base.Dispose();
        }

        /// <summary>
        /// The null guard lets this run from both the focus-loss handler and Dispose without
        /// removing the control twice, and clearing the field stops OnBoundsChanged from moving a
        /// box that is gone.
        /// </summary>
        private void DeleteTextBox()
        {
            if( textBox == null )
            {
                return;
            }

            textBox.LostFocus -= LostFocus;
            parent.RemoveControl( textBox );
            textBox = null;
        }

        protected override void OnBoundsChanged()
        {
            // Keeps an open editor box aligned with the item when the list relayouts while
            // editing.
            if( textBox != null )
            {
                textBox.Bounds = Bounds;
            }
        }

        private void CreateTextBox()
        {
            textBox = new TextBox();
            textBox.BackColor = StyleManager.CurrentStyle.AttributeBackColor;
            textBox.ForeColor = StyleManager.CurrentStyle.SelectedTextForeColor;
            textBox.BorderStyle = BorderStyle.FixedSingle;
            // AutoSize is turned off so the box takes the item's height from Bounds instead of a
            // height set by the font.
            textBox.AutoSize = false;
            textBox.Bounds = Bounds;
            textBox.MaxLength = textMaxLength;
            textBox.TextAlign = HorizontalAlignment.Left;
            textBox.Font = new Font( "Segoe UI", 8 );
        }

        #endregion
        
        #region Fields

        private TextBox textBox;
        private readonly int textMaxLength;

        #endregion
    }
}
