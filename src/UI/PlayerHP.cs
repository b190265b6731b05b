/*
 * Formats the player character's hp through template and sends the text to OnChange on each
 * received Character change.
 */
using static LocalUtils;
using MessageSystem;
using Model;

namespace UI
{
	public class PlayerHP : MessagingBehaviour
	{
		public UnityEventString OnChange;
		/// <summary>
		/// The default yields the bare number, e.g. hp 75 gives "75".
		/// </summary>
		public string template = "{0}";

		[Subscribe]
		public void OnPlayerChange(Character c)
		{
			if (c.isPlayer == false)
			{
				return;
			}
			
			OnChange.Invoke(string.Format(template, c.hp));
		}
	}
}
