/*
 * Keeps one shared, ordered list of camera file names that AddCamera fills and Clear empties; the
 * same name added twice is kept twice.
 */
using System.Collections.Generic;

namespace Engine.Scene
{
    /// <summary>
    /// The level's director cameras, by file name.
    /// </summary>
    public class CameraDirector
    {
        private static readonly CameraDirector instance = new CameraDirector();

        private readonly List<string> cameras = new List<string>();

        public static CameraDirector GetInstance()
        {
            return instance;
        }

        public IList<string> Cameras
        {
            // Returns the live list itself, so changes made through it show up in the director.
            get { return this.cameras; }
        }

        public void Clear()
        {
            this.cameras.Clear();
        }

        public void AddCamera(string file)
        {
            this.cameras.Add(file);
        }
    }
}
