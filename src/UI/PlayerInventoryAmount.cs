/*
 * Reports how much of one inventory item type the player holds, optionally with its limit, as text
 * sent to OnChange.
 */
using static LocalUtils;
using MessageSystem;
using Model;

namespace UI
{
	public class PlayerInventoryAmount : MessagingBehaviour
	{
		public Model.InventoryItem.Type Type;
		public Weapon.WeaponType WeaponType;
		public bool RegardWeaponType;
		public UnityEventString OnChange;

		public string Template = "{0}/{1}";
		public bool RegardLimit = true;
		
		[Subscribe]
		public void OnPLayerChanged(Character c)
		{
			if (c.isPlayer == false)
			{
				return;
			}

			// WeaponType filters only when RegardWeaponType is set; the first match is used.
			var item = c.inventory.items.Find(i => i.type == Type && (RegardWeaponType == false || i.weaponType == WeaponType));
			// With no matching item, both value and limit show as 0.
			var value = item != null ? item.value : 0;
			var limit = item != null ? item.InventoryLimit() : 0;
			// With RegardLimit off only the value is passed, so a {1} in Template would throw;
			// e.g. 5 of 30 gives "5/30".
			OnChange.Invoke(RegardLimit ? string.Format(Template, value, limit) : string.Format(Template, value));
		}
	}
}
