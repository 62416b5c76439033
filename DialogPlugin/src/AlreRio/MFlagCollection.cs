using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace AlreRio
{
	/// <summary>
	/// This class defines the flags that can be set. It is serializable.
	/// </summary>
	[Serializable()]
	public partial class MFlagCollection : ICloneable, ISerializable
	{
		/// <summary>
		/// It stores the flag data. For one flag description store a data field list.
		/// </summary>
		private MFlagSet m_Flags;
		

		/// <summary>
		/// This is the required constructor for serializable objects.
		/// </summary>
		public MFlagCollection()
		{
			// Every collection starts with an empty set of categories and no flags.
			this.m_Flags = new MFlagSet();
		}

		/// <summary>
		/// Only adds the flag categories. It does no action if the
		/// category has already been added
		/// </summary>
		/// <param name="cat"></param>
		public void AddFlagCategory(MFlagDescription cat)
		{
			// Re-adding an existing category keeps its current flag list, so no flags are lost.
			if ( ! this.m_Flags.ContainsKey(cat))
				this.m_Flags.Add(cat, new List<IFlag>());
		}

		/// <summary>
		/// Removes a flag from the flag collection. It removes all flags, because
		/// several children flags of the same type are possible
		/// </summary>
		/// <param name="flag">The flag id. Unlike a name this is unique</param>
		public void RemoveFlag(MFlagDescription flagGroup, string flagId)
		{
			// An unknown category or id is ignored.
			if (this.m_Flags.ContainsKey(flagGroup))
            {
                List<IFlag> group = this.m_Flags[flagGroup];
                // Only the first flag with a matching id is removed. The loop breaks right after
                // Remove because changing the list would break the enumerator. Every entry is cast
                // to MFlagData.
                foreach (MFlagData data in group)
                {
                    if (data.Id == flagId)
                    {
                        group.Remove(data);
                        break;
                    }
                }
            }
		}

		/// <summary>
		/// Adds a flag to the flag collection. It doesn't add flags with the same name, because
		/// this doesn't make sense.
		/// </summary>
		/// <param name="flag">The flag to add as MFlagData object.</param>
		/// <param name="paramVal">The param value which should be attached to this flag.</param>
		public void AddFlag(MFlagDescription flagGroup, IFlag flag, ICloneable paramVal, ITypeDescriptorContext context)
		{
         // Adding a flag to an unknown category creates that category.
         if (!this.m_Flags.ContainsKey(flagGroup))
         {
            this.m_Flags.Add(flagGroup, new List<IFlag>());
         }
         List<IFlag> list = this.m_Flags[flagGroup];

         // only check if the flag group provides unique name
         if (!flagGroup.HasExtraParam)
         {
            // Duplicates are rejected by id only in categories without an extra parameter.
            // Categories with a parameter accept repeated ids so each copy can carry its own
            // value.
            foreach (MFlagData data in list)
            {
               if (data.Id.Equals(flag.Id))
                  return;
            }
         }

			// In categories with a parameter, the given flag is not stored. A new
			// MFlagDataWithParam is stored instead, copying its id, name and check value.
			// Otherwise the caller's object itself is stored.
			if (flagGroup.HasExtraParam)
				list.Add(new MFlagDataWithParam(flag.Id, flag.Name, flag.CheckValue, paramVal, flagGroup, context));
			else
				list.Add(flag);
		}

		/// <summary>
		/// Adds a flag to the flag collection. It doesn't add flags with the same name, because
		/// this doesn't make sense.
		/// </summary>
		/// <param name="flag">The flag to add as MFlagData object.</param>
		public void AddFlag(MFlagDescription flagGroup, IFlag flag, ITypeDescriptorContext context)
		{
			// The flag is added with a null parameter value.
			AddFlag(flagGroup, flag, null, context);
		}

		/// <summary>
		/// Adds a flag to the flag collection. It doesn't add flags with the same name, because
		/// this doesn't make sense.
		/// </summary>
		/// <param name="flagGroup">The category of the flags, which the new flag belongs to</param>
      /// <param name="flagName">The name of the flag</param>
      /// <param name="checkVal">The value of the check state of the flag</param>
		/// <param name="paramVal">The param value which should be attached to this flag.</param>
		public void AddFlag(MFlagDescription flagGroup, string flagName, [MarshalAs(UnmanagedType.U1)] bool checkVal, ICloneable paramVal, ITypeDescriptorContext context)
		{
         if (!this.m_Flags.ContainsKey(flagGroup))
         {
            this.m_Flags.Add(flagGroup, new List<IFlag>());
         }
         List<IFlag> list = this.m_Flags[flagGroup];

         // only check if the flag group provides unique name
         if (!flagGroup.HasExtraParam)
         {
            // In this overload, duplicates are found by name, not id. The name is also used as the
            // new flag's id.
            foreach (MFlagData data in list)
            {
               if (data.Name.Equals(flagName))
                  return;
            }
         }

         MFlagData flag;
			if (flagGroup.HasExtraParam)
            flag = new MFlagDataWithParam(flagName, flagName, checkVal, paramVal, flagGroup, context);
			else
            flag = new MFlagData(flagName, flagName, checkVal);
         list.Add(flag);
		}

		/// <summary>
		/// Adds a flag to the flag collection. It doesn't add flags with the same name, because
		/// this doesn't make sense.
		/// </summary>
		/// <param name="flagGroup">The category of the flags, which the new flag belongs to</param>
      /// <param name="flagName">The name of the flag</param>
      /// <param name="checkVal">The value of the check state of the flag</param>
		public void AddFlag(MFlagDescription flagGroup, string flagName, [MarshalAs(UnmanagedType.U1)] bool checkVal, ITypeDescriptorContext context)
		{
			// The flag is added with a null parameter value.
			AddFlag(flagGroup, flagName, checkVal, null, context);
      }

      /// <summary>
      /// Gets a list of all flags that match the given search term name
      /// in ignoreCase mode the term will be converted to lower case
      /// </summary>
      /// <param name="name">The search term</param>
      /// <param name="ignoreCase">If it should be ignored if the term is upper or lower case</param>
      /// <returns>A list of flag placeholders, not the real data!</returns>
      public List<IFlag> GetFlagsThatMatch(string name, [MarshalAs(UnmanagedType.U1)] bool ignoreCase)
      {
         // Searches every category. A flag is included when its name contains the search term
         // anywhere in it.
         List<IFlag> res = new List<IFlag>();

         // iterate over all flags and check names
         if (ignoreCase)
            name = name.ToLower();
         foreach (List<IFlag> flist in m_Flags.Values)
         {
            foreach (IFlag flag in flist)
            {
               String flagName;
               
               // ignore case?
               if (ignoreCase)
                  flagName = flag.Name.ToLower();
               else
                  flagName = flag.Name;

               // substring match
               if (flagName.Contains(name))
                  res.Add(flag);
            }
         }

         return res;
      }
      
      /// <summary>
      /// Gets a list of all flags that match the given search term name and a category
      /// in ignoreCase mode the term will be converted to lower case
      /// </summary>
      /// <param name="name">The search term</param>
      /// <param name="ignoreCase">If it should be ignored if the term is upper or lower case</param>
      /// <param name="category">The category of flags to incorporate into the search</param>
      /// <returns>A list of flag placeholders, not the real data!</returns>
      public List<IFlag> GetFlagsThatMatch(string name, [MarshalAs(UnmanagedType.U1)] bool ignoreCase, string category)
      {
         List<IFlag> res = new List<IFlag>();
         
         // An unknown category name gives an empty list, not an error.
         MFlagDescription flagDescr = GetFlagDescription(category);
         if (flagDescr != null)
         {
            // iterate over all flags and check names
            if (ignoreCase)
               name = name.ToLower();
            foreach (IFlag flag in m_Flags[flagDescr])
            {
               String flagName;
               
               // ignore case?
               if (ignoreCase)
                  flagName = flag.Name.ToLower();
               else
                  flagName = flag.Name;
   
               // substring match
               if (flagName.Contains(name))
                  res.Add(flag);
            }
         }
         
         return res;
      }

		/// <summary>
		/// Gets the flag type by its name
		/// </summary>
		/// <param name="name">The name of the flag description</param>
		/// <returns>The flag description or null if none was found.</returns>
		public MFlagDescription GetFlagDescription(String name)
		{
			// The first category whose name equals the given name exactly, including case, is
			// returned.
			foreach(MFlagDescription flag in this.m_Flags.Keys)
			{
				if(flag.Name == name)
					return flag;
			}
			return null;
		}

		/// <summary>
		/// Gets all flags.
		/// </summary>
		/// <returns>All flags that are defined in this flag collection.</returns>
		public MFlagSet GetFlags()
		{
			// Returns the internal set itself, not a copy, so changes made through it change this
			// collection.
			return this.m_Flags;
		}

	}

}
