using Gameplay;
using GUIEngine;
using Microsoft.Xna.Framework;

namespace SceneFades
{
    /// <summary>
    /// The scene change: the screen fades out to a colour, the callback runs while it is covered,
    /// then it fades back in; the after-callback runs once the fade-in ends.
    /// </summary>
    internal class AnimationClip : ScreenBase
    {
        private float fadeOutTime;
        private float fadeInTime;
        private float elapsed;
        private bool fadingOut;
        private bool fadingIn;
        private Vector3 color;
        private Callbacks.ActionHandler onCovered;
        private Callbacks.ActionHandler onFinished;
        private object argument;

        public AnimationClip(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The cover's opacity now, 0 (clear) to 1 (covered).
        /// </summary>
        public float Cover { get; private set; }

        /// <summary>
        /// Fades out over fadeOut seconds to the colour, calls onCovered(argument), fades in over
        /// fadeIn seconds and calls onFinished(argument). The flag is not used by this fade.
        /// </summary>
        public void Transition(float fadeOut, float fadeIn, bool flag, Vector3 color, Callbacks.ActionHandler onCovered, object argument, Callbacks.ActionHandler onFinished)
        {
            this.fadeOutTime = fadeOut;
            this.fadeInTime = fadeIn;
            this.color = color;
            this.onCovered = onCovered;
            this.onFinished = onFinished;
            this.argument = argument;
            this.elapsed = this.Cover * fadeOut;
            this.fadingOut = true;
            this.fadingIn = false;
            this.Activate();
        }

        /// <summary>
        /// Fades out and back in over the same time, calling the callback while covered.
        /// </summary>
        public void PlayTransition(float time, bool flag, Vector3 color, Callbacks.ActionHandler onCovered, object argument)
        {
            this.Transition(time, time, flag, color, onCovered, argument, null);
        }

        /// <summary>
        /// Fades out and stays covered (until a FadeIn), calling the callback once covered.
        /// </summary>
        public void PlayExit(float time, bool flag, Vector3 color, Callbacks.ActionHandler onCovered, object argument)
        {
            this.Transition(time, float.PositiveInfinity, flag, color, onCovered, argument, null);
        }

        /// <summary>
        /// Fades in from the colour, from fully covered.
        /// </summary>
        public void FadeIn(float time, bool flag, Vector3 color)
        {
            this.Transition(0f, time, flag, color, null, null, null);
        }

        public override void Update(float elapsedTime)
        {
            if (this.fadingOut)
            {
                this.elapsed += elapsedTime;
                this.Cover = this.fadeOutTime <= 0f ? 1f : MathHelper.Min(1f, this.elapsed / this.fadeOutTime);
                if (this.Cover < 1f)
                {
                    return;
                }
                this.fadingOut = false;
                this.fadingIn = true;
                this.elapsed = 0f;
                if (this.onCovered != null)
                {
                    this.onCovered(this.argument);
                }
                return;
            }
            if (this.fadingIn)
            {
                this.elapsed += elapsedTime;
                this.Cover = this.fadeInTime <= 0f ? 0f : MathHelper.Max(0f, 1f - this.elapsed / this.fadeInTime);
                if (this.Cover > 0f)
                {
                    return;
                }
                this.fadingIn = false;
                this.Deactivate();
                if (this.onFinished != null)
                {
                    this.onFinished(this.argument);
                }
            }
        }

        public override void Draw(float elapsedTime)
        {
            if (this.Cover > 0f)
            {
                Display display = AppHost.GameContext.GetInstance().GetInterfaceManager();
                display.DrawRectange(new Color(this.color) * this.Cover, new Rectangle(0, 0, 1280, 720), Display.BlendMode.PreAlphaTranslucent, null);
            }
        }
    }
}
