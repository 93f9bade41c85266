using DrareTra.Helpers;

namespace CyveNo
{
    /// <summary>
    /// Stands for the program's App class here: only the database field the table managers use,
    /// set as App.InitDataBase sets it.
    /// </summary>
    public class App
    {
        public static SQLiteHelper db;
    }
}
