/*
 * Contract for anything advanced by Update with the current time and elapsed delta.
 */
namespace AlnoTix
{
    public interface IUpdateable
    {
        void Update(double currentTime, float deltaTime);
    }
}
