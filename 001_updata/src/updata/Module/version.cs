/*
 * Carries a version record as five plain properties with no logic; code, name and description
 * start as null, and mandatory and whole start as false.
 */
namespace updata.Module
{
    public class version
    {
        private string f_code; public string code { get { return f_code; } set { f_code = value; } }
        private string f_name; public string name { get { return f_name; } set { f_name = value; } }
        private string f_description; public string description { get { return f_description; } set { f_description = value; } }
        private bool f_mandatory = false; public bool mandatory { get { return f_mandatory; } set { f_mandatory = value; } }
        private bool f_whole = false; public bool whole { get { return f_whole; } set { f_whole = value; } }
    }
}
