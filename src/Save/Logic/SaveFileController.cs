/*
 * Reads and writes save files on disk; each public entry point queues its work as a task on the
 * given dispatcher and hands the result to a callback. A file holds a serialized SaveFileData,
 * optionally GZip-compressed, followed by a four-byte index into the definition's format list that
 * tells the reader how to decode it. The usual cycle is StartOperating, which loads the file into
 * an OperatingFileData, then the caller filling its OverwrittenRegisters, then FinishOperating,
 * which merges them over the loaded registers and writes the file back.
 */
using System;
using System.Buffers;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using ElleLia.Core.Save.Data;
using UnityEngine;
using Sirenix.Serialization;
using System.Linq;

namespace ElleLia.Core.Save.Logic
{
    internal static class SaveFileController
    {
        /// <summary>
        /// Root prefixed to every path GetFilepath builds; it is read when each task runs, so
        /// changing it affects tasks still queued.
        /// </summary>
        public static string OperatingDirectory {
            get;
            set; 
        }

        public static void CheckIsUpToDate(SaveAsyncTaskDispatcher p_asyncDispatcher, SaveFileDefinitionSO p_fileDefinition, SaveElementsDatabaseSO p_saveElementsDatabase, Action<SaveFileStatus> p_callback = null, string p_overrideFilename = null)
        {
            p_asyncDispatcher.AddTask(new AsyncTask<SaveFileStatus>(() =>
            {
                return CheckIsUpToDateTask(p_fileDefinition, p_saveElementsDatabase, p_overrideFilename);
            }, p_callback));
        }

        /// <summary>
        /// p_force is passed to UpgradeData as its reset flag: registers that can't be converted
        /// are reset to fresh data instead of failing the task.
        /// </summary>
        public static void UpgradeFile(SaveAsyncTaskDispatcher p_asyncDispatcher, SaveFileDefinitionSO p_fileDefinition, SaveElementsDatabaseSO p_saveElementsDatabase, bool p_force, Action p_callback = null, string p_overrideFilename = null)
        {
            p_asyncDispatcher.AddTask(new AsyncTask(() =>
            {
                UpgradeFileTask(p_fileDefinition, p_saveElementsDatabase, p_force, p_overrideFilename);
            }, p_callback));
        }

        public static void StartOperating(SaveAsyncTaskDispatcher p_asyncDispatcher, SaveFileDefinitionSO p_fileDefinition, Action<OperatingFileData> p_callback = null, string p_overrideFilename = null)
        {
            p_asyncDispatcher.AddTask(new AsyncTask<OperatingFileData>(() =>
            {
                return StartOperatingTask(p_fileDefinition, p_overrideFilename);
            }, p_callback));
        }

        public static void FinishOperating(SaveAsyncTaskDispatcher p_asyncDispatcher, SaveFileDefinitionSO p_fileDefinition, SaveElementsDatabaseSO p_saveElementsDatabase, OperatingFileData p_data, Action p_postCallback = null, string p_overrideFilename = null, Action p_failedCallback = null)
        {
            p_asyncDispatcher.AddTask(new AsyncTask(() =>
            {
                if (p_data.ReadFailed)
                {
                    throw new Exception($"Failed to read the file \"{p_data.Filename}\", so it is not written over!");
                }

                // The metadata tree comes from the loaded file, so registers whose file guid is
                // not in that tree are dropped before the pending ones are merged in.
                WriteToFileTask(p_data.FileData, p_data.FileData.BaseElementMetadata, p_data.OverwrittenRegisters, p_fileDefinition, p_saveElementsDatabase, p_overrideFilename);
            }, p_postCallback, p_failedCallback));
        }

