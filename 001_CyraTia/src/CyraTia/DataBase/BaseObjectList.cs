/*
 * Holds a list of BaseObject rows and converts it to and from a compact binary block: a header
 * byte, the row count, then for each row its type name (blank when it repeats the previous row's
 * type) followed by the row's own data. The file, stream and ISerializable paths all wrap that
 * block in a ZipLib zip stream. A file may hold several blocks back to back, and ReadFromFile
 * reads them until the stream ends. Type names read back are resolved through a static cache
 * shared by all lists. The static WriteToFile pages query results straight to disk, and
 * ReadFromFile can save and discard each block as it arrives.
 */
namespace CyraTia.DataBase
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using ZipLib.Zip;

    [Serializable]
    public class BaseObjectList : List<BaseObject>, ISerializable
    {
        /// <summary>
        /// Shared by every list on every thread, hence the lock. It also caches null for names
        /// Type.GetType cannot resolve, so such a name fails the same way on later reads without
        /// another lookup.
        /// </summary>
        private static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        public BaseObjectList()
        {
        }

        /// <summary>
        /// Locking the list only excludes other code that locks the same instance; each row is
        /// reduced by its own CloneOnlyID.
        /// </summary>
        public BaseObjectList CloneOnlyID()
        {
            BaseObjectList list;
            lock (this)
            {
                list = new BaseObjectList();
                for (int i = 0; i < base.Count; i++)
                {
                    list.Add(base[i].CloneOnlyID());
                }
            }
            return list;
        }

        public BaseObjectList CloneOnlyModifed()
        {
            BaseObjectList list;
            lock (this)
            {
                list = new BaseObjectList();
                for (int i = 0; i < base.Count; i++)
                {
                    list.Add(base[i].CloneOnlyModifed());
                }
            }
            return list;
        }

        public static bool WriteToFile(string file_name, Query query, int page_size)
        {
            return WriteToFile(file_name, new Query[] { query }, page_size);
        }

        /// <summary>
        /// Writes every page of each query as its own block into one zip stream, and the blocks are
        /// later read back in a loop by ReadFromFile. A null page ends the current query early and
        /// moves on to the next one. page_size must be positive, because the page count divides by
        /// it.
        /// </summary>
        public static bool WriteToFile(string file_name, Query[] query_list, int page_size)
        {
            using (Stream stream = File.Open(file_name, FileMode.Create))
            {
                using (ZipOutputStream stream2 = new ZipOutputStream(stream))
                {
                    using (BinaryWriter writer = new BinaryWriter(stream2))
                    {
                        foreach (Query query in query_list)
                        {
                            int num4;
                            int count = 1;
                            for (int i = 0; i < count; i++)
                            {
                                BaseObjectList rows;
                                if (i == 0)
                                {
                                    rows = query.Run(i, page_size, out num4);
                                    // The first Run also returns the total row count, and the page
                                    // count is rounded up from it: 25 rows with page_size 10 give
                                    // (25 + 9) / 10 = 3 pages, indexes 0 to 2. With 0 rows the
                                    // count becomes 0, so only the first page is written.
                                    count = (num4 + page_size - 1) / page_size;
                                }
                                else
                                {
                                    rows = query.Run(i, page_size);
                                }
                                if (rows == null)
                                {
                                    break;
                                }
                                rows.Write(writer);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file, and the list is written as a single block.
        /// </summary>
        public bool WriteToFile(string file_name)
        {
            using (Stream stream = File.Open(file_name, FileMode.Create))
            {
                using (ZipOutputStream stream2 = new ZipOutputStream(stream))
                {
                    using (BinaryWriter writer = new BinaryWriter(stream2))
                    {
                        this.Write(writer);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one block. The zip stream and the writer are disposed before returning, so the
        /// compressed data is finished when the method ends.
        /// </summary>
        public bool WriteToFileStream(Stream stream)
        {
            using (ZipOutputStream stream2 = new ZipOutputStream(stream))
            {
                using (BinaryWriter writer = new BinaryWriter(stream2))
                {
                    this.Write(writer);
                }
            }
            return true;
        }

        public bool ReadFromFile(string file_name)
        {
            return this.ReadFromFile(file_name, false, false);
        }

        /// <summary>
        /// Rows are appended to this list block after block; without auto_save_and_clear all blocks
        /// pile up in memory. With it, every row is flagged, saved through SaveQuery and the list
        /// is cleared before the next block, so only one block is held at a time and the list ends
        /// empty. Rows already in the list before the call are saved along with the first block.
        /// </summary>
        public bool ReadFromFile(string file_name, bool auto_save_and_clear, bool reset_primary_key)
        {
            using (Stream stream = File.OpenRead(file_name))
            {
                using (ZipInputStream stream2 = new ZipInputStream(stream))
                {
                    using (BinaryReader reader = new BinaryReader(stream2))
                    {
                        while (true)
                        {
                            try
                            {
                                this.Read(reader);
                            }
                            catch (EndOfStreamException)
                            {
                                // A block cut short still leaves its fully read rows in the list,
                                // because Read adds each row only after reading it.
                                break;
                            }
                            if (auto_save_and_clear)
                            {
                                if (reset_primary_key)
                                {
                                    foreach (BaseObject current in this)
                                    {
                                        current.IsNew = true;
                                    }
                                }
                                else
                                {
                                    foreach (BaseObject item in this)
                                    {
                                        item.IsNewWithPrimaryKey = true;
                                    }
                                }
                                new SaveQuery().SaveRows(this);
                                this.Clear();
                            }
                        }
                    }
                }
            }
            return true;
        }

        public bool ReadFromFileStream(Stream stream)
        {
            using (ZipInputStream stream2 = new ZipInputStream(stream))
            {
                using (BinaryReader reader = new BinaryReader(stream2))
                {
                    // Reads exactly one block, unlike ReadFromFile, which keeps reading until the
                    // stream ends.
                    this.Read(reader);
                }
            }
            return true;
        }

        /// <summary>
        /// Per row the type FullName is written, or an empty string when it equals the previous
        /// row's name. Example: rows of types A, A, B write A, empty, B, each followed by that
        /// row's data.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            byte num = 0;
            writer.Write(num);
            writer.Write(base.Count);
            string str = "";
            for (int i = 0; i < base.Count; i++)
            {
                string fullName = base[i].GetType().FullName;
                if (str == fullName)
                {
                    writer.Write("");
                }
                else
                {
                    writer.Write(fullName);
                }
                str = fullName;
                base[i].Write(writer);
            }
        }

        /// <summary>
        /// Skips the header byte and appends the given number of rows to whatever the list already
        /// holds. An empty name reuses the previous row's type, so a block whose first name is
        /// empty has no type to reuse and throws.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            int num;
            reader.ReadByte();
            int capacity = reader.ReadInt32();
            string key = "";
            Type type2 = null;
            for (num = 0; num < capacity; num++)
            {
                string typeName = reader.ReadString();
                Type type3 = null;
                if (string.IsNullOrEmpty(typeName))
                {
                    typeName = key;
                    type3 = type2;
                }
                else if (!string.IsNullOrEmpty(typeName))
                {
                    lock (typeCache)
                    {
                        if (typeCache.ContainsKey(typeName))
                        {
                            type3 = typeCache[typeName];
                        }
                        else
                        {
                            // Write stores FullName without an assembly name, so Type.GetType
                            // finds only types in the calling assembly or mscorlib; any other type
                            // comes back null and is rejected below.
                            type3 = Type.GetType(typeName);
                            typeCache.Add(typeName, type3);
                        }
                    }
                }
                // Rejects unresolved names and types that are not BaseObject before
                // CreateInstance, which needs a public parameterless constructor on the row type.
                if ((type3 == null) || !typeof(BaseObject).IsAssignableFrom(type3))
                {
                    throw new InvalidDataException("Unexpected record type: " + typeName);
                }
                type2 = type3;
                key = typeName;
                BaseObject item = (BaseObject) Activator.CreateInstance(type3);
                item.Read(reader);
                base.Add(item);
            }
        }

        /// <summary>
        /// Sums each row's own GetSize; an empty list gives 0.
        /// </summary>
        public int GetSize()
        {
            int num2 = 0;
            for (int i = 0; i < base.Count; i++)
            {
                num2 += base[i].GetSize();
            }
            return num2;
        }

        /// <summary>
        /// Reverses GetObjectData: it takes the byte array stored under the same key, undoes the
        /// per-byte XOR, unzips the result and reads one block.
        /// </summary>
        protected BaseObjectList(SerializationInfo info, StreamingContext context)
        {
            byte[] buffer = (byte[]) info.GetValue("\x0596\x02b3", typeof(byte[]));
            for (int i = 0; i < buffer.Length; i++)
            {
                // XOR with 0xaf plus the index, truncated to a byte, is its own inverse, so this
                // loop matches the one in GetObjectData. Example: index 3 uses 0xb2, while index
                // 81 gives 0xaf + 81 = 256, which truncates to 0 and leaves that byte unchanged.
                buffer[i] = (byte) (buffer[i] ^ (0xaf + (byte) i));
            }
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                using (ZipInputStream stream2 = new ZipInputStream(stream))
                {
                    using (BinaryReader reader = new BinaryReader(stream2))
                    {
                        this.Read(reader);
                    }
                }
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipOutputStream stream2 = new ZipOutputStream(stream))
                {
                    using (BinaryWriter writer = new BinaryWriter(stream2))
                    {
                        this.Write(writer);
                    }
                }
                // The array is copied only after the writer and the zip stream are disposed, so
                // the compressed data in it is complete.
                byte[] buffer = stream.ToArray();
                for (int i = 0; i < buffer.Length; i++)
                {
                    buffer[i] = (byte) (buffer[i] ^ (0xaf + (byte) i));
                }
                info.AddValue("\x0596\x02b3", buffer);
            }
        }
    }
}
