using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Gameplay;
using GUIEngine;
using Microsoft.Xna.Framework;

namespace LevelCatalog
{
    /// <summary>
    /// The level catalog of a mode (its world map): scrolls of levels read from
    /// Catalogs/&lt;name&gt;.xml, each level's record and unlock state, the selected level and the
    /// map cursor. Shown, it lists the levels by scroll, each marked locked, new or cleared; up and
    /// down move the cursor over a scroll's levels, left and right over the scrolls, selecting the
    /// level under it; confirm starts an unlocked level and back returns to the main menu.
    /// </summary>
    internal class Camera : ScreenBase
    {
        public const string PageFile = "worldmap.xml";

        /// <summary>
        /// A level and its record.
        /// </summary>
        public class CameraMode
        {
            public string Name = "";
            public string Chapter = "";
            public string File = "";
            public string ScriptName = "";
            public int StartCheckpoint;
            public bool IsChallenge;
            public int BestTotal;
            public int BestRankEasy;
            public int BestRankNormal;
            public int BestRankHard;
            public bool CoopPassed;
            public int CoopBestScore;
            public Flag32 MissionFlags = new Flag32();
            public bool secret;
            /// <summary>
            /// Clearing this level completes the game (the ending follows).
            /// </summary>
            public bool IsFinalLevel;
            /// <summary>
            /// The level's scripted cutscene and its standard cutscene ("" for none).
            /// </summary>
            public string ScriptedCutscene = "";
            public string StandardCutscene = "";
            public string Intro = "";
            public string Outro = "";
            private bool unlocked;
            private bool isNew;

            public bool IsUnlocked()
            {
                return this.unlocked;
            }

            /// <summary>
            /// A level with a best total recorded has been cleared.
            /// </summary>
            public bool IsCleared()
            {
                return this.BestTotal > 0;
            }

            public bool IsNew()
            {
                return this.unlocked && this.isNew;
            }

            public void Unlock(bool isNew)
            {
                this.unlocked = true;
                this.isNew = isNew;
            }

            public void UpdateState(bool isNew)
            {
                this.isNew = isNew;
            }

            /// <summary>
            /// Whether the level's first bonus mission was already cleared.
            /// </summary>
            public bool IsFirstBonusMissionCleared()
            {
                return this.MissionFlags.IsFlagEnabled(1);
            }

            /// <summary>
            /// Whether the level's second bonus mission was already cleared.
            /// </summary>
            public bool IsSecondBonusMissionCleared()
            {
                return this.MissionFlags.IsFlagEnabled(2);
            }

            internal void Lock()
            {
                this.unlocked = false;
                this.isNew = false;
            }
        }

        /// <summary>
        /// A chapter of levels; it opens with its first level.
        /// </summary>
        public class Scroll
        {
            public CameraMode[] Levels;

            public bool IsUnlocked
            {
                get { return this.Levels.Length > 0 && this.Levels[0].IsUnlocked(); }
            }

            public CameraMode[] Entries
            {
                get { return this.Levels; }
            }
        }

        public enum ProgressStep
        {
            None,
        }

        private readonly Dictionary<int, CameraMode> levelTable = new Dictionary<int, CameraMode>();
        private Scroll[] scrolls = new Scroll[0];
        private string catalogName;
        private IGameArena arena;
        private int scrollIndex;
        private int levelIndex;
        private int cursorScroll;
        private int cursorLevel;
        private float scrollPosition;
        private string pendingFile = "";
        private string pendingName = "";
        private ProgressStep progressStep;

        public Camera(MainGame owner)
            : base(owner)
        {
        }

        protected override void Init()
        {
            this.Page = Page.FromFile(PageFile);
        }

        public void Attach(IGameArena arena)
        {
            this.arena = arena;
        }

        /// <summary>
        /// Reads Catalogs/&lt;name&gt;.xml: &lt;catalog&gt; of &lt;scroll&gt; of &lt;level name chapter
        /// file script checkpoint challenge secret final scripted cutscene intro outro/&gt;, all
        /// locked, and indexes it.
        /// </summary>
        public void LoadCatalog(string name)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            using (Stream stream = FileSystem.Instance.LoadStream(PackingOptions.Gamedata, "Catalogs/" + name + ".xml"))
            {
                document.Load(stream);
            }
            List<Scroll> list = new List<Scroll>();
            foreach (XmlNode scrollNode in document.SelectNodes("catalog/scroll"))
            {
                List<CameraMode> levels = new List<CameraMode>();
                foreach (XmlNode node in scrollNode.SelectNodes("level"))
                {
                    levels.Add(new CameraMode
                    {
                        Name = Utility.GetStringAttribute(node, "name"),
                        Chapter = Utility.GetStringAttribute(node, "chapter"),
                        File = Utility.GetStringAttribute(node, "file"),
                        ScriptName = Utility.GetStringAttribute(node, "script"),
                        StartCheckpoint = Utility.GetIntAttribute(node, "checkpoint", 0),
                        IsChallenge = Utility.GetBoolAttribute(node, "challenge", false),
                        secret = Utility.GetBoolAttribute(node, "secret", false),
                        IsFinalLevel = Utility.GetBoolAttribute(node, "final", false),
                        ScriptedCutscene = Utility.GetStringAttribute(node, "scripted"),
                        StandardCutscene = Utility.GetStringAttribute(node, "cutscene"),
                        Intro = Utility.GetStringAttribute(node, "intro"),
                        Outro = Utility.GetStringAttribute(node, "outro"),
                    });
                }
                list.Add(new Scroll { Levels = levels.ToArray() });
            }
            this.scrolls = list.ToArray();
            this.catalogName = name;
            this.BuildIndex();
        }

