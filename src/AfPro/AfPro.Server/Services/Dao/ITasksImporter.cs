/*
 * Contract for importing a given list of task entities.
 */
using System.Collections.Generic;
using AfPro.Server.Data.Af.Entity;

namespace AfPro.Server.Services.Dao
{
    public interface ITasksImporter
    {

        void Import(IList<TasksEntity> tasks);

    }
}
