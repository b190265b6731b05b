/*
 * Moves a compass arrow between labels for the scene's location exits. Each LocationChanged event
 * finds the player's character, collects the Location-type LocationChange objects sorted by x, and
 * writes the first letter of each exit's direction into the left, middle and right labels. Every
 * frame, Update finds the exit nearest the player on each side and places the arrow between their
 * labels in proportion to the player's x.
 */
using System.Linq;
using System.Collections.Generic;
using MessageSystem;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using View;

public class Compas : MessagingBehaviour
{
    public Text[] Texts;
    public Image Arrow;

    [Subscribe]
    public void OnLocationChanged(Controller.Game.Event e)
    {
        if (e == Controller.Game.Event.LocationChanged)
        {
            // The player reference is only ever set here, next to Links, so Update's null check on
            // player also keeps it from reading Links before the first event.
            var plr = FindObjectsOfType<View.Character>().FirstOrDefault(ch => ch.isPlayer);
            if (plr != null)
            {
                player = plr.transform;
            }

            Links = FindObjectsOfType<LocationChange>().Where(l => l.type == LocationChange.Type.Location).OrderBy(l => l.transform.position.x).ToList();

            if (Links.Count > 0)
            {
                // Texts[0] and Texts[2] show the leftmost and rightmost exits; with a single exit,
                // both show the same letter.
                Texts[0].text = Links[0].direction.ToString().Substring(0, 1);

                // The middle label appears only with three or more exits and then shows Links[1];
                // with exactly two exits it is hidden.
                if(Links.Count > 2)
                {
                    Texts[1].gameObject.SetActive(true);
                    Texts[1].text = Links[1].direction.ToString().Substring(0, 1);
                }
                else
                {
                    Texts[1].gameObject.SetActive(false);
                }

                Texts[2].text = Links.Last().direction.ToString().Substring(0, 1);
            }
        }
    }

    private List<LocationChange> Links;

    private Transform player;

    private void Update()
    {
        if (player != null && Links.Count > 1)
        {
            // Nearest exit at or left of the player; if the player is left of every exit, the
            // leftmost exit is used instead.
            var left = Links.Where(l => l.transform.position.x <= player.position.x).OrderBy(l => Mathf.Abs(l.transform.position.x - player.position.x)).FirstOrDefault();
            if(left == null)
            {
                left = Links[0];
            }

            // Mirror of the left search; past the last exit the rightmost one is used, so at
            // either end left and right can be the same link.
            var right = Links.Where(l => l.transform.position.x >= player.position.x).OrderBy(l => Mathf.Abs(l.transform.position.x - player.position.x)).FirstOrDefault();
            if (right == null)
            {
                right = Links.Last();
            }

            if (left && right)
            {
                // For example, links at x 0 and 10 with the player at 4 give phase 0.4. If both
                // sides pick the same link, the arrow stands at the right label, that link's own.
                float phase = left == right ? 1 : Mathf.Abs(left.transform.position.x - player.position.x) / Mathf.Abs(left.transform.position.x - right.transform.position.x);

                var leftText = Texts[Links.IndexOf(left)];
                // The right label is picked from the active labels only: with two exits the middle
                // label is hidden, so index 1 maps to Texts[2], the rightmost label.
                var rightText = Texts.Where(t => t.gameObject.activeInHierarchy).ToList()[Links.IndexOf(right)];

                var pos = Arrow.rectTransform.anchoredPosition;
                pos.x = Mathf.Lerp(leftText.rectTransform.anchoredPosition.x, rightText.rectTransform.anchoredPosition.x, phase);
                Arrow.rectTransform.anchoredPosition = pos;

            }
        }
    }

}
