/*
 * Immutable description of a graph item type for a palette or menu entry: its display name,
 * category, .NET type and an optional link to a variable, cached pose, animation short name id or
 * dependence source. Each public constructor and the factory method fill at most one link and
 * leave the others empty or null. All of them go through one private constructor that checks the
 * type, name and category. ISerializable stores the type by assembly-qualified name, the ids as
 * strings, and builds the descriptor again from those values.
 */
using System;
using System.Runtime.Serialization;
using Genome.DataModel.CachedPoses;
using Genome.DataModel.Variables;

namespace Genome.DataModel
{
    [Serializable]
    public sealed class GraphItemDescriptor : ISerializable
    {
        /// <summary>
        /// Readonly public fields are set only in the constructors, so a descriptor cannot change
        /// after it is made.
        /// </summary>
        public readonly string DisplayName;
        public readonly string CategoryName;
        public readonly System.Type GraphItemType;
        public readonly Guid UnderlyingVariableId;
        public readonly string UnderlyingVariableName;
        public readonly string UnderlyingCachedPoseName;
        public readonly Guid AnimationNameId;
        public readonly Guid UnderlyingDependenceSourceId;

        public GraphItemDescriptor(string name, System.Type type, string category)
            : this(name, type, category, null, null, Guid.Empty, Guid.Empty)
        {
        }

        public GraphItemDescriptor(string name, System.Type type, string category, Variable variable)
            : this(name, type, category, variable, null, Guid.Empty, Guid.Empty)
        {
        }

        public GraphItemDescriptor(string name, System.Type type, string category, CachedPose pose)
            : this(name, type, category, null, pose, Guid.Empty, Guid.Empty)
        {
        }

        public GraphItemDescriptor(string name, System.Type type, string category, Guid dependenceSourceId) 
            : this(name, type, category, null, null, Guid.Empty, dependenceSourceId)
        {
        }

        /// <summary>
        /// A factory method is used because a constructor with this parameter list would clash with
        /// the dependence-source overload, which also takes a name, a type, a category and a Guid.
        /// </summary>
        public static GraphItemDescriptor CreateAnimationItemDescriptor(string name, System.Type type, string category,
                                                                        Guid animationShortNameId)
        {
            return new GraphItemDescriptor(name, type, category, null, null, animationShortNameId, Guid.Empty);
        }

        private GraphItemDescriptor(string name, System.Type type, string category, Variable variable, CachedPose pose,
                                    Guid animationNameShortNameId, Guid dependenceSourceId)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            if (string.IsNullOrWhiteSpace(name))
            {
                // The argument name is formatted into the message, so the text reads "name is null
                // or contains only whitespaces symbols".
                throw new ArgumentException(string.Format("{0} is null or contains only whitespaces symbols", "name"), "name");
            }
            if (string.IsNullOrWhiteSpace(category))
            {
                throw new ArgumentException(string.Format("{0} is null or contains only whitespaces symbols", "category"), "category");
            }
            DisplayName = name;
            CategoryName = category;
            GraphItemType = type;
            // Only the variable's id and name are copied, not the variable itself, so later
            // renames do not reach the descriptor.
            UnderlyingVariableId = variable != null ? variable.Id : Guid.Empty;
            UnderlyingVariableName = variable != null ? variable.Name : null;
            UnderlyingCachedPoseName = pose != null ? pose.Name : null;
            AnimationNameId = animationNameShortNameId;
            UnderlyingDependenceSourceId = dependenceSourceId;
        }

        private GraphItemDescriptor(SerializationInfo info, StreamingContext context)
        {
            DisplayName = info.GetString("DisplayName");
            CategoryName = info.GetString("CategoryName");
            // Type.GetType returns null when the assembly-qualified name cannot be resolved, and
            // the private constructor's null check is not applied on this path.
            GraphItemType = System.Type.GetType(info.GetString("GraphItemType"));
            UnderlyingVariableName = info.GetString("UnderlyingVariableName");
            UnderlyingVariableId = Guid.Parse(info.GetString("UnderlyingVariableId"));
            UnderlyingCachedPoseName = info.GetString("UnderlyingCachedPoseName");
            AnimationNameId = Guid.Parse(info.GetString("AnimationNameId"));
            UnderlyingDependenceSourceId = Guid.Parse(info.GetString("UnderlyingDependenceSourceId"));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DisplayName", DisplayName);
            info.AddValue("CategoryName", CategoryName);
            // The assembly-qualified name is stored so the constructor above can resolve the type
            // again with Type.GetType.
            info.AddValue("GraphItemType", GraphItemType.AssemblyQualifiedName);
            info.AddValue("UnderlyingVariableName", UnderlyingVariableName);
            // The id is written as a string to match the Guid.Parse call in the constructor above.
            info.AddValue("UnderlyingVariableId", UnderlyingVariableId.ToString());
            info.AddValue("UnderlyingCachedPoseName", UnderlyingCachedPoseName);
            info.AddValue("AnimationNameId", AnimationNameId);
            info.AddValue("UnderlyingDependenceSourceId", UnderlyingDependenceSourceId);
        }
    }
}
