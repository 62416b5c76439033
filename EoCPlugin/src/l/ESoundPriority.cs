/*
 * Sound priority levels, numbered upward from the player level at zero.
 */
namespace l
{
  internal enum ESoundPriority
  {
    eSoundPriority_Player = 0,
    eSoundPriority_Hi = 1,
    eSoundPriority_Me = 2,
    eSoundPriority_Lo = 3,
  }
}
