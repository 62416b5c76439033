using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelraLor;

namespace DortaLor
{
    public abstract unsafe partial class MGameObjectTemplate
    {
        /// <summary>
        /// Writes the values the object keeps outside its engine template into the template,
        /// before the engine writes or copies it; the base template keeps all of its values there.
        /// </summary>
        public virtual void StoreValues()
        {
        }

        // The game values of the template, kept by the engine's template under their names as
        // texts (written with its bank, read back, taken by a copy).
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
    }
}
