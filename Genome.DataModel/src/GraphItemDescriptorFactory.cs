using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Genome.DataModel.Attributes;
using Genome.DataModel.AnimGraph.Nodes;
using Genome.DataModel.AnimGraph.Nodes.CachedPoses;
using Genome.DataModel.CommonGraph.Nodes.Variables;
using Genome.DataModel.EventGraph.Nodes;
using Genome.DataModel.EventGraph.Nodes.Variables;
using Genome.DataModel.ShortNames;
using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;
using Genome.DataModel.Variables;
using BelraLor;
using BelraLor.Graph;
using BelraLor.Property;
using Genome.DataModel.StateMachine.States;
using Genome.DataModel.StateMachine;

namespace Genome.DataModel
{
    public static class GraphItemDescriptorFactory
    {
        public const string UnknownCategoryName = "Unknown";
        /// <summary>
        /// Maps each get/set node type to the variable type it handles. A get and a set node share
        /// each variable type, so a lookup by variable type must also filter on the node base class
        /// to pick one.
        /// </summary>
        private static readonly Dictionary<Type, Type> GetSetNodeTypeToVariableTypeMap = new Dictionary<Type, Type>() 
        {
            // Get variable nodes
            {typeof(GetBooleanVariableNode), typeof(BooleanVariable)},
            {typeof(GetStringVariableNode), typeof(StringVariable)},
            {typeof(GetFixedStringVariableNode), typeof(FixedStringVariable)},
            {typeof(GetIntegerVariableNode), typeof(IntegerVariable)},
            {typeof(GetFloatVariableNode), typeof(FloatVariable)},
            {typeof(GetVector3VariableNode), typeof(Vector3Variable)},
            {typeof(GetRotator3VariableNode), typeof(Rotator3Variable)},
            {typeof(GetAnimationSequenceVariableNode), typeof(AnimationSequenceVariable)},
            {typeof(GetShortNameReferenceVariableNode), typeof(ShortNameReferenceVariable)},

            // SetVariable nodes
            {typeof(SetBooleanVariableNode), typeof(BooleanVariable)},
            {typeof(SetFloatVariableNode), typeof(FloatVariable)},
            {typeof(SetStringVariableNode), typeof(StringVariable)},
            {typeof(SetFixedStringVariableNode), typeof(FixedStringVariable)},
            {typeof(SetIntegerVariableNode), typeof(IntegerVariable)},
            {typeof(SetVector3VariableNode), typeof(Vector3Variable)},
            {typeof(SetRotator3VariableNode), typeof(Rotator3Variable)},
            {typeof(SetAnimationSequenceVariableNode), typeof(AnimationSequenceVariable)},
            {typeof(SetShortNameReferenceVariableNode), typeof(ShortNameReferenceVariable)}
        };

        #region Public Methods
        /// <summary>
        /// Returns a list of GraphItemDescriptors for all available node types. 
        /// Which node types are taken into account depends on the current context of the supplied blueprint.
        /// </summary>
        /// <param name="animationBlueprint">The blueprint you wan't to start from</param>
        /// <returns>A list of descriptors of GraphItems.</returns>
        public static IEnumerable<GraphItemDescriptor> GetDescriptorsOfAvailableGraphItems(this AnimationBlueprint animationBlueprint)
        {
            // Returns an empty sequence rather than null, so callers can chain the filter
            // extensions without a null check.
            if (animationBlueprint == null)
            {
                return new GraphItemDescriptor[0];
            }

            return GetAvailableNodeDescriptors(animationBlueprint);
        }