        /// <summary>
        /// Reads the catalog again (records and unlocks start over).
        /// </summary>
        public void Reload()
        {
            this.LoadCatalog(this.catalogName);
        }

        /// <summary>
        /// Indexes every level by the hash of its name.
        /// </summary>
        public void BuildIndex()
        {
            this.levelTable.Clear();
            foreach (Scroll scroll in this.scrolls)
            {
                foreach (CameraMode level in scroll.Levels)
                {
                    this.levelTable[Utility.GetStringHash(level.Name)] = level;
                }
            }
        }

        /// <summary>
        /// Locks every level and clears every record.
        /// </summary>
        public void ResetProgress()
        {
            foreach (CameraMode level in this.levelTable.Values)
            {
                level.Lock();
                level.BestTotal = level.BestRankEasy = level.BestRankNormal = level.BestRankHard = level.CoopBestScore = 0;
                level.CoopPassed = false;
                bool secret = level.secret;
                level.MissionFlags.Init(0);
                level.secret = secret;
            }
        }

        /// <summary>
        /// Takes the results of the given story and co-op records (either may be null) into the
        /// levels of the same name.
        /// </summary>
        public void ApplyRecords(Dictionary<int, CameraMode> story, Dictionary<int, CameraMode> coop)
        {
            CameraMode level;
            if (story != null)
            {
                foreach (KeyValuePair<int, CameraMode> record in story)
                {
                    if (this.levelTable.TryGetValue(record.Key, out level))
                    {
                        level.BestTotal = record.Value.BestTotal;
                        level.MissionFlags.Init(record.Value.MissionFlags.Data);
                    }
                }
            }
            if (coop != null)
            {
                foreach (KeyValuePair<int, CameraMode> record in coop)
                {
                    if (this.levelTable.TryGetValue(record.Key, out level))
                    {
                        level.CoopPassed = record.Value.CoopPassed;
                        level.CoopBestScore = record.Value.CoopBestScore;
                    }
                }
            }
        }

        /// <summary>
        /// The first level is always open (not new, as a direct story start opens it), and each
        /// level after a cleared one opens, new unless cleared itself.
        /// </summary>
        public void UpdateUnlocks()
        {
            bool open = true;
            foreach (Scroll scroll in this.scrolls)
            {
                foreach (CameraMode level in scroll.Levels)
                {
                    if (open && !level.IsUnlocked())
                    {
                        level.Unlock(level != this.scrolls[0].Levels[0] && !level.IsCleared());
                    }
                    open = level.IsCleared();
                }
            }
        }

        public void UnlockAll()
        {
            foreach (CameraMode level in this.levelTable.Values)
            {
                if (!level.IsUnlocked())
                {
                    level.Unlock(false);
                }
            }
        }

        /// <summary>
        /// The map is shown in place of the HUD, its cursor on the selected level.
        /// </summary>
        public override void Activate()
        {
            this.SetCursor(this.scrollIndex, this.levelIndex);
            this.arena.ShowUI(false);
            base.Activate();
        }

        public override void Update(float elapsed, IGameInput input)
        {
            if (input.GetKeyPressed(2) || input.GetKeyPressed(3) || input.GetKeyPressed(0) || input.GetKeyPressed(1))
            {
                int scroll = input.GetKeyPressed(0) ? this.cursorScroll - 1 : input.GetKeyPressed(1) ? this.cursorScroll + 1 : this.cursorScroll;
                scroll = MathHelper.Clamp(scroll, 0, this.scrolls.Length - 1);
                int level = scroll != this.cursorScroll ? 0 : this.cursorLevel + (input.GetKeyPressed(2) ? -1 : input.GetKeyPressed(3) ? 1 : 0);
                level = MathHelper.Clamp(level, 0, this.scrolls[scroll].Levels.Length - 1);
                this.SetCursor(scroll, level);
                this.SelectLevel(scroll, level);
            }
            else if ((input.GetKeyPressed(25) || input.GetKeyPressed(39)) && this.GetSelectedLevel().IsUnlocked())
            {
                this.SetPending(true);
                this.Owner.StartLevel();
            }
            else if (input.GetKeyPressed(27) || input.GetKeyPressed(310))
            {
                this.Owner.OnBackToMainMenu(null, null, 0);
            }
        }

