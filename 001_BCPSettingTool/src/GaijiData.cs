/*
 * Plain data holder of seven integer fields for size, kind, code, offsets and character gap, plus
 * a file name, with no behavior.
 */
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    public class GaijiData
    {
        public int Width;
        public int Height;
        public int Kind;
        public int Code;
        public int LeftOffset;
        public int TopOffset;
        public int CharacterGap;

        public string FileName = "";
    }

}
