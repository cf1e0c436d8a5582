/*
 * Copies a list of tasks into the task slots stored through ITasksDao. First it reuses existing
 * normal-type slots, starting after the last normal task that has a description. Then it appends
 * whole pages of new empty slots until every imported task is placed. New pages are created
 * through the DAO session, and existing slots are overwritten with UpdateImportedTask. When built
 * with an IProgressView, it reports one step per task and pauses 200 ms after each one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using AfPro.Server.Common;
using AfPro.Server.Data.Af;
using AfPro.Server.Data.Af.Entity;

namespace AfPro.Server.Services.Dao
{
    public class TasksImporter : ITasksImporter
    {
        private readonly ITasksDao _TasksDao;
        private readonly IProgressView _ProgressView;
        private readonly DoWorkEventArgs _DoWorkEventArgs;
        /// <summary>
        /// Counts the tasks placed during one Import call. It is reset at the start of each call
        /// and sent as the progress value.
        /// </summary>
        private int _ProgressCounter;
        private readonly int _RecordsPerPage;
        /// <summary>
        /// Console numbering for created slots. It starts at 1 and keeps rising across every Import
        /// call made on the same instance.
        /// </summary>
        private int _SlotIndex = 1;

        /// <summary>
        /// Defaults to 20 records per page.
        /// </summary>
        public TasksImporter(ITasksDao tasksDao)
        {
            _TasksDao = tasksDao;
            _RecordsPerPage = 20;
        }

        public TasksImporter(ITasksDao tasksDao, int recordsPerPage)
        {
            _TasksDao = tasksDao;
            _RecordsPerPage = recordsPerPage;
        }

        public TasksImporter(TasksDao tasksDao, int numberOfRecords, IProgressView progressView, DoWorkEventArgs doWorkEventArgs)
        {
            _TasksDao = tasksDao;
            _RecordsPerPage = numberOfRecords;
            _ProgressView = progressView;
            _DoWorkEventArgs = doWorkEventArgs;
        }

        public void Import(IList<TasksEntity> tasks)
        {
            if (_ProgressView != null)
            {
                _ProgressView.ReportProgress(0, "> Start importing...");
            }
            // An id of 0 means there are no slots yet. In that case, page 1 is created and the
            // last id is read again, so the later reads have a real task to work from.
            int lastTaskId = _TasksDao.GetLastTaskId();
            
            if (lastTaskId == 0)
            {
                CreateEmptySlots(1);
                lastTaskId = _TasksDao.GetLastTaskId();
            }
            int lastNormalTaskIdWithDesc = _TasksDao.GetLastNormalTaskIdWithDesc();
            TasksEntity lastTask = _TasksDao.GetNextTask(lastTaskId);
            // New pages are numbered from one past the page of the current last task.
            int currentPageNumber = lastTask.PageNum;
            currentPageNumber++;
            int firstNormalTaskId = lastNormalTaskIdWithDesc + 1;
            // If no normal task has a description yet, filling starts at the first normal slot
            // instead of at id 1.
            if (lastNormalTaskIdWithDesc == 0)
            {
                firstNormalTaskId = _TasksDao.GetFirstNormalTaskId(); 
            }
            int currentIdx = 0;
            _ProgressCounter = 0;
            // Walks existing ids in order and fills only slots of the normal type, so other slot
            // types in the range are skipped without using up an imported task.
            for (int i = firstNormalTaskId; i <= lastTaskId; i++)
            {
                if (currentIdx == tasks.Count)
                {
                    return;
                }
                TasksEntity importedTask = tasks[currentIdx];
                TasksEntity taskInDb =  _TasksDao.GetNextTask(i);
                if (taskInDb.TaskType == AfConstants.NormalTaskType)
                {
                    if (_ProgressView != null) _ProgressView.ReportProgress(++_ProgressCounter, "> Importing " + importedTask.Description);
                    _TasksDao.UpdateImportedTask(taskInDb, importedTask);
                    if (_ProgressView != null) Thread.Sleep(200);
                    currentIdx++;
                }

            }
            // Runs until the list is used up. It never ends by reaching int.MaxValue, because each
            // pass leaves through one of the return statements once currentIdx equals tasks.Count.
            for (int j = 0; j < int.MaxValue; j++)
            {
                if (currentIdx == tasks.Count)
                {
                    return;
                }
                
                CreateEmptySlots(currentPageNumber);
                // Each page fills _RecordsPerPage ids past an offset that grows by _RecordsPerPage
                // times NumberOfColumns per page. For example, with lastTaskId 40, _RecordsPerPage
                // 20 and j 0, k runs from 41 to 60.
                for (int k = lastTaskId + j * _RecordsPerPage * AfConstants.NumberOfColumns + 1;
                     k <= lastTaskId + j * _RecordsPerPage * AfConstants.NumberOfColumns + 1 + _RecordsPerPage - 1;
                     k++)
                {
                    if (currentIdx == tasks.Count)
                    {
                        return;
                    }
                    TasksEntity importedTask = tasks[currentIdx];
                    TasksEntity taskInDb = _TasksDao.GetNextTask(k);
                    System.Console.Write(k + " ");
                    if (_ProgressView != null) _ProgressView.ReportProgress(++_ProgressCounter, "Importing " + importedTask.Description);
                    _TasksDao.UpdateImportedTask(taskInDb, importedTask);
                    if (_ProgressView != null) Thread.Sleep(200);
                    currentIdx ++;
                }
                currentPageNumber ++;
            }
        }

        /// <summary>
        /// Saves _RecordsPerPage normal slots and then the same number of urgent slots, all on
        /// pageNumber.
        /// </summary>
        private void CreateEmptySlots(int pageNumber)
        {
            for (int i = 0; i < _RecordsPerPage; i++)
            {
                CreateEmptySlotWithTypeNormal(pageNumber);
            }
            for (int i = 0; i < _RecordsPerPage; i++)
            {
                CreateEmptySlotWithTypeUrgent(pageNumber);
            }
        }

        private void CreateEmptySlotWithTypeUrgent(int pageNumber)
        {
            System.Console.WriteLine(_SlotIndex ++ + " Creating empty slot with type urgent");
            TasksEntity emptyUrgentTask = TasksEntity.EmptyUrgentTask(pageNumber);
            _TasksDao.Session.Save(emptyUrgentTask);
        }

        private void CreateEmptySlotWithTypeNormal(int pageNumber)
        {
            System.Console.WriteLine(_SlotIndex++ + " Creating empty slot with type normal");
            TasksEntity emptyTask = TasksEntity.EmptyTask(pageNumber);
            _TasksDao.Session.Save(emptyTask);
        }
    }
}
