/*
 * Drives a system-link network session through a polled state machine. UpdateInProgressJobs is
 * called with elapsed milliseconds. In None, it counts idle time and then starts a search. A
 * finished search joins the first session found or searches again. A finished create or join
 * stores the session, attaches gamer event handlers and moves to ReadyToPlay, where incoming
 * packets are drained. ChangeStartState starts the async job for each state, and the update loop
 * waits on that shared job before acting.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Engine.Base;

namespace Engine.Network
{
    public class GamerSession
    {
        /// <summary>
        /// Idle milliseconds spent in None before searching.
        /// </summary>
        public static int PauseIdle = 2000;
        /// <summary>
        /// Idle counter for None; -1 stops counting.
        /// </summary>
        private int mPauseTime = 0;

        enum SessionState
        {
            Hosting,
            Searching,
            Joining,
            ReadyToPlay,
            Playing,
            None,
        };
        /// <summary>
        /// Starts in None with mPauseTime 0, so the idle count runs without a sign-in check.
        /// </summary>
        private SessionState mStartState = SessionState.None;

        private IAsyncResult mAsyncJob = null;                      // pending async job
        private NetworkSession mNetworkSession = null;              // session I'm currently hosting or playing
        private AvailableNetworkSessionCollection mSearchedList;    // sessions I've found
        private AvailableNetworkSession mNetSessionToJoin;          // session I've selected to join
        private PacketReader mPacketReader;
        private PacketWriter mPacketWriter;

        /// <summary>
        /// Ensure that the user has a gamer profile signed by the local system
        /// </summary>
        /// <returns></returns>
        public bool EnsureSignedIn()
        {
            if (Gamer.SignedInGamers.Count < 1)
            {
                // Opens the sign-in guide for one pane, without requiring an online profile.
                Guide.ShowSignIn(1, false);
                return false;
            }
            return true;
        }

        private void ChangeStartState(SessionState newState)
        {
            // Re-entering the current state is ignored, so no second job is started.
            if (mStartState == newState)
                return;

            mStartState = newState;
            // States without a job leave this null, which lets the update loop handle them every
            // frame.
            mAsyncJob = null;

            switch (mStartState)
            {
                case SessionState.Hosting:
                    // System-link session with up to 4 local and 8 total gamers.
                    mAsyncJob = NetworkSession.BeginCreate(NetworkSessionType.SystemLink, 4, 8, null, null);
                    break;
                case SessionState.Searching:
                    mAsyncJob = NetworkSession.BeginFind(NetworkSessionType.SystemLink, 4, null, null, null);
                    break;
                case SessionState.Joining:
                    mAsyncJob = NetworkSession.BeginJoin(mNetSessionToJoin, null, null);
                    break;
                case SessionState.None:
                    // When no one is signed in, -1 holds the session in None without counting.
                    mPauseTime = EnsureSignedIn() ? 0 : -1;
                    break;
            }
        }

        public void UpdateInProgressJobs(int deltaTime)
        {
            // While a pending job is still running, nothing advances; states without a job
            // (None, ReadyToPlay) are updated every frame.
            if (mAsyncJob != null && !mAsyncJob.IsCompleted)
                return;

            switch (mStartState)
            {
                case SessionState.Hosting:
                    mNetworkSession = NetworkSession.EndCreate(mAsyncJob);
                    mNetworkSession.AllowHostMigration = true;
                    mNetworkSession.AllowJoinInProgress = false;
                    SetEventHandlers();
                    ChangeStartState(SessionState.ReadyToPlay);
                    break;
                case SessionState.Searching:
                    mSearchedList = NetworkSession.EndFind(mAsyncJob);
                    // Only the first session found is joined.
                    if ((mSearchedList.Count) > 0)
                    {
                        mNetSessionToJoin = mSearchedList[0];
                        ChangeStartState(SessionState.Joining);
                    }
                    else
                    {
                        // ChangeStartState ignores the same state, so leave it first to start a new
                        // search.
                        mStartState = SessionState.None;
                        ChangeStartState(SessionState.Searching);
                    }
                    break;
                case SessionState.Joining:
                    mNetworkSession = NetworkSession.EndJoin(mAsyncJob);
                    SetEventHandlers();
                    ChangeStartState(SessionState.ReadyToPlay);
                    break;
                case SessionState.ReadyToPlay:
                    DoUpdate(deltaTime);
                    break;
                case SessionState.None:
                    // At 16 ms per update, the default 2000 ms wait ends after 125 updates.
                    if (mPauseTime >= 0)
                    {
                        mPauseTime += deltaTime;
                        if (mPauseTime >= PauseIdle)
                            ChangeStartState(SessionState.Searching);
                    }
                    break;
            }
        }

        private void DoUpdate(int deltaTime)
        {
            // Only the first local gamer's queue is read.
            LocalNetworkGamer localGamer = (LocalNetworkGamer)(mNetworkSession.LocalGamers[0]);
            // Reads every waiting packet in this frame.
            while (localGamer.IsDataAvailable)
            {
                NetworkGamer sender;
                localGamer.ReceiveData(mPacketReader, out sender);
                // Packets sent by a local gamer are skipped.
                if (!sender.IsLocal)
                {
                    string levelString = mPacketReader.ReadString();
                }
            }
        }

        private void SendVehicle()
        {
            if (mStartState == SessionState.ReadyToPlay)
            {
                LocalNetworkGamer localGamer = (LocalNetworkGamer)(mNetworkSession.LocalGamers[0]);
                mPacketWriter.Write("vehicle");
                // Sends the written packet with SendDataOptions.Chat.
                localGamer.SendData(mPacketWriter, SendDataOptions.Chat);
            }
        }

        private void SetEventHandlers()
        {
            // Runs once per created or joined session, after the session object exists.
            mNetworkSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(NetGamer_GamerJoined);
            mNetworkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(NetGamer_GamerLeft);
            mNetworkSession.HostChanged += new EventHandler<HostChangedEventArgs>(NetGamer_HostChanged);
        }

        public GamerSession()
        {
            // Reader created with an initial capacity of 1024.
            mPacketReader = new PacketReader(1024);
            mPacketWriter = new PacketWriter();
        }

        void NetGamer_GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            Log.Instance.Info(e.Gamer.Gamertag + " joined.");
        }

        void NetGamer_GamerLeft(object sender, GamerLeftEventArgs e)
        {
            Log.Instance.Info(e.Gamer.Gamertag + " left.");
        }

        void NetGamer_HostChanged(object sender, HostChangedEventArgs e)
        {
        }
    }
}
