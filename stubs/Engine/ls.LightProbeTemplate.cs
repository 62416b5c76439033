// Stand-in for the engine type ls::LightProbeTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct LightProbeTemplate
    {
        public GameObjectTemplate GameObjectTemplate;
        public float Intensity;
        public float Radius;
        public float TransitionDistance;
        public bool InfiniteCapture;
        public bool Enabled;
        public ELightProbeType LightProbeType;
        public ELightProbeShape LightProbeShape;
        public ELightProbeCaptureType CaptureType;
        public Vector3 Size;

        /// <summary>
        /// The template's own values (the first of its property blocks).
        /// </summary>
        public static ref LightProbeTemplate FIRST(LightProbeTemplate* template)
        {
            return ref *template;
        }
    }

    public enum ELightProbeType
    {
        Distant,
        Local
    }

    public enum ELightProbeShape
    {
        Sphere,
        Box
    }

    public enum ELightProbeCaptureType
    {
        Diff,
        Spec,
        DiffAndSpec
    }
}
