/*
 * Categories a debug message can be filed under in PostDebugMessage.
 */
namespace AlnoTix
{
    public enum EMessageCategory
    {
        Editor,
        Code,
        Art,
        Design,
        Animation,
        Script,
        Sound,
        Genome
    }
    
}
