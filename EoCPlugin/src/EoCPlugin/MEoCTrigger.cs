/*
 * Exposes a trigger's native template as editable properties for a property grid, and keeps the
 * trigger's gizmo in sync with its position and rotation. Getters read straight from the native
 * template returned by GetTriggerTemplate. Setters write into that template, then rebuild or
 * adjust the physics of the client and server game objects that exist, refresh their bindings in
 * the shared TriggerVisualizer, and report the old value through NotifyPropertyChanged.
 * UpdateFromRootTemplate and CopyFrom replay values through these same setters. They set
 * PhysicsType before the shape values because each shape setter ignores its value unless the
 * template already has the matching physics type.
 */
using AlnoTix;
using BelraLor;
using DortaLor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using VisualHint.SmartPropertyGrid;

namespace EoCPlugin
{
  public unsafe partial class MEoCTrigger : MTrigger
  {
    #region GIZMOS

    #endregion

    /// <summary>
    /// Moves the base object first and then the gizmo, if one exists, so both end up at the same
    /// point.
    /// </summary>
    public override void SetPosition(Vector3 pos)
    {
      base.SetPosition(pos);
      MEntityGizmo gizmo = m_Gizmo;
      if (null != gizmo)
        gizmo.Position = pos;
    }

    /// <summary>
    /// The gizmo reads TransformProp rather than the argument, so it shows whatever translation and
    /// rotation the base call left there.
    /// </summary>
    public override void ApplyTransform(Transform transform)
    {
      base.ApplyTransform(transform);

      if (m_Gizmo != null)
      {
        m_Gizmo.Position = this.TransformProp.Translate;
        m_Gizmo.Rotation = this.TransformProp.Rotate;
      }
    }

    // Called when a managed property value changes
    public override void NotifyPropertyChanged(string info, object oldValue)
    {
      base.NotifyPropertyChanged(info, oldValue);
      // Only these shape-defining names cause rebinding. PhysicsType and Radius do their own
      // physics updates in their setters, so they don't need to pass through here.
      if (info == "Extents" || info == "Points" || info == "TriggerHeight")
      {
        GameObjects.Trigger* clientTrigger = (GameObjects.Trigger*)GetClientGameObject();
        GameObjects.Trigger* serverTrigger = (GameObjects.Trigger*)GetServerGameObject();
        if (serverTrigger != null)
        {
          // The server area is unbound before it is bound again, so the visualizer drops the old
          // shape before taking the new one.
          NativeGlobals.TriggerVisualizer->UnbindAreaTrigger(serverTrigger);
          NativeGlobals.TriggerVisualizer->BindAreaTrigger(serverTrigger);
        }

        if (clientTrigger != null)
        {
          NativeGlobals.TriggerVisualizer->BindDynamicAreaTrigger(clientTrigger);
          // The client's bounding box is refreshed here only when there is no server trigger.
          if (serverTrigger == null) NativeGlobals.TriggerVisualizer->UpdateBoundingBox(clientTrigger);
        }
      }
    }

    // Called when the object is deleted
    private void Destruct()
    {
      // Tearing down the gizmo is the only cleanup this class does on delete.
      DestroyGizmo();
    }

    /// <summary>
    /// Local cleanup runs before the base destroy, while the gizmo field is still usable.
    /// </summary>
    protected override bool DoDestroy()
    {
      Destruct();
      return base.DoDestroy();
    }

    #region properties

    /// <summary>
    /// Overrides only to attach grid attributes, so the value shows as a checkbox under "Trigger
    /// editing"; get and set pass straight to the base.
    /// </summary>
    [PropertyLook(typeof(PropertyCheckboxLook))]
    [PropertyFeel("checkbox")]
    [Category("Trigger editing")]
    public override bool Pickable
    {
      get { return base.Pickable; }
      set { base.Pickable = value; }
    }





