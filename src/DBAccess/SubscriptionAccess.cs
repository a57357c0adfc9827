/*
 * Stores an event subscription as a document in a Cosmos DB collection, creating the database and
 * the collection first if either is missing. SubscribeEvent drives the flow: it builds a client,
 * resolves the database and then the collection by id, and gives the new document a numeric string
 * id. It then copies the matching user's id onto the subscription and writes the document.
 * Connection settings come from environment variables, with fixed fallbacks when they are unset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EventMgmtApp.Models;
using Microsoft.Azure.Documents;
using Microsoft.Azure.Documents.Client;
using Microsoft.Azure.Documents.Linq;

namespace EventMgmtApp.DBAccess
{
    class SubscriptionAccess
    {
        private static string endpoint = Environment.GetEnvironmentVariable("EVENTDB_ENDPOINT") ?? "https://eventstore.example:443/";
        private static string authKey = Environment.GetEnvironmentVariable("EVENTDB_AUTHKEY") ?? "YOUR_AUTH_KEY";
        /// <summary>
        /// Each call builds a new client from the endpoint and key read once at type
        /// initialization.
        /// </summary>
        private static DocumentClient GetClient()
        {
            return new DocumentClient(new Uri(endpoint), authKey);
        }

        private static async Task<Database> GetDatabase(DocumentClient client)
        {

            string databaseName = "AppUseDb";

            // The lookup filters by id, so at most one database can match; when none does, one is
            // created and the implicit conversion from the response yields the Database.
            Database[] databases = client.CreateDatabaseQuery().Where(db => db.Id == databaseName).ToArray();

            Database database;
            if (databases.Any())
            {
                database = databases.First();
            }
            else
            {
                database = new Database { Id = databaseName };
                database = await client.CreateDatabaseAsync(database);
            }

            return database;
        }
        private static async Task<DocumentCollection> GetCollection(DocumentClient client, Database database)
        {
            string collectionName = "EventSubscription";

            // The query is scoped to the database's SelfLink, so a collection of the same name
            // elsewhere is not matched.
            DocumentCollection[] collections = client.CreateDocumentCollectionQuery(database.SelfLink).Where(col => col.Id == collectionName).ToArray();

            DocumentCollection collection;
            if (collections.Any())
            {
                collection = collections.First();
            }
            else
            {
                collection = await client.CreateDocumentCollectionAsync(database.SelfLink, new DocumentCollection { Id = collectionName });

            }

            return collection;
        }

        public static async Task SubscribeEvent(EventSubscription obj)
        {
            DocumentClient client = GetClient();

            Database database = await GetDatabase(client);
            DocumentCollection collection = await GetCollection(client, database);

            // The new id is one more than the highest id in the collection, so ids freed by a
            // deletion are not reused; two sign-ups counted at the same time get the same id.
            var Subscriptions = await Task.Run(() => client.CreateDocumentQuery<EventSubscription>(collection.DocumentsLink).AsEnumerable().ToList());
            // For an empty collection, DefaultIfEmpty supplies 0, so the first id is "1"; with ids
            // "7" and "12" the new id is "13". Convert.ToInt32 throws on any non-numeric id.
            if (Subscriptions != null)
                obj.id = Convert.ToString(Subscriptions.Select(p => Convert.ToInt32(p.id)).DefaultIfEmpty().Max() + 1);
            else
                obj.id = "1";

            await UserInfoAccess.GetUsers(obj.UserName);
            UserInfo User = UserInfoAccess.GetUserByUserName(obj.UserName);
            // If no user matches, UserId keeps whatever value obj already held.
            if (User != null)
            {
                obj.UserId = User.id;
            }
            await client.CreateDocumentAsync(
            collection.SelfLink,
            obj);
        }



    }
}
