using System.Drawing;
using System.Windows.Forms;

using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;

using DortaLor;
using Module = QuaroDex.DataLayer.Module.Module;
using ModuleAttribute = QuaroDex.DataLayer.Module.ModuleAttribute;

using JetBrains.Annotations;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews
{
    /// <summary>
    /// The group item in the module view.
    /// </summary>
    public class AttributeListItem
    {
        #region Fields

        /// <summary>
        /// The module, that this attribute belongs to.
        /// </summary>
        public readonly Module CurrentModule;

        /// <summary>
        /// The module attribute, that this attribute belongs to.
        /// </summary>
        public readonly ModuleAttribute CurrentModuleAttribute;

        /// <summary>
        /// The margin for all attribute list items.
        /// </summary>
        public const int ItemMargin = 1;

        /// <summary>
        /// The parent container.
        /// </summary>
        [NotNull]
        protected readonly AttributeList container;

        #endregion

        #region Properties

        /// <summary>
        /// The desired height of a specific attribute item.
        /// </summary>
        public virtual int DesiredHeight
        {
            get
            {
                // Fixed row height in pixels; subclasses that need taller rows override this.
                return 18;
            }
        }

        /// <summary>
        /// The bounds of this item.
        /// You need to set bounds before drawing item or attaching it.
        /// </summary>
        protected Rectangle bounds = Rectangle.Empty;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Shared by both public constructors so every item has a non-null container; only one of
        /// CurrentModule or CurrentModuleAttribute is then set.
        /// </summary>
        private AttributeListItem(AttributeList attributeList)
        {
            if (attributeList == null)
            {
                throw new System.ArgumentNullException("attributeList", "Attribute list can't be equal to null");
            }

            container = attributeList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeListItem"/> class.
        /// </summary>
        /// <param name="attributeList">The parent list.</param>
        /// <param name="module">The module of this item.</param>
        /// <exception cref="System.ArgumentNullException">If module is equal to null.</exception>
        public AttributeListItem(AttributeList attributeList, Module module)
            : this(attributeList)
        {
            if (module == null)
            {
                throw new System.ArgumentNullException("module");
            }

            // CurrentModuleAttribute stays null here, which is what makes IsModule true for this
            // item.
            CurrentModule = module;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeListItem"/> class.
        /// </summary>
        /// <param name="attributeList">The parent list.</param>
        /// <param name="moduleAttribute">The module attribute of this item.</param>
        /// <exception cref="System.ArgumentNullException">If moduleAttribute is equal to null.</exception>
        protected AttributeListItem(AttributeList attributeList, ModuleAttribute moduleAttribute)
            : this(attributeList)
        {
            if (moduleAttribute == null)
            {
                throw new System.ArgumentNullException("moduleAttribute");
            }

            // CurrentModule stays null for attribute items, so IsModule is false and
            // IsModuleAttribute is true.
            CurrentModuleAttribute = moduleAttribute;
        }

        #endregion

        #region Methods and operators

        /// <summary>
        /// The control of this attribute item.
        /// </summary>
        /// <returns>The control of this attribute item.</returns>
        public virtual Control Control
        {
            get
            {
                // Null means the item is only drawn and hosts no child control; Bounds then skips
                // resizing a control.
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the bounds of this attribute item.
        /// </summary>
        /// <returns>
        ///   The bounds.
        /// </returns>
        public virtual Rectangle Bounds
        {
            get
            {
                return this.bounds;
            }

            set
            {
                // Skipping equal values avoids resizing a hosted control on every layout pass.
                if (!this.bounds.Equals(value))
                {
                    this.bounds = value;

                    // Keeps an open editor control aligned with the row when the list moves or
                    // resizes the item.
                    if (this.Control != null)
                    {
                        this.Control.Bounds = this.bounds;
                    }
                }
            }
        }
        /// <summary>
        /// Draws this attribute item.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        public virtual void Draw(
            [NotNull] Graphics graphics)
        {
            // An empty rectangle means bounds were never assigned, so nothing is painted.
            if (!this.Bounds.IsEmpty)
            {
                using (Pen pen = new Pen(StyleManager.CurrentStyle.AttributeSeparatorColor))
                {
                    using (SolidBrush backgroundBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeBackColor))
                    {
                        graphics.FillRectangle(backgroundBrush, this.Bounds);
                    }

                    // The separator uses Bottom, which lies one pixel below the filled area, and
                    // stops at Right - 1, the last column inside the row.
                    graphics.DrawLine(
                        pen,
                        this.Bounds.Left,
                        this.Bounds.Bottom,
                        this.Bounds.Right - 1,
                        this.Bounds.Bottom);
                }
            }
        }

        /// <summary>
        /// Zooms in.
        /// </summary>
        /// <param name="center">The center of scrolling.</param>
        /// <returns>
        ///   True, if zoom is applicable to this item, else - false.
        /// </returns>
        public virtual bool ZoomIn(Point center)
        {
            return false;
        }

        /// <summary>
        /// Zooms out.
        /// </summary>
        /// <param name="center">The center of scrolling.</param>
        /// <returns>
        ///   True, if zoom is applicable to this item, else - false.
        /// </returns>
        public virtual bool ZoomOut(Point center)
        {
            return false;
        }

        /// <summary>
        /// Updates this attribute item.
        /// </summary>
        public virtual void Update()
        {
            // Do nothing.
        }

        /// <summary>
        /// Called when this item was clicked.
        /// </summary>
        /// <param name="location">The mouse location.</param>
        public virtual void OnClick(Point location)
        {
            // Do nothing.
        }

        /// <summary>
        /// True, if this item is Module item, else - false.
        /// </summary>
        public bool IsModule
        {
            get
            {
                // A module header has only CurrentModule set; the constructors never leave both
                // set.
                return this.CurrentModule != null && this.CurrentModuleAttribute == null;
            }
        }

        /// <summary>
        /// True, if this value is a <see cref="ModuleAttribute" />, else - false.
        /// </summary>
        public bool IsModuleAttribute
        {
            get
            {
                // Anything that is not a module header counts as an attribute row.
                return !this.IsModule;
            }
        }

        /// <summary>
        /// Creates the attribute item.
        /// </summary>
        /// <param name="parent">The parent attribute list.</param>
        /// <param name="a">The attribute.</param>
        /// <returns>Attribute item.</returns>
        public static AttributeListItem CreateItem(
            [NotNull] AttributeList parent,
            [NotNull] ModuleAttribute a)
        {
            // Checks run in order and the first matching property type wins, so a type deriving
            // from an earlier one must be tested before it.
            if (a.Property.PropertyDefinition.PropertyType is FloatRampPropertyType)
            {
                return new FloatRampPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is ColorRampPropertyType)
            {
                return new ColorRampPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is FixedFunctionPropertyType)
            {
                return new FixedFunctionPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is BooleanPropertyType)
            {
                return new TogglePropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is CustomStringPropertyType)
            {
                return new EffectNameDropDownPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is GuidPropertyType)
            {
                // Resource kinds are told apart by the type name string; an unrecognised name
                // falls back to a plain text row.
                if (a.Property.PropertyDefinition.GuidTypeName == "VisualResource")
                {
                    return new ResourcePropertyView<VisualResource>(parent, a);
                }

                if (a.Property.PropertyDefinition.GuidTypeName == "MaterialResource")
                {
                    return new ResourcePropertyView<MaterialResource>(parent, a);
                }

                if (a.Property.PropertyDefinition.GuidTypeName == "TextureResource")
                {
                    return new ResourcePropertyView<TextureResource>(parent, a);
                }

                if (a.Property.PropertyDefinition.GuidTypeName == "SoundResource")
                {
                    return new ResourcePropertyView<SoundResource>(parent, a);
                }

                if (a.Property.PropertyDefinition.GuidTypeName == "MeshProxyResource")
                {
                    return new ResourcePropertyView<MeshProxyResource>(parent, a);
                }

                return new TextPropertyView(parent, a);
            }

            if ((a.Property.PropertyDefinition.PropertyType is TextPropertyType) ||
                (a.Property.PropertyDefinition.PropertyType is FileNamePropertyType))
            {
                return new TextPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is FixedStringPropertyType)
            {
                return new TextPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is Vector3PropertyType)
            {
                return new FloatVector3PropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is IntegerSliderPropertyType)
            {
                return new IntegerPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is IntegerRangeSliderPropertyType)
            {
                return new IntegerRangePropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is FloatSliderPropertyType)
            {
                return new FloatPropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is FloatRangeSliderPropertyType)
            {
                return new FloatRangePropertyView(parent, a);
            }

            if (a.Property.PropertyDefinition.PropertyType is DropDownListPropertyType)
            {
                return new DropDownListPropertyView(parent, a);
            }

            // Color settings and any unlisted property type throw, so every property type in a
            // module needs a branch here.
            if (a.Property.PropertyDefinition.PropertyType is ColorPropertyType)
            {
                throw new System.NotImplementedException("There is no support of color");
            }

            throw new System.NotImplementedException("Unknown type");
        }

        #endregion
    }
}