        /// <summary>
        /// Return a descriptor to a get or set handle for the given variable
        /// </summary>
        /// <param name="variable">The variable to describe.</param>
        /// <param name="bSetter">True for a set handle, false for a get handle.</param>
        /// <returns>The descriptor, or null when no variable is given.</returns>
        public static GraphItemDescriptor GetDescriptorForVariable(Variable variable, bool bSetter = false)
        {
            if (variable == null)
            {
                return null;
            }

            if (bSetter)
            {
                // Turns the variable name into a display label with spaces added by
                // SeparateBySpaces, prefixed "Set ".
                string name = string.Format("Set {0}", variable.Name.SeparateBySpaces());
                // When no set node type is mapped to this variable's type, FirstOrDefault yields a
                // default pair whose Key is null. GetNodeDescriptorCategory then throws
                // ArgumentNullException.
                Type nameType = GetSetNodeTypeToVariableTypeMap.FirstOrDefault(mapEntry => mapEntry.Value == variable.GetType() && typeof(SetNode).IsAssignableFrom(mapEntry.Key)).Key;
                string category = GetNodeDescriptorCategory(nameType);
                return new GraphItemDescriptor(name, nameType, category, variable);
            }

            string getterName = string.Format("Get {0}", variable.Name.SeparateBySpaces());
            // Same lookup restricted to get node types. An unmapped variable type makes getterNodeType
            // null, and the category lookup below throws.
            Type getterNodeType = GetSetNodeTypeToVariableTypeMap.FirstOrDefault(mapEntry => mapEntry.Value == variable.GetType() && typeof(Genome.DataModel.CommonGraph.Nodes.Variables.GetNode).IsAssignableFrom(mapEntry.Key)).Key;
            string getterCategory = GetNodeDescriptorCategory(getterNodeType);
            return new GraphItemDescriptor(getterName, getterNodeType, getterCategory, variable);
        }

        /// <summary>Returns an enumerable of all applicable contexts for a specific graph item type.</summary>
        /// <param name="graphItemType">The type of graph item to which you want all the applicable contexts</param>
        /// <returns>An enumerable all all applicable contexts for a specific graph item type</returns>
        public static IEnumerable<GraphTypes> GetApplicableContextsForGraphItem(Type graphItemType)
        {
            if (graphItemType == null)
            {
                throw new ArgumentNullException("graphItemType");
            }

            // Reads the usage attribute including inherited ones, so a node type can take its
            // contexts from a base class. Only the first attribute found is used.
            var usageAttribute =
                graphItemType.GetCustomAttributes(typeof(GraphItemUsageAttribute), inherit: true)
                    .OfType<GraphItemUsageAttribute>().FirstOrDefault();

            if (usageAttribute != null)
            {
                var graphTypes = usageAttribute.ApplicableContext;
                // ApplicableContext holds the graph types as flags. GetValues splits them into the
                // individual GraphTypes values a node may be used in.
                return graphTypes.GetValues().OfType<GraphTypes>();
            }

            // A type without the usage attribute has no contexts, so it never appears in the
            // insert list.
            return new GraphTypes[0];
        }

        /// <summary>
        /// Returns an IEnumerable of GraphItemDescriptors that are filtered based on the presence of a UpdateAnimationEventNode on the Event graph.
        /// </summary>
        /// <param name="allDescriptors">
        /// An IEnumerable of GraphItemDescriptors that you want to filter.
        /// </param>
        /// <param name="blueprint">
        /// An AnimationBlueprint you are currently working with.
        /// </param>
        /// <returns>An IEnumerable of GraphItemDescriptors that are filtered based on the presence of a UpdateAnimationEventNode on the Event graph.</returns>
        public static IEnumerable<GraphItemDescriptor> ExcludeAnimationUpdateEventNodeIfExistsOnEventGraph(this IEnumerable<GraphItemDescriptor> allDescriptors, AnimationBlueprint blueprint)
        {
            // Only one UpdateAnimationEventNode is offered per event graph. Once one exists, its
            // descriptor is dropped from the list.
            var updateAnimationEvent = blueprint.Graphs.EventGraph.Items.OfType<UpdateAnimationEventNode>().Any();

            if (updateAnimationEvent)
            {
                return allDescriptors.Where(descriptor => descriptor.GraphItemType != typeof(UpdateAnimationEventNode));
            }

            return allDescriptors;
        }

