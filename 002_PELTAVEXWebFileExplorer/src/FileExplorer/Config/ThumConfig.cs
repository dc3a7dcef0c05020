/*
 * Holds thumbnail settings as plain fields, filled one by one from the XML config when it loads.
 */
namespace PELTAVEX.Web.FileExplorer.FileExplorer.Config
{
    public class ThumConfig
    {
        public bool Enabled;
        public string ThumbPath;
        public int Width;
        public int Height;
        public int JpegQuality;
        public int PngCompressionLevel;
        public int PngColorDepth;
    }
}
