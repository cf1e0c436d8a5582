/*
 * Declares task lookups by Id over normal tasks and all tasks, loading one task, copying a
 * description into it, and the NHibernate session behind these calls.
 */
using AfPro.Server.Common;
using AfPro.Server.Data.Af.DTO;
using AfPro.Server.Data.Af.Entity;
using NHibernate;

namespace AfPro.Server.Services.Dao
{
    public interface ITasksDao
    {
        int GetNormalTaskMaxTaskId();

        int GetLastNormalTaskIdWithDesc();

        TasksEntity GetNextTask(int nextId);

        void UpdateImportedTask(TasksEntity nextId, TasksEntity tasksEntity);

        ISession Session { get; }

        int GetLastTaskId();

        int GetFirstNormalTaskId();
    }
}
