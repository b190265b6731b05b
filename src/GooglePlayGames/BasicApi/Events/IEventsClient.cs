#if (UNITY_ANDROID || UNITY_IPHONE || (UNITY_WEBGL && !UNITY_EDITOR))
#pragma warning disable 1591

namespace GooglePlayGames.BasicApi.Events {
    using System;
    using System.Collections.Generic;
    using GooglePlayGames.OurUtils;
    using GooglePlayGames.Native.PInvoke;

    public interface IEventsClient {

        /// <summary>
        /// Fetches all events
        /// </summary>
        /// <param name="source">The source for the events.</param>
        /// <param name="callback">The callback that receives the events.</param>
        void FetchAllEvents(
            DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches the event given an event identifier.
        /// </summary>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="source">The source for the event.</param>
        /// <param name="callback">The callback that receives the event.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="stepsToIncrement">The amount of event steps
        /// to increment by on the local client.  If you are using hierarchies of events,
        /// the steps will propagate up the hierarchy.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }

	/// <summary>
	/// Defines the different visibility values for events.
	/// Events are revealed when the game state indicates that
	/// the event should actually be visible to the player.
	/// </summary>
	public enum EventVisibility {
		Hidden = 1,
		Revealed = 2
	}
}
#endif
