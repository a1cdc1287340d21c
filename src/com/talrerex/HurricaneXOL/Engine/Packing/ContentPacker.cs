/*
 * Indexes named resources stored in pack streams and returns their bytes as streams, byte arrays
 * or deserialized XML. Each added pack is scanned once by CheckGameDataStream, which records every
 * entry's lowercased name, offset, size and encryption flag in one shared dictionary, with later
 * packs overriding earlier names. Lookups then seek into the entry's pack stream and decrypt when
 * flagged. In preload mode they copy from an in-memory cache filled at load time instead, and the
 * pack stream is closed. Lookups lock on the instance because entries share pack streams whose
 * read position each lookup moves.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace com.talrerex.HurricaneXOL.Engine.Packing
{
    /// <summary>
    /// 游戏资源解包类
    /// </summary>
    public class ContentPacker
    {
        /// <summary>
        /// Created when the type is first used; the constructor stays public, so separate instances
        /// with their own index can also exist.
        /// </summary>
        private static ContentPacker instance = new ContentPacker();
        /// <summary>
        /// Maps a lowercased resource path to its entry; after EnableWinSlash it also holds
        /// backslash aliases.
        /// </summary>
        Dictionary<string, GameDataPackInfo> packDataInfo = new Dictionary<string, GameDataPackInfo>();
        /// <summary>
        /// Every stream given to AddDataStream, kept so CloseGameDataPack can close them all.
        /// </summary>
        List<Stream> packStreams = new List<Stream>();
        Dictionary<string, MemoryStream> contentFiles = new Dictionary<string, MemoryStream>();
        /// <summary>
        /// Replaced on each AddDataStream and used for every later decryption.
        /// </summary>
        DataEncrypt des;
        string contentFile;

        /// <summary>
        /// 加载资源时的附加物理文件路径
        /// </summary>
        public string ContentFile
        {
            get { return contentFile; }
            set { contentFile = value; }
        }

        bool isPreLoad = false;

        /// <summary>
        /// 是否启用预加载(把所有的资源预先全部加载到缓存中)
        /// </summary>
        public bool IsPreLoad
        {
            get { return isPreLoad; }
            set { isPreLoad = value; }
        }
        /// <summary>
        /// 单件解包实例
        /// </summary>
        public static ContentPacker Instance
        {
            get { return instance; }
        }

        public ContentPacker()
        { }


        /// <summary>
        /// 打开反斜杠开关 - XNA 自带的资源管理器使用 正斜杠 '/', 而.Net Framework 自带下的API使用的是反斜杠 '\' 这里根据需要转换
        /// </summary>
        public void EnableWinSlash()
        {
            // Aliases are collected first because adding keys to packDataInfo while enumerating
            // its Keys would throw. Example: "ui/menu.xml" gains the alias "ui\menu.xml", and each
            // alias holds its own copy of the entry struct.
            Dictionary<string, string> newPackDataInfo = new Dictionary<string, string>();
            foreach (string key in packDataInfo.Keys)
            {
                string newKey = key.Replace("/", @"\");
                if (!newPackDataInfo.ContainsKey(key)) newPackDataInfo[key] = newKey;
            }

            foreach (string key in newPackDataInfo.Keys)
            {
                // Keys without forward slashes map to themselves and are skipped here, as are
                // aliases already present.
                if (!packDataInfo.ContainsKey(newPackDataInfo[key]))
                {
                    packDataInfo.Add(newPackDataInfo[key], packDataInfo[key]);
                }
            }

        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool FileExist(string path)
        {
            // Keys are lowercase, so the path is lowered for both tries; the second try turns
            // backslashes into forward slashes.
            if (packDataInfo.ContainsKey(path.ToLower())) return true;
            path = path.Replace('\\', '/');
            return packDataInfo.ContainsKey(path.ToLower());
        }

        /// <summary>
        /// 获取指定目录下的所有文件名称
        /// </summary>
        /// <param name="pathname">目录名称</param>
        /// <returns>目录下的所有文件路径</returns>
        public List<string> GetFiles(string pathname)
        {
            List<string> ret = new List<string>();
            // Matching is a substring test anywhere in the path, not a directory prefix: "ui" also
            // matches "gui/a.png".
            foreach (string path in packDataInfo.Keys)
            {
                if (path.Contains(pathname.ToLower())) ret.Add(path);
            }
            return ret;
        }

        /// <summary>
        /// 获取指定目录下的所有文件名称(根据指定关键字搜索)
        /// </summary>
        /// <param name="pathname">目录名称</param>
        /// <param name="searchPattern">关键字</param>
        /// <returns>目录下的所有文件路径</returns>
        public List<string> GetFiles(string pathname, string searchPattern)
        {
            List<string> ret = new List<string>();
            foreach (string path in packDataInfo.Keys)
            {
                // Only '*' characters are dropped from the pattern, so "*.xml" becomes the
                // substring ".xml"; the pattern is compared as given while the keys are lowercase.
                if (path.Contains(pathname.ToLower()) && path.Contains(searchPattern.Replace("*", "")))
                    ret.Add(path);
            }
            return ret;
        }

        /// <summary>
        /// 将指定的压缩包加入到资源管理器当中
        /// </summary>
        /// <param name="filename">压缩包路径名</param>
        /// <param name="preload">是否需要把压缩包所有资源预先加载</param>
        /// <param name="willbeRemove">是否要过会需要移除</param>
        public void AddDataStream(string filename, bool preload, bool willbeRemove)
        {
            // Set before scanning because CheckGameDataStream reads IsPreLoad; the flag is shared,
            // so it also decides how entries from earlier packs are served afterwards.
            isPreLoad = preload;
            Stream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
            // A new DataEncrypt instance is created on every added pack and shared for all
            // decryption, preloading included.
            des = new DataEncrypt();
            // The scan fills the shared dictionary in place and returns it, or its preloaded
            // replacement, so this assignment keeps the field on the current index.
            packDataInfo = CheckGameDataStream(stream, willbeRemove);
            // In preload mode the scan has already closed this stream.
            packStreams.Add(stream);
        }

        /// <summary>
        /// 将指定的压缩包加入到资源管理器当中
        /// </summary>
        /// <param name="datastream">压缩包流数据</param>
        /// <param name="preload">是否需要把压缩包所有资源预先加载</param>
        /// <param name="willbeRemove">是否要过会需要移除</param>
        public void AddDataStream(Stream datastream, bool preload, bool willbeRemove)
        {
            isPreLoad = preload;
            des = new DataEncrypt();
            packDataInfo = CheckGameDataStream(datastream, willbeRemove);
            packStreams.Add(datastream);
        }

        /// <summary>
        /// 清楚已经标记了可以移除的资源
        /// </summary>
        public void CleanNeedRemoveFile()
        {
        }

        /// <summary>
        /// 检测指定的压缩流并加载相关需要的数据资源
        /// </summary>
        /// <param name="datastream">压缩流数据</param>
        /// <param name="willbeRemove">是否要过会移除</param>
        /// <returns></returns>
        public Dictionary<string, GameDataPackInfo> CheckGameDataStream(Stream datastream, bool willbeRemove)
        {
            //指针向后偏移7个字节
            datastream.Seek(7, SeekOrigin.Current);
            BinaryReader br = new BinaryReader(datastream);
            // After the skipped header bytes comes a 32-bit entry count; a count of zero or less
            // adds no entries.
            int num = br.ReadInt32();
            // 先返回当前的数据资源
            Dictionary<string, GameDataPackInfo> ret = packDataInfo;

            //读取该压缩包的资源信息 - 包括：资源路径 资源偏移量 资源大小 是否加密等信息
            for (int i = 0; i < num; i++)
            {
                GameDataPackInfo gameinfo = new GameDataPackInfo();
                // Each entry is a length-prefixed string, a bool, then two 32-bit ints for offset
                // and size, in that order.
                string name = br.ReadString();

                // Names are lowercased so lookups, which lower the query, ignore case.
                gameinfo.name = name.ToLower();
                gameinfo.encrypt = br.ReadBoolean();
                gameinfo.offset = br.ReadInt32();
                gameinfo.size = br.ReadInt32();
                // Each entry remembers its own pack stream, so entries from several packs coexist
                // in one index.
                gameinfo.sourceBigStream = datastream;
                gameinfo.willBeRemove = willbeRemove;


                //覆盖已经存在的资源信息
                if (packDataInfo.ContainsKey(gameinfo.name)) packDataInfo.Remove(gameinfo.name);

                //加入到资源信息中
                packDataInfo.Add(gameinfo.name, gameinfo);
            }

            // 是否把所有压缩包的资源全部预先加载
            if (IsPreLoad)
            {
                //全部加载的话，资源数据将会保存到另外一份Dictionary当中
                Dictionary<string, GameDataPackInfo> initpackDataInfo = new Dictionary<string, GameDataPackInfo>();

                //读取每个资源
                foreach (string filename in packDataInfo.Keys)
                {
                    // Preloading reads every indexed entry that is not cached yet from the pack
                    // stream it came from. offset is taken from the start of that stream.
                    GameDataPackInfo gameinfo = packDataInfo[filename];
                    // Entries cached by an earlier preload keep their memory stream; all others,
                    // including entries from earlier packs added without preload, are read now
                    // from their own pack stream.
                    if (gameinfo.stream != null) { initpackDataInfo.Add(filename, gameinfo); continue; }
                    byte[] data = new byte[gameinfo.size];

                    //缓存到内存中
                    gameinfo.sourceBigStream.Seek(gameinfo.offset, SeekOrigin.Begin);
                    // Preloaded bytes are decrypted when the entry's flag is set.
                    gameinfo.sourceBigStream.Read(data, 0, gameinfo.size);
                    if (gameinfo.encrypt) data = des.Decrypto(data);
                    MemoryStream memorystream = new MemoryStream(data);
                    // gameinfo is a struct copy, so the cached stream takes effect only through
                    // the new dictionary built here.
                    gameinfo.stream = memorystream;
                    ///记录到资源Dictionary中
                    initpackDataInfo.Add(filename, gameinfo);
                }

                //替换当前的资源Dictionary
                packDataInfo = initpackDataInfo;
                // ret now refers to the new dictionary, which AddDataStream stores back into
                // packDataInfo.
                ret = packDataInfo;

                //关闭文件
                datastream.Close();
                // In preload mode lookups read only the cached memory streams, so the pack stream
                // is closed once every entry is cached.
                datastream.Dispose();
            }

            //返回之前的相关资源数据
            return ret;
        }

        /// <summary>
        /// 加载资源时加入附加的物理文件
        /// </summary>
        public void AddContentFile()
        {
        }

        /// <summary>
        /// 关闭游戏所有压缩包资源
        /// </summary>
        public void CloseGameDataPack()
        {
            // Only the streams are closed; the index keeps its entries, and preloaded entries keep
            // serving from memory.
            foreach (Stream stream in packStreams)
                stream.Close();
            packStreams.Clear();
        }

        /// <summary>
        /// 反序列化一个引擎的游戏数据文件为一个C#对象
        /// </summary>
        public T DeserializeGameData<T>(string filename) where T : class
        {
            // The XML is read from the entry's decrypted bytes; the cast yields null when the
            // result is not a T.
            System.Xml.Serialization.XmlSerializer de = new System.Xml.Serialization.XmlSerializer(typeof(T));
            T ret = de.Deserialize(DeserializeGameDataStream(filename)) as T;
            return ret;
        }
        /// <summary>
        /// 反序列化引擎游戏数据文件为XML数据内容
        /// </summary>
        public System.Xml.XmlDocument DeserializeGameDataXml(string filename)
        {
            System.Xml.XmlDocument ret = new System.Xml.XmlDocument();
            ret.Load(DeserializeGameDataStream(filename));
            return ret;
        }
        /// <summary>
        /// 获取一个游戏资源文件的数据流
        /// </summary>
        public Stream DeserializeGameDataStream(string filename)
        {
            GameDataPackInfo gameDataPackInfo;
            Stream datastream;
            // Locked because a lookup seeks and then reads a pack stream shared by many entries,
            // and interleaved lookups would move each other's position.
            lock (this)
            {
                // Lookup order: the lowercased name as given, then with backslashes replaced by
                // forward slashes; null when neither is present.
                if (packDataInfo.TryGetValue(filename.ToLower(), out gameDataPackInfo))
                {
                    // In preload mode every caller gets its own MemoryStream over a copy of the
                    // cached data.
                    datastream = GetGameInfoStream(ref gameDataPackInfo, gameDataPackInfo.sourceBigStream, isPreLoad, des);
                }
                else
                {
                    filename = filename.Replace('\\', '/');
                    if (packDataInfo.TryGetValue(filename.ToLower(), out gameDataPackInfo))
                    {
                        datastream = GetGameInfoStream(ref gameDataPackInfo, gameDataPackInfo.sourceBigStream, isPreLoad, des);
                    }
                    else
                    {
                        datastream = null;
                    }
                }
            }
            return datastream;
        }
        /// <summary>
        /// 获取一个游戏资源文件的二进制数据内容
        /// </summary>
        public byte[] DeserializeGameDataStreamByte(string filename)
        {
            GameDataPackInfo gameDataPackInfo;
            byte[] datastreambyte;
            lock (this)
            {
                // Same two-step lookup as DeserializeGameDataStream, returning bytes instead of a
                // stream.
                if (packDataInfo.TryGetValue(filename.ToLower(), out gameDataPackInfo))
                {
                    datastreambyte = GetGameInfoStreamByte(ref gameDataPackInfo, gameDataPackInfo.sourceBigStream, isPreLoad, des);
                }
                else
                {
                    filename = filename.Replace('\\', '/');
                    if (packDataInfo.TryGetValue(filename.ToLower(), out gameDataPackInfo))
                    {
                        datastreambyte = GetGameInfoStreamByte(ref gameDataPackInfo, gameDataPackInfo.sourceBigStream, isPreLoad, des);
                    }
                    else
                    {
                        datastreambyte = null;
                    }
                }
            }
            return datastreambyte;
        }
        /// <summary>
        /// 获取资源文件的缓存数据
        /// </summary>
        /// <param name="packInfo">资源压缩包</param>
        /// <param name="gameDataStream">游戏缓存数据流</param>
        /// <param name="IsPreload">是否预加载游戏资源</param>
        /// <param name="de">数据解密对象</param>
        public static Stream GetGameInfoStream(ref GameDataPackInfo packInfo, Stream gameDataStream, bool IsPreload, DataEncrypt de)
        {
            if (IsPreload)
            {
                // ToArray copies the cached bytes, so each caller's stream has its own position
                // and cannot disturb the cache.
                return new MemoryStream((packInfo.stream as MemoryStream).ToArray());
            }
            // Callers pass packInfo.sourceBigStream as gameDataStream, so the seek and the read
            // act on one stream, taking size bytes from offset.
            packInfo.sourceBigStream.Seek(packInfo.offset, SeekOrigin.Begin);
            byte[] buffer = new byte[packInfo.size];
            gameDataStream.Read(buffer, 0, packInfo.size);
            // Encrypted entries are decrypted with the shared DataEncrypt; the returned stream
            // starts at position 0 either way.
            if (packInfo.encrypt)
            {
                byte[] decryptoBuffer = de.Decrypto(buffer);
                return new MemoryStream(decryptoBuffer);
            }
            MemoryStream s = new MemoryStream(buffer);
            return s;
        }
        /// <summary>
        /// 获取资源文件的字节流
        /// </summary>
        /// <param name="packInfo">资源压缩包</param>
        /// <param name="gameDataStream">游戏缓存数据流</param>
        /// <param name="IsPreload">是否预加载游戏资源</param>
        /// <param name="de">数据解密对象</param>
        public static byte[] GetGameInfoStreamByte(ref GameDataPackInfo packInfo, Stream gameDataStream, bool IsPreload, DataEncrypt de)
        {
            if (IsPreload)
            {
                return (packInfo.stream as MemoryStream).GetBuffer();
            }
            // Same seek, read and decrypt path as GetGameInfoStream, without wrapping the result
            // in a stream.
            packInfo.sourceBigStream.Seek(packInfo.offset, SeekOrigin.Begin);
            byte[] buffer = new byte[packInfo.size];
            gameDataStream.Read(buffer, 0, packInfo.size);
            if (packInfo.encrypt)
            {
                byte[] decryptoBuffer = de.Decrypto(buffer);
                return decryptoBuffer;
            }
            return buffer;
        }
        /// <summary>
        /// 游戏资源压缩包信息
        /// </summary>
        public struct GameDataPackInfo
        {
            /// <summary>
            /// 文件资源名称（路径）
            /// </summary>
            public string name;

            /// <summary>
            /// 资源是否加密
            /// </summary>
            public bool encrypt;

            /// <summary>
            /// 资源存储的偏移量
            /// </summary>
            public int offset;

            /// <summary>
            /// 资源数据大小
            /// </summary>
            public int size;

            /// <summary>
            /// 资源压缩包文件流
            /// </summary>
            public Stream sourceBigStream;

            /// <summary>
            /// 非压缩包内存流数据
            /// </summary>
            public Stream stream;

            /// <summary>
            /// 是否会被移除
            /// </summary>
            public bool willBeRemove;
        }
    }
}
