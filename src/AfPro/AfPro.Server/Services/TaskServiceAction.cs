/*
 * Names the task loading, paging and column re-entry operations that can be requested.
 */
namespace AfPro.Server.Services
{
    public enum TaskServiceAction
    {
        LoadTasks,
        GetTasksData,
        FindFirstEmptyTaskAfterDescriptionNonEmpty,
        LoadTasksData,
        ReEnterToColumn2,
        GetPageProperties
    }
}
