/*
 * Names the import operations that can be requested from the service.
 */
namespace AfPro.Server.Services
{
    public enum ImportServiceAction
    {
        GetOldDatabaseTasks,
        ImportAutofocusTasksAndReportProgress,
        ImportAutofocusTasks

    }
}
