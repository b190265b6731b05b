/*
 * Refreshes a label with the number of living characters whenever a Model.Character message
 * arrives; the message's content is not read.
 */
using UnityEngine;
using UnityEngine.UI;
using MessageSystem;

namespace UI
{
    public class AliveCharactersCount : MessagingBehaviour
    {
        public Text Text;

        [Subscribe]
        public void OnCharacterChanged(Model.Character character)
        {
            if (Text == null || Model.Game.instance == null)
                return;
            Text.text = Model.Game.instance.CharactersAlive.Count.ToString();
        }
    }
}
