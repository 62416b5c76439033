/*
 * Defines the callbacks a publish run reports through: status messages, the start of a task with
 * its totals, and ongoing progress.
 */
namespace EoCPlugin
{
  public interface IPublishProgressHook
  {
    void OnProgress(EProgressType type, string message);
    void OnNewPublishTask(int maxProgress, int files);
    void SetCurrentProgress(int currentProgress, int secLeft, int files);
  }
}
