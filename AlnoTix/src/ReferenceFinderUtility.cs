using System;
using System.Collections.Generic;

namespace AlnoTix
{
    /// <summary>
    /// Utility class for the ReferenceFinder
    /// </summary>
    public static class ReferenceFinderUtility
    {
        /// <summary>
        /// Converts the given locality type into its string representation
        /// </summary>
        /// <param name="localityType">The locality type to convert</param>
        /// <returns>The string representation of the locality type</returns>
        public static string LocalityEnumToString(ELocalityType localityType)
        {
            // Any locality value not listed here gives an empty string, which leaves a gap in the
            // report text.
            switch (localityType)
            {
                case ELocalityType.ELocalityType_ROOT:
                    return "ROOT";

                case ELocalityType.ELocalityType_LOCAL:
                    return "LOCAL";

                case ELocalityType.ELocalityType_GLOBAL:
                    return "GLOBAL";

                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts the given reference type into its string representation
        /// </summary>
        /// <param name="referenceType">The reference type to convert</param>
        /// <returns>The string representation of the reference type</returns>
        public static string ReferenceEnumToString(EReferenceType referenceType)
        {
            // Only source, resource and template types have text; all other reference types give
            // an empty string.
            switch (referenceType)
            {
                case EReferenceType.EReferenceType_Source:
                    return "SOURCE";

                case EReferenceType.EReferenceType_Resource:
                    return "RESOURCE";
                case EReferenceType.EReferenceType_Template:
                    return "TEMPLATE";
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes the given references list unique
        /// </summary>
        /// <param name="references">The list to make unique</param>
        public static void MakeUnique(List<IReference> references)
        {
            // The list is walked from the back, so when a duplicate is removed the earliest copy
            // stays. Example: A, B, A2 with A2 equal to A gives A, B.
            for (int i = references.Count - 1; i >= 0; --i)
            {
                // Removing index i only moves items above i, and those have been visited already,
                // so the loop over lower indexes stays valid.
                for (int j = i - 1; j >= 0 && i > 0; --j)
                {
                    // The later item's Equals is called with the earlier one, so a type whose
                    // Equals is not symmetric may keep or drop items differently depending on
                    // order.
                    if (references[i].Equals(references[j]))
                    {
                        references.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Output debug messages for the given references
        /// </summary>
        /// <param name="dependant">The references were searched for</param>
        /// <param name="templateReferences">The references to output</param>
        public static void OutputDebugMessages(EditableObject dependant, ICollection<TemplateReference>templateReferences)
        {
            IMessageService messageService = ToolFramework.Instance.MessageService;

            // An empty collection is reported as a warning that nothing was found.
            if (templateReferences.Count != 0)
            {
                messageService.PostWarningMessage("The " + dependant.TypeId.ToString() + " " + dependant.Name + " is referenced as follows:");

                foreach (TemplateReference reference in templateReferences)
                {
                    messageService.PostInfoMessage(reference.ToString(dependant));
                }
            }
            else
            {
                messageService.PostWarningMessage("No reference to the " + dependant.TypeId.ToString() + " " + dependant.Name + " was found!");
            }
        }

        /// <summary>
        /// Gets the locality type out of the is root and is global bools.
        /// </summary>
        /// <param name="isRoot">True if the file is root, false otherwise.</param>
        /// <param name="isGlobal">True if the file is global, false otherwise.</param>
        /// <returns>The locality type that corresponds to the type of file based on the is root and is global flags.</returns>
        public static ELocalityType GetLocalityType(bool isRoot, bool isGlobal)
        {
            // Root takes precedence over the global flag: root and global together still give
            // ROOT.
            if (isRoot)
            {
                return ELocalityType.ELocalityType_ROOT;
            }
            else if (!isGlobal)
            {
                return ELocalityType.ELocalityType_LOCAL;
            }
            else
            {
                return ELocalityType.ELocalityType_GLOBAL;
            }
        }
    }
}
