/*
 * Enumerations used across the plugin: action types and their per-usage subsets, equipment,
 * inventory, surface and tile kinds, selection masks, trigger kinds, script contexts and wall
 * pieces. Every member has an explicit number, so a value's number does not depend on member
 * order. The action subsets reuse EActionType's numbers. ETileType and SelectionType are bit masks
 * combined with |, while the other enums are plain sequences.
 */
namespace EoCPlugin
{
  /// <summary>
  /// Full set of action types; the narrower enums below reuse these numbers so values convert
  /// between them.
  /// </summary>
  public enum EActionType
  {
    None = 0,
    Open_Close = 1,
    Destroy = 2,
    Teleport = 3,
    Create_Surface = 4,
    Destroy_Parameters = 5,
    Equip = 6,
    Consume = 7,
    Story_Use = 8,
    Door = 9,
    Create_Puddle = 10,
    Book = 11,
    Use_Skill = 12,
    Skill_Book = 13,
    Sit = 14,
    Lie = 15,
    Identify = 16,
    Repair = 17,
    Lockpick = 18,
    Story_UseInInventory = 19,
    Disarm_Trap = 20,
    KickstarterMessageInABottle = 21,
  }

  /// <summary>
  /// Subset allowed when the action is used by a character; the numbers must match EActionType.
  /// </summary>
  public enum EActionType_Character
  {
    None = 0,
    Create_Surface = 4,
    Destroy_Parameters = 5,
    Create_Puddle = 10,
  }

  /// <summary>
  /// Subset allowed when an item is destroyed.
  /// </summary>
  public enum EActionType_ItemOnDestroy
  {
    /// <summary>
    /// Each member keeps its EActionType number (Teleport 3, Create_Surface 4, Destroy_Parameters
    /// 5, Create_Puddle 10), so a cast between the two keeps the meaning.
    /// </summary>
    None = 0,
    Teleport = 3,
    Create_Surface = 4,
    Destroy_Parameters = 5,
    Create_Puddle = 10,
  }

  /// <summary>
  /// Subset allowed when an item is used.
  /// </summary>
  public enum EActionType_ItemOnUse
  {
    /// <summary>
    /// Holds every EActionType member except Destroy_Parameters (5), with the same numbers. Casting
    /// EActionType.Destroy_Parameters to this enum gives 5, which names no member here.
    /// </summary>
    None = 0,
    Open_Close = 1,
    Destroy = 2,
    Teleport = 3,
    Create_Surface = 4,
    Equip = 6,
    Consume = 7,
    Story_Use = 8,
    Door = 9,
    Create_Puddle = 10,
    Book = 11,
    Use_Skill = 12,
    Skill_Book = 13,
    Sit = 14,
    Lie = 15,
    Identify = 16,
    Repair = 17,
    Lockpick = 18,
    Story_UseInInventory = 19,
    Disarm_Trap = 20,
    KickstarterMessageInABottle = 21,
  }

  /// <summary>
  /// One member for each subset enum above: Character, ItemOnUse and ItemOnDestroy.
  /// </summary>
  public enum EActionUsage
  {
    Character = 0,
    ItemOnUse = 1,
    ItemOnDestroy = 2,
  }

  /// <summary>
  /// None is 2, not 0, so an unset field (default 0) reads as HumanMale rather than None.
  /// </summary>
  public enum EEquipmentClass
  {
    HumanMale = 0,
    HumanFemale = 1,
    None = 2,
  }

  public enum EGlobalSelection
  {
    GlobalsAndNonGlobals = 0,
    OnlyGlobals = 1,
    OnlyNonGlobals = 2,
  }

  public enum EInventoryType
  {
    None = 0,
    Barrel = 1,
    Crate = 2,
    Basket = 3,
    Chest = 4,
    Sack = 5,
    Beehive = 6,
    Bones = 7,
    Corpse = 8,
    Wood = 9,
    Vase = 10,
    Backpack = 11,
    Bloodstone = 12,
    Dung = 13,
    Hole = 14,
    Nest = 15,
    Treetrunk = 16,
    SpiderCorpse = 17,
    WebCorpse = 18,
    Stone = 19,
  }

  public enum EManagedGender
  {
    Male = 0,
    Female = 1,
  }

  /// <summary>
  /// An unset value (0) reads as eProgressType_Error.
  /// </summary>
  public enum EProgressType
  {
    eProgressType_Error = 0,
    eProgressType_Progress = 1,
    eProgressType_Finished = 2,
  }

  /// <summary>
  /// A plain sequence from 0 to 14, not bit flags. Water is 1 here but 8192 in ETileType, so a cast
  /// between the two enums does not carry the surface over.
  /// </summary>
  public enum ESurfaceType
  {
    None = 0,
    Water = 1,
    Ice = 2,
    Ooze = 3,
    Fire = 4,
    Elecrified = 5,
    Oil = 6,
    Lava = 7,
    Blood = 8,
    Blood_Frozen = 9,
    Blood_Electrified = 10,
    CloudPoison = 11,
    CloudStatic = 12,
    CloudSteam = 13,
    CloudSmoke = 14,
  }

