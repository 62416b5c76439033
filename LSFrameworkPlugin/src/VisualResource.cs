/*
 * Wraps a native visual resource. It reaches the native visual by stepping back 4 bytes from the
 * resource part the base holds, then reads LOD distances, attachments and the visual name from it
 * and rewrites the LOD list. ListDependencies gathers the animation, sound, material and
 * attached-visual resources this visual names by GUID, resolving each through
 * ResourceManager.Instance. The animation bank and transition grid are managed objects owned by
 * each wrapper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Design;
using System.Security.Permissions;
using System.ComponentModel;
using AlnoTix;
using VisualHint.SmartPropertyGrid;
using System.Windows.Forms;


namespace DortaLor
{
    public partial class VisualResource : Resource
    {
        // The visual's animations (of no animation type until one is chosen) and transitions.
        AnimationBank m_AnimationBank = new AnimationBank { Type = "<none>" };
        TransitionGrid m_TransitionGrid = new TransitionGrid();

        /// <summary>
        /// Field initializers give the copy its own empty animation bank and transition grid; only
        /// the native resource is copied, through the base.
        /// </summary>
        public VisualResource(VisualResource other)
            : base(other)
        {
        }

        /// <summary>
        /// The base keeps the resource part, 4 bytes into the native visual.
        /// </summary>
        public unsafe VisualResource(ResourceManager resourceManager, ls.VisualResource* resource)
            : base(resource != null ? &resource->Resource : null)
        {
        }

        
        /// <summary>
        /// Describes one object of the visual with its material and LOD; CompareByOriginalIndex
        /// fits List.Sort as a Comparison.
        /// </summary>
        public class ObjectDesc
        {
            public string ObjectID;
            public string MaterialID;
            public byte LOD;
            public uint OriginalIndex;
            /// <summary>
            /// Compares instead of subtracting, so uint indices above int.MaxValue can't wrap and
            /// flip the order; equal indices give 0.
            /// </summary>
            static public int CompareByOriginalIndex(ObjectDesc x, ObjectDesc y)
            {
                if (x.OriginalIndex > y.OriginalIndex)
                        return 1;
                else
                       if (x.OriginalIndex < y.OriginalIndex)
                        return -1;
                return 0;
            }
        }

        public string VisualName
        {
            get
            {
                unsafe
                {

                    // A null resource part becomes a null native visual, which is passed to the
                    // native call as it is.
                    ls.VisualResource* returnValue = ((ls.VisualResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    return new string(ls_sr.ls.VisualResourceManaged.GetUKeyname(returnValue));
                }
            }
        }

        public override void ListDependencies(List<String> out_Feedback)
        {
            // Animations are resolved from ComplexName as a GUID, and new Guid throws
            // FormatException for text that isn't one. Sound strings below go through TryParseGuid
            // instead and are skipped when invalid.
            if (AnimBank != null)
            {
                foreach (Animation animation in AnimBank.Animations)
                {
                    Resource animResource = ResourceManager.Instance.GetResource(new Guid(animation.ComplexName));
                    if (animResource != null)
                    {
                        out_Feedback.Add("The visual resource \"" + Name + "\", has a dependency on animation resource \"" + animResource.Name + "\"");
                    }

                    foreach (AnimationTextKey textKey in animation.UserKeys)
                    {
                        String soundResource = null;
                        // Only sound and footstep keys carry a sound; effect keys and others leave
                        // soundResource null and add nothing.
                        MAnimationTextkeyEventType eventType = textKey.Properties.GetEventType();
                        if (eventType == MAnimationTextkeyEventType.Sound)
                            soundResource = ((AnimationSoundEventProperties)textKey.Properties).SoundResource;
                        else if (eventType == MAnimationTextkeyEventType.FootStep)
                            soundResource = ((AnimationFootStepEventProperties)textKey.Properties).SoundResource;

                        // Unknown GUIDs add no line, so the feedback lists only dependencies the
                        // manager can resolve.
                        if (!String.IsNullOrEmpty(soundResource))
                        {
                            Guid soundGuid = new Guid();
                            if (Module1.TryParseGuid(soundResource, ref soundGuid))
                            {
                                Resource soundRes = ResourceManager.Instance.GetResource(soundGuid);
                                if (soundRes != null)
                                {
                                    out_Feedback.Add("The visual resource \"" + Name + "\", has a dependency on the sound resource \"" + soundRes.Name + "\"");
                                }
                            }
                        }
                    }
                }
            }

            if (Objects != null)
            {
                foreach (ObjectDesc obj in Objects)
                {
                    Resource matRes = ResourceManager.Instance.GetResource(new Guid(obj.MaterialID));
                    if (matRes != null)
                    {
                        out_Feedback.Add("The visual resource \"" + Name + "\", has a dependency on the material resource \"" + matRes.Name + "\"");
                    }
                }
            }

            // Attachments builds a new list from native data on each read, so it is read only once
            // here.
            List<Attachment> attachments = Attachments;
            if (attachments != null)
            {
                foreach (Attachment attachment in attachments)
                {
                    Resource attachedRes = ResourceManager.Instance.GetResource(new Guid(attachment.VisualUUID));
                    if (attachedRes != null)
                    {
                        out_Feedback.Add("The visual resource \"" + Name + "\", has a dependency on the visual resource\"" + attachedRes.Name + "\", which is attached to bone with name\"" + attachment.BoneName + "\"");
                    }
                }
            }
        }

        [Browsable(false)]
        public List<float> LODDistances
        {
            get
            {
                // A new list is built on every read, so changing it doesn't touch the native LODs;
                // the whole list has to be assigned back through the setter.
                List<float> distances = new List<float>();
                unsafe
                {
                    ls.VisualResource* res = ((ls.VisualResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    if (res != null)
                    {
                        for (int i = 0; i < res->GetLODCount(); ++i)
                            distances.Add(res->GetLODDistance(i));
                    }
                }
                return distances;
            }
            set
            {
                unsafe
                {
                    ls.VisualResource* res = ((ls.VisualResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    // The old values are captured before Clear, because a read after it would
                    // return the new list; the notification carries them.
                    List<float> oldDistances = LODDistances;
                    res->Clear();

                    // SetLODDistance is called once per value in list order: for [10, 25] the
                    // native visual is cleared, then called with 10 and then with 25.
                    for (int i = 0; i < value.Count; ++i)
                    {
                        res->SetLODDistance(value[i]);
                    }

                    NotifyPropertyChanged("LODDistances", oldDistances);
                }
            }
        }

        [Browsable(false)]
        public List<Attachment> Attachments
        {
            get
            {
                List<Attachment> attachments = new List<Attachment>();
                unsafe
                {
                    ls.VisualResource* res = ((ls.VisualResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    ls.lu* attachArr = ls_sr.ls.VisualResourceManaged.GetAttachments(res);
                    // Each native descriptor is 36 bytes, with the UUID string at offset 4 and the
                    // bone name string at offset 8, so descriptor 2 starts 72 bytes into mpDescs.
                    for (uint i = 0; i < (uint)attachArr->mCount; ++i)
                    {
                        sbyte* attachment = attachArr->mpDescs + i * 36;
                        string visualUUID = new string(ls_sr.ls.FixedStringManaged.GetString(attachment + 4));
                        string boneName = new string(ls_sr.ls.STDStringManaged.c_str((ls.STDString*)(attachment + 8)));
                        attachments.Add(new Attachment(visualUUID, boneName));
                    }
                }

                return attachments;
            }
        }

        /// <summary>
        /// Only adds the .gr2 file filter and file picker for the property grid; reading still goes
        /// to the base.
        /// </summary>
        [FileDialogFilter("Models (*.gr2)|*.gr2")]
        [Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public override String SourceFile
        {
            get
            {
                return base.SourceFile;
            }
        }

        public override String TypeId
        {
            get
            {
                return "VisualResource";
            }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get
            {
                return Valid ? 4 : 0;
            }
        }

        public AnimationBank AnimBank
        {
            get
            {
                return m_AnimationBank;
            }
        }

        public TransitionGrid Transitions
        {
            get
            {
                return m_TransitionGrid;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// True when there is no action map or its templates didn't change; otherwise the result of
        /// saving the refreshed map.
        /// </summary>
        public bool UpdateActionMap()
        {
            bool result = true;
            MActionMap actionMap = ActionTemplateManager.GetActionMap(GUID.ToString());
            if (actionMap != null && actionMap.RefreshActionTemplates())
            {
                result = actionMap.Save();
            }
            return result;
        }

        public override AlnoTix.ISelectable Clone(bool bUpdateView)
        {
            VisualResource newVisualResource = new VisualResource(this);
            ResourceManager.Instance.FlagResourcesUpdated();
            return newVisualResource;
        }

        /// <summary>
        /// Summaries that replace the base's empty Custom strings; the attachment count builds a
        /// fresh list from native data each time.
        /// </summary>
        public override string Custom1
        {
            get
            {
                return "Objects: " + Objects.Count;
            }
        }
        public override string Custom2
        {
            get
            {
                return "Attachments: " + Attachments.Count;
            }
        }
    }
}
