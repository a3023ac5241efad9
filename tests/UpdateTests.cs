/*
 * Tests the update path end to end without a network. FakeServer stands in for the server behind
 * UpdateClient. Zip builds packages whose .exe entries are copies of the real update.exe. Each
 * test gets its own temporary work folder, which Dispose removes. The tests cover checking for a
 * version, downloading it, verifying the package, quoting arguments and running update.exe against
 * an app folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace hwp_merge.Tests
{
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// update.exe must sit in the test output folder. It is both the updater under test and the
        /// content of every .exe entry in the test packages.
        /// </summary>
        private static readonly string Updater = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.exe");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder under the
        /// system temp path.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "hwp-merge-tests-" + Guid.NewGuid().ToString("N"));

        public UpdateTests()
        {
            Directory.CreateDirectory(work);
        }

        public void Dispose()
        {
            // A folder that cannot be deleted, for example because a file in it is still in use,
            // is left in temp rather than failing the test.
            try { Directory.Delete(work, true); } catch (IOException) { }
        }

        /// <summary>Answers the two calls UpdateClient makes, with no network.</summary>
        private sealed class FakeServer : HttpMessageHandler
        {
            internal string Json;
            internal byte[] Package;

            /// <summary>
            /// Requests are routed only by how the path ends; query strings are ignored, and any
            /// other path gets 404.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.NotFound);
                if (request.RequestUri.AbsolutePath.EndsWith("/latest-version"))
                    response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Json) };
                else if (request.RequestUri.AbsolutePath.EndsWith("/download"))
                    response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(Package) };
                return Task.FromResult(response);
            }
        }

        /// <summary>
        /// The values are joined into the JSON without escaping, so callers must pass plain text
        /// with no quotes or backslashes.
        /// </summary>
        private static string Json(string version, string checksum, long size)
        {
            return "{\"success\":true,\"hasUpdate\":true,\"data\":{\"version\":\"" + version + "\",\"checksum\":\"" + checksum +
                "\",\"fileSize\":" + size + ",\"releaseNotes\":\"notes\"}}";
        }

        /// <summary>
        /// A package whose executables are copies of update.exe, which ends by itself when started
        /// without arguments; any other entry holds its own name.
        /// </summary>
        private static byte[] Zip(params string[] names)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(buffer, ZipArchiveMode.Create))
                {
                    foreach (string name in names)
                    {
                        byte[] content = name.EndsWith(".exe") ? File.ReadAllBytes(Updater) : System.Text.Encoding.UTF8.GetBytes(name);
                        using (Stream entry = archive.CreateEntry(name).Open())
                            entry.Write(content, 0, content.Length);
                    }
                }
                // ToArray comes after the archive is disposed, because ZipArchive writes its
                // central directory on dispose; read earlier, the bytes would not be a complete
                // zip.
                return buffer.ToArray();
            }
        }

        private static string Sha256(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        private static async Task<UpdateMetadata> Check(string json)
        {
            using (UpdateClient client = new UpdateClient(new FakeServer { Json = json }))
                return await client.CheckAsync(CancellationToken.None);
        }

        private static int Run(ProcessStartInfo start)
        {
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000), "update.exe did not end");
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Gives the id of a process that has already exited, for CreateStartInfo's last argument.
        /// </summary>
        private static int EndedProcessId()
        {
            using (Process process = Process.Start(new ProcessStartInfo(Updater) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                return process.Id;
            }
        }

        private string AppFolder()
        {
            // The space in the folder name means the path needs quoting on the updater's command
            // line.
            string dir = Path.Combine(work, "app folder");
            Directory.CreateDirectory(dir);
            // The folder starts with update.exe as its only file, which the checksum test relies
            // on.
            File.Copy(Updater, Path.Combine(dir, "update.exe"));
            return dir;
        }

        private static string[] PackagesLeft()
        {
            // Lists downloaded packages left in the system temp folder, by the file name pattern
            // used for them.
            return Directory.GetFiles(Path.GetTempPath(), "hwp-merge-update-*.zip");
        }

        [Fact]
        public async Task FindsDownloadsAndInstallsANewerVersion()
        {
            byte[] package = Zip("hwp_merge.exe", "update.exe", "notes.txt");
            string dir = AppFolder();
            using (UpdateClient client = new UpdateClient(new FakeServer { Json = Json("9.9.9", Sha256(package), package.Length), Package = package }))
            {
                UpdateMetadata info = await client.CheckAsync(CancellationToken.None);
                Assert.Equal("9.9.9", info.version);
                // Null is passed for the progress argument.
                string zip = await client.DownloadAsync(info, null, CancellationToken.None);

                // Exit code 0 marks a finished install. Every entry must then be in the folder,
                // notes.txt must hold its own name as Zip wrote it, and the downloaded zip must be
                // gone.
                Assert.Equal(0, Run(UpdateClient.CreateStartInfo(dir, zip, info.checksum, EndedProcessId())));
                Assert.Equal("notes.txt", File.ReadAllText(Path.Combine(dir, "notes.txt")));
                Assert.True(File.Exists(Path.Combine(dir, "hwp_merge.exe")));
                Assert.False(File.Exists(zip));
            }
        }

        [Fact]
        public async Task AVersionThatIsNotNewerIsNoUpdate()
        {
            // A version that is not newer gives null rather than throwing.
            Assert.Null(await Check(Json("1.3.0", Sha256(new byte[1]), 1)));
        }

        [Fact]
        public async Task RefusesBadMetadata()
        {
            string checksum = Sha256(new byte[1]);
            // Four cases, each refused with InvalidDataException: a two-part version, a checksum
            // that is not a SHA-256 hex string, a size of 0, and 1073741825, which is 2^30 + 1
            // bytes.
            foreach (string json in new[] { Json("1.4", checksum, 1), Json("1.4.0", "abc", 1), Json("1.4.0", checksum, 0), Json("1.4.0", checksum, 1073741825) })
                await Assert.ThrowsAsync<InvalidDataException>(() => Check(json));
        }

        [Fact]
        public async Task ABadDownloadThrowsAndLeavesNoFile()
        {
            byte[] package = Zip("hwp_merge.exe", "update.exe");
            string[] before = PackagesLeft();
            // The size is one byte short, then one byte over, and then the checksum belongs to
            // other bytes.
            UpdateMetadata[] cases =
            {
                new UpdateMetadata { version = "1.4.0", checksum = Sha256(package), fileSize = package.Length - 1 },
                new UpdateMetadata { version = "1.4.0", checksum = Sha256(package), fileSize = package.Length + 1 },
                new UpdateMetadata { version = "1.4.0", checksum = Sha256(new byte[1]), fileSize = package.Length },
            };
            using (UpdateClient client = new UpdateClient(new FakeServer { Package = package }))
            {
                foreach (UpdateMetadata info in cases)
                    await Assert.ThrowsAsync<InvalidDataException>(() => client.DownloadAsync(info, null, CancellationToken.None));
            }
            // Comparing the lists before and after shows that each failed download removed its
            // temporary file.
            Assert.Equal(before, PackagesLeft());
        }

        [Fact]
        public void RefusesAPackageWithoutUpdaterOrWithForbiddenEntries()
        {
            // The cases are a package without update.exe, one with an hwp_merge.cfg entry, one
            // with a rooted path and one with a parent-folder path.
            string[][] packages =
            {
                new[] { "hwp_merge.exe" },
                new[] { "hwp_merge.exe", "update.exe", "hwp_merge.cfg" },
                new[] { "hwp_merge.exe", "update.exe", "/etc/notes.txt" },
                new[] { "hwp_merge.exe", "update.exe", "../notes.txt" },
            };
            foreach (string[] names in packages)
            {
                byte[] package = Zip(names);
                string path = Path.Combine(work, "package.zip");
                File.WriteAllBytes(path, package);
                // The checksum passed matches the bytes, so only the entries can cause the
                // refusal.
                Assert.Throws<InvalidDataException>(() => UpdateClient.VerifyPackage(path, Sha256(package)));
            }
        }

        [Fact]
        public void QuoteKeepsSpacesQuotesAndTrailingBackslashes()
        {
            // The cases follow the Windows command-line rules: an embedded quote becomes \".
            // Backslashes just before a quote or before the closing quote are doubled; so C:\a\
            // becomes "C:\a\\" and a\"b becomes "a\\\"b".
            Assert.Equal("\"a b\"", UpdateClient.Quote("a b"));
            Assert.Equal("\"a\\\"b\"", UpdateClient.Quote("a\"b"));
            Assert.Equal("\"C:\\a\\\\\"", UpdateClient.Quote(@"C:\a\"));
            Assert.Equal("\"a\\\\\\\"b\"", UpdateClient.Quote("a\\\"b"));
        }

        [Fact]
        public void TheUpdaterChangesNothingWhenTheChecksumIsWrong()
        {
            string zip = Path.Combine(work, "package.zip");
            File.WriteAllBytes(zip, Zip("hwp_merge.exe", "update.exe", "notes.txt"));
            string dir = AppFolder();

            // With a wrong checksum, update.exe exits nonzero, the folder still holds only
            // update.exe, and the package is left in place.
            Assert.NotEqual(0, Run(UpdateClient.CreateStartInfo(dir, zip, Sha256(new byte[1]), EndedProcessId())));
            Assert.Equal(new[] { "update.exe" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            Assert.True(File.Exists(zip));
        }
    }
}
