/*
 * Keeps blob storage settings in static fields and turns them into a container URI and account SAS
 * credentials. InitalizeMyBlobStorage must run before GetContainerUri or GetCredentials, since
 * both parse the stored connection string. GetCredentials signs a new shared access signature on
 * each call instead of handing out the account key.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public static class MyBlobStorage
    {
        private static string ContainerName;
        public static string ConnectionString;
        public static bool IsAzureDeploy;

        public static void InitalizeMyBlobStorage(string _ConnectionString, string _ContainerName, bool _IsAzureDeploy)
        {
            ContainerName = _ContainerName;
            ConnectionString = _ConnectionString;
            IsAzureDeploy = _IsAzureDeploy;
        }
        /// <summary>
        /// GetContainerReference only builds a local reference. No request reaches the service, so
        /// the container is not checked to exist.
        /// </summary>
        public static Uri GetContainerUri()
        {
            CloudStorageAccount storageAccount = GetStorageAccount();
            var client = storageAccount.CreateCloudBlobClient();

            return client.GetContainerReference(ContainerName).Uri;
        }

        private static CloudStorageAccount GetStorageAccount()
        {
           
            return CloudStorageAccount.Parse(ConnectionString);
        }
        
          private static string Key()
        {
           

            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConnectionString);

           
            // Grants create, delete, list, read and write on blob containers and blobs only. It is
            // valid for 24 hours from signing and allows HTTP as well as HTTPS.
            SharedAccessAccountPolicy sharedAccessAccountPolicy = new SharedAccessAccountPolicy()
            {

                Permissions = SharedAccessAccountPermissions.Create
                          | SharedAccessAccountPermissions.Delete | SharedAccessAccountPermissions.List
                          | SharedAccessAccountPermissions.Read
                          | SharedAccessAccountPermissions.Write,
                Services = SharedAccessAccountServices.Blob,
                ResourceTypes = SharedAccessAccountResourceTypes.Container
                            | SharedAccessAccountResourceTypes.Object,
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(24),
                Protocols = SharedAccessProtocol.HttpsOrHttp
            };

            // Signing needs the parsed account to carry a shared key, so a connection string that
            // holds only a SAS token cannot produce one.
            return storageAccount.GetSharedAccessSignature(sharedAccessAccountPolicy);
        }

        public static StorageCredentials GetCredentials()
        {
            // Each call yields a token that expires 24 hours later. Credentials kept longer than
            // that stop working.
            return new StorageCredentials(Key());
        }

       
       
    }
}
