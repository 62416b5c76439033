using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelraLor;

namespace EoCPlugin
{
    /// <summary>
    /// The game's values of the template live in the engine's template, each under its property's
    /// name as texts: the engine writes them with the template's bank and reads them back, and an
    /// object placed from a root template takes them from it. A list value is read once and kept;
    /// StoreValues writes it back (changes made in the list itself) before the engine writes or
    /// copies the template. The texts of a single value are read and written by
    /// MGameObjectTemplate's GetGameValue / SetGameValue.
    /// </summary>
    public abstract unsafe partial class MEoCGameObjectTemplate
    {
        /// <summary>
        /// The list kept under the name: the one read before, else read from the template (the
        /// empty one, or a new list, when the template has none).
        /// </summary>
        protected T GetList<T>(ref T list, string name, Func<string[], T> read, Func<T> empty = null) where T : class, new()
        {
            if (list == null)
            {
                string[] value = GetGameValue(name);
                list = value != null ? read(value) : (empty != null ? empty() : new T());
            }
            return list;
        }

        protected static MStringList ReadStrings(string[] value)
        {
            MStringList list = new MStringList();
            list.AddRange(value);
            return list;
        }

        protected static MScriptList ReadScripts(string[] value)
        {
            MScriptList list = new MScriptList();
            list.AddRange(value.Select(MScript.Create));
            return list;
        }

        protected static IEnumerable<string> ScriptTexts(MScriptList scripts)
        {
            return scripts.Select(script => script.ResourceID);
        }
    }
}
