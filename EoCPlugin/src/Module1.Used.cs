using System;
using System.Runtime.InteropServices;

// The members of the native glue (Module1*.cs, kept out of the build) that the plugin's own code
// calls, and the engine calls it makes under their glue names. They work on the engine stand-in.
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
	internal static ecl.EocClient* cdm
	{
		get { return ecl.Globals.Client; }
	}

	/// <summary>
	/// The trigger visualizer.
	/// </summary>
	internal static mon.EoCTriggerVisualizer* hht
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
	internal static ecl.ItemManager* hwh(ecl.EocClient* client)
	{
		return client->ItemManager;
	}

	internal static void hww(ecl.ItemManager* manager)
	{
		manager->UnfadeActiveItems();
	}

	/// <summary>
	/// The client's data root (its Path is 28 bytes into the client in the native layout).
	/// </summary>
	internal static void* ina(ecl.EocClient* client)
	{
		return (byte*)&client->DataRoot - 28;
	}

	internal static sbyte* hhw(GameObjects.Path* path)
	{
		return path->mData != null ? path->mData : (path->mData = (sbyte*)Marshal.StringToHGlobalAnsi(string.Empty));
	}

	#endregion

	#region Templates

	/// <summary>
	/// The equipment stats an item template takes over from its stats; empty when it has none.
	/// </summary>
	internal static ls.FixedString* hoy(GameObjects.GameObjectTemplate* template)
	{
		return &((eoc.ItemTemplate*)template)->EquipmentStats;
	}

	/// <summary>
	/// The length of a fixed string.
	/// </summary>
	internal static uint hwq(ls.FixedString* value)
	{
		return value->mData == null ? 0u : (uint)new string(value->mData).Length;
	}

	internal static bool agra(ls.GameObjectTemplate* template)
	{
		return template->mGlobal;
	}

	internal static bool aghz(ls.GameObjectTemplate* template)
	{
		return template->mShadowProxy;
	}

	internal static bool aghy(ls.GameObjectTemplate* template)
	{
		return template->mAllowReceiveDecalWhenAnimated;
	}

	/// <summary>
	/// The trigger's physics shape type (as ETriggerPhysicsType: 1 sphere, 2 box, 3 polygon); 0
	/// when it has no shape.
	/// </summary>
	internal static int aibd(ls.TriggerTemplate* template)
	{
		GameObjects.TriggerTemplate* trigger = (GameObjects.TriggerTemplate*)template;
		return trigger->PhysicsData != null ? (int)trigger->PhysicsType + 1 : 0;
	}

	internal static ls.FixedString* aibg(ls.TriggerTemplate* template)
	{
		return &template->GizmoVisual;
	}

	internal static sbyte* agij(ls.FixedString* value)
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

	internal static void aidd(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* trigger)
	{
		mon.UtilFunctions.ToggleTriggerVisual(visualizer, trigger);
	}

	internal static void agsq(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* serverTrigger)
	{
		mon.UtilFunctions.BeginShapeEdit(visualizer, serverTrigger);
	}

	internal static void agsp(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* clientTrigger)
	{
		mon.UtilFunctions.BeginShapeEdit(visualizer, clientTrigger);
	}

	internal static bool agse(mon.EoCTriggerVisualizer* visualizer)
	{
		return mon.UtilFunctions.IsShapeEditing(visualizer);
	}

	internal static void aibj(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* trigger)
	{
		mon.UtilFunctions.EndShapeEdit(visualizer, trigger, true);
	}

	internal static void agss(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* serverTrigger)
	{
		mon.UtilFunctions.EndShapeEdit(visualizer, serverTrigger, false);
	}

	internal static void agsr(mon.EoCTriggerVisualizer* visualizer, ls.Trigger* clientTrigger)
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
