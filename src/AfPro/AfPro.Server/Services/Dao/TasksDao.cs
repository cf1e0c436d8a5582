/*
 * Reads, pages and pads the TasksEntity table through one injected NHibernate session. A page
 * holds TasksPerPage rows per column, times NumberOfColumns. When a page read comes back short,
 * GenerateEmptyTasks saves blank normal and urgent tasks on that page. Scalar HQL queries chosen
 * by ScalarOperations supply the page bounds and counts that the loaders and the insertion
 * routines use. The insertion routines copy a task's description into a later empty urgent slot,
 * creating a new last page when none is found. Import reads unfinished, described tasks from
 * another database file and hands them, with the page size, to TasksImporter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using AfPro.Server.Common;
using AfPro.Server.Data.Af;
using AfPro.Server.Data.Af.DTO;
using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Data.Enumerations;
using NConstruct.Server.Data.Core.SearchFilter;
using NConstruct.Server.Services.Core.Hql;
using NHibernate;


namespace AfPro.Server.Services.Dao
{
    public class TasksDao : ITasksDao
    {
        #region Private members.

        private readonly ISession _Session;

        #endregion 

        #region Constructors.

        /// <summary>
        /// The DAO never opens, flushes or disposes this session, so the caller owns its lifetime
        /// and transaction.
        /// </summary>
        public TasksDao(ISession session)
        {
            _Session = session;
        }

        #endregion
        
        #region Methods.

        #region Text Search

        /// <summary>
        /// Returns tasks whose lower-cased description matches the parameter built from text, in
        /// ascending Id order. The SearchMode setting is compared as a string with UnfinishedOnly
        /// to choose the query that also requires IsCompleted = 0.
        /// </summary>
        public IList<TasksEntity> TextSearch(string text)
        {
            var searchMode = UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.SearchMode);

            var hql = "select e from TasksEntity e where lower(e.Description) like :text order by e.Id asc";
            if (searchMode.Equals(AfEnumerations.SearchMode.UnfinishedOnly.ToString()))
            {
                hql =
                    "select e from TasksEntity e where e.IsCompleted = 0 and lower(e.Description) like :text order by e.Id asc";
            }

            var query = _Session.CreateQuery(hql);
            var searchContext = new SearchContext(text);
            query.SetString("text", FilterWhereProcessor.CreateParameterValue(false, searchContext));
            return query.List<TasksEntity>();
        }

        #endregion
        #region Load or Generate tasks.

        /// <summary>
        /// Loads the requested page, padding it with blank tasks if it is short, and wraps it with
        /// paging data. When max(PageNum) is null because the table has no rows, one page is
        /// reported.
        /// </summary>
        public TasksData ReLoadTasksAndGenerateEmptyTasksIfNeeded(int pageNumber)
        {
            var pageSize = Convert.ToInt32(UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.TasksPerPage));
            // The cast holds because LoadTasksAndGenerateEmptyTasksIfNeeded builds and returns an
            // ObservableCollection.
            var loadedTasks =
                (ObservableCollection<TasksEntity>) LoadTasksAndGenerateEmptyTasksIfNeeded(pageNumber, pageSize);
            var maxPageNumbers = GetScalarValue(ScalarOperations.GetMaxPageNumber);
            var numberOfPages = maxPageNumbers == null ? 1 : (int) maxPageNumbers;
            var tasksData = new TasksData
                                {
                                    CurrentPageNumber = pageNumber,
                                    NumberOfRecords = pageSize,
                                    NumberOfPages = numberOfPages,
                                    Tasks = loadedTasks
                                };
            return tasksData;
        }

        /// <summary>
        /// Does the same padding and paging work as ReLoadTasksAndGenerateEmptyTasksIfNeeded, but
        /// leaves Tasks unset on the result.
        /// </summary>
        public TasksData GetPagePropertiesAndGenerateEmptyTasksIfNeeded(int pageNumber)
        {
            var pageSize = Convert.ToInt32(UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.TasksPerPage));

            GenerateEmptyTasksIfNeeded(pageNumber, pageSize);

            var maxPageNumbers = GetScalarValue(ScalarOperations.GetMaxPageNumber);
            var numberOfPages = maxPageNumbers == null ? 1 : (int) maxPageNumbers;
            var tasksData = new TasksData
            {
                CurrentPageNumber = pageNumber,
                NumberOfRecords = pageSize,
                NumberOfPages = numberOfPages,
            };
            return tasksData;
        }

        /// <summary>
        /// pageSize arrives per column. With NumberOfColumns 2 and TasksPerPage 10, page 3 reads 20
        /// rows starting at row (3-1)*20 = 40. If only 15 rows come back, 5 are missing;
        /// GenerateEmptyTasks halves that to 2 and saves 2 normal plus 2 urgent tasks, so 19 are
        /// returned, the stored rows first.
        /// </summary>
        public IList<TasksEntity> LoadTasksAndGenerateEmptyTasksIfNeeded(int pageNumber, int pageSize)
        {
            pageSize *= AfConstants.NumberOfColumns; //two columns for each page.

            var tasks = _Session.CreateCriteria(typeof (TasksEntity))
                .SetFirstResult((pageNumber - 1)*pageSize)
                .SetMaxResults(pageSize)
                .List<TasksEntity>();
            var tasksList = tasks.ToList();

            IList<TasksEntity> generatedTasks = new List<TasksEntity>();

            if (tasksList.Count < pageSize)
            {
                generatedTasks = GenerateEmptyTasks(pageSize - tasksList.Count, pageNumber);
            }
            // The result is an ObservableCollection, which the callers in this class cast back to.
            var observableCollection = new ObservableCollection<TasksEntity>();

            foreach (var task in tasksList)
            {
                observableCollection.Add(task);
            }
            
            foreach (var generatedTask in generatedTasks)
            {
                observableCollection.Add(generatedTask);
            }
            return observableCollection;
        }

        /// <summary>
        /// Pads a short page exactly as LoadTasksAndGenerateEmptyTasksIfNeeded does, but returns
        /// nothing.
        /// </summary>
        public void GenerateEmptyTasksIfNeeded(int pageNumber, int pageSize)
        {
            pageSize *= AfConstants.NumberOfColumns; //two columns for each page.
            var tasks = _Session.CreateCriteria(typeof(TasksEntity))
                .SetFirstResult((pageNumber - 1) * pageSize)
                .SetMaxResults(pageSize)
                .List<TasksEntity>();
            var tasksCount = tasks.ToList().Count;

            if (tasksCount < pageSize)
            {
                GenerateEmptyTasks(pageSize - tasksCount, pageNumber);
            }
        }

        #endregion

        #region Find Empty Tasks After Description Not Empty (to update activa page num value)
        /// <summary>
        /// Picks the slot that follows the described normal task with the highest Id. The result is
        /// a new page's first task, the first normal task on the page after an urgent neighbour, or
        /// simply the neighbour. Returns null when no such task can be found.
        /// </summary>
        public FirstEmptyTask FindFirstEmptyTaskAfterDescriptionNonEmpty()
        {
            
            // The query orders by Id descending, so this is the described normal task with the
            // highest Id, or null when there is none.
            var firstTask = FindFirstNonEmptyNormalTask();

            var maxPageNumbers = GetScalarValue(ScalarOperations.GetMaxPageNumber);
            // The value is unboxed directly, so at least one task row must exist.
            var maxPageNumber = (int)maxPageNumbers;
                
            if (firstTask != null)
            {
                // When that task is on the last page and holds the page's highest normal Id, a
                // whole new page is saved after it. Its element 0, a normal task, is returned with
                // the flag set to true.
                if (firstTask.PageNum.Equals(maxPageNumber))
                {
                    var pageSize =
                Convert.ToInt32(UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.TasksPerPage));
                    var lastNormalTask = IsLastNormalTaskOnPage(firstTask);

                    if (lastNormalTask == true)
                    {
                        var generatedTasks = GenerateEmptyTasks(pageSize * AfConstants.NumberOfColumns, ++maxPageNumber);
                        var task = generatedTasks[0];
                        return new FirstEmptyTask(task, true);
                    }
                }
            }
            if (firstTask != null)
            {
                int id = (int)firstTask.Id;
                // Looks up the task whose Id is exactly one greater than the found task's Id.
                TasksEntity firstEmptyTaskAfterNonEmpty = FindFirstEmptyNormalTaskAfterNonEmpty(++id);
                if (firstEmptyTaskAfterNonEmpty != null)
                {
                    // If that next task is urgent, the first normal task on the page after the
                    // urgent task's page is returned instead, with the flag true. For example, an
                    // urgent task on page 4 leads to a lookup on page 5.
                    if (firstEmptyTaskAfterNonEmpty.TaskType.Equals(AfConstants.UrgentTaskType))
                    {
                        int newPageNum = firstEmptyTaskAfterNonEmpty.PageNum + 1;
                        var hql = "select e from TasksEntity e where e.PageNum =:PageNum and e.TaskType =:TaskType";
                        var query = _Session.CreateQuery(hql);
                        query.SetInt32("PageNum", newPageNum);
                        query.SetInt32("TaskType", AfConstants.NormalTaskType);
                        // When that page has no normal task, this is null and the returned
                        // FirstEmptyTask wraps null.
                        var emptyNormalTask = query.SetFirstResult(0).SetMaxResults(1).UniqueResult() as TasksEntity;
                        return new FirstEmptyTask(emptyNormalTask, true);
                    }
                    return new FirstEmptyTask(firstEmptyTaskAfterNonEmpty, false);
                }
            }

            return null;
        }

        /// <summary>
        /// True only when the task's Id equals the highest Id among type-1 tasks on the task's own
        /// page. The unboxing needs that page to contain at least one such task.
        /// </summary>
        private bool IsLastNormalTaskOnPage(TasksEntity task)
        {
            var maxIdOfTask = (int)GetScalarValue(ScalarOperations.MaxIdOfNormalTaskByPageNumber, task.PageNum);
            if (maxIdOfTask.Equals(task.Id))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the task with exactly this Id, whatever its description or type; returns null when
        /// no row has that Id.
        /// </summary>
        private TasksEntity FindFirstEmptyNormalTaskAfterNonEmpty(int id)
        {
            var hql = "select e from TasksEntity e where e.Id = :id";
            var query = _Session.CreateQuery(hql);
            query.SetInt32("id", id);
            return query.UniqueResult() as TasksEntity;
        }

        #endregion 

        #region Generate Tasks
        /// <summary>
        /// numberOfTasksToCreate counts both columns. It is divided by NumberOfColumns, and that
        /// many normal tasks, then that many urgent tasks, are saved on pageNumber. Callers rely on
        /// this order: for a full page of pageSize*NumberOfColumns, index pageSize is the first
        /// urgent task. The integer division drops any remainder, so 5 missing rows give 2 of each.
        /// </summary>
        private IList<TasksEntity> GenerateEmptyTasks(int numberOfTasksToCreate, int pageNumber)
        {
            numberOfTasksToCreate /= AfConstants.NumberOfColumns;

            IList<TasksEntity> createdTasks = new List<TasksEntity>();
            for (var i = 0; i < numberOfTasksToCreate; i++)
            {
                var task = TasksEntity.EmptyTask(pageNumber);
                // Each blank task is registered with the session and also returned, so callers can
                // edit it directly.
                _Session.Save(task);
                createdTasks.Add(task);
            }

            for (var i = 0; i < numberOfTasksToCreate; i++)
            {
                var task = TasksEntity.EmptyUrgentTask(pageNumber);
                _Session.Save(task);
                createdTasks.Add(task);
            }
            return createdTasks;
        }


        #endregion

        #region Find First Empty Task After Non Empty

        /// <summary>
        /// Despite the ascending wording of its use, this returns the described normal task with
        /// the highest Id, or null when there is none.
        /// </summary>
        public TasksEntity FindFirstNonEmptyNormalTask()
        {
            var hql = "select e from TasksEntity e where e.Description <> '' and e.TaskType =:TaskType " +
                      " order by e.Id desc";
            var query = _Session.CreateQuery(hql);
            query.SetInt32("TaskType", AfConstants.NormalTaskType);

            return query.SetFirstResult(0).SetMaxResults(1).UniqueResult() as TasksEntity;
        }

        /// <summary>
        /// Returns the task with the highest Id of any type, or null on an empty table.
        /// </summary>
        public TasksEntity FindLastTask()
        {
            var hql = "select e from TasksEntity e order by e.Id desc";
            var query = _Session.CreateQuery(hql).SetFirstResult(0).SetMaxResults(1);
            
            return query.UniqueResult() as TasksEntity;
        }

        #endregion

        /// <summary>
        /// Returns the raw scalar. max and min give null when no row matches, and count gives a
        /// 64-bit value, so callers must unbox with care.
        /// </summary>
        public object GetScalarValue(ScalarOperations scalarOperation)
        {
            var hql = GetHqlByScalarOperation(scalarOperation);
            var query = _Session.CreateQuery(hql);
            return query.UniqueResult();
        }

        /// <summary>
        /// This overload binds :pageNum, so it fits GetNumberOfPageTasks,
        /// GetNumberOfCompletedPageTasks and MaxIdOfNormalTaskByPageNumber, whose queries declare
        /// that parameter.
        /// </summary>
        public object GetScalarValue(ScalarOperations scalarOperation, int pageNum)
        {
            var hql = GetHqlByScalarOperation(scalarOperation);
            var query = _Session.CreateQuery(hql);
            query.SetInt32("pageNum", pageNum);
            return query.UniqueResult();
        }

        /// <summary>
        /// Each member selects one HQL text in GetHqlByScalarOperation.
        /// </summary>
        public enum ScalarOperations
        {
            GetMaxPageNumber,
            GetFirstActivePageNumber,
            GetNumberOfPageTasks,
            GetNumberOfCompletedPageTasks,
            MaxIdOfNormalTaskByPageNumber,
            GetFirstFullActivePageNumber
        }

        /// <summary>
        /// A value outside the switch leaves hql null, which is then passed to CreateQuery.
        /// </summary>
        private static string GetHqlByScalarOperation(ScalarOperations scalarOperation)
        {
            string hql = null;
            switch (scalarOperation)
            {
                case ScalarOperations.GetMaxPageNumber:
                    hql = "select max(e.PageNum) from TasksEntity e";
                    break;
                // Lowest page that holds an uncompleted type 1 or 2 task, or an uncompleted type 4
                // task with a description.
                case ScalarOperations.GetFirstActivePageNumber:
                    hql =
                        "select min(e.PageNum) from TasksEntity e where (e.IsCompleted = 0 and e.TaskType in (1, 2))" +
                        " or (e.IsCompleted = 0 and e.TaskType = 4 and e.Description <> '')";
                    break;
                  // Same as GetFirstActivePageNumber, with uncompleted type 3 tasks also counted.
                  case ScalarOperations.GetFirstFullActivePageNumber:
                    hql =
                        "select min(e.PageNum) from TasksEntity e where (e.IsCompleted = 0 and e.TaskType in (1, 2, 3))" +
                        "  or (e.IsCompleted = 0 and e.TaskType = 4 and e.Description <> '')";
                    break;
                // Counts every task on the page except type 4 tasks with an empty description.
                case ScalarOperations.GetNumberOfPageTasks:
                    hql =
                        "select count(e.Id) from TasksEntity e where (e.PageNum = :pageNum and e.TaskType <> 4) " +
                        "or (e.PageNum = :pageNum and e.TaskType = 4 and e.Description <> '')";
                    break;
                // Type 3 tasks on the page count as completed whatever their IsCompleted value.
                case ScalarOperations.GetNumberOfCompletedPageTasks:
                    hql = "select count(e.Id) from TasksEntity e where " +
                          "(e.IsCompleted = 1 and e.PageNum = :pageNum and e.TaskType in (1, 2)) " +
                          "or (e.IsCompleted = 1 and e.PageNum = :pageNum and e.TaskType=4 and e.Description <> '') " +
                          "or (e.PageNum = :pageNum and e.TaskType = 3)";
                    break;
                // Highest Id among type 1 tasks on the page; this is used to tell whether a task
                // is the last one of its kind on its page.
                case ScalarOperations.MaxIdOfNormalTaskByPageNumber:
                    hql = "select max(e.Id) from TasksEntity e where e.PageNum = :pageNum and e.TaskType = 1";
                    break;
            }
            return hql;
        }

        #endregion
        
        #region Import 

        /// <summary>
        /// Reads the uncompleted, described tasks from the database file at fileNameAndPath through
        /// a stateless session. It commits and releases that repository, then passes the list and
        /// the current page size to a TasksImporter built on this DAO.
        /// </summary>
        public void Import(string fileNameAndPath)
        {
           
            var repository = new AfFreeRepository(fileNameAndPath);
            repository.BeginTransactionOnStatelessSession();
            var statelessSession = repository.CurrentStatelessSession;
            

            IQuery query = statelessSession.CreateQuery(
                "select e from TasksEntity e where e.Description <> '' and e.IsCompleted =:IsCompleted");

            query.SetBoolean("IsCompleted", false);
            var list = query.List<TasksEntity>();
            
            repository.CommitTransactionOnStatelessSession();
            repository.ClearConfiguration(); // was opening task importer session at the same time and lock interefered
            

            // The page size is read only after the other database's configuration has been
            // cleared.
            var pageSize = Convert.ToInt32(UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.TasksPerPage));
            
            var importer = new TasksImporter(this, pageSize);
            importer.Import(list);

        }

        /// <summary>
        /// Opens on the first active page, or page 1 when no task qualifies. The page is padded
        /// with blank tasks, and the page count comes from max(PageNum), with 1 when the table is
        /// empty.
        /// </summary>
        public TasksData LoadTasksData()
        {
            var firstActivePageNumber = GetScalarValue(ScalarOperations.GetFirstActivePageNumber);
            var maxPageNumber = GetScalarValue(ScalarOperations.GetMaxPageNumber);
            
            var pageSize = Convert.ToInt32(UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.TasksPerPage));

            var firstPage = firstActivePageNumber == null ? 1 : (int)firstActivePageNumber;
            var numberOfPages = maxPageNumber == null ? 1 : (int)maxPageNumber;
            var loadedTasks =
                (ObservableCollection<TasksEntity>)LoadTasksAndGenerateEmptyTasksIfNeeded(firstPage, pageSize);
            var tasksData = new TasksData
            {
                CurrentPageNumber = firstPage,
                NumberOfRecords = pageSize,
                NumberOfPages = numberOfPages,
                Tasks = loadedTasks
            };
            return tasksData;
        }

        /// <summary>
        /// The result is unboxed without a null check, so at least one normal task must exist.
        /// </summary>
        public int GetNormalTaskMaxTaskId()
        {
            var hql = "select max(e.Id) from TasksEntity e where e.TaskType =:TaskType";
            var query = _Session.CreateQuery(hql);

            query.SetInt32("TaskType", AfConstants.NormalTaskType);
            var maxTaskId = (int)query.SetFirstResult(0).SetMaxResults(1).UniqueResult();
            return maxTaskId;
        }

        /// <summary>
        /// Returns 0 when no normal task has a description.
        /// </summary>
        public int GetLastNormalTaskIdWithDesc()
        {
            var hql =
                "select max(e.Id) from TasksEntity e where e.TaskType =:TaskType and e.Description <> ''";
            var query = _Session.CreateQuery(hql);

            query.SetInt32("TaskType", AfConstants.NormalTaskType);
            query = query.SetFirstResult(0).SetMaxResults(1);
            var result = query.UniqueResult();
            var taskId = result == null ? 0 : (int)result;
            return taskId;
        }

        /// <summary>
        /// Session.Load can return an uninitialized proxy, so a missing Id shows up as an exception
        /// on first access rather than as null.
        /// </summary>
        public TasksEntity GetNextTask(int nextId)
        {
            return _Session.Load<TasksEntity>(nextId);
        }

        /// <summary>
        /// Only the description is copied from the source task. The target keeps its own Id, page
        /// and type.
        /// </summary>
        public void UpdateImportedTask(TasksEntity taskToUpdate, TasksEntity tasksEntity)
        {
            taskToUpdate.Description = tasksEntity.Description;
            _Session.Update(taskToUpdate);

        }

        /// <summary>
        /// Exposes the injected session to ITasksDao users, so their work runs in the same session.
        /// </summary>
        public ISession Session
        {
            get { return _Session; }
        }


        /// <summary>
        /// Returns 0 when the table is empty.
        /// </summary>
        public int GetLastTaskId()
        {
            var hql = "select max(e.Id) from TasksEntity e";
            var query = _Session.CreateQuery(hql).SetFirstResult(0).SetMaxResults(1);
            var result = query.UniqueResult();
            var lastTaskId = result == null ? 0 : (int)result;
            return lastTaskId;
        }

        /// <summary>
        /// Returns the lowest Id of any task type. The table must hold at least one task, since the
        /// loaded task is dereferenced directly.
        /// </summary>
        public int GetFirstNormalTaskId()
        {
            var hql = "select e from TasksEntity e order by e.Id asc";
            var query = _Session.CreateQuery(hql).SetFirstResult(0).SetMaxResults(1);
            var task = (TasksEntity)query.UniqueResult();
            return (int)task.Id;
        }
    
        #endregion


        #region Import To Queue2
        /// <summary>
        /// Copies the task's description into an empty urgent slot; the task itself is not changed.
        /// Property-change handling on the task is off while this runs and is turned back on at the
        /// end. The last normal task of its page searches from the page of any empty urgent task,
        /// and any other task searches from the next page.
        /// </summary>
        public void ReEnterToColumn2(TasksEntity task)
        {
            task.HandlePropertyChangedEvent = false;

            var maxPageNumbers = GetScalarValue(ScalarOperations.GetMaxPageNumber);
            var maxPageNumber = (int) maxPageNumbers;
            

            var pageSize =
                Convert.ToInt32(UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.TasksPerPage));

            if (IsLastNormalTaskOnPage(task))
            {
                FindFirstActivePageAndInsert(task, maxPageNumber, pageSize);
            } else
            { //update first empty task after
                InsertOnNextPage(task, maxPageNumber, pageSize);
            }
            task.HandlePropertyChangedEvent = true;
        }

        /// <summary>
        /// Starts on the page after the task's page, or on the task's own page when that is already
        /// the last page. It then walks forward to the first page with an empty urgent task. For
        /// example, with the task on page 3 and a maximum of 5, pages 4 and then 5 are checked.
        /// </summary>
        private void InsertOnNextPage(TasksEntity task, int maxPageNumber, int pageSize)
        {
            var i = task.PageNum;
            if (i != maxPageNumber)
                i++;
             while (true)
            {
                // On the last page, when no empty urgent task is found, a full new page is saved
                // at maxPageNumber + 1. Element pageSize of that page, its first urgent task,
                // receives the description.
                if (i == maxPageNumber)
                {
                    string hql = "select e from TasksEntity e where e.Description = '' and e.TaskType =:TaskType and e.PageNum = :PageNum";
                    var query = _Session.CreateQuery(hql);
                    query.SetInt32("PageNum", i);
                    query.SetInt32("TaskType", AfConstants.UrgentTaskType);
                    TasksEntity emptyUrgentTask = query.SetFirstResult(0).SetMaxResults(1).UniqueResult() as TasksEntity;
                    
                     if (emptyUrgentTask == null)
                     {
                         var tasks = GenerateEmptyTasks(pageSize*AfConstants.NumberOfColumns, maxPageNumber + 1);
                         emptyUrgentTask = tasks[pageSize];
                     }
                    emptyUrgentTask.Description = task.Description;
                    _Session.Update(emptyUrgentTask);
                    break;
                }
                // Pages before the last page are checked for an empty urgent task; the first one
                // found receives the description and the loop ends.
                string hql1 =
                       "select e from TasksEntity e where e.Description = '' and e.TaskType =:TaskType and e.PageNum = :PageNum";
                var query1 = _Session.CreateQuery(hql1);
                query1.SetInt32("PageNum", i);
                query1.SetInt32("TaskType", AfConstants.UrgentTaskType);
                TasksEntity emptyUrgentOrNormalTask = query1.SetFirstResult(0).SetMaxResults(1).UniqueResult() as TasksEntity;

                if (emptyUrgentOrNormalTask != null)
                {
                    emptyUrgentOrNormalTask.Description = task.Description;
                    _Session.Update(emptyUrgentOrNormalTask);
                    break;
                }
                i++;
            }
       }


        /// <summary>
        /// Writes the description into an empty urgent slot, starting from the page of any empty
        /// urgent task. A page is skipped when its completed-task count equals pageSize or when it
        /// has no empty urgent task. A new page is generated when none is left.
        /// </summary>
        private void FindFirstActivePageAndInsert(TasksEntity task, int maxPageNumber, int pageSize)
        {
            var hql = "select e from TasksEntity e where e.Description = '' and e.TaskType =:TaskType";
            var query = _Session.CreateQuery(hql);
            query.SetInt32("TaskType", AfConstants.UrgentTaskType);
            TasksEntity emptyUrgentTask = query.SetFirstResult(0).SetMaxResults(1).UniqueResult() as TasksEntity;
            // No empty urgent task exists anywhere, so a new page is generated after the last one
            // and its first urgent task, element pageSize, is filled.
            if (emptyUrgentTask == null)
            {
                var tasks = GenerateEmptyTasks(pageSize*AfConstants.NumberOfColumns, maxPageNumber + 1);
                emptyUrgentTask = tasks[pageSize];
                emptyUrgentTask.Description = task.Description;
                _Session.Update(emptyUrgentTask);
                return;
            }
            var i = emptyUrgentTask.PageNum;
            while (true)
            {
                // Once the walk passes the last page, page i (maxPageNumber + 1) is generated and
                // its first urgent task is used.
                if (i > maxPageNumber)
                {
                    emptyUrgentTask = GenerateEmptyTasks(pageSize*AfConstants.NumberOfColumns, i)[pageSize];
                    break;
                }
                var q = _Session.CreateQuery(
                    "select count(e.Id) from TasksEntity e where e.IsCompleted = 1 and e.PageNum = :PageNum");
                 q.SetInt32("PageNum", i);
                 
                // The HQL count comes back as a 64-bit value, so it is unboxed as long. For
                // example, with pageSize 10, a page with 10 completed tasks is skipped.
                var count = (long)q.UniqueResult();
                if (count == pageSize)
                {
                    i++;
                } else
                {
                    
                    var hql2 = "select e from TasksEntity e where e.Description = '' and e.TaskType =:TaskType and e.PageNum = :PageNum";
                    var query2 = _Session.CreateQuery(hql2);
                    query2.SetInt32("PageNum", i);
                    query2.SetInt32("TaskType", AfConstants.UrgentTaskType);
                    emptyUrgentTask = query2.SetFirstResult(0).SetMaxResults(1).UniqueResult() as TasksEntity;
                    if (emptyUrgentTask != null)
                        break;
                    i++;
                }
            }
            // Every path out of the loop leaves emptyUrgentTask non-null, so the description is
            // written here.
            emptyUrgentTask.Description = task.Description;
            _Session.Update(emptyUrgentTask);
        }

        #endregion
        
        /// <summary>
        /// Imports an already loaded list with the current page size, and hands the progress view
        /// and the BackgroundWorker DoWork arguments to TasksImporter.
        /// </summary>
        public void Import(IList<TasksEntity> list, IProgressView progressView, DoWorkEventArgs doWorkEventArgs)
        {
            var pageSize = Convert.ToInt32(UserSettingsManager.Value(AfEnumerations.UserSettingsKeys.TasksPerPage));
            var importer = new TasksImporter(this, pageSize, progressView, doWorkEventArgs);
            importer.Import(list);
        }

        /// <summary>
        /// Performs the same read of uncompleted, described tasks as Import(string) and returns the
        /// list without importing it.
        /// </summary>
        public IList<TasksEntity> GetOldDatabaseTasks(string fileNameAndPath)
        {
            var repository = new AfFreeRepository(fileNameAndPath);
            repository.BeginTransactionOnStatelessSession();
            var statelessSession = repository.CurrentStatelessSession;


            IQuery query = statelessSession.CreateQuery(
                "select e from TasksEntity e where e.Description <> '' and e.IsCompleted =:IsCompleted");

            query.SetBoolean("IsCompleted", false);
            var list = query.List<TasksEntity>();

            repository.CommitTransactionOnStatelessSession();
            repository.ClearConfiguration(); // was opening task importer session at the same time and lock interefered
            return list;
        }
    }
}
