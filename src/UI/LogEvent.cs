/*
 * Carries the killer and victim strings that Log copies into an entry.
 */
namespace UI
{
	public class LogEvent
	{
		public string killer;
		public string victim;
	}
}
