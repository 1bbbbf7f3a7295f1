/*
 * Serializable record of a registered OID with an id, name, description and checked flag.
 */
using System;

namespace DiagnosticSharedModels.Objects
{
    [Serializable]
    public class RegisteredOid
    {
        public Guid Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Unlike the Model-based classes, this setter only stores the value and raises no change
        /// notification.
        /// </summary>
        bool is_checked;
        public bool IsChecked
        {
            get
            {
                return is_checked;
            }
            set
            {
                is_checked = value;
            }
        }
    }
}
