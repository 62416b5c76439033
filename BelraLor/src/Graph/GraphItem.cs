using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Helpers;
using BelraLor.Property;
using System;

namespace BelraLor.Graph
{
    /// <summary>
    /// Represents an item that can be rendered on the graph.
    /// </summary>
    public abstract class GraphItem : Entity
    {
        #region Construction

        /// <summary>
        /// The tag used for xml-serialization.
        /// </summary>
        public const string Tag = "node";

        /// <summary>
        /// Short full type name.
        /// </summary>
        public const string FullTypeTag = "full_type";

        // Xml property names
        private const string TypeTag = "type";
        private const string NameTag = "name";
        private const string XTag = "x";
        private const string YTag = "y";
        private const string ZIndexTag = "ZIndex";
        private const string IdTag = "id";
        private const string InputSocketsTag = "inputs";
        private const string OutputSocketsTag = "outputs";
        private const string widthTag = "width";
        private const string heightTag = "height";

        private Graph owner;
        private string name;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphItem"/> class.
        /// </summary>
        protected GraphItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphItem"/> class.
        /// </summary>
        /// <param name="graphItem">Graph item.</param>
        protected GraphItem(GraphItem graphItem) : base(graphItem)
        {
            // Just for similar with XML-parsing
            name = graphItem.name;
            // Position and size are copied, but ZIndex, Selected, sockets and owner are not.
            X = graphItem.X;
            Y = graphItem.Y;
            Width = graphItem.Width;
            Height = graphItem.Height;
        }

        /// <summary>
        /// Clones an instance.
        /// </summary>
        /// <returns>A new instance that is based on the current one.</returns>
        public abstract GraphItem Clone();

        #endregion

        /// <summary>
        /// Gets or sets the owner of this <see cref="GraphItem"/>.
        /// </summary>
        public virtual Graph Owner
        {
            get
            {
                return owner;
            }
            set
            {
                // Changing the owner moves the item between the two graphs' Items lists, so an
                // item is never listed in both. Setting the same owner removes the item and adds
                // it again at the end.
                owner?.Items.Remove(this);
                owner = value;
                owner?.Items.Add(this);
            }
        }

        /// <summary>
        /// Gets or sets the name of item.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets a temporary text for rendering.
        /// </summary>
        public virtual string TextDescription
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this item contains child graph <see cref="ChildGraph"/>.
        /// </summary>
        public virtual Graph ChildGraph
        {
            get
            {
                return null;
            }
        }

        #region Dimensions

        /// <summary>
        /// Gets or sets the x-coord of graph item.
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Gets or sets the y-coord of graph item.
        /// </summary>
        public float Y { get; set; }

        /// <summary>
        /// Gets or sets the z-coord of graph item.
        /// </summary>
        public int ZIndex { get; set; }

        /// <summary>
        /// Gets or sets the width of the graph item.
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the graph item.
        /// </summary>
        public float Height { get; set; }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether the item is selected.
        /// </summary>
        public bool Selected { get; set; }

        #region Sockets

        /// <summary>
        /// Gets all inputs of the item.
        /// </summary>
        public List<InputSocket> InputSockets { get; } = new List<InputSocket>();

        /// <summary>
        /// Gets outputs of the item.
        /// </summary>
        public List<OutputSocket> OutputSockets { get; } = new List<OutputSocket>();

        /// <summary>
        /// Gets all sockets of the item.
        /// </summary>
        public virtual List<Socket> AllSockets
        {
            get
            {
                // A new list is built on each call, inputs first and then outputs. Graph cloning
                // relies on this order to match sockets.
                return InputSockets.OfType<Socket>().Concat(OutputSockets).ToList();
            }
        }

        #endregion

        /// <summary>
        /// Validates an input name.
        /// </summary>
        /// <param name="newName">New name.</param>
        public virtual bool IsNameValid(string newName)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="BelraLor.Graph.GraphItem"/> can be created.
        /// </summary>
        public virtual bool CanBeCreated
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanBeDeleted
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanBeSaved
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanBeMoved
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Removes all data from the current instance.
        /// </summary>
        public virtual void Clear()
        {
            // ZIndex, Width, Height and Id are not reset here, so Load keeps their current values
            // when the XML omits them.
            Name = string.Empty;
            X = 0;
            Y = 0;
            Selected = false;
            InputSockets.Clear();
            OutputSockets.Clear();
        }

        #region Serializations

        /// <summary>
        /// Loads graph item from the input model.
        /// </summary>
        /// <param name="item">XML element.</param>
        /// <returns>Loaded graph item.</returns>
        public virtual GraphItem Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load graph item because item is invalid");
            }

            Clear();

