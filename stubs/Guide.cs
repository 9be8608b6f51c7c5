// Stand-in for the Xbox LIVE guide of XNA's GamerServices, which MonoGame does not have.
// Nothing is bought or signed in here: the game stays in trial mode unless a test's own call sets it.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(defaultText);
            if (callback != null)
                callback(result);
            return result;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((CompletedResult)result).AsyncState;
        }
    }

    /// <summary>The component a game adds so that the guide can be used; it has nothing to run here.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    /// <summary>An asynchronous call that has already completed, holding its answer.</summary>
    public class CompletedResult : IAsyncResult
    {
        public CompletedResult(object state)
        {
            AsyncState = state;
        }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }
}
