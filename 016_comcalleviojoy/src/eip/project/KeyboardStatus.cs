/*
 * Tracks whether each letter key A to Z and each of twelve special keys is pressed or released,
 * fed by callers that pass key codes to the Down and Up methods. Letter keys are stored by their
 * Keys code; special keys are stored by ESpecialKeys after their Windows virtual-key codes are
 * mapped. Only a change of state raises CharacterKeyChange or SpecialKeyChange, so repeated down
 * calls from a held key do not fire again. The query methods read the stored state and never
 * change it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace com.callevio.joy.eip.project
{

   public class KeyboardStatus
   {

      public enum EKeyState
      {
         PRESSED,
         RELEASED
      }

      /// <summary>
      /// The constructor and IsAnySpecialKeyPressed loop from SHIFT to ENTER, relying on these
      /// members being 0 to 11 with no gaps. A member added after ENTER would be skipped there and
      /// missing from the dictionary, so lookups for it would throw.
      /// </summary>
      public enum ESpecialKeys
      {
         SHIFT,
         LSHIFT,
         RSHIFT,
         CONTROL,
         LCONTROL,
         RCONTROL,
         ALT,
         LALT,
         RALT,
         SPACE,
         TAB,
         ENTER
      }

      //
      // M A C R O S
      // ___________
      //
      private const int VK_SHIFT = 0x10;
      /// <summary>
      /// These are Windows virtual-key codes. The generic codes (0x10, 0x11, 0x12) and the
      /// left/right codes map to separate entries, so a VK_SHIFT call changes SHIFT but not LSHIFT
      /// or RSHIFT.
      /// </summary>
      private const int VK_LSHIFT = 0xA0;
      private const int VK_RSHIFT = 0xA1;
      private const int VK_CONTROL = 0x11;
      private const int VK_LCONTROL = 0xA2;
      private const int VK_RCONTROL = 0xA3;
      private const int VK_MENU = 0x12;
      private const int VK_LMENU = 0xA4;
      private const int VK_RMENU = 0xA5;
      private const int VK_SPACE = 0x20;
      private const int VK_TAB = 0x9;
      private const int VK_RETURN = 0xD;

      /// <summary>
      /// Keyed by Keys value, from 65 (A) to 90 (Z). These 26 are the only keys present, so any
      /// other code passed to the CharacterKey methods throws KeyNotFoundException.
      /// </summary>
      private Dictionary<int, EKeyState> _KeyStatus = new Dictionary<int, EKeyState>();
      /// <summary>
      /// Holds one entry per ESpecialKeys member; the constructor fills every one of them.
      /// </summary>
      private Dictionary<ESpecialKeys, EKeyState> _SpecialKeyStatus = new Dictionary<ESpecialKeys, EKeyState>();

      /// <summary>
      /// Both events are raised with no arguments, so handlers learn the new state only by calling
      /// the query methods.
      /// </summary>
      public event KeyBoardStatusChange_Handler CharacterKeyChange;
      public event KeyBoardStatusChange_Handler SpecialKeyChange;

      public KeyboardStatus()
      {
         // Pre-filling every letter as RELEASED makes the indexer reads below valid for A to Z
         // from the start.
         for(int keycode = (int)Keys.A; keycode <= (int)Keys.Z; keycode++)
         {
            _KeyStatus[keycode] = EKeyState.RELEASED;
         }

         for (ESpecialKeys sp = ESpecialKeys.SHIFT; sp <= ESpecialKeys.ENTER; sp++)
         {
            _SpecialKeyStatus[sp] = EKeyState.RELEASED;
         }
      }

      //
      // S P E C I A L   K E Y   M E T H O D S
      // _____________________________________
      //
      public void SpecialKeyUp(int key)
      {
         // Set only when a key moves from PRESSED to RELEASED, so releasing a key that is already
         // released raises nothing.
         bool bevent = false;
         // Codes other than the twelve mapped ones fall to default, where they are logged and
         // change no state.
         switch (key)
         {
            case VK_SHIFT:

               if (_SpecialKeyStatus[ESpecialKeys.SHIFT] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.SHIFT] = EKeyState.RELEASED ;
                  Console.WriteLine("SpecialUp: Shift");
                  bevent = true;
               }
               break;

            case VK_LSHIFT:
               if (_SpecialKeyStatus[ESpecialKeys.LSHIFT] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.LSHIFT] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Left Shift");
                  bevent = true;
               }

               break;

            case VK_RSHIFT :
               if (_SpecialKeyStatus[ESpecialKeys.RSHIFT] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.RSHIFT] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Right Shift");
                  bevent = true;
               }
               break;

            case VK_CONTROL :
               if (_SpecialKeyStatus[ESpecialKeys.CONTROL] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.CONTROL] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Control");
                  bevent = true;
               }
               break;

            case VK_LCONTROL  :
               if (_SpecialKeyStatus[ESpecialKeys.LCONTROL] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.LCONTROL] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Left Control");
                  bevent = true;
               }

               break;

            case VK_RCONTROL :
               if (_SpecialKeyStatus[ESpecialKeys.RCONTROL] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.RCONTROL] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Right Control");
                  bevent = true;
               }

               break;

            case VK_MENU  :
               if (_SpecialKeyStatus[ESpecialKeys.ALT] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.ALT] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Alt");
                  bevent = true;
               }

               break;

            case VK_LMENU :
               if (_SpecialKeyStatus[ESpecialKeys.LALT] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.LALT] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Left Alt");
                  bevent = true;
               }

               break;

            case VK_RMENU :
               if (_SpecialKeyStatus[ESpecialKeys.RALT] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.RALT] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Right Alt");
                  bevent = true;
               }
               break;
            case VK_SPACE :
               if (_SpecialKeyStatus[ESpecialKeys.SPACE] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.SPACE] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Space");
                  bevent = true;
               }
               break;

            case VK_TAB :
               if (_SpecialKeyStatus[ESpecialKeys.TAB] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.TAB] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Tab");
                  bevent = true;
               }
               break;

            case VK_RETURN:
               if (_SpecialKeyStatus[ESpecialKeys.ENTER] != EKeyState.RELEASED)
               {
                  _SpecialKeyStatus[ESpecialKeys.ENTER] = EKeyState.RELEASED;
                  Console.WriteLine("SpecialUp: Enter");
                  bevent = true;
               }

               break;
            default:
               System.Console.WriteLine("SpecialUp: OTHER");
               break;

         }

         if (bevent)
         {
            // A null event means there are no subscribers; checking first avoids a
            // NullReferenceException.
            if (SpecialKeyChange != null)
               SpecialKeyChange();
         }

      }

      /// <summary>
      /// Mirrors SpecialKeyUp: it marks the mapped key PRESSED and raises SpecialKeyChange only on
      /// a change from RELEASED to PRESSED. For example, holding Ctrl and sending 0x11 repeatedly
      /// fires the event once.
      /// </summary>
      public void SpecialKeyDown(int key)
      {
         bool bevent = false;

         switch (key)
         {
            case VK_SHIFT:

               if (_SpecialKeyStatus[ESpecialKeys.SHIFT] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.SHIFT] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Shift");
                  bevent = true;
               }
               break;

            case VK_LSHIFT:
               if (_SpecialKeyStatus[ESpecialKeys.LSHIFT] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.LSHIFT] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Left Shift");
                  bevent = true;
               }
               break;

            case VK_RSHIFT:
               if (_SpecialKeyStatus[ESpecialKeys.RSHIFT] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.RSHIFT] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Right Shift");
                  bevent = true;
               }
               break;

            case VK_CONTROL:
               if (_SpecialKeyStatus[ESpecialKeys.CONTROL] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.CONTROL] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Control");
                  bevent = true;
               }
               break;

            case VK_LCONTROL:
               if (_SpecialKeyStatus[ESpecialKeys.LCONTROL] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.LCONTROL] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Left Control");
                  bevent = true;
               }
               break;

            case VK_RCONTROL:
               if (_SpecialKeyStatus[ESpecialKeys.RCONTROL] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.RCONTROL] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Right Control");
                  bevent = true;
               }
               break;

            case VK_MENU:
               if (_SpecialKeyStatus[ESpecialKeys.ALT] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.ALT] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Alt");
                  bevent = true;
               }
               break;

            case VK_LMENU:
               if (_SpecialKeyStatus[ESpecialKeys.LALT] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.LALT] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Left Alt");
                  bevent = true;
               }
               break;
            case VK_RMENU:
               if (_SpecialKeyStatus[ESpecialKeys.RALT] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.RALT] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Right Alt");
                  bevent = true;
               }
               break;

            case VK_SPACE:
               if (_SpecialKeyStatus[ESpecialKeys.SPACE] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.SPACE] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Space");
                  bevent = true;
               }
               break;

            case VK_TAB:
               if (_SpecialKeyStatus[ESpecialKeys.TAB] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.TAB] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Tab");
                  bevent = true;
               }
               break;

            case VK_RETURN:
               if (_SpecialKeyStatus[ESpecialKeys.ENTER] != EKeyState.PRESSED)
               {
                  _SpecialKeyStatus[ESpecialKeys.ENTER] = EKeyState.PRESSED;
                  Console.WriteLine("SpecialDown: Enter");
                  bevent = true;
               }

               break;

            default:
               System.Console.WriteLine("SpecialDown: OTHER");
               break;

         }

         if (bevent)
         {
            if (SpecialKeyChange != null)
               SpecialKeyChange();
         }

      }

      /// <summary>
      /// The key must be a code from A to Z, or the dictionary read throws. Only a change from
      /// released to pressed raises CharacterKeyChange.
      /// </summary>
      public void CharacterKeyDown(int key)
      {
         EKeyState state = _KeyStatus[key];

         if (_KeyStatus[key] == EKeyState.RELEASED)
         {
            _KeyStatus[key] = EKeyState.PRESSED;
            if (CharacterKeyChange != null)
               CharacterKeyChange();
         }
      }

      /// <summary>
      /// Works the reverse of CharacterKeyDown: only a change from pressed to released raises the
      /// event, so an Up with no earlier Down is ignored.
      /// </summary>
      public void CharacterKeyUp(int key)
      {
         EKeyState state = _KeyStatus[key];

         if (_KeyStatus[key] == EKeyState.PRESSED)
         {
            _KeyStatus[key] = EKeyState.RELEASED;
            if (CharacterKeyChange != null)
               CharacterKeyChange();
         }
      }

      /// <summary>
      /// Returns false for any key outside A to Z instead of throwing, unlike the CharacterKey
      /// methods. Modifier flags combined into the Keys value push it above Z, so Keys.A |
      /// Keys.Shift also gives false.
      /// </summary>
      public bool IsKeyPressed(Keys key)
      {
         bool rvalue = false;
         int index = (int)key;

         if (key >= Keys.A && key <= Keys.Z)
         {
            rvalue = (_KeyStatus[index] != EKeyState.PRESSED) ? false : true;
         }

         return rvalue;
      }

      /// <summary>
      /// Stops at the first pressed entry; the generic entries and the left/right entries count
      /// alike.
      /// </summary>
      public bool IsAnySpecialKeyPressed()
      {
         bool rvalue = false;

         for (ESpecialKeys sp = ESpecialKeys.SHIFT; sp <= ESpecialKeys.ENTER; sp++)
         {
            if (_SpecialKeyStatus[sp] == EKeyState.PRESSED)
            {
               rvalue = true;
               break;
            }
         }

         return rvalue;
      }

      /// <summary>
      /// Reads only the generic CONTROL entry, which code 0x11 sets; LCONTROL and RCONTROL are not
      /// consulted.
      /// </summary>
      public bool IsCtrlPressed()
      {

         if (_SpecialKeyStatus[ESpecialKeys.CONTROL] == EKeyState.PRESSED)
            return true;
         else
            return false;
      }

      /// <summary>
      /// Gives the same answer as IsKeyPressed(Keys.A).
      /// </summary>
      public bool IsAPressed()
      {
         if (_KeyStatus[(int)Keys.A] == EKeyState.PRESSED)
            return true;
         else
            return false;
      }

      /// <summary>
      /// Gives the same answer as IsKeyPressed(Keys.Z).
      /// </summary>
      public bool IsZPressed()
      {
         if (_KeyStatus[(int)Keys.Z] == EKeyState.PRESSED)
            return true;
         else
            return false;
      }

      

   }
}
