/*
 * Resolves game content either from packed archives or from loose files under BaseRoot, as chosen
 * by IsPackingMode. Each PackingOptions category can own one ContentPacker, and Remap redirects a
 * requested category to the one actually used. MapCategories must fill Remap before any LoadStream
 * call, because the dictionary indexer throws on a missing key. LoadStream and LoadStreamByte go
 * through Remap to the internal loaders, which read the category's packer in packing mode or open
 * BaseRoot plus path otherwise. The deserialize helpers build on LoadStream, log errors and return
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Base;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Diagnostics;
using com.talrerex.HurricaneXOL.Engine.Packing;

namespace com.talrerex.HurricaneXOL.Engine
{
    public class FileSystem
    {
        /// <summary>
        /// Shared instance reached through Instance, created once when the type initializes.
        /// </summary>
        private static FileSystem instance = new FileSystem();

        public static FileSystem Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Prefix for loose-file paths. GetPath adds it for categories without a packer and
        /// GetFiles strips it from results, so changing it affects every later call.
        /// </summary>
        public static string BaseRoot = "Content/";  
        public static string RenderableRoot = "renderable/";
        public static string MaterialRoot = "renderable/material/";

        /// <summary>
        /// Read on each load, existence and listing call, so switching it redirects all later
        /// lookups between packers and loose files.
        /// </summary>
        public bool IsPackingMode = false;
        /// <summary>
        /// At most one packer per category, created on the first AddContentFile or AddContentStream
        /// for that category; later additions stack streams onto the same packer.
        /// </summary>
        private Dictionary<PackingOptions, ContentPacker> mContentPacker = new Dictionary<PackingOptions, ContentPacker>();

        private IFormatter _mBinaryFormatter;
        /// <summary>
        /// Requested category to the category whose packer or files are used. Every category passed
        /// to LoadStream or LoadStreamByte needs an entry.
        /// </summary>
        public Dictionary<PackingOptions, PackingOptions> Remap = new Dictionary<PackingOptions, PackingOptions>();

        /// <summary>
        /// Category used by the category-less GetPath overload.
        /// </summary>
        private PackingOptions mDefaultCategory { get; set; }

        /// <summary>
        /// Exact, case-sensitive match on the name. Null, unknown or differently cased text such as
        /// "ui" falls to Default.
        /// </summary>
        public PackingOptions GetPackingOptionsFromString(string optionsstring)
        {
            switch (optionsstring)
            {
                case "Default": return PackingOptions.Default;
                case "Material": return PackingOptions.Material;
                case "Renderable": return PackingOptions.Renderable;
                case "UI": return PackingOptions.UI;
                case "Skeleton": return PackingOptions.Skeleton;
                case "A3D": return PackingOptions.A3D;
                case "Gamedata" : return PackingOptions.Gamedata;
                case "Scene" : return PackingOptions.Scene;
                case "Sfx" : return PackingOptions.Sfx;
                case "Misc" : return PackingOptions.Misc;
                default:return PackingOptions.Default;
            }
        }

        #region Content

        /// <summary>
        /// Maps every category to itself, as start-up must before the first load.
        /// </summary>
        public void MapCategories()
        {
            // Overwrites existing entries, so calling it after AddContentFile with empty content
            // undoes that redirection to Default.
            foreach (PackingOptions option in Enum.GetValues<PackingOptions>())
                Remap[option] = option;
        }

        /// <summary>
        /// Same as the five-argument overload with willBeRemove false.
        /// </summary>
        public void AddContentFile(PackingOptions option, string content, bool needcheck, bool preload)
        {
            AddContentFile(option, content, needcheck, preload, false);
        }

        /// <summary>
        /// Null or empty content closes the category's pack, if any, and redirects the category to
        /// Default. Execution still reaches File.Exists, which is false for such input, so the
        /// not-found error is logged as well. An existing file creates the category's packer on
        /// first use, and it is only fed to the packer as a data stream when needcheck is true.
        /// </summary>
        public void AddContentFile(PackingOptions option, string content, bool needcheck, bool preload, bool willBeRemove)
        {
            if (string.IsNullOrEmpty(content))
            {
                if (mContentPacker.ContainsKey(option))
                    mContentPacker[option].CloseGameDataPack();

                Remap[option] = PackingOptions.Default;
            }

            if (File.Exists(content))
            {
                // Remap is reset to the category itself only when its packer is created; a
                // category redirected to Default while its packer exists stays redirected.
                if (!mContentPacker.ContainsKey(option))
                {
                    Remap[option] = option;

                    ContentPacker cp = new ContentPacker();
                    cp.ContentFile = content;
                    mContentPacker.Add(option, cp);

                    if (needcheck)
                    cp.AddDataStream(content, preload, willBeRemove);
                }
                else
                {
                    if (needcheck)
                    mContentPacker[option].AddDataStream(content, preload, willBeRemove);
                }
            }
            else
            {
                Log.Instance.Error(Log.Category.IO, "Content '{0}' not found!", content);
            }
        }

        /// <summary>
        /// Stream counterpart of AddContentFile: there is no existence check, ContentFile stays
        /// unset, and the stream only reaches the packer when needcheck is true.
        /// </summary>
        public void AddContentStream(PackingOptions option, System.IO.Stream stream, bool needcheck, bool preload, bool willBeRemove)
        {
            if (!mContentPacker.ContainsKey(option))
            {
                Remap[option] = option;

                ContentPacker cp = new ContentPacker();
                mContentPacker.Add(option, cp);

                if (needcheck)
                cp.AddDataStream(stream, preload, willBeRemove);
            }
            else
            {
                if (needcheck)
                mContentPacker[option].AddDataStream(stream, preload, willBeRemove);
            }
        }

        /// <summary>
        /// Calls CleanNeedRemoveFile on each registered packer; the packers themselves stay in the
        /// dictionary.
        /// </summary>
        public void Clean()
        {
            foreach (ContentPacker cp in mContentPacker.Values)
            {
                cp.CleanNeedRemoveFile();
            }
        }

        #endregion

        #region LoadStream
        /// <summary>
        /// Logs the path, then resolves the category through Remap. Null means the content was not
        /// found; otherwise the caller owns and must dispose the stream.
        /// </summary>
        public System.IO.Stream LoadStream(PackingOptions option, string path)
        {
            Log.Instance.Info("Loading: {0}", path);
            return LoadStreamInternal(Remap[option], path);
        }

        /// <summary>
        /// Byte-array counterpart with the same Remap lookup and the same null on missing content.
        /// </summary>
        public byte[] LoadStreamByte(PackingOptions option, string path)
        {
            Log.Instance.Info("Loading: {0}", path);
            return LoadStreamByteInternal(Remap[option], path);
        }
        #endregion

        #region Deserialize
        /// <summary>
        /// Loads the XML at pathXml and writes it with the binary formatter to pathXml plus ".bin".
        /// It then copies that file over path, deletes the temporary file, and reads the result
        /// back from path as binary. The file paths go through the category-less GetPath, while
        /// both loads use option.
        /// </summary>
        public T DeserializeBinorXmlDebug<T>(PackingOptions option, string path, string pathXml) where T : class
        {
            T result = Deserialize<T>(option, pathXml);

            Log.Instance.Info("[Success] Deserialize {0}ms - {1}", Log.Instance.EndTick(), pathXml);

            // FileMode.Create replaces any temporary file left by an earlier run.
            using (Stream w = new FileStream(FileSystem.Instance.GetPath(pathXml + ".bin"), FileMode.Create, FileAccess.Write, FileShare.None))
            {
                _mBinaryFormatter.Serialize(w, result);
                w.Close();
            }

            // The overwrite flag replaces an existing binary at path.
            System.IO.File.Copy(FileSystem.Instance.GetPath(pathXml + ".bin"), FileSystem.Instance.GetPath(path), true);
            System.IO.File.Delete(FileSystem.Instance.GetPath(pathXml + ".bin"));

            result = DeserializeBinary<T>(option,path);
            Log.Instance.Info("[Success] DeserializeDebugBinary {0}ms - {1}", Log.Instance.EndTick(), path);
            return result;
        }

        /// <summary>
        /// Falls back to XML only when the binary load yields null, which covers a missing file, a
        /// caught exception, or data of another type.
        /// </summary>
        public T DeserializeBinorXml<T>(PackingOptions option, string path, string pathXml) where T : class
        {
            T result = DeserializeBinary<T>(option,path);
            if(result == null)
                result = Deserialize<T>(option,pathXml);

            return result;
        }

        public T Deserialize<T>(string path) where T : class
        {
            return Deserialize<T>(PackingOptions.Default, path);
        }

        /// <summary>
        /// A new XmlSerializer is built per call. Any exception during loading or parsing is logged
        /// and turned into null, so callers see the same result for missing and malformed content.
        /// </summary>
        public T Deserialize<T>(PackingOptions option, string path) where T : class
        {
            try
            {
                using (System.IO.Stream stream = LoadStream(option, path))
                {
                    if (stream == null) return null;

                    XmlSerializer s = new XmlSerializer(typeof(T));
                    // The as cast yields null when the document deserializes to some other type.
                    return s.Deserialize(stream) as T;
                }
            }
            catch (Exception e)
            {
                Log.Instance.Error("[Error] Deserialize {0} \n {1} --> {2}", path, e.Message, e.InnerException == null ? "" : e.InnerException.Message, e.InnerException == null ? e.StackTrace : e.InnerException.StackTrace);
                return null;
            }
        }

        public T DeserializeBinary<T>(string path) where T : class
        {
            return DeserializeBinary<T>(PackingOptions.Default, path);
        }

        public T DeserializeBinary<T>(PackingOptions option, string path) where T : class
        {
            try
            {
                using (System.IO.Stream stream = LoadStream(option, path))
                {
                    if (stream == null) return null;
                    // Same null handling and error logging as Deserialize, but it uses the shared
                    // binary formatter.
                    return _mBinaryFormatter.Deserialize(stream) as T;
                }
            }
            catch (Exception e)
            {
                Log.Instance.Error("[Error] DeserializeBinary {0} \n {1} --> {2}", path, e.Message,e.InnerException == null ? "" : e.InnerException.Message, e.InnerException == null ? e.StackTrace : e.InnerException.StackTrace);
                return null;
            }
        }
        
        #endregion
        #region Internal File
        /// <summary>
        /// In packing mode only the category's packer is consulted, with no fallback to loose
        /// files. Otherwise the file under BaseRoot plus path is opened when FileExist accepts the
        /// path, and null is returned if it does not.
        /// </summary>
        private Stream LoadStreamInternal(PackingOptions _category, string path)
        {
            if (this.IsPackingMode)
            {
                if (mContentPacker.ContainsKey(_category))
                {
                    return mContentPacker[_category].DeserializeGameDataStream(path);
                }
                else
                {
                    Log.Instance.Info("[{0}] not found in packed data!", path);
                    return null;
                }
            }
            else
            {
                string file = BaseRoot + path;
                FileStream fileStream = null;
                if (FileExist(_category,path))
                {
                    fileStream = new System.IO.FileStream(file, FileMode.Open, FileAccess.Read);
                }
                return fileStream;
            }

        }

        /// <summary>
        /// Reads the whole content into one array sized from the stream length; for example, a
        /// 1,024-byte file gives a 1,024-element array. Packing mode delegates to the packer
        /// instead.
        /// </summary>
        private byte[] LoadStreamByteInternal(PackingOptions _category, string path)
        {
            if (this.IsPackingMode)
            {
                if (mContentPacker.ContainsKey(_category))
                {
                    return mContentPacker[_category].DeserializeGameDataStreamByte(path);
                }
                else
                {
                    Log.Instance.Info("[{0}] not found in packed data!", path);
                    return null;
                }
            }
            else
            {
                string file = BaseRoot + path;
                FileStream fileStream = null;
                if (FileExist(_category, path))
                {
                    fileStream = new System.IO.FileStream(file, FileMode.Open, FileAccess.Read);
                }

                if (fileStream == null)
                    return null;

                // Disposes the file after the copy, unlike LoadStreamInternal, which hands the
                // open stream to its caller.
                using (fileStream)
                {
                    byte[] returnByte = new byte[fileStream.Length];
                    fileStream.Read(returnByte, 0, (Int32)fileStream.Length);

                    return returnByte;
                }
            }
        }

        /// <summary>
        /// Takes option as given, with no Remap lookup. Without packing mode or without a packer
        /// for the category, the path is tested both as given and under BaseRoot; for example,
        /// "ui/a.xml" is true if either "ui/a.xml" or "Content/ui/a.xml" exists.
        /// </summary>
        public bool FileExist(PackingOptions option, string path)
        {
            if (this.IsPackingMode && mContentPacker.ContainsKey(option))
            {
                return mContentPacker[option].FileExist(path);
            }

            return File.Exists(path) || File.Exists(BaseRoot + path);
        }

        /// <summary>
        /// Loose mode lists only the top folder under BaseRoot plus path and removes BaseRoot from
        /// each result, giving content-relative paths. Packing mode returns the packer's list, or
        /// null when the category has no packer.
        /// </summary>
        public List<string> GetFiles(PackingOptions option, string path)
        {
            if (!this.IsPackingMode)
            {
                List<string> results = new List<string>();
                string[] files = Directory.GetFiles(BaseRoot + path);
                
                foreach (string file in files)
                {
                    results.Add(file.Replace(BaseRoot, ""));
                }

                return results;
            }
            else
            {
                if (mContentPacker.ContainsKey(option))
                {
                    return mContentPacker[option].GetFiles(path);
                }
                else
                    return null;
            }
        }

        public List<string> GetFiles(PackingOptions option, string path, string searchPattern)
        {
            if (!this.IsPackingMode)
            {
                List<string> results = new List<string>();
                // The pattern gets a leading "*" and subfolders are searched, so ".xml" matches
                // every file ending in .xml at any depth.
                string[] files = Directory.GetFiles(BaseRoot + path, "*" + searchPattern, SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    results.Add(file.Replace(BaseRoot, ""));
                }

                return results;
            }
            else
            {
                if (mContentPacker.ContainsKey(option))
                {
                    return mContentPacker[option].GetFiles(path, searchPattern);
                }
                else
                    return null;
            }
        }

        #endregion

        #region UI
        /// <summary>
        /// Load a UI Xml from the filesystem
        /// </summary>
        public Stream LoadUIStream(string xmlfilename)
        {
            // Prefixes "ui/" and loads through the UI category, so UI needs a Remap entry.
            return LoadStream(PackingOptions.UI, string.Format("ui/{0}", xmlfilename));
        }
        #endregion
        #region Get pathes
        public string GetPath(string format, params object[] args)
        {
            return GetPath(mDefaultCategory, format, args);
        }

        /// <summary>
        /// A category with a packer gets the formatted path as is, matching how the packed loaders
        /// take paths without BaseRoot. For example, GetPath(Default, "{0}.xml", "menu") yields
        /// "Content/menu.xml" when Default has no packer.
        /// </summary>
        public string GetPath(PackingOptions category, string format, params object[] args)
        {
            if (mContentPacker.ContainsKey(category))
            {
                return string.Format(format, args);
            }
            return string.Format("{0}{1}", BaseRoot, string.Format(format, args));
        }

        /// <summary>
        /// Like the other helpers below, this returns a path relative to BaseRoot and does not add
        /// it.
        /// </summary>
        public string GetTexturePath(string format, params object[] args)
        {
            return string.Format("renderable/{0}", string.Format(format, args));
        }

        public string GetDataPath(string format, params object[] args)
        {
            return string.Format("data/{0}", string.Format(format, args));
        }

        public string GetTexturePathRelative(string path)
        {
            return string.Format("renderable/{0}", path);
        }

        public string GetUIPathRelative(string path)
        {
            return string.Format("ui/{0}", path);
        }

        public string GetUITexPathRelative(string file)
        {
            return string.Format("ui/{0}", file);
        }

        /// <summary>
        /// Checks run in order. A name containing "menu" together with "arab" or "nav" comes back
        /// unchanged. Otherwise "Map_" goes under renderable/arab/, "MENU_" under renderable/nav/,
        /// and anything else under MaterialRoot. Matching is case-sensitive, so "map_x" becomes
        /// "renderable/material/map_x".
        /// </summary>
        public string GetMaterialPathRelative(string file)
        {
            if (file.Contains("arab")||file.Contains("nav"))
            {
                if (file.Contains("menu"))
                {
                    return file;
                }
            }

            if (file.Contains("Map_"))
            {
                return string.Format("renderable/arab/{0}",file);
            }

            if (file.Contains("MENU_"))
            {
                return string.Format("renderable/nav/{0}",file);
            }
         
            return string.Format("{0}{1}", MaterialRoot, file);
        }
        #endregion
    }
}