        public override void Draw(float elapsed)
        {
            StringBuilder text = new StringBuilder();
            for (int s = 0; s < this.scrolls.Length; s++)
            {
                for (int l = 0; l < this.scrolls[s].Levels.Length; l++)
                {
                    CameraMode level = this.scrolls[s].Levels[l];
                    string mark = !level.IsUnlocked() ? "Locked" : level.IsNew() ? "New" : level.IsCleared() ? "Cleared" : "";
                    text.AppendFormat("{0}{1} {2}\n", s == this.cursorScroll && l == this.cursorLevel ? "> " : "", level.Name, mark);
                }
                text.Append('\n');
            }
            ((Label)this.Page.FindChild("Text", true)).Text = text.ToString();
            base.Draw(elapsed);
        }

        public override void Deactivate()
        {
            this.arena.ShowUI(true);
            base.Deactivate();
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                this.Activate();
            }
            else
            {
                this.Deactivate();
            }
        }

        /// <summary>
        /// Writes the catalog's progress into the save record.
        /// </summary>
        public void Save()
        {
            this.Owner.CopyProgressToSave();
        }

        /// <summary>
        /// Keeps a total as the named level's best (the selected level when no name is given); the
        /// levels a clear opens are unlocked.
        /// </summary>
        public void SubmitResult(string chapter, string levelName, int total)
        {
            CameraMode level = levelName == null ? this.GetSelectedLevel() : this.Find(levelName);
            if (level != null && total > level.BestTotal)
            {
                level.BestTotal = total;
                this.UpdateUnlocks();
            }
        }

        public void SelectLevel(int scroll, int level)
        {
            this.scrollIndex = scroll;
            this.levelIndex = level;
        }

        public void SetCursor(int scroll, int level)
        {
            this.cursorScroll = scroll;
            this.cursorLevel = level;
        }

        public void ResetScroll()
        {
            this.scrollPosition = 0f;
        }

        public void SetScrollPosition(float position)
        {
            this.scrollPosition = position;
        }

        public float GetScrollControllerPos()
        {
            return this.scrollPosition;
        }

        public int GetScrollIndex()
        {
            return this.scrollIndex;
        }

        public int GetLevelIndex()
        {
            return this.levelIndex;
        }

        public Scroll[] GetScrolls()
        {
            return this.scrolls;
        }

        /// <summary>
        /// The levels by the hash of their names.
        /// </summary>
        public Dictionary<int, CameraMode> GetLevelTable()
        {
            return this.levelTable;
        }

        public Dictionary<int, CameraMode> GetLevelRecords()
        {
            return this.levelTable;
        }

        /// <summary>
        /// The selected level (the one played).
        /// </summary>
        public CameraMode GetSelectedLevel()
        {
            return this.scrolls[this.scrollIndex].Levels[this.levelIndex];
        }

        public CameraMode GetCurrentLevel()
        {
            return this.GetSelectedLevel();
        }

        public CameraMode GetCurrentEntry()
        {
            return this.GetSelectedLevel();
        }

        /// <summary>
        /// Selects the level of that name; false when the catalog has none.
        /// </summary>
        public bool SelectLevelByName(string name)
        {
            for (int s = 0; s < this.scrolls.Length; s++)
            {
                for (int l = 0; l < this.scrolls[s].Levels.Length; l++)
                {
                    if (this.scrolls[s].Levels[l].Name == name)
                    {
                        this.SelectLevel(s, l);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The file of the level of that name; a level outside the catalog (the credits) is
        /// levels/&lt;name&gt;.xml.
        /// </summary>
        public string GetLevelFile(string name)
        {
            CameraMode level = this.Find(name);
            return level != null ? level.File : "levels/" + name + ".xml";
        }

        private CameraMode Find(string name)
        {
            CameraMode level;
            this.levelTable.TryGetValue(Utility.GetStringHash(name), out level);
            return level;
        }

        /// <summary>
        /// Marks the selected level as the next to load, or clears the mark.
        /// </summary>
        public void SetPending(bool pending)
        {
            this.pendingFile = pending ? this.GetSelectedLevel().File : "";
            this.pendingName = pending ? this.GetSelectedLevel().Name : "";
        }

        public string GetPendingFile()
        {
            return this.pendingFile;
        }

        public string GetPendingName()
        {
            return this.pendingName;
        }

        public void SetProgressStep(ProgressStep step)
        {
            this.progressStep = step;
        }

        public bool IsFirstChapter()
        {
            return this.scrollIndex == 0;
        }

        /// <summary>
        /// The selected level's cutscenes played before and after its results.
        /// </summary>
        public string IntroClip
        {
            get { return this.GetSelectedLevel().Intro; }
        }

        public string OutroClip
        {
            get { return this.GetSelectedLevel().Outro; }
        }
    }
}
