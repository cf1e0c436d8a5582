/*
 * Pairs a task entity with a flag saying whether the page count should grow; the constructor sets
 * both properties.
 */
using AfPro.Server.Data.Af.Entity;

namespace AfPro.Server.Data.Af.DTO
	{
	public class FirstEmptyTask
		{
		public TasksEntity FindFirstEmptyTaskAfterDescriptionNonEmpty { get; set; }
		public bool IncreaseNumberOfPages { get; set; }
		public FirstEmptyTask ( TasksEntity emptyTask, bool increaseNumberOfPages )
			{
			FindFirstEmptyTaskAfterDescriptionNonEmpty = emptyTask;
			IncreaseNumberOfPages = increaseNumberOfPages;
			}
		}
	}
