/*
 * Checks an update server for a newer release, downloads its ZIP to a temp file and builds the
 * command that hands the package to update.exe. The expected order is CheckAsync, which returns
 * validated metadata or null, then DownloadAsync with that metadata, which returns a verified
 * package path, then CreateStartInfo with that path and the same checksum. Failures surface as
 * exceptions, and DeletePackage removes a package that is no longer needed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace hwp_merge
{
    /// <summary>
    /// JavaScriptSerializer fills these by property name from the server's JSON.
    /// </summary>
    internal sealed class UpdateMetadata
    {
        public string version { get; set; }
        public string checksum { get; set; }
        public long fileSize { get; set; }
        public string releaseNotes { get; set; }
    }

    internal sealed class UpdateResponse
    {
        public bool success { get; set; }
        public bool hasUpdate { get; set; }
        public UpdateMetadata data { get; set; }
    }

    internal sealed class UpdateClient : IDisposable
    {
        internal static readonly string Server = System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] ?? "https://zaltetia.example";
        private readonly HttpClient http;

        /// <summary>
        /// Redirects are not followed, so a 3xx reply fails EnsureSuccessStatusCode instead of
        /// being fetched from another location.
        /// </summary>
        internal UpdateClient() : this(new HttpClientHandler { AllowAutoRedirect = false }) { }

        internal UpdateClient(HttpMessageHandler handler)
        {
            // Five minutes is only an outer cap; each call sets its own equal or shorter limit
            // through a linked token.
            http = new HttpClient(handler) { Timeout = TimeSpan.FromMinutes(5) };
        }

        internal static Version ParseVersion(string value)
        {
            Version parsed;
            if (value == null || !Regex.IsMatch(value, @"\A\d+\.\d+\.\d+\z") || !Version.TryParse(value, out parsed))
                throw new InvalidDataException("서버 버전은 1.3.0와 같은 세 자리 형식이어야 합니다.");
            return parsed;
        }

        internal async Task<UpdateMetadata> CheckAsync(CancellationToken token)
        {
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                timeout.CancelAfter(TimeSpan.FromSeconds(20));
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, Server + "/api/product/hwp_merge/latest-version"))
                {
                    request.Headers.CacheControl = new CacheControlHeaderValue { NoCache = true };
                    using (HttpResponseMessage response = await http.SendAsync(request, timeout.Token).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    UpdateResponse result = new JavaScriptSerializer().Deserialize<UpdateResponse>(json);
                    // A reply without success, hasUpdate or data throws; null is returned only for
                    // a version not above 1.3.0.
                    if (result == null || !result.success || !result.hasUpdate || result.data == null)
                        throw new InvalidDataException("서버에 이 프로그램의 업데이트 정보가 없습니다.");
                    UpdateMetadata info = result.data;
                    // The version is checked before ValidateMetadata, so an older version returns
                    // null even when its checksum or size would be rejected.
                    if (ParseVersion(info.version) <= ParseVersion("1.3.0"))
                        return null;
                    ValidateMetadata(info);
                    return info;
                    }
                }
            }
        }

        private static void ValidateMetadata(UpdateMetadata info)
        {
            ParseVersion(info.version);
            // Requires exactly 64 hex digits in either case, the length of a SHA-256 digest
            // written in hex.
            if (info.checksum == null || !Regex.IsMatch(info.checksum, @"\A[0-9a-fA-F]{64}\z"))
                throw new InvalidDataException("업데이트 SHA-256 정보가 없거나 올바르지 않습니다.");
            // Size must be between 1 byte and 1 GiB, and being positive keeps the progress
            // division during download from dividing by zero.
            if (info.fileSize <= 0 || info.fileSize > 1073741824L)
                throw new InvalidDataException("업데이트 파일 크기가 올바르지 않습니다.");
        }

        internal async Task<string> DownloadAsync(UpdateMetadata info, IProgress<int> progress, CancellationToken token)
        {
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                timeout.CancelAfter(TimeSpan.FromMinutes(5));
                return await DownloadCoreAsync(info, progress, timeout.Token).ConfigureAwait(false);
            }
        }

        private async Task<string> DownloadCoreAsync(UpdateMetadata info, IProgress<int> progress, CancellationToken token)
        {
            ValidateMetadata(info);
            // A fresh GUID in the name together with FileMode.CreateNew means an existing file is
            // never opened or overwritten.
            string path = Path.Combine(Path.GetTempPath(), "hwp-merge-update-" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                string url = Server + "/api/product/hwp_merge/download?version=" + Uri.EscapeDataString(info.version);
                using (HttpResponseMessage response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    using (Stream source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (FileStream file = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None, 81920, true))
                    {
                        byte[] buffer = new byte[81920];
                        long total = 0;
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                        {
                            total += read;
                            // Throws before writing the chunk that pushes the total past the
                            // announced size.
                            if (total > info.fileSize)
                                throw new InvalidDataException("다운로드 크기가 서버 정보와 다릅니다.");
                            await file.WriteAsync(buffer, 0, read, token).ConfigureAwait(false);
                            // Because total never exceeds fileSize here, the value stays within 0
                            // to 100; for example, 40960 of 81920 bytes reports 50.
                            if (progress != null)
                                progress.Report((int)(total * 100L / info.fileSize));
                        }
                        if (total != info.fileSize)
                            throw new InvalidDataException("다운로드가 완전하지 않습니다.");
                    }
                }
                token.ThrowIfCancellationRequested();
                // Runs after both streams are closed, so VerifyPackage can reopen the file that
                // was written with FileShare.None.
                VerifyPackage(path, info.checksum);
                return path;
            }
            catch
            {
                // Any failure, cancellation included, deletes the partial or rejected file and
                // then rethrows.
                DeletePackage(path);
                throw;
            }
        }

        internal static void VerifyPackage(string path, string checksum)
        {
            using (FileStream input = File.OpenRead(path))
            using (SHA256 sha = SHA256.Create())
            {
                // BitConverter gives uppercase hex separated by dashes; removing the dashes and
                // comparing case-insensitively accepts metadata written in either case.
                string actual = BitConverter.ToString(sha.ComputeHash(input)).Replace("-", "");
                if (!string.Equals(actual, checksum, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException("업데이트 파일의 SHA-256 검증에 실패했습니다.");
                // Hashing reads the stream to its end, so it is rewound before the ZIP reader uses
                // the same handle.
                input.Position = 0;
                using (ZipArchive archive = new ZipArchive(input, ZipArchiveMode.Read))
                {
                    // Matching on FullName means both files must sit at the archive root with
                    // nonzero length; a copy inside a folder does not count.
                    if (!archive.Entries.Any(e => e.FullName == "hwp_merge.exe" && e.Length > 0) ||
                        !archive.Entries.Any(e => e.FullName == "update.exe" && e.Length > 0))
                        throw new InvalidDataException("ZIP 최상위에 hwp_merge.exe와 update.exe가 필요합니다.");
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string name = entry.FullName.Replace('\\', '/');
                        // After backslashes are normalized, an entry with a leading slash, a colon
                        // or any ".." segment throws.
                        if (name.StartsWith("/") || name.Contains(":") || name.Split('/').Contains(".."))
                            throw new InvalidDataException("설정 파일 또는 허용되지 않는 경로가 ZIP에 포함되어 있습니다.");
                        // Trailing spaces and dots are trimmed because Windows drops them from
                        // file names, so "hwp_merge.cfg." in any folder is caught as the same
                        // name.
                        if (name.Split('/').Any(part => part.TrimEnd(' ', '.').Equals("hwp_merge.cfg", StringComparison.OrdinalIgnoreCase)))
                            throw new InvalidDataException("설정 파일 또는 허용되지 않는 경로가 ZIP에 포함되어 있습니다.");
                    }
                }
            }
        }

        /// <summary>
        /// The given process id is passed as --wait-pid, and every text argument goes through
        /// Quote.
        /// </summary>
        internal static ProcessStartInfo CreateStartInfo(string directory, string zip, string checksum, int pid)
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = Path.Combine(directory, "update.exe");
            info.WorkingDirectory = directory;
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.Arguments = "--app " + Quote("HWP_merge") + " --zip " + Quote(zip) +
                " --dir " + Quote(directory) + " --wait-pid " + pid + " --launch " +
                Quote("hwp_merge.exe") + " --checksum " + Quote(checksum) + " --log " +
                Quote(Path.Combine(Path.GetTempPath(), "hwp-merge-update.log"));
            return info;
        }

        internal static string Quote(string value)
        {
            // Builds one argument for standard Windows command-line parsing, where backslashes
            // matter only before a quote or at the end. a\"b becomes "a\\\"b": the one backslash
            // is doubled and one more escapes the quote. The trailing backslash of C:\x\ is
            // doubled so it cannot escape the closing quote.
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value)
            {
                // NUL cannot be carried in a command line, so it is rejected rather than letting
                // the argument be cut short.
                if (ch == '\0')
                    throw new ArgumentException("NUL is not allowed in arguments.");
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(ch);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            return sb.Append('"').ToString();
        }

        internal static void DeletePackage(string path)
        {
            // Null or empty paths are skipped, and IO or access errors from deleting are
            // swallowed.
            try { if (!string.IsNullOrEmpty(path)) File.Delete(path); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        public void Dispose() { http.Dispose(); }
    }
}
