/*
 * Watches Windows Forms messages before they are dispatched and forwards key presses and releases
 * to the keyboard object of the project controller. Keys with virtual-key codes 65 to 90, the
 * letters A to Z, go to the character handlers, and every other key goes to the special-key
 * handlers. Each key event is also written to the console. The method returns false in every case,
 * so all messages still reach their normal target.
 */
using System;
using System.Windows.Forms;
using com.callevio.joy.eip.project;

namespace EIPmap
{
    class MessageFilter : IMessageFilter
    {
        /// <summary>
        /// Win32 message and virtual-key identifiers; the system variants arrive when Alt is held
        /// or F10 is pressed.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYUP = 0x0105;
        private const int VK_CONTROL = 0x11;

        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                case WM_SYSKEYDOWN:
                    System.Console.WriteLine("****************Key Down****************");
                    System.Console.WriteLine("LParam: " + m.LParam.ToString() + " MSGID" + m.Msg + " " + m.ToString());
                    // Bit 30 of lParam is the previous key state, so this prints a nonzero value
                    // for auto-repeated key-down messages.
                    System.Console.WriteLine("Key down, LPARAM: " + ((int)m.LParam.ToInt64() & 0x40000000));
                    int lparam = (int)m.LParam.ToInt64();

                    if (m.WParam.ToInt32() < 65 || m.WParam.ToInt32() > 90)
                    {
                        System.Console.WriteLine(string.Format("CONTROL down {0:X}", m.WParam.ToInt32()));
                        EIPProjectController.Get().KeyBoard.SpecialKeyDown(m.WParam.ToInt32());
                    }
                    else if (m.WParam.ToInt32() >= 65 && m.WParam.ToInt32() <= 90)
                    {
                        // Takes the low byte of the repeat count, which sits in the low word of
                        // lParam.
                        System.Console.WriteLine("Keyboard character down count: " + ((int)m.LParam.ToInt64() & 0xFF));
                        EIPProjectController.Get().KeyBoard.CharacterKeyDown(m.WParam.ToInt32());
                    }

                    break;
                case WM_KEYUP:
                case WM_SYSKEYUP:
                        System.Console.WriteLine("****************Key Up****************");
                        System.Console.WriteLine("LParam: " + m.LParam.ToString() + " MSGID" + m.Msg + " " + m.ToString());
                        System.Console.WriteLine("Key down, LPARAM: " + ((int)m.LParam.ToInt64() & 0x40000000));

                        int lparam2 = (int)m.LParam.ToInt64();

                        if (m.WParam.ToInt32() < 65 || m.WParam.ToInt32() > 90)
                        {
                            System.Console.WriteLine("CONTROL up");
                            EIPProjectController.Get().KeyBoard.SpecialKeyUp(m.WParam.ToInt32());
                        }
                        else if (m.WParam.ToInt32() >= 65 && m.WParam.ToInt32() <= 90)
                        {
                            System.Console.WriteLine("Keyboard character up count: " + ((int)m.LParam.ToInt64() & 0xFF));
                            EIPProjectController.Get().KeyBoard.CharacterKeyUp(m.WParam.ToInt32());
                        }
                    break;
            }
            return false;
        }
    }
}
