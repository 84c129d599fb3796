// Replacement for the MoreMountains Feel asset: MMFeedbacks plays nothing here and reports its
// completion at once through Events.OnCompleteAction; MMCoroutine.WaitFor and MMSetY as the game
// calls them.
using System;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacksEvents
    {
        public Action OnCompleteAction;
    }

    public class MMFeedbacks : MonoBehaviour
    {
        public MMFeedbacksEvents Events = new MMFeedbacksEvents();

        public void Initialization() { }

        public void PlayFeedbacks() => Events.OnCompleteAction?.Invoke();
    }
}

namespace MoreMountains.Tools
{
    public static class MMCoroutine
    {
        public static WaitForSeconds WaitFor(float seconds) => new WaitForSeconds(seconds);
    }

    public static class MMVectorExtensions
    {
        public static Vector3 MMSetY(this Vector3 vector, float y) => new Vector3(vector.x, y, vector.z);
    }
}
