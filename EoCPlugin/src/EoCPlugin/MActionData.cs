/*
 * Wraps a pointer to a native action record and exposes its fields as typed properties for a
 * property grid. GetProperties reflects over the class's readable properties and builds a
 * descriptor for each. It swaps the editor for TemplateAfterDestruction according to ActionUsage,
 * then lets FilterProperties null out every categorised group that doesn't belong to the current
 * ActionType, so the grid shows only the fields relevant to that action. Each field property reads
 * or writes raw bytes at a fixed offset from the pointer, and several properties alias the same
 * offsets because different action types reuse the same storage. The pointer must stay valid for
 * as long as any property is read or written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using AlnoTix;
using eoc;
using VisualHint.SmartPropertyGrid;
using GameObjects;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Acts as its own type descriptor: the grid asks GetProperties for the field list, and the
    /// field accessors go through m_ActionData on every call. Values are read from and written to
    /// native memory directly rather than held in this object; the one exception is the cached
    /// TeleportTarget wrapper.
    /// </summary>
    public class MActionData : CustomTypeDescriptor, IDisposable
    {
        /// <summary>
        /// Native action record, set once by the constructor and never replaced. Offset 4 holds the
        /// action type; offsets 9 through 36 hold type-specific fields whose meaning depends on
        /// that type, so the same bytes are read through different properties.
        /// </summary>
        private unsafe IActionData* m_ActionData;
        /// <summary>
        /// Created on first read of Target and reused afterwards, so repeated reads return the same
        /// wrapper object.
        /// </summary>
        private TeleportTarget m_TeleportTarget;

        /// <summary>
        /// The attributes filter argument is ignored; visibility is decided only by Browsable
        /// attributes and by FilterProperties. The result holds one descriptor per visible readable
        /// property.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Keyed by property name so FilterProperties can find entries and null them; a null
            // value marks a property to drop later. Add throws if two readable properties share a
            // name.
            Dictionary<string, PropertyDescriptor> dictionary = new Dictionary<string, PropertyDescriptor>();
            PropertyInfo[] properties = GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in properties)
            {
                if (propertyInfo.CanRead)
                {
                    // A property is hidden here only when it carries exactly one Browsable
                    // attribute set to false, as ActionType does. It still gets a key, but with a
                    // null value, so it is skipped when the collection is built.
                    BrowsableAttribute[] allAttributes = AttributeHelper.GetAllAttributes(this, propertyInfo.Name, typeof(BrowsableAttribute));
                    if (allAttributes.Length == 1 && !allAttributes[0].Browsable)
                    {
                        dictionary.Add(propertyInfo.Name, null);
                        continue;
                    }

                    Attribute[] allAttributes2 = AttributeHelper.GetAllAttributes(this, propertyInfo.Name);
                    // The template picker depends on what the action is attached to: with
                    // ActionUsage equal to Action the character template editor is used, and any
                    // other usage gets the item template editor. Only the EditorAttribute entry is
                    // replaced; the other attributes pass through unchanged.
                    if (propertyInfo.Name == "TemplateAfterDestruction")
                    {
                        for (int j = 0; j < allAttributes2.Length; j++)
                        {
                            if (allAttributes2[j].GetType() == typeof(EditorAttribute))
                            {
                                if (ActionUsage == EActionUsage.Action)
                                {
                                    allAttributes2[j] = new EditorAttribute(typeof(CharacterTemplateIdEditor), typeof(System.Drawing.Design.UITypeEditor));
                                }
                                else
                                {
                                    allAttributes2[j] = new EditorAttribute(typeof(ItemTemplateIdEditor), typeof(System.Drawing.Design.UITypeEditor));
                                }
                            }
                        }
                    }
                    // Binds the reflected property to this instance with the possibly adjusted
                    // attribute set, so reads and writes from the grid reach the native record
                    // through the property accessors.
                    dictionary.Add(propertyInfo.Name, new CustomPropertyDescriptor(this, propertyInfo, allAttributes2));
                }
            }
            // Runs only after every descriptor is in the map, so it can null out whole categories
            // at once before nulls are dropped below.
            FilterProperties(dictionary);
            ArrayList arrayList = new ArrayList();
            // Hand-written equivalent of a foreach over the values. Null entries, from hidden or
            // filtered properties, are skipped, so the returned collection holds only visible
            // descriptors, in the dictionary's enumeration order.
            Dictionary<string, PropertyDescriptor>.ValueCollection.Enumerator enumerator = dictionary.Values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PropertyDescriptor current = enumerator.Current;
                    if (current != null)
                    {
                        arrayList.Add(current);
                    }
                }
                // ToArray with the element type yields a typed array that can be cast to
                // PropertyDescriptor[] for the collection constructor.
                return new PropertyDescriptorCollection((PropertyDescriptor[])arrayList.ToArray(typeof(PropertyDescriptor)));
            }
            finally
            {
                ((IDisposable)enumerator).Dispose();
            }
        }

        /// <summary>
        /// Delegates with a null filter, which the other overload ignores anyway, so both overloads
        /// return the same set.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// Stores the pointer without copying the record. There is no null check here; ActionType
        /// tolerates a null pointer, but every other field accessor dereferences it directly and so
        /// requires a valid, non-null record.
        /// </summary>
        public unsafe MActionData(IActionData* _actionData, EActionUsage usage)
        {
            m_ActionData = _actionData;
            ActionUsage = usage;
        }

        /// <summary>
        /// Standard dispose pattern: runs the virtual cleanup with disposing set to true and
        /// suppresses finalisation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases nothing at this level; a derived class can override it. The flag is marshalled
        /// as a one-byte value.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        /// <summary>
        /// Not stored in native memory. It only steers the editor choice for
        /// TemplateAfterDestruction in GetProperties, and since it has no Category attribute
        /// FilterProperties never hides it.
        /// </summary>
        public EActionUsage ActionUsage { get; set; }

        /// <summary>
        /// Hidden from the grid, but it drives both FilterProperties and ToString, so a change to
        /// the native type at offset 4 changes which fields are shown.
        /// </summary>
        [Browsable(false)]
        [Category("General")]
        public unsafe EActionType ActionType
        {
            get
            {
                if (m_ActionData != null)
                {
                    // Reads a 32-bit int at byte offset 4 and maps each code explicitly to the
                    // managed enum; for example 3 yields Teleport and 12 yields Use_Skill. A code
                    // outside 0 to 21, or a null pointer, falls through to None, which leaves no
                    // type-specific category visible.
                    switch (*(int*)((byte*)m_ActionData + 4))
                    {
                        case 0:
                            return EActionType.None;
                        case 1:
                            return EActionType.Open_Close;
                        case 2:
                            return EActionType.Destroy;
                        case 3:
                            return EActionType.Teleport;
                        case 4:
                            return EActionType.Create_Surface;
                        case 5:
                            return EActionType.Destroy_Parameters;
                        case 6:
                            return EActionType.Equip;
                        case 7:
                            return EActionType.Consume;
                        case 8:
                            return EActionType.Story_Use;
                        case 9:
                            return EActionType.Door;
                        case 10:
                            return EActionType.Create_Puddle;
                        case 11:
                            return EActionType.Book;
                        case 12:
                            return EActionType.Use_Skill;
                        case 13:
                            return EActionType.Skill_Book;
                        case 14:
                            return EActionType.Sit;
                        case 15:
                            return EActionType.Lie;
                        case 16:
                            return EActionType.Identify;
                        case 17:
                            return EActionType.Repair;
                        case 18:
                            return EActionType.Lockpick;
                        case 19:
                            return EActionType.Story_UseInInventory;
                        case 20:
                            return EActionType.Disarm_Trap;
                        case 21:
                            return EActionType.KickstarterMessageInABottle;
                    }
                }
                return EActionType.None;
            }
        }

        /// <summary>
        /// Read-only property; the grid edits the teleport target through the wrapper's own
        /// converter and editor rather than replacing it.
        /// </summary>
        [Category("TeleportTarget")]
        [TypeConverter(typeof(TeleportTargetTypeConverter))]
        [Editor(typeof(TriggerSelectEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("The object to teleport to")]
        public unsafe TeleportTarget Target
        {
            get
            {
                // The wrapper receives the same pointer, so edits made through it land in this
                // action's native record.
                if (m_TeleportTarget == null)
                {
                    TeleportTarget teleportTarget = (m_TeleportTarget = new TeleportTarget());
                    teleportTarget.m_ActionData = m_ActionData;
                }
                return m_TeleportTarget;
            }
        }

        [Category("Create Surface")]
        [Description("The type of the surface")]
        public unsafe ESurfaceType SurfaceType
        {
            get
            {
                // Reads a 32-bit int at offset 12 as the native surface enum. Each native value
                // maps to the managed value of the same name; any unlisted native value reads as
                // None.
                eoc.ESurfaceType surfaceType = (eoc.ESurfaceType)(*(int*)((byte*)m_ActionData + 12));
                return surfaceType switch
                {
                    eoc.ESurfaceType.None => ESurfaceType.None,
                    eoc.ESurfaceType.Water => ESurfaceType.Water,
                    eoc.ESurfaceType.Ice => ESurfaceType.Ice,
                    eoc.ESurfaceType.Ooze => ESurfaceType.Ooze,
                    eoc.ESurfaceType.Fire => ESurfaceType.Fire,
                    eoc.ESurfaceType.Elecrified => ESurfaceType.Elecrified,
                    eoc.ESurfaceType.Oil => ESurfaceType.Oil,
                    eoc.ESurfaceType.Lava => ESurfaceType.Lava,
                    eoc.ESurfaceType.Blood => ESurfaceType.Blood,
                    eoc.ESurfaceType.Blood_Frozen => ESurfaceType.Blood_Frozen,
                    eoc.ESurfaceType.Blood_Electrified => ESurfaceType.Blood_Electrified,
                    eoc.ESurfaceType.CloudPoison => ESurfaceType.CloudPoison,
                    eoc.ESurfaceType.CloudStatic => ESurfaceType.CloudStatic,
                    eoc.ESurfaceType.CloudSteam => ESurfaceType.CloudSteam,
                    eoc.ESurfaceType.CloudSmoke => ESurfaceType.CloudSmoke,
                    _ => ESurfaceType.None,
                };
            }
            // Writes the mapped value back as a 32-bit int at offset 12, the slot
            // PuddleSurfaceType also uses; an unlisted managed value is stored as native None.
            set
            {
                *(int*)((byte*)m_ActionData + 12) = (int)(value switch
                {
                    ESurfaceType.None => eoc.ESurfaceType.None,
                    ESurfaceType.Water => eoc.ESurfaceType.Water,
                    ESurfaceType.Ice => eoc.ESurfaceType.Ice,
                    ESurfaceType.Ooze => eoc.ESurfaceType.Ooze,
                    ESurfaceType.Fire => eoc.ESurfaceType.Fire,
                    ESurfaceType.Elecrified => eoc.ESurfaceType.Elecrified,
                    ESurfaceType.Oil => eoc.ESurfaceType.Oil,
                    ESurfaceType.Lava => eoc.ESurfaceType.Lava,
                    ESurfaceType.Blood => eoc.ESurfaceType.Blood,
                    ESurfaceType.Blood_Frozen => eoc.ESurfaceType.Blood_Frozen,
                    ESurfaceType.Blood_Electrified => eoc.ESurfaceType.Blood_Electrified,
                    ESurfaceType.CloudPoison => eoc.ESurfaceType.CloudPoison,
                    ESurfaceType.CloudStatic => eoc.ESurfaceType.CloudStatic,
                    ESurfaceType.CloudSteam => eoc.ESurfaceType.CloudSteam,
                    ESurfaceType.CloudSmoke => eoc.ESurfaceType.CloudSmoke,
                    _ => eoc.ESurfaceType.None,
                });
            }
        }

        [Category("Create Surface")]
        [Description("The lifetime of the surface")]
        public unsafe float LifeTime
        {
            get
            {
                // Float at offset 16, the same slot PuddleLifeTime uses.
                return *(float*)((byte*)m_ActionData + 16);
            }
            set
            {
                *(float*)((byte*)m_ActionData + 16) = value;
            }
        }

        [Category("Create Surface")]
        [Description("The radius of the surface")]
        public unsafe float Radius
        {
            get
            {
                // Float at offset 20; under the puddle layout the same bytes are PuddleTimeout, so
                // editing one changes the other.
                return *(float*)((byte*)m_ActionData + 20);
            }
            set
            {
                *(float*)((byte*)m_ActionData + 20) = value;
            }
        }

        [Category("Create Surface")]
        [Description("Set surface owner to the action source")]
        public unsafe bool ExternalCauseAsSurfaceOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Any nonzero byte at offset 24 reads as true; the setter writes a single byte.
                // Under the puddle layout these bytes belong to TotalCells, so the two views
                // overlap.
                return *((byte*)m_ActionData + 24) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 24) = value;
            }
        }

        /// <summary>
        /// Same slot and mapping as SurfaceType, offset 12; kept as a separate property so the
        /// Create Puddle category shows it under its own display name.
        /// </summary>
        [Category("Create Puddle")]
        [DisplayName("Surface type")]
        [Description("The type of the surface")]
        public unsafe ESurfaceType PuddleSurfaceType
        {
            get
            {
                eoc.ESurfaceType surfaceType = (eoc.ESurfaceType)(*(int*)((byte*)m_ActionData + 12));
                return surfaceType switch
                {
                    eoc.ESurfaceType.None => ESurfaceType.None,
                    eoc.ESurfaceType.Water => ESurfaceType.Water,
                    eoc.ESurfaceType.Ice => ESurfaceType.Ice,
                    eoc.ESurfaceType.Ooze => ESurfaceType.Ooze,
                    eoc.ESurfaceType.Fire => ESurfaceType.Fire,
                    eoc.ESurfaceType.Elecrified => ESurfaceType.Elecrified,
                    eoc.ESurfaceType.Oil => ESurfaceType.Oil,
                    eoc.ESurfaceType.Lava => ESurfaceType.Lava,
                    eoc.ESurfaceType.Blood => ESurfaceType.Blood,
                    eoc.ESurfaceType.Blood_Frozen => ESurfaceType.Blood_Frozen,
                    eoc.ESurfaceType.Blood_Electrified => ESurfaceType.Blood_Electrified,
                    eoc.ESurfaceType.CloudPoison => ESurfaceType.CloudPoison,
                    eoc.ESurfaceType.CloudStatic => ESurfaceType.CloudStatic,
                    eoc.ESurfaceType.CloudSteam => ESurfaceType.CloudSteam,
                    eoc.ESurfaceType.CloudSmoke => ESurfaceType.CloudSmoke,
                    _ => ESurfaceType.None,
                };
            }
            set
            {
                *(int*)((byte*)m_ActionData + 12) = (int)(value switch
                {
                    ESurfaceType.None => eoc.ESurfaceType.None,
                    ESurfaceType.Water => eoc.ESurfaceType.Water,
                    ESurfaceType.Ice => eoc.ESurfaceType.Ice,
                    ESurfaceType.Ooze => eoc.ESurfaceType.Ooze,
                    ESurfaceType.Fire => eoc.ESurfaceType.Fire,
                    ESurfaceType.Elecrified => eoc.ESurfaceType.Elecrified,
                    ESurfaceType.Oil => eoc.ESurfaceType.Oil,
                    ESurfaceType.Lava => eoc.ESurfaceType.Lava,
                    ESurfaceType.Blood => eoc.ESurfaceType.Blood,
                    ESurfaceType.Blood_Frozen => eoc.ESurfaceType.Blood_Frozen,
                    ESurfaceType.Blood_Electrified => eoc.ESurfaceType.Blood_Electrified,
                    ESurfaceType.CloudPoison => eoc.ESurfaceType.CloudPoison,
                    ESurfaceType.CloudStatic => eoc.ESurfaceType.CloudStatic,
                    ESurfaceType.CloudSteam => eoc.ESurfaceType.CloudSteam,
                    ESurfaceType.CloudSmoke => eoc.ESurfaceType.CloudSmoke,
                    _ => eoc.ESurfaceType.None,
                });
            }
        }

        [DisplayName("Puddle Timeout")]
        [Category("Create Puddle")]
        [Description("The the to wait until the action starts")]
        public unsafe float PuddleTimeout
        {
            get
            {
                // Float at offset 20, shared with Radius from the Create Surface layout.
                return *(float*)((byte*)m_ActionData + 20);
            }
            set
            {
                *(float*)((byte*)m_ActionData + 20) = value;
            }
        }

        [DisplayName("Lifetime")]
        [Category("Create Puddle")]
        [Description("The lifetime of the surface")]
        public unsafe float PuddleLifeTime
        {
            get
            {
                // Float at offset 16, shared with LifeTime from the Create Surface layout.
                return *(float*)((byte*)m_ActionData + 16);
            }
            set
            {
                *(float*)((byte*)m_ActionData + 16) = value;
            }
        }

        [Category("Create Puddle")]
        [Description("The total amount of cell to create")]
        public unsafe int TotalCells
        {
            get
            {
                // The puddle layout runs: type at 12, lifetime at 16, timeout at 20, total cells
                // at 24, cells per growth step at 28, grow timeout at 32, owner flag at 36.
                return *(int*)((byte*)m_ActionData + 24);
            }
            set
            {
                *(int*)((byte*)m_ActionData + 24) = value;
            }
        }

        [Category("Create Puddle")]
        [Description("The cells to create when growing")]
        public unsafe int CellsAtGrow
        {
            get
            {
                // 32-bit int at offset 28; only the puddle layout reads this slot.
                return *(int*)((byte*)m_ActionData + 28);
            }
            set
            {
                *(int*)((byte*)m_ActionData + 28) = value;
            }
        }

        [Category("Create Puddle")]
        [Description("The grow timeout")]
        public unsafe float GrowTimeout
        {
            get
            {
                // Float at offset 32; only the puddle layout reads this slot.
                return *(float*)((byte*)m_ActionData + 32);
            }
            set
            {
                *(float*)((byte*)m_ActionData + 32) = value;
            }
        }

        [Category("Create Puddle")]
        [Description("Set surface owner to the action source")]
        public unsafe bool PuddleExternalCauseAsSurfaceOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Byte at offset 36; any nonzero value reads as true and the setter writes one
                // byte.
                return *((byte*)m_ActionData + 36) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 36) = value;
            }
        }

        [Category("Destroy Parameters")]
        [TypeConverter(typeof(VisualResourceTypeConverter))]
        [Description("Visual on Destruction")]
        [Editor(typeof(ResourceIdEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public unsafe string VisualOnDestruction
        {
            get
            {
                // Read-only; converts the FixedString at offset 12 with Native.GetString and
                // copies it into a managed string, so the result does not change if the native
                // value later does.
                return new string(Native.GetString((FixedString*)((byte*)m_ActionData + 12)));
            }
        }

        [Category("Destroy Parameters")]
        [Editor(typeof(TemplateIdEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Template after Destruction")]
        public unsafe string TemplateAfterDestruction
        {
            get
            {
                // The destroy parameters begin at offset 16, and their first member is read as a
                // FixedString that is later passed to the GUID lookup.
                DestroyParametersData* ptr = (DestroyParametersData*)((byte*)m_ActionData + 16);
                FixedString* pStr = (FixedString*)ptr;
                // Returns an empty string without any lookup when the first int of the FixedString
                // equals that of the empty FixedString, or when it has no C string.
                if (*(int*)pStr == *(int*)Native.EmptyFixedString || Native.FixedStringGetCStr(pStr) == 0u)
                {
                    return string.Empty;
                }
                // Resolves the GUID through the template store's resource manager and returns the
                // template's name, not the raw GUID.
                return new string(Native.GetNameString(Native.GetTemplateName(
                    Native.ResourceManagerGetResourceByGuid(Native.GetTemplateStore(), (FixedString*)ptr))));
            }
        }

        [Category("Consume")]
        [Description("Overwrite the item to consume")]
        [TypeConverter(typeof(ConsumableStatsConverter))]
        public unsafe string ConsumeStatsId
        {
            get
            {
                // Read-only FixedString at offset 12; the same bytes back VisualOnDestruction,
                // BookId, SkillID and SkillBookID under their own action types.
                return new string(Native.GetString((FixedString*)((byte*)m_ActionData + 12)));
            }
        }

        [Category("Book")]
        [Description("Overwrite the item to consume")]
        public unsafe string BookId
        {
            get
            {
                // Same offset-12 FixedString read as ConsumeStatsId, shown only for Book actions.
                return new string(Native.GetString((FixedString*)((byte*)m_ActionData + 12)));
            }
        }

        [Category("Use Skill")]
        [Description("Skill ID")]
        [TypeConverter(typeof(SkillRootConverter))]
        public unsafe string SkillID
        {
            get
            {
                // Offset-12 FixedString shown only for Use_Skill actions; the converter supplies
                // the skill list.
                return new string(Native.GetString((FixedString*)((byte*)m_ActionData + 12)));
            }
        }

        [Category("Use Skill")]
        [Description("Consume item")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public unsafe bool Consume
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Byte at offset 16, shared with ConsumeBook; nonzero reads as true and the setter
                // writes one byte.
                return *((byte*)m_ActionData + 16) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 16) = value;
            }
        }

        [Category("Skill book")]
        [Description("Skill ID")]
        [TypeConverter(typeof(SkillRootConverter))]
        public unsafe string SkillBookID
        {
            get
            {
                // Offset-12 FixedString shown only for Skill_Book actions.
                return new string(Native.GetString((FixedString*)((byte*)m_ActionData + 12)));
            }
        }

        [Category("Skill book")]
        [Description("Consume item")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public unsafe bool ConsumeBook
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Same offset-16 byte as Consume, shown under the Skill book category.
                return *((byte*)m_ActionData + 16) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 16) = value;
            }
        }

        [Category("Repair")]
        [Description("Consume item")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public unsafe bool ConsumeRepairHammer
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Byte at offset 9. ConsumeIdentifyDevice, ConsumeDisarmKit and ConsumeLockpick
                // use this same byte, each visible only under its own action type.
                return *((byte*)m_ActionData + 9) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 9) = value;
            }
        }

        [Category("Identify")]
        [Description("Consume item")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public unsafe bool ConsumeIdentifyDevice
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Offset-9 byte, shown only for Identify actions.
                return *((byte*)m_ActionData + 9) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 9) = value;
            }
        }

        [Category("Disarm Trap")]
        [Description("Consume item")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public unsafe bool ConsumeDisarmKit
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Offset-9 byte, shown only for Disarm_Trap actions.
                return *((byte*)m_ActionData + 9) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 9) = value;
            }
        }

        [Category("Lockpick")]
        [Description("Consume item")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public unsafe bool ConsumeLockpick
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Offset-9 byte, shown only for Lockpick actions.
                return *((byte*)m_ActionData + 9) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                *(bool*)((byte*)m_ActionData + 9) = value;
            }
        }

        [Category("Sitting")]
        [Description("Heal Percentage")]
        public unsafe float SittingHealPercentage
        {
            get
            {
                // Float at offset 12; LyingHealPercentage reads the same slot for Lie actions.
                return *(float*)((byte*)m_ActionData + 12);
            }
            set
            {
                *(float*)((byte*)m_ActionData + 12) = value;
            }
        }

        [Category("Lying")]
        [Description("Heal Percentage")]
        public unsafe float LyingHealPercentage
        {
            get
            {
                // Offset-12 float, shown only for Lie actions.
                return *(float*)((byte*)m_ActionData + 12);
            }
            set
            {
                *(float*)((byte*)m_ActionData + 12) = value;
            }
        }

        /// <summary>
        /// Returns the pointer given to the constructor, so callers can hand the same record back
        /// to native code.
        /// </summary>
        public unsafe IActionData* GetActionData()
        {
            return m_ActionData;
        }

        public override string ToString()
        {
            // Produces a readable label for lists; ActionType is reread on each call, so the label
            // follows changes to the native type code.
            switch (ActionType)
            {
                case EActionType.Open_Close:
                    return "Open/Close";
                case EActionType.Create_Surface:
                    {
                        string str;
                        // With native surface Fire the label is "Create Fire surface"; with None
                        // it falls back to "Create surface".
                        if (SurfaceType != ESurfaceType.None)
                        {
                            str = string.Format("Create {0} surface", Enum.GetName(typeof(ESurfaceType), (object)SurfaceType));
                        }
                        else
                        {
                            str = "Create surface";
                        }
                        return str;
                    }
                case EActionType.Destroy_Parameters:
                    return "Destroy Parameters";
                case EActionType.Consume:
                    // The enum name is the first part, so a stats id X gives "Consume X".
                    return String.Format("{0} {1}", Enum.GetName(typeof(EActionType), (object)ActionType), ConsumeStatsId);
                case EActionType.Story_Use:
                    return "Send a use event to Osiris";
                case EActionType.Create_Puddle:
                    {
                        string str;
                        // Mirrors the surface case: a Water puddle reads "Create Water puddle",
                        // and None gives "Create puddle".
                        if (PuddleSurfaceType != ESurfaceType.None)
                        {
                            str = string.Format("Create {0} puddle", Enum.GetName(typeof(ESurfaceType), (object)PuddleSurfaceType));
                        }
                        else
                        {
                            str = "Create puddle";
                        }
                        return str;
                    }
                case EActionType.Book:
                    return String.Format("{0} {1}", "Book: ", BookId);
                case EActionType.Use_Skill:
                    return "Use Skill";
                case EActionType.Skill_Book:
                    return "Skill book";
                case EActionType.Story_UseInInventory:
                    return "Send a use event to Osiris (must be picked up)";
                case EActionType.KickstarterMessageInABottle:
                    return "Kickstarter Message In A Bottle";
            }
            // Every type without a case above, such as Teleport, Sit or Door, shows its enum name;
            // an unknown native code shows "None".
            return Enum.GetName(typeof(EActionType), (object)this.ActionType);
        }

        /// <summary>
        /// Starts with every category marked hidden, un-hides the one matching ActionType, then
        /// nulls every property whose single Category attribute is still in the hidden list.
        /// General is never un-hidden. Types with no case below, such as Open_Close, Destroy, Door
        /// or Equip, leave all categories hidden, so only uncategorised properties such as
        /// ActionUsage remain. Derived classes can override it.
        /// </summary>
        protected virtual void FilterProperties(Dictionary<System.String, System.ComponentModel.PropertyDescriptor> propertyMap)
        {
            var arrayList = new ArrayList();
            arrayList.Add("General");
            arrayList.Add("TeleportTarget");
            arrayList.Add("Create Surface");
            arrayList.Add("Create Puddle");
            arrayList.Add("Destroy Parameters");
            arrayList.Add("Consume");
            arrayList.Add("Book");
            arrayList.Add("Use Skill");
            arrayList.Add("Skill book");
            arrayList.Add("Lockpick");
            arrayList.Add("Repair");
            arrayList.Add("Identify");
            arrayList.Add("Disarm Trap");
            arrayList.Add("Sitting");
            arrayList.Add("Lying");

            switch (this.ActionType)
            {
                case EActionType.Teleport:
                    // Teleport actions keep the Target property visible through its TeleportTarget
                    // category.
                    arrayList.Remove("TeleportTarget");
                    break;
                case EActionType.Create_Surface:
                    arrayList.Remove("Create Surface");
                    break;
                case EActionType.Destroy_Parameters:
                    arrayList.Remove("Destroy Parameters");
                    break;
                case EActionType.Consume:
                    arrayList.Remove("Consume");
                    break;
                case EActionType.Create_Puddle:
                    arrayList.Remove("Create Puddle");
                    break;
                case EActionType.Book:
                    arrayList.Remove("Book");
                    break;
                case EActionType.Use_Skill:
                    arrayList.Remove("Use Skill");
                    break;
                case EActionType.Skill_Book:
                    arrayList.Remove("Skill book");
                    break;
                case EActionType.Sit:
                    arrayList.Remove("Sitting");
                    break;
                case EActionType.Lie:
                    arrayList.Remove("Lying");
                    break;
                case EActionType.Identify:
                    arrayList.Remove("Identify");
                    break;
                case EActionType.Repair:
                    arrayList.Remove("Repair");
                    break;
                case EActionType.Lockpick:
                    arrayList.Remove("Lockpick");
                    break;
                case EActionType.Disarm_Trap:
                    arrayList.Remove("Disarm Trap");
                    break;
            }

            // Matching keys are collected here and assigned only after both loops finish, so the
            // dictionary is not modified while its Keys collection is being enumerated.
            var arrayList2 = new ArrayList();

            foreach (String category in arrayList)
            {
                foreach (String key in propertyMap.Keys)
                {
                    CategoryAttribute[] allAttributes = AttributeHelper.GetAllAttributes(this, key, typeof(CategoryAttribute));
                    // A property with no Category attribute or with several never matches and is
                    // never filtered out. Keys whose value is already null are matched too and
                    // simply stay null.
                    if (allAttributes.Length == 1 && allAttributes[0].Category == category)
                    {
                        arrayList2.Add(key);
                    }
                }
            }

            foreach (String propertyName2 in arrayList2)
            {
                // Setting the value to null keeps the key, and GetProperties then drops the entry
                // when it builds the collection.
                propertyMap[propertyName2] = null;
            }
        }
    }
}
