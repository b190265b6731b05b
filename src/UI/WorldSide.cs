using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MessageSystem;

namespace UI
{
    public class WorldSide : MessagingBehaviour
    {
        public LocationBorder.Type Type;
        public LocationBorder Border;

        public Text Text;

        [Subscribe]
        public void OnLocationChange(Controller.Game.Event e)
        {
            if (e != Controller.Game.Event.LocationChanged || Text == null)
            {
                return;
            }

            // Looked up again at each location change, because borders change with the location;
            // the first border of the matching type wins.
            Border = FindObjectsOfType<LocationBorder>().ToList().Find(b => b.type == this.Type);

            if (Border != null)
            {
                Text.text = Border.direction.ToString();
            }
            else
            {
                Text.text = string.Empty;
            }
        }
    }
}