        /// <summary>
        /// A missing or empty file gives fresh data; an existing file that can't be read gives null.
        /// </summary>
        private static SaveFileData LoadData(SaveFileDefinitionSO p_fileDefinition, string p_overrideFilename = null)
        {
            string path = GetFilepath(p_fileDefinition, p_overrideFilename);
            // A missing file is not an error: the caller gets fresh data, and a later write
            // creates the file.
            if (!File.Exists(path))
            {
                Debug.LogWarning($"File at \"{path}\" doesnt exist, the new one will be create!");
                return new SaveFileData();
            }

            try
            {
                byte[] rawData = File.ReadAllBytes(path);
                if(rawData.Length == 0)
                {
                    Debug.LogWarning($"File at \"{path}\" was empty!");
                    return new SaveFileData();
                }

                // The last four bytes are the format index, not payload; a file of one to three
                // bytes makes this size negative, which throws and is caught below as a failed
                // read.
                byte[] data = new byte[rawData.Length - 4];
                System.Array.Copy(rawData, data, data.Length);
                // Read with the same BitConverter byte order WriteToFileTask used; an index
                // outside Formats throws and also ends in a null result.
                int index = BitConverter.ToInt32(rawData, rawData.Length - 4);
                // The trailer sits outside the compressed part, so the format, and with it whether
                // to decompress, is known before touching the payload.
                if (p_fileDefinition.Formats[index].Compression)
                {
                    data = Decompress(data);
                }

                SaveFileData file = SerializationUtility.DeserializeValue<SaveFileData>(data, p_fileDefinition.Formats[index].DataFormat);
                if(file == null)
                {
                    Debug.LogError($"Data in File at \"{path}\" is somehow null :?");
                    return null;
                }

                return file;
            }
            catch (Exception e)
            {
                // Null, not fresh data, marks an existing file as unreadable so callers can refuse
                // to overwrite it.
                Debug.LogError("Caught error while loading data from file!\n");
                Debug.LogException(e);
                return null;
            }
        }

        private static SaveFileStatus CheckIsUpToDateTask(SaveFileDefinitionSO p_fileDefinition, SaveElementsDatabaseSO p_saveElementsDatabase, string p_overrideFilename = null)
        {
            SaveFileData data = LoadData(p_fileDefinition, p_overrideFilename);
            // A failed load or a file without base metadata reports FAILED before any version
            // check.
            if(data?.BaseElementMetadata == null)
            {
                return SaveFileStatus.FAILED;
            }

            // Up-to-date is tested first, since CanUpgradeData also accepts data that needs no
            // conversion at all.
            if (SaveFileDataUtility.IsDataUpToDate(data.BaseElementMetadata, p_saveElementsDatabase))
            {
                return SaveFileStatus.UP_TO_DATE;
            }
            else if(SaveFileDataUtility.CanUpgradeData(data.BaseElementMetadata, p_saveElementsDatabase))
            {
                return SaveFileStatus.TO_UPGRADE;
            }

            return SaveFileStatus.NOT_UPGRADABLE;
        }

        private static void WriteToFileTask(SaveFileData p_saveFileData, SaveElementMetadata p_baseElementMetadata, List<RegisterController> p_overwrittenRegisters, SaveFileDefinitionSO p_fileDefinition, SaveElementsDatabaseSO p_elementsDatabase, string p_overrideFilename = null)
        {
            SaveFileDataUtility.RemoveUnusedRegisters(p_saveFileData, p_baseElementMetadata, p_elementsDatabase);

            // ToDictionary throws if two stored registers share a file guid; the indexer below
            // then adds new guids or replaces existing ones, with later list entries winning.
            Dictionary<Guid, RegisterData> registersData = p_saveFileData.RegistersData.ToDictionary(x => x.FileElementGuid);
            for (int i = 0; i < p_overwrittenRegisters.Count; i++)
            {
                registersData[p_overwrittenRegisters[i].Guid] = p_overwrittenRegisters[i].Data;
            }

            SaveFileData fileData = new SaveFileData(DateTime.Now.Ticks, registersData.Values.ToArray(), p_baseElementMetadata);
            byte[] data = SerializationUtility.SerializeValue(fileData, p_fileDefinition.CurrentFormat.DataFormat);

            // The index recorded is always the last format's, while payload settings come from
            // CurrentFormat, so reading back depends on CurrentFormat being that last entry; with
            // three formats the trailer holds 2.
            byte[] indexData = BitConverter.GetBytes(p_fileDefinition.Formats.Count - 1);
            if (p_fileDefinition.CurrentFormat.Compression)
            {
                data = Compress(data);
            }

            // Growing by four and copying into the final four bytes keeps the payload intact ahead
            // of the index.
            System.Array.Resize(ref data, data.Length + 4);
            indexData.CopyTo(data, data.Length - 4);

            // WriteAllBytes replaces any existing file in full; the parent folder exists because
            // GetFilepath creates it.
            File.WriteAllBytes(GetFilepath(p_fileDefinition, p_overrideFilename), data);
        }

