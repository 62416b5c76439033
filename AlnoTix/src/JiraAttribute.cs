using System;
using System.Reflection;

namespace AlnoTix
{ 
	/// <summary> base class for jira attribute converter. </summary>
	/// <remarks> Derive from this class and give it to a property, to decide it's serialization. </remarks>
	public abstract class JiraAttributeConverter
	{
		/// <summary> return true to allow converting of this property. </summary>
		public abstract bool ShouldSerialize( object instance );
	}

	/// <summary> converter for icm properties. </summary>
	/// <remarks> prevents serialization of template properties on root entities. </remarks>
	public class JiraMGameObjectTemplateConverter : JiraAttributeConverter
	{
		/// <summary> determine if the property should be serialized. </summary>
		/// <param name="instance">instance of the icm property.</param>
		public override bool ShouldSerialize( object instance )
		{
			// The method is found by name through reflection, so any instance type with a public
			// method IsRootTemplate returning bool is handled.
			MethodInfo rootTest = instance.GetType().GetMethod("IsRootTemplate"); ;
			if( rootTest != null && rootTest.ReturnType == typeof(bool) )
			{
				// The property is exported only when the instance is not a root template.
				return !(bool)rootTest.Invoke( instance, null ); ;
			}
			// Types without a matching IsRootTemplate method are never exported.
			return false;
		}
	}

	/// <summary>
	/// This is a property attribute for values, which shall be converted to Jira.<br></br>
	/// This attribute does not (necessarily) tell, under which name it will be converted.
	/// In that case, the property's name is used.<br></br>
	/// Note: The attribute is just marking the values, which shall be converted.
	/// The concrete process of the conversion must still be implemented by the classes,
	/// which want to use this attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class JiraAttribute : Attribute
	{
		private Type m_ConvType;

		/// <summary> 
		/// Constructs the jira attribute with the given <paramref name="converterType"> converter type</paramref>.
		/// The converter must be derived from <see cref="JiraAttributeConverter">conveter class</see>
		/// or it must be null.
		/// </summary>
		public JiraAttribute( Type converterType )
		{
			m_ConvType = converterType;
			if( m_ConvType != null )
			{
				// The check runs when the attribute is built, so a wrong converter type fails
				// while reading the attributes, not at export time.
				if( !m_ConvType.IsSubclassOf( typeof(JiraAttributeConverter) ) )
				{
					throw new Exception( "[JiraAttribute] The given converter does not derive from: AlnoTix::JiraAttributeConverter" );
				}
			}
		}

		/// <summary> constructs a default jira converter. </summary>
		public JiraAttribute() :
			this(null)
		{
		}

		/// <summary> test if instance must be serialized. </summary>
		/// <param name="obj">instance to test.</param>
		public bool ShouldSerialize( object obj )
		{
			// per default, always serialize with attribute set
			if( m_ConvType == null )
			{
				return true;
			}
			try
			{
				// A new converter is created on every call, so a converter needs a public
				// constructor without parameters and must not rely on kept state.
				return ((JiraAttributeConverter)Activator.CreateInstance( m_ConvType )).ShouldSerialize( obj );
			}
			catch( Exception e )
			{
				// A failure to create or run the converter is reported and the property is then
				// left out of the export.
				ToolFramework.Instance.MessageService.PostErrorMessage( "[JiraAttribute] Can't create instance of type: " + m_ConvType.ToString() + "\nDetailed error message: " + e.Message + "\nStack trace:\n" + e.StackTrace );
			}
			return false;
		}
	}
}