            var attributeId = item.Attribute(IdTag);
            if (attributeId != null)
            {
                this.Id = Guid.Parse(attributeId.Value);
            }
            // name, x and y are required; a missing attribute throws a NullReferenceException.
            Name = item.Attribute(NameTag).Value;
            // The shared number format makes the values written by Save read back the same way
            // whatever the current culture.
            X = float.Parse(item.Attribute(XTag).Value, GlobalizationHelper.NumberFormatInfo);
            Y = float.Parse(item.Attribute(YTag).Value, GlobalizationHelper.NumberFormatInfo);
            var attributeZIndex = item.Attribute(ZIndexTag);
            if (attributeZIndex != null)
            {
                // Unlike the float values, ZIndex is parsed and written with the current culture.
                this.ZIndex = int.Parse(attributeZIndex.Value);
            }
            var attributeWidth = item.Attribute(widthTag);
            if (attributeWidth != null)
            {
                this.Width = float.Parse(attributeWidth.Value, GlobalizationHelper.NumberFormatInfo);
            }
            var attributeHeight = item.Attribute(heightTag);
            if (attributeHeight != null)
            {
                this.Height = float.Parse(attributeHeight.Value, GlobalizationHelper.NumberFormatInfo);
            }

            var inputElement = item.Element(InputSocketsTag);
            if (inputElement != null)
            {
                inputElement.Elements("socket").ToList().ForEach(e =>
                {
                    var socketType = Type.GetType(e.Attribute(FullTypeTag).Value, true);
                    if (!typeof(InputSocket).IsAssignableFrom(socketType))
                    {
                        throw new InvalidDataException("Cannot load an input socket because its type is invalid");
                    }
                    // Socket types need a constructor that takes the full_role string.
                    var socket = (InputSocket)Activator.CreateInstance(socketType, e.Attribute("full_role").Value);
                    // The owner is set before Load, so the socket is already attached while it
                    // loads.
                    socket.Owner = this;
                    InputSockets.Add((InputSocket)socket.Load(e));
                });
            }

            var outputElement = item.Element(OutputSocketsTag);
            if (outputElement != null)
            {
                outputElement.Elements("socket").ToList().ForEach(e =>
                {
                    var socketType = Type.GetType(e.Attribute(FullTypeTag).Value, true);
                    if (!typeof(OutputSocket).IsAssignableFrom(socketType))
                    {
                        throw new InvalidDataException("Cannot load an output socket because its type is invalid");
                    }
                    var socket = (OutputSocket)Activator.CreateInstance(socketType, e.Attribute("full_role").Value);
                    socket.Owner = this;
                    OutputSockets.Add((OutputSocket)socket.Load(e));
                });
            }

            return this;
        }

        /// <summary>
        /// Saves the input graph item into the output model.
        /// </summary>
        /// <returns>XML element.</returns>
        public virtual XElement Save()
        {
            // The assembly-qualified type name lets GraphItemContainer.Load recreate the exact
            // subclass.
            return new XElement(Tag,
                new XAttribute(IdTag, this.Id),
                new XAttribute(NameTag, Name),
                new XAttribute(XTag, X.ToString(GlobalizationHelper.NumberFormatInfo)),
                new XAttribute(YTag, Y.ToString(GlobalizationHelper.NumberFormatInfo)),
                new XAttribute(ZIndexTag, this.ZIndex.ToString()),
                new XAttribute(widthTag, Width.ToString(GlobalizationHelper.NumberFormatInfo)),
                new XAttribute(heightTag, Height.ToString(GlobalizationHelper.NumberFormatInfo)),
                new XAttribute(TypeTag, GetType().Name),
                new XAttribute(FullTypeTag, GetType().AssemblyQualifiedName),
                new XElement(InputSocketsTag, InputSockets.Select(s => s.Save())),
                new XElement(OutputSocketsTag, OutputSockets.Select(s => s.Save())));
        }

        #endregion

        /// <summary>
        /// Assigns an owner for all input and output sockets
        /// </summary>
        protected void AssignOwnerToSockets()
        {
            InputSockets.ForEach(s => s.Owner = this);
            OutputSockets.ForEach(s => s.Owner = this);
        }

        /// <summary>
        /// Gets the text description of the specified socket.
        /// </summary>
        /// <param name="s">The socket for which the name will be obtained.</param>
        /// <returns></returns>
        public virtual string GetSocketName(Socket s)
        {
            return "Socket";
        }

        /// <summary>
        /// Gets the text description of the specified socket.
        /// </summary>
        /// <param name="s">The socket for which the description will be obtained.</param>
        /// <returns></returns>
        public virtual string GetSocketDescription(Socket s)
        {
            return "Socket Description";
        }
    }
}
