/*
 * Defines the records that carry problems to InfoController. ErrorMessage and WarningMessage hold
 * the same three values. Those values are fixed at construction and exposed read-only, and the two
 * classes differ only in type, which lets InfoController keep them in separate lists and filter
 * each kind on its own. MessageDetails is the mutable row that InfoController builds from either
 * kind for its displayed list, adding a running number.
 */
namespace EIPmap
{
    using com.callevio.joy.eip;

    public class ErrorMessage : INotify
    {
        private string _Description;
        private Assembly _Assembly;
        private EIPVariable _Variable;

        public ErrorMessage(string description, Assembly assembly, EIPVariable variable)
        {
            this._Description = description;
            this._Assembly = assembly;
            this._Variable = variable;
        }

        public string Description
        {
            get
            {
                return _Description;
            }
        }

        public Assembly Assembly
        {
            get
            {
                return _Assembly;
            }
        }

        public EIPVariable Variable
        {
            get
            {
                return _Variable;
            }
        }
    } 

    public class WarningMessage : INotify
    {
        private string _Description;
        private Assembly _Assembly;
        private EIPVariable _Variable;

        public WarningMessage(string description, Assembly assembly, EIPVariable variable)
        {
            this._Description = description;
            this._Assembly = assembly;
            this._Variable = variable;
        }

        public string Description
        {
            get
            {
                return _Description;
            }
        }

        public Assembly Assembly
        {
            get
            {
                return _Assembly;
            }
        }

        public EIPVariable Variable
        {
            get
            {
                return _Variable;
            }
        }
    } 

    /// <summary>
    /// Holds its own copies of a message's three references, so changing a row does not alter the
    /// stored ErrorMessage or WarningMessage.
    /// </summary>
    public class MessageDetails
    {
        /// <summary>
        /// Position of the row in InfoController's active list, taken as the list count just before
        /// the row is added, so the first row gets 0.
        /// </summary>
        public int No
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }
        
        public Assembly Assembly
        {
            get;
            set;
        }

        public EIPVariable Variable
        {
            get;
            set;

        }
    }
}