        /// <summary>Excludes all play animation node except from the "none" play animation nodes.</summary>
        /// <param name="allDescriptors">An IEnumerable of GraphItemDescriptors you want to filter.</param>
        /// <returns>An IEnumerable of GraphItemDescriptors that are filtered</returns>
        public static IEnumerable<GraphItemDescriptor> ExcludePlayAnimationNodesExceptNone(this IEnumerable<GraphItemDescriptor> allDescriptors)
        {
            // Keeps every non-play-animation descriptor. Play animation descriptors stay only when
            // their AnimationNameId equals ShortName.None.Id, the generic entry with no sequence.
            return allDescriptors.Where(descriptor => descriptor.GraphItemType != typeof(PlayAnimationNode) || descriptor.AnimationNameId == ShortName.None.Id);
        }

        /// <summary>Excludes all play animation nodes.</summary>
        /// <param name="allDescriptors">An IEnumerable of GraphItemDescriptors you want to filter.</param>
        /// <returns>An IEnumerable of GraphItemDescriptors that are filtered</returns>
        public static IEnumerable<GraphItemDescriptor> ExceptPlayAnimationNodes(this IEnumerable<GraphItemDescriptor> allDescriptors)
        {
            return allDescriptors.Where(descriptor => descriptor.GraphItemType != typeof(PlayAnimationNode));
        }

        /// <summary>Excludes all get variable nodes.</summary>
        /// <param name="allDescriptors">An IEnumerable of GraphItemDescriptors you want to filter.</param>
        /// <returns>An IEnumerable of GraphItemDescriptors that are filtered</returns>
        public static IEnumerable<GraphItemDescriptor> ExceptGetVariableNodes(this IEnumerable<GraphItemDescriptor> allDescriptors)
        {
            // IsSubclassOf is false for GetNode itself, so only the concrete get node subclasses
            // are removed.
            return allDescriptors.Where(descriptor => !descriptor.GraphItemType.IsSubclassOf(typeof(GetNode)));
        }

        /// <summary>Excludes everything but play animation nodes.</summary>
        /// <param name="allDescriptors">An IEnumerable of GraphItemDescriptors you want to filter.</param>
        /// <returns>An IEnumerable of GraphItemDescriptors that are filtered</returns>
        public static IEnumerable<GraphItemDescriptor> OnlyPlayAnimationNodes(this IEnumerable<GraphItemDescriptor> allDescriptors)
        {
            return allDescriptors.Where(descriptor => descriptor.GraphItemType == typeof(PlayAnimationNode));
        }

        /// <summary>Excludes everything but play animation nodes that don't have the value of "none".</summary>
        /// <param name="allDescriptors">An IEnumerable of GraphItemDescriptors you want to filter.</param>
        /// <returns>An IEnumerable of GraphItemDescriptors that are filtered</returns>
        public static IEnumerable<GraphItemDescriptor> OnlyPlayAnimationNodesWithoutNone(this IEnumerable<GraphItemDescriptor> allDescriptors)
        {
            // Keeps only play animation descriptors tied to a named sequence, the counterpart of
            // ExcludePlayAnimationNodesExceptNone.
            return allDescriptors.Where(descriptor => descriptor.GraphItemType == typeof(PlayAnimationNode) && descriptor.AnimationNameId != ShortName.None.Id);
        }
        #endregion Public Methods


        #region Private Methods

        /// <summary>
        /// Gets the node type's category from the applied CategoryAttribute. 
        /// Returns GraphItemDescriptorFactory.UnknownCategoryName when none could be found.
        /// </summary>
        /// <param name="nodeType">The node to check for category. </param>
        /// <returns>The node category as a string.</returns>
        private static string GetNodeDescriptorCategory(Type nodeType)
        {
            if (nodeType == null)
            {
                throw new ArgumentNullException("nodeType");
            }

            // Category attributes are searched with inherit: true, unlike DefaultNameAttribute
            // below, so a subclass takes its base class's category. Without the attribute the
            // category is UnknownCategoryName.
            return nodeType.GetCustomAttributes(typeof(CategoryAttribute), inherit: true).OfType<CategoryAttribute>().FirstOrDefault()
                ?.CategoryName ?? UnknownCategoryName;
        }

        #region Available node descriptors


