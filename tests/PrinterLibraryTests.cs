/*
 * Tests the printer library directly against StandInPrinter devices: parsing of the polled status,
 * command byte frames, module setters, USB serial rules, the printer manager's driver matching and
 * refresh, the status XML, print statistics and the RFID module. The device records system-page
 * bytes, commands, jobs and tag data, so each test sets device state, calls UpdateStatus or a
 * command, and reads back either the printer object or the device. Values written by a setter are
 * checked on the printer object only after a poll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PrinterLibrary;
using PrinterLibrary.Modules;
using PrinterLibrary.Statistics;
using StandIns;
using Xunit;

namespace PrintHub.Tests
{
    public class PrinterLibraryTests
    {
        private readonly StandInPrinter _device = new StandInPrinter();

        private LX910 NewPrinter(string name = "Label 1")
        {
            return new LX910(name, _device);
        }

        [Fact]
        public void StatusPollParsesStateErrorsAndOffsets()
        {
            var printer = NewPrinter();
            var changed = 0;
            // Counts StatusChanged events; one poll with changed state must raise it exactly once.
            printer.StatusChanged += (s, e) => changed++;
            _device.Status = 'P';
            _device.ErrorFlags = 0x0102; // InkLow | CarrierServoError
            // Offset bytes hold signed values: the byte 251 written for -5 must read back as -5.
            _device.SystemPage[0x0D] = unchecked((byte)-5);
            _device.SystemPage[0x0E] = 12;

            // Status 'P' maps to Printing, and the two flag bits to two errors.
            Assert.True(printer.UpdateStatus());
            Assert.Equal(1, changed);
            Assert.Equal(SystemStatus.Printing, printer.CurrentState);
            Assert.Equal(new[] { PrinterError.CarrierServoError, PrinterError.InkLow }, printer.ErrorList.OrderBy(e => e));
            Assert.Equal(-5, printer.Alignment.TopOfFormOffset);
            Assert.Equal(12, printer.Alignment.HorizontalOffset);
            Assert.Equal("001", printer.USBSerialNumber);
            Assert.Equal(new Version(3, 5), printer.HC11.FirmwareVersion);
            Assert.Equal(new DateTime(2025, 12, 1), printer.HC11.FirmwareDate);
            Assert.Equal(new Version(1, 2), printer.STM32.FirmwareVersion);
            Assert.Equal(30, printer.Cartridge.SecondsBetweenMaintenanceSpits);
            Assert.False(printer.PrinterOffline);
            Assert.Equal(MediaStatus.PaperAtTOF, printer.MediaStatus);

            // A spit count beyond the 32-bit range must come through unchanged in the ulong field.
            _device.Spits = 8000000000;
            printer.UpdateStatus();
            Assert.Equal(8000000000UL, printer.InternalStatus.CyanSpitsUsed);
        }

        [Fact]
        public void BadFrameLeavesStatusInvalidAndOfflineReportsNoErrors()
        {
            var printer = NewPrinter();
            // A corrupted frame makes the poll fail and marks the status invalid, which also
            // blocks commands.
            _device.BadFrame = true;
            Assert.False(printer.UpdateStatus());
            Assert.False(printer.LastStatusValid);
            Assert.False(printer.CanSendCommands);

            _device.BadFrame = false;
            // Offline takes precedence over the error flag: the printer reports Offline with an
            // empty error list, and waiting 200 ms for Idle returns false.
            _device.ErrorFlags = 1;
            _device.Online = false;
            Assert.False(printer.UpdateStatus());
            Assert.True(printer.PrinterOffline);
            Assert.Equal(SystemStatus.Offline, printer.CurrentState);
            Assert.Empty(printer.ErrorList);
            Assert.False(printer.WaitForStatus(SystemStatus.Idle, 200));
        }

        [Fact]
        public void MissingCartridgeHidesPenErrorsAndAlignmentNeedsUnsuppressedFlag()
        {
            var printer = NewPrinter();
            // Without a cartridge the two pen errors give way to a single MissingCartridge, while
            // PaperOut and AlignmentNeeded stay.
            _device.CartridgeInstalled = false;
            _device.ErrorFlags = 0x40 | 0x400 | 0x01; // PenTypeError, PenDataError, PaperOut
            _device.AlignmentNeeded = true;
            printer.UpdateStatus();
            Assert.Equal(new[] { PrinterError.AlignmentNeeded, PrinterError.MissingCartridge, PrinterError.PaperOut }, printer.ErrorList.OrderBy(e => e));

            // Suppressing clears bit 0x80 of byte 0x1B, and from the next poll AlignmentNeeded is
            // no longer reported.
            Assert.True(printer.Cartridge.SetSuppressAlignmentNeeded(true));
            Assert.Equal(0, _device.SystemPage[0x1B] & 0x80);
            printer.UpdateStatus();
            Assert.DoesNotContain(PrinterError.AlignmentNeeded, printer.ErrorList);
        }

        [Fact]
        public void CommandBuildersAndStatusDump()
        {
            var printer = NewPrinter();
            var status = printer.InternalStatus;
            // Each builder returns an eight-byte frame; only status page 1 is accepted and a USB
            // serial must be three characters, so page 2 and "42" throw.
            Assert.Equal(new byte[] { 0x1b, 0x04, 0x03, 0x01, 0, 0, 0, 0 }, status.RequestStatusCommand(1));
            Assert.Throws<ArgumentException>(() => status.RequestStatusCommand(2));
            Assert.Equal(new byte[] { 0x1b, 0x04, 0x00, 0x1F, 1, 40, 0, 0 }, status.SetMaintenanceWipesCommand(40));
            Assert.Equal(new byte[] { 0x1b, 0x04, 0x00, 0x27, 2, 0, 3, 0 }, status.SetInkLow0Command(1000000));
            Assert.Equal(new byte[] { 0x1b, 0x04, 0x0c, (byte)'0', (byte)'4', (byte)'2', 0, 0 }, status.SetUsbSerialNumberCommand("042"));
            Assert.Throws<ArgumentException>(() => status.SetUsbSerialNumberCommand("42"));
            Assert.Equal(new byte[] { 0x1B, 0x2A, 0x6D, 0x06, 0xA2, 0x32, 0x02, 0x58 }, status.MoveTagCommand(300));
            Assert.Equal(176, status.Size);

            var dump = new StringWriter();
            // The dump lists fields by name; TotalPrints shows the device's 1000 prints in hex.
            status.WriteStatusData(dump);
            Assert.Contains("SystemStatus", dump.ToString());
            Assert.Matches(@"TotalPrints\s+: 0x3e8", dump.ToString());
        }

        [Fact]
        public void ModuleCommandsReachThePrinter()
        {
            var printer = NewPrinter();
            // The setter writes straight to the device, and -3.4 lands as -3.
            printer.Alignment.SetTOFOffset(-3.4);
            Assert.Equal(unchecked((byte)-3), _device.SystemPage[0x0D]);
            printer.Alignment.SetScanEdgesSkipCount(4);
            printer.Cartridge.SetSecondsBetweenMaintenanceSpits(45);
            printer.LabelFeed.SetTOFSensorMode(TOFSensorType.ContinuousMode);
            // The module properties reflect the new values only after this poll.
            printer.UpdateStatus();
            Assert.Equal(4, printer.Alignment.ScanEdgesSkipCount);
            Assert.Equal(45, printer.Cartridge.SecondsBetweenMaintenanceSpits);
            Assert.Equal(TOFSensorType.ContinuousMode, printer.LabelFeed.TOFSensorMode);

            // Factory reset restores offset 0 and the 30-second spit interval.
            Assert.True(printer.ResetToFactoryDefaults());
            printer.UpdateStatus();
            Assert.Equal(0, printer.Alignment.TopOfFormOffset);
            Assert.Equal(30, printer.Cartridge.SecondsBetweenMaintenanceSpits);

            Assert.True(printer.LabelFeed.CalibratePaperOut());
            Assert.True(_device.PaperOutCalibrated);
            var fed = _device.LabelsFed;
            Assert.True(printer.LabelFeed.FeedPaper());
            Assert.Equal(fed + 1, _device.LabelsFed);

            // Both jobs reach the device by name, in the order sent.
            Assert.True(printer.TestOffsets());
            Assert.True(printer.SendRfidFailPrint());
            Assert.Equal(new[] { "LX910_OffsetPrint", "LX910_Purge" }, _device.Jobs);
        }

        [Fact]
        public void UsbSerialMustBeInRangeAndUnused()
        {
            var other = new StandInPrinter();
            // The second device is given serial 007 through the raw set-serial frame, the same
            // shape SetUsbSerialNumberCommand builds.
            other.Request(new byte[] { 0x1b, 0x04, 0x0c, (byte)'0', (byte)'0', (byte)'7', 0, 0 }, 0);
            var manager = ManagerFor(new[] { ("Label 1", LX910.LX910DriverName, (IPrinterConnection)_device), ("Label 2", LX910.LX910DriverName, other) }.ToList());
            manager.Register(TorlafenRegistry.LX910);
            manager.RefreshPrinterList();
            var printer = manager.GetAllPrinters().First(p => p.PrinterName == "Label 1");

            // 1000 is out of range and 7 is taken by the other printer, so 7 and -1 are refused; a
            // generated number avoids 7, and 42 is sent as '042'.
            Assert.False(printer.USBSerialValueInRange(1000));
            Assert.True(printer.SerialNumberInUse(7));
            Assert.False(printer.SetUsbSerialNumber(7));
            Assert.False(printer.SetUsbSerialNumber(-1));
            Assert.NotEqual(7, printer.GenerateNewSerialNumber());
            Assert.True(printer.SetUsbSerialNumber(42));
            Assert.Equal("042", _device.UsbSerial);
        }

        [Fact]
        public void ManagerMatchesDriversKeepsPrintersAndFiltersOffline()
        {
            var offline = new StandInPrinter { Online = false };
            var installed = new[] { ("Label 1", LX910.LX910DriverName, (IPrinterConnection)_device), ("RFID", "Color Label 500 RFID", new StandInPrinter()),
                ("Label 500", "Color Label 500", offline), ("Office", "Laser Driver", new StandInPrinter()) }.ToList();
            var manager = ManagerFor(installed);
            // Registering the RFID subtype lets the 'Color Label 500 RFID' driver map to RX500;
            // the laser driver matches nothing and is left out, while the offline 500 is still
            // listed.
            TorlafenRegistry.LX500.AddSubType(TorlafenRegistry.RX500(true));
            manager.Register(TorlafenRegistry.LX910);
            manager.Register(TorlafenRegistry.LX500);
            manager.RefreshPrinterList();

            var printers = manager.GetAllPrinters();
            Assert.Equal(new[] { typeof(LX910), typeof(RX500), typeof(LX500) }, printers.Select(p => p.GetType()));
            var first = printers.First();

            // installed is the list captured by ManagerFor, so removing the offline entry changes
            // what the next refresh sees.
            installed.RemoveAt(2);
            manager.RefreshPrinterList();
            // RefreshList keeps existing objects: the LX910 instance survives the refresh.
            printers.RefreshList(manager.GetAllPrinters());
            Assert.Equal(2, printers.Count());
            Assert.Same(first, printers.First());

            // After Label 1 goes offline and is polled, OnlineOnly leaves only the RFID printer.
            _device.Online = false;
            printers.UpdateStatus();
            printers.OnlineOnly = true;
            Assert.Equal(new[] { "RFID" }, printers.Select(p => p.PrinterName));
        }

        [Fact]
        public void StatusXmlListsErrorsAndLeavesThemOutWhenOffline()
        {
            // Error flag 0x01 is set on the shared device, so the online printer reports PaperOut;
            // the offline one uses a separate device.
            _device.ErrorFlags = 0x01;
            var online = NewPrinter("Online");
            var offlineDevice = new StandInPrinter { Online = false };
            var offline = new LX910("Offline", offlineDevice);
            // Each printer becomes a child of the root carrying its status; ink levels are left
            // out for the offline one.
            var xml = new TorlafenPrinterCollection(new ITorlafenPrinter[] { online, offline }).AllPrinterStatusXML("PC1");

            var printers = xml.Root.Elements().ToList();
            Assert.Equal("PC1", xml.Root.Attribute("ComputerName").Value);
            Assert.Equal("Idle", printers[0].Element("Status").Value);
            Assert.NotNull(printers[0].Element("Errors").Element("PaperOut"));
            Assert.NotNull(printers[0].Element("InkLevels"));
            Assert.Equal("Offline", printers[1].Element("Status").Value);
            Assert.Null(printers[1].Element("InkLevels"));
        }

        [Fact]
        public void StatisticsCountPagesSinceResetAndRoundTripXml()
        {
            var printer = NewPrinter();
            printer.SendRawFile(WriteTempFile(), "label");
            printer.SendRawFile(WriteTempFile(), "label");
            printer.UpdateStatus();
            // Two raw files sent count as two prints since the last reset; ResetCount brings that
            // back to 0.
            Assert.Equal(2u, printer.Statistics.PrintsSinceReset);
            printer.Statistics.ResetCount();
            Assert.Equal(0u, printer.Statistics.PrintsSinceReset);

            printer.Statistics.UserCartridgeCost = 80;
            printer.Statistics.AddJob(new PrintJob { JobIdentifier = 3, JobName = "labels", PageCount = 10, CyanSpitCount = 4000000 });
            // A job without pages does not come back from the XML, so only 'labels' is expected.
            printer.Statistics.AddJob(new PrintJob { JobIdentifier = 4, JobName = "empty" });
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
                printer.Statistics.WriteXml(writer);

            var copy = new LX910("Copy", new StandInPrinter());
            var saved = new PrinterStatistics();
            using (var reader = XmlReader.Create(new StringReader(text.ToString())))
                saved.ReadXml(reader);
            // UpdateStatistics carries saved jobs, the user cartridge cost and the reset baseline
            // onto another printer.
            copy.UpdateStatistics(saved);

            var job = Assert.Single(copy.Statistics.SavedJobs);
            Assert.Equal("labels", job.JobName);
            Assert.Equal(80, copy.Cartridge.Cost);
            // 1002 is the device's 1000 total prints plus the two files sent before ResetCount;
            // cost 80 spread over 1000 pages from full gives 0.08 per page.
            Assert.Equal(1002u, copy.Statistics.ResetCountFrom);
            Assert.Equal(0.08, copy.Cartridge.CostPerPage(job), 6);
            Assert.Equal(1000, copy.Cartridge.PagesFromFull(job));
        }

        [Fact]
        public void RfidWriteIsReadBackFromTheTag()
        {
            var printer = new RX500("RFID", _device);
            var rfid = printer.RfidModule;
            // Before calibration no tag is found: reading yields nothing and writing fails.
            Assert.Empty(rfid.ReadEpcTag(2));
            Assert.False(rfid.WriteEpcTag(HexString.FromEnglish("Torlafen"), 2));

            var calibration = new RfidCalibration(printer, ElreVel.Logging.TracerST.Instance);
            Assert.True(calibration.Calibrate());
            // Calibration must settle within 0.05 of the device's physical antenna position, with
            // exactly seven sample points seeing one tag.
            Assert.InRange(_device.AntennaPosition, StandInPrinter.PhysicalAntenna - 0.05, StandInPrinter.PhysicalAntenna + 0.05);
            Assert.Equal(7, calibration.CalibrationResult.Count(p => p.TagsFound == 1));

            Assert.True(rfid.MoveTagToRfidLocation());
            var data = HexString.FromEnglish("Hi!");
            // 'Hi!' gives six hex digits, which is not a valid count; FixHexData pads it with
            // zeros to eight.
            Assert.False(RfidModule.IsCharacterCountValid(data));
            data = RfidModule.FixHexData(data);
            Assert.Equal("48692100", data.Value);
            Assert.True(rfid.WriteTag(Segment.Program, data, 2, 4, 1));
            // The tag holds two zero bytes ahead of the written data, and reading the same range
            // returns exactly that data.
            Assert.Equal("000048692100", _device.TagData(Segment.Program));
            Assert.True(data == rfid.ReadTag(Segment.Program, 2, 4, 1).Single());

            _device.Online = false;
            // With the device offline the field-strength query throws rather than returning a
            // value.
            Assert.Throws<ConnectionErrorException>(() => rfid.GetFieldStrength());
        }

        private static string WriteTempFile()
        {
            // Each call makes a new temp file holding a short label to send as a raw job.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "label");
            return path;
        }

        private static PrinterManager ManagerFor(List<(string Name, string Driver, IPrinterConnection Connection)> printers)
        {
            // Both delegates read the list on each call, so later edits to it are seen; an unknown
            // name makes First throw.
            return new PrinterManager(() => printers.Select(p => new InstalledPrinter(p.Name, p.Driver)),
                name => printers.First(p => p.Name == name).Connection);
        }
    }
}
