/*
 * Bundles a title, a message and the related exception into one settable object that callers can
 * fill and read as a single value.
 */
using System;

namespace ServiceConfigTool
{
    public class ExceptionModel
    {
        public ExceptionModel(string title, string message, Exception exception)
        {
            Title = title;
            Message = message;
            Exception = exception;
            this.Exception = exception;
        } 
        public string Title { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }  
    }
}
