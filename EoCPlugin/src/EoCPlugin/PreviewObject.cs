/*
 * Lets a property grid edit an AIBoundData as text, and shows such a bound as a preview object in
 * a scene. The converter parses the string into the Bounds already held by the
 * MEoCGameObjectTemplate being edited and applies it to that template. PreviewObject keeps the
 * bound in Data and translates editor moves and resizes into the bound's Min/Max or Radius/Height.
 * GetSize and GetShapeType read the same values back. Its native shape is released when the object
 * is disposed or hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using BelraLor;
using AlnoTix;

namespace EoCPlugin
{
    public class AIBoundDataConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }
        
        /// <summary>
        /// Parsing happens only when the edited instance is an MEoCGameObjectTemplate. The existing
        /// Bounds object is changed in place, and Apply runs only if FromString succeeds. That same
        /// object is returned either way, so a null Bounds yields null. Any other context returns
        /// the input unchanged.
        /// </summary>
        public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value )
        {
            if ( context != null && value != null && value.GetType() == typeof(string) )
            {
                MEoCGameObjectTemplate Template = context.Instance as MEoCGameObjectTemplate;
                string StrValue = value as string;
                if ( Template != null && StrValue != null )
                {
                    AIBoundData Data = Template.Bounds;
                    if ( Data != null && Data.FromString( StrValue ) )
                        Data.Apply( Template );
                    return Data;
                }
            }
            return value;
        }
        
        /// <summary>
        /// A value that is not an AIBoundData becomes an empty string. A null value or a non-string
        /// target returns null without calling the base converter.
        /// </summary>
        public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType )
        {
            if ( value != null && destinationType == typeof( string ) )
            {
                AIBoundData Data = value as AIBoundData;
                return Data != null ? Data.ToString() : string.Empty;
            }
            return null;
        }
    }

	public partial class PreviewObject : EditableObject
	{
		/// <summary>
		/// DidSetName turns true only after all three property setters succeed. If any of them
		/// throws, the finally block disposes the base before the exception leaves the constructor.
		/// </summary>
		public unsafe PreviewObject(Guid guid, ls.Scene* scene) : base( guid )
		{
			m_Shape = null;
			m_Scene = scene;
			m_Data = null;
			m_ShapeVisible = true;
			bool DidSetName = false;
			try 
			{
				VersionControlStatus = FileStatus.Open;
				Position = new BelraLor.Vector3( 0, 0, 0 );
				Scale = 1.0f;

				DidSetName = true;
			}
			finally
			{
				if ( !DidSetName )
					base.Dispose( true );
			}
		}
		
		/// <summary>
		/// When disposing, the shape is removed first, and the finally block still disposes the
		/// base if removal throws. The finalizer path leaves the shape alone.
		/// </summary>
		protected unsafe override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					RemoveShape();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		public override string Name
		{
			get
			{
				return "AI Bound Preview";
			}

			// Assigned names are discarded, so Name stays fixed.
			set
			{
			}
		}
		
		public override string TypeId
		{
			get
			{
				return "PreviewType";
			}
		}
		
		public AIBoundData Data
		{
			get
			{
				return m_Data;
			}
			
			set
			{
				m_Data = value;
			}
		}

		/// <summary>
		/// Clearing the pointer after removal makes a repeated call a no-op.
		/// </summary>
		unsafe public void RemoveShape()
		{
			if ( m_Shape != null )
			{
				m_Shape->Renderer.remove( m_Shape );
				m_Shape = null;
			}
		}
		
        /// <summary>
        /// Event raising is suppressed while Position is written, then the caller's setting is
        /// restored. Type 1 follows pos, Type 2 is pinned at the origin, and other types leave
        /// Position as it is.
        /// </summary>
        public virtual void UpdatePosition( BelraLor.Vector3 pos )
        {
            if ( Data != null )
            {
                bool PrevCanRaiseEvents = Data.CanRaiseEvents;
                Data.CanRaiseEvents = false;
                switch ( Data.Type )
                {
                    case 1:
                        Position = pos;
                        break;
                    case 2:
                        Position = Vector3.Zero;
                        break;
                }
                Data.CanRaiseEvents = PrevCanRaiseEvents;
            }
        }

        /// <summary>
        /// For example, a Type 1 size of (4,2,6) at Position (1,0,0) gives Max (3,1,3) and Min
        /// (-1,-1,-3). For Type 2 the same size gives Radius (6+4)*0.5 = 5 and Height 2. Events are
        /// not suppressed here.
        /// </summary>
        public override void UpdateSize( BelraLor.Vector3 size )
        {
            if ( Data != null )
            {
                switch ( Data.Type )
                {
                    case 1:
                        Data.Max = size * 0.5f + Position;
                        Data.Min = -size * 0.5f + Position;
                        break;
                    case 2:
                        Data.Radius = (float)( (size.Z + size.X) * 0.5 );
                        Data.Height = size.Y;
                        break;
                    default:
                        break;
                }
            }
        }

		/// <summary>
		/// Recentres a Type 1 box on the current Position while keeping its extent, so moving the
		/// object shifts Min and Max together.
		/// </summary>
		public override void UpdateTransform()
        {
            if ( Data != null && Data.Type == 1 )
            {
                bool PrevCanRaiseEvents = Data.CanRaiseEvents;
                Data.CanRaiseEvents = false;
                BelraLor.Vector3 Size = GetSize();
                Data.Max = Size * 0.5f + Position;
                Data.Min = -Size * 0.5f + Position;
                Data.CanRaiseEvents = PrevCanRaiseEvents;
            }
        }

		/// <summary>
		/// Type 2 reports Radius for both X and Z, so the size (4,2,6) from the example above reads
		/// back as (5,2,5).
		/// </summary>
		public override BelraLor.Vector3 GetSize()
		{
            if ( Data != null )
            {
                switch ( Data.Type )
                {
                    case 1:
                        return new Vector3( Data.Max - Data.Min );
                    case 2:
                        return new Vector3( Data.Radius, Data.Height, Data.Radius );
                }
            }
            return Vector3.Zero;
		}
		
		/// <summary>
		/// Returns 0 when there is no Data or the Type is unknown.
		/// </summary>
		public override int GetShapeType()
		{
            if ( Data != null )
            {
                switch ( Data.Type )
                {
                    case 1: return 1;
                    case 2: return 4;
                }
            }
			return 0;
		}
        
        /// <summary>
        /// Acts only when the value changes: showing rebuilds the shape, hiding removes it.
        /// </summary>
        public bool ShapeVisible
        {
			set
			{
                if ( m_ShapeVisible != value )
                {
                    m_ShapeVisible = value;
                    if ( value )
                        UpdateShapeType();
                    else
                        RemoveShape();
                }
			}

            get
            {
                return m_ShapeVisible;
            }
        }
        
        /// <summary>
        /// Renaming always succeeds and changes nothing.
        /// </summary>
        protected override bool DoRename( String newName )
        {
            return true;
        }

        protected override bool DoDestroy()
        {
            return true;
        }
        
        /// <summary>
        /// Null whenever no shape is in the scene; RemoveShape releases it through the shape's own
        /// renderer.
        /// </summary>
        unsafe ls.Shape* m_Shape;
        unsafe ls.Scene* m_Scene;
        AIBoundData m_Data;
        bool m_ShapeVisible;
    }
}
