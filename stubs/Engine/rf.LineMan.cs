// Stand-in for the engine type rf::LineMan: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace rf
{
    public unsafe struct LineMan
    {
        private int m_Id;

        /// <summary>
        /// Stops drawing the lines; their owner frees them.
        /// </summary>
        public void Dispose(Line* lines)
        {
        }
    }
}
