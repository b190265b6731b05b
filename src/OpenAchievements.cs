/*
 * Makes a UI element open the platform achievements screen, but only after AchievementsManager
 * reports that authentication passed. Each AchievementsManager message turns the element's Image
 * white when authenticated and clear, hiding it, otherwise.
 */
using Controller;
using MessageSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class OpenAchievements : MessagingBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (AchievementsManager.authPassed)
            ShowAchievements();
    }

    void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    [Subscribe]
    public void OnAchievementsManagerChanged(AchievementsManager m)
    {
        var img = GetComponent<Image>();
        if (img != null)
        {
            img.color = AchievementsManager.authPassed ? Color.white : Color.clear;
        }
    }
}
