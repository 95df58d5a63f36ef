// Not a type of the Heyzap SDK: the piece that the stand-ins HZIncentivizedAd and HZInterstitialAd share. It keeps
// the display listener code set and whether a fetched ad waits to be shown. A fetch brings an ad only when the ad
// kind's test hook says one is filled; it then tells "available", and the ad can be shown once: Show tells the
// listener the ad kind's states in order. With no ad fetched, the listener is never called.
using System;

namespace Heyzap
{
    internal sealed class AdUnit
    {
        private const string DefaultTag = "default";

        private readonly string[] showStates;
        private Action<string, string> listener;
        private bool fetched;

        internal AdUnit(params string[] showStates)
        {
            this.showStates = showStates;
        }

        internal void SetListener(Action<string, string> displayListener)
        {
            listener = displayListener;
        }

        internal bool IsAvailable
        {
            get { return fetched; }
        }

        internal void Fetch(bool filled)
        {
            if (filled)
            {
                fetched = true;
                Tell("available");
            }
        }

        internal void Show()
        {
            if (fetched)
            {
                fetched = false;
                foreach (string state in showStates)
                {
                    Tell(state);
                }
            }
        }

        private void Tell(string state)
        {
            if (listener != null)
            {
                listener(state, DefaultTag);
            }
        }
    }
}
