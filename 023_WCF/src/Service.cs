/*
 * Class exposing start and stop for a Topshelf host. Both bodies are empty, so neither call does
 * any work.
 */
using Topshelf;

namespace WCF
{
    class Service
    {
        #region Functions ////////////////////////////////////////////////////////////////////////////
        public void stop() 
        { 
        }
        
        public void start() 
        { 
        }
        #endregion Functions /////////////////////////////////////////////////////////////////////////
    }
}
