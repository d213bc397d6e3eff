// Stand-in for the cut-scene asset: Play only marks the cut scene playing; nothing is animated.
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }
}
