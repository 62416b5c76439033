/*
 * Source control file types, with Unknown as the last member.
 */
namespace AlnoTix.P4
{
    public enum EP4FileType
    {
        Text,
        Binary,
        Symlink,
        Unicode,
        Utf16,
        Unknown
    };
}