  /// <summary>
  /// Bit flags that can be combined; AllowProjectiles is 3, so it overlaps AllowWalk and
  /// AllowVision.
  /// </summary>
  public enum ETileType
  {
    /// <summary>
    /// A combined value is the sum of its bits, e.g. AllowWalk | BlockVision is 129 and Water |
    /// Fire is 73728. No member uses 4, 8 or 512 through 2048.
    /// </summary>
    AllowWalk = 1,
    AllowVision = 2,
    AllowProjectiles = 3,
    Surface_Irreplaceable = 16,
    Blood_Frozen = 32,
    BlockWalk = 64,
    BlockVision = 128,
    BlockProjectiles = 256,
    Blood_Electrified = 4096,
    Water = 8192,
    Ice = 16384,
    Ooze = 32768,
    Fire = 65536,
    Electrified = 131072,
    Oil = 262144,
    Cloud_Poison = 33554432,
    Cloud_Static = 67108864,
    Cloud_Steam = 134217728,
    Cloud_Smoke = 268435456,
    Lava = 536870912,
    Blood = 1073741824,
  }

  public enum ETooltip
  {
    None = 0,
    Hover = 1,
    WorldAndHover = 2,
  }

  /// <summary>
  /// None is 0, so an unset value has no physics shape.
  /// </summary>
  public enum ETriggerPhysicsType
  {
    None = 0,
    Sphere = 1,
    Box = 2,
    Polygon = 3,
  }

  /// <summary>
  /// Numbers run consecutively from Point (0) to Event2 (22).
  /// </summary>
  public enum ETriggerType
  {
    Point = 0,
    Area = 1,
    Start = 2,
    Kill = 3,
    Atmosphere = 4,
    AiSeeder = 5,
    PointSound = 6,
    PointSoundDummy = 7,
    SoundVolume = 8,
    Region = 9,
    CameraLocking = 10,
    Event = 11,
    Spectator = 12,
    Teleport = 13,
    StatsArea = 14,
    SecretRegion = 15,
    MusicVolume = 16,
    Cull = 17,
    CrimeRegion = 18,
    CrimeArea = 19,
    AIHintArea = 20,
    PhantomCamera = 21,
    Event2 = 22,
  }

  public enum MProjectilePath
  {
    Linear = 0,
    Curved = 1,
    Barrel = 2,
  }

  public enum MWallUpdateCause
  {
    HeadChange = 0,
    TailChange = 1,
    OrientationChange = 2,
  }

  /// <summary>
  /// Contexts are grouped by section: Init, then Events with the Event_ contexts (3 to 10),
  /// Behaviour with the Reaction_ contexts (12 to 27), Story, then ScriptFrame and its parts (29 to
  /// 36), and finally BlockOption to Parameter (37 to 40).
  /// </summary>
  internal enum ScriptContext
  {
    None = 0,
    Section_Init = 1,
    Section_Events = 2,
    Event = 3,
    Event_Variables = 4,
    Event_On = 5,
    Event_Actions = 6,
    Event_IF_Conditions = 7,
    Event_IF_Actions = 8,
    Event_WHILE_Conditions = 9,
    Event_WHILE_Actions = 10,
    Section_Behaviour = 11,
    Reaction = 12,
    Reaction_Usage = 13,
    Reaction_Variables = 14,
    Reaction_Conditions = 15,
    Reaction_Actions = 16,
    Reaction_IF_Conditions = 17,
    Reaction_IF_Actions = 18,
    Reaction_WHILE_Conditions = 19,
    Reaction_WHILE_Actions = 20,
    Reaction_Interrupt = 21,
    Reaction_Interrupt_On = 22,
    Reaction_Interrupt_Actions = 23,
    Reaction_Interrupt_IF_Conditions = 24,
    Reaction_Interrupt_IF_Actions = 25,
    Reaction_Interrupt_WHILE_Conditions = 26,
    Reaction_Interrupt_WHILE_Actions = 27,
    Section_Story = 28,
    ScriptFrame = 29,
    ScriptFrame_Variables = 30,
    ScriptFrame_Conditions = 31,
    ScriptFrame_Actions = 32,
    ScriptFrame_IF_Conditions = 33,
    ScriptFrame_IF_Actions = 34,
    ScriptFrame_WHILE_Conditions = 35,
    ScriptFrame_WHILE_Actions = 36,
    BlockOption = 37,
    DataType = 38,
    UsingType = 39,
    Parameter = 40,
  }

  /// <summary>
  /// Bit flags; All_NoTerrain (5054) is All (5118) minus Terrain (64).
  /// </summary>
  public enum SelectionType
  {
    Item = 2,
    Character = 4,
    Trigger = 8,
    WallConstruction = 16,
    Dummy = 32,
    Terrain = 64,
    Reference = 128,
    Light = 256,
    Decal = 512,
    OnlyGlobal = 1024,
    NonGlobal = 2048,
    GlobalDontCare = 4096,
    All_NoTerrain = 5054,
    /// <summary>
    /// All is every kind bit from Item (2) to Decal (512), which sum to 1022, plus GlobalDontCare
    /// (4096). It leaves out OnlyGlobal and NonGlobal, so neither of those is part of All.
    /// </summary>
    All = 5118,
  }

  public enum TeleportTargetType
  {
    Character = 0,
    Item = 1,
    Trigger = 2,
  }

  public enum WallBaseType
  {
    eWallBaseType_Intersection = 0,
    eWallBaseType_WallPiece = 1,
  }

  public enum WallPieceType
  {
    /// <summary>
    /// The piece kinds run consecutively from 0 to 7, so each can index an array of eWallPiece_MAX
    /// entries.
    /// </summary>
    eWallPiece_Straight = 0,
    eWallPiece_Corner = 1,
    eWallPiece_T = 2,
    eWallPiece_X = 3,
    eWallPiece_End = 4,
    eWallPiece_DoorFrame = 5,
    eWallPiece_Arch = 6,
    eWallPiece_Pillar = 7,
    /// <summary>
    /// Count of piece types, not a piece itself; keep it last.
    /// </summary>
    eWallPiece_MAX = 8,
  }
}