        /// <summary>
        /// Returns a list of GraphItemDescriptors of all available node types for the given context.
        /// </summary>
        /// <param name="animationBlueprint">The AnimationBlueprint you are currently working with.</param>
        /// <returns>A list of GraphItemDescriptors for the available nodes of the blueprint</returns>
        public static IEnumerable<GraphItemDescriptor> GetAvailableNodeDescriptors(AnimationBlueprint animationBlueprint)
        {
            // Scans every public concrete GraphItem subclass in the data model assembly. A new
            // node type shows up here with no registration, as long as it carries a usage
            // attribute. The query is deferred, so each enumeration scans the assembly again.
            var availableNodes = Assembly.GetAssembly(typeof(AnimationBlueprint)).GetExportedTypes().Where(nodeType => nodeType.IsSubclassOf(typeof (GraphItem))).Where(nodeType => !nodeType.IsAbstract)
                .SelectMany(nodeType => GetDescriptorsForNodeType(nodeType, animationBlueprint, animationBlueprint.CurrentContext.Type));
            return availableNodes;
        }

        /// <summary>
        /// Gets the GraphItemDescriptors for a certain node type for the currently supplied blueprint. 
        /// The given node type has to be found in the GraphItemUsageAttribute otherwise narry an empty list will be returned.
        /// 
        /// Returns the following:
        /// 
        /// Type of node is a SetVariableNode: Returns GraphItemDescriptor's for all set variable nodes for each of the variables already existing on the given blueprint.
        /// Type of node is a GetVariableNode: Returns GraphItemDescriptor's for all get variable nodes for each of the variables already existing on the given blueprint.
        /// Otherwise: Returns a list with one GraphItemDescriptor for the supplied node type without any specific information assigned to it other than it's node category and name.
        /// </summary>
        /// <param name="nodeType">The node type you want to get the GraphItemDescriptors for.</param>
        /// <param name="blueprint">The blueprint you wan't generate the GraphItemDescriptors for.</param>
        /// <param name="currentContext">The context you currently supply the GraphItemDescriptors for.</param>
        /// <returns>A list of GraphItemDescriptors for the give node type and blueprint</returns>
        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForNodeType(Type nodeType, AnimationBlueprint blueprint, GraphTypes currentContext)
        {
            if (nodeType == null)
            {
                throw new ArgumentNullException("nodeType");
            }

            var contexts = GetApplicableContextsForGraphItem(nodeType);

            // Node types whose usage attribute does not include the blueprint's current context
            // type yield nothing.
            if (contexts.ToList().Contains(currentContext))
            {
                // Set and get nodes must appear in GetSetNodeTypeToVariableTypeMap. A concrete
                // subclass missing from the map throws KeyNotFoundException in the helpers below.
                if (nodeType.IsSubclassOf(typeof (SetNode)))
                {
                    return GetDescriptorsForSetVariableNode(nodeType, blueprint);
                }
                
                if (nodeType.IsSubclassOf(typeof(GetNode)))
                {
                    return GetDescriptorsForGetVariableNode(nodeType, blueprint);
                }

                if (nodeType == typeof(UseCachedPoseNode))
                {
                    return GetDescriptorsForUseCachedPoseNode(blueprint);
                }

                if (nodeType == typeof (PlayAnimationNode))
                {
                    return GetDescriptorsForPlayAnimationNode();
                }

                // The checks run in order and the first match wins. A type derived from several
                // dependent bases takes the first branch it matches.
                if (nodeType.IsSubclassOf(typeof(FloatResultPlayAnimationDependentNode)))
                {
                    // The lambda passes the outer nodeType and ignores its own type argument. Both
                    // hold the same value here.
                    return GetDescriptorsForDependentNode(nodeType, blueprint,
                        (ruleState, type, category, name) => GetDescriptorsForFloatResultAnimationDependentNode(ruleState, nodeType, category, name));
                }

                if (nodeType.IsSubclassOf(typeof(FloatResultStateDependentNode)))
                {
                    return GetDescriptorsForDependentNode(nodeType, blueprint,
                        (ruleState, type, category, name) => GetDescriptorsForFloatResultStateDependentNode(ruleState, nodeType, category, name));
                }

                if (nodeType.IsSubclassOf(typeof(FloatResultRuleStateDependentNode)))
                {
                    return GetDescriptorsForDependentNode(nodeType, blueprint,
                        (ruleState, type, category, name) => GetDescriptorsForFloatResultRuleStateDependentNode(ruleState, nodeType, category, name));
                }

                if (nodeType.IsSubclassOf(typeof (FloatResutlStateMachineGraphDependentNode)))
                {
                    return GetDescriptorsForFloatResutlStateMachineGraphDependentNode(nodeType, blueprint);
                }

                return GetDescriptorsForStandardNode(nodeType);
            }

            return new GraphItemDescriptor[0];
        }

