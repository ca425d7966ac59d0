/*
 * Holds one record's data as seven plain get/set properties, each backed by a private field, with
 * no logic of its own; the ints start at 0 and the strings at null.
 */
namespace updata.Module
{
    public class item
    {
        private string f_filename; public string filename { get { return f_filename; } set { f_filename = value; } }
        private string f_address; public string address { get { return f_address; } set { f_address = value; } }
        private string f_location; public string location { get { return f_location; } set { f_location = value; } }
        private int f_filetype; public int filetype { get { return f_filetype; } set { f_filetype = value; } }
        /// <summary>
        /// Declared as int, so it holds values only up to int.MaxValue.
        /// </summary>
        private int f_filesize; public int filesize { get { return f_filesize; } set { f_filesize = value; } }
        private int f_isreg; public int isreg { get { return f_isreg; } set { f_isreg = value; } }
        private int f_deccompressfile; public int deccompressfile { get { return f_deccompressfile; } set { f_deccompressfile = value; } }
    }
}
