/*
 * Command identified as "Spline " followed by its parameter string, using icon index 8.
 */
namespace AlnoTix
{
    public class SplineCommand : Command
    {
        public SplineCommand(string @params)
        {
            m_Id = "Spline " + @params;
        }
        public override int IconIndex { get { return 8; } }
    }
}
