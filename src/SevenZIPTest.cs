using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using MisaTro.Utilities;

public class SevenZIPTest : MonoBehaviour
{
   #region Instance Data
   WWW www;
   int lzres = 0;
   string myFile;
   private string path;
   private bool largeFile = false;
   public bool isDone;
   public string htmlPath;
   #endregion
   #region Public Methods
   /// <summary>
   /// Runs the specified filename.
   /// </summary>
   /// <param name='fileName'>
   /// File name.
   /// </param>
   public void Run(string fileName)
   {
      this.isDone = false;
      this.myFile = fileName;
      Debug.Log(">>>>>>>>>>>>> StartCoroutine");

      StartCoroutine(this.Download7ZFile());
   }
   #endregion

   #region Coroutines
   /// <summary>
   /// Downloads the 7Z file.
   /// </summary>
   /// <returns>
   /// The 7 zip file.
   /// </returns>
   IEnumerator Download7ZFile()
   {
      //Used for cold processes, dont delete
      this.path = Application.persistentDataPath + "/" + this.myFile;

      //Clear 7zip if exist, Dont delete
      if (File.Exists(path + ".7z"))
         File.Delete(path + ".7z");
      
      var url = "http://bundles.example/unity_bundles/" +  this.myFile + ".7z";
      Debug.Log("WWW Request: [" + url + "]");
      www = new WWW(url);
      
      // Wait until is Done
      yield return www;
      // If failed something went wrong
      if (www.error !=  null)
      {
         Debug.Log("WWW Error: " + www.error);
         www.Dispose();
         www = null;
         this.isDone = true;
         yield break;
      }
      
      Debug.Log(">>>>>>>>>>>>> Start Create 7ZIP Temp file");
      FileStream fs = new FileStream(path + ".7z", FileMode.Create);
      fs.Write(www.bytes, 0, www.size);
      
      // This is used as a flag to call the appropiate compression method
      this.largeFile = false;
      if (FileUtils.ConvertBytesToMegabytes(fs.Length) > 30)
         this.largeFile = true;
      
      fs.Close();
      fs.Dispose();
      // WWW is a memory consuming object, dispose it.
      www.Dispose();
      www = null;
      Debug.Log(">>>>>>>>>>>>> Finish Create 7ZIP Temp file");
      
      // At this point decompress
      Debug.Log("<<<<<<<<<<<<<<<<< Start file decompression");
      this.Decompress7Zip();
      Debug.Log(">>>>>>>>>>>>>>>>> Finish file decompression");
      
      // Signal downloading and ZIP are finished
      this.isDone = true;
      this.htmlPath = this.path + "/index.html";
      Debug.Log(">>>>>>>>>>>>> FinishCoroutine");
      this.htmlPath = this.path + "/index.html";
   }
   #endregion
   
   #region Private Methods
   /// <summary>
   /// Decompress7s the zip.
   /// </summary>
   void Decompress7Zip()
   {
      Debug.Log(">>>>>>>>>>>> Creating Asset HTML Directory [" + path + "]");
      // If the path already exist, the assets creates a null document
      // this must be checked before creating the directory
      if (FileUtils.ExistsDirectory(path))
         FileUtils.DeleteDirectory(path);
      FileUtils.CreateDirectory(this.path);
            
      Debug.Log("<<<<<<<<<<<<<<<<<Start Asset HTML decompression");
      // res is the result of the call.
      // for further documentation see the lzma class in the plugin folder
      int res = 0;
      res = lzma.doDecompress7zip(this.path + ".7z", Application.persistentDataPath, this.largeFile, true);
      
      if (res != 1)
      {
         var message = string.Empty;

         switch (res)
         {
         case 2:
            message = "7ZIP: Could not find requested file in archive";
            break;
         case -1:
            message = "7ZIP: Could not open input(7z) file";
            break;
         case -2:
            message = "7ZIP: Decoder doesn't support this archive";
            break;
         case -3:
            message = "7ZIP: Can not allocate memory";
            break;
         case -4:
            message = "7ZIP: CRC error of 7z file";
            break;
         case -5:
            message = "7ZIP: Unknown error";
            break;
         case -6:
            message = "7ZIP: Can not open output file (usually when the path to write to, is invalid)";
            break;
         case -7:
            message = "7ZIP: Can not write output file";
            break;
         case -8:
            message = "7ZIP: Can not close output file";
            break;
         }

         throw new InvalidOperationException(message);
      }
      else
      {
         // Dont delete, if not the 7z will be always in memory
         FileUtils.DeleteFile(path + ".7z");
         
         Debug.Log(">>>>>>>>>>>>>>>>>Finish Asset HTML decompression");
      }
   }
   #endregion
}
