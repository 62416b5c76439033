/*
 * Data holders for a character's visual choices. MCharacterVisualSetRandom stores four visual and
 * five colour indices, each paired with a flag marking it unassigned, and can be cloned field by
 * field. MCharacterVisualSet stores four lists of VisualResource and three lists of Color plus a
 * read-only flag. It offers a copy constructor and a GUID-based membership test. FillInTo writes
 * those lists into a native ls.VisualSet through ls.Globals calls in unsafe code.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using AlnoTix;
using DortaLor;
using System.Drawing;

namespace EoCPlugin
{
  /// <summary>
  /// Each of the nine slots has an index and a flag; while the flag is true, readers such as
  /// MCharacterVisualSetRandomConverter show the slot as "*" instead of its index.
  /// </summary>
  public class MCharacterVisualSetRandom
  {
    /// <summary>
    /// Sets all nine flags to true, the same values the field initialisers give, so a new instance
    /// has every slot unassigned and every index 0.
    /// </summary>
    public MCharacterVisualSetRandom()
    {
        m_Visual1Unassigned = true;
        m_Visual2Unassigned = true;
        m_Visual3Unassigned = true;
        m_Visual4Unassigned = true;
        m_Color1Unassigned = true;
        m_Color2Unassigned = true;
        m_Color3Unassigned = true;
        m_Color4Unassigned = true;
        m_Color5Unassigned = true;
    }
    
    /// <summary>
    /// Setting a flag does not reset its index, so a stored index is kept until it is overwritten.
    /// </summary>
    UInt32 m_Visual1Index = 0;
    UInt32 m_Visual2Index = 0;
    UInt32 m_Visual3Index = 0;
    UInt32 m_Visual4Index = 0;

    UInt32 m_Color1Index = 0;
    UInt32 m_Color2Index = 0;
    UInt32 m_Color3Index = 0;
    UInt32 m_Color4Index = 0;
    UInt32 m_Color5Index = 0;

    public UInt32 Visual1Index { get { return m_Visual1Index; } set { m_Visual1Index = value; } }
    public UInt32 Visual2Index { get { return m_Visual2Index; } set { m_Visual2Index = value; } }
    public UInt32 Visual3Index { get { return m_Visual3Index; } set { m_Visual3Index = value; } }
    public UInt32 Visual4Index { get { return m_Visual4Index; } set { m_Visual4Index = value; } }

    public UInt32 Color1Index { get { return m_Color1Index; } set { m_Color1Index = value; } }
    public UInt32 Color2Index { get { return m_Color2Index; } set { m_Color2Index = value; } }
    public UInt32 Color3Index { get { return m_Color3Index; } set { m_Color3Index = value; } }
    public UInt32 Color4Index { get { return m_Color4Index; } set { m_Color4Index = value; } }
    public UInt32 Color5Index { get { return m_Color5Index; } set { m_Color5Index = value; } }

    Boolean m_Visual1Unassigned = true;
    Boolean m_Visual2Unassigned = true;
    Boolean m_Visual3Unassigned = true;
    Boolean m_Visual4Unassigned = true;

    Boolean m_Color1Unassigned = true;
    Boolean m_Color2Unassigned = true;
    Boolean m_Color3Unassigned = true;
    Boolean m_Color4Unassigned = true;
    Boolean m_Color5Unassigned = true;

      public Boolean Visual1Unassigned { get { return m_Visual1Unassigned; } set { m_Visual1Unassigned = value; } }
      public Boolean Visual2Unassigned { get { return m_Visual2Unassigned; } set { m_Visual2Unassigned = value; } }
      public Boolean Visual3Unassigned { get { return m_Visual3Unassigned; } set { m_Visual3Unassigned = value; } }
      public Boolean Visual4Unassigned { get { return m_Visual4Unassigned; } set { m_Visual4Unassigned = value; } }

      public Boolean Color1Unassigned { get { return m_Color1Unassigned; } set { m_Color1Unassigned = value; } }
      public Boolean Color2Unassigned { get { return m_Color2Unassigned; } set { m_Color2Unassigned = value; } }
      public Boolean Color3Unassigned { get { return m_Color3Unassigned; } set { m_Color3Unassigned = value; } }
      public Boolean Color4Unassigned { get { return m_Color4Unassigned; } set { m_Color4Unassigned = value; } }
      public Boolean Color5Unassigned { get { return m_Color5Unassigned; } set { m_Color5Unassigned = value; } }

      /// <summary>
      /// Copies all nine indices and nine flags, overriding the all-unassigned defaults of the new
      /// instance. The last four flags go through properties, which are plain accessors, so the
      /// effect is the same as copying the fields.
      /// </summary>
      public MCharacterVisualSetRandom Clone()
      {
          MCharacterVisualSetRandom clone = new MCharacterVisualSetRandom();

          clone.m_Visual1Index = m_Visual1Index;
          clone.m_Visual2Index = m_Visual2Index;
          clone.m_Visual3Index = m_Visual3Index;
          clone.m_Visual4Index = m_Visual4Index;
          clone.m_Color1Index = m_Color1Index;
          clone.m_Color2Index = m_Color2Index;
          clone.m_Color3Index = m_Color3Index;
          clone.m_Color4Index = m_Color4Index;
          clone.m_Color5Index = m_Color5Index;
          clone.m_Visual1Unassigned = m_Visual1Unassigned;
          clone.m_Visual2Unassigned = m_Visual2Unassigned;
          clone.m_Visual3Unassigned = m_Visual3Unassigned;
          clone.m_Visual4Unassigned = m_Visual4Unassigned;
          clone.m_Color1Unassigned = m_Color1Unassigned;
          clone.Color2Unassigned = Color2Unassigned;
          clone.Color3Unassigned = Color3Unassigned;
          clone.Color4Unassigned = Color4Unassigned;
          clone.Color5Unassigned = Color5Unassigned;

          return clone;
      }
  }

  public class MCharacterVisualSet
  {
      /// <summary>
      /// Makes new List objects, so adding or removing entries in one set leaves the other
      /// unchanged. Both sets still share the same VisualResource objects, while Color is a struct
      /// and is copied by value.
      /// </summary>
      public MCharacterVisualSet(MCharacterVisualSet other)
      {
          m_ReadOnly = other.m_ReadOnly;
          m_Visual1List = new List<VisualResource>(other.m_Visual1List);
          m_Visual2List = new List<VisualResource>(other.m_Visual2List);
          m_Visual3List = new List<VisualResource>(other.m_Visual3List);
          m_Visual4List = new List<VisualResource>(other.m_Visual4List);
          m_Color1List = new List<Color>(other.m_Color1List);
          m_Color2List = new List<Color>(other.m_Color2List);
          m_Color3List = new List<Color>(other.m_Color3List);
      }

      /// <summary>
      /// The @ prefix lets the keyword readonly serve as the parameter name; all seven lists start
      /// empty.
      /// </summary>
      public MCharacterVisualSet(Boolean @readonly)
      {
          m_ReadOnly = @readonly;
          m_Visual1List = new List<VisualResource>();
          m_Visual2List = new List<VisualResource>();
          m_Visual3List = new List<VisualResource>();
          m_Visual4List = new List<VisualResource>();
          m_Color1List = new List<Color>();
          m_Color2List = new List<Color>();
          m_Color3List = new List<Color>();
      }

      /// <summary>
      /// Compares by GUID only, across the four visual lists in order, and returns on the first
      /// match; colour lists are not searched. Two different VisualResource objects with the same
      /// GUID count as a match.
      /// </summary>
      public Boolean ContainsVisualResource(VisualResource visualResource)
      {
          foreach (VisualResource curVisualResource in m_Visual1List)
              if (curVisualResource.GUID == visualResource.GUID)
                  return true;

          foreach (VisualResource curVisualResource in m_Visual2List)
              if (curVisualResource.GUID == visualResource.GUID)
                  return true;

          foreach (VisualResource curVisualResource in m_Visual3List)
              if (curVisualResource.GUID == visualResource.GUID)
                  return true;

          foreach (VisualResource curVisualResource in m_Visual4List)
              if (curVisualResource.GUID == visualResource.GUID)
                  return true;

          return false;
      }

      Boolean m_ReadOnly;

      List<VisualResource> m_Visual1List;
      List<VisualResource> m_Visual2List;
      List<VisualResource> m_Visual3List;
      List<VisualResource> m_Visual4List;

      List<Color> m_Color1List;
      List<Color> m_Color2List;
      List<Color> m_Color3List;

      public Boolean ReadOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }

      /// <summary>
      /// The setters store the caller's list itself, so later changes to that list show up in this
      /// set.
      /// </summary>
      public List<VisualResource> Visual1List { get { return m_Visual1List; } set { m_Visual1List = value; } }
      public List<VisualResource> Visual2List { get { return m_Visual2List; } set { m_Visual2List = value; } }
      public List<VisualResource> Visual3List { get { return m_Visual3List; } set { m_Visual3List = value; } }
      public List<VisualResource> Visual4List { get { return m_Visual4List; } set { m_Visual4List = value; } }

      public List<Color> Color1List { get { return m_Color1List; } set { m_Color1List = value; } }
      public List<Color> Color2List { get { return m_Color2List; } set { m_Color2List = value; } }
      public List<Color> Color3List { get { return m_Color3List; } set { m_Color3List = value; } }
  
      /// <summary>
      /// Writes the lists into an engine visual set: visual slots 1-4 get the GUIDs of the
      /// resources, colour lists 1-3 the ARGB values. The other engine slots are left alone.
      /// </summary>
      public unsafe void FillInTo(ls.VisualSet* target)
      {
          // A null pointer writes nothing and returns.
          if (target == null)
              return;
          // List index i is written to engine slot i, so Visual1List goes to slot 0 and
          // Visual4List to slot 3.
          List<VisualResource>[] visuals = { m_Visual1List, m_Visual2List, m_Visual3List, m_Visual4List };
          for (int slot = 0; slot < visuals.Length; slot++)
          {
              List<string> ids = new List<string>();
              // Null entries are skipped, so a list [A, null, B] sends two GUID strings; an empty
              // list sends an empty array.
              foreach (VisualResource resource in visuals[slot])
                  if (resource != null)
                      ids.Add(resource.GUID.ToString());
              ls.Globals.VisualSet_SetVisuals(target, slot, ids.ToArray());
          }
          // The colour lists go to engine lists 0 to 2 in the same order.
          List<Color>[] colors = { m_Color1List, m_Color2List, m_Color3List };
          for (int list = 0; list < colors.Length; list++)
          {
              List<uint> argb = new List<uint>();
              // ToArgb returns a signed int and the cast keeps its bits, so opaque red, -65536 as
              // an int, is sent as 0xFFFF0000 (4294901760).
              foreach (Color color in colors[list])
                  argb.Add((uint)color.ToArgb());
              ls.Globals.VisualSet_SetColors(target, list, argb.ToArray());
          }
      }
}
}
