// Stand-in for the engine's game memory manager and character creation data (AI personalities):
// plain native blocks in unmanaged memory, read by the keyword editor through pointers.
using System;
using System.Runtime.InteropServices;

namespace GameObjects
{
    /// <summary>A native array: Buf points at Size entries laid out one after another.</summary>
    public unsafe struct PersonaTable
    {
        public void* Buf;
        public int Size;
    }

    /// <summary>A multi-language string; this stand-in holds one text for every gender.</summary>
    public unsafe struct CMLString
    {
        public sbyte* mData;

        public static sbyte* GetBuf(CMLString* str, ls.EGender gender)
        {
            return str->mData;
        }
    }

    public unsafe class MemoryManager
    {
        public void* Alloc(int size)
        {
            return (void*)Marshal.AllocHGlobal(size);
        }

        public void Free(void* ptr)
        {
            Marshal.FreeHGlobal((IntPtr)ptr);
        }
    }

    public unsafe class GameMemoryManager
    {
        public static readonly GameMemoryManager Instance = new GameMemoryManager();
        private readonly MemoryManager m_MemoryManager = new MemoryManager();
        private eoc.CharacterCreationManager* m_CharacterCreationManager;

        public MemoryManager GetMemoryManager()
        {
            return m_MemoryManager;
        }

        /// <summary>Created empty (no personalities) on first use.</summary>
        public eoc.CharacterCreationManager* GetCharacterCreationManager()
        {
            if (m_CharacterCreationManager == null)
            {
                m_CharacterCreationManager = (eoc.CharacterCreationManager*)m_MemoryManager.Alloc(sizeof(eoc.CharacterCreationManager));
                *m_CharacterCreationManager = default(eoc.CharacterCreationManager);
            }
            return m_CharacterCreationManager;
        }
    }
}

namespace eoc
{
    public unsafe struct CharacterCreationManager
    {
        public GameObjects.PersonaTable AiPersonalities;

        /// <summary>One AI personality; entries are 140 bytes apart in AiPersonalities.</summary>
        [StructLayout(LayoutKind.Explicit, Size = 140)]
        public unsafe struct AiPersonalityDesc
        {
            [FieldOffset(0)] public GameObjects.CMLString DisplayName;
        }
    }
}
