using System;

namespace App.Menus
{
    partial class VideoMenuScreen
    {
        /// <summary>
        /// The pages the screen shows; Paused is the story video (it includes the video bit).
        /// </summary>
        [Flags]
        public enum PageFlags
        {
            blackBG = 1,
            video = 2,
            challengeScore = 4,
            highestSpottingScore = 8,
            highestScore = 16,
            spottingCount = 32,
            Paused = video | 64,
        }
    }
}
