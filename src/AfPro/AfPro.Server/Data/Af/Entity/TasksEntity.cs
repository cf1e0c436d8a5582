using System;

using NConstruct.Server.Common.Attributes;
using NConstruct.Server.Data.Core.Entity;

namespace AfPro.Server.Data.Af.Entity
    {
    /// <summary>
    /// a task slot of a page: a normal (column 1) or an urgent (column 2) one; Id holds int values
    /// </summary>
    [PrimaryKeyTypeAttribute ( typeof( Int32 ) )]
    [Serializable]
    public class TasksEntity : GenericBaseEntity
        {
        #region Persistent Properties

        public virtual String Description { get; set; }
        public virtual bool IsCompleted { get; set; }
        public virtual int TaskType { get; set; }
        public virtual DateTime DateCreated { get; set; }
        public virtual int PageNum { get; set; }
        public virtual int TaskColor { get; set; }

        #endregion Persistent Properties

        /// <summary>
        /// false while the server changes the task, so that the client does not handle its property changes
        /// </summary>
        public virtual bool HandlePropertyChangedEvent { get; set; }

        /// <summary>
        /// an empty normal slot of page pageNumber
        /// </summary>
        public static TasksEntity EmptyTask( int pageNumber )
            {
            return EmptySlot ( AfConstants.NormalTaskType, pageNumber );
            }

        /// <summary>
        /// an empty urgent slot of page pageNumber
        /// </summary>
        public static TasksEntity EmptyUrgentTask( int pageNumber )
            {
            return EmptySlot ( AfConstants.UrgentTaskType, pageNumber );
            }

        static TasksEntity EmptySlot( int taskType, int pageNumber )
            {
            return new TasksEntity { Description = "", TaskType = taskType, DateCreated = DateTime.Now, PageNum = pageNumber };
            }
        }
    }
