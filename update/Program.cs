/*
 * Replaces an application's files from a zip package and restarts it. Main reads "--name value"
 * options, waits for the process given by wait-pid to end, compares the zip's SHA-256 with the
 * expected checksum, extracts it over dir, deletes it and starts launch from dir. The steps run
 * strictly in that order, so a checksum mismatch stops the update before any file is written. Any
 * exception ends the run with exit code 1 after it is logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;

namespace update
{
    /// <summary>
    /// Started by the program with a verified update package: waits for the program to exit, checks
    /// the package against its SHA-256, extracts it over the program folder, deletes it and starts
    /// the program again. Every step, or the error that stopped it, is appended to the log file.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Optional; while null or empty, Log writes nothing.
        /// </summary>
        private static string logPath;

        private static int Main(string[] args)
        {
            try
            {
                Dictionary<string, string> options = ParseOptions(args);
                // Read before any Required call so that a missing or empty option can still be
                // logged; a ParseOptions failure happens earlier and is never logged.
                options.TryGetValue("log", out logPath);
                string zip = Required(options, "zip");
                string dir = Required(options, "dir");
                string launch = Required(options, "launch");
                string checksum = Required(options, "checksum");
                // A non-numeric value throws FormatException, which is logged like any other
                // error.
                int pid = int.Parse(Required(options, "wait-pid"));
                Log("update of " + Required(options, "app") + " started");

                WaitForExit(pid);
                Log("process " + pid + " has ended");

                // ToString gives uppercase pairs joined by dashes, e.g. bytes AB 01 give "AB-01",
                // then "AB01"; the case-insensitive compare also accepts a lowercase checksum.
                string actual;
                using (FileStream input = File.OpenRead(zip))
                using (SHA256 sha = SHA256.Create())
                    actual = BitConverter.ToString(sha.ComputeHash(input)).Replace("-", "");
                if (!string.Equals(actual, checksum, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException("SHA-256 of " + zip + " is " + actual + ", expected " + checksum);
                Log("checksum matches");

                Extract(zip, dir);
                Log("extracted " + zip + " into " + dir);
                // Reached only after every entry was extracted; on failure the zip stays in place.
                File.Delete(zip);
                Log("deleted " + zip);

                string program = Path.Combine(dir, launch);
                // Dispose only releases the handle; the updater does not wait for the started
                // program.
                Process.Start(new ProcessStartInfo(program) { WorkingDirectory = dir, UseShellExecute = false }).Dispose();
                Log("started " + program);
                return 0;
            }
            catch (Exception ex)
            {
                Log("error: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Reads arguments in pairs, e.g. "--zip a.zip --dir d" gives zip=a.zip and dir=d; a
        /// repeated name keeps its last value, and an odd count throws after the pairs are read.
        /// </summary>
        private static Dictionary<string, string> ParseOptions(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--"))
                    throw new ArgumentException("unexpected argument " + args[i]);
                options[args[i].Substring(2)] = args[i + 1];
            }
            if (args.Length % 2 != 0)
                throw new ArgumentException("no value for " + args[args.Length - 1]);
            return options;
        }

        private static string Required(Dictionary<string, string> options, string name)
        {
            string value;
            // An empty value counts as missing.
            if (!options.TryGetValue(name, out value) || value.Length == 0)
                throw new ArgumentException("--" + name + " is required");
            return value;
        }

        private static void WaitForExit(int pid)
        {
            Process process;
            try
            {
                // Throws ArgumentException when no process has this id, which is taken to mean it
                // has already exited.
                process = Process.GetProcessById(pid);
            }
            catch (ArgumentException)
            {
                return; // already ended
            }
            using (process)
                process.WaitForExit();
        }

        private static void Extract(string zip, string dir)
        {
            // A running executable can't be overwritten on Windows but can be renamed, so this
            // updater moves itself aside before its own entry is written.
            string self = Path.GetFullPath(Assembly.GetEntryAssembly().Location);
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Normalised to a full path so it can be compared with the updater's own path.
                    string target = Path.GetFullPath(Path.Combine(dir, entry.FullName));
                    // Entries ending in a slash are directories and hold no data.
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    // Creates parent folders that the archive lists no directory entry for.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (string.Equals(target, self, StringComparison.OrdinalIgnoreCase))
                    {
                        // Clears a leftover from an earlier run, since File.Move fails when the
                        // destination exists.
                        File.Delete(self + ".old");
                        File.Move(self, self + ".old");
                    }
                    entry.ExtractToFile(target, true);
                }
            }
        }

        private static void Log(string line)
        {
            if (string.IsNullOrEmpty(logPath))
                return;
            // Write failures are swallowed so a locked or unwritable log cannot change the
            // update's result.
            try { File.AppendAllText(logPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + line + Environment.NewLine); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
