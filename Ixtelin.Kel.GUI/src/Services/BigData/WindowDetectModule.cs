/*
 * Buffers the main window's maximize and normal-size actions as Avro records and appends them to a
 * container file on request. Record stamps each action with the current UTC time in Unix
 * milliseconds and adds it to an in-memory list. TrySerializeAvroDataToFileAsync writes that list
 * on a pool thread. Both lock the same list, so actions recorded during a write wait and go into
 * the next batch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avro;
using Avro.File;
using Avro.Generic;

namespace Ixtelin.Kel.Services.BigData
{
    /// <summary>
    /// Records the main window's size changes and keeps them as Avro records {action, time} in a
    /// container file.
    /// </summary>
    public class WindowDetectModule : IWindowDetectModule
    {
        /// <summary>
        /// Schema of every record, parsed once; OpenWriter puts it into a new file's header.
        /// </summary>
        private static readonly RecordSchema EventSchema = (RecordSchema)Schema.Parse(
            "{\"type\":\"record\",\"name\":\"WindowDetectEvent\",\"namespace\":\"Ixtelin.Kel.Services.BigData\"," +
            "\"fields\":[{\"name\":\"action\",\"type\":\"string\"},{\"name\":\"time\",\"type\":\"long\"}]}");

        private readonly string _filePath;
        private readonly List<GenericRecord> _events = new List<GenericRecord>();

        public WindowDetectModule(string filePath)
        {
            this._filePath = filePath;
        }

        public void MaximumViaMainUI()
        {
            this.Record("Maximum");
        }

        public void NormalSizeViaMainUI()
        {
            this.Record("NormalSize");
        }

        public Task<bool> TrySerializeAvroDataToFileAsync()
        {
            return Task.Run(() =>
            {
                lock (this._events)
                {
                    try
                    {
                        // Creates the folder tree if it is missing; an existing folder is left as
                        // it is.
                        Directory.CreateDirectory(Path.GetDirectoryName(this._filePath));
                        var datumWriter = new GenericDatumWriter<GenericRecord>(EventSchema);
                        // An existing file is appended to, keeping earlier batches; otherwise a
                        // new container is created.
                        using (var fileWriter = File.Exists(this._filePath)
                            ? DataFileWriter<GenericRecord>.OpenAppendWriter(datumWriter, this._filePath)
                            : DataFileWriter<GenericRecord>.OpenWriter(datumWriter, this._filePath))
                        {
                            this._events.ForEach(fileWriter.Append);
                        }

                        // Cleared only once the writer has been disposed without error; an IO or
                        // access failure returns false with the batch kept, and any other
                        // exception faults the returned task.
                        this._events.Clear();
                        return true;
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        // The events are kept for the next write.
                        return false;
                    }
                }
            });
        }

        private void Record(string action)
        {
            var record = new GenericRecord(EventSchema);
            record.Add("action", action);
            record.Add("time", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            lock (this._events)
            {
                this._events.Add(record);
            }
        }
    }
}
