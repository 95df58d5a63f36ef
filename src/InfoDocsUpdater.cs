/*
 * Keeps the local data sheets in step with the server. Run asks the server for the current hash
 * and download URL of each sheet in GHConst.SERVER_INFO_FILES, and hashes the text that
 * InfoDocs.LoadAsText currently returns for it. It downloads each sheet whose hashes differ. Each
 * download is encrypted, written where LoadAsText looks first, and then reported through
 * GameController's InfoDocUpdatedDelegate.
 */
using UnityEngine;
using LoLSDK;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using BestHTTP;

public class InfoDocsUpdater
{
    private static RequestFinishedDelegate updateInfoFilesCallback;

    public InfoDocsUpdater()
    {
        // nothing to do here
    }
	
    public static void Run()
    {
        var filePath = SaveModel.GetDocumentPath() + "gamedata/";
        
        // The folder is created up front so the download callbacks can open files in it without
        // checking.
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }

        //Compare our local data with the data listed in the infodocs
        ServerAPI.InfoFilesVersion((response) =>
        {
            if (response.IsSuccess == false)
            {
                return;
            }

            ServerResponse serverInfo;
            string currentHash;
            string infoDocName;
            string infoDocsChangedStr = string.Empty;
            for (int i = 0; i < GHConst.SERVER_INFO_FILES.Length; i++)
            {
                infoDocName = GHConst.SERVER_INFO_FILES[i];
                serverInfo = response.GetServerResponse(infoDocName);
                // The hash is taken over the decrypted or bundled text, so the server hash must be
                // computed over the plain sheet content for unchanged sheets to be skipped.
                currentHash = GHEncryption.Md5Sum(InfoDocs.LoadAsText(infoDocName));

                if (currentHash != serverInfo.GetString("hash"))
                {
                    if (GameModel.isTestMode)
                    {
                        Debug.Log("New version of " + infoDocName + " found in server.");
                        infoDocsChangedStr += infoDocName + ",";
                    }
                    DownloadInfoFoc(infoDocName, serverInfo.GetString("url"));
                }
            }

            // The loop only starts the downloads, so this test-mode notice lists sheets whose
            // hashes differed, not sheets that have finished downloading.
            if (GameModel.isTestMode && infoDocsChangedStr.Length > 1)
            {
                Singleton<NotificationModel>.instance.CreateNotification(infoDocsChangedStr + " changed");
            }
        });
    }

    private static void DownloadInfoFoc(string infoDocName, string downloadUrl)
    {
        HTTPRequest infoDocDownloadRequest = new HTTPRequest(new System.Uri(downloadUrl), (request, response) =>
        {
            var filePath = string.Format("{0}{1}{2}.fadat", 
                                         SaveModel.GetDocumentPath(), 
                                         "gamedata/", 
                                         GHEncryption.Md5Sum(infoDocName));

            // A failed download leaves any earlier local copy in place, so the next Run compares
            // against that copy again.
            if (response.IsSuccess == false)            
            {
                //Failed to downloading file
                return;
            }

            if (GameModel.isTestMode)
            {
                Debug.Log(string.Format("{0} info file downloaded", infoDocName));
            }

            string encryptedResponse = GHEncryption.SimpleEncrypt(response.DataAsText);
            // FileMode.Create overwrites any earlier copy; disposing the writer below also closes
            // this stream.
            Stream stream = File.Open(filePath, FileMode.Create, FileAccess.Write);
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(encryptedResponse);
                writer.Flush();
            }
            //Execute a callback to indicate file has been updated
            //callback will receive string of file that has been updated
            if (Singleton<GameController>.instance.InfoDocUpdatedDelegate != null)
                Singleton<GameController>.instance.InfoDocUpdatedDelegate(infoDocName);
        });

        infoDocDownloadRequest.Send();
    }
}
