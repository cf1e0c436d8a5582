/*
 * Contract for receiving a completion percentage and a state object while work runs.
 */
namespace AfPro.Server.Common
{
    public interface IProgressView
    {
        void ReportProgress(int percentProgress, object userState);
    }
}
