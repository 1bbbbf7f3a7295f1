/*
 * Serializable edit request for one script test, in which IsDisable and IsDelete are two views of
 * a single stored flag.
 */
using System;

namespace DiagnosticSharedModels.Requests
{
    [Serializable]
    public class RequestEditScriptTest : FrontendRequest
    {
        bool is_toggle_disable;

        public Guid Id { get; set; }

        public bool IsDisable
        {
            get
            {
                return is_toggle_disable;
            }
            set
            {
                is_toggle_disable = value;
            }
        }

        /// <summary>
        /// The inverse of IsDisable. Setting IsDelete to true stores false, so IsDisable then reads
        /// false, and setting either property overwrites the other.
        /// </summary>
        public bool IsDelete
        {
            get
            {
                return !is_toggle_disable;
            }
            set
            {
                is_toggle_disable = !value;
            }
        }
    }
}