    /// <summary>
    /// RefreshProperties.All makes the grid re-read every property after a change, because which
    /// shape properties hold real values depends on this one.
    /// </summary>
    [Category("Trigger")]
    [RefreshProperties(RefreshProperties.All)]
    public ETriggerPhysicsType PhysicsType
    {
      get
      {
        // Any native value other than the three listed, including 0, is shown as None.
        switch (GetTriggerTemplate()->PhysicsType)
        {
          case GameObjects.ETriggerPhysicsType.TPT_Sphere:
            return ETriggerPhysicsType.Sphere;
          case GameObjects.ETriggerPhysicsType.TPT_Box:
            return ETriggerPhysicsType.Box;
          case GameObjects.ETriggerPhysicsType.TPT_Polygon:
            return ETriggerPhysicsType.Polygon;
          default:
            return ETriggerPhysicsType.None;
        }
      }
      set 
      {
        // The current value is captured before anything changes, so NotifyPropertyChanged can
        // report it.
        ETriggerPhysicsType curValue = PhysicsType;
        GameObjects.TriggerTemplate* triggerTemplate = GetTriggerTemplate();
        // None maps to native 0, and so does any editor value the switch doesn't list.
        GameObjects.ETriggerPhysicsType physicsType = 0;
        switch (value)
        {
          case ETriggerPhysicsType.None:
            physicsType = 0;
            break;
          case ETriggerPhysicsType.Sphere:
            physicsType = GameObjects.ETriggerPhysicsType.TPT_Sphere;
            break;
          case ETriggerPhysicsType.Box:
            physicsType = GameObjects.ETriggerPhysicsType.TPT_Box;
            break;
          case ETriggerPhysicsType.Polygon:
            physicsType = GameObjects.ETriggerPhysicsType.TPT_Polygon;
            break;
        }
        // The template is switched first, so the factory calls below build physics from the new
        // type.
        triggerTemplate->ChangeTriggerPhysicsType(physicsType);
        GameObjects.Trigger* clientTrigger = (GameObjects.Trigger*)GetClientGameObject();
        GameObjects.Trigger* serverTrigger = (GameObjects.Trigger*)GetServerGameObject();

        if (clientTrigger != null)
        { // for the client
          // For the client, the physics is rebuilt from the template, then the dynamic area is
          // bound and its bounding box recomputed. Each side is skipped when its game object
          // pointer is null.
          NativeGlobals.ClientTriggerFactory->CreateTriggerPhysics(clientTrigger, triggerTemplate);
          mon.EoCTriggerVisualizer* triggerVisualizer = NativeGlobals.TriggerVisualizer;
          triggerVisualizer->BindDynamicAreaTrigger(clientTrigger);
          triggerVisualizer->UpdateBoundingBox(clientTrigger);
        }

        // including server-changes in Editor-Mode
        if (serverTrigger != null)
        {
          // The server side is rebuilt from the same template and then unbound and rebound, the
          // same steps NotifyPropertyChanged takes for shape changes.
          NativeGlobals.ServerTriggerFactory->CreateTriggerPhysics(serverTrigger, triggerTemplate);
          mon.EoCTriggerVisualizer* triggerVisualizer = NativeGlobals.TriggerVisualizer;
          triggerVisualizer->UnbindAreaTrigger(serverTrigger);
          triggerVisualizer->BindAreaTrigger(serverTrigger);
        }

        // "PhysicsType" is not one of the shape names, so the override doesn't rebind a second
        // time.
        NotifyPropertyChanged("PhysicsType", curValue);
      }
    }



    [EditableContext(EContext.D3D)]
    [TypeConverter(typeof(Vector3TypeConverter))]
    [Category("Trigger")]
    public Vector3 Color
    {
      // Reads three consecutive floats at byte offsets 0, 4 and 8 of the template's color array,
      // giving X, Y and Z.
      get { return new Vector3(*(float*)((IntPtr)this.GetTriggerTemplate()->Color + 0), *(float*)((IntPtr)this.GetTriggerTemplate()->Color + 4), *(float*)((IntPtr)this.GetTriggerTemplate()->Color + 8)); }
      set
      {
        // The old color is copied out before the writes below, which change the template's array
        // in place through the pointer.
        Vector3 old = Color;
        float* color = GetTriggerTemplate()->Color;
        color[0] = value.X;
        color[1] = value.Y;
        color[2] = value.Z;
        NotifyPropertyChanged("Color", old);
      }
    }

