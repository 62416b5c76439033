/*
 * Holds typed script parameters keyed by variable name and presents them to a property grid as
 * custom properties. OverrideParam replaces a single entry, and OverrideParams copies values from
 * another set; both act only where the key already exists and the types match. GetProperties
 * builds one descriptor per entry over its val property and turns a dotted key into a category and
 * a display name. Equals compares two sets key by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    public partial class ScriptParameters : CustomTypeDescriptor
    {
        // Key: name of variable
        public ScriptParameters() { m_Parameters = new Dictionary<string, ScriptType>(); }
        public void Clear() { m_Parameters.Clear(); }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OverrideParam(int type, string key, ScriptVariable value)
        {
            // Keys are never added here; true means an existing entry of the same type was
            // replaced, and a null from CreateScriptType leaves the old entry in place.
            if (m_Parameters.ContainsKey(key))
            {
                if (m_Parameters[key].type == type)
                {
                    ScriptType def = CreateScriptType(type, value);
                    if (def != null)
                    {
                        m_Parameters[key] = def;
                        return true;
                    }
                }
            }
            return false;
        }

        public void OverrideParams(ScriptParameters @params)
        {
            ScriptType parm1 = null, parm2 = null;
            parm1 = parm2 = null;
            foreach (string key in m_Parameters.Keys)
            {
                parm1 = null; parm2 = null;

                // Only this set's keys are visited, so keys found only in @params are ignored; the
                // value is copied into the ScriptType object already stored, without replacing the
                // dictionary entry.
                if (m_Parameters.TryGetValue(key, out parm1) &&
                    @params.m_Parameters.TryGetValue(key, out parm2) &&
                    parm1.type == parm2.type)
                {
                    parm1.val = parm2.val;
                }
            }
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] a)
        {
            ArrayList properties = new ArrayList();
            string name;
            Type t;
            foreach (string key in m_Parameters.Keys)
            {
                name = key;
                // The entry's runtime type is used to look up its val property for the descriptor.
                t = m_Parameters[key].GetType();

                Attribute[] attributes = AttributeHelper.GetAllAttributes(m_Parameters[key], "val");
                int i = 0;
                while(i < attributes.Length)
                {
                    // With a CategoryAttribute present, the key "Combat.Damage" gives category
                    // "Combat" and name "Damage"; "a.b.c" gives "a" and "b". Keys without a dot
                    // keep their original category and full name.
                    if (attributes[i].GetType() == typeof(CategoryAttribute))
                    {
                        string[] keypair = key.Split(new char[] { '.' });
                        if (keypair.Length > 1)
                        {
                            attributes[i] = new CategoryAttribute(keypair[0]);
                            name = keypair[1];
                        }
                    }

                    i++;
                }

                properties.Add(new CustomPropertyDescriptor(m_Parameters[key], name, t.GetProperty("val"), attributes));
            }
            return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
        }
        public override PropertyDescriptorCollection GetProperties() { return GetProperties(null); }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(ScriptParameters @params)
        {
            // With equal counts and every key of this set found in the other, both sets have the
            // same keys.
            if (m_Parameters.Count != @params.m_Parameters.Count)
                return false;
            
            foreach (string key in m_Parameters.Keys)
            {
                ScriptType other;
                // Values are compared with ScriptType.Equals, and the first mismatch ends the
                // check.
                if (!@params.m_Parameters.TryGetValue(key, out other) || !m_Parameters[key].Equals(other))
                    return false;
            }

            return true;
        }

        Dictionary<string, ScriptType> m_Parameters;
    }
}
