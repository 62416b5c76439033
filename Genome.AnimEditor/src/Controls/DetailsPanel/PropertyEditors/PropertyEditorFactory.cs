/*
 * Finds the editor class for a property type and builds it. On first use, the static constructor
 * scans this assembly for every PropertyListItem subclass carrying a PropertyTypeAttribute and
 * maps the attribute's property type to that subclass. Create then looks up the requested type, or
 * its nearest registered base type, and constructs the editor by reflection, passing the parent
 * list control and the property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Genome.AnimEditor.Attributes;
using BelraLor.Property;
using System.Windows.Forms;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    internal static class PropertyEditorFactory
    {
        #region Constructors

        static PropertyEditorFactory()
        {
            typeEditorsDictionary = new Dictionary<Type, Type>();
            InitTypeEditorsDictionary();
        }

        #endregion

        #region Methods

        public static PropertyListItem Create( Type type, PropertyValuesListControl parent, Property property )
        {
            Type editorType = null;
            // Walks up the base-type chain, so an editor registered for a base property type also
            // serves subclasses that have no editor of their own, and the most derived registered
            // type wins.
            for( Type curType = type; curType != null; curType = curType.BaseType )
            {
                if( typeEditorsDictionary.TryGetValue( curType, out editorType ) )
                {
                    break;
                }
            }

            if( editorType == null )
            {
                // Reached when neither the type nor any of its base types has a registered editor.
                throw new ArgumentException( "type" );
            }

            // Each registered editor needs a public constructor taking (parent, property) in that
            // order; Activator matches it against the runtime argument types, so a constructor
            // typed to a specific property subclass such as Rotator3Property still binds.
            return (PropertyListItem)Activator.CreateInstance( editorType, parent, property );
        }

        private static void InitTypeEditorsDictionary()
        {
            // The static constructor is the only caller, so the table is empty here; the early
            // return keeps a second fill from adding entries twice.
            if( typeEditorsDictionary.Any() )
            {
                return;
            }

            var derivedTypes =
                Assembly.GetExecutingAssembly().GetTypes().Where(
                    type => type.IsSubclassOf( typeof( PropertyListItem ) ) );
            foreach( var derivedType in derivedTypes )
            {
                // The inherit flag is false, so a subclass must declare its own attribute and is
                // not registered through its base class's attribute; abstract bases without the
                // attribute are skipped.
                var attributes = derivedType.GetCustomAttributes( typeof( PropertyTypeAttribute ), false );
                if( attributes.Any() )
                {
                    var attribute = attributes.First() as PropertyTypeAttribute;
                    if( attribute == null )
                    {
                        continue;
                    }
                    // Two editors naming the same property type make Add throw, and the static
                    // initializer then fails.
                    typeEditorsDictionary.Add( attribute.Type, derivedType );
                }
            }
        }

        #endregion

        #region Fields

        private static readonly Dictionary<Type, Type> typeEditorsDictionary;

        #endregion
    }
}
