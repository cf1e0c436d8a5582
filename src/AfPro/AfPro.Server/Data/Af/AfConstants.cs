using AfPro.Server.Data.Enumerations;

namespace AfPro.Server.Data.Af
	{
	public static class AfConstants
		{
		/// <summary>
		/// two columns for each page: the normal and the urgent one
		/// </summary>
		public const int NumberOfColumns = 2;
		public const int NormalTaskType = ( int ) AfEnumerations.TaskTypes.Normal;
		public const int UrgentTaskType = ( int ) AfEnumerations.TaskTypes.Urgent;
		}
	}
