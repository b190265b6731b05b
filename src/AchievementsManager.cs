/*
 * Activates the Google Play Games platform once, signs the local user in, and turns TrackedEvent
 * messages into one-step increments of incremental achievements. Awake keeps the first instance as
 * Instance across scene loads and destroys later copies before they activate anything. The sign-in
 * callback stores the result in authPassed and dispatches the manager through MessageManager so
 * subscribers can read it. OnTrackedEvent, marked [Subscribe], maps each event to a fixed group of
 * achievement ids and adds 1 to each, ignoring whether the increment succeeded.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using MessageSystem;
using Model;
using UnityEngine;

public class AchievementsManager : MessagingBehaviour {
    /// <summary>
    /// Set before activation starts, so later calls to the public ActivatePlatform do nothing.
    /// </summary>
    public static bool platformActivated = false;
    public static AchievementsManager Instance = null;
    public static bool authPassed;

    public enum TrackedEvent {
        Kill,
        RoundWin,
        RoundPlay,
        KillGun,
        KillRifle,
        KillShotgun,
        Die
    }

    void Awake() {
        // for Singleton
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        ActivatePlatform();
    }

    public static void ActivatePlatform() {
        if (!platformActivated) {
            platformActivated = true;

            // Activate the Google Play Games platform
            PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
            PlayGamesPlatform.Activate();
            // The callback reads Instance; when reached from Awake, Instance has already been set
            // above.
            Social.localUser.Authenticate(delegate(bool success) {
                // handle success or failure
                authPassed = success;
                Instance.Changed();
            });
        }
    }

    [Subscribe]
    public void OnTrackedEvent(TrackedEvent e) {
        // Example: one Kill adds 1 to five achievements, while Die adds 1 to a single one.
        switch (e) {
            case TrackedEvent.Kill:
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_01");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_02");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_03");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_04");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_05");
                break;
            case TrackedEvent.RoundWin:
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_06");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_07");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_08");
                break;
            case TrackedEvent.RoundPlay:
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_09");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_10");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_11");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_12");
                break;
            case TrackedEvent.KillGun:
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_13");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_14");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_15");
                break;
            case TrackedEvent.KillRifle:
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_16");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_17");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_18");
                break;
            case TrackedEvent.KillShotgun:
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_19");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_20");
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_21");
                break;
            case TrackedEvent.Die:
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_22");
                break;
            default:
                // Only values outside the seven named members, such as a cast integer, reach this
                // throw.
                throw new ArgumentOutOfRangeException(nameof(e), e, null);
        }
    }

    private void Changed() {
        MessageManager.Dispatch(this);
    }

    public void IncrementAchievement(string id) {
        // The result callback is empty, so a failed increment goes unnoticed.
        PlayGamesPlatform.Instance.IncrementAchievement(id, 1, (success) => {
        });
    }
}
