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
    /// copies the template.
    /// </summary>
    public abstract unsafe partial class MEoCGameObjectTemplate
    {
        protected string[] GetGameValue(string name)
        {
            ls.GameObjectTemplate* template = GetTemplate();
            return template != null ? ls.Globals.Template_GetValue(template, name) : null;
        }

        protected void SetGameValue(string name, IEnumerable<string> value)
        {
            ls.GameObjectTemplate* template = GetTemplate();
            if (template != null)
                ls.Globals.Template_SetValue(template, name, value.ToArray());
        }

        protected static string GameText(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        protected static float GameFloat(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        protected bool GetBool(string name, bool fallback)
        {
            string[] value = GetGameValue(name);
            return value != null ? bool.Parse(value[0]) : fallback;
        }

        protected float GetFloat(string name, float fallback)
        {
            string[] value = GetGameValue(name);
            return value != null ? GameFloat(value[0]) : fallback;
        }

        protected int GetInt(string name, int fallback)
        {
            string[] value = GetGameValue(name);
            return value != null ? int.Parse(value[0], CultureInfo.InvariantCulture) : fallback;
        }

        protected string GetString(string name)
        {
            string[] value = GetGameValue(name);
            return value != null && value.Length > 0 ? value[0] : string.Empty;
        }

        protected Vector3 GetVector(string name)
        {
            string[] value = GetGameValue(name);
            return value != null ? new Vector3(GameFloat(value[0]), GameFloat(value[1]), GameFloat(value[2])) : Vector3.Zero;
        }

        protected void SetGameValue(string name, IConvertible value)
        {
            SetGameValue(name, new[] { value is float ? GameText((float)value) : value.ToString(CultureInfo.InvariantCulture) });
        }

        protected void SetGameValue(string name, Vector3 value)
        {
            SetGameValue(name, new[] { GameText(value.X), GameText(value.Y), GameText(value.Z) });
        }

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
