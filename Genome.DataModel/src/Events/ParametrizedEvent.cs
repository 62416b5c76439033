/*
 * Extends Event with input and output parameters, each saved as a param child element that holds a
 * name, a role and a socket type name. Load sorts parameters into the two lists by whether that
 * type derives from InputSocket or OutputSocket. Save writes the event attributes first, then the
 * inputs, then the outputs.
 */
using System;
using System.Xml.Linq;
using BelraLor.Graph;
using System.Collections.Generic;

namespace Genome.DataModel.Events
{
    public abstract class ParametrizedEvent : Event
    {
        #region Вложенные типы

        /// <summary>
        /// One parameter. Load requires all three attributes, and a missing one throws
        /// NullReferenceException.
        /// </summary>
        public class Param
        {
            #region Статические поля

            public const string ParamTag = "param";
            public const string ParamNameTag = "name";
            public const string ParamRoleTag = "role";
            public const string ParamFullTypeTag = "full_type";

            #endregion

            #region Свойства

            public string Name { get; private set; }

            public string Role { get; private set; }

            public string Type { get; private set; }

            #endregion

            #region Методы

            public XElement Save()
            {
                return new XElement(
                        ParamTag,
                        new XAttribute(ParamNameTag, Name),
                        new XAttribute(ParamRoleTag, Role),
                        new XAttribute(ParamFullTypeTag, Type)
                );
            }

            public Param Load(XElement item)
            {
                Name = item.Attribute(ParamNameTag).Value;
                Role = item.Attribute(ParamRoleTag).Value;
                Type = item.Attribute(ParamFullTypeTag).Value;
                return this;
            }

            #endregion
        }

        #endregion

        #region Свойства

        public List<Param> InputParams { get; }

        public List<Param> OutputParams { get; }

        #endregion

        #region Конструкторы

        public ParametrizedEvent()
        {
            InputParams = new List<Param>();
            OutputParams = new List<Param>();
        }

        #endregion

        #region Методы

        public override Event Load(XElement item)
        {
            base.Load(item);
            if (item.HasElements)
            {
                // Only children named param are read; any other child element is ignored.
                foreach (var paramElement in item.Elements())
                {
                    if (paramElement.Name == Param.ParamTag)
                    {
                        Param param = new Param();
                        param.Load(paramElement);
                        // Type.GetType without throwOnError returns null for a name it cannot
                        // resolve, and that parameter is dropped.
                        var socketType = Type.GetType(param.Type);
                        if (socketType != null)
                        {
                            // IsSubclassOf excludes the type itself, so a parameter typed exactly
                            // InputSocket or OutputSocket, or of any unrelated type, goes into
                            // neither list and is not written by Save.
                            if (socketType.IsSubclassOf(typeof(InputSocket)))
                            {
                                // The lists are appended to, not cleared, so loading twice into
                                // one instance repeats the parameters.
                                InputParams.Add(param);
                            }
                            else if (socketType.IsSubclassOf(typeof(OutputSocket)))
                            {
                                OutputParams.Add(param);
                            }
                        }
                    }
                }
            }
            return this;
        }

        public override XElement Save()
        {
            XElement eventElement = base.Save();
            // Inputs are written before outputs, each in its loaded order.
            InputParams.ForEach(param => eventElement.Add(param.Save()));
            OutputParams.ForEach(param => eventElement.Add(param.Save()));
            return eventElement;
        }

        #endregion
    }
}
