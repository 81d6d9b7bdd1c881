/*
 * Sets up the storage table used for report documents. InitializeMyCloudStorage first checks the
 * connection string by parsing it into the private cloudStorageAccount field. It then builds the
 * public cloudTable from the separate account name and key over HTTPS. The table's account
 * therefore comes from the name and key, not from the connection string. cloudTable is null until
 * initialization runs.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Table;
using System;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public static class MyCloudStorage
    {
        private static string MyTableName;
        public static CloudTable cloudTable;
        public static string ConnectionString;
        private static CloudStorageAccount cloudStorageAccount;

        public static void InitializeMyCloudStorage(string MyAccountName, string MyAccountKey,
                                                    string TableName, string Connection)
        {
            // Parsing comes first so that a bad connection string fails before any field is
            // assigned. The returned account is discarded.
            CreateStorageAccountFromConnectionString(Connection);

            ConnectionString = Connection;
            StorageCredentials storageCredentials = new StorageCredentials(MyAccountName, MyAccountKey);
            // This local shadows the static field of the same name, so the field keeps the account
            // parsed from the connection string. The true argument selects HTTPS endpoints.
            CloudStorageAccount cloudStorageAccount = new CloudStorageAccount(storageCredentials, true);
            CloudTableClient cloudTableClient = cloudStorageAccount.CreateCloudTableClient();
            // Only a reference is made here. The table is not created.
            cloudTable = cloudTableClient.GetTableReference(TableName);

        }

        private static CloudStorageAccount CreateStorageAccountFromConnectionString(string storageConnectionString)
        {
            try
            {
                cloudStorageAccount = CloudStorageAccount.Parse(storageConnectionString);
            }
            catch (FormatException)
            {
                Console.WriteLine("Invalid storage account information provided. Please confirm the AccountName and AccountKey are valid in the app.config file - then restart the application.");
                // A bare throw passes the original exception and stack trace to the caller after
                // logging.
                throw;
            }
            catch (ArgumentException)
            {
                Console.WriteLine("Invalid storage account information provided. Please confirm the AccountName and AccountKey are valid in the app.config file - then restart the sample.");
                // Blocks until a line is read from console input, then rethrows.
                Console.ReadLine();
                throw;
            }

            return cloudStorageAccount;
        }


    }
}
