/*
 * Turns each received LogEvent into a temporary on-screen entry showing the killer and victim
 * names.
 */
using MessageSystem;
using Model;

namespace UI
{
	public class Log : MessagingBehaviour
	{
		public LogElement elementPrefab;

		[Subscribe]
		public void OnLogEvent(LogEvent e)
		{
			var element = Instantiate(elementPrefab, transform);
			// Places the newest entry ahead of older ones among the children.
			element.transform.SetAsFirstSibling();
			element.killer.text = e.killer;
			element.victim.text = e.victim;

			Destroy(element.gameObject, 2f);
		}
	}
}
