// Stand-in for the Firebase SDK's sign-in (Firebase.Auth): anonymous sign-in gives each device
// (its data folder, Application.persistentDataPath) a user id that lasts across runs, kept in
// auth.json in the server folder; a device that signed in once is signed in at start, as the SDK
// restores its user.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        internal readonly string id;
        internal FirebaseUser(string id) { this.id = id; }
    }

    public sealed class FirebaseAuth
    {
        static readonly FirebaseAuth instance = new FirebaseAuth();

        public static FirebaseAuth DefaultInstance { get { return instance; } }

        public FirebaseUser CurrentUser
        {
            get
            {
                string id = (string)Users()[Application.persistentDataPath];
                return id == null ? null : new FirebaseUser(id);
            }
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            JObject users = Users();
            string device = Application.persistentDataPath;
            if (users[device] == null)
            {
                const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
                users[device] = new string(Enumerable.Range(0, 28).Select(i => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
                File.WriteAllText(Server.File("auth.json"), users.ToString());
            }
            return Task.FromResult(new FirebaseUser((string)users[device]));
        }

        static JObject Users()
        {
            string file = Server.File("auth.json");
            return File.Exists(file) ? (JObject)Server.Json(File.ReadAllText(file)) : new JObject();
        }
    }
}