        /// <summary>
        /// Produces one descriptor per state machine graph anywhere under the blueprint's graphs.
        /// The graph's Id is stored so the node can refer to that graph.
        /// </summary>
        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForFloatResutlStateMachineGraphDependentNode(
            Type nodeType, AnimationBlueprint blueprint)
        {
            var descriptors = new List<GraphItemDescriptor>();

            foreach (var stateMachineGraph in blueprint.Graphs.Descendants.OfType<Genome.DataModel.StateMachine.StateMachineGraph>())
            {
                var category = GetNodeDescriptorCategory(nodeType);
                var nodeName = GetNodeDescriptorName(nodeType);
                var name = string.Format("{0} ({1})", nodeName, stateMachineGraph.Name);
                descriptors.Add(new GraphItemDescriptor(name, nodeType, category, stateMachineGraph.Id));
            }

            return descriptors;
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForDependentNode(Type nodeType,
            AnimationBlueprint blueprint,
            Func<RuleState, Type, string, string, IEnumerable<GraphItemDescriptor>>
                descriptionCreationAction)
        {
            // Dependent nodes apply only while a rule state owns the current context. In any other
            // context the list is empty.
            var currentRuleState = blueprint.CurrentContext.Owner as RuleState;

            if (currentRuleState != null)
            {
                var category = GetNodeDescriptorCategory(nodeType);
                var nodeName = GetNodeDescriptorName(nodeType);
                return descriptionCreationAction.Invoke(currentRuleState, nodeType, category, nodeName);
            }

            return new List<GraphItemDescriptor>();
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForFloatResultAnimationDependentNode(RuleState ruleState, Type nodeType, string nodeCategory, string nodeName)
        {
            // Finds the play animation nodes in the child graph of the state the transition begins
            // from. The cast assumes the begin owner is a State and throws InvalidCastException
            // otherwise.
            var playAnimationNodes = ((State)ruleState.ParentTransition.Begin.Owner).ChildGraph.Items.OfType<PlayAnimationNode>();
            var descriptors = new List<GraphItemDescriptor>();
            foreach (var playAnimationNode in playAnimationNodes)
            {
                // Play animation nodes with no sequence set are skipped.
                if (!playAnimationNode.Sequence.DefaultValue.IsNone)
                {
                    var name = string.Format("{0} ({1})", nodeName, playAnimationNode.Name);
                    descriptors.Add(new GraphItemDescriptor(name, nodeType, nodeCategory, playAnimationNode.Id));
                }
            }

            return descriptors;
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForFloatResultStateDependentNode(RuleState ruleState, Type nodeType, string nodeCategory, string nodeName)
        {
            // Refers to the transition's source state. Its Id is stored so the node follows that
            // state.
            GraphItem beginState = ruleState.ParentTransition.Begin.Owner;
            var name = string.Format("{0} ({1})", nodeName, beginState.Name);

            return new List<GraphItemDescriptor>()
            {
                new GraphItemDescriptor(name, nodeType, nodeCategory, beginState.Id)
            };
        }
        
        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForFloatResultRuleStateDependentNode(RuleState ruleState, Type nodeType, string nodeCategory, string nodeName)
        {
            var name = string.Format("{0} ({1})", nodeName, ruleState.Name);

            return new List<GraphItemDescriptor>()
            {
                new GraphItemDescriptor(name, nodeType, nodeCategory, ruleState.Id)
            };
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForPlayAnimationNode()
        {
            const string typeName = "Play Animation";
            var category = GetNodeDescriptorCategory(typeof(PlayAnimationNode));
            // Yields the generic "Play Animation" entry first, keyed by ShortName.None.Id, which
            // the None filters above rely on. Then one entry follows per known short name.
            yield return new GraphItemDescriptor(typeName, typeof(PlayAnimationNode), category, ShortName.None.Id);

            foreach (var shortName in ShortNameListManager.Instance.Names)
            {
                yield return GraphItemDescriptor.CreateAnimationItemDescriptor(shortName.Name, typeof(PlayAnimationNode), category, shortName.Id);
            }
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForSetVariableNode(Type nodeType, AnimationBlueprint blueprint)
        {
            var category = GetNodeDescriptorCategory(nodeType);
            var variableType = GetSetNodeTypeToVariableTypeMap[nodeType];
            return
                blueprint.Variables.Variables
                    .Where(variable => !variable.IsExternal && variable.GetType() == variableType)
                    .Select(variable => new GraphItemDescriptor(string.Format("Set {0}", variable.Name.SeparateBySpaces()), nodeType, category, variable));
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForGetVariableNode(Type nodeType, AnimationBlueprint blueprint)
        {
            var category = GetNodeDescriptorCategory(nodeType);
            var variableType = GetSetNodeTypeToVariableTypeMap[nodeType];

            // Adds global variables whose Id is not already among the blueprint's variables, so a
            // variable present in both lists is offered once, as the blueprint's copy.
            var globalVariables = GlobalVariablesManager.Instance.Variables.Variables.Where(
                globalVar => blueprint.Variables.Variables.All(var => var.Id != globalVar.Id));

            // Union also drops duplicate references. Get nodes, unlike set nodes, include external
            // and global variables.
            return blueprint.Variables.Variables.Union(globalVariables)
                .Where(variable => variable.GetType() == variableType)
                .Select(
                    variable =>
                        new GraphItemDescriptor(string.Format("Get {0}", variable.Name.SeparateBySpaces()), nodeType,
                            category, variable));
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForUseCachedPoseNode(AnimationBlueprint blueprint)
        {
            var typeUseCachedPose = typeof(UseCachedPoseNode);
            var nodeName = GetNodeDescriptorName(typeUseCachedPose);
            var category = GetNodeDescriptorCategory(typeUseCachedPose);

            // One entry per cached pose, labelled "<node name> <pose name>", in the dictionary's
            // enumeration order.
            return blueprint.CachedPoses.Poses.Values.Select(cachedPose => new GraphItemDescriptor(string.Format("{0} {1}", nodeName, cachedPose.Name), typeUseCachedPose, category, cachedPose));
        }

        private static IEnumerable<GraphItemDescriptor> GetDescriptorsForStandardNode(Type nodeType)
        {
            var nodeName = GetNodeDescriptorName(nodeType);
            var category = GetNodeDescriptorCategory(nodeType);

            return new[] { new GraphItemDescriptor(nodeName, nodeType, category) };
        }


        #endregion Available node descriptors


        /// <summary>
        /// Gets the node name from the applied DefaultNameAttribute. 
        /// Returns the actual type name when none could be found.
        /// </summary>
        /// <param name="nodeType">The node to check for name. </param>
        /// <returns>The node name as a string.</returns>
        private static string GetNodeDescriptorName(Type nodeType)
        {
            if (nodeType == null)
            {
                throw new ArgumentNullException("nodeType");
            }

            // DefaultNameAttribute is read with inherit: false, so a subclass without its own
            // attribute shows its bare type name, not its base class's name.
            return nodeType.GetCustomAttributes(typeof(DefaultNameAttribute), inherit: false).OfType<DefaultNameAttribute>().FirstOrDefault()
                ?.DefaultName ?? nodeType.Name;
        }

        #endregion Private methods
    }
}
