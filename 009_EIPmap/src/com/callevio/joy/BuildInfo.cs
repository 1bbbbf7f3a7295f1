/*
 * Supplies the program's version and build date as fixed strings through one eagerly created
 * shared instance. The values are set only in the private constructor, so changing them means
 * editing its literals.
 */
namespace com.callevio.joy
{
    public class BuildInfo
    {
        private static readonly BuildInfo _Instance = new BuildInfo();
        private string _Version;
        private string _BuildDate;

        public static BuildInfo Instance
        {
            get
            {
                return _Instance;
            }
        }

        public string Version
        {
            get
            {
                return _Version;
            }
        }

        public string BuildDate
        {
            get
            {
                return _BuildDate;
            }
        }

        private BuildInfo()
        {
            this._Version = "1.3.4";
            this._BuildDate = "2014-09-02";
        }
    }
}
