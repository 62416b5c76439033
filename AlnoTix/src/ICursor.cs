/*
 * Contract for a scene cursor that can be switched on and off and placed at a world position.
 */
using BelraLor;

namespace AlnoTix
{
    public interface ICursor
    {
        void Activate();
        void Deactivate();
        void SetPosition(Vector3 position);
    }
}
