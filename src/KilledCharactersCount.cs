/*
 * Shows the player's kill count in a Text on each Character message and ignores other characters.
 */
using MessageSystem;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class KilledCharactersCount : MessagingBehaviour {
    public Text Text;

    [Subscribe]
    public void OnCharacterChanged(Character character) {
        if (Text == null || !character.isPlayer)
            return;

        Text.text = character.killed.ToString();
    }
}
