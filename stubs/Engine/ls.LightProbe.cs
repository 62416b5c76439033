// Stand-in for the engine type ls::LightProbe: used by the editor through pointers; it keeps the
// values the editor sets on it.
namespace ls
{
    public unsafe struct LightProbe
    {
        public float Intensity;
        public float Radius;
        public float TransitionDistance;
        public bool InfiniteCapture;
        public bool Enabled;
        public ELightProbeType LightProbeType;
        public ELightProbeShape Shape;
        public ELightProbeCaptureType CaptureType;

        public void SetIntensity(float value) { Intensity = value; }
        public void SetRadius(float value) { Radius = value; }
        public void SetTransitionDistance(float value) { TransitionDistance = value; }
        public void SetInfiniteCapture(bool value) { InfiniteCapture = value; }
        public void SetEnabled(bool value) { Enabled = value; }
        public void SetLightProbeType(ELightProbeType value) { LightProbeType = value; }
        public void SetShape(ELightProbeShape value) { Shape = value; }
        public void SetCaptureType(ELightProbeCaptureType value) { CaptureType = value; }
    }
}
