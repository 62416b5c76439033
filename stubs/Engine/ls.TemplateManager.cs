// Stand-in for the engine's template manager (ls::TemplateManager): which template bank the
// editor reads, the level's or the module cache's.
namespace ls
{
    public enum EGlobalTemplateBankType
    {
        eGE_LevelBank,
        eGE_CacheBank,
    }

    public struct TemplateManager
    {
        private static TemplateManager s_Instance;

        public EGlobalTemplateBankType mBankType;

        public static ref TemplateManager Instance
        {
            get { return ref s_Instance; }
        }

        public EGlobalTemplateBankType GetTemplateBankType()
        {
            return mBankType;
        }

        public void SetTemplateBankType(EGlobalTemplateBankType type)
        {
            mBankType = type;
        }
    }
}
