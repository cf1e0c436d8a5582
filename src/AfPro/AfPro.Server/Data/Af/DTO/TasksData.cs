/*
 * Holds one page of task entities along with paging counts, and derives two filtered views of that
 * list by task type. The three counts are stored as given, with no checks tying them to each other
 * or to the list. Each filtering property builds a new collection on every read, so changes to a
 * returned view do not reach Tasks.
 */
using System;
using System.Collections.ObjectModel;

using NConstruct.Server.Data.Core.Entity;

using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Data.Enumerations;

namespace AfPro.Server.Data.Af.DTO
    {
	/// <summary>
	/// ObservableCollection relies on INotifyCollectionChanged so that the UI is updated whenever some object changes
	/// </summary>
    public class TasksData
        {
		int _CurrentPageNumber;
		int _NumberOfPages;
		int _NumberOfRecords;
		ObservableCollection<TasksEntity> _Tasks;

        public Int32 CurrentPageNumber
            {
            get
                {
                return _CurrentPageNumber;
                }
            set
                {
                _CurrentPageNumber = value;
                }
            }
        public Int32 NumberOfPages
            {
            get
                {
                return _NumberOfPages;
                }
            set
                {
                _NumberOfPages = value;
                }
            }
        public Int32 NumberOfRecords
            {
            get
                {
                return _NumberOfRecords;
                }
            set
                {
                _NumberOfRecords = value;
                }
            }
        public ObservableCollection<TasksEntity> Tasks
            {
            get
                {
                return _Tasks;
                }
            set
                {
                _Tasks = value;
                }
            }

		/// <summary>
		/// Keeps tasks whose TaskType is Normal, Recurring or Dismissed, in their original order;
		/// if Tasks is null, the foreach throws NullReferenceException.
		/// </summary>
		public ObservableCollection<TasksEntity> NormalTasks
			{
			get
				{
				ObservableCollection<TasksEntity> normalTasks = new ObservableCollection<TasksEntity>();
				foreach ( TasksEntity task in _Tasks )
					{
					if ( task.TaskType == ( int ) AfEnumerations.TaskTypes.Normal
						|| task.TaskType == ( int ) AfEnumerations.TaskTypes.Recurring
						|| task.TaskType == ( int ) AfEnumerations.TaskTypes.Dismissed
						)
						{
						normalTasks.Add ( task );
						}
					}
				return normalTasks;
				}
			}
		/// <summary>
		/// Selects only tasks whose TaskType is Urgent, so a task of a type outside the four
		/// checked in this class appears in neither derived collection.
		/// </summary>
		public ObservableCollection<TasksEntity> UrgentAndUnfinishedTasks
			{
			get
				{
				ObservableCollection<TasksEntity> urgentTasks = new ObservableCollection<TasksEntity>();
				foreach ( TasksEntity task in _Tasks )
					{
					if ( task.TaskType == ( int ) AfEnumerations.TaskTypes.Urgent )
						{
						urgentTasks.Add ( task );
						}
					}
				return urgentTasks;
				}
			}
        }
	}
