/*
 * Pairs an image file's name, extension included, with its raw bytes, both settable later.
 */
namespace QuaviLio.Meltetec.Common
{
  public class ArticleImageFile
  {
    public string FilenameWithExtension { get; set; }
    public byte[] Data { get; set; }

    public ArticleImageFile(string filenameWithExtension, byte[] data)
    {
      this.FilenameWithExtension = filenameWithExtension;
      this.Data = data;
    }
  }
}
