// Stand-in for the engine's atmosphere settings (ls::Atmosphere): the values the editor's
// atmosphere panel edits; nothing is rendered with them.
namespace ls
{
    public unsafe struct Atmosphere
    {
        public STDString mAmbientSound;
        public float mBloomAlpha;
        public float mBloomAmount;
        public bool mBloomEnabled;
        public float mCShadowBias;
        public byte mCShadowCascadeCount;
        public float mCShadowCascadeSpread;
        public bool mCShadowEnabled;
        public float mCShadowFade;
        public float mCShadowFarPlane;
        public float mCShadowLightDistance;
        public float mCShadowLightSize;
        public float mCShadowNearPlane;
        public float mCameraFarPlane;
        public float mCameraNearPlane;
        public float mDOFAperature;
        public float mDOFDistance;
        public bool mDOFEnabled;
        public bool mDOFNearOnly;
        public fixed float mDistanceFogColor[4];
        public bool mDistanceFogEnabled;
        public float mDistanceFogIntensity;
        public fixed float mDistanceFogRange[4];
        public STDString mEnvironmentEffect;
        public bool mEnvironmentEffectEnabled;
        public FTMParams mFTMParams;
        public bool mGodRaysEnabled;
        public float mGodRaysPower;
        public float mGodRaysRayIntensity;
        public float mGodRaysThreshold;
        public fixed float mHeightFogColor[4];
        public bool mHeightFogEnabled;
        public float mHeightFogIntensity;
        public fixed float mHeightFogParams[4];
        public bool mLensFlareEnabled;
        public fixed float mLensFlareParams[4];
        public fixed float mLocalLightSourceColor[4];
        public bool mLocalLightSourceEnabled;
        public float mLocalLightSourceIntensity;
        public bool mLocalLightSourceOverrideSettings;
        public STDString mMusic;
        public bool mSSAOEnabled;
        public fixed float mSSAOParams[4];
        public float mSaturation;
        public bool mSkyDomeEnabled;
        public fixed float mSourceColor[4];
        public fixed float mSunAmbientColor[4];
        public float mSunAmbientIntensity;
        public fixed float mSunDiffuseColor[4];
        public float mSunDiffuseIntensity;
        public fixed float mSunGroundColor[4];
        public float mSunGroundIntensity;
        public float mSunPitch;
        public fixed float mSunSpecularColor[4];
        public float mSunYaw;
        public fixed float mTargetColor[4];
        public bool mToneMappingEnabled;
        public fixed float mToneMappingMinMax[4];
        public fixed float mVignetteColor[4];
        public bool mVignetteEnabled;
        public fixed float mVignetteParams[4];
        public float mWindDirection;
        public float mWindSpeed;

        public struct FTMParams
        {
            public float mShoulderStrength;
            public float mLinearStrength;
            public float mToeStrength;
        }

        /// <summary>
        /// Blends towards the current values over the duration; the stand-in shows them at once.
        /// </summary>
        public void forceFading(float duration, bool force)
        {
        }
    }
}
