/*
 * Tests that WindowDetectModule records window actions and appends them to an Avro file, once
 * through the DCSService registration and once directly. Each test works in its own folder under
 * the temp path, which Dispose deletes. Records are read back with the Avro generic reader through
 * their action and time fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avro.File;
using Avro.Generic;
using Ixtelin.Kel.Services.BigData;
using Xunit;

namespace Ixtelin.Tests
{
    public class WindowDetectModuleTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own GUID folder and
        /// tests share no files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(this._folder)) Directory.Delete(this._folder, true);
        }

        private static string[] ReadActions(string filePath)
        {
            using (var reader = DataFileReader<GenericRecord>.OpenReader(filePath))
            {
                return reader.NextEntries.Select(r => (string)r["action"]).ToArray();
            }
        }

        [Fact]
        public async Task SerializeAppendsTheRecordedEventsInOrder()
        {
            // Neither the folder nor its DCS subfolder exists yet, so the asserted success means
            // the write creates them.
            var filePath = Path.Combine(this._folder, "DCS", "WindowDetect.avro");
            DCSService.RegisterDetectModule(new WindowDetectModule(filePath));
            var module = DCSService.GetDetectModule<IWindowDetectModule>();
            var before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

            module.MaximumViaMainUI();
            module.NormalSizeViaMainUI();
            // The second write adds its one event after the two from the first write, so the file
            // holds three records in order, not only the last batch.
            Assert.True(await module.TrySerializeAvroDataToFileAsync());
            module.MaximumViaMainUI();
            Assert.True(await module.TrySerializeAvroDataToFileAsync());

            Assert.Equal(new[] { "Maximum", "NormalSize", "Maximum" }, ReadActions(filePath));
            using (var reader = DataFileReader<GenericRecord>.OpenReader(filePath))
            {
                // Times are Unix milliseconds, each expected within one minute after the test
                // began.
                Assert.All(reader.NextEntries, r => Assert.InRange((long)r["time"], before, before + 60000));
            }
        }

        [Fact]
        public async Task FailedWriteKeepsTheEventsForTheNextWrite()
        {
            Directory.CreateDirectory(this._folder);
            var blocker = Path.Combine(this._folder, "DCS");
            // A file named DCS sits where the folder must go, so neither the folder nor the file
            // can be created and the write fails.
            File.WriteAllText(blocker, "not a folder");
            var filePath = Path.Combine(blocker, "WindowDetect.avro");
            var module = new WindowDetectModule(filePath);

            module.MaximumViaMainUI();
            Assert.False(await module.TrySerializeAvroDataToFileAsync());

            File.Delete(blocker);
            // After the blocking file is removed, the retry writes the event kept from the failed
            // attempt, showing that a failed write does not drop recorded events.
            Assert.True(await module.TrySerializeAvroDataToFileAsync());
            Assert.Equal(new[] { "Maximum" }, ReadActions(filePath));
        }
    }
}
