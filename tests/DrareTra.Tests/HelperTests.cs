/*
 * Checks the DrareTra helpers one by one: the daily log file, ini values, MD5 and HMAC digests
 * against known results, hashing a file another stream holds open, 3DES in two modes, date
 * conversions, and the CPU usage of a process running under the client's name. Temp files and
 * processes are removed at the end of each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using DrareTra.Helpers;
using Xunit;

namespace DrareTra.Tests
{
    public class HelperTests
    {
        [Fact]
        public void LogHelper_WritesTheEntryToTheDailyFile()
        {
            string _marker = "entry-" + Guid.NewGuid();
            LogHelper.WriteLog(_marker, LogType.Error);
            // The log goes to a per-day file under logs; the loop polls up to 100 times 100 ms, as
            // the entry may reach the file later.
            string _file = LogHelper.GetEnvironmentPath() + "\\logs\\" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            for (int i = 0; i < 100 && !(File.Exists(_file) && ReadShared(_file).Contains(_marker)); i++)
            {
                Thread.Sleep(100);
            }
            // Each entry carries its log type, a tab and a colon before the message.
            Assert.Contains("Error\t: " + _marker, ReadShared(_file));
        }

        // Read as the log's own writer shares the file, so a read never makes a pending write fail.
        private static string ReadShared(string pPath)
        {
            using (var _reader = new StreamReader(new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return _reader.ReadToEnd();
            }
        }

        [Fact]
        public void IniHelper_WritesReadsAndOverwritesAValue()
        {
            string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            var _ini = new IniHelper(_path);
            _ini.IniWriteValue("Login", "phone", "13800000000");
            _ini.IniWriteValue("Other", "phone", "other");
            // Rewriting the Login key replaces its value while the same key under Other is
            // untouched; a key never written reads as an empty string.
            _ini.IniWriteValue("Login", "phone", "13900000000");

            Assert.Equal("13900000000", _ini.IniReadValue("Login", "phone"));
            Assert.Equal("other", _ini.IniReadValue("Other", "phone"));
            Assert.Equal("", _ini.IniReadValue("Login", "missing"));
            File.Delete(_path);
        }

        [Fact]
        public void Hashes_MatchKnownVectors()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Helper.Md5Hex("abc"));
            const string fox = "The quick brown fox jumps over the lazy dog";
            Assert.Equal("F7BC83F430538424B13298E6AA6FB143EF4D59A14946175997479DBC2D1A3CD8", HmacSHAHelper.HmacSHA256ToString(fox, "key"));
            Assert.Equal("3nybhbi3iqa8ino29wqQcBydtNk=", HmacSHAHelper.HMACSHA1TextToBase64(fox, "key"));
        }

        [Fact]
        public void FileHelper_HashesAFileThatAnotherStreamHoldsOpenForReading()
        {
            string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
            File.WriteAllText(_path, "abc");
            // This stream shares only Read, so hashing succeeds only if FileHelper opens the file
            // for reading alone.
            using (new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileHelper.GetMD5HashFromFile(_path));
            }
            File.Delete(_path);
        }

        [Fact]
        public void TripleDes_MatchesKnownVectorsAndDecrypts()
        {
            const string key = "0123456789abcdefghijklmn";
            // The default mode and CBC give different ciphertexts for the same text; decrypting in
            // CBC with the same key restores it.
            Assert.Equal("uAl5dcdjGcYXJofg2Q/U0Q==", DESHelper.Encrypt3Des("hello world", key));
            Assert.Equal("fpGUzIJ6Ml25x2WFlxbMlw==", DESHelper.Encrypt3Des("hello world", key, CipherMode.CBC));
            Assert.Equal("hello world", DESHelper.Decrypt3Des("fpGUzIJ6Ml25x2WFlxbMlw==", key, CipherMode.CBC));
        }

        [Fact]
        public void DateTimeHelper_Conversions()
        {
            Assert.Equal(new DateTime(2015, 6, 8, 8, 3, 28), DateTimeHelper.GetDateTimeFrom_yyyyMMddHHmmss("20150608080328"));
            // Seconds since midnight: 7 × 3600 + 22 × 60 + 23 = 26543.
            Assert.Equal(7 * 3600 + 22 * 60 + 23, DateTimeHelper.GetTimeOfDayForSecond("20150605072223"));
            // Epoch start in local time; a 10-digit string is read as seconds and a 13-digit one
            // as milliseconds.
            DateTime _start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            Assert.Equal(_start.AddSeconds(1433491343), DateTimeHelper.ToDateTime("1433491343"));
            Assert.Equal(_start.AddMilliseconds(1433491343123), DateTimeHelper.ToDateTime("1433491343123"));
            Assert.Equal(1433491343, DateTimeHelper.GetTotalSecond(_start.AddSeconds(1433491343)));
            // GetFromat gives the current time in the invariant general pattern.
            DateTime _now = DateTime.ParseExact(DateTimeHelper.GetFromat(), "G", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            Assert.InRange(_now, DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void ComputerSignHelper_GetUsingProcess_ReadsTheClientsCurrentCpuRate()
        {
            // A busy process under the client's name: its CPU time so far must not count while it is stopped.
            string _client = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "CyveNo");
            Directory.CreateDirectory(Path.GetDirectoryName(_client));
            // A copy of yes, which keeps a CPU busy, gives GetUsingProcess a busy process under
            // the client's name.
            Process.Start("cp", "/usr/bin/yes \"" + _client + "\"").WaitForExit();
            // Started by a shell in the background: Mono would name its own child by what it started ("sh").
            Process _shell = Process.Start(new ProcessStartInfo("sh", "-c \"'" + _client + "' > /dev/null & echo $!\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string _busy = _shell.StandardOutput.ReadLine();
            try
            {
                // After 1.5 s of running it has CPU time; once SIGSTOP halts it the reading must
                // be 0, so only current use counts.
                Thread.Sleep(1500);
                Process.Start("kill", "-STOP " + _busy).WaitForExit();
                Assert.Equal(0, ComputerSignHelper.GetUsingProcess());
                Process.Start("kill", "-CONT " + _busy).WaitForExit();
                // Resumed with SIGCONT, the reading must lie between 0.01 and 1.
                Assert.InRange(ComputerSignHelper.GetUsingProcess(), 0.01, 1);
            }
            finally
            {
                // SIGKILL ends it even if an assertion failed, then the copy and its folder are
                // removed.
                Process.Start("kill", "-KILL " + _busy).WaitForExit();
                Directory.Delete(Path.GetDirectoryName(_client), true);
            }
        }
    }
}
