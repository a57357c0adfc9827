/*
 * Stores and reads event documents in the Events collection of an Azure Cosmos DB (DocumentDB)
 * database, creating the database and collection when they are missing. Each public operation
 * builds a client, then resolves the database and then the collection before it touches documents.
 * Reading all events groups them by State into a static list, which callers fetch afterwards
 * through ReturnEventGroupList.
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
    class EventsAccess
    {
        /// <summary>
        /// Connection settings come from environment variables; the literal after ?? is used only
        /// when a variable is unset.
        /// </summary>
        private static string endpoint = Environment.GetEnvironmentVariable("EVENTDB_ENDPOINT") ?? "https://eventdb.documents.example:443/";
        private static string authKey = Environment.GetEnvironmentVariable("EVENTDB_AUTHKEY") ?? "YOUR_AUTH_KEY";

        /// <summary>
        /// Shared grouped result, empty until GetAllEventsinEventList runs and replaced by a new
        /// list on each run.
        /// </summary>
        private static List<EventGroup> EventGroupList = new List<EventGroup>();

        /// <summary>
        /// Every call returns a new client; none is cached.
        /// </summary>
        private static DocumentClient GetClient()
        {
            Uri endpointUri = new Uri(endpoint);
            DocumentClient client = new DocumentClient(endpointUri, authKey);



            return client;
        }
        private static async Task<Database> GetDatabase(DocumentClient client)
        {
            string databaseName = "AppUseDb";

            // Looks the database up by id and creates it only when the query finds none;
            // GetCollection resolves the collection the same way.
            Database database = client.CreateDatabaseQuery().Where(db => db.Id == databaseName).ToArray().FirstOrDefault();

            if (database == null)
            {
                database = new Database { Id = databaseName };
                database = await client.CreateDatabaseAsync(database);
            }

            return database;
        }
        private static async Task<DocumentCollection> GetCollection(DocumentClient client, Database database)
        {
            // Get existing collection
            string collectionName = "Events";

            DocumentCollection collection = client.CreateDocumentCollectionQuery(database.SelfLink).Where(col => col.Id == collectionName).ToArray().FirstOrDefault();

            if (collection == null)
            {
                collection = new DocumentCollection
                {
                    Id = collectionName
                };

                collection = await client.CreateDocumentCollectionAsync(database.SelfLink, collection);
            }

            return collection;
        }

        public static async Task AddEvent(Events obj)
        {
            //Get Database, Create if not found
            var client = GetClient();
            var database = await GetDatabase(client);
            // Get Collection for insertion,Create if not found
            DocumentCollection collection = await GetCollection(client, database);
            
            List<Events> Events = await Task.Run(() => client.CreateDocumentQuery<Events>(collection.DocumentsLink).AsEnumerable().ToList());
            // Ids are whole numbers kept as strings. With ids "3" and "7" the new id is "8", and
            // an empty collection gives DefaultIfEmpty's 0, so "1". An id that is not an integer
            // string makes Convert.ToInt32 throw.
            obj.id = Convert.ToString(Events.Select(p => Convert.ToInt32(p.id)).DefaultIfEmpty().Max() + 1);
            // Reloads users before the mail lookup; an organizer with no matching user gets UserId
            // "0".
            await UserInfoAccess.GetUsers();
            UserInfo User = UserInfoAccess.GetUserByMailId(obj.OrganizerMailId);
            if (User != null)
            {
                obj.UserId = User.id;
            }
            else{

                obj.UserId = "0";
            }

            await client.CreateDocumentAsync(collection.SelfLink, obj);
            
        }
        public static async Task RemoveEvent(Events obj)
        {
            var client = GetClient();
            var database = await GetDatabase(client);
            DocumentCollection collection = await GetCollection(client, database);

            await client.DeleteDocumentAsync(UriFactory.CreateDocumentUri(database.Id, collection.Id, obj.id));
        }
        public static List<EventGroup> ReturnEventGroupList()
        {
            return EventGroupList;
        }


        public static async Task GetAllEventsinEventList()
        {
            var client = GetClient();
            var database = await GetDatabase(client);
            // Get Collection, Create if not found
            DocumentCollection collection = await GetCollection(client, database);

            List<Events> Events = await Task.Run(() => client.CreateDocumentQuery<Events>(collection.DocumentsLink).AsEnumerable().ToList());


            List<string> states = Events.Select(p => p.State).Distinct().ToList();
            
            // A fresh list replaces the old one, so lists returned earlier by ReturnEventGroupList
            // keep the previous groups.
            EventGroupList = new List<EventGroup>();
            foreach (var s in states)
            {
                List<Events> Elist = Events.Where(p => p.State == s).ToList();

                // State "Texas" gives Title "Texas" and SubTitle "T"; a null or empty state gives
                // "" for both, and null-state events form their own group.
                EventGroup EGObj = new EventGroup(s ?? "", string.IsNullOrEmpty(s) ? "" : s.Substring(0, 1));

                for  (int i=0; i<(Elist.Count());i++)
                {
                    EGObj.Add(Elist[i]);
                }

               
                EventGroupList.Add(EGObj);
            }
            
        }
    }


}
