/*
 * Singleton holding the current EIP definition as an EIPProject, which starts empty when Instance
 * first builds the controller. Observers subscribe to Updates, and the protected Updated method
 * raises it with a given project, skipping the call when nobody has subscribed. MAX_ASSEMBLY_SIZE
 * holds the same 248-byte figure as MainForm's own limit, and the two enums name validation modes
 * and return codes.
 */
using com.callevio.joy.LibJoyEIP.eip;

namespace com.callevio.joy.controllers
{
    public class EIPController
    {
        public const int MAX_ASSEMBLY_SIZE = 248;
        public enum ValidationType
        {
            CHECK,
            CHECK_AND_EXPORT
        }

        public enum ValidationReturnCodes
        {
            SUCCESS_CAN_MESSAGE_VALID,
            ERROR_CAN_MESSAGE_INVALID
        }

        private static EIPController __EIPController = null;

        protected EIPController()
        {
            EIPDefinition = new EIPProject();
        }
        public static EIPController Instance
        {
            get
            {
                if (__EIPController == null)
                {
                    __EIPController = new EIPController();
                }
                return __EIPController;
            }
        }

        protected void Updated(EIPProject msgs)
        {
            // Notify observers of an update (EIP Definition is updated)
            if (Updates != null)
            {
                Updates(msgs);
            }
        }

        public EIPProject EIPDefinition
        {
            get;
            set;
        }

        public delegate void UpdatedDetected(EIPProject message);

        public event UpdatedDetected Updates;
    }
}
