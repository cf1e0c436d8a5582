namespace AfPro.Server.Data.Enumerations
	{
	public class AfEnumerations
		{
		/// <summary>
		/// the different modes for the tasks grid search
		/// </summary>
		public enum SearchMode : int
			{
			/// <summary>
			/// The search modes are plain integer values, so changing a number changes what any
			/// stored setting means.
			/// </summary>
			UnfinishedOnly = 0,
			All = 1,
			}
		/// <summary>
		/// the task types: Normal, Recurring, Dismissed or Urgent
		/// </summary>
		public enum TaskTypes : int
			{
			Normal = 1,
			Recurring = 2,
			Dismissed = 3,
			Urgent = 4,
			}
		/// <summary>
		/// the keys of the user settings
		/// </summary>
		public enum UserSettingsKeys : int
			{
			/// <summary>
			/// Settings are stored and looked up by the member name (key.ToString()), so renaming a
			/// member loses the value stored under the old name.
			/// </summary>
			TasksPerPage = 0,
			FirstRunFinished = 1,
			TaskFont = 2,
			Mode = 3,
			PageNumberOnExit = 4,
			SerialNumber = 5,
			SearchMode = 6,
			}
		public enum Modes : int
			{
			Saf = 1,
			Af1 = 2,
			}
		}
	}
