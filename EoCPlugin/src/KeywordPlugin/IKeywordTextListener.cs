/*
 * Declares the callbacks that keyword text forms use to report deletion, added subnodes, moves up
 * or down, and content or text changes.
 */
namespace KeywordPlugin
{
  public unsafe interface IKeywordTextListener
  {
    void DeleteKeywordText(eoc.KeywordText* text);
    void SubnodeAdded(string id);
    void ContentChanged();
    void MoveUp(KeywordTextForm form);
    void MoveDown(KeywordTextForm form);
    void TextChanged(KeywordTextForm form);
  }
}
