/*
 * Finds the level entities whose visual resource uses a given texture, model or material, then
 * either lists them all as info messages or focuses and selects the first one. Each public method
 * builds a test on a VisualResource and hands it to ShowRelatedVisuals. That method walks every
 * registered entity, parses its visual GUID and keeps each entity whose visual passes the test.
 * Textures are matched one step removed, through the materials that the visual's objects name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraLor;
using AlnoTix;

namespace DortaLor
{
    public class ResourceUsageHelper
    {
        unsafe static void SelectVisual(ls.FixedString* id)
        {
            // The id buffer is read as a GUID string; a malformed string makes the Guid
            // constructor throw.
            System.Guid guid = new System.Guid(new string(id->Value));

            Entity entity = EntityRegistry.Instance.GetObject(guid);
            entity.Focus();
            SelectionManager.Instance.Select(null, entity, true);
        }

        /// <summary>
        /// The level objects whose visual draws the texture through one of its materials.
        /// </summary>
        public static void GetRelatedVisualsForTexture(string textureName, bool listAll)
        {
            Dictionary<Guid, Resource> resources = ResourceManager.Instance.GetResources();
            // Several texture resources can share one name, so all their GUIDs are gathered; the
            // set ignores case so that UUID strings differing only in letter case still match.
            HashSet<string> textureIds = new HashSet<string>(resources.Values.OfType<TextureResource>()
                .Where(texture => texture.Name == textureName)
                .Select(texture => texture.GUID.ToString()), StringComparer.OrdinalIgnoreCase);
            ShowRelatedVisuals("texture " + textureName, listAll, visual => visual.Objects.Any(obj =>
            {
                Guid materialId;
                Resource material;
                // An object counts if its material id parses, names a known MaterialResource, and
                // any of that material's 2D texture parameters points at one of the gathered ids;
                // a null parameter id is compared as an empty string.
                return Guid.TryParse(obj.MaterialID, out materialId) && resources.TryGetValue(materialId, out material)
                    && material is MaterialResource
                    && ((MaterialResource)material).Texture2DParameters.Any(parameter => textureIds.Contains(parameter.TextureResourceUUID ?? string.Empty));
            }));
        }

        /// <summary>
        /// The level objects whose visual is the model of that name.
        /// </summary>
        public static void GetRelatedVisualsForModel(string modelName, bool listAll)
        {
            // Matches by name only, with an exact, case-sensitive comparison.
            ShowRelatedVisuals("model " + modelName, listAll, visual => visual.Name == modelName);
        }

        /// <summary>
        /// The level objects whose visual uses the material (its GUID as a string).
        /// </summary>
        public static void GetRelatedVisualsForMaterial(string materialId, bool listAll)
        {
            Guid id;
            // An id that is not a GUID posts an error and nothing is searched.
            if (!Guid.TryParse(materialId, out id))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("Can't convert {0} to GUID. Use valid value!", materialId));
                return;
            }
            ShowRelatedVisuals("material " + materialId, listAll, visual => visual.Objects.Any(obj =>
            {
                Guid objectMaterial;
                // Ids are compared as parsed GUIDs, so letter case and GUID string format do not
                // affect the match.
                return Guid.TryParse(obj.MaterialID, out objectMaterial) && objectMaterial == id;
            }));
        }

        /// <summary>
        /// Lists every related object in the messages, or focuses and selects the first one.
        /// </summary>
        private static void ShowRelatedVisuals(string usedResource, bool listAll, Func<VisualResource, bool> uses)
        {
            IMessageService messageService = ToolFramework.Instance.MessageService;
            List<Entity> related = new List<Entity>();
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                Guid visualId;
                VisualResource visual;
                // Entities without a parsable visual GUID, whose resource is not a VisualResource,
                // or whose visual has no objects are skipped before the test runs, so the tests
                // can use visual.Objects without a null check.
                if (Guid.TryParse(entity.VisualResourceID, out visualId)
                    && (visual = ResourceManager.Instance.GetResource(visualId) as VisualResource) != null
                    && visual.Objects != null && uses(visual))
                {
                    related.Add(entity);
                }
            }

            if (related.Count == 0)
            {
                messageService.PostWarningMessage("No visual in the level uses " + usedResource);
                return;
            }

            // Example: with three matches and listAll set, three info lines are posted; without
            // it, only the first match in registry order is focused and selected.
            if (listAll)
            {
                foreach (Entity entity in related)
                    messageService.PostInfoMessage(string.Format("{0} is used by {1} <{2}>", usedResource, entity.Name, entity.GUID));
            }
            else
            {
                related[0].Focus();
                SelectionManager.Instance.Select(null, related[0], true);
            }
        }
    }
}
