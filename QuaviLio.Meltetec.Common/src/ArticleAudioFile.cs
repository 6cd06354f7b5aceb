/*
 * Pairs an audio file's name, extension included, with its raw bytes, both settable later.
 */
namespace QuaviLio.Meltetec.Common
{
  public class ArticleAudioFile
  {
    public string FilenameWithExtension { get; set; }
    public byte[] Data { get; set; }

    public ArticleAudioFile(string filenameWithExtension, byte[] data)
    {
      this.FilenameWithExtension = filenameWithExtension;
      this.Data = data;
    }
  }
}
