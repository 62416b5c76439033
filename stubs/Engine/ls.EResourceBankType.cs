// Stand-in for the engine enumeration ls::EResourceBankType.
namespace ls
{
    public enum EResourceBankType
    {
        BankShared,
        BankEditor,
        eGlobalCache,
    }
}
