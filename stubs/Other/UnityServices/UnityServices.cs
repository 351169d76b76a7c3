// Stand-in for Unity Gaming Services (Unity.Services.Core.UnityServices, Unity.Services.Analytics.AnalyticsService): a service that is not rebuilt — initialising is recorded, events are kept in memory.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState { Uninitialized, Initializing, Initialized }

    public static class UnityServices
    {
        public static ServicesInitializationState State { get; private set; }

        public static Task InitializeAsync()
        {
            // Jumps straight to Initialized and finishes at once, with no Initializing step; the
            // real call sets services up asynchronously.
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Analytics
{
    public class AnalyticsService
    {
        public static AnalyticsService Instance { get; } = new AnalyticsService();
        internal readonly List<(string name, Dictionary<string, object> parameters)> events = new List<(string, Dictionary<string, object>)>();

        public void CustomData(string eventName, IDictionary<string, object> eventParams)
        {
            events.Add((eventName, eventParams == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventParams)));
            if (events.Count > 1024) events.RemoveAt(0);
        }
    }
}
