/*
 * Carries one task record between server and caller as a serializable DTO bound to TasksEntity.
 * Each value has a constant holding its property name, a private field, and a virtual property
 * that reads and writes only that field. The constructor sets the inherited Id together with all
 * six fields in one call. The Sort attributes number the properties 1 to 6 in the order they are
 * declared, and each property carries RootPropertyName with its own name and Visible.
 */
using System;


using AfPro.Server.Data.Af.Entity;

using NConstruct.Server.Common.Attributes;

using NConstruct.Server.Data.Core.DTO;

namespace AfPro.Server.Data.Af.DTO
{
	/// <summary>
	/// Generated C# DTO class definition for TasksDTO
	/// </summary>
	[Serializable]
	[RootEntityTypeAttribute(typeof(TasksEntity))]
	public class TasksDTO : GenericBaseDTO

	{

		#region Generated Constants for TasksDTO
		public const string TasksDTOName = "TasksDTO";
		public const string DataKeyNames = "";

		// TasksDTO property constants
		public const string DescriptionPropertyName = "Description";
		/// <summary>
		/// These name constants match the RootPropertyName strings below, so code can refer to a
		/// property without repeating a literal.
		/// </summary>
		public const string IsCompletedPropertyName = "IsCompleted";
		public const string TaskTypePropertyName = "TaskType";
		public const string DateCreatedPropertyName = "DateCreated";
		public const string PageNumPropertyName = "PageNum";
		public const string TaskColorPropertyName = "TaskColor";
		#endregion

		#region Private Fields
		private string _Description;
		private bool _IsCompleted;
		/// <summary>
		/// Plain integers with no range checks here. Any int is accepted for task type, page number
		/// and colour.
		/// </summary>
		private int _TaskType;
		private DateTime _DateCreated;
		private int _PageNum;
		private int _TaskColor;
		#endregion

		#region Construction and Finalization
		/// <summary>
		/// Unlike AfUserSettingsDTO, which takes a string id, this constructor takes an integer id.
		/// Every field is assigned directly, with no validation or defaulting.
		/// </summary>
		public TasksDTO (
		   int id,
		   string description,
		   bool isCompleted,
		   int taskType,
		   DateTime dateCreated,
		   int pageNum,
		   int taskColor)
		{
			Id = id;
			_Description = description;
			_IsCompleted = isCompleted;
			_TaskType = taskType;
			_DateCreated = dateCreated;
			_PageNum = pageNum;
			_TaskColor = taskColor;
		}
		#endregion

		#region Public Properties

		[RootPropertyName("Description")]
		[Sort(1)]
		[Visible]
		public virtual string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				_Description = value;
			}
		}

		[RootPropertyName("IsCompleted")]
		[Sort(2)]
		[Visible]
		public virtual bool IsCompleted
		{
			get
			{
				return _IsCompleted;
			}
			set
			{
				_IsCompleted = value;
			}
		}

		[Visible]
		[RootPropertyName("TaskType")]
		[Sort(3)]
		public virtual int TaskType
		{
			get
			{
				return _TaskType;
			}
			set
			{
				_TaskType = value;
			}
		}

		/// <summary>
		/// DateCreated is a non-nullable DateTime, so a DTO always holds some date, even one left
		/// at its default.
		/// </summary>
		[Visible]
		[Sort(4)]
		[RootPropertyName("DateCreated")]
		public virtual DateTime DateCreated
		{
			get
			{
				return _DateCreated;
			}
			set
			{
				_DateCreated = value;
			}
		}

		[RootPropertyName("PageNum")]
		[Visible]
		[Sort(5)]
		public virtual int PageNum
		{
			get
			{
				return _PageNum;
			}
			set
			{
				_PageNum = value;
			}
		}

		[Visible]
		[RootPropertyName("TaskColor")]
		[Sort(6)]
		public virtual int TaskColor
		{
			get
			{
				return _TaskColor;
			}
			set
			{
				_TaskColor = value;
			}
		}

		#endregion
	}
}
