/*
 * Calls MessageManager's CreateDelegate, Subscribe and Unsubscribe once for each of a fixed list
 * of message types, with no-op handlers and a throwaway sample value. Every group keeps the same
 * order: CreateDelegate with a sample of the type and the result of SubscribeMethod(), then
 * Subscribe and Unsubscribe, each with its own empty lambda. Some groups pass a named member such
 * as TrackedEvent.Kill as the sample, others a newly constructed instance. Nothing is stored or
 * returned, so the only effect of PretendUsage is whatever these calls do inside MessageManager
 * for each type argument.
 */
using Model;
using UI;

public static class MessageMenagerUsages {
    /// <summary>
    /// The list holds 23 types, one group each, and no group depends on another's result.
    /// </summary>
    public static void PretendUsage() {
        // TrackedEvent is the parameter type of AchievementsManager.OnTrackedEvent, which carries
        // [Subscribe]; Kill serves only as a sample value.
        MessageSystem.MessageManager.CreateDelegate<AchievementsManager.TrackedEvent>(AchievementsManager.TrackedEvent.Kill, MessageSystem.MessageManager.SubscribeMethod());
        // Both lambdas ignore their argument c and do nothing when called.
        MessageSystem.MessageManager.Subscribe<AchievementsManager.TrackedEvent>(c => { });
        MessageSystem.MessageManager.Unsubscribe<AchievementsManager.TrackedEvent>(c => { });

        // AdsWatcher is the parameter type of AdsManager.OnAdsWatcherChange; a default-constructed
        // watcher is the sample.
        MessageSystem.MessageManager.CreateDelegate<IAP.AdsWatcher>(new IAP.AdsWatcher(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<IAP.AdsWatcher>(c => { });
        MessageSystem.MessageManager.Unsubscribe<IAP.AdsWatcher>(c => { });

        // Empty object-initializer braces call the parameterless constructor and set no members,
        // the same as new Shooting().
        MessageSystem.MessageManager.CreateDelegate<Shooting>(new Shooting {}, MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Shooting>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Shooting>(c => { });

        MessageSystem.MessageManager.CreateDelegate<UI.CharacterActionButton>(new UI.CharacterActionButton(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<UI.CharacterActionButton>(c => { });
        MessageSystem.MessageManager.Unsubscribe<UI.CharacterActionButton>(c => { });

        MessageSystem.MessageManager.CreateDelegate<View.LocationLink>(new View.LocationLink { }, MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<View.LocationLink>(c => { });
        MessageSystem.MessageManager.Unsubscribe<View.LocationLink>(c => { });

        MessageSystem.MessageManager.CreateDelegate<FireField>(new FireField { }, MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<FireField>(c => { });
        MessageSystem.MessageManager.Unsubscribe<FireField>(c => { });

        // Pad and FireField, like Shooting, are named without a namespace prefix, so they resolve
        // through the using directives or the global namespace.
        MessageSystem.MessageManager.CreateDelegate<Pad>(new Pad(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Pad>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Pad>(c => { });

        MessageSystem.MessageManager.CreateDelegate<UI.InventoryItem>(new UI.InventoryItem(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<UI.InventoryItem>(c => { });
        MessageSystem.MessageManager.Unsubscribe<UI.InventoryItem>(c => { });

        // Inventory and InventoryItem come from different namespaces, Model and UI, and are
        // separate message types.
        MessageSystem.MessageManager.CreateDelegate<Model.Inventory>(new Model.Inventory(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Model.Inventory>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Model.Inventory>(c => { });

        // Assets.Scripts.Test is named in full; neither using directive above brings that
        // namespace in.
        MessageSystem.MessageManager.CreateDelegate<Assets.Scripts.Test>(new Assets.Scripts.Test(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Assets.Scripts.Test>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Assets.Scripts.Test>(c => { });

        MessageSystem.MessageManager.CreateDelegate<Character>(new Character(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Character>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Character>(c => { });

        MessageSystem.MessageManager.CreateDelegate<AvatarChooserCell>(new AvatarChooserCell(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<AvatarChooserCell>(c => { });
        MessageSystem.MessageManager.Unsubscribe<AvatarChooserCell>(c => { });

        // As with TrackedEvent, the sample is a named member, and nothing beyond CreateDelegate
        // receives it.
        MessageSystem.MessageManager.CreateDelegate<UI.Battle.Event>(UI.Battle.Event.ToggleMap, MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<UI.Battle.Event>(c => { });
        MessageSystem.MessageManager.Unsubscribe<UI.Battle.Event>(c => { });

        MessageSystem.MessageManager.CreateDelegate<Controller.Game.Event>(Controller.Game.Event.LocationChanged, MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Controller.Game.Event>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Controller.Game.Event>(c => { });

        // Game and Controller.Game.Event are different type arguments, so each has its own group.
        MessageSystem.MessageManager.CreateDelegate<Game>(new Game(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Game>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Game>(c => { });

        MessageSystem.MessageManager.CreateDelegate<FlagChooserCell>(new FlagChooserCell(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<FlagChooserCell>(c => { });
        MessageSystem.MessageManager.Unsubscribe<FlagChooserCell>(c => { });

        MessageSystem.MessageManager.CreateDelegate<LogEvent>(new LogEvent(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<LogEvent>(c => { });
        MessageSystem.MessageManager.Unsubscribe<LogEvent>(c => { });

        // AchievementsManager is also the type that its own Changed method dispatches after
        // sign-in.
        MessageSystem.MessageManager.CreateDelegate<AchievementsManager>(new AchievementsManager(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<AchievementsManager>(c => { });
        MessageSystem.MessageManager.Unsubscribe<AchievementsManager>(c => { });

        // SectorDamageReceived, like LocationChanged and ToggleMap, is only a sample member.
        MessageSystem.MessageManager.CreateDelegate<Controller.Player.Event>(Controller.Player.Event.SectorDamageReceived, MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Controller.Player.Event>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Controller.Player.Event>(c => { });

        // RateUsAction is nested one level deeper, under UI.RateUs.
        MessageSystem.MessageManager.CreateDelegate<UI.RateUs.RateUsAction>(new UI.RateUs.RateUsAction(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<UI.RateUs.RateUsAction>(c => { });
        MessageSystem.MessageManager.Unsubscribe<UI.RateUs.RateUsAction>(c => { });

        MessageSystem.MessageManager.CreateDelegate<User>(new User(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<User>(c => { });
        MessageSystem.MessageManager.Unsubscribe<User>(c => { });

        MessageSystem.MessageManager.CreateDelegate<Controller.Game.SyncShooterWeaponOrigin>(new Controller.Game.SyncShooterWeaponOrigin(), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Controller.Game.SyncShooterWeaponOrigin>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Controller.Game.SyncShooterWeaponOrigin>(c => { });

        // LootBox is the only type built with a constructor argument, passed as null.
        MessageSystem.MessageManager.CreateDelegate<Model.LootBox>(new Model.LootBox(null), MessageSystem.MessageManager.SubscribeMethod());
        MessageSystem.MessageManager.Subscribe<Model.LootBox>(c => { });
        MessageSystem.MessageManager.Unsubscribe<Model.LootBox>(c => { });
    }
}