    /// <summary>
    /// Reads 0 when the template is not a sphere. The setter then does nothing at all, not even a
    /// change notification.
    /// </summary>
    [Category("TriggerPhysics: Sphere")]
    public float Radius
    {
      get
      {
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Sphere)
        {
          return ((GameObjects.SpherePhysicsData*)templ->PhysicsData)->Radius;
        }
        return 0;
      }
      set
      {
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Sphere)
        {
          GameObjects.SpherePhysicsData* data = ((GameObjects.SpherePhysicsData*)templ->PhysicsData);
          // The previous radius is kept for the change notification.
          float radiusValue = data->Radius;
          data->Radius = value;

          // for client
          GameObjects.Trigger* clientTrigger = (GameObjects.Trigger*)GetClientGameObject();
          GameObjects.Trigger* serverTrigger = (GameObjects.Trigger*)GetServerGameObject();
          // Both sides are updated, as with Height.
          if (clientTrigger != null)
          { // for the client
            // The existing physics object on each side is resized in place rather than rebuilt
            // through a factory.
            GameObjects.SphereTriggerPhysics* trigger =(GameObjects.SphereTriggerPhysics*)clientTrigger->AreaTRG;
            trigger->SetRadius(value);
          }
          // including server-changes in Editor-Mode
          if (serverTrigger != null)
          {
            GameObjects.SphereTriggerPhysics* trigger = (GameObjects.SphereTriggerPhysics*)serverTrigger->AreaTRG;
            trigger->SetRadius(value);
          }

          // Scale is given the radius itself, so a radius of 3 sets Scale to 3.
          Scale = value;
          NotifyPropertyChanged("Radius", radiusValue);
        }
      }
    }

    /// <summary>
    /// Reads Vector3.Zero unless the template is a box. The setter only writes the three
    /// boundaries; the visualizer is refreshed afterwards by NotifyPropertyChanged, because
    /// "Extents" is a shape name.
    /// </summary>
    [Category("TriggerPhysics: Box")]
    [TypeConverter(typeof(Vector3TypeConverter))]
    public Vector3 Extents
    {
      get
      {
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Box)
        {
          return new Vector3(
            ((GameObjects.BoxPhysicsData*)templ->PhysicsData)->BoundaryX,
            ((GameObjects.BoxPhysicsData*)templ->PhysicsData)->BoundaryY,
            ((GameObjects.BoxPhysicsData*)templ->PhysicsData)->BoundaryZ
            );
        }
        return Vector3.Zero;
      }
      set
      {
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Box)
        {
          Vector3 old = Extents;
          GameObjects.BoxPhysicsData* data = (GameObjects.BoxPhysicsData*)templ->PhysicsData;
          data->BoundaryX = value.X;
          data->BoundaryY = value.Y;
          data->BoundaryZ = value.Z;
          NotifyPropertyChanged("Extents", old);
        }
      }
    }




    /// <summary>
    /// Each get builds a new list copied from native memory, so editing the returned list leaves
    /// the template unchanged; only assigning a list writes back.
    /// </summary>
    [Category("TriggerPhysics: Polygon")]
    public List<Vector2> Points
    {
      get
      {
        List<Vector2> pointsList = new List<Vector2>();
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Polygon)
        {
          GameObjects.PolyPhysicsData* data = ((GameObjects.PolyPhysicsData*)templ->PhysicsData);
          PointRecord* pointerToPoints = (PointRecord*)data->Points;
          // Each point record is 8 bytes, X at offset 0 and Y at offset 4. With 3 points the loop
          // reads bytes 0 to 23 and leaves the pointer at byte 24. A count of 0 returns an empty
          // list.
          uint numPoints = (uint)data->NumPoints;
          if (numPoints > 0)
          {
            uint i = numPoints;
            do
            {
              Vector2 point = new Vector2(
                *(float*)pointerToPoints,
                *(float*)((byte*)pointerToPoints + 4)
                );
              pointsList.Add(point);
              pointerToPoints = (PointRecord*)((byte*)pointerToPoints + 8);
              --i;
            } while (i > 0);
          }

          return pointsList;
        }
        return pointsList;
      }
      set
      {
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Polygon)
        {
          // The old points are copied into a managed list before the native array is replaced, so
          // the notification can still report them.
          List<Vector2> old = Points;
          GameObjects.PolyPhysicsData* data = (GameObjects.PolyPhysicsData*)templ->PhysicsData;
          // Allocates 8 bytes per point in unmanaged memory, so 4 points take 32 bytes. The block
          // is filled completely before the template's pointer is switched to it.
          PointRecord* points = (PointRecord*)System.Runtime.InteropServices.Marshal.AllocHGlobal(8 * value.Count);
          for (int i = 0; i < value.Count; ++i)
          {
            points[i].X = value[i].X;
            points[i].Y = value[i].Y;
          }
          // The previous array is freed only when there was one. After that the template owns the
          // new block.
          if (data->Points != null)
            System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)data->Points);
          data->Points = points;
          data->NumPoints = value.Count;
          NotifyPropertyChanged("Points", old);
        }
      }
    }


    
    /// <summary>
    /// Applies only to polygons; other types read 0 and ignore writes. Unlike Radius, each side's
    /// physics pointer is checked before the height is set.
    /// </summary>
    [Category("TriggerPhysics: Polygon")]
    public float TriggerHeight
    {
      get
      {
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Polygon)
        {
          return ((GameObjects.PolyPhysicsData*)templ->PhysicsData)->Height;
        }
        return 0;
      }
      set
      {
        GameObjects.TriggerTemplate* templ = GetTriggerTemplate();
        if (templ->PhysicsType == GameObjects.ETriggerPhysicsType.TPT_Polygon)
        {
          GameObjects.PolyPhysicsData* data = ((GameObjects.PolyPhysicsData*)templ->PhysicsData);
          float height = data->Height;
          data->Height = value;

          // for client
          GameObjects.Trigger* clientTrigger = (GameObjects.Trigger*)GetClientGameObject();
          GameObjects.Trigger* serverTrigger = (GameObjects.Trigger*)GetServerGameObject();
          if (clientTrigger != null)
          { // for the client
            GameObjects.PolyTriggerPhysics* trigger =(GameObjects.PolyTriggerPhysics*)clientTrigger->AreaTRG;
            if (trigger != null)
            {
              trigger->SetHeight(value);
            }
          }
          // including server-changes in Editor-Mode
          if (serverTrigger != null)
          {
            GameObjects.PolyTriggerPhysics* trigger = (GameObjects.PolyTriggerPhysics*)serverTrigger->AreaTRG;
            if (trigger != null)
            {
              trigger->SetHeight(value);
            }
          }

          // "TriggerHeight" is a shape name, so this notification also rebinds the visualizer
          // after the physics height has been set.
          NotifyPropertyChanged("TriggerHeight", height);
        }
      }
    }
    #endregion

    /// <summary>
    /// Writes are ignored while Locked. Otherwise SetPosition moves the object and gizmo, and
    /// TransformProp is replaced by a copy that differs only in its translation.
    /// </summary>
    public override Vector3 Position
    {
      get
      {
        return base.Position;
      }

      set
      {
        if (!Locked)
        {
          SetPosition(value);
          Transform transform = new Transform(TransformProp);
          transform.Translate = value;
          TransformProp = transform;
        }
      }
    }



    // Returns the template this object represents
    public GameObjects.TriggerTemplate* GetTriggerTemplate()
    {
      // Every property accessor dereferences this result without a null check, so all of them rely
      // on a template being present.
      return (GameObjects.TriggerTemplate*)(GetTemplate());
    }

    // Updates this template from the root template
    public override void UpdateFromRootTemplate(bool forceReset)
    {
      // Every value is captured before the base update. Afterwards, each value that changed is
      // assigned to itself so its setter runs and does its native updates and notification. For
      // example, if the base switches Box to Sphere, PhysicsType = PhysicsType rebuilds the
      // physics as a sphere.
      bool currentGlobalValue = Global;
      ETriggerType currentTypeValue = this.TriggerType;
      ETriggerPhysicsType currentPhysicsType = PhysicsType;
      Vector3 currentColor = Color;

      // physics
      float currentRadius = Radius;
      Vector3 currentExtents = Extents;
      List<Vector2> currentPoints = Points;
      float currentHeight = TriggerHeight;

      // type-specifics
      float currentDamage = Damage;
      int currentPlayer = Player;
      string currentAtmosphere = Atmosphere;
      string currentRegion = Region;
      string currentPointSound = PointSound;
      string currentSoundResource = SoundResource;
      string currentMusicResource = MusicResource;
      string currentAmbientResource = AmbientResource;
      string currentEnterEvent = EnterEvent;
      string currentLeaveEvent = LeaveEvent;
      float currentFadeTime = FadeTime;
      float currentAttenuationScale = AttenuationScale;
      float currentOcclusion = Occlusion;
      int currentAuxBus1 = AuxBus1;
      int currentAuxBus2 = AuxBus2;
      int currentAuxBus3 = AuxBus3;
      bool currentShroudGen = ShroudGen;
      bool currentCameraLock = CameraLock;
      float currentFOV = FOV;

      // The base update runs between the capture above and the comparisons below, so any
      // difference seen below comes from this call.
      base.UpdateFromRootTemplate(forceReset);

      // this or the type or the physictype changed -> update all changed values, layout etc.
      if (currentGlobalValue != Global)
        Global = Global;
      if (currentTypeValue != TriggerType)
        TriggerType = TriggerType;
      if (currentPhysicsType != PhysicsType)
        PhysicsType = PhysicsType;
      if (currentColor != Color)
        Color = Color;

        // Only the shape that matches the current physics type is compared, since the other shape
        // getters return 0, Zero or an empty list.
        switch (PhysicsType)
        {
          case ETriggerPhysicsType.Sphere:
            if (currentRadius != Radius)
              Radius = Radius;
            break;
          case ETriggerPhysicsType.Box:
            if (currentExtents != Extents)
              Extents = Extents;
            break;
          case ETriggerPhysicsType.Polygon:
            if (currentPoints != Points)
              Points = Points;
            if (currentHeight != TriggerHeight)
              TriggerHeight = TriggerHeight;
            break;
        }

      // Only the type-specific values listed under the current trigger type are reapplied.
      // PointSound and PhantomCamera have nothing to reapply.
      switch (TriggerType)
      {
        case ETriggerType.Kill:
            if (currentPlayer != Player)
              Player = Player;
            break;
        case ETriggerType.Start:
          if (currentDamage != Damage)
            Damage = Damage;
          break;
        case ETriggerType.Atmosphere:
          if (currentAtmosphere != Atmosphere)
            Atmosphere = Atmosphere;
          if (currentFadeTime != FadeTime)
            FadeTime = FadeTime;
          break;
        case ETriggerType.PointSound:
          break;
        case ETriggerType.PointSoundDummy:
          if (currentSoundResource != SoundResource)
            SoundResource = SoundResource;
          if (currentAttenuationScale != AttenuationScale)
            AttenuationScale = AttenuationScale;
          break;
        case ETriggerType.SoundVolume:
          if (currentPointSound != PointSound)
            PointSound = PointSound;
          break;
        case ETriggerType.Region:
          if (currentMusicResource != MusicResource)
            MusicResource = MusicResource;
          if (currentAmbientResource != AmbientResource)
            AmbientResource = AmbientResource;
          if (currentOcclusion != Occlusion)
            Occlusion = Occlusion;
          if (currentAuxBus1 != AuxBus1)
            AuxBus1 = AuxBus1;
          if (currentAuxBus2 != AuxBus2)
            AuxBus2 = AuxBus2;
          if (currentAuxBus3 != AuxBus3)
            AuxBus3 = AuxBus3;
          break;
        case ETriggerType.Event:
          if (currentRegion != Region)
            Region = Region;
          if (currentShroudGen != ShroudGen)
            ShroudGen = ShroudGen;
          if (currentCameraLock != CameraLock)
            CameraLock = CameraLock;
          break;
        case ETriggerType.PhantomCamera:
          break;
        case ETriggerType.Event2:
          if (currentEnterEvent != EnterEvent)
            EnterEvent = EnterEvent;
          if (currentLeaveEvent != LeaveEvent)
            LeaveEvent = LeaveEvent;
          break;
        case ETriggerType.Spectator:
          if (currentFOV != FOV)
            FOV = FOV;
          break;
      }
    }

    // Copies values from another template
    public override void CopyFrom(MGameObjectTemplate temp)
    {
      // When the source is not an MEoCTrigger, only the base copy happens.
      base.CopyFrom(temp);
      MEoCTrigger sourceTrigger = temp as MEoCTrigger;
      if (sourceTrigger != null)
      {
        Global = sourceTrigger.Global;
        TriggerType = sourceTrigger.TriggerType;
        // Physics type is copied before the shape values, because the shape setters ignore values
        // unless the template already has the matching type. Trigger type is likewise copied
        // before the type-specific values.
        PhysicsType = sourceTrigger.PhysicsType;
        Color = sourceTrigger.Color;

        // Type-physics-specifics
        switch (PhysicsType)
        {
          case ETriggerPhysicsType.Sphere:
            Radius = sourceTrigger.Radius;
            break;
          case ETriggerPhysicsType.Box:
            Extents = sourceTrigger.Extents;
            break;
          case ETriggerPhysicsType.Polygon:
            // The source's points arrive as a fresh list, and the setter copies them into newly
            // allocated memory, so the two templates don't share one array.
            Points = sourceTrigger.Points;
            TriggerHeight = sourceTrigger.TriggerHeight;
            break;
        }

        // Type-specifics
        switch (TriggerType)
        {
          case ETriggerType.Kill:
              Player = sourceTrigger.Player;
              break;
          case ETriggerType.Start:
            Damage = sourceTrigger.Damage;
            break;
          case ETriggerType.Atmosphere:
            Atmosphere = sourceTrigger.Atmosphere;
            FadeTime = sourceTrigger.FadeTime;
            break;
          case ETriggerType.PointSound:
            break;
          case ETriggerType.PointSoundDummy:
            SoundResource = sourceTrigger.SoundResource;
            AttenuationScale = sourceTrigger.AttenuationScale;
            break;
          case ETriggerType.SoundVolume:
            PointSound = sourceTrigger.PointSound;
            break;
          case ETriggerType.Region:
            MusicResource = sourceTrigger.MusicResource;
            AmbientResource = sourceTrigger.AmbientResource;
            Occlusion = sourceTrigger.Occlusion;
            AuxBus1 = sourceTrigger.AuxBus1;
            AuxBus2 = sourceTrigger.AuxBus2;
            AuxBus3 = sourceTrigger.AuxBus3;
            break;
          case ETriggerType.Event:
            Region = sourceTrigger.Region;
            ShroudGen = sourceTrigger.ShroudGen;
            CameraLock = sourceTrigger.CameraLock;
            break;
          case ETriggerType.PhantomCamera:
            break;
          case ETriggerType.Event2:
            EnterEvent = sourceTrigger.EnterEvent;
            LeaveEvent = sourceTrigger.LeaveEvent;
            break;
          case ETriggerType.Spectator:
            FOV = sourceTrigger.FOV;
            break;
        }
      }
    }



    /// <summary>
    /// Does something only for Spectator triggers. The client game object is treated as a spectator
    /// trigger and activated with false.
    /// </summary>
    public void Activate()
    {
      if (TriggerType == ETriggerType.Spectator)
      {
        ecl.SpectatorTrigger* spectatorTrigger = (ecl.SpectatorTrigger*)this.GetClientGameObject();
        spectatorTrigger->Activate(false); 
      }
    }

  }
}
