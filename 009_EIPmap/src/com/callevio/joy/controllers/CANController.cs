/*
 * Singleton for CAN message helpers, built on the first access to Instance without locking, while
 * the protected constructor keeps other code from making more. getListOfMessageNames ignores its
 * argument and returns the same one-name array each time, and Updated does nothing.
 */
using System;
using System.Collections.Generic;
using com.callevio.joy.can;

namespace com.callevio.joy.controllers
{
    public class CANController
    {
        private static CANController __CANController = null;

        protected CANController() {}

        public static CANController Instance
        {
            get 
            {
                if (__CANController == null)
                {
                    __CANController = new CANController();
                }
                return CANController.__CANController;
            }
        }
        protected void Updated(Dictionary<Guid, CANVariable> cm)
        {
        }

        public String[] getListOfMessageNames(List<CANMessage> list)
        {
            String[] list1 = { "candefinterface" };
            return list1;
        }
    }
}