        private static OperatingFileData StartOperatingTask(SaveFileDefinitionSO p_fileDefinition, string p_overrideFilename = null)
        {
            // An unreadable file gives fresh data to walk, and FinishOperating then fails instead of
            // writing it over the file.
            SaveFileData data = LoadData(p_fileDefinition, p_overrideFilename);
            bool readFailed = data == null;
            data ??= new SaveFileData();
            // Built with the indexer, so duplicate file guids keep the last entry instead of
            // throwing as ToDictionary does when writing.
            Dictionary<Guid, RegisterData> registersDict = new Dictionary<Guid, RegisterData>(data.RegistersData.Length);
            for(int i = 0; i < data.RegistersData.Length; i++)
            {
                registersDict[data.RegistersData[i].FileElementGuid] = data.RegistersData[i];
            }

            // The override when non-empty, otherwise the definition's Filename.
            string filename = string.IsNullOrEmpty(p_overrideFilename) ? p_fileDefinition.Filename : p_overrideFilename;
            return new OperatingFileData(p_fileDefinition, filename, data, registersDict, readFailed);
        }

        private static void UpgradeFileTask(SaveFileDefinitionSO p_fileDefinition, SaveElementsDatabaseSO p_saveElementsDatabase, bool p_force, string p_overrideFilename = null)
        {
            // Unlike StartOperating, an unreadable file fails the task at once; a missing one is
            // upgraded from fresh data.
            SaveFileData data = LoadData(p_fileDefinition, p_overrideFilename) ?? throw new Exception("Failed to read the file, so it is not upgraded!");
            SaveFileDataUtility.UpgradeData(data, p_saveElementsDatabase, p_force);
            // No registers are pending, so the write only prunes and saves what UpgradeData
            // produced.
            WriteToFileTask(data, data.BaseElementMetadata, new (), p_fileDefinition, p_saveElementsDatabase, p_overrideFilename);
        }

        private static byte[] Compress(byte[] p_data)
        {
            using (MemoryStream compressedDataStream = new MemoryStream())
            {
                // leaveOpen keeps the memory stream usable after the GZip stream is disposed; that
                // disposal writes the GZip footer, so ToArray must come after it.
                using (GZipStream gzipStream = new GZipStream(compressedDataStream, CompressionMode.Compress, true))
                {
                    gzipStream.Write(p_data, 0, p_data.Length);
                }
                return compressedDataStream.ToArray();
            }
        }

        private static byte[] Decompress(byte[] p_data)
        {
            using (MemoryStream dataStream = new MemoryStream(p_data))
            {
                using (GZipStream gzipStream = new GZipStream(dataStream, CompressionMode.Decompress))
                {
                    using (MemoryStream decompressedDataStream = new MemoryStream())
                    {
                        gzipStream.CopyTo(decompressedDataStream);
                        return decompressedDataStream.ToArray();
                    }
                }
            }
        }

        public static string GetFilepath(SaveFileDefinitionSO p_fileDefinition, string p_overrideFilename = null)
        {
            string path = Path.Join(OperatingDirectory, p_fileDefinition.Filepath);
            // An override replaces the definition's Filepath with Directory, the override name and
            // FileExtension under the same root.
            if (!string.IsNullOrEmpty(p_overrideFilename))
            {
                path = Path.Join(OperatingDirectory, p_fileDefinition.Directory, p_overrideFilename + p_fileDefinition.FileExtension);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path)); // Fix for only files inside our directory create, there are problems if file is inside a folder withaddional folder structure

            return path;
        }

        public class OperatingFileData
        {
            public string Filename { 
                get; 
            }

            public SaveFileDefinitionSO Definition {
                get;
            }

            public SaveFileData FileData { 
                get; 
            }

            /// <summary>
            /// Registers the caller changed; FinishOperating writes each one's Data over the stored
            /// entry with the same file guid, adding it when absent.
            /// </summary>
            public List<RegisterController> OverwrittenRegisters { 
                get; 
            }

            public Dictionary<Guid, RegisterData> RegistersData { 
                get;
            }

            /// <summary>
            /// True when the existing file couldn't be read, so FileData is fresh and not the file's.
            /// </summary>
            public bool ReadFailed {
                get;
            }

            public OperatingFileData(SaveFileDefinitionSO p_definition, string p_filename, SaveFileData p_fileData, Dictionary<Guid, RegisterData> p_registersData, bool p_readFailed)
            {
                Filename = p_filename;
                Definition = p_definition;
                FileData = p_fileData;
                OverwrittenRegisters = new List<RegisterController>(4096);
                RegistersData = p_registersData;
                ReadFailed = p_readFailed;
            }
        }
    }
}
