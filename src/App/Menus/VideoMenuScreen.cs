/*
 * Drives a full-screen menu that stacks up to four GUI pages (a black background, a story-video
 * page and two record/score pages), chosen by a PageFlags bit mask. SetPageFlags stores the mask
 * and makes the matching pages visible, Draw paints pages by the mask, and Update sends input to
 * one handler chosen by which page is visible. Each handler reacts to single key presses by
 * playing a UI sound, clearing input and handing control to the owning game: master menu,
 * community menu, continue, save or exit. Init must run before any other call, because every page
 * field is assigned there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using GUIEngine;
using AppHost;
using Gameplay;
using System;
using GamePhase = Gameplay.GameStates.GamePhase;

namespace App.Menus
{
    partial class VideoMenuScreen : ScreenBase
    {
        public VideoMenuScreen (MainGame a)
            : base(a)
        {

        }

        public PageFlags GetPageFlags()
        {
            return this.m_Layers;
        }

        /// <summary>
        /// Flags only switch pages on here: a cleared bit leaves that page's Visible as it was, so
        /// pages are hidden by the input handlers instead.
        /// </summary>
        public void SetPageFlags(PageFlags a)
        {
            this.m_Layers = a;
            if ((this.m_Layers & PageFlags.blackBG) != 0)
            {
                this.m_BGPage.Visible = true;
            }
            if ((this.m_Layers & PageFlags.video) != 0)
            {
                this.m_VideoPage.Visible = true;
            }
            // The challengeScore, highestSpottingScore and highestScore bits all map to the same
            // page, so any one of them shows it; Update tells them apart later by reading the
            // stored mask.
            if ((this.m_Layers & PageFlags.challengeScore) != 0)
            {
                this.m_ChallengeScorePage.Visible = true;
            }
            if ((this.m_Layers & PageFlags.highestSpottingScore) != 0)
            {
                this.m_ChallengeScorePage.Visible = true;
            }
            if ((this.m_Layers & PageFlags.highestScore) != 0)
            {
                this.m_ChallengeScorePage.Visible = true;
            }
            if ((this.m_Layers & PageFlags.spottingCount) != 0)
            {
                this.m_SpottingCountPage.Visible = true;
            }
        }

        protected override void Init()
        {
            this.InitLayer();
        }

        /// <summary>
        /// Pages are drawn by the mask, not by their Visible flag, and in this order, so later
        /// pages draw after earlier ones; with several score bits set, the shared score page is
        /// drawn once per bit.
        /// </summary>
        public override void Draw(float a)
        {
                if ((this.GetPageFlags() & PageFlags.video) != 0)
                {
                    this.m_VideoPage.Draw(GameContext.GetInstance().GetSpriteBatch(), a);
                }
                if ((this.GetPageFlags() & PageFlags.blackBG) != 0)
                {
                    this.m_BGPage.Draw(GameContext.GetInstance().GetSpriteBatch(), a);
                }
                if ((this.GetPageFlags() & PageFlags.challengeScore) != 0)
                {
                    this.m_ChallengeScorePage.Draw(GameContext.GetInstance().GetSpriteBatch(), a);
                }
                if ((this.GetPageFlags() & PageFlags.spottingCount) != 0)
                {
                    this.m_SpottingCountPage.Draw(GameContext.GetInstance().GetSpriteBatch(), a);
                }
                if ((this.GetPageFlags() & PageFlags.highestSpottingScore) != 0)
                {
                    this.m_ChallengeScorePage.Draw(GameContext.GetInstance().GetSpriteBatch(), a);
                }
                if ((this.GetPageFlags() & PageFlags.highestScore) != 0)
                {
                    this.m_ChallengeScorePage.Draw(GameContext.GetInstance().GetSpriteBatch(), a);
                }
        }

        public void PlayVideo(String a)
        {
            // The asset path is built by prefixing the story-video folder, so a holds only the
            // file name under that folder; an empty name loads the folder path itself.
            // MonoGame DesktopGL plays no video (its VideoPlayer is not implemented there): the
            // video image stays black.
            // Menu music is silenced while the video plays; StopVideo restores the menu track.
            GameContext.GetInstance().Music.PlayMusic("");
        }

        /// <summary>
        /// Update polls for frames only while m_VideoPlayer is non-null, so clearing it here stops
        /// the polling. The image goes back to black so no old frame shows, and the menu track
        /// restarts.
        /// </summary>
        public void StopVideo()
        {
            if (this.m_VideoPlayer != null)
            {
                this.m_VideoPlayer.Stop();
                this.m_VideoPlayer.Dispose();
            }
            this.m_VideoPlayer = null;
            this.m_VideoImage.Color = Microsoft.Xna.Framework.Color.Black;
            GameContext.GetInstance().Music.PlayMusic("Pr/Menu.ogg");
        }

        /// <summary>
        /// One handler runs per frame, in priority order: video page, background page, then the
        /// score page under challengeScore, highestSpottingScore and highestScore in that order.
        /// Example: mask challengeScore|highestScore with the score page visible runs
        /// HandleRecordInput through the first score check and returns.
        /// </summary>
        public override void Update(float a, IGameInput b)
        {
                if (this.m_VideoPage.Visible)
                {
                    this.HandleVideoInput(a, b);
                    // While a player exists, its newest frame goes into the image. A null texture
                    // keeps the previous frame in m_VideoTexture, so the image does not blank
                    // between frames; White draws the frame untinted, undoing the Black set at
                    // start.
                    if (this.m_VideoPlayer != null)
                    {
                        Microsoft.Xna.Framework.Graphics.Texture2D texture = this.m_VideoPlayer.GetTexture();
                        if (texture != null)
                        {
                            this.m_VideoTexture = texture;
                        }
                        this.m_VideoImage.SetImage(this.m_VideoTexture);
                        this.m_VideoImage.Color = Microsoft.Xna.Framework.Color.White;
                        return;
                    }
                }
                else
                {
                    // Reached only when the video page is hidden, so a visible video page takes
                    // all input ahead of the other pages.
                    if (this.m_BGPage.Visible)
                    {

                        this.HandleBackgroundInput(a, b);
                        return;
                    }
                    if ((this.GetPageFlags() & PageFlags.challengeScore) != 0)
                    {
                        if (this.m_ChallengeScorePage.Visible)
                        {

                            this.HandleRecordInput(a, b);
                            return;
                        }
                    }
                    if ((this.GetPageFlags() & PageFlags.highestSpottingScore) != 0)
                    {
                        if (this.m_ChallengeScorePage.Visible)
                        {

                            this.HandleContinueInput(a, b);
                            return;
                        }
                    }
                    if ((this.GetPageFlags() & PageFlags.highestScore) != 0)
                    {
                        if (this.m_ChallengeScorePage.Visible)
                        {

                            this.HandleRecordInput(a, b);
                            return;
                        }
                    }
                }
        }

        /// <summary>
        /// Used for highestSpottingScore: A opens the system master menu, and S hides the score
        /// page and resumes through the owner's ContinueAfterResult. A is tested first, so a frame
        /// with both keys pressed takes only the A branch.
        /// </summary>
        private void HandleContinueInput(float a, IGameInput b)
        {
            if (b.GetKeyPressed(Keyboard.A))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundConfirm, 0);
                b.Clear();
                this.Owner.ShowSystemMasterMenu(null);
                return;
            }
            if (b.GetKeyPressed(Keyboard.S))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundConfirm, 0);
                b.Clear();
                this.m_ChallengeScorePage.Visible = false;
                this.Owner.ContinueAfterResult(null);
            }
        }

        /// <summary>
        /// Shared by challengeScore and highestScore: S plays the back sound, queues the community
        /// menu and hides the score page, without copying progress to the save as the video and
        /// background exits do.
        /// </summary>
        private void HandleRecordInput(float a, IGameInput b)
        {
            if (b.GetKeyPressed(Keyboard.A))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundConfirm, 0);
                b.Clear();
                this.Owner.ShowSystemMasterMenu(null);
                return;
            }
            if (b.GetKeyPressed(Keyboard.S))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundBack, 0);
                b.Clear();
                this.Owner.QueueScreen(GamePhase.CommunityMenu);
                this.m_ChallengeScorePage.Visible = false;
            }
        }

        /// <summary>
        /// D leaves to the community menu: progress is copied to the save first, the page is hidden
        /// so Update stops routing here, then StopVideo releases the player and restores the menu
        /// music. A opens the master menu without stopping the video; V or S exits the game.
        /// </summary>
        private void HandleVideoInput(float a, IGameInput b)
        {
            if (b.GetKeyPressed(Keyboard.A))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundConfirm, 0);
                b.Clear();
                this.Owner.ShowSystemMasterMenu(null);
                return;
            }
            if (b.GetKeyPressed(Keyboard.D))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundBack, 0);
                b.Clear();
                this.Owner.CopyProgressToSave();
                this.Owner.QueueScreen(GamePhase.CommunityMenu);
                m_VideoPage.Visible = false;
                this.StopVideo();
                return;
            }
            if (b.GetKeyPressed(Keyboard.V) || b.GetKeyPressed(Keyboard.S))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundConfirm, 0);
                b.Clear();
                this.Owner.ExitGame();
            }
        }

        /// <summary>
        /// S saves progress, queues the community menu and hides the background page, so the next
        /// Update falls through to the score-page checks.
        /// </summary>
        private void HandleBackgroundInput(float a, IGameInput b)
        {
            if (b.GetKeyPressed(Keyboard.A))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundConfirm, 0);
                b.Clear();
                this.Owner.ShowSystemMasterMenu(null);
                return;
            }
            if (b.GetKeyPressed(Keyboard.S))
            {
                this.Owner.GetMenuSounds().PlaySoundEffect(null, GameConstant.UISoundBack, 0);
                b.Clear();
                this.Owner.CopyProgressToSave();
                this.Owner.QueueScreen(GamePhase.CommunityMenu);
                this.m_BGPage.Visible = false;
            }
        }

        /// <summary>
        /// All four pages load hidden until SetPageFlags reveals them. The video image is looked up
        /// by the name VideoImage inside the video page, so the layout must contain a StaticImage
        /// of that name; it starts black until Update supplies a frame.
        /// </summary>
        private void InitLayer()
        {
            m_BGPage = GUIEngine.Page.FromFile(GameConstant.UI_ETORECORD_MAIN_1);
            m_BGPage.Visible = false;
            m_VideoPage = GUIEngine.Page.FromFile(GameConstant.UI_STORYVIDEO_MAIN_1);
            m_VideoPage.Visible = false;
            m_SpottingCountPage = GUIEngine.Page.FromFile(GameConstant.UI_ETORECORD_MAIN_2);
            m_SpottingCountPage.Visible = false;
            m_ChallengeScorePage = GUIEngine.Page.FromFile(GameConstant.UI_ETORECORD_MAIN_3);
            m_ChallengeScorePage.Visible = false;
            m_VideoImage = (m_VideoPage.FindChild("VideoImage", true) as StaticImage);
            m_VideoImage.Color = Microsoft.Xna.Framework.Color.Black;
        }

        public void OnShown()
        {
        }

        public void OnHidden()
        {
        }

        public void DrawOverlay(float a)
        {
        }

        


        private GUIEngine.Page m_BGPage;
        private GUIEngine.Page m_SpottingCountPage;
        private GUIEngine.Page m_ChallengeScorePage;
        private GUIEngine.Page m_VideoPage;
        /// <summary>
        /// PageFlags mask last given to SetPageFlags; Draw and Update read it through GetPageFlags.
        /// </summary>
        private PageFlags m_Layers;
        private Microsoft.Xna.Framework.Media.Video m_Video;
        /// <summary>
        /// Update polls this for frames only when it is non-null; StopVideo stops, disposes and
        /// clears it.
        /// </summary>
        private Microsoft.Xna.Framework.Media.VideoPlayer m_VideoPlayer;
        /// <summary>
        /// Last non-null frame taken from the player, kept so the image stays on it whenever
        /// GetTexture returns null.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Texture2D m_VideoTexture;
        private GUIEngine.StaticImage m_VideoImage;
    }
}
