/*
 * Reads and writes user documents in the "UserInfo" collection of the Cosmos DB database
 * "AppUseDb", and creates the database and collection the first time they are missing. GetUsers
 * replaces a static list with the matching documents, and the lookup methods search only that
 * list, so they see just what the last GetUsers call loaded. Authenticate chains a filtered load
 * and a lookup, then leaves a message in a static field that GetAuthResult reads later. Each
 * public database call builds a new DocumentClient from the endpoint and key taken from
 * environment variables.
 */
using EventMgmtApp.Models;
using Microsoft.Azure.Documents;
using Microsoft.Azure.Documents.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EventMgmtApp.DBAccess
{
    class UserInfoAccess
    {
        private static string endpoint = Environment.GetEnvironmentVariable("EVENTDB_ENDPOINT") ?? "https://eventdb.documents.example:443/";
        private static string authKey = Environment.GetEnvironmentVariable("EVENTDB_AUTHKEY") ?? "YOUR_AUTH_KEY";

        /// <summary>
        /// Shared by all callers and replaced whole by each GetUsers call, so after GetUsers("ann")
        /// GetUserByMailId finds only ann's documents.
        /// </summary>
        static List<UserInfo> UserInfoList = new List<UserInfo>();
        /// <summary>
        /// Null until the first Authenticate call, then one of three fixed messages.
        /// </summary>
        static string AuthResult = null;

        private static DocumentClient GetClient()
        {
            return new DocumentClient(new Uri(endpoint), authKey);
        }
        private static async Task<Database> GetDatabase(DocumentClient client)
        {
            string databaseName = "AppUseDb";

            // ToArray runs the id-filtered query before FirstOrDefault picks the match, and an
            // empty result leads to creation below.
            Database database = client.CreateDatabaseQuery().Where(db => db.Id == databaseName).ToArray().FirstOrDefault();

            if (database == null)
            {
                database = await client.CreateDatabaseAsync(new Database { Id = databaseName });
            }

            return database;
        }
        private static async Task<DocumentCollection> GetCollection(DocumentClient client, Database database)
        {
            string collectionName = "UserInfo";

            DocumentCollection collection = client.CreateDocumentCollectionQuery(database.SelfLink).Where(col => col.Id == collectionName).ToArray().FirstOrDefault();

            if (collection == null)
            {
                collection = await client.CreateDocumentCollectionAsync(database.SelfLink, new DocumentCollection { Id = collectionName });
            }

            return collection;
        }

        public static async Task GetUsers(string username = null)
        {
            var client = GetClient();
            var database = await GetDatabase(client);
            DocumentCollection collection = await GetCollection(client, database);

            // The user name is sent as a query parameter, not pasted into the SQL text; with no
            // name every document is read.
            SqlQuerySpec query = username == null ? new SqlQuerySpec("SELECT * FROM c")
                : new SqlQuerySpec("SELECT * FROM c WHERE c.UserName = @UserName", new SqlParameterCollection { new SqlParameter("@UserName", username) });
            // Task.Run moves the synchronous enumeration of the query off the calling thread.
            UserInfoList = await Task.Run(() => client.CreateDocumentQuery<UserInfo>(collection.DocumentsLink, query).AsEnumerable().ToList());
        }

        public static List<UserInfo> UserList()
        {
            return UserInfoList;
        }

        public static UserInfo GetUserByMailId(string mailId)
        {
            return UserInfoList.Where(p => p.EmailId == mailId).FirstOrDefault();
        }

        public static UserInfo GetUserByUserName(string username)
        {
            return UserInfoList.Where(p => p.UserName == username).FirstOrDefault();
        }

        public static async Task Authenticate(string username, string password)
        {
            // Only documents with this user name are loaded, so the lookup below can only find
            // this name or nothing.
            await GetUsers(username);
            UserInfo User = GetUserByUserName(username);
            if (User == null)
            {
                AuthResult = "Unknown User Name.";
            }
            else if (User.Password != password)
            {
                AuthResult = "Wrong Password.";
            }
            else
            {
                AuthResult = "Login Successful.";
            }
        }

        public static string GetAuthResult()
        {
            return AuthResult;
        }

        public static async Task RegisterUser(UserInfo obj)
        {
            var client = GetClient();
            var database = await GetDatabase(client);
            DocumentCollection collection = await GetCollection(client, database);

            // Every user document is read only to count them.
            List<UserInfo> Users = await Task.Run(() => client.CreateDocumentQuery<UserInfo>(collection.DocumentsLink).AsEnumerable().ToList());
            // The new id is one past that count, as text: with 3 stored users the new document
            // gets id "4".
            obj.id = Convert.ToString(Users.Count() + 1);

            await client.CreateDocumentAsync(collection.SelfLink, obj);
        }
    }
}
