/*
 * Reads text files by partition. DSM files are located through the injected IArmService's local
 * file list, and record files are read from a fixed records folder under roaming application data.
 * After reading, both paths try to decrypt the text and return the raw text when decryption
 * throws, so encrypted and plain files are both accepted. Lookup and read failures are rethrown as
 * FileStoreException, or as FileStoreFileNotFoundException when the file cannot be found, with the
 * original exception kept as the inner one.
 */
using System;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Encryption;

namespace PRIRONOR.Calralio.Core.DSM
{

  public class DsmFileStore : IFileStore
  {
    private readonly IArmService _armService;

    public DsmFileStore(IArmService armService)
    {
      _armService = armService;
    }

    /// <summary>
    /// Dispatches on the partition; a value outside the enum throws ArgumentOutOfRangeException.
    /// </summary>
    public string ReadAllText(FileStorePartition partition, string fileName)
    {

      switch (partition)
      {
        case FileStorePartition.Dsm:
          return ReadAllTextFromDsm(fileName);

        case FileStorePartition.ServiceLibrary:
          throw new NotImplementedException();

        case FileStorePartition.Records:
          return ReadAllTextFromRecords(fileName);

        default:
          throw new ArgumentOutOfRangeException(nameof(partition), partition, null);
      }
    }

    /// <summary>
    /// Resolves the local path through the service's file list, reads the whole file, then attempts
    /// decryption.
    /// </summary>
    private string ReadAllTextFromDsm(string fileName)
    {
      string path = GetFullFilePath(fileName);

      string content;
      try
      {
        using (var reader = new StreamReader(path))
        {
          content = reader.ReadToEnd();
        }
      }
      catch (Exception e)
      {
        // The error message shows the path with forward slashes turned into backslashes.
        string shortPath = path.Replace('/',
          '\\');
        throw new FileStoreException(
          string.Format(PRIRONOR.Calralio.Core.Properties.CoreText.FileStoreExceptionCannotReadFile, shortPath), e);
      }

      try
      {
        // If decryption throws, that exception is dropped and the undecrypted content below is
        // returned instead.
        return Cryptor.DecryptString(content);
      }
      catch (Exception)
      {
        
      }

      return content;
    }

    private string ReadAllTextFromRecords(string fileName)
    {
      if (string.IsNullOrEmpty(fileName))
      {
        throw new ArgumentNullException(nameof(fileName));
      }

      // Path.GetFileName keeps only the last segment, so "sub\log.xml" reads "log.xml" from the
      // records folder.
      string path =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
          @"Synerex Alnolor\DSM\LARS III\Records", Path.GetFileName(fileName));

      string output;
      try
      {
        using (var reader = new StreamReader(path))
        {
          output = reader.ReadToEnd();
        }
      }
      catch (FileNotFoundException e)
      {
        // A missing file gets the dedicated not-found exception, which keeps it apart from other
        // read failures.
        throw new FileStoreFileNotFoundException(
          string.Format(PRIRONOR.Calralio.Core.Properties.CoreText.FileStoreExceptionCannotReadFile, path), e);
      }
      catch (Exception e)
      {
        throw new FileStoreException(
          string.Format(PRIRONOR.Calralio.Core.Properties.CoreText.FileStoreExceptionCannotReadFile, path), e);
      }

      try
      {
        return Cryptor.DecryptString(output);
      }
      catch (Exception)
      {
        
      }

      return (output);
    }

    /// <summary>
    /// Returns the file distribution folder under roaming application data; any partition other
    /// than ServiceLibrary throws.
    /// </summary>
    public string GetBasePath(FileStorePartition partition)
    {
      if (partition != FileStorePartition.ServiceLibrary)
      {
        throw new NotImplementedException("Currently only FileStorePartition.ServiceLibrary supported");
      }

      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Synerex Alnolor\DSM\FileDistribution\");
    }

    // get the full path to the file
    private string GetFullFilePath(string fileName)
    {
      ServiceFileData[] serviceFileDatas;
      try
      {
        // Any failure while listing local files becomes a FileStoreException.
        serviceFileDatas = _armService.GetLocalFiles(ServiceTools.Calralio);
      }
      catch (Exception e)
      {
        throw new FileStoreException(Properties.CoreText.FileStoreExceptionCannotReadFileList, e);
      }
      
      // An empty list is reported as not found rather than as a lookup failure.
      if (!serviceFileDatas.Any())
      {
        throw new FileStoreFileNotFoundException(Properties.CoreText.FileStoreFileNotFoundExceptionListIsEmpty);
      }

      ServiceFileData fileData;
      try
      {
        // Single needs exactly one entry whose FileName equals fileName, case included; no match
        // and several matches both become FileStoreFileNotFoundException.
        fileData = serviceFileDatas.Single(f => fileName.Equals(f.FileName));
      }
      catch (Exception e)
      {
        throw new FileStoreFileNotFoundException(
          String.Format(Properties.CoreText.FileStoreFileNotFoundExceptionFileDoesntExist, fileName), e);
      }

      try
      {
        // The matched name is turned into the downloaded file's path, which the caller then opens.
        return _armService.GetDownloadedFile(fileData.FileName);
      }
      catch(Exception e)
      {
        throw new FileStoreException(Properties.CoreText.FileStoreExceptionCannotGetFileInfo, e);
      }
    }

  }
}
