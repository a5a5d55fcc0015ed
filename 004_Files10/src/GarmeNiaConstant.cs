/*
 * Constants for the app-data folder, the shared-list file path and an empty JSON reply.
 */
namespace Files_1_0
{
    class GarmeNiaConstant
    {
        public const string PROJECTFOLDERNAME = @"\garmenia\Files_1_0";
        public const string STORAGEFILENAME   = @"\garmenia\Files_1_0\\SharedFilesInfo.osl";
        public const string EMPTYARRAY = @"[]";
    }
}
