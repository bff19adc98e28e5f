// Stand-in for the Firebase SDK's cloud storage (Firebase.Storage): a file is kept under the
// server folder at its storage path; reading a missing file fails, as the SDK's does.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public sealed class FirebaseStorage
    {
        static readonly FirebaseStorage instance = new FirebaseStorage();

        public static FirebaseStorage DefaultInstance { get { return instance; } }
        public StorageReference RootReference { get { return new StorageReference(""); } }
    }

    /// <summary>
    /// This carries nothing here, while the SDK's metadata reports the object's path, size and
    /// times.
    /// </summary>
    public sealed class StorageMetadata { }

    public sealed class StorageReference
    {
        readonly string path;

        internal StorageReference(string path) { this.path = path; }

        public StorageReference Child(string pathString) { return new StorageReference(path + "/" + pathString); }

        public Task<StorageMetadata> PutBytesAsync(byte[] bytes)
        {
            try
            {
                string file = Server.File(path);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, bytes);
                return Task.FromResult(new StorageMetadata());
            }
            catch (Exception e) { return Task.FromException<StorageMetadata>(e); }
        }

        public Task<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
        {
            string file = Server.File(path);
            if (!File.Exists(file)) return Task.FromException<byte[]>(new FileNotFoundException("Object does not exist at location.", path));
            byte[] bytes = File.ReadAllBytes(file);
            if (bytes.Length > maxDownloadSizeBytes) return Task.FromException<byte[]>(new IOException("The file is larger than the download size allowed."));
            return Task.FromResult(bytes);
        }
    }
}
