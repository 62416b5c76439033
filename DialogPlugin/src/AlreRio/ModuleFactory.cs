/*
 * Keeps a registry of dialog flag categories keyed by name, plus the flags added to each category,
 * and supplies a property descriptor that shows one tagged text entry in a property grid. The
 * constructor fills the registry with three built-in categories and then with any categories the
 * game imports report. Flags can only be added to a category whose name is already registered. The
 * category lists are created lazily on the first flag.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using LSDialogs;
using AlnoTix;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;
using EditorFramework;
using System.IO.Compression;
using DortaLor;
using NodeGraph;
using System.Runtime.Serialization.Json;

namespace AlreRio
{
    /// <summary>
    /// Manages the dialog flag categories and the flags defined in them.
    /// </summary>
    public partial class MDialogFlagManager
    {
        /// <summary>
        /// These descriptions are static, so every manager instance shares them, and each
        /// constructor call sets their color and creation flags again.
        /// </summary>
        public readonly static MFlagDescription s_LocalFlagDescription = new MFlagDescription("Local");
        public readonly static MFlagDescription s_TagFlagDescription = 
                new MFlagDescription("Tag", true, typeof(MValueTypeWrapper<int>), 
                                        new MSpeakerTypeConverter(), true); 

        public readonly static MFlagDescription s_ScriptFlagDescription = new MFlagDescription("Script");

        /// <summary>
        /// Maps a category name to its description; it is filled once by SetupFlagCategories.
        /// </summary>
        private readonly Dictionary<string, MFlagDescription> m_FlagCategories = new Dictionary<string, MFlagDescription>();
        /// <summary>
        /// Keyed by the description object rather than its name; a category has an entry here only
        /// after its first flag is added.
        /// </summary>
        private readonly Dictionary<MFlagDescription, List<IFlag>> m_Flags = new Dictionary<MFlagDescription,List<IFlag>>();
      

        public MDialogFlagManager()
        {
            SetupFlagCategories();
        }

        /// <summary>
        /// Appends to the caller's list without clearing it first.
        /// </summary>
        public void GetFlagCategories(List<MFlagDescription> out_categories)
        {
            out_categories.AddRange(m_FlagCategories.Values);
        }

        /// <summary>
        /// Returns null for an unknown name instead of letting the lookup exception escape.
        /// </summary>
        public MFlagDescription GetFlagCategory(string category)
        {
            try
            {
                return m_FlagCategories[category];
            }
            catch(KeyNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when the category has no flags yet, even if
        /// the category itself is registered.
        /// </summary>
        public bool GetDefinedFlagsForCategory(MFlagDescription category, List<IFlag> flags)
        {
            if(m_Flags.ContainsKey(category))
            {
                List<IFlag> flagsTmp = m_Flags[category];
                flags.AddRange(flagsTmp);
                return true;
            }
            return false;            
        }

        /// <summary>
        /// A description whose name is not registered is rejected with false. The same flag, by
        /// Contains equality, is stored at most once per category, and a duplicate also returns
        /// false.
        /// </summary>
        public bool AddFlagToCategory(MFlagDescription category, IFlag flag)
        {
            if(!m_Flags.ContainsKey(category))
            {
                if(m_FlagCategories.ContainsKey(category.Name))
                {
                     m_Flags.Add(category, new List<IFlag>());
                }
                else
                {
                    return false;
                }
            }

            List<IFlag> flags = m_Flags[category];
            if(!flags.Contains(flag))
            {
                flags.Add(flag);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The built-in names and every imported category name must all differ, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        private void SetupFlagCategories()
        {
            s_LocalFlagDescription.Color = Color.Green;
            m_FlagCategories.Add("Local", s_LocalFlagDescription);

            s_TagFlagDescription.Color = Color.Yellow;
            s_TagFlagDescription.CreationAllowed = false;
            m_FlagCategories.Add("Tag", s_TagFlagDescription);

            s_ScriptFlagDescription.Color = Color.Orange;
            s_ScriptFlagDescription.CreationAllowed = false;
            m_FlagCategories.Add("Script", s_ScriptFlagDescription);

            // Removing before adding keeps this instance's handler from being attached twice on
            // the shared static description.
            s_TagFlagDescription.OnDialogPropertyChanged -= OnDialogPropertyChanged;
            s_TagFlagDescription.OnDialogPropertyChanged += OnDialogPropertyChanged;

            // Imported categories are registered after the built-ins, so they are looked up by
            // name in the same way.
            List<MFlagDescription> gameFlagCategories = new List<MFlagDescription>();
            DialogPlugin.GetGameImports().GetDialogFlagCategories(gameFlagCategories);
            foreach (MFlagDescription category in gameFlagCategories)
            {
                m_FlagCategories.Add(category.Name, category);
            }
        }
    }

     /// <summary>
    /// Represents a tagged text entry of the MTaggedTextCollection object that acts as a descriptor for the 
    /// GUI.
    /// </summary>
    internal class MTaggedTextPropertyDescriptor : PropertyDescriptor
    {
        private MTaggedText m_Line;
        private string m_Name;

        /// <summary>
        /// The name becomes the descriptor's Name; the tagged text entry is held and edited in
        /// place.
        /// </summary>
        public MTaggedTextPropertyDescriptor(string name, MTaggedText line)
            : base(name, null)
        {
            m_Line = line;
            m_Name = name;
        }
    
        public override bool CanResetValue(object component) 
        {
            return true;
        }

		public override Type ComponentType
		{
			get
			{
				return typeof(MTaggedTextCollection);
			}
        }

		public override string DisplayName
		{
			get
			{
				return "Tagged text";
			}
        }

        public override string Description
        {
            get
            {
                // For an entry with 3 text lines this gives "Tagged text with 3 text lines."
                return "Tagged text with " + m_Line.TextLines.Count + " text lines.";
            }
        }

		/// <summary>
		/// Ignores the component and returns the entry given to the constructor.
		/// </summary>
		public override object GetValue(object component)
		{
            return m_Line;
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
			
		public override string Name
		{
			get
			{
				return m_Name;
			}
		}
			
		public override Type PropertyType
		{
            get
            {
                return typeof(MTaggedText);
            }
		}
			
		public override void ResetValue(object component)
		{
        }
			
		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}
			
		/// <summary>
		/// Copies Rule and TextLines from the incoming value into the held entry, so the entry
		/// object stays the one the descriptor was built with.
		/// </summary>
		public override void SetValue(object component, object value) 
		{
            MTaggedText line = value as MTaggedText;
            m_Line.Rule = line.Rule;
            m_Line.TextLines = line.TextLines;
        }
    }
}
