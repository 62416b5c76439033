/*
 * Adds to PhysicsResourcesData a field holding a character template.
 */
namespace EoCPlugin
{
    public partial class PhysicsResourcesData
    {
        private MCharacter m_CharacterTemplate;
    }
}
