using System;
using System.Runtime.InteropServices;

// The members of the native glue (Module1*.cs, kept out of the build) that the plugin's own code
// calls, and the engine calls it makes. They work on the engine stand-in.
internal unsafe partial class Module1
{
	internal static uint WrapIndex(uint index, int mod, uint max)
	{
		int wrapped = (int)index + mod;
		// A zero max returns 0 before the division, so the result is never a division by zero.
		if (max == 0U)
		{
			return 0U;
		}
		// The remainder is taken through a float floor. For index 5, mod 2 and max 4, wrapped is
		// 7, the floor of 7 / 4 is 1, and the result is 7 - 4 = 3.
		return (uint)wrapped - (uint)(float)Math.Floor((float)wrapped / (float)max) * max;
	}

	#region Engine instances

	/// <summary>
	/// The game client.
	/// </summary>
	internal static ecl.EocClient* Client
	{
		get { return ecl.Globals.Client; }
	}

	/// <summary>
	/// The trigger visualizer.
	/// </summary>
	internal static mon.EoCTriggerVisualizer* TriggerVisualizer
	{
		get { return mon.UtilFunctions.GetEoCTriggerVisualizer(); }
	}

	internal static ls.ShapeManager* GetShapeManager()
	{
		return s_ShapeManager != null ? s_ShapeManager : (s_ShapeManager = (ls.ShapeManager*)Marshal.AllocHGlobal(sizeof(ls.ShapeManager)));
	}

	private static ls.ShapeManager* s_ShapeManager;

	internal static void DestroyShape(ls.ShapeManager* manager, ls.Shape* shape)
	{
		Marshal.FreeHGlobal((IntPtr)shape);
	}

	#endregion

	#region Client

	/// <summary>
	/// The client's item manager.
	/// </summary>
	internal static ecl.ItemManager* GetItemManager(ecl.EocClient* client)
	{
		return client->ItemManager;
	}

	internal static void UnfadeActiveItems(ecl.ItemManager* manager)
	{
		manager->UnfadeActiveItems();
	}

	/// <summary>
	/// The client's data root (its Path is 28 bytes into the client in the native layout).
	/// </summary>
	internal static void* GetClientDataRoot(ecl.EocClient* client)
	{
		return (byte*)&client->DataRoot - 28;
	}

	internal static sbyte* GetPathData(GameObjects.Path* path)
	{
		return path->mData != null ? path->mData : (path->mData = (sbyte*)Marshal.StringToHGlobalAnsi(string.Empty));
	}

	#endregion

	#region Templates

	/// <summary>
	/// The equipment stats an item template takes over from its stats; empty when it has none.
	/// </summary>
	internal static ls.FixedString* GetEquipmentStats(GameObjects.GameObjectTemplate* template)
	{
		return &((eoc.ItemTemplate*)template)->EquipmentStats;
	}

	/// <summary>
	/// The length of a fixed string.
	/// </summary>
	internal static uint GetFixedStringLength(ls.FixedString* value)
	{
		return value->mData == null ? 0u : (uint)new string(value->mData).Length;
	}

	internal static bool IsGlobal(ls.GameObjectTemplate* template)
	{
		return template->mGlobal;
	}

	internal static bool IsShadowProxy(ls.GameObjectTemplate* template)
	{
		return template->mShadowProxy;
	}

	internal static bool AllowsReceiveDecalWhenAnimated(ls.GameObjectTemplate* template)
	{
		return template->mAllowReceiveDecalWhenAnimated;
	}

	/// <summary>
	/// The trigger's physics shape type (as ETriggerPhysicsType: 1 sphere, 2 box, 3 polygon); 0
	/// when it has no shape.
	/// </summary>
	internal static int GetPhysicsShapeType(ls.TriggerTemplate* template)
	{
		GameObjects.TriggerTemplate* trigger = (GameObjects.TriggerTemplate*)template;
		return trigger->PhysicsData != null ? (int)trigger->PhysicsType + 1 : 0;
	}

	internal static ls.FixedString* GetGizmoVisual(ls.TriggerTemplate* template)
	{
		return &template->GizmoVisual;
	}

	internal static sbyte* GetFixedStringChars(ls.FixedString* value)
	{
		return value->mData != null ? value->mData : (value->mData = (sbyte*)Marshal.StringToHGlobalAnsi(string.Empty));
	}

	/// <summary>
	/// The level template of a template; null when the template is no level template.
	/// </summary>
	internal static ls.LevelTemplate* GetLevelTemplate(ls.GameObjectTemplate* template)
	{
		return ls.GameObjectTemplate.GetLevelTemplate(template);
	}

	internal static bool IsLevelTemplatePersistent(ls.LevelTemplate* levelTemplate)
	{
		return ls.LevelTemplate.GetPersistent(levelTemplate);
	}

	#endregion

	#region Trigger visualizer

	internal static void ToggleTriggerVisual(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* trigger)
	{
		mon.UtilFunctions.ToggleTriggerVisual(visualizer, trigger);
	}

	internal static void BeginServerShapeEdit(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* serverTrigger)
	{
		mon.UtilFunctions.BeginShapeEdit(visualizer, serverTrigger);
	}

	internal static void BeginClientShapeEdit(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* clientTrigger)
	{
		mon.UtilFunctions.BeginShapeEdit(visualizer, clientTrigger);
	}

	internal static bool IsShapeEditing(mon.EoCTriggerVisualizer* visualizer)
	{
		return mon.UtilFunctions.IsShapeEditing(visualizer);
	}

	internal static void EndShapeEditSelected(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* trigger)
	{
		mon.UtilFunctions.EndShapeEdit(visualizer, trigger, true);
	}

	internal static void EndServerShapeEdit(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* serverTrigger)
	{
		mon.UtilFunctions.EndShapeEdit(visualizer, serverTrigger, false);
	}

	internal static void EndClientShapeEdit(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* clientTrigger)
	{
		mon.UtilFunctions.EndShapeEdit(visualizer, clientTrigger, false);
	}

	#endregion

	/// <summary>
	/// The C remainder: the sign follows x (-3.2 mod 2 is -1.2).
	/// </summary>
	internal static float fmodf(float x, float y)
	{
		return x % y;
	}
}
