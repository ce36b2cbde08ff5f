/*
 * Seven xUnit facts on the ElreVel helper library: unit conversions, enum listing and
 * descriptions, the undo list, copying a file into a folder, syncing a list by key, the autosave
 * timer and byte swapping. Each test builds its own objects; the file test writes into a fresh
 * folder under the temp path.
 */
using System;
using System.IO;
using System.Linq;
using ElreVel;
using ElreVel.Collections;
using ElreVel.FileSystem;
using ElreVel.TorlafenCollections;
using ElreVel.Units;
using ElreVel.Utilities;
using Xunit;

namespace PrintHub.Tests
{
    public class ElreVelTests
    {
        private enum Sample
        {
            [System.ComponentModel.Description("First one")] First,
            Second
        }

        public class Label
        {
            public string Name { get; set; }
        }

        [Fact]
        public void UnitConversionsGoBothWays()
        {
            // 25.4 mm is one inch, which is 300 pixels at 300 dpi; in the next line, 150 pixels at
            // 300 dpi is half an inch, or 12.7 mm.
            Assert.Equal(300, UnitConversions.GetPixelConversion(Measurement.Millimeters, Measurement.Pixels)(25.4, 300));
            Assert.Equal(12.7, UnitConversions.GetPixelConversion(Measurement.Pixels, Measurement.Millimeters)(150, 300), 6);
            Assert.Equal(0.5, UnitConversions.GetPixelConversion(Measurement.Pixels, Measurement.Inches)(100, 200));
            // 0.5 inch at 201 dpi is 100.5 pixels, and the expected 100 fixes how a half-pixel
            // result is rounded.
            Assert.Equal(100, UnitConversions.GetPixelConversion(Measurement.Inches, Measurement.Pixels)(0.5, 201));
            Assert.Equal(50.8, UnitConversions.GetStandardConversion(Measurement.Inches, Measurement.Millimeters)(2), 6);
            Assert.Equal(1, UnitConversions.GetStandardConversion(Measurement.Millimeters, Measurement.Inches)(25.4), 6);
            // A pixel value passed to the standard conversion comes back unchanged.
            Assert.Equal(7, UnitConversions.GetStandardConversion(Measurement.Pixels, Measurement.Inches)(7));
        }

        [Fact]
        public void EnumUtilListsMembersAndDescriptions()
        {
            // Also fixes the order: Down is listed before Up.
            Assert.Equal(new[] { MoveDirection.Down, MoveDirection.Up }, EnumUtil.ToList<MoveDirection>());
            Assert.Equal(8, EnumUtil.ToEnumerable<AvailColors>().Count());
            Assert.Equal("First one", EnumUtil.GetEnumDescription(Sample.First));
            // A member without a Description attribute gives its own name.
            Assert.Equal("Second", EnumUtil.GetEnumDescription(Sample.Second));
            // A type argument that is not an enum must throw ArgumentException.
            Assert.Throws<ArgumentException>(() => EnumUtil.ToList<int>());
        }

        [Fact]
        public void UndoReturnsEarlierCopies()
        {
            var undo = new UndoList<Label>();
            var label = new Label { Name = "one" };
            // Rebase records the starting state; the later Push stores the changed label.
            undo.Rebase(label);
            label.Name = "two";
            undo.Push(label);
            Assert.True(undo.CanUndo);

            // Pop gives the earlier state as a different object, so the list keeps copies rather
            // than the live label.
            var earlier = undo.Pop();
            Assert.Equal("one", earlier.Name);
            Assert.NotSame(label, earlier);
            Assert.False(undo.CanUndo);
        }

        [Fact]
        public void FileManagerCopiesIntoAFolderOnce()
        {
            var dir = Path.Combine(Path.GetTempPath(), "printhub-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(source, "label");

            // The returned path is read back, and the source must still exist afterwards.
            var copied = FileManager.MoveFileToDirectory(dir, source);
            Assert.Equal("label", File.ReadAllText(copied));
            Assert.True(File.Exists(source));
            // xUnit's Throws requires the exact type, so copying the same file into the folder
            // again must throw Exception itself, not a subclass.
            Assert.Throws<Exception>(() => FileManager.MoveFileToDirectory(dir, source));
            // A folder that does not exist must give DirectoryNotFoundException.
            Assert.Throws<DirectoryNotFoundException>(() => FileManager.MoveFileToDirectory(dir + "-missing", source));
        }

        [Fact]
        public void CopyChangesAddsNewKeepsExistingAndRemovesGone()
        {
            var list = new SynchronizedList<Label>();
            // Items are matched by Name: the second call removes "a", adds "c" and must keep the
            // same "b" object at index 0.
            list.CopyChanges(new[] { "a", "b" }, s => new Label { Name = s }, l => l.Name);
            var kept = list.Single(l => l.Name == "b");

            list.CopyChanges(new[] { "b", "c" }, s => new Label { Name = s }, l => l.Name);

            Assert.Equal(new[] { "b", "c" }, list.Select(l => l.Name));
            Assert.Same(kept, list[0]);
        }

        private class Document : ISave
        {
            public int Saves;
            public void Save() => Saves++;
        }

        [Fact]
        public void AutosaveSavesTheSaveObjectWhenTheTimerFires()
        {
            var document = new Document();
            var autosave = new AutosaveTimer();
            autosave.UpdateSaveObject(document);
            // The minute between saves is shortened for the test.
            ((System.Timers.Timer)typeof(AutosaveTimer).GetField("_timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(autosave)).Interval = 50;
            // The test waits on the Saved event for up to 20 s instead of sleeping for a fixed
            // time.
            var saved = new System.Threading.ManualResetEventSlim();
            autosave.Saved += (s, e) => saved.Set();
            autosave.Start();
            Assert.True(saved.Wait(20000));
            // Stops the timer before the count is checked.
            autosave.Stop();
            Assert.True(document.Saves > 0);
        }

        [Fact]
        public void EndianSwapsByteOrder()
        {
            // Swapping reverses the byte order: 0x1234 becomes 0x3412.
            Assert.Equal(0x3412, Endian.SwapUInt16(0x1234));
            Assert.Equal(0x78563412u, Endian.SwapUInt32(0x12345678));
        }
    }
}
