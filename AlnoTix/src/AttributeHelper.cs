/*
 * Collects the custom attributes on a named public property by walking an object's runtime type
 * and then each of its base types. At most one attribute is kept per attribute class, the first
 * one met, so one found on the most derived type wins. The result is an Attribute array, empty
 * when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace AlnoTix
{
    public class AttributeHelper
    {
        public static Attribute[] GetAllAttributes(object obj, string propertyName, Type typeCheck)
        {
            Type type = obj.GetType();
            PropertyInfo pi = null;
            object[] atts = null;
            Attribute att = null;
            Attribute[] result = null;
            ArrayList att_list = null;
            Dictionary<Type, Attribute> att_dic = new Dictionary<Type, Attribute>();
            Attribute attObj = null;
            // GetProperty also finds inherited public properties, so the same attributes can be
            // seen at several levels; the dictionary drops the repeats.
            while (type != null)
            {
                pi = type.GetProperty(propertyName);
                if (pi != null)
                {
                    atts = pi.GetCustomAttributes(true);
                    foreach (Attribute a in atts)
                    {
                        att = a;
                        // A null typeCheck accepts everything; otherwise the class must match
                        // exactly, so subclasses of typeCheck are skipped.
                        if (null == typeCheck || att.GetType() == typeCheck)
                        {
                            if (!att_dic.ContainsKey(att.GetType()))
                            {
                                att_dic.Add(att.GetType(), att);
                            }
                        }
                    }
                }
                type = type.BaseType;
            }
            att_list = new ArrayList();
            foreach(Attribute att1 in att_dic.Values)
            {
                    attObj = att1;
                    att_list.Add(attObj);
            }
            result = att_list.ToArray(typeof(Attribute)) as Attribute[];
            return result;
        }
        public static Attribute[] GetAllAttributes(object obj, string propertyName)
        {
            return GetAllAttributes(obj, propertyName, null);
        }
    }
}
