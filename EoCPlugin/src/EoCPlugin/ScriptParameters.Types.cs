using System;
using System.ComponentModel;

namespace EoCPlugin
{
    /// <summary>
    /// A script parameter's value as the game's script engine hands it over: its type id and
    /// value.
    /// </summary>
    public struct ScriptVariable
    {
        public int Type;
        public object Value;

        public ScriptVariable(int type, object value)
        {
            Type = type;
            Value = value;
        }
    }

    /// <summary>
    /// One typed script parameter shown in the property grid through its "val" property.
    /// </summary>
    public class ScriptType
    {
        public int type;

        [Category("Parameters")]
        public object val { get; set; }

        public ScriptType(int type, object value)
        {
            this.type = type;
            val = value;
        }

        public override bool Equals(object obj)
        {
            ScriptType other = obj as ScriptType;
            return other != null && other.type == type && Equals(other.val, val);
        }

        public override int GetHashCode()
        {
            return type ^ (val != null ? val.GetHashCode() : 0);
        }
    }

    public partial class ScriptParameters
    {
        private static ScriptType CreateScriptType(int type, ScriptVariable value)
        {
            return value.Type == type ? new ScriptType(type, value.Value) : null;
        }
    }
}
